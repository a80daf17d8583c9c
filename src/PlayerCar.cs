/*
 * Drives the player car. Each frame Controls reads steering, throttle and brake from the
 * InputController. It moves a cached position sideways within ±maxPos and forward by carSpeed,
 * then writes it to the transform. Chassis then tilts the chassis toward the lean rates Controls
 * chose, and Wheels spins the wheels at the same speed. Speed limits, handling and braking come
 * from SetUpgrades, and Start turns handling and braking into per-second rates once. Hitting an
 * Obstacle reports a crash to the GameController, and passing a traffic car plays the overtake
 * sound.
 */
using UnityEngine;

public class PlayerCar : MonoBehaviour {
    public float carSpeed;
    public float carSpeedHor;
    public float maxPos;
    public float carBraking;
    public float speedUp;

    public GameObject[] wheels;
    public Vector3 wheelDirection;

    public Transform attachmentPointFrontLight;
    public Transform chassis;
    private float horizontalLean;
    private float verticalLean;
    private float verticalLeanRate;
    private float horizontalLeanRate;
    public float chassisVerticalLean = 3.0f;
    public float chassisHorizontalLean = 3.0f;

    public GameObject stopLightsL;
    public GameObject stopLightsR;

    [HideInInspector]
    public bool crashed;

    private float distance;
    private Vector3 position;

    private float startZPosition;

    private InputController inputCtrl;
    private GameController gameCtrl;
    private GUIController guiCtrl;

    public float veryLowSpeed;
    public float maxSpeed;
    public float curHandling;
    public float curBraking;

    public AudioClip brakeClip;
    public AudioClip accelClip;
    private AudioSource brakeFX;
    public AudioSource overtakeFX;

    public bool decreaseBrake;


    void Start() {
        Init();
        position = transform.position;
        startZPosition = position.z;
        // These rates are derived only once, so SetUpgrades must run before Start to affect them.
        // For example, curHandling 50 gives 5 units per second sideways, and curBraking 20 gives a
        // braking rate of 7.
        carSpeedHor = curHandling * 0.1f;
        carBraking = curBraking * 0.35f;
    }

    void Init() {
        //init main components
        GameObject main = GameObject.FindGameObjectWithTag("MAIN");
        inputCtrl = main.GetComponent<InputController>();
        gameCtrl = main.GetComponent<GameController>();
        guiCtrl = main.GetComponent<GUIController>();

        brakeFX = GetComponent<AudioSource>();

        if (gameCtrl.decreaseBrake)
        {
            decreaseBrake = true;           
        }
    }   

    void Update() {
        Controls();
        Chassis();
        Wheels();
    }

    void Controls() {
        float horizontal = inputCtrl.GetSteer();
        float vertical = inputCtrl.GetAcceleration();
        float braking = inputCtrl.GetBrake();

        //Move lateral
        position.x += horizontal * carSpeedHor * Time.deltaTime;
        position.x = Mathf.Clamp(position.x, -maxPos, maxPos);

        //Chassis
        if (horizontal > 0.1f && position.x != maxPos) {
            horizontalLeanRate = 2.0f;
        } else if(horizontal < -0.1f && position.x != -maxPos) {
            horizontalLeanRate = -2.0f;
        } else {
            horizontalLeanRate = 0.0f;
        }

        //forward
        position.z += carSpeed * Time.deltaTime;

        //calculate speed
        if (vertical > 0.1f) { //accelerate
            if (carSpeed < maxSpeed) {
                // Speed can pass maxSpeed by at most one frame's increment; for example, speedUp 2
                // at 0.02 s per frame adds 0.04. The accel and brake clips share one AudioSource,
                // and the isPlaying check keeps either clip from starting over the other.
                carSpeed += Time.deltaTime * speedUp;

                if(!brakeFX.isPlaying)
                    brakeFX.PlayOneShot(accelClip);
            }
        } else { //no accelerate
            if (carSpeed > veryLowSpeed) {
                carSpeed -= Time.deltaTime * 0.2f;
            }
        }

        //calculate speed with braking
        if (braking < -0.1f && carSpeed > veryLowSpeed) {
            if (decreaseBrake)
                carSpeed -= Time.deltaTime * carBraking * 0.5f;
            else
                carSpeed -= Time.deltaTime * carBraking;

            //show stop lights
            stopLightsL.SetActive(true);
            stopLightsR.SetActive(true);

            if (!brakeFX.isPlaying)
                brakeFX.PlayOneShot(brakeClip);
        } else { //hide stop lights
            stopLightsL.SetActive(false);
            stopLightsR.SetActive(false);
        }

        if (!crashed) {
            //show km/h
            guiCtrl.ShowSpeed((carSpeed * 3.6f).ToString("0."));

            //show scores
            distance = position.z - startZPosition;
            guiCtrl.ShowDistance(distance.ToString("0."));
        }

        //Chassis
        if (vertical > 0.1f) {
            verticalLeanRate = 2.0f;
        } else if (braking < -0.1f && carSpeed > veryLowSpeed) {
            verticalLeanRate = -2.0f;
        } else {
            verticalLeanRate = 0.0f;
        }

        transform.position = position;
    }

    void Chassis() {
        // The lean eases toward rate times strength at a factor of deltaTime × 5, then is clamped.
        // With the default 3.0, a rate of 2 targets 6 degrees, which is clipped to 3 for pitch and
        // 5 for roll.
        verticalLean = Mathf.Clamp(Mathf.Lerp(verticalLean, verticalLeanRate * chassisVerticalLean, Time.deltaTime * 5f), -3.0f, 3.0f);
        horizontalLean = Mathf.Clamp(Mathf.Lerp(horizontalLean, horizontalLeanRate * chassisHorizontalLean, Time.deltaTime * 5f), -5.0f, 5.0f);

        Quaternion targetRotation = Quaternion.Euler(verticalLean, chassis.localEulerAngles.y, horizontalLean);
        chassis.localRotation = targetRotation;
    }

    void Wheels() {
        foreach (GameObject wheel in wheels) {
            if (wheel.activeSelf) {
                // Each active wheel turns about its WheelAttachmentPoint axis by carSpeed × 36
                // degrees per second, so a speed of 10 gives one full turn per second.
                wheel.transform.Rotate(wheel.GetComponent<WheelAttachmentPoint>().rotation, Time.deltaTime * carSpeed * 36f);
            }
        }
    }

    void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.tag == "Obstacle") {
            gameCtrl.Crashed();
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "TrafficCar") {
            overtakeFX.Play();
        }
    }

    public void SetUpgrades(Upgrades upgrades) {
        veryLowSpeed = upgrades.veryLowSpeed;
        maxSpeed = upgrades.curSpeed;
        curHandling = upgrades.curHandling;
        curBraking = upgrades.curBraking;
        speedUp = upgrades.speedUp;
    }

    public float GetCurrentSpeed() {
        return carSpeed * 3.6f;
    }

    public float GetPositionX() {
        return position.x;
    }

    public float GetTotalDistance() {
        return distance;
    }
}
