using UnityEngine;

public class SpawnPoint : MonoBehaviour {
    public bool used;

    /// <summary>
    /// Selects which of the two alternating spawn sets in Spawners this point belongs to.
    /// </summary>
    [Range(0, 1)]
    public int part;
    public bool clear = true;

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag.Equals("TrafficCar")) {
            // A point is blocked while a traffic car overlaps its trigger.
            clear = false;
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.gameObject.tag.Equals("TrafficCar")) {
            clear = true;
        }
    }

    public void ResetClear() {
        clear = true;
        used = false;
    }
}
