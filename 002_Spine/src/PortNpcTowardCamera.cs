/*
 * Turns the object once, at Start, to share the camera's forward and up directions; SetCamera must
 * come before Start or no turn happens.
 */
using UnityEngine;

public class PortNpcTowardCamera : MonoBehaviour
{

    public Camera selectCamera;

    // Use this for initialization
    void Start()
    {
        if (selectCamera == null)
        {
            return;
        }
        this.transform.LookAt(this.transform.position + selectCamera.transform.rotation * Vector3.forward, selectCamera.transform.rotation * Vector3.up);
    }

    public void SetCamera(Camera v)
    {
        selectCamera = v;
    }
}
