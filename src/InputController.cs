/*
 * Turns device tilt and on-screen button states into steering, acceleration and brake values.
 * Buttons set the flags through the Set methods, and callers read values through the Get methods.
 * When tutorial mode is on, each action is also reported to the tutorial.
 */
using UnityEngine;

public class InputController : MonoBehaviour {

    public bool useAccelerate;
    public bool useBrake;
    public bool useLeftSteer;
    public bool useRightSteer;

    public Tutorial tutorial;

    float steerValue;
    float accelValue;
    float brakeValue;

    bool tutorialMode;

    public void SetTutorialMode(bool mode)
    {
        tutorialMode = mode;
    }

    public float GetSteer()
    {
        // Tilt is doubled, and any result below 0.07 in magnitude is zeroed. For example, x 0.03
        // gives 0.06, which becomes 0, while x 0.1 gives 0.2. Only non-zero steering counts as a
        // tutorial steer.
        steerValue = Input.acceleration.x*2f;

        if(Mathf.Abs(steerValue) < 0.07f)
        {
            steerValue = 0f;
        }
        else if(tutorialMode)
        {
            tutorial.SteerRotate();
        }

        return steerValue;
    }

    public float GetAcceleration()
    {
        if(useAccelerate)
        {
            accelValue = 1f;
        }
        else
        {
            accelValue = 0f;
        }

        accelValue = Mathf.Clamp01(accelValue);

        return accelValue;
    }

    public float GetBrake()
    {
        if(useBrake)
        {
            // The brake is reported as a negative value: -1 while pressed and 0 when released.
            brakeValue = -1f;
        }
        else
        {
            brakeValue = 0f;
        }

        brakeValue = Mathf.Clamp(brakeValue, -1f, 0f);

        return brakeValue;
    }

    public void SetAccelerate(bool use)
    {
        useAccelerate = use;

        // The tutorial is notified on both press and release, since this one method handles both.
        if(tutorialMode)
        {
            tutorial.AccelPressed();
        }
    }

    public void SetBrake(bool use)
    {
        useBrake = use;

        if(tutorialMode)
        {
            tutorial.BrakePressed();
        }
    }

    public void SetLeftSteer(bool use)
    {
        useLeftSteer = use;
    }

    public void SetRightSteer(bool use)
    {   
        useRightSteer = use;
    }
}
