/*
 * Switches the menu between its main and options panels and opens the remove-ads dialog with a
 * click sound. At start it shows the remove-ads button unless the ads manager reports ads turned
 * off.
 */
using UnityEngine;

public class GUIMenuController : MonoBehaviour
{
    public GameObject mainMenuGui;
    public GameObject optionsGui;
    public GameObject dailyBonus;

    public GameObject btnRemoveAds;
    public GameObject dialogRemoveAds;

    public AudioSource soundPlayer;

    void Awake()
    {
        soundPlayer = GameObject.Find("SoundPlayer").GetComponent<AudioSource>();
    }

    void Start()
    {
        ShowBtnRemoveAds();
    }

    void ShowBtnRemoveAds()
    {
        bool adsOff = false;

        // With no AdsManager instance, adsOff stays false and the button is shown.
        if (AdsManager.Instance)
        {
            adsOff = AdsManager.Instance.GetAdsOffStatus();
        }

        if (adsOff)
        {
            btnRemoveAds.SetActive(false);
        }
        else
        {
            btnRemoveAds.SetActive(true);
        }
    }

    public void ShowOptionsGui()
    {
        // Each call flips between the two panels, so the same handler both opens and closes the
        // options panel.
        if (!optionsGui.activeSelf)
        {
            optionsGui.SetActive(true);
            mainMenuGui.SetActive(false);
        }
        else
        {
            optionsGui.SetActive(false);
            mainMenuGui.SetActive(true);
        }
    }

    public void ShowDialogRemoveAds()
    {
        soundPlayer.Play();
        dialogRemoveAds.SetActive(true);
    }
}
