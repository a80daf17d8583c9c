using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the pool of traffic cars, the child objects of this spawner. A car counts as free when its
/// TrafficCar component is disabled.
/// </summary>
public class TrafficSpawner : MonoBehaviour {
    public Vector3 initPos;

    public List<Transform> trafficCar = new List<Transform>();

    void Start() {
        //Move all traffic cars out off view
        foreach (Transform trans in transform) {
            trafficCar.Add(trans);

            trans.GetComponent<TrafficCar>().enabled = false;
            trans.GetComponent<Rigidbody>().isKinematic = true;
            BoxCollider[] cols = trans.GetComponents<BoxCollider>();
            foreach (BoxCollider col in cols) {
                col.enabled = false;
            }
            // All cars start disabled, kinematic and without colliders, parked at initPos.
            trans.position = initPos;
        }
    }

    public Transform GetTrafficCar(RoadLine roadLine) {
        Transform t = null;

        List<Transform> temps = new List<Transform>();
        //Get left or right objects
        foreach (Transform trafCar in trafficCar) {
            TrafficCar tc = trafCar.GetComponent<TrafficCar>();

            if (!tc.enabled) {
                if (tc.roadLine == roadLine) {
                    temps.Add(trafCar);
                }
            }
        }

        // No car is returned when no free car is left for that lane.
        if (temps.Count > 0) {
            t = temps[Random.Range(0, temps.Count)];
        }

        return t;
    }
}
