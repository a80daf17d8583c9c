/*
 * Holds the HUD and end-of-game UI references and exposes methods that write already-formatted
 * strings and toggle panels. ShowFloatingMessage spawns a floatingMessages prefab under the
 * canvas, where that prefab's own script animates it and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIController : MonoBehaviour {

    public GameObject canvas;
    public Transform msg;
    public Transform restartBtn;
    public Transform pauseGUI;
    public Transform gameGUI;
    public Transform controlsGUI;
    public Transform playerLoseGUI;
    public Transform highscoreLabel;
    public Transform highSpeedLabel;
    public Transform opposingLaneLabel;

    public Text scoreCounter;
    public Text speedometr;
    public Text distancemetr;
    public Text highSpeed;
    public Text opposingLane;
    public Text yourScores;
    public Text totalDistance;
    public Text totalHighSpeed;
    public Text totalOpposingLane;
    public Text totalOvertakes;
    public Text yourCash;
    public Text cashDistance;
    public Text cashHighSpeed;
    public Text cashOpposingLane;
    public Text cashOvertakes;

    public GameObject brokenGlass;

    public GameObject floatingMessages;

    public void ShowSpeed(string speed)
    {
        speedometr.text = speed;
    }

    public void ShowDistance(string distance)
    {
        distancemetr.text = distance;
    }

    public void ShowHighSpeed(string _highSpeed)
    {
        highSpeed.text = _highSpeed;
    }

    public void ShowOpposingLane(string _opposingLane)
    {
        opposingLane.text = _opposingLane;
    }

    public void Crashed()
    {
        playerLoseGUI.gameObject.SetActive(true);
    }

    public void ShowMessage(string message)
    {
        // msg must carry a Text component.
        msg.GetComponent<Text>().text = message;
        msg.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the pause panel and hides the gameplay and control panels, or the reverse when
    /// resuming.
    /// </summary>
    public void Pause(bool pause)
    {
        pauseGUI.gameObject.SetActive(pause);
        gameGUI.gameObject.SetActive(!pause);
        controlsGUI.gameObject.SetActive(!pause);
    }

    public void ShowScore(string score, Color color)
    {
        scoreCounter.text = score;
        scoreCounter.color = color;
    }

    public void ShowFloatingMessage(string msg)
    {
        GameObject message = Instantiate(floatingMessages, Vector3.zero, Quaternion.identity);
        // Passing false keeps the prefab's local layout, so its position is set relative to the
        // canvas.
        message.transform.SetParent(canvas.transform, false);
        message.GetComponent<Text>().text = msg;
    }
}
