/*
 * Shows and hides the garage's UI panels, dialogs and stat bars at the request of the garage
 * logic. SwitchMode and CarLocked both start by hiding every mode panel through PanelsInit and
 * then enable the one that fits, so whichever runs later decides what is visible. Stat values are
 * forwarded to ConfigBar components on three bar objects, and dialogs are only switched on here,
 * never off.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageGUIController: MonoBehaviour {

  public GameObject carModePanel;
  public GameObject configModePanel;
  public GameObject paintModePanel;
  public GameObject tuningModePanel;
  public GameObject buyCarPanel;
  public GameObject sportCarPanel;

  public GameObject selectCarPanel;
  public GameObject selectTunePanel;
  public GameObject btnBuyTune;
  public GameObject lblSelectTune;
  public GameObject btnSelectTune;
  public GameObject leftBtn;
  public GameObject rightBtn;
  public GameObject lockIcon;
  public GameObject lblMoney;

  public GameObject dialogBuyCar;
  public GameObject dialogBuyTune;
  public GameObject dialogNoMoney;
  public GameObject dialogUpgradeAcceleration;
  public GameObject dialogUpgradeHandling;
  public GameObject dialogUpgradeBraking;
  public GameObject dialogUpgradedToMax;

  public GameObject shop;

  public GameObject accelerationBar;
  public GameObject handlingBar;
  public GameObject brakingBar;
  public GameObject maxAcceleration;
  public GameObject buyAcceleration;
  public GameObject maxBraking;
  public GameObject buyBraking;
  public GameObject maxHandling;
  public GameObject buyHandling;

  public GameObject carModePanel2Unit;
  public GameObject carModePanel3Unit;
  public GameObject tuningModePanel2Unit;
  public GameObject tuningModePanel1Unit;

  public bool selectTuneMode;

  public AudioSource soundPlayer;

  void Awake() {
    // Needs a scene object named SoundPlayer with an AudioSource.
    soundPlayer = GameObject.Find("SoundPlayer").GetComponent<AudioSource>();
  }

  public void ShowMoney(string money) {
    lblMoney.GetComponent<Text>().text = money;
    }

  /// <summary>
  /// Also clears selectTuneMode, so the select-tune label appears only after SwitchMode sets it
  /// again. sportCarPanel is not touched here.
  /// </summary>
  void PanelsInit() {
    carModePanel.SetActive(false);
    configModePanel.SetActive(false);
    paintModePanel.SetActive(false);
    tuningModePanel.SetActive(false);
    buyCarPanel.SetActive(false);
    selectCarPanel.SetActive(false);
    selectTunePanel.SetActive(false);
    selectTuneMode = false;
    }

  public void SwitchMode(Mode mode) {
    PanelsInit();
    switch (mode) {
      case Mode.carMode:
        carModePanel.SetActive(true);
        // Arrows are shown only in car mode; the other panel modes hide them.
        ShowLeftRightBtn(true);
        break;
      case Mode.configMode:
        configModePanel.SetActive(true);
        ShowLeftRightBtn(false);
        break;
      case Mode.paintMode:
        paintModePanel.SetActive(true);
        ShowLeftRightBtn(false);
        break;
      case Mode.tuningMode:
        tuningModePanel.SetActive(true);
        ShowLeftRightBtn(false);
        break;
      // Select-tune mode enables no mode panel and leaves the arrows as they were. The flag must
      // be set before ShowSelectTuneLbl, which checks it.
      case Mode.selectTuneMode:
        selectTuneMode = true;
        ShowSelectTuneLbl();
        break;
      }
    }

  public void CarLocked(bool locked, bool selected, string price, bool showSport) {
    // The lock icon is set before PanelsInit, which does not touch it.
    lockIcon.SetActive(locked);
    PanelsInit();
    sportCarPanel.SetActive(false);
    if (locked) {
      Text lockPrice = lockIcon.GetComponentInChildren<Text>();
      // The price picture is taken as the first child of the lock icon's Text.
      GameObject lockPricePic = lockPrice.transform.GetChild(0).gameObject;
      // A price of "-1" blanks the label.
      if (price == "-1") {
        lockPrice.text = string.Empty;
      }
      else {
        lockPrice.text = price;
      }
      // Sport cars show the price picture and the sport panel instead of the buy panel.
      if (showSport) {
        lockPricePic.SetActive(true);
        buyCarPanel.SetActive(false);
        sportCarPanel.SetActive(true);
      }
      else {
        lockPricePic.SetActive(false);
        buyCarPanel.SetActive(true);
        sportCarPanel.SetActive(false);
      }
    }
    else if (selected) {
      carModePanel.SetActive(true);
      }
    else {
      selectCarPanel.SetActive(true);
      }
    }

  public void ShowLeftRightBtn(bool show) {
    leftBtn.SetActive(show);
    rightBtn.SetActive(show);
    }

  /// <summary>
  /// Each of the three select-tune helpers shows the select-tune panel with exactly one of its
  /// select button, buy button or label.
  /// </summary>
  public void ShowSelectTuneBtn() {
    selectTunePanel.SetActive(true);
    btnSelectTune.SetActive(true);
    btnBuyTune.SetActive(false);
    lblSelectTune.SetActive(false);
    }

  public void ShowBuyTuneBtn() {
    selectTunePanel.SetActive(true);
    btnSelectTune.SetActive(false);
    btnBuyTune.SetActive(true);
    lblSelectTune.SetActive(false);
    }

  public void ShowSelectTuneLbl() {
    // Does nothing unless selectTuneMode is set.
    if (selectTuneMode) {
      selectTunePanel.SetActive(true);
      btnSelectTune.SetActive(false);
      btnBuyTune.SetActive(false);
      lblSelectTune.SetActive(true);
      }
    }

  public void ShowDialogBuyCar() {
    dialogBuyCar.SetActive(true);
    }

  public void ShowDialogBuyTune() {
    dialogBuyTune.SetActive(true);
    }

  public void ShowDialogNoMoney() {
    dialogNoMoney.SetActive(true);
    }

  public void ShowShop(bool show) {
    // Plays the click whether the shop is opened or closed.
    soundPlayer.Play();
    shop.SetActive(show);
    }

  public void ShowDialogUpgradeAcceleration(string price) {
    dialogUpgradeAcceleration.SetActive(true);
    // Only direct children named exactly "Price" get the text. If none exist, the dialog opens
    // without a price.
    foreach (Transform child in dialogUpgradeAcceleration.transform) {
      if ((child.gameObject).name.Equals("Price")) {
        child.GetComponent<Text>().text = price;
        }
      }
    }

  public void ShowDialogUpgradeHandling(string price) {
    dialogUpgradeHandling.SetActive(true);
    foreach (Transform child in dialogUpgradeHandling.transform) {
      if ((child.gameObject).name.Equals("Price")) {
        child.GetComponent<Text>().text = price;
        }
      }
    }

  public void ShowDialogUpgradeBraking(string price) {
    dialogUpgradeBraking.SetActive(true);
    foreach (Transform child in dialogUpgradeBraking.transform) {
      if ((child.gameObject).name.Equals("Price")) {
        child.GetComponent<Text>().text = price;
        }
      }
    }

  public void ShowDialogUpgradedToMax() {
    dialogUpgradedToMax.SetActive(true);
    }

  /// <summary>
  /// This and the following Set methods look up the ConfigBar on the bar object on every call and
  /// pass the value on as a 0-100 percentage.
  /// </summary>
  public void SetMaxAcceleration(int value) {
    accelerationBar.GetComponent<ConfigBar>().SetMaxValue(value);
    }

  public void SetMaxHandling(int value) {
    handlingBar.GetComponent<ConfigBar>().SetMaxValue(value);
    }

  public void SetMaxBraking(int value) {
    brakingBar.GetComponent<ConfigBar>().SetMaxValue(value);
    }

  public void SetCurAcceleration(int value) {
    accelerationBar.GetComponent<ConfigBar>().SetCurValue(value);
    }

  public void SetCurHandling(int value) {
    handlingBar.GetComponent<ConfigBar>().SetCurValue(value);
    }

  public void SetCurBraking(int value) {
    brakingBar.GetComponent<ConfigBar>().SetCurValue(value);
    }

  public void SetNxtAcceleration(int value) {
    accelerationBar.GetComponent<ConfigBar>().SetNxtValue(value);
    }

  public void SetNxtHandling(int value) {
    handlingBar.GetComponent<ConfigBar>().SetNxtValue(value);
    }

  public void SetNxtBraking(int value) {
    brakingBar.GetComponent<ConfigBar>().SetNxtValue(value);
    }

  public void SetCarModePanelUnits(int units) {
    // Only 3 and 2 are handled; any other count leaves both layouts unchanged.
    switch (units) {
      case 3:
        carModePanel3Unit.SetActive(true);
        carModePanel2Unit.SetActive(false);
        break;
      case 2:
        carModePanel3Unit.SetActive(false);
        carModePanel2Unit.SetActive(true);
        break;
      }
    }

  public void SetTuningModePanelUnits(int units) {
    // Only 2 and 1 are handled; other counts change nothing.
    switch (units) {
      case 2:
        tuningModePanel2Unit.SetActive(true);
        tuningModePanel1Unit.SetActive(false);
        break;
      case 1:
        tuningModePanel2Unit.SetActive(false);
        tuningModePanel1Unit.SetActive(true);
        break;
      }
    }
  }
