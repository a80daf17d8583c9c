/*
 * Keeps the run's score, stats and cash. Each frame it reads the player's km/h, adds points for
 * speed and for time in the opposing lane, and updates the HUD; it skips this while scoring is
 * stopped, before SetPlayer has run, or in tutorial mode. CloseOvertake adds combo points for each
 * overtake. PlayerCrashed stops scoring, fills the end screen, turns the stats into cash credited
 * to PlayerMoney, and saves any new high score. High scores are kept in PlayerPrefs per game mode
 * and scene, next to an Md5Sum check value that LoadScore compares.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Scores : MonoBehaviour {
    private float score;

    private PlayerCar playerCar;

    private float curOpposingLane;
    private float curHighSpeed;
    private float sumOpposingLane;
    private float sumHighSpeed;
    private int totalOvertakes;

    private int opposingLaneCash;
    private int highSpeedCash;
    private int overtakesCash;
    private int distanceCash;
    private int totalCash;

    private int overtakeScore = 100;
    private int opposingLanePrice = 25;
    private int highSpeedPrice = 12;
    private int overtakesPrice = 25;
    private float distancePrice = 0.25f;

    private GUIController guiCtrl;

    private Color textColor;

    private bool stopScore;

    private int gameMode;
    private float highscore;

    private bool isComboOvertake;
    private int bonusOvertakeScore;
    private float bonusOvertakeCountdown;

    private bool tutorialMode;


    void Start() {
        GameObject main = GameObject.FindGameObjectWithTag("MAIN");
        guiCtrl = main.GetComponent<GUIController>();
        gameMode = main.GetComponent<CityBuilder>().gameMode;
        tutorialMode = main.GetComponent<GameController>().tutorialMode;
        LoadScore();
    }

    public void SetPlayer(Transform _playerCar) {
        playerCar = _playerCar.GetComponent<PlayerCar>();
    }

    void Update() {
        if (!stopScore && playerCar && !tutorialMode) {
            textColor = Color.yellow;

            guiCtrl.highSpeedLabel.gameObject.SetActive(false);
            guiCtrl.highSpeed.gameObject.SetActive(false);

            float speed = playerCar.GetCurrentSpeed();
            // Above 80 km/h earns 10 points per second and extends the high-speed streak. Above 60
            // earns 5 and resets the streak. At 60 or below, the streak resets and any overtake
            // combo ends.
            if (speed > 80) { //HIGH SPEED
                score += Time.deltaTime * 10;

                textColor = Color.green;

                curHighSpeed += Time.deltaTime;
                sumHighSpeed += Time.deltaTime;

                guiCtrl.highSpeedLabel.gameObject.SetActive(true);
                guiCtrl.highSpeed.gameObject.SetActive(true);
                guiCtrl.ShowHighSpeed(curHighSpeed.ToString("0.0"));
            } else if (speed > 60) {
                curHighSpeed = 0;

                score += Time.deltaTime * 5;
            } else {
                curHighSpeed = 0;
                isComboOvertake = false;
            }

            guiCtrl.opposingLaneLabel.gameObject.SetActive(false);
            guiCtrl.opposingLane.gameObject.SetActive(false);

            // Which side counts as opposing depends on gameMode: mode 1 needs x below 0, mode 2
            // counts anywhere, mode 3 needs x above 0, and any other mode never counts. CalcScores
            // adds another 10 points per second, so 90 km/h in the opposing lane earns 20 per
            // second.
            if (speed > 60) { //OPPOSING LANE
                switch (gameMode) {
                    case 1:
                        float posX_1 = playerCar.GetPositionX();
                        if (posX_1 < 0) {
                            CalcScores();
                        } else {
                            curOpposingLane = 0;
                        }
                        break;
                    case 2:
                        CalcScores();
                        break;
                    case 3:
                        float posX = playerCar.GetPositionX();
                        if (posX > 0) {
                            CalcScores();
                        } else {
                            curOpposingLane = 0;
                        }
                        break;
                }
            } else {
                curOpposingLane = 0;
            }

            guiCtrl.ShowScore(score.ToString("0."), textColor);

            // The combo ends once 3 seconds pass without an overtake; CloseOvertake sets that
            // window.
            bonusOvertakeCountdown -= Time.deltaTime;

            if (bonusOvertakeCountdown < 0)
                isComboOvertake = false;
        }
    }

    void CalcScores() {
        score += Time.deltaTime * 10;

        textColor = Color.green;

        curOpposingLane += Time.deltaTime;
        sumOpposingLane += Time.deltaTime;

        guiCtrl.opposingLaneLabel.gameObject.SetActive(true);
        guiCtrl.opposingLane.gameObject.SetActive(true);
        guiCtrl.ShowOpposingLane(curOpposingLane.ToString("0.0"));
    }

    void LoadScore() {
        string checkScore = null;
        string checkScoreTemp = null;
        // Both keys include the game mode and scene name, so each mode and scene keeps its own
        // record.
        string key = Utilities.scoreVerifyField + "" + gameMode + Utilities.Md5Sum(SceneManager.GetActiveScene().name);

        string scoreField = "Score" + gameMode + SceneManager.GetActiveScene().name;

        if (PlayerPrefs.HasKey(scoreField)) {
            highscore = PlayerPrefs.GetFloat(scoreField);

            checkScoreTemp = Utilities.Md5Sum(highscore.ToString());
        }

        if (PlayerPrefs.HasKey(key)) {
            checkScore = PlayerPrefs.GetString(key);
        }

        // When a stored score exists but its check value is absent or differs, the record is
        // discarded. highscore becomes 0, and both keys are rewritten from score, which is still 0
        // when Start calls this.
        if (checkScoreTemp != null) {
            if (!checkScoreTemp.Equals(checkScore)) {
                highscore = 0;

                PlayerPrefs.SetFloat(scoreField, score);
                PlayerPrefs.SetString(key, Utilities.Md5Sum(score.ToString()));
            }
        }
    }

    void SaveScore() {
        // Only a run that beats the loaded record is written, reported and flagged on screen.
        if (highscore < score) {
            PlayerPrefs.SetFloat("Score" + gameMode + SceneManager.GetActiveScene().name, score);
            PlayerPrefs.SetString(Utilities.scoreVerifyField + "" + gameMode + Utilities.Md5Sum(SceneManager.GetActiveScene().name), Utilities.Md5Sum(score.ToString()));

            ReportScore();

            guiCtrl.highscoreLabel.gameObject.SetActive(true);
        } else {
            guiCtrl.highscoreLabel.gameObject.SetActive(false);
        }
    }

    void PlayerCrashed() {
        stopScore = true;

        //Show total scores
        guiCtrl.yourScores.text = score.ToString("0.");

        //Show total stats
        guiCtrl.totalDistance.text = playerCar.GetTotalDistance().ToString("0.");
        guiCtrl.totalHighSpeed.text = sumHighSpeed.ToString("0.0");
        guiCtrl.totalOpposingLane.text = sumOpposingLane.ToString("0.0");
        guiCtrl.totalOvertakes.text = totalOvertakes.ToString();

        //Show total cash of current game
        guiCtrl.cashDistance.text = (playerCar.GetTotalDistance() * distancePrice).ToString("0.");
        guiCtrl.cashHighSpeed.text = (sumHighSpeed * highSpeedPrice).ToString("0.");
        guiCtrl.cashOpposingLane.text = (sumOpposingLane * opposingLanePrice).ToString("0.");
        guiCtrl.cashOvertakes.text = (totalOvertakes * overtakesPrice).ToString("0.");
        // Each stat is priced and the sum is floored. For example, a distance of 2000 gives 500,
        // 10 s of high speed gives 120, 4 s in the opposing lane gives 100 and 3 overtakes give
        // 75, for 795. The per-line texts are rounded separately, so they may not add up to this
        // exactly.
        totalCash = Mathf.FloorToInt(playerCar.GetTotalDistance() * distancePrice +
            sumHighSpeed * highSpeedPrice +
            sumOpposingLane * opposingLanePrice +
            totalOvertakes * overtakesPrice);
        guiCtrl.yourCash.text = totalCash.ToString("0.");

        //Add new cash to player account
        GameObject main = GameObject.FindGameObjectWithTag("MAIN");
        main.GetComponent<PlayerMoney>().AddPlayerMoney(totalCash);

        SaveScore();
    }

    IEnumerator CloseOvertake() {
        if (!tutorialMode)
        {
            // Speed is sampled before the 0.1 s wait and the crashed flag after it, so an overtake
            // followed by a crash within that time scores nothing.
            float speed = playerCar.GetCurrentSpeed();

            yield return new WaitForSeconds(0.1f);

            if (speed > 60 && !playerCar.crashed)
            {
                //Combo Counter
                if (!isComboOvertake)
                {
                    // The first overtake of a combo gives 100. Each later one within the window
                    // gives 100 more than the last, up to 1000: 100, 200, 300 and so on.
                    bonusOvertakeScore = overtakeScore;

                    score += overtakeScore;

                    isComboOvertake = true;

                    guiCtrl.ShowFloatingMessage("+" + overtakeScore.ToString());
                }
                else
                {
                    if (bonusOvertakeScore < 1000)
                        bonusOvertakeScore += 100;

                    score += bonusOvertakeScore;

                    guiCtrl.ShowFloatingMessage("+" + bonusOvertakeScore.ToString());
                }

                bonusOvertakeCountdown = 3;

                totalOvertakes++;
            }
        }
        else
            yield return null;
    }

    void ReportScore() {
        // The score is reported only when a Social2 instance exists.
        if (Social2.Instance) {
            Social2.Instance.ReportScore(score);
        }
    }
}
