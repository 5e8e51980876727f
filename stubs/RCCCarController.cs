// Stand-in for the car controller and camera of an outside vehicle asset (RCCCarControllerV2,
// RCCCarCamera, RCCCarCameraConfig), which no registry serves: only the members the scripts call.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    /// <summary>The car's speed in km/h, from its Rigidbody, updated each frame while enabled.</summary>
    public float speed;

    void Update()
    {
        speed = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
    }
}

public class RCCCarCamera : MonoBehaviour { }

public class RCCCarCameraConfig : MonoBehaviour
{
    public float distance;
}
