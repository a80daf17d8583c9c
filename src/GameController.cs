/*
 * Runs a race scene: it spawns the selected car, points the cameras, the tuning controller and the
 * scores at it, and handles pause, crash and scene-change buttons. Awake spawns the car, so it
 * exists when Start attaches everything to it. Pause and game over both freeze play through
 * Time.timeScale and AudioListener.pause. These are global, so every button that leaves the scene
 * restores them. PlayerLose shows the crash effects, waits according to the camera, then calls
 * Crashed.
 */
using UnityEngine;
using System.Collections;
using UnitySampleAssets.Utility;

public class GameController : MonoBehaviour {

    public bool nightLevel;
    public Transform frontLightsPrefab;

    public bool tutorialMode;
    public GameObject tutorial;

    public Transform[] cameras;
    int curCamera;

    public Transform startPoint;

    public Transform[] cars;
	public FollowTarget cam1;
    public CamFixTo cam2;

    public Scores scores;

	public TuningController tuningCtrl;

    public AudioSource soundPlayer;

    bool isPause;
    bool isGameOver;

    public bool decreaseBrake = false;

    Transform curCar;

    GUIController guiCtrl;
	string menuScene = "garage2";
	public string garageScene = "garage";

	void Awake()
	{
        InitPlayer();

        soundPlayer = GameObject.Find("SoundPlayer").GetComponent<AudioSource>();
	}

	// Use this for initialization
	void Start () 
	{	
        Init();
        Time.timeScale = 1f;
        AudioListener.pause = false;
        tutorial.SetActive(tutorialMode);

        LoadVolumes();
	}

    void Init()
    {
        GameObject main = GameObject.FindGameObjectWithTag("MAIN");
        guiCtrl = main.GetComponent<GUIController>();

        if(PlayerPrefs.HasKey("CamIndex"))
        {
            curCamera = PlayerPrefs.GetInt("CamIndex");
        }

        // Only indexes 0 and 1 are restored from the preference; a higher saved index falls back
        // to 0, though OnBtnCamera still cycles through every camera.
        if(curCamera > 1)
        {
            curCamera = 0;
        }

        foreach(Transform c in cameras)
        {
            c.gameObject.SetActive(false);
        }
        cameras[curCamera].gameObject.SetActive(true);
        AttachCameras();

		AttachTuningCtrl ();
    }
	
	// Update is called once per frame
	void Update () 
	{
	    if(Input.GetKeyDown(KeyCode.Escape))
        {
			if(!isGameOver)
			{
            	SetPause();
			}
        }
	}

	void InitPlayer()
	{
		int selectedCar = 0;

        if (PlayerPrefs.HasKey("SelectedCarIndex"))
        {
            selectedCar = PlayerPrefs.GetInt("SelectedCarIndex");
        }

	    // SelectedCarIndex must be a valid index into cars.
	    curCar = Instantiate(cars[selectedCar], startPoint.position, startPoint.rotation);

        // On night levels, lights are placed at the car's front-light point and parented to the
        // chassis so they move with it.
        if(nightLevel)
        {
           Transform attachmentPointFrontLights = curCar.GetComponent<PlayerCar>().attachmentPointFrontLight;

           Transform newItem = Instantiate(frontLightsPrefab,
                                                       attachmentPointFrontLights.position,
                                                       attachmentPointFrontLights.rotation);

           newItem.SetParent(curCar.GetComponent<PlayerCar>().chassis);
        }
	}

    void AttachCameras()
    {
        cam1.target = curCar.transform;

        GameObject pos = GameObject.FindGameObjectWithTag("DriverPos");
        cam2.target = pos.transform;
    }

	void AttachTuningCtrl()
	{
		tuningCtrl.SetCurrentCarGame(curCar.transform);
        scores.SetPlayer(curCar.transform);
	}

    public void SetPause()
    {
        // Toggles the state, so both the Escape key and OnBtnContinue go through here.
        isPause = !isPause;

        AudioListener.pause = isPause;

        guiCtrl.Pause(isPause);

        if (isPause)
            Time.timeScale = 0f;
        else
            Time.timeScale = 1f;
    }

    public void Crashed()
    {
        isGameOver = true;

		// AdsManager may be absent, so Instance is checked before use.
		if(AdsManager.Instance)
			AdsManager.Instance.ShowAdsChartboost ();
			
        Time.timeScale = 0f;
        AudioListener.pause = true;

        if (tutorialMode)
        {
            tutorial.GetComponent<Tutorial>().ShowFinished();
        }
        else
        {
            guiCtrl.Crashed();
        }
    }

    public void OnBtnRestart()
    {
        soundPlayer.Play();
        Time.timeScale = 1f;
        AudioListener.pause = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    public void OnBtnMenu()
    {
        soundPlayer.Play();
        Time.timeScale = 1f;
        AudioListener.pause = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene(menuScene);
    }

	public void OnBtnGarage()
	{
		soundPlayer.Play();
		Time.timeScale = 1f;
		AudioListener.pause = false;
		UnityEngine.SceneManagement.SceneManager.LoadScene(garageScene);
	}

    public void OnBtnContinue()
    {
        soundPlayer.Play();
        SetPause();
    }

    public void OnBtnCamera()
    {
        cameras[curCamera].gameObject.SetActive(false);

        curCamera++;

        // Cycles through all cameras, wrapping to 0, and saves the choice.
        if(curCamera == cameras.Length)
        {
            curCamera = 0;
        }
        cameras[curCamera].gameObject.SetActive(true);

        PlayerPrefs.SetInt("CamIndex", curCamera);
    }

    IEnumerator HideObjectWithDelay(GameObject car)
    {
        yield return null;

        car.transform.position = new Vector3(0f, 0f, -94f);
    }

    public IEnumerator PlayerLose()
    {
        guiCtrl.brokenGlass.SetActive(true);
        GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().Play();

		if(!tutorialMode)
		{
        	GameObject.Find("Scores").SendMessage("PlayerCrashed");
		}
		
		// Caching is requested here so a Chartboost interstitial can be ready when Crashed calls
		// ShowAdsChartboost after the delay.
		if(AdsManager.Instance)
			AdsManager.Instance.CacheAdsChartboost ();
			
        // The delay is 1.5 s with camera 0 and 1 s with camera 1, and there is none otherwise.
        // WaitForSeconds uses scaled time, which is still 1 at this point.
        if(curCamera == 0)
        {
            yield return new WaitForSeconds(1.5f);
        }
        else if(curCamera == 1)
        {
            yield return new WaitForSeconds(1f);
        }

        Crashed();
    }

    void LoadVolumes()
    {
        // Both volumes default to 0.9 when no preference is saved, and the player car's audio uses
        // the sound volume.
        float musicVolume = 0.9f;
        float soundVolume = 0.9f;

        if (PlayerPrefs.HasKey("SoundVolume"))
        {
            soundVolume = PlayerPrefs.GetFloat("SoundVolume");
        }

        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            musicVolume = PlayerPrefs.GetFloat("MusicVolume");
        }

        GameObject.Find("MusicPlayer").GetComponent<AudioSource>().volume = musicVolume;
        GameObject.Find("SoundPlayer").GetComponent<AudioSource>().volume = soundVolume;
        GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().volume = soundVolume;
    }
}
