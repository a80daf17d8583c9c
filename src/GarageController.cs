/*
 * Runs the garage scene: browsing cars by index, selecting and buying them, switching between car,
 * tuning, paint and config modes, and moving the camera and podium between preset views. Unlocks
 * and the chosen car persist in PlayerPrefs under "Car{i}Open" and "SelectedCarIndex". curCarIndex
 * is the car on show, while selCarIndex is the chosen one. Every change of car passes through
 * ShowCar, which feeds GarageGUIController and TuningController. Mode buttons set mode before
 * asking the GUI controller to redraw its panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GarageController: MonoBehaviour {

  public GameObject[] cars;
  public string prevScene;
  public string nextScene;

  public Transform cam;
  public Transform camPoint1;
  public Transform camPoint2;
  public Transform camPoint3;
  public Transform camPoint4;

  public GameObject menuGui;
  public GameObject garageGui;
  public GameObject podium;
  public MenuController menuController;


  Mode mode;
  int curCarIndex;
  int selCarIndex;
  public AudioSource soundPlayer;
  GarageGUIController garageGuiCtrl;
  public TuningController tuningCtrl;
  PlayerMoney playerMoney;
  [HideInInspector] public bool moveCamToFirstPosition;

  float time;
  bool camViewTune = false;
  Vector3 podiumRotation;
  Transform tuneCam;

  void Awake() {
    // Requires a scene object named SoundPlayer with an AudioSource, looked up by name.
    garageGuiCtrl = GetComponent<GarageGUIController>();
    playerMoney = GetComponent<PlayerMoney>();
    soundPlayer = GameObject.Find("SoundPlayer").GetComponent<AudioSource>();
  }

  void Start() {
    // Without a saved choice, selCarIndex stays 0, so the first car is shown.
    if (PlayerPrefs.HasKey("SelectedCarIndex"))
      { selCarIndex = PlayerPrefs.GetInt("SelectedCarIndex"); }
    curCarIndex = selCarIndex;
    ShowCar();
    mode = Mode.carMode;
    garageGuiCtrl.SwitchMode(mode);
    garageGuiCtrl.ShowMoney(playerMoney.playerMoney.ToString());
    cam.position = camPoint2.position;
  }

  public void OnBtnPrev() {
    soundPlayer.Play();
    // In car and select-tune modes the arrows browse; in other modes they only play the click.
    if (mode == Mode.carMode) { PrevCar(); }
    else if (mode == Mode.selectTuneMode) {
      tuningCtrl.PrevTune();
      }
  }

  public void OnBtnNext() {
    soundPlayer.Play();
    if (mode == Mode.carMode) { NextCar(); }
    else if (mode == Mode.selectTuneMode) {
      tuningCtrl.NextTune();

      }
  }

  void PrevCar() {
    curCarIndex -= 1;
    // Wraps around: with 5 cars, going back from 0 lands on 4.
    if (curCarIndex == -1) { curCarIndex = cars.Length - 1; }
    ShowCar();
  }

  void NextCar() {
    curCarIndex += 1;
    // Going forward from the last index returns to 0.
    if (curCarIndex == cars.Length) { curCarIndex = 0; }
    ShowCar();
  }

  public void ShowCar() {
    // Deactivating all cars first leaves only the current one active.
    foreach (GameObject c in cars) { c.SetActive(false); }
    cars[curCarIndex].SetActive(true);
    CheckCarLock();
    tuningCtrl.SetCurrentCar(cars[curCarIndex].transform, curCarIndex);

    // The car's UnitsCount decides which panel layouts the GUI uses.
    UnitsCount units = cars[curCarIndex].GetComponent<UnitsCount>();
    garageGuiCtrl.SetCarModePanelUnits(units.carModePanelUnits);
    garageGuiCtrl.SetTuningModePanelUnits(units.tuningModePanelUnits);
  }

  void CheckCarLock() {
    CarLocked carLocked = cars[curCarIndex].GetComponent<CarLocked>();
    // The lock is lifted in memory only when the saved flag is 1. After that, the component's
    // carLocked stays false for the rest of the scene.
    if (carLocked.carLocked) {
      int carOpen = 0;
      if (PlayerPrefs.HasKey("Car" + curCarIndex + "Open"))
        { carOpen = PlayerPrefs.GetInt("Car" + curCarIndex + "Open"); }
      if (carOpen == 1) { carLocked.carLocked = false; }
    }
    bool selected = false;
    if (selCarIndex == curCarIndex) { selected = true; }
    bool showsport = carLocked.sport;
    // Any saved Level04Open key, whatever its value, hides the sport-car offer.
    if (PlayerPrefs.HasKey("Level04Open"))
      { showsport = false; }
    garageGuiCtrl.CarLocked(carLocked.carLocked, selected, carLocked.carPrice.ToString(), showsport);
  }

  /// <summary>
  /// Unlocks at most one car per call: the first locked, non-sport car with a positive price whose
  /// saved flag is missing or not 1. The in-memory carLocked is left unchanged, so the GUI shows
  /// the car as open only after CheckCarLock runs for it.
  /// </summary>
  public void GiftCar() {
    for (int i=0; i< cars.Length; i++) {
      CarLocked carLocked = cars[i].GetComponent<CarLocked>();
      if (carLocked.carLocked && carLocked.carPrice > 0 && !carLocked.sport) {
        int carOpen;
        if (PlayerPrefs.HasKey("Car" + i + "Open")) carOpen = PlayerPrefs.GetInt("Car" + i + "Open");
        else {PlayerPrefs.SetInt("Car" + i + "Open", 1); return;}
        if (carOpen != 1) {PlayerPrefs.SetInt("Car" + i + "Open", 1); return;}
        }
      }
  }

  public void OnBtnSelectCar() {
    soundPlayer.Play();
    // Stores the choice at once, so CheckCarLock then redraws with the car marked selected.
    selCarIndex = curCarIndex;
    PlayerPrefs.SetInt("SelectedCarIndex", selCarIndex);
    CheckCarLock();
		
  }

  public void OnBtnSelectTune() {
    soundPlayer.Play();
    mode = Mode.selectTuneMode;
    garageGuiCtrl.SwitchMode(mode);
  }

  public void OnBtnPaintMode() {
    soundPlayer.Play();
    mode = Mode.paintMode;
    garageGuiCtrl.SwitchMode(mode);
  }

  public void OnBtnTuningMode() {
    soundPlayer.Play();
    mode = Mode.tuningMode;
    garageGuiCtrl.SwitchMode(mode);
  }

  public void OnBtnConfigMode() {
    soundPlayer.Play();
    mode = Mode.configMode;
    garageGuiCtrl.SwitchMode(mode);
  }

  public void OnBtnBack() {
    soundPlayer.Play();
    // Tuning config is saved on every back press, whatever the mode.
    tuningCtrl.SaveConfig();

    switch (mode) {
      case Mode.carMode:
        // Browsing is discarded; the saved selection is shown again before returning to the menu.
        if (PlayerPrefs.HasKey("SelectedCarIndex"))
          { selCarIndex = PlayerPrefs.GetInt("SelectedCarIndex"); }
        curCarIndex = selCarIndex;
        ShowCar();
        menuGui.SetActive(true);
        garageGui.SetActive(false);
        CamView(2);
        break;
      // Sub-modes return to car mode and the orbiting view 1.
      case Mode.tuningMode: case Mode.paintMode: case Mode.configMode:
        mode = Mode.carMode;
        garageGuiCtrl.SwitchMode(mode);
        CamView(1);
        break;
      case Mode.selectTuneMode:
        mode = Mode.tuningMode;
        garageGuiCtrl.SwitchMode(mode);
        tuningCtrl.ResetDetail();
        break;
      }
    }

  public void MoveCam() {
    moveCamToFirstPosition = false;
    // CancelInvoke with no arguments cancels every pending Invoke on this component.
    CancelInvoke();
    }

  public void OnBtnFrwd() {
    soundPlayer.Play();
    tuningCtrl.SaveConfig();
    SceneManager.LoadScene(nextScene);
  }

  public void AddPlayerMoney(int money) {
    playerMoney.AddPlayerMoney(money);
    // The money label is refreshed only when the GUI controller exists.
    if (garageGuiCtrl) {
      garageGuiCtrl.ShowMoney(GetPlayerMoney().ToString());
      }
    }

  public int GetPlayerMoney() {
    return playerMoney.playerMoney;
    }

  public void OnBtnBuyCar() {
    soundPlayer.Play();
    // Only checks affordability and opens a confirmation; the purchase itself happens in
    // OnBtnPlayerAcceptBuyCar.
    if (GetPlayerMoney() >= cars[curCarIndex].GetComponent<CarLocked>().carPrice) {
      garageGuiCtrl.ShowDialogBuyCar();
      }
    else {
      garageGuiCtrl.ShowDialogNoMoney();
      }
    }

  public void OnBtnPlayerAcceptBuyCar() {
    soundPlayer.Play();
    mode = Mode.carMode;
    garageGuiCtrl.SwitchMode(mode);
    // Order matters here. selCarIndex is set and the Open flag saved before CheckCarLock, so it
    // reads 1, clears the lock and shows the car as selected. Money is subtracted by passing the
    // negative price.
    selCarIndex = curCarIndex;
    PlayerPrefs.SetInt("Car" + curCarIndex + "Open", 1);
    int price = cars[curCarIndex].GetComponent<CarLocked>().carPrice;
    AddPlayerMoney(-price);
    CheckCarLock();
    tuningCtrl.SetCurrentCar(cars[curCarIndex].transform, curCarIndex);
    PlayerPrefs.SetInt("SelectedCarIndex", selCarIndex);
  }

  void Update() {
    // Count time for ADS
    time += Time.deltaTime;
    // Every 5 s of scaled time the ads manager is asked to show an ad. The timer resets even when
    // no AdsManager exists.
    if (time > 5f) {
      time = 0;
      if (AdsManager.Instance) {
        AdsManager.Instance.ShowAds();
        }
      }

    // for podium small move and rotate
    if (camViewTune) {
      // Only views 3 and 4 turn the podium toward a fixed yaw.
      if (tuneCam == camPoint3 || tuneCam == camPoint4) {
        float podiumAngleY = Mathf.LerpAngle(podium.transform.eulerAngles.y, podiumRotation.y, Time.deltaTime * 2);
        podium.transform.eulerAngles = new Vector3(0, podiumAngleY, 0);
        }
      // Eases toward the target each frame. At 60 fps, deltaTime*5 is about 0.083, so the camera
      // covers about 8% of the remaining distance per frame. Rotation eases at a factor of 2 per
      // second, and roll is forced to 0.
      cam.position = Vector3.Lerp(cam.position, tuneCam.position, Time.deltaTime * 5);
      float camAngleX = Mathf.LerpAngle(cam.transform.eulerAngles.x, tuneCam.transform.eulerAngles.x, Time.deltaTime * 2);
      float camAngleY = Mathf.LerpAngle(cam.transform.eulerAngles.y, tuneCam.transform.eulerAngles.y, Time.deltaTime * 2);
      cam.transform.eulerAngles = new Vector3(camAngleX, camAngleY, 0);
      }
    }

  public void OnBtnFreeMoney() {
    soundPlayer.Play();
    if (AdsManager.Instance) {
      AdsManager.Instance.ShowRewardAds();
      }
    }

  public void CamView(int num) {

    // View 1 spins the podium at speed 15; views 2 to 4 stop it, and 3 and 4 set a target yaw of
    // 30 or 85 degrees. Numbers outside 1 to 4 keep the previous target but still turn easing on.
    switch (num) {
      case 1:
        podium.GetComponent<Rotate>().speed = 15;
        tuneCam = camPoint1;
        break;
      case 2:
        podium.GetComponent<Rotate>().speed = 0;
        tuneCam = camPoint2;
        break;
      case 3:
        podium.GetComponent<Rotate>().speed = 0;
        podiumRotation = new Vector3(0, 30f, 0);
        tuneCam = camPoint3;
        break;
      case 4:
        podium.GetComponent<Rotate>().speed = 0;
        podiumRotation = new Vector3(0, 85f, 0);
        tuneCam = camPoint4;
        break;
      }
    camViewTune = true;
    }




  void TutorialMode() {
    // Needs at least 10 cars, since index 9 is used directly.
    curCarIndex = 9;
    ShowCar();
    }

  void FreeCoinsReward() {
    // Going through AddPlayerMoney updates the money label too.
    AddPlayerMoney(500);
    }
  }
