/*
 * Spins the object about direction at speed degrees per second while its MeshRenderer is enabled,
 * and switches itself on and off as it becomes visible or invisible.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

    public float speed;
    public Vector3 direction = Vector3.right;
    private Transform myTrans;
    private MeshRenderer mr;

    void Start() {
        myTrans = transform;
        mr = myTrans.GetComponent<MeshRenderer>();
    }

    void Update() {
        if (mr.enabled) {
            myTrans.Rotate(direction, Time.deltaTime * speed);
        }
    }

    void OnBecameVisible() {
        enabled = true;
    }

    void OnBecameInvisible() {
        enabled = false;
    }
}
