/*
 * Counts traffic cars entering and leaving this spawn point's trigger, so clear stays false until
 * the last car leaves. used marks a point handed out by Spawners, and ResetClear frees both.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {
    public bool used;

    [Range(0, 1)]
    public int part;
    public bool clear = true;
    int carsInside;

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag.Equals("TrafficCar")) {
            // A point is blocked while any traffic car overlaps its trigger.
            carsInside++;
            clear = false;
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.gameObject.tag.Equals("TrafficCar")) {
            carsInside--;
            clear = carsInside <= 0;
        }
    }

    public void ResetClear() {
        clear = true;
        used = false;
        carsInside = 0;
    }
}
