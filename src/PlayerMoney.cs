/*
 * Keeps the coin balance in PlayerPrefs beside a digest of its text, resets the balance to 0 when
 * the two disagree, and mirrors it to an optional label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMoney : MonoBehaviour {

	public int playerMoney;
	public Text moneyTxt;
	// Use this for initialization

	void Awake () 
	{
		LoadMoney();
	}
	
	void LoadMoney () 
	{
        string moneyHash = null;
        string savedHash = null;
        string moneyKey = Utilities.moneyVerifyField;
		if(PlayerPrefs.HasKey("PlayerMoney"))
		{
			playerMoney = PlayerPrefs.GetInt("PlayerMoney");
            savedHash = Utilities.Md5Sum(playerMoney.ToString());
		}
        if (PlayerPrefs.HasKey(moneyKey))
        {
            moneyHash = PlayerPrefs.GetString(moneyKey);
        }
        // A missing digest also counts as a mismatch. With no stored balance at all, the Inspector
        // value stays and nothing is checked.
        if (savedHash != null && !savedHash.Equals(moneyHash))
        {
            playerMoney = 0;
            SaveMoney();
        }
        if(moneyTxt) {moneyTxt.text = playerMoney.ToString();}
	}

	/// <summary>
	/// Negative amounts spend coins; the total is not clamped.
	/// </summary>
	public void AddPlayerMoney (int money)
	{
		playerMoney = playerMoney + money;
		SaveMoney();
		if(moneyTxt) {moneyTxt.text = playerMoney.ToString();}
	}

	void SaveMoney ()
	{
        PlayerPrefs.SetInt("PlayerMoney", playerMoney);
        PlayerPrefs.SetString(Utilities.moneyVerifyField, Utilities.Md5Sum(playerMoney.ToString()));
	}
}
