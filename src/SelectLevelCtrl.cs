/*
 * Handles the buttons of the level and mode screens. Picking level index 0 or an unlocked level
 * stores its scene name and opens the mode panel. Picking a locked level remembers its price and
 * number and opens either the no-money dialog or the buy dialog. PlayerAcceptBuy then spends the
 * coins and saves the unlock key, and choosing a mode saves GameMode and loads the stored scene
 * after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class SelectLevelCtrl : MonoBehaviour {

	public string[] levels;
    public Hints hints;
    private string curLevel;
    private SelectGuiLevelCtrl selectGuiLevelCtrl;
    /// <summary>
    /// Set only from the presence of the Level0{n}Open keys, whatever their value.
    /// </summary>
    private bool level02Open, level03Open, level04Open;
    public int level02Price, level03Price, level04Price;
    private int curLevelPrice, curLevelNum;
	/// <summary>
	/// Scene loaded by the back button of the level panel.
	/// </summary>
	private string prevScene = "garage2";

    public AudioSource soundPlayer;

    void Awake()
    {
        soundPlayer = GameObject.Find("SoundPlayer").GetComponent<AudioSource>();
    }

    /// <summary>
    /// lvl is an index into levels, so button 1 is level number 2. For lvl 2 with level 3 still
    /// locked, curLevelPrice becomes level03Price and curLevelNum becomes 3. The early return keeps
    /// curLevel unchanged, and after buying, the player has to press the button again.
    /// </summary>
    public void OnBtnLevel(int lvl)
    {
        soundPlayer.Play();
        switch(lvl)
        {
            case 1: 
            {
                if(!level02Open)
                {
                    curLevelPrice = level02Price;
                    curLevelNum = 2;
                    BuyLevel();
                    return;
                }
                break;
            }
            case 2: 
            {
                if(!level03Open)
                {
                    curLevelPrice = level03Price;
                    curLevelNum = 3;
                    BuyLevel();
                    return;
                }
                break;
            }
            case 3: 
            {
                if(!level04Open)
                {
                    
                    curLevelPrice = level04Price;
                    curLevelNum = 4;
                    BuyLevel();
                    return;
                }
                break;
            }
        }

        curLevel = levels[lvl];
        selectGuiLevelCtrl.ShowSelectModeGui();
    }

    void Start()
    {
    	selectGuiLevelCtrl = GetComponent<SelectGuiLevelCtrl>();
    	CheckForOpenedLevels();
    	LoadVolumes();
    }

    public void OnBtnMode(int mode)
    {
    	soundPlayer.Play();
        selectGuiLevelCtrl.ShowLoadingGui();
    	PlayerPrefs.SetInt("GameMode", mode);
        // The coroutine is started by name, so the string must match the method name exactly.
        StartCoroutine("LoadSceneWithDelay");
    }

    IEnumerator LoadSceneWithDelay()
    {
        //yield on a new YieldInstruction that waits for 3 seconds.
        yield return new WaitForSeconds(3);
        // curLevel is the name stored by the last successful OnBtnLevel; WaitForSeconds counts
        // scaled time, so the delay depends on Time.timeScale.
        SceneManager.LoadScene(curLevel);
    }

    public void OnBtnBackInLevel()
    {
        soundPlayer.Play();
		SceneManager.LoadScene(prevScene);
    }

    public void OnBtnBackInMode()
    {
        soundPlayer.Play();
		selectGuiLevelCtrl.ShowSelectLevelGui();
    }

    void CheckForOpenedLevels()
    {
        if(PlayerPrefs.HasKey("Level02Open"))
        {
            level02Open = true;
            selectGuiLevelCtrl.level02Lock.SetActive(!level02Open);
        }
        if(PlayerPrefs.HasKey("Level03Open"))
        {
            level03Open = true;
            selectGuiLevelCtrl.level03Lock.SetActive(!level03Open);
        }
        if(PlayerPrefs.HasKey("Level04Open"))
        {
            level04Open = true;
            selectGuiLevelCtrl.level04Lock.SetActive(!level04Open);
        }
    }

    void BuyLevel()
    {
        soundPlayer.Play();
        int curMoney = GetComponent<PlayerMoney>().playerMoney;

        // Equal money is enough: with 1000 coins and a price of 1000, the buy dialog opens.
        if (curMoney < curLevelPrice) 
        {
            selectGuiLevelCtrl.dialogNoMoney.SetActive(true);
        }
        else {selectGuiLevelCtrl.dialogBuyTrack.SetActive(true);}
    }

    /// <summary>
    /// Relies on curLevelPrice and curLevelNum from the last locked OnBtnLevel. For level 4 the key
    /// is Level04Open, the one CheckForOpenedLevels looks for, and that purchase also saves
    /// Car17Open.
    /// </summary>
    public void PlayerAcceptBuy()
    {
        soundPlayer.Play();
        GetComponent<PlayerMoney>().AddPlayerMoney(-curLevelPrice);
        selectGuiLevelCtrl.ShowMoney(GetComponent<PlayerMoney>().playerMoney.ToString());
        PlayerPrefs.SetInt("Level0" + curLevelNum +"Open", 1);
        if(curLevelNum == 4)
        {
            PlayerPrefs.SetInt("Car" + (17) + "Open", 1);
        }
        // Re-reading the keys hides the lock of the level just bought; locks are never shown again
        // here.
        CheckForOpenedLevels();
    }

    // Shop info

    public void ShowShop()
    {
        soundPlayer.Play();
        selectGuiLevelCtrl.dialogShop.SetActive(true);
    }

    public void FreeMoney()
    {
        soundPlayer.Play();

        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowRewardAds();
        }
    }

    // Load audio playback volumes
    void LoadVolumes()
    {
        // Used when no volume has been saved; MusicPlayer and SoundPlayer must exist in the scene
        // or Find returns null.
        float musicVolume = 0.9f;
        float soundVolume = 0.9f;
        if(PlayerPrefs.HasKey("SoundVolume")) {soundVolume = PlayerPrefs.GetFloat("SoundVolume");}
        if(PlayerPrefs.HasKey("MusicVolume")) {musicVolume = PlayerPrefs.GetFloat("MusicVolume");}
        GameObject.Find("MusicPlayer").GetComponent<AudioSource>().volume = musicVolume;
        GameObject.Find("SoundPlayer").GetComponent<AudioSource>().volume = soundVolume;
    }

    void FreeCoinsReward()
    {
        // AddPlayerMoney saves the new balance and updates PlayerMoney's own label, not lblMoney.
        GetComponent<PlayerMoney>().AddPlayerMoney(500);
    }
}
