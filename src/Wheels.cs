using UnityEngine;

public class Wheels : MonoBehaviour
{
    public Transform[] attachmentPoints;

    public GameObject wheelModel;

    /// <summary>
    /// Spawns a new wheel at each point on every OnBtnPart, whether it is true or false, so earlier
    /// wheels are not replaced.
    /// </summary>
    void OnBtnPart(bool selected)
    {
        foreach (Transform p in attachmentPoints)
        {
            Vector3 rotate = p.GetComponent<WheelAttachmentPoint>().rotation;   
            Quaternion q = Quaternion.Euler(rotate);

            GameObject wheel = Instantiate(wheelModel, p.position, q) as GameObject;
            wheel.transform.SetParent(p);
        }
    }
}
