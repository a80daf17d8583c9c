/*
 * Loads, previews and saves one car's cosmetic parts, colour and stat upgrades, all stored in
 * PlayerPrefs under keys ending in the car index. SetCurrentCar (garage) or SetCurrentCarGame (in
 * game) finds the car's child tagged Tuning. LoadConfig then applies the saved parts, colour and
 * upgrade levels in that order. In the garage, button handlers browse the parts of the selected
 * category, buy or select them and buy stat upgrades. GarageGUIController shows the buttons and
 * dialogs, and GarageController holds the money.
 */
using UnityEngine;
using System.Linq;

public class TuningController : MonoBehaviour
{
    /// <summary>
    /// Set in the inspector. Awake looks up the GUI and garage controllers only when this is true,
    /// and the garage GUI paths need them.
    /// </summary>
    public bool isGarage;

    ColorSetting colorSetting;

    Upgrades upgrades;
    int carColorInt;
    int carIndex;
    bool initComplete;
    bool needUpdate;

    string installedPartsStr;
    /// <summary>
    /// One digit per category giving the installed part index, parsed from and rebuilt into
    /// installedPartsStr.
    /// </summary>
    int[]  installedPartsInt;
    string installedUpgradesStr;
    /// <summary>
    /// Upgrade levels for acceleration, braking and handling at indices 0, 1 and 2; each level
    /// multiplies that upgrade's price.
    /// </summary>
    int[]  installedUpgradesInt;

    /// <summary>
    /// -1 until a category or part is selected. curDetailIndex is the part being previewed, which
    /// may differ from the installed one.
    /// </summary>
    int curPartIndex = -1;
    int curDetailIndex = -1;

    CarPartCategory curPartCategory;

    Transform curCar;
    Transform curCarTuning;

    int priceSpeed;
    int priceBraking;
    int priceHandling;

    GarageGUIController garageGUICtrl;
    GarageController garageCtrl;

    void Awake()
    {
        if (isGarage)
        {
            // Expects an object tagged MAIN that carries both controllers.
            GameObject main = GameObject.FindGameObjectWithTag("MAIN");

            garageGUICtrl = main.GetComponent<GarageGUIController>();
            garageCtrl = main.GetComponent<GarageController>();
        }
    }

    void Start()
    {
      
    }

    public void OnBtnColor(int num)
    {
        carColorInt = num;
        colorSetting.SetColor(carColorInt);
    }

    public void SetCurrentCar(Transform car, int carIdx)
    {
        // Если была инициализация другой машины, то сохраняем конфиг прошлой.
        if (initComplete)
        {
            // Runs before carIndex is overwritten, so the old car's parts and colour are written
            // under its own keys.
            SaveConfig();
        }

        initComplete = false;

        carIndex = carIdx;
        curCar = car;
        // Cleared so that a car without a Tuning child keeps no references from the previous car
        // and initComplete stays false.
        colorSetting = null;
        curCarTuning = null;

        // Получаем конфигурацию только текущей машины
        foreach (Transform t in curCar)
        {
            // If several children carry the tag, the last one found wins.
            if (t.gameObject.tag.Equals("Tuning"))
            {
                curCarTuning = t;
            }
        }

        if (curCarTuning)
        {
            LoadConfig();
        }
    }

    public void SetCurrentCarGame(Transform currentCar)
    {
        curCar = currentCar;

        // Получаем конфигурацию только текущей машины
        foreach (Transform t in currentCar)
        {
            if (t.gameObject.tag.Equals("Tuning"))
            {
                curCarTuning = t;
            }
        }

        if (curCarTuning)
        {
            // Without a saved selection, carIndex keeps its current value.
            if (PlayerPrefs.HasKey("SelectedCarIndex"))
            {
                carIndex = PlayerPrefs.GetInt("SelectedCarIndex");
            }

            LoadConfig();
            // Requires a PlayerCar on the car; it receives the Upgrades component found during
            // LoadConfig.
            currentCar.GetComponent<PlayerCar>().SetUpgrades(upgrades);
        }
    }

    public void LoadConfig()
    {
        // Order matters: LoadColor may call SaveConfig, which needs the parts arrays that
        // LoadTuning fills.
        LoadTuning();
        LoadColor();
        LoadUpgrades();
        
        // Показываем первый тюнинг (какие бампера там, спойлера и т.п.)
        OnBtnTune(0);

        initComplete = true;
    }

    void LoadTuning()
    {
        // The default "00000000" means part 0 in each of eight categories.
        if (PlayerPrefs.HasKey("InstalledParts" + carIndex))
        {
            installedPartsStr = PlayerPrefs.GetString("InstalledParts" + carIndex);
        }
        else
        {
            installedPartsStr = "00000000";
        }

        CarPartCategory[] categories = curCarTuning.GetComponentsInChildren<CarPartCategory>();

        installedPartsInt = new int[installedPartsStr.Length];
        // Чтение пользовательских настроек частей тюнинга. (что из списка установлено в данный момент)
        for (int i = 0; i < installedPartsStr.Length; i++)
        {
            // Each character is one part index, so a non-digit character makes int.Parse throw.
            installedPartsInt[i] = int.Parse(installedPartsStr[i].ToString());

            // Entries beyond the category count are kept for saving but not applied. For example,
            // "21" with three categories gives category 0 part 2 and category 1 part 1, and leaves
            // category 2 as it was.
            if (i < categories.Length)
            {
                curPartIndex = i;
                
                OnBtnTune(curPartIndex);
                
                curDetailIndex = installedPartsInt[curPartIndex];
                
                // Passes loadConfig true, so the part is shown and marked installed without
                // touching the GUI.
                OnBtnDetail(curDetailIndex);
            }
        }
    }

    void LoadColor()
    {
        colorSetting = curCarTuning.GetComponentInChildren<ColorSetting>();

        // Создает кнопки цветов в гараже
        if (isGarage)
        {
            // Colour buttons are built before the saved colour is applied.
            colorSetting.SetColorButtons();
        }

        carColorInt = colorSetting.startColorNum;

        if (PlayerPrefs.HasKey("CarColor" + carIndex))
        {
            carColorInt = PlayerPrefs.GetInt("CarColor" + carIndex);
        }
        else
        {
            // No colour saved yet, so the default startColorNum is written along with the current
            // parts string.
            SaveConfig();
        }

        // With no colours configured, carColorInt is still kept for saving but SetColor is not
        // called.
        if (colorSetting.carColors.Length > 0)
        {
            OnBtnColor(carColorInt);
        }
    }

    void LoadUpgrades()
    {
        if (PlayerPrefs.HasKey("InstalledUpgrades" + carIndex))
        {
            installedUpgradesStr = PlayerPrefs.GetString("InstalledUpgrades" + carIndex);
        }
        else
        {
            // Default "111": each upgrade starts at level 1, so the first upgrade of each stat
            // costs the base price.
            installedUpgradesStr = "111";
        }

        installedUpgradesInt = new int[installedUpgradesStr.Length];
        for (int i = 0; i < installedUpgradesStr.Length; i++)
        {
            installedUpgradesInt[i] = int.Parse(installedUpgradesStr[i].ToString());
        }
        
        upgrades = curCarTuning.GetComponentInChildren<Upgrades>();
        if (upgrades)
        {
            // Upgrades reads its own stat values from PlayerPrefs; the levels held here only set
            // prices.
            upgrades.LoadConfig(isGarage);
            if (isGarage)
            {
                CheckForUpgrades();
            }
        }
    }

    public void SaveConfig()
    {
        // The array is sized from the previous string, so one entry is written per loaded digit.
        // For example, installedPartsInt {0,2,1,0,0,0,0,0} saves as "02100000".
        string[] strArr = new string[installedPartsStr.Length];

        for (int i = 0; i < installedPartsStr.Length; i++)
        {
            strArr[i] = installedPartsInt[i].ToString();
        }

        installedPartsStr = string.Join(string.Empty, strArr);

        PlayerPrefs.SetString("InstalledParts" + carIndex, installedPartsStr);
        // Colour is saved with the parts; upgrade levels are saved separately by SaveUpgrades.
        PlayerPrefs.SetInt("CarColor" + carIndex, carColorInt);
    }

    public void OnBtnTune(int tuneIndex)
    {
        curPartIndex = tuneIndex;

        if (isGarage)
        {
            garageGUICtrl.ShowLeftRightBtn(true);
        }

        // The category is matched by carPartCategoryIndex, not by array position. If none matches,
        // curPartCategory keeps the previous category.
        CarPartCategory[] parts = curCarTuning.GetComponentsInChildren<CarPartCategory>();

        foreach (CarPartCategory part in parts)
        {
            if (part.carPartCategoryIndex == curPartIndex)
            {
                curPartCategory = part;
            }
        }

        // Browsing starts from the part installed in this category.
        curDetailIndex = installedPartsInt[curPartIndex];
    }

    public void NextTune()
    {
        int len = curPartCategory.parts.Length;

        curDetailIndex++;
        // Wraps around: with 3 parts, index 2 goes to 0.
        if (curDetailIndex == len)
        {
            curDetailIndex = 0;
        }

        HideShowDetail(false);
    }

    public void PrevTune()
    {
        int len = curPartCategory.parts.Length;
        
        curDetailIndex--;
        // Wraps around: with 3 parts, index 0 goes to 2. Both directions assume part indices run
        // from 0 to length minus 1.
        if (curDetailIndex == -1)
        {
            curDetailIndex = len - 1;
        }

        HideShowDetail(false);
    }

    void OnBtnDetail(int i)
    {
        curDetailIndex = i;
        
        HideShowDetail(true);
    }

    void HideShowDetail(bool loadConfig)
    {
        // Every part in the category gets OnBtnPart: true for the previewed one and false for the
        // rest. Wheels, for example, places or removes its wheel models in response.
        foreach (CommonPart o in curPartCategory.parts)
        {
            if (o.carPartIndex == curDetailIndex)
            {
                o.SendMessage("OnBtnPart", true, SendMessageOptions.DontRequireReceiver);
               
                CommonPart commonPart = o.GetComponentInChildren<CommonPart>();
                if (commonPart)
                {
                    // Loading only marks the part installed. Browsing instead picks the GUI
                    // control and sets needUpdate when the previewed part is locked or not
                    // installed.
                    if (loadConfig)
                    {
                        commonPart.installed = true;
                    }
                    else
                    {
                        // Locked parts offer a buy button, unlocked parts that are not installed
                        // offer a select button, and the installed one shows a plain label.
                        if (commonPart.tuneLocked)
                        {
                            garageGUICtrl.ShowBuyTuneBtn();
                            needUpdate = true;
                        }
                        else
                        {   
                            if (commonPart.installed)
                            {
                                garageGUICtrl.ShowSelectTuneLbl();
                                needUpdate = false;
                            }
                            else
                            {
                                garageGUICtrl.ShowSelectTuneBtn();
                                needUpdate = true;
                            }
                        }
                    }
                }
            }
            else
            {
                o.SendMessage("OnBtnPart", false, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void OnBtnSelectTune()
    {
        // Only updates memory; the choice reaches PlayerPrefs when SaveConfig runs, for example on
        // switching cars.
        installedPartsInt[curPartIndex] = curDetailIndex;

        garageGUICtrl.ShowSelectTuneLbl();
        
        foreach (CommonPart p in curPartCategory.parts)
        {
            CommonPart c = p.GetComponentInChildren<CommonPart>();
            if (p.carPartIndex == curDetailIndex)
            {
                c.installed = true;
            }
            else
            {
                c.installed = false;
            }
        }
    }

    public void OnBtnBuyTune()
    {
        int partPrice = 0;
        CommonPart commonPart = null;
        // No break, so commonPart ends as the last part. Only partPrice is used here, and it stays
        // 0 if no index matches.
        foreach (CommonPart p in curPartCategory.parts)
        {
            commonPart = p.GetComponentInChildren<CommonPart>();
            if (p.carPartIndex == curDetailIndex)
            {
                partPrice = commonPart.tunePrice;
            }
        }

        // Only opens a confirmation dialog; the purchase itself happens in
        // OnBtnPlayerAcceptBuyTune.
        if (garageCtrl.GetPlayerMoney() >= partPrice)
        {
            garageGUICtrl.ShowDialogBuyTune();
        }
        else
        {
            garageGUICtrl.ShowDialogNoMoney();
        }
    }

    public void OnBtnPlayerAcceptBuyTune()
    {
        int partPrice = 0;
        CommonPart commonPart = null;
        foreach (CommonPart p in curPartCategory.parts)
        {
            commonPart = p.GetComponentInChildren<CommonPart>();
            if (p.carPartIndex == curDetailIndex)
            {
                partPrice = commonPart.tunePrice;
                // Breaking keeps commonPart on the previewed part, whose fields build the
                // ownership key below.
                break;
            }
        }

        // Money is checked again at confirmation time.
        if (garageCtrl.GetPlayerMoney() >= partPrice)
        {
            garageGUICtrl.ShowSelectTuneLbl();

            // Ownership is stored as 1 under carId, category name and part index joined together.
            // For example, carId "A", category "Spoiler" and index 2 give the key "ASpoiler2".
            PlayerPrefs.SetInt(commonPart.carId + commonPart.carPartCategoryName + commonPart.carPartIndex, 1);

            foreach (CommonPart p in curPartCategory.parts)
            {
                CommonPart c = p.GetComponentInChildren<CommonPart>();
                if (p.carPartIndex == curDetailIndex)
                {
                    c.installed = true;
                }
                else
                {
                    c.installed = false;
                }
            }

            commonPart.tuneLocked = false;

            garageCtrl.AddPlayerMoney(-partPrice);

            // The bought part becomes the installed one for this category, written to PlayerPrefs
            // later by SaveConfig.
            installedPartsInt[curPartIndex] = commonPart.carPartIndex;
        }
        else
        {
            garageGUICtrl.ShowDialogNoMoney();
        }
    }

    public void OnBtnUpgradeAcceleration()
    {
        // The cost per level is 5% of the car price rounded down, times the current level. A
        // carPrice of 10000 gives 500, so level 1 costs 500 and level 2 costs 1000.
        priceSpeed = Mathf.FloorToInt(curCar.GetComponent<CarLocked>().carPrice * 0.05f);
        int price = priceSpeed * installedUpgradesInt[0];

        if (garageCtrl.GetPlayerMoney() >= price)
        {
            if (upgrades.CanUpgradeAcceleration())
            {
                garageGUICtrl.ShowDialogUpgradeAcceleration(price.ToString());
            }
            else
            {
                garageGUICtrl.ShowDialogUpgradedToMax();
            }
        }
        else
        {
            garageGUICtrl.ShowDialogNoMoney();
        }
    }
    
    public void OnBtnUpgradeBraking()
    {
        priceBraking = Mathf.FloorToInt(curCar.GetComponent<CarLocked>().carPrice * 0.05f);
        // Same formula as acceleration, using level index 1.
        int price = priceBraking * installedUpgradesInt[1];

        if (garageCtrl.GetPlayerMoney() >= price)
        {
            if (upgrades.CanUpgradeBraking())
            {
                garageGUICtrl.ShowDialogUpgradeBraking(price.ToString());
            }
            else
            {
                garageGUICtrl.ShowDialogUpgradedToMax();
            }
        }
        else
        {
            garageGUICtrl.ShowDialogNoMoney();
        }
    }

    public void OnBtnUpgradeHandling()
    {
        priceHandling = Mathf.FloorToInt(curCar.GetComponent<CarLocked>().carPrice * 0.05f);
        // Same formula, using level index 2.
        int price = priceHandling * installedUpgradesInt[2];

        if (garageCtrl.GetPlayerMoney() >= price)
        {
            if (upgrades.CanUpgradeHandling())
            {
                garageGUICtrl.ShowDialogUpgradeHandling(price.ToString());
            }
            else
            {
                garageGUICtrl.ShowDialogUpgradedToMax();
            }
        }
        else
        {
            garageGUICtrl.ShowDialogNoMoney();
        }
    }

    public void OnBtnAcceptUpgradeAcceleration()
    {
        // Relies on OnBtnUpgradeAcceleration having run first, since that handler set priceSpeed
        // and checked money and the maximum.
        upgrades.UpgradeAcceleration();

        // The level is read before the increment, so the charge matches the price shown in the
        // dialog.
        garageCtrl.AddPlayerMoney(-priceSpeed * installedUpgradesInt[0]);

        installedUpgradesInt[0]++;

        CheckForUpgrades();
        
        // Stat values are saved by Upgrades itself; this saves the price levels.
        SaveUpgrades();
    }

    public void OnBtnAcceptUpgradeBraking()
    {
        upgrades.UpgradeBraking();
        
        garageCtrl.AddPlayerMoney(-priceBraking * installedUpgradesInt[1]);

        installedUpgradesInt[1]++;

        CheckForUpgrades();

        SaveUpgrades();
    }

    public void OnBtnAcceptUpgradeHandling()
    {
        upgrades.UpgradeHandling();

        garageCtrl.AddPlayerMoney(-priceHandling * installedUpgradesInt[2]);
       
        installedUpgradesInt[2]++;

        CheckForUpgrades();

        SaveUpgrades();
    }

    /// <summary>
    /// Отменяем показ информации о новой детали, если при выборе другого пункта тюнинга.
    /// </summary>
    public void ResetDetail()
    {
        // needUpdate is true only while browsing shows a locked or uninstalled part. In that case
        // the installed part is shown again and marked installed again.
        if (needUpdate)
        {
            needUpdate = false;
            curDetailIndex = installedPartsInt[curPartIndex];
            OnBtnDetail(curDetailIndex);
        }
    }
    
    void SaveUpgrades()
    {
        string[] strArr = new string[installedUpgradesStr.Length];
        
        for (int i = 0; i < installedUpgradesStr.Length; i++)
        {
            strArr[i] = installedUpgradesInt[i].ToString();
        }
        
        installedUpgradesStr = string.Join(string.Empty, strArr);
      
        PlayerPrefs.SetString("InstalledUpgrades" + carIndex, installedUpgradesStr);
    }

    void CheckForUpgrades()
    {
        // For each stat, shows either the max marker or the buy button, never both.
        if (!upgrades.CanUpgradeAcceleration())
        {
            garageGUICtrl.maxAcceleration.SetActive(true);
            garageGUICtrl.buyAcceleration.SetActive(false);
        }
        else
        {
            garageGUICtrl.maxAcceleration.SetActive(false);
            garageGUICtrl.buyAcceleration.SetActive(true);
        }

        if (!upgrades.CanUpgradeBraking())
        {
            garageGUICtrl.maxBraking.SetActive(true);
            garageGUICtrl.buyBraking.SetActive(false);
        }
        else
        {
            garageGUICtrl.maxBraking.SetActive(false);
            garageGUICtrl.buyBraking.SetActive(true);
        }

        if (!upgrades.CanUpgradeHandling())
        {
            garageGUICtrl.maxHandling.SetActive(true);
            garageGUICtrl.buyHandling.SetActive(false);
        }
        else
        {
            garageGUICtrl.maxHandling.SetActive(false);
            garageGUICtrl.buyHandling.SetActive(true);
        }
    }
}
