/*
 * Caches the Camera attached to this GameObject once, when the script starts.
 */
using UnityEngine;

public class CameraFixedPos : MonoBehaviour
{
    public GameObject aimObj;
    Camera camera;

    void Start()
    {
        // GetComponent returns null when this GameObject has no Camera.
        camera = GetComponent<Camera>();
    }

    void Update()
    {

    }
}
