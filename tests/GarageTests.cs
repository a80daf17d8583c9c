/*
 * Drives the garage through its button handlers and checks what is shown, what is saved to
 * PlayerPrefs and what money is left. The areas covered are car browsing and buying, parts, paint,
 * stat upgrades and rewarded coins. OpenGarage relaunches on the prefs saved so far, so a second
 * call checks what survives a reload. Prefs set before the first launch give the garage a starting
 * state, such as an open car or a stat level.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest
{
    /// <summary>The bar's max marker x, current width and next width.</summary>
    static (float, float, float) Marks(string name)
    {
        // The three numbers fit a scale of two units per stat point. A speed limit of 40 puts the
        // max marker at 80, and an upgrade from 25 to 30 widens the current bar from 50 to 60.
        ConfigBar bar = Find(name).GetComponent<ConfigBar>();
        RectTransform Rect(Image image) => image.GetComponent<RectTransform>();
        return (Rect(bar.maxValueImg).anchoredPosition.x, Rect(bar.curValueImg).sizeDelta.x, Rect(bar.nxtValueImg).sizeDelta.x);
    }

    [Fact]
    public void BrowsingWrapsShowsLocksAndSelectsAndBackRestoresTheSavedCar()
    {
        // Car1 is opened but not selected, so browsing to it shows the select panel rather than
        // the buy panel.
        PlayerPrefs.SetInt("Car1Open", 1);
        OpenGarage();
        Assert.False(Shown("mainMenuGui"));
        Assert.True(Shown("car0"));
        Assert.True(Shown("carModePanel"));
        Run("GarageController.OnBtnNext");
        Assert.False(Shown("car0"));
        Assert.True(Shown("selectCarPanel"));
        Run("GarageController.OnBtnSelectCar");
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCarIndex"));
        Assert.True(Shown("carModePanel"));
        Run("GarageController.OnBtnNext");
        Assert.Equal("3000", TextOf("price"));
        Assert.True(Shown("buyCarPanel"));
        Assert.False(Shown("priceIcon"));
        // Three steps back from car2 pass car1 and car0 and wrap to car17, which shows the
        // sport-car panel with the price icon and no price text while track 4 is closed.
        Run("GarageController.OnBtnPrev", "GarageController.OnBtnPrev", "GarageController.OnBtnPrev");
        Assert.True(Shown("car17"));
        Assert.True(Shown("sportCarPanel"));
        Assert.True(Shown("priceIcon"));
        Assert.Equal("", TextOf("price"));
        // Back restores car1 because selecting it saved SelectedCarIndex, even though the browser
        // stood on another car.
        Run("GarageController.OnBtnBack");
        Assert.True(Shown("car1"));
        Assert.True(Shown("mainMenuGui"));
        Assert.False(Shown("garageGui"));
    }

    [Fact]
    public void ASportCarIsSoldOnceTrack4IsOpen()
    {
        PlayerPrefs.SetInt("Level04Open", 1);
        OpenGarage();
        // One step back from car0 wraps to the last car, which now gets the ordinary buy panel.
        Run("GarageController.OnBtnPrev");
        Assert.True(Shown("buyCarPanel"));
        Assert.False(Shown("sportCarPanel"));
    }

    [Fact]
    public void CameraViewsMoveTheCameraAndTurnThePodium()
    {
        OpenGarage();
        Run("GarageController.CamView 4", "wait 5");
        // A precision of 0 compares the values rounded to whole numbers, so 85 and 6 need only be
        // reached within half a unit after 5 seconds.
        Assert.Equal(85f, Find("podium").transform.eulerAngles.y, 0);
        Assert.Equal(6f, Find("camera").transform.position.x, 0);
        Run("GarageController.CamView 1", "wait 1");
        float y = Find("podium").transform.eulerAngles.y;
        Run("wait 1");
        // One decimal place of change within a second means view 1 keeps the podium turning.
        Assert.NotEqual(y, Find("podium").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void BuyingACarUnlocksSelectsAndChargesOrSaysThereIsTooLittleMoney()
    {
        SaveMoney(2500);
        OpenGarage();
        // 2500 minus the 500 left after buying car1 fits a price of 2000. The next car's price of
        // 3000, shown in the browsing test, is then out of reach.
        Run("GarageController.OnBtnNext", "GarageController.OnBtnBuyCar");
        Assert.True(Shown("dialogBuyCar"));
        Run("GarageController.OnBtnPlayerAcceptBuyCar");
        Assert.Equal(1, PlayerPrefs.GetInt("Car1Open"));
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCarIndex"));
        Assert.Equal(500, Money);
        Assert.Equal("500", TextOf("lblMoney"));
        Assert.False(Shown("lockIcon"));
        Run("GarageController.OnBtnNext", "GarageController.OnBtnBuyCar");
        Assert.True(Shown("dialogNoMoney"));
    }

    [Fact]
    public void GiftCarUnlocksTheFirstLockedPricedCarNotYetOpen()
    {
        PlayerPrefs.SetInt("Car1Open", 1);
        OpenGarage();
        // Car1 is already open, so the gift goes to car2 and the later cars stay untouched.
        Run("GarageController.GiftCar");
        Assert.Equal(1, PlayerPrefs.GetInt("Car2Open"));
        Assert.False(PlayerPrefs.HasKey("Car3Open"));
    }

    [Fact]
    public void BuyingAPartUnlocksChargesAndInstallsItAndItIsShownAgainOnReload()
    {
        OpenGarage();
        // Tune 0 is the spoiler slot. Next moves from the installed spoiler 0 to spoiler 1, which
        // is locked, so only the buy button shows.
        Run("GarageController.OnBtnTuningMode", "TuningController.OnBtnTune 0", "GarageController.OnBtnSelectTune");
        Assert.True(Shown("lblSelectTune"));
        Run("GarageController.OnBtnNext");
        Assert.True(Shown("spoilerMesh1"));
        Assert.False(Shown("spoilerMesh0"));
        Assert.True(Shown("btnBuyTune"));
        Run("TuningController.OnBtnBuyTune");
        Assert.True(Shown("dialogBuyTune"));
        Run("TuningController.OnBtnPlayerAcceptBuyTune");
        Assert.Equal(1, PlayerPrefs.GetInt("car0Spoiler1"));
        Assert.Equal(Scenes.StartMoney - 300, Money);
        Assert.True(Shown("lblSelectTune"));
        // After the purchase the browser moves on to spoiler 2, but Back puts the installed
        // spoiler 1 back in place.
        Run("GarageController.OnBtnNext", "GarageController.OnBtnBack");
        Assert.True(Shown("spoilerMesh1"));
        Assert.False(Shown("spoilerMesh2"));
        Run("GarageController.OnBtnBack");
        // The first digit of the eight-digit string holds the spoiler index, here 1.
        Assert.Equal("10000000", PlayerPrefs.GetString("InstalledParts0"));
        OpenGarage();
        Assert.True(Shown("spoilerMesh1"));
        Assert.False(Shown("spoilerMesh0"));
    }

    [Fact]
    public void APartOpenedBeforeCanBeSelectedAndALockedOneNeedsTheMoney()
    {
        PlayerPrefs.SetInt("car0Spoiler2", 1);
        SaveMoney(100);
        OpenGarage();
        // Spoiler 1 costs more than the 100 coins, while spoiler 2 was opened by the pref set
        // above, so it can be selected without paying.
        Run("GarageController.OnBtnTuningMode", "TuningController.OnBtnTune 0", "GarageController.OnBtnSelectTune", "GarageController.OnBtnNext", "TuningController.OnBtnBuyTune");
        Assert.True(Shown("dialogNoMoney"));
        Run("GarageController.OnBtnNext");
        Assert.True(Shown("btnSelectTune"));
        Run("TuningController.OnBtnSelectTune", "GarageController.OnBtnBack", "GarageController.OnBtnBack");
        // Money stays 100, so selecting an already-open part costs nothing.
        Assert.Equal("20000000", PlayerPrefs.GetString("InstalledParts0"));
        Assert.Equal(100, Money);
    }

    [Fact]
    public void BrowsingWheelPartsLeavesOnlyTheChosenPartsWheels()
    {
        OpenGarage();
        Run("GarageController.OnBtnTuningMode", "TuningController.OnBtnTune 1", "GarageController.OnBtnSelectTune",
            "GarageController.OnBtnNext", "GarageController.OnBtnNext", "GarageController.OnBtnPrev");
        // Only the chosen wheel's clone stays under the wheel slot; the clones made while browsing
        // are removed.
        Assert.Equal(new[] { "wheelModel1(Clone)" }, Find("wheel0").transform.Cast<Transform>().Select(t => t.name));
        Run("GarageController.OnBtnBack");
        foreach (string wheel in new[] { "wheel0", "wheel1", "wheel2", "wheel3" })
            Assert.Equal(new[] { "wheelModel0(Clone)" }, Find(wheel).transform.Cast<Transform>().Select(t => t.name));
    }

    [Fact]
    public void PaintFollowsThePalettePaintsTheCarAndIsSavedPerCar()
    {
        PlayerPrefs.SetInt("Car1Open", 1);
        OpenGarage();
        Run("GarageController.OnBtnPaintMode");
        // Car0's palette has three colours: a fourth button is hidden here but shows for car1.
        Assert.True(Shown("colorBtn2"));
        Assert.False(Shown("colorBtn3"));
        // A renderer added under the spoiler mesh shows that painting reaches the children of a
        // part as well as the part itself.
        Renderer piece = new GameObject("spoilerPiece", typeof(MeshRenderer)).GetComponent<Renderer>();
        piece.transform.SetParent(Find("spoilerMesh0").transform);
        Run("TuningController.OnBtnColor 1");
        ColorSetting colors = Find("car0").GetComponentInChildren<ColorSetting>();
        Assert.Equal(colors.carColors[1], colors.colorableParts[0].GetComponent<Renderer>().material.GetColor("_Color"));
        Assert.Equal(colors.carColors[1], Find("spoilerMesh0").GetComponent<Renderer>().material.GetColor("_Color"));
        Assert.Equal(colors.carColors[1], piece.material.GetColor("_Color"));
        Run("GarageController.OnBtnBack");
        Assert.Equal(1, PlayerPrefs.GetInt("CarColor0"));
        Run("GarageController.OnBtnNext", "GarageController.OnBtnPaintMode");
        Assert.True(Shown("colorBtn3"));
        // Each car keeps its own colour index, so painting car0 leaves car1 at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("CarColor1"));
    }

    [Fact]
    public void ACarWithoutTuningLeavesThePreviousCarsConfigAlone()
    {
        PlayerPrefs.SetInt("CarColor1", 2);
        OpenGarage();
        GameObject[] cars = Find("MAIN2").GetComponent<GarageController>().cars;
        // Changing the tag of car1's Tuning child leaves the garage with no tuning for it. Car1's
        // saved colour 2 would change the body colour if car0's config were wrongly used.
        cars[1].transform.Cast<Transform>().First(t => t.name == "Tuning").tag = "Untagged";
        Material body = cars[0].GetComponentInChildren<ColorSetting>().colorableParts[0].GetComponent<Renderer>().material;
        Color before = body.GetColor("_Color");
        Run("GarageController.OnBtnNext");
        Assert.Equal(before, body.GetColor("_Color"));
    }

    [Fact]
    public void AnUpgradeCostsItsPriceRaisesTheStatAndMovesTheBars()
    {
        OpenGarage();
        Run("GarageController.OnBtnConfigMode");
        Assert.Equal((80f, 50f, 60f), Marks("accelerationBar"));
        Assert.Equal((120f, 60f, 80f), Marks("brakingBar"));
        Assert.Equal((140f, 80f, 100f), Marks("handlingBar"));
        Run("TuningController.OnBtnUpgradeAcceleration");
        Assert.Equal("50", TextOf("Price"));
        Run("TuningController.OnBtnAcceptUpgradeAcceleration");
        // Upgrading acceleration raises the speed to 30 and costs 50. The string then reads 211,
        // one level per stat in the order acceleration, braking, handling.
        Assert.Equal(30, PlayerPrefs.GetInt("car0Speed"));
        Assert.Equal(Scenes.StartMoney - 50, Money);
        Assert.Equal("211", PlayerPrefs.GetString("InstalledUpgrades0"));
        Assert.Equal((80f, 60f, 70f), Marks("accelerationBar"));
    }

    [Fact]
    public void UpgradePricesGrowWithTheLevelAndStopAtTheMax()
    {
        PlayerPrefs.SetInt("car0Speed", 40);
        // Level 4 with speed 40 is the acceleration maximum. The assertions below fit a price of
        // 50 times the current level: braking at level 3 costs 150 and handling at level 1 costs
        // 50.
        PlayerPrefs.SetString("InstalledUpgrades0", "431");
        OpenGarage();
        Run("GarageController.OnBtnConfigMode");
        Assert.True(Shown("maxAcceleration"));
        Assert.True(Shown("buyBraking"));
        Run("TuningController.OnBtnUpgradeAcceleration");
        Assert.True(Shown("dialogUpgradedToMax"));
        Run("TuningController.OnBtnUpgradeBraking");
        Assert.Equal("150", TextOf("Price"));
        Run("TuningController.OnBtnUpgradeHandling");
        Assert.Equal("50", Find("dialogUpgradeHandling").transform.GetChild(0).GetComponent<Text>().text);
        SaveMoney(10);
        OpenGarage();
        Run("GarageController.OnBtnConfigMode", "TuningController.OnBtnUpgradeHandling");
        Assert.True(Shown("dialogNoMoney"));
        Assert.False(Shown("dialogUpgradeHandling"));
    }

    [Fact]
    public void AnUpgradeStepPastTheMaxIsKeptAtTheMaxOnReload()
    {
        PlayerPrefs.SetInt("car0Speed", 38);
        PlayerPrefs.SetInt("car0Braking", 55);
        PlayerPrefs.SetInt("car0Handling", 65);
        OpenGarage();
        // Each upgrade steps past its limit, from 38, 55 and 65, and the reload checks that the
        // saved values are held at 40, 60 and 70.
        Run("GarageController.OnBtnConfigMode", "TuningController.OnBtnUpgradeAcceleration", "TuningController.OnBtnAcceptUpgradeAcceleration",
            "TuningController.OnBtnUpgradeBraking", "TuningController.OnBtnAcceptUpgradeBraking",
            "TuningController.OnBtnUpgradeHandling", "TuningController.OnBtnAcceptUpgradeHandling");
        OpenGarage();
        Assert.Equal((40, 60, 70), (PlayerPrefs.GetInt("car0Speed"), PlayerPrefs.GetInt("car0Braking"), PlayerPrefs.GetInt("car0Handling")));
    }

    [Fact]
    public void ARewardedAdGives500CoinsInTheGarageAndOnTheTrackScreen()
    {
        OpenGarage();
        // Each rewarded ad adds 500, so two give 1000. The track screen's own button adds the
        // third 500.
        Run("GarageController.OnBtnFreeMoney", "GarageController.OnBtnFreeMoney");
        Assert.Equal((Scenes.StartMoney + 1000).ToString(), TextOf("lblMoney"));
        Run("GarageController.OnBtnFrwd", "wait 0.1", "SelectLevelCtrl.FreeMoney");
        Assert.Equal(Scenes.StartMoney + 1500, Money);
        Assert.Equal((Scenes.StartMoney + 1500).ToString(), TextOf("lblMoney"));
    }
}
