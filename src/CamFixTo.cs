using UnityEngine;

/// <summary>
/// Pins this object to target with a fixed offset each frame after movement, copying the target's
/// rotation unless rotation is set.
/// </summary>
public class CamFixTo : MonoBehaviour {
    public Transform target;
    public Vector3 offset = new Vector3(0f, 0.005f, 0f);
	public bool rotation = false;
    Transform myTransform;

    // Use this for initialization
    void Start () {
        myTransform = transform;
	}
	
	// Update is called once per frame
	void LateUpdate ()  
    {
        if(target)
        {
            myTransform.position = target.position + offset;
            if (!rotation)
                myTransform.rotation = target.rotation;
        }
	}
}
