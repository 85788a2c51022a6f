using UnityEngine;

/// <summary>
/// Keeps the camera at a fixed offset from its target, which GameManager sets to the spawned car.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }
}
