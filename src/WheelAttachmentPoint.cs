/*
 * Holds an inspector-set Euler rotation that Wheels applies to the wheels it places at this point.
 */
using UnityEngine;

public class WheelAttachmentPoint : MonoBehaviour
{
    public Vector3 rotation;

    void Start()
    {
    
    }

    void Update()
    {
    
    }
}
