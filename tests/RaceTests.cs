/*
 * Runs the race scenes frame by frame, with tilt and key commands standing in for the device. The
 * tests check the player car built from saved prefs, the city blocks and traffic that trigger
 * ahead of the car, rain, scoring and combos, crashes and their payout, pause, and the reset of
 * tampered saves. Traffic lives in a pool under the Traffic object, and a car counts as spawned
 * while it is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

public class RaceTests : GameTest
{
    /// <summary>
    /// Exactly one PlayerCar must exist in the scene, or Single throws.
    /// </summary>
    static PlayerCar Car => Object.FindObjectsOfType(typeof(PlayerCar)).Cast<PlayerCar>().Single();
    static List<TrafficCar> Traffic => Find("Traffic").GetComponentsInChildren<TrafficCar>().ToList();
    static int Spawned => Traffic.Count(c => c.enabled);

    // Holds the accelerator in the middle of the road, between the lanes, where traffic never hits.
    static void DriveBetweenTheLanes() => Run("tilt -0.25", "wait 1", "tilt 0", "InputController.SetAccelerate true");

    [Fact]
    public void TheSelectedCarStartsWithItsPartsColourAndUpgradesAndDrives()
    {
        PlayerPrefs.SetInt("SelectedCarIndex", 1);
        PlayerPrefs.SetString("InstalledParts1", "20000000");
        PlayerPrefs.SetInt("CarColor1", 2);
        PlayerPrefs.SetInt("car1Speed", 30);
        PlayerPrefs.SetFloat("SoundVolume", 0.4f);
        Launch("level_04");
        GameObject car = Find("car1(Clone)");
        // The selected car1 is cloned at the start point, with the spoiler, colour, speed limit
        // and sound volume read from its prefs.
        Assert.Equal(Find("startPoint").transform.position, car.transform.position);
        Assert.Equal(Car.chassis, Find("frontLights(Clone)").transform.parent);
        Assert.True(Shown("spoilerMesh2"));
        Assert.False(Shown("spoilerMesh0"));
        ColorSetting colors = car.GetComponentInChildren<ColorSetting>();
        Assert.Equal(colors.carColors[2], colors.colorableParts[0].GetComponent<Renderer>().material.GetColor("_Color"));
        Assert.Equal(30f, Car.maxSpeed);
        Assert.Equal(0.4f, Find("SoundPlayer").GetComponent<AudioSource>().volume);
        Assert.Equal(0.4f, car.GetComponent<AudioSource>().volume);
        Run("InputController.SetAccelerate true", "wait 2");
        // With a limit of 30, two seconds of acceleration reach 29 on the speedometer.
        Assert.Equal("29", TextOf("speedometr"));
        Assert.True(float.Parse(TextOf("distancemetr")) > 5);
        Run("InputController.SetAccelerate false", "InputController.SetBrake true");
        Assert.True(Shown("stopLightsL"));
        Assert.True(float.Parse(TextOf("speedometr")) < 29);
        Run("tilt -0.3", "wait 0.5");
        // Tilting left for half a second moves the car toward the left, below x = 1.
        Assert.True(Car.GetPositionX() < 1f);
        Run("GameController.OnBtnCamera");
        Assert.Equal(1, PlayerPrefs.GetInt("CamIndex"));
        Assert.True(Shown("camera2"));
        Assert.False(Shown("camera1"));
    }

    [Fact]
    public void ATriggerMovesTheNextBlockAheadAndSpawnsTrafficThatDrivesAndIsRecycled()
    {
        PlayerPrefs.SetInt("GameMode", 2);
        Launch("level_01_4");
        DriveBetweenTheLanes();
        Run("wait 4");
        // After 4 seconds the trigger has moved block 0 forward to z = 200, ahead of the car.
        Assert.Equal(200f, Find("physicsBlock0").transform.position.z);
        Assert.Equal(200f, Find("cityBlock0").transform.position.z);
        List<TrafficCar> spawned = Traffic.Where(c => c.enabled).ToList();
        Assert.Equal(4, spawned.Count);
        Assert.All(spawned, c => Assert.Equal(RoadLine.Left, c.roadLine));
        // With GameMode 2, the four spawned cars all use the left line, within the block between z
        // = 100 and 200.
        Assert.All(spawned, c => Assert.InRange(c.transform.position.z, 100f, 200f));
        float z = spawned[0].transform.position.z;
        Run("wait 0.5");
        // More than 3 units in half a second means oncoming traffic moves toward the player,
        // against increasing z.
        Assert.True(spawned[0].transform.position.z < z - 3f);
        Assert.True(WaitFor(() => !spawned.All(c => c.enabled), 10));
        TrafficCar recycled = spawned.First(c => !c.enabled);
        // A recycled car is disabled behind the player with its collider off, so it can no longer
        // be hit.
        Assert.True(recycled.transform.position.z < Car.transform.position.z);
        Assert.False(recycled.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void ACarSlowsBehindTheCarAhead()
    {
        Launch("level_01_4");
        // Two right-line cars are woken by hand, the same steps spawning takes, and placed 5 units
        // apart on one lane, the rear one at z = 50.
        TrafficCar[] cars = Traffic.Where(c => c.roadLine == RoadLine.Right).Take(2).ToArray();
        for (int i = 0; i < 2; i++)
        {
            cars[i].enabled = true;
            cars[i].GetComponent<Rigidbody>().isKinematic = false;
            foreach (BoxCollider box in cars[i].GetComponents<BoxCollider>()) box.enabled = true;
            cars[i].transform.position = new Vector3(2f, 0f, 50f + 5f * i);
        }
        float ahead = cars[1].speed;
        Run("wait 0.1");
        // After one 0.1-second step the rear car runs exactly 0.5 below the speed of the car
        // ahead.
        Assert.Equal(ahead - 0.5f, cars[0].speed);
    }

    [Fact]
    public void RainCyclesThroughItsThreeObjects()
    {
        Launch("level_02_1");
        HashSet<string> seen = new HashSet<string>();
        // Twelve steps of 0.05 seconds cover 0.6 seconds, in which all three rain objects must
        // have shown.
        for (int i = 0; i < 12; i++)
        {
            Run("wait 0.05");
            foreach (string rain in new[] { "rain1", "rain2", "rain3" })
                if (Shown(rain)) seen.Add(rain);
        }
        Assert.Equal(3, seen.Count);
    }

    [Fact]
    public void SpeedTheOpposingLaneAndOvertakesScore()
    {
        PlayerPrefs.SetInt("GameMode", 2);
        Launch("level_01_4");
        DriveBetweenTheLanes();
        Run("wait 6");
        Assert.True(Shown("highSpeed"));
        Assert.True(Shown("opposingLane"));
        Assert.True(float.Parse(TextOf("scoreCounter")) > 5);
        Assert.True(WaitFor(() => Shown("floatingMessages(Clone)"), 10));
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, false)]
    [InlineData(3, true)]
    public void TheOpposingLaneDependsOnTheGameMode(int mode, bool counted)
    {
        PlayerPrefs.SetInt("GameMode", mode);
        Launch("level_01_4");
        // Mode 3 counts the middle of the road as the opposing lane within 4.5 seconds; modes 0
        // and 1 never do.
        Run("InputController.SetAccelerate true", "wait 4.5");
        Assert.Equal(counted, Shown("opposingLane"));
    }

    [Fact]
    public void OvertakesWithin3SecondsComboUpTo1000()
    {
        Launch("level_01_4");
        // Zero flow density keeps traffic away, so the overtakes are only the messages sent below.
        Find("MAIN").GetComponent<CityBuilder>().flowDensity = 0;
        Run("InputController.SetAccelerate true", "wait 5");
        List<string> messages = new List<string>();
        void Overtake(string wait)
        {
            Find("Scores").SendMessage("CloseOvertake");
            Run("wait 0.2");
            messages.Add(Object.FindObjectsOfType(typeof(FloatingMessages)).Cast<FloatingMessages>().Last().GetComponent<Text>().text);
            Run(wait);
        }
        // Each overtake is 0.3 seconds after the last, so the combo grows by 100 up to 1000 and
        // stays there. The 3.1-second wait makes a 3.3-second gap, which resets it to +100.
        for (int i = 0; i < 11; i++) Overtake("wait 0.1");
        Overtake("wait 3.1");
        Overtake("wait 0.1");
        Assert.Equal(new[] { "+100", "+200", "+300", "+400", "+500", "+600", "+700", "+800", "+900", "+1000", "+1000", "+1000", "+100" }, messages);
    }

    [Fact]
    public void HittingTrafficTotalsTheRunAddsTheCashSavesTheRecordAndShowsTheCrashScreen()
    {
        Launch("level_01_4");
        // Four caches make the crash the fifth, which loads the Game Over interstitial.
        for (int i = 0; i < 4; i++) Run("AdsManager.CacheAdsChartboost");
        Run("InputController.SetAccelerate true");
        // Hitting traffic shows the broken glass and saves the hashed score at once; the lose
        // screen follows within the next 1.6 seconds.
        Assert.True(WaitFor(() => Shown("brokenGlass"), 30));
        Assert.True(Car.GetComponent<AudioSource>().isPlaying);
        Assert.False(Shown("playerLoseGUI"));
        float score = PlayerPrefs.GetFloat("Score0level_01_4");
        Assert.True(score > 0);
        Assert.Equal(Utilities.Md5Sum(score.ToString()), PlayerPrefs.GetString(Utilities.scoreVerifyField + "0" + Utilities.Md5Sum("level_01_4")));
        Assert.Contains("Social2: score " + score.ToString("0.") + " reported", Output.ToString());
        Run("wait 1.6");
        Assert.True(Shown("playerLoseGUI"));
        // The cash shown on the lose screen is added to the starting money.
        Assert.Equal(Scenes.StartMoney + int.Parse(TextOf("yourCash")), Money);
        Assert.True(Shown("highscoreLabel"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1, Count("Chartboost: an interstitial shows at Game Over"));
    }

    [Fact]
    public void AnObstacleCrashesAtOnce()
    {
        Launch("level_01_4");
        // Steering hard left for 2 seconds reaches an obstacle, which goes to the lose screen with
        // no broken-glass phase.
        Run("tilt -0.5", "wait 2");
        Assert.True(Shown("playerLoseGUI"));
        Assert.False(Shown("brokenGlass"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void EscapeAndContinueTogglePauseAndTheButtonsLoadTheirScenesWithTimeRunning()
    {
        Launch("level_01_4");
        Run("key Escape");
        Assert.True(Shown("pauseGUI"));
        Assert.False(Shown("gameGUI"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Run("GameController.OnBtnContinue");
        Assert.False(Shown("pauseGUI"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
        // Restart and Garage are pressed while paused, yet the next scene runs with the time scale
        // back at 1.
        Run("key Escape", "GameController.OnBtnRestart", "wait 0.1");
        Assert.Equal("level_01_4", SceneManager.GetActiveScene().name);
        Assert.False(Shown("pauseGUI"));
        Assert.Equal(1f, Time.timeScale);
        Run("key Escape", "GameController.OnBtnGarage", "wait 0.1");
        Assert.Equal("garage", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Launch("level_03_1");
        Run("key Escape", "GameController.OnBtnMenu", "wait 0.1");
        Assert.Equal("garage2", SceneManager.GetActiveScene().name);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void TamperedMoneyAndRecordsAreResetAndAnyRunBeatsTheResetRecord()
    {
        PlayerPrefs.SetInt("PlayerMoney", 99999);
        // The hashes saved do not match the values, so the money and the record are reset to 0.
        PlayerPrefs.SetString(Utilities.moneyVerifyField, Utilities.Md5Sum("5"));
        PlayerPrefs.SetFloat("Score0level_01_4", 99999f);
        PlayerPrefs.SetString(Utilities.scoreVerifyField + "0" + Utilities.Md5Sum("level_01_4"), Utilities.Md5Sum("5"));
        OpenGarage();
        Assert.Equal("0", TextOf("lblMoney"));
        Assert.Equal(0, Money);
        Launch("level_01_4");
        Assert.Equal(0f, PlayerPrefs.GetFloat("Score0level_01_4"));
        Run("InputController.SetAccelerate true");
        Assert.True(WaitFor(() => Shown("playerLoseGUI"), 30));
        Assert.InRange(PlayerPrefs.GetFloat("Score0level_01_4"), 1f, 1000f);
    }

    [Fact]
    public void SpawnPointsRunOutAndAnEmptyPoolSpawnsNothing()
    {
        Launch("level_01_4");
        Spawners spawners = Find("physicsBlock1").GetComponentInChildren<Spawners>();
        Vector3 none = new Vector3(0f, 0f, -100f);
        // A position of (0, 0, -100) means no point was left. Twelve calls give one to four
        // distinct points, so each point is used only once.
        List<Vector3> found = Enumerable.Range(0, 12).Select(i => spawners.GetRandomPosition(RoadLine.Left)).Where(p => p != none).ToList();
        Assert.InRange(found.Count, 1, 4);
        Assert.Equal(found.Count, found.Distinct().Count());
        TrafficSpawner pool = Find("Traffic").GetComponent<TrafficSpawner>();
        CityBuilder city = Find("MAIN").GetComponent<CityBuilder>();
        // Five more builds use up the six right-line cars, after which the pool gives null.
        for (int i = 0; i < 5; i++) city.Build();
        Assert.Equal(6, Traffic.Count(c => c.enabled && c.roadLine == RoadLine.Right));
        Assert.Null(pool.GetTrafficCar(RoadLine.Right));
    }
}
