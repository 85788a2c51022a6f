using UnityEngine;

public class ScrollingTexture : MonoBehaviour
{
    //speed of the texture scroll
    public float scrollSpeed = 0.5f;

    private Renderer rend;

    // Use this for initialization
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // The offset grows with time, y moves at half speed and the blend texture moves the
        // opposite way. For example, speed 0.5 at 4 s gives (2,1) and (-2,-1).
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset, offset / 2));
        //blend
        rend.material.SetTextureOffset("_BlendTex", new Vector2(-offset, -(offset / 2)));
    }
}
