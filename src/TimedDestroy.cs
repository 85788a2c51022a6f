using UnityEngine;

public class TimedDestroy : MonoBehaviour
{
    public float timer = 1f;

// Use this for initialization
void Start ()
{
        // Destroys the whole GameObject, not just this component, timer seconds after Start.
        Destroy(this.gameObject, timer);
    }
}
