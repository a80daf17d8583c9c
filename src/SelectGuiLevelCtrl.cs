/*
 * Switches between the level, mode and loading panels and fills their labels from saved high
 * scores. Start loads sixteen scores keyed Score{mode}{level name}, taking the first four names
 * from the sibling SelectLevelCtrl. It then shows the level panel, which labels each level with
 * its best mode, and the balance read from the sibling PlayerMoney. ShowScores fills the four mode
 * labels for one chosen level, and SelectLevelCtrl reads the lock objects and dialogs held here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class SelectGuiLevelCtrl : MonoBehaviour {

	public GameObject selectLevelGui, selectModeGui, loadingGui, dialogNoMoney, 
    	dialogShop, dialogBuyTrack;
    public Text scoreMode0, scoreMode1, scoreMode2, scoreMode3;
    public Text level01, level02, level03, level04;
    /// <summary>
    /// SelectLevelCtrl hides the lock objects once a level is bought; lblMoney must carry a Text
    /// component.
    /// </summary>
    public GameObject level02Lock, level03Lock, level04Lock, lblMoney;

    /// <summary>
    /// Scores stay 0 when no key is saved, which is what blanks a level's label.
    /// </summary>
    private float highscoreLvl01Mode0, highscoreLvl01Mode1, highscoreLvl01Mode2, highscoreLvl01Mode3;
    private float highscoreLvl02Mode0, highscoreLvl02Mode1, highscoreLvl02Mode2, highscoreLvl02Mode3;
    private float highscoreLvl03Mode0, highscoreLvl03Mode1, highscoreLvl03Mode2, highscoreLvl03Mode3;
    private float highscoreLvl04Mode0, highscoreLvl04Mode1, highscoreLvl04Mode2, highscoreLvl04Mode3;
    private float maxHighscoreLvl01, maxHighscoreLvl02, maxHighscoreLvl03, maxHighscoreLvl04;

    /// <summary>
    /// Hides the level and loading panels; SelectLevelCtrl calls it after an open level is picked.
    /// </summary>
    public void ShowSelectModeGui()
    {
		selectModeGui.SetActive(true);
		selectLevelGui.SetActive(false);
		loadingGui.SetActive(false);
    }

    void Start()
    {
    	// Must come before ShowSelectLevelGui, whose maxima read these fields.
    	LoadHighscore();
    	ShowSelectLevelGui();
    	// PlayerMoney loads its balance in Awake, which Unity runs before any Start, so the value
    	// shown here has already been checked.
    	ShowMoney(GetComponent<PlayerMoney>().playerMoney.ToString());
    }

	public void ShowSelectLevelGui()
    {
		selectModeGui.SetActive(false);
		selectLevelGui.SetActive(true);
		loadingGui.SetActive(false);

		// Takes the largest of the four modes. With modes at 0, 120.4, 90 and 120.4, the maximum
		// is 120.4.
		if(highscoreLvl01Mode0 > highscoreLvl01Mode1) {maxHighscoreLvl01 = highscoreLvl01Mode0;}
		else {maxHighscoreLvl01 = highscoreLvl01Mode1;}
		if(highscoreLvl01Mode2 > maxHighscoreLvl01) {maxHighscoreLvl01 = highscoreLvl01Mode2;}
		if(highscoreLvl01Mode3 > maxHighscoreLvl01) {maxHighscoreLvl01 = highscoreLvl01Mode3;}
		
		// Format 0. rounds to a whole number, so 120.6 shows as 121; a maximum of exactly 0,
		// meaning no saved score, shows an empty label.
		if(maxHighscoreLvl01 != 0) {level01.text = maxHighscoreLvl01.ToString("0.");}
		else {level01.text = string.Empty;}

		if(highscoreLvl02Mode0 > highscoreLvl02Mode1) {maxHighscoreLvl02 = highscoreLvl02Mode0;}
		else {maxHighscoreLvl02 = highscoreLvl02Mode1;}
		if(highscoreLvl02Mode2 > maxHighscoreLvl02) {maxHighscoreLvl02 = highscoreLvl02Mode2;}
		if(highscoreLvl02Mode3 > maxHighscoreLvl02) {maxHighscoreLvl02 = highscoreLvl02Mode3;}
		if(maxHighscoreLvl02 != 0) {level02.text = maxHighscoreLvl02.ToString("0.");}
		else {level02.text = string.Empty;}

		if(highscoreLvl03Mode0 > highscoreLvl03Mode1) {maxHighscoreLvl03 = highscoreLvl03Mode0;}
		else {maxHighscoreLvl03 = highscoreLvl03Mode1;}
		if(highscoreLvl03Mode2 > maxHighscoreLvl03) {maxHighscoreLvl03 = highscoreLvl03Mode2;}
		if(highscoreLvl03Mode3 > maxHighscoreLvl03) {maxHighscoreLvl03 = highscoreLvl03Mode3;}
		if(maxHighscoreLvl03 != 0) {level03.text = maxHighscoreLvl03.ToString("0.");}
		else {level03.text = string.Empty;}

		if(highscoreLvl04Mode0 > highscoreLvl04Mode1) {maxHighscoreLvl04 = highscoreLvl04Mode0;}
		else {maxHighscoreLvl04 = highscoreLvl04Mode1;}
		if(highscoreLvl04Mode2 > maxHighscoreLvl04) {maxHighscoreLvl04 = highscoreLvl04Mode2;}
		if(highscoreLvl04Mode3 > maxHighscoreLvl04) {maxHighscoreLvl04 = highscoreLvl04Mode3;}
		if(maxHighscoreLvl04 != 0) {level04.text = maxHighscoreLvl04.ToString("0.");}
		else {level04.text = string.Empty;}
    }

    /// <summary>
    /// Shown while SelectLevelCtrl waits to load the chosen scene.
    /// </summary>
    public void ShowLoadingGui()
    {
		selectModeGui.SetActive(false);
		selectLevelGui.SetActive(false);
		loadingGui.SetActive(true);
    }

    void LoadHighscore()
    {
    	// levels needs at least four entries or these lookups throw IndexOutOfRangeException.
    	string lvl01 = GetComponent<SelectLevelCtrl>().levels[0];
        string lvl02 = GetComponent<SelectLevelCtrl>().levels[1];
        string lvl03 = GetComponent<SelectLevelCtrl>().levels[2];
        string lvl04 = GetComponent<SelectLevelCtrl>().levels[3];
        // A missing key leaves the field at its previous value, 0 on first load, rather than
        // reading the PlayerPrefs default.
        if(PlayerPrefs.HasKey("Score0" + lvl01)) {highscoreLvl01Mode0 = PlayerPrefs.GetFloat("Score0" +lvl01); }
    	if(PlayerPrefs.HasKey("Score1" + lvl01)) {highscoreLvl01Mode1 = PlayerPrefs.GetFloat("Score1" +lvl01); }
    	if(PlayerPrefs.HasKey("Score2" + lvl01)) {highscoreLvl01Mode2 = PlayerPrefs.GetFloat("Score2" +lvl01); }
    	if(PlayerPrefs.HasKey("Score3" + lvl01)) {highscoreLvl01Mode3 = PlayerPrefs.GetFloat("Score3" +lvl01); }
    	if(PlayerPrefs.HasKey("Score0" + lvl02)) {highscoreLvl02Mode0 = PlayerPrefs.GetFloat("Score0" +lvl02); }
    	if(PlayerPrefs.HasKey("Score1" + lvl02)) {highscoreLvl02Mode1 = PlayerPrefs.GetFloat("Score1" +lvl02); }
    	if(PlayerPrefs.HasKey("Score2" + lvl02)) {highscoreLvl02Mode2 = PlayerPrefs.GetFloat("Score2" +lvl02); }
    	if(PlayerPrefs.HasKey("Score3" + lvl02)) {highscoreLvl02Mode3 = PlayerPrefs.GetFloat("Score3" +lvl02); }
    	if(PlayerPrefs.HasKey("Score0" + lvl03)) {highscoreLvl03Mode0 = PlayerPrefs.GetFloat("Score0" +lvl03); }
    	if(PlayerPrefs.HasKey("Score1" + lvl03)) {highscoreLvl03Mode1 = PlayerPrefs.GetFloat("Score1" +lvl03); }
    	if(PlayerPrefs.HasKey("Score2" + lvl03)) {highscoreLvl03Mode2 = PlayerPrefs.GetFloat("Score2" +lvl03); }
    	if(PlayerPrefs.HasKey("Score3" + lvl03)) {highscoreLvl03Mode3 = PlayerPrefs.GetFloat("Score3" +lvl03); }
    	if(PlayerPrefs.HasKey("Score0" + lvl04)) {highscoreLvl04Mode0 = PlayerPrefs.GetFloat("Score0" +lvl04); }
    	if(PlayerPrefs.HasKey("Score1" + lvl04)) {highscoreLvl04Mode1 = PlayerPrefs.GetFloat("Score1" +lvl04); }
    	if(PlayerPrefs.HasKey("Score2" + lvl04)) {highscoreLvl04Mode2 = PlayerPrefs.GetFloat("Score2" +lvl04); }
    	if(PlayerPrefs.HasKey("Score3" + lvl04)) {highscoreLvl04Mode3 = PlayerPrefs.GetFloat("Score3" +lvl04); }
    }

    /// <summary>
    /// num is the level index as in SelectLevelCtrl.levels; values outside 0 to 3 leave the labels
    /// unchanged. Unlike the level panel, a mode with no score shows 0 here.
    /// </summary>
    public void ShowScores(int num)
    {
    	switch(num)
        {
            case 0: 
            {
            	scoreMode0.text = highscoreLvl01Mode0.ToString("0.");
            	scoreMode1.text = highscoreLvl01Mode1.ToString("0.");
            	scoreMode2.text = highscoreLvl01Mode2.ToString("0.");
            	scoreMode3.text = highscoreLvl01Mode3.ToString("0.");
                break;
            }
            case 1:
            {
            	scoreMode0.text = highscoreLvl02Mode0.ToString("0.");
            	scoreMode1.text = highscoreLvl02Mode1.ToString("0.");
            	scoreMode2.text = highscoreLvl02Mode2.ToString("0.");
            	scoreMode3.text = highscoreLvl02Mode3.ToString("0.");
                break;
            }
            case 2:
            {
            	scoreMode0.text = highscoreLvl03Mode0.ToString("0.");
            	scoreMode1.text = highscoreLvl03Mode1.ToString("0.");
            	scoreMode2.text = highscoreLvl03Mode2.ToString("0.");
            	scoreMode3.text = highscoreLvl03Mode3.ToString("0.");
                break;
            }
            case 3:
            {
            	scoreMode0.text = highscoreLvl04Mode0.ToString("0.");
            	scoreMode1.text = highscoreLvl04Mode1.ToString("0.");
            	scoreMode2.text = highscoreLvl04Mode2.ToString("0.");
            	scoreMode3.text = highscoreLvl04Mode3.ToString("0.");
                break;
            }
        }
    }

    /// <summary>
    /// Called with the balance as text at Start and after a purchase.
    /// </summary>
    public void ShowMoney(string money)
    {
    	lblMoney.GetComponent<Text>().text = money;
    }
}
