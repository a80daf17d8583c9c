/*
 * Holds one car's speed, handling and braking values with their limits and upgrade steps, stored
 * in PlayerPrefs under carId plus the stat name. LoadConfig reads or seeds each stat, brings it
 * into min..max and, in the garage, sends max, current and next values to GarageGUIController. The
 * Upgrade methods add one step and save, and the CanUpgrade methods compare against the maximum.
 */
using UnityEngine;

public class Upgrades : MonoBehaviour
{
    public string carId;

    /// <summary>
    /// Range only limits editing in the inspector; stored values are brought into range by the load
    /// methods.
    /// </summary>
    [Range(0f, 100f)]
    public int veryLowSpeed;
    [Range(0f, 10f)]
    public float speedUp;

    [Range(0f, 100f)]
    public int curSpeed;
    [Range(0f, 100f)]
    public int curHandling;
    [Range(0f, 100f)]
    public int curBraking;

    [Range(0f, 100f)]
    public int minSpeed;
    [Range(0f, 100f)]
    public int minHandling;
    [Range(0f, 100f)]
    public int minBraking;

    [Range(0f, 100f)]
    public int maxSpeed;
    [Range(0f, 100f)]
    public int maxHandling;
    [Range(0f, 100f)]
    public int maxBraking;

    [Range(0f, 10f)]
    public int upgradeSpeedValue;
    [Range(0f, 10f)]
    public int upgradeHandlingValue;
    [Range(0f, 10f)]
    public int upgradeBrakingValue;

    public int priceSpeed;
    public int priceHandling;
    public int priceBraking;

    /// <summary>
    /// Set by LoadConfig; the GUI setters do nothing while it is false.
    /// </summary>
    bool isGarage;

    GarageGUIController garageGuiCtrl;

    void Awake()
    {
    }

    public void LoadConfig(bool _isGarage)
    {
        isGarage = _isGarage;
        if (isGarage)
        {
            // Needs an object tagged MAIN with a GarageGUIController, and must be set before the
            // load methods below send values to the GUI.
            garageGuiCtrl = GameObject.FindGameObjectWithTag("MAIN").GetComponent<GarageGUIController>();
        }

        LoadSpeed();
        LoadHandling();
        LoadBraking();
    }
    
    private void LoadSpeed()
    {
        if (PlayerPrefs.HasKey(carId + "Speed"))
        {          
            curSpeed = PlayerPrefs.GetInt(carId + "Speed");
        }
        else
        {
            // The first load seeds the stat with its minimum and saves it.
            curSpeed = minSpeed;
            PlayerPrefs.SetInt(carId + "Speed", curSpeed);
        }

        // Stored values outside min..max, for example after an upgrade step went past the max or
        // the limits were changed, are brought back into min..max and saved again.
        if (curSpeed > maxSpeed || curSpeed < minSpeed)
        {
            curSpeed = Mathf.Clamp(curSpeed, minSpeed, maxSpeed);
            PlayerPrefs.SetInt(carId + "Speed", curSpeed);
        }

        SetGuiSpeed();
    }

    private void LoadHandling()
    {
        if (PlayerPrefs.HasKey(carId + "Handling"))
        {
            curHandling = PlayerPrefs.GetInt(carId + "Handling");
        }
        else
        {
            curHandling = minHandling;
            PlayerPrefs.SetInt(carId + "Handling", curHandling);
        }

        // Handling follows the same clamp-and-save rule as speed, and so does braking.
        if (curHandling > maxHandling || curHandling < minHandling)
        {
            curHandling = Mathf.Clamp(curHandling, minHandling, maxHandling);
            PlayerPrefs.SetInt(carId + "Handling", curHandling);
        }

        SetGuiHandling();
    }

    private void LoadBraking()
    {
        if (PlayerPrefs.HasKey(carId + "Braking"))
        {
            curBraking = PlayerPrefs.GetInt(carId + "Braking");
        }
        else
        {
            curBraking = minBraking;
            PlayerPrefs.SetInt(carId + "Braking", curBraking);
        }

        if(curBraking > maxBraking || curBraking < minBraking)
        {
            curBraking = Mathf.Clamp(curBraking, minBraking, maxBraking);
            PlayerPrefs.SetInt(carId + "Braking", curBraking);
        }
        
        SetGuiBraking();
    }

    public void UpgradeAcceleration()
    {
        // No clamp here: with curSpeed 95, step 10 and max 100, the value becomes 105 and is
        // saved. CanUpgradeAcceleration then returns false, and the next load clamps the value
        // back to 100.
        curSpeed += upgradeSpeedValue;
        PlayerPrefs.SetInt(carId + "Speed", curSpeed);

        SetGuiSpeed();
    }

    public void UpgradeHandling()
    {
        curHandling += upgradeHandlingValue;
        PlayerPrefs.SetInt(carId + "Handling", curHandling);

        SetGuiHandling();
    }

    public void UpgradeBraking()
    {
        curBraking += upgradeBrakingValue;
        PlayerPrefs.SetInt(carId + "Braking", curBraking);

        SetGuiBraking();
    }

    public bool CanUpgradeAcceleration()
    {
        bool canUpgrade = false;

        // Strictly below the maximum, so once curSpeed equals maxSpeed no further upgrade is
        // offered.
        if (curSpeed < maxSpeed)
        {
            canUpgrade = true;
        }

        return canUpgrade;
    }

    public bool CanUpgradeHandling()
    {
        bool canUpgrade = false;

        if (curHandling < maxHandling)
        {
            canUpgrade = true;
        }

        return canUpgrade;
    }

    public bool CanUpgradeBraking()
    {
        bool canUpgrade = false;

        if (curBraking < maxBraking)
        {
            canUpgrade = true;
        }

        return canUpgrade;
    }

    void SetGuiBraking()
    {
        if (isGarage)
        {
            garageGuiCtrl.SetMaxBraking(maxBraking);
            garageGuiCtrl.SetCurBraking(curBraking);
            if (CanUpgradeBraking())
            {
                garageGuiCtrl.SetNxtBraking(curBraking + upgradeBrakingValue);
            }
        }
    }

    void SetGuiHandling()
    {
        if (isGarage)
        {
            garageGuiCtrl.SetMaxHandling(maxHandling);
            garageGuiCtrl.SetCurHandling(curHandling);
            if (CanUpgradeHandling())
            {
                garageGuiCtrl.SetNxtHandling(curHandling + upgradeHandlingValue);
            }
        }
    }

    void SetGuiSpeed()
    {
        if (isGarage)
        {
            garageGuiCtrl.SetMaxAcceleration(maxSpeed);
            garageGuiCtrl.SetCurAcceleration(curSpeed);
            // The next value is shown only while an upgrade is possible and is not capped, so 95
            // plus a step of 10 shows 105 against a max of 100.
            if (CanUpgradeAcceleration())
            {
                garageGuiCtrl.SetNxtAcceleration(curSpeed + upgradeSpeedValue);
            }
        }
    }
}
