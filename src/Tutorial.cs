/*
 * Steps a driving tutorial through accelerate, brake and steering hints, then offers a way back to
 * the garage. Each step's coroutine, started by name, shows a hint and freezes time. The matching
 * public callback acts only while curStep equals its step: it unfreezes, shows a reward, starts
 * the next coroutine and sets curStep to Zero, so repeated presses are ignored. Time.timeScale is
 * the pause state shared by all of these.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial: MonoBehaviour {

  public GameObject[] hints;
  public GameObject arrowLeft;
  public GameObject arrowRight;
  public GameObject[] rewards;
  public GameObject btnToGarage;
  public GameObject background;

  bool waitAccelButtonPress;
  bool waitBrakeButtonPress;
  string garageSceneName = "garage2";

  InputController inputCtrl;
  Step curStep;


  void Start() {
    StartCoroutine("ShowStepAccel");
    // Switches the InputController on the MAIN-tagged object into tutorial mode.
    GameObject tutCtrl = GameObject.FindGameObjectWithTag("MAIN");
    inputCtrl = tutCtrl.GetComponent<InputController> ();
    inputCtrl.SetTutorialMode(true);
    }

  IEnumerator ShowStepAccel() {
    // WaitForSeconds counts scaled time, so these delays advance only while time is not frozen;
    // each Pause comes after its coroutine's last wait.
    yield return new WaitForSeconds(1);
    curStep = Step.Hi;
    ShowHint(0);
    yield return new WaitForSeconds(2.5f);
    ShowHint(1);
    arrowRight.SetActive(true);
    this.Pause();
    curStep = Step.Accel;
    }

  public void AccelPressed() {
    if (curStep == Step.Accel) {
      this.Unpause();
      arrowRight.SetActive(false);
      HideHint();
      ShowReward(0);
      StartCoroutine("ShowStepBrake");
      curStep = Step.Zero;
      }
    }

  IEnumerator ShowStepBrake() {
    yield return new WaitForSeconds(2);
    HideReward();
    yield return new WaitForSeconds(1);
    ShowHint(2);
    arrowLeft.SetActive(true);
    this.Pause();
    curStep = Step.Brake;
    }

  public void BrakePressed() {
    if (curStep == Step.Brake) {
      this.Unpause();
      arrowLeft.SetActive(false);
      HideHint();
      ShowReward(1);
      StartCoroutine("ShowStepHandling");
      curStep = Step.Zero;
      }
    }

  IEnumerator ShowStepHandling() {
    yield return new WaitForSeconds(2);
    HideReward();
    yield return new WaitForSeconds(1);
    ShowHint(3);
    yield return new WaitForSeconds(1f);
    // At 0.0001 the game barely moves instead of stopping: one real second advances game time by
    // 0.0001 s.
    Time.timeScale = 0.0001f;
    curStep = Step.Handling;
    }

  public void SteerRotate() {
    if (curStep == Step.Handling) {
      this.Unpause();
      HideHint();
      ShowReward(2);
      StartCoroutine("ShowStepFinished");
      curStep = Step.Zero;
      }
    }

  IEnumerator ShowStepFinished() {
    yield return new WaitForSeconds(2);
    HideReward();
    // The drive continues for 25 s of game time before the final hint.
    yield return new WaitForSeconds(25f);
    ShowHint(4);
    yield return new WaitForSeconds(2);
    this.Pause();

    btnToGarage.SetActive(true);
    background.SetActive(true);
    }
    
  /// <summary>
  /// Shows the end screen at once, without pausing.
  /// </summary>
  public void ShowFinished(){
    ShowHint(4);
    btnToGarage.SetActive(true);
    background.SetActive(true);
  
  }  

  public void ShowHint(int index) {
    foreach (GameObject h in hints) {
      // Entries are matched by reference, so index must be in range, and every entry equal to
      // hints[index] is shown.
      if (h == hints[index]){
        h.SetActive(true);
      }
      else{
        h.SetActive(false);
      }
    }
  }

  public void ShowReward(int index) {
    foreach (GameObject h in rewards) {
      if (h == rewards[index]){
        h.SetActive(true);
      }
      else{
        h.SetActive(false);
      }
    }
  }

  void HideHint() {
    foreach (GameObject h in hints) {
      h.SetActive(false);
      }
    }

  void HideReward() {
    foreach (GameObject h in rewards) {
      h.SetActive(false);
      }
    }
  void Pause() {
    Time.timeScale = 0f;
    }

  void Unpause() {
    Time.timeScale = 1;
    }

  public void OnBtnToGarage() {
    // Resetting to 1 is needed because Time.timeScale is global and stays set across scene loads.
    this.Unpause();
    SceneManager.LoadScene(garageSceneName);
    }
  }
