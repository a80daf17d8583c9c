/*
 * Moves a pooled traffic car along its lane and recolors it each time it is enabled. Entering
 * another traffic car's trigger makes it match that car's speed. Colliding with one freezes that
 * car and passes it to HideObjectWithDelay. Hitting the player marks the crash, detaches the
 * player's children and starts PlayerLose. The first time the player leaves its trigger, it tells
 * the Scores object about an overtake, and it freezes itself when it falls below y -2.
 */
using UnityEngine;

public class TrafficCar : MonoBehaviour {
    public Color[] color;
    public Transform[] colorableParts;
    public bool changeColor = true;
    public float speed;
    public RoadLine roadLine;
    public GameObject[] wheels;
    public Vector3 wheelDirection;

    private Transform myTransform;

    [HideInInspector]
    public Quaternion initRotation;

    public Vector3 offset;

    private float initSpeed;
    private bool braking;
    private GameObject main;

    private bool overtaked;

    void Awake() {
        // Picked once per object, so speed 10 gives a value from 9 up to 13; OnEnable restores it
        // on every reuse.
        initSpeed = Random.Range(speed - 1f, speed + 3f);
        myTransform = transform;
        initRotation = myTransform.rotation;
        main = GameObject.FindGameObjectWithTag("MAIN");
    }

    void OnEnable() {
        //Assign a random color to all colorable parts
        if (changeColor) {
            Color currColor = color[Random.Range(0, color.Length)];
            foreach (Transform coloreable in colorableParts) {
                if (coloreable.GetComponent<Renderer>()) {
                    coloreable.GetComponent<Renderer>().material.SetColor("_MainColor", currColor);
                }
            }
        }
        braking = false;
        overtaked = false;
        speed = initSpeed;
    }

    void Update() {
        if (braking) {
            speed -= Time.deltaTime * 10;
        }

        //Move
        Vector3 pos = myTransform.position;
        float deviation = 0;

        if (roadLine == RoadLine.Right) {
            deviation = 1;
        } else if (roadLine == RoadLine.Left) {
            deviation = -1;
        }

        // Lerp moves z by deltaTime × speed, at most one unit per frame because t is clamped at 1.
        // Right lanes head toward +z and Left toward -z; speed 10 at 0.016 s moves 0.16.
        pos.z = Mathf.Lerp(pos.z, pos.z + deviation, Time.deltaTime * speed);

        myTransform.position = pos;

        //Wheels
        foreach (GameObject wheel in wheels) {
            wheel.transform.Rotate(wheelDirection, Time.deltaTime * speed * 100.0f);
        }

        //destroy car
        if (myTransform.position.y < -2.0f) {
            GetComponent<Rigidbody>().isKinematic = true;
            enabled = false;
            BoxCollider[] cols = GetComponents<BoxCollider>();
            foreach (BoxCollider col in cols) {
                col.enabled = false;
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "TrafficCar") {
            // Drops to 0.5 below the car it reaches, so it stays behind that car.
            speed = other.gameObject.GetComponent<TrafficCar>().speed - 0.5f;
        }
    }

    void OnCollisionEnter(Collision other) {
        GameObject _go = other.gameObject;

        if (_go.tag == "TrafficCar") {
            //Disable collider and make kinematic
            _go.GetComponent<Rigidbody>().isKinematic = true;

            _go.GetComponent<TrafficCar>().enabled = false;
            BoxCollider[] cols = _go.GetComponents<BoxCollider>();
            foreach (BoxCollider col in cols) {
                col.enabled = false;
            }
            //Disable Object                        
            main.SendMessage("HideObjectWithDelay", _go);
        } else if (_go.tag == "Player") {
            //Crashed! Damn!
            _go.GetComponent<PlayerCar>().crashed = true;

            //De-parent all children to avoid jitter when Kinematic
            Transform[] children = new Transform[other.transform.childCount];
            int i = 0;
            foreach (Transform child in other.transform) {
                children[i] = child;

                i++;
            }

            foreach (Transform tr in children) {
                tr.parent = null;
            }

            //Parent the driver position to the crashed player car
            GameObject driverPos = GameObject.FindGameObjectWithTag("DriverPos");
            driverPos.transform.parent = _go.transform;

            //Disable collider and make kinematic
            _go.GetComponent<Rigidbody>().isKinematic = true;
            _go.GetComponent<BoxCollider>().enabled = false;

            //Says the GameController that the player crashed
            main.GetComponent<GameController>().StartCoroutine("PlayerLose");

            //Disable script
            enabled = false;
        }
    }

    void OnCollisionExit(Collision other) {
        if (other.gameObject.tag == "TrafficCar") {
            //Enable collider and RB
            other.gameObject.GetComponent<Rigidbody>().isKinematic = false;

            other.gameObject.GetComponent<TrafficCar>().enabled = true;
            gameObject.SetActive(true);
        }
    }

    void OnTriggerExit(Collider other) {
        // overtaked is reset in OnEnable, so each use of the car reports at most one overtake.
        if (!overtaked && other.gameObject.tag == "Player") {
            overtaked = true;

            GameObject.Find("Scores").SendMessage("CloseOvertake");
        }
    }
}
