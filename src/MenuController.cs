/*
 * Handles main-menu buttons, each playing the shared click sound before opening a link or store
 * page, signing out and quitting, moving to the garage, toggling options or switching language.
 * Sound and music volumes are loaded from PlayerPrefs at start and applied to their audio source
 * arrays and sliders. They are saved together with the language when the player leaves options
 * through Back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MenuController : MonoBehaviour
{
    public int dailyBonus;
    public GameObject menuGui;
    public GameObject garageGui;
    public GameObject podium;
    public GarageController garageController;
    public string playLevel;
    public string bundleIdentifier;
    public string VkLink;
    public string FbLink;
    public AudioSource soundPlayer;
    public AudioSource[] music;
    public AudioSource[] sound;
    public Slider musicSlider;
    public Slider soundSlider;
    GUIMenuController guiMenuCtrl;
    float soundVolume = 0.9f;
    float musicVolume = 0.9f;

    void Awake()
    {
        // Found in Awake, before Start and any button press, so every handler can play the click
        // sound.
        soundPlayer = GameObject.Find("SoundPlayer").GetComponent<AudioSource>();
    }

    void Start()
    {
        // Expects a GUIMenuController on the same object; OnBtnOptions uses it to toggle panels.
        guiMenuCtrl = GetComponent<GUIMenuController>();

        LoadVolumes();
    }

    public void OnBtnVK()
    {
        soundPlayer.Play();
        // An empty link only logs a message instead of opening anything.
        if (VkLink != string.Empty && !VkLink.Equals(string.Empty))
        {
            Application.OpenURL(VkLink);
        }
        else
        {
            Debug.Log("VK Link not defined");
        }
    }

    public void OnBtnFB()
    {
        soundPlayer.Play();
        if (FbLink != string.Empty && !FbLink.Equals(string.Empty))
        {
            Application.OpenURL(FbLink);
        }
        else
        {
            Debug.Log("FB Link not defined");
        }
    }

    public void OnBtnMoreGames()
    {
        soundPlayer.Play();

        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowMoreGames();
        }
    }

    public void OnBtnExit()
    {
        // Signing out happens before quitting and is skipped when no Social2 instance exists.
        if (Social2.Instance)
        {
            Social2.Instance.SignOut();
        }

        soundPlayer.Play();
        Application.Quit();
    }

    public void OnBtnPlay()
    {
        soundPlayer.Play();
        menuGui.SetActive(false);
        garageGui.SetActive(true);
        garageController.CamView(1);

        // без корутины  OnBtnCarTuning() первый раз показывает кнопку приобретения другим машинам (структура ActivePosition имеет одинаковое значения для всех).
        StartCoroutine("ShowCarNextFrame");
    }

    /// <summary>
    /// Yields once so ShowCar runs on the frame after OnBtnPlay.
    /// </summary>
    IEnumerator ShowCarNextFrame()
    {
        yield return null;
        garageController.ShowCar();
    }
    
    public void OnBtnMultiplayer()
    {
    }

    public void OnBtnOptions()
    {
        soundPlayer.Play();
        guiMenuCtrl.ShowOptionsGui();
    }

    public void OnBtnRate()
    {
        soundPlayer.Play();
        if (bundleIdentifier != string.Empty && !bundleIdentifier.Equals(string.Empty))
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + bundleIdentifier);
        }
        else
        {
            Debug.Log("Google Play Game Link not defined");
        }
    }

    public void OnBtnNoAds()
    {
        soundPlayer.Play();
    }

    public void OnBtnLang()
    {
        soundPlayer.Play();
        GameObject.Find("Localizator").GetComponent<Localizator>().ChangeLang();
    }

    public void OnBtnBack()
    {
        soundPlayer.Play();
        // OnBtnOptions toggles, so from the options panel this returns to the main menu. Language
        // and volumes are saved on this path and no other in this code.
        OnBtnOptions();
        GameObject.Find("Localizator").GetComponent<Localizator>().SaveLang();
        SaveVolumes();
    }

    void Update()
    {
    
    }

    public void SliderVolumeSound(float value)
    {
        // Every source in sound gets the value. soundVolume is set inside the loop, so with an
        // empty array it keeps its previous value.
        foreach (AudioSource v in sound)
        {
            v.volume = value;
            soundVolume = value;
        }
    }

    public void SliderVolumeMusic(float value)
    {
        foreach (AudioSource v in music)
        {
            v.volume = value;
            musicVolume = value;
        }
    }

    void SaveVolumes()
    {
        PlayerPrefs.SetFloat("SoundVolume", soundVolume);
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);
    }

    void LoadVolumes()
    {
        // Missing keys keep the 0.9 defaults, so on a first launch 0.9 is applied to every source
        // and slider.
        if (PlayerPrefs.HasKey("SoundVolume"))
        {
            soundVolume = PlayerPrefs.GetFloat("SoundVolume");
        }
        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            musicVolume = PlayerPrefs.GetFloat("MusicVolume");
        }

        // Volumes reach the audio sources first, then the sliders are moved to match.
        SliderVolumeSound(soundVolume);
        soundSlider.value = soundVolume;
        
        SliderVolumeMusic(musicVolume);
        musicSlider.value = musicVolume;
    }

    public void TakeDailyBonus()
    {
        // Requires an object named MAIN2 carrying a GarageController; adds the inspector-set
        // dailyBonus to the player's money.
        GameObject.Find("MAIN2").GetComponent<GarageController>().AddPlayerMoney(dailyBonus);
    }

    public void ShowLeaderboard()
    {
        if (Social2.Instance)
        {
            Social2.Instance.ShowLeaderboard();
        }
    }
}
