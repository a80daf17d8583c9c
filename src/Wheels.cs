using UnityEngine;
using System.Collections.Generic;

public class Wheels : MonoBehaviour
{
    public Transform[] attachmentPoints;

    public GameObject wheelModel;

    List<GameObject> placedWheels = new List<GameObject>();

    /// <summary>
    /// Removes the wheels this part placed before, then places one at each point when selected.
    /// </summary>
    void OnBtnPart(bool selected)
    {
        foreach (GameObject w in placedWheels) { Destroy(w); }
        placedWheels.Clear();
        if (!selected) { return; }
        foreach (Transform p in attachmentPoints)
        {
            Vector3 rotate = p.GetComponent<WheelAttachmentPoint>().rotation;   
            Quaternion q = Quaternion.Euler(rotate);

            GameObject wheel = Instantiate(wheelModel, p.position, q);
            wheel.transform.SetParent(p);
            placedWheels.Add(wheel);
        }
    }
}
