using UnityEngine;

public class SCrollingWeather : MonoBehaviour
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
        // Recomputed every frame from GameManager.carSpeed on a base of 0.4, which overrides any
        // inspector value.
        scrollSpeed = 0.4f + GameManager.carSpeed / 50;
        float offset = Time.time * scrollSpeed;
        Debug.Log(scrollSpeed);
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset, offset / 2));
    }
}
