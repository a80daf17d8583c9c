/*
 * Follows the player in z at offsetZ and copies its rotation in LateUpdate, after the car has
 * moved. It freezes every traffic car that enters its trigger by disabling its script, making it
 * kinematic and turning its colliders off; that disabled state is what
 * TrafficSpawner.GetTrafficCar treats as free for reuse.
 */
using UnityEngine;

public class TrafficDestroyer : MonoBehaviour {
    private Transform target;
    private Transform myTransform;
    public float offsetZ;

    void Start() {
        myTransform = transform;

        target = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void LateUpdate() {
        if (target) {
            Vector3 pos = myTransform.position;
            pos.z = target.position.z + offsetZ;

            myTransform.position = pos;
            myTransform.rotation = target.rotation;
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "TrafficCar") {
            other.gameObject.GetComponent<TrafficCar>().enabled = false;
            //Disable collider and make kinematic
            other.gameObject.GetComponent<Rigidbody>().isKinematic = true;
            BoxCollider[] cols = other.gameObject.GetComponents<BoxCollider>();
            foreach (BoxCollider col in cols) {
                col.enabled = false;
            }
        }
    }
}
