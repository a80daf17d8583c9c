/*
 * Shows the daily bonus panel on the first launch, or when more than one day has passed since the
 * stored LastPlayTime, and then stores the current time. The time is saved with DateTime.ToString
 * and read back with DateTime.Parse.
 */
using UnityEngine;

public class DailyBonus : MonoBehaviour {

	private GUIMenuController guiMenuCtrl;

	private void Awake()
	{
		guiMenuCtrl = GameObject.Find("MAIN1").GetComponent <GUIMenuController>();
	}

	// Use this for initialization
	void Start () 
	{
		guiMenuCtrl.dailyBonus.SetActive(false);

		System.DateTime curTime = System.DateTime.Now;
		System.DateTime lastPlaytime = System.DateTime.Now;

		if(PlayerPrefs.HasKey("LastPlayTime"))
		{
			lastPlaytime = System.DateTime.Parse(PlayerPrefs.GetString("LastPlayTime"));
		}
		else
		{
			PlayerPrefs.SetString("LastPlayTime", curTime.ToString());

			guiMenuCtrl.dailyBonus.SetActive(true);
			return;
		}

		Debug.Log(lastPlaytime);
		Debug.Log(curTime);

		// A stored time in the future shows nothing. Otherwise, 25 hours since the last time shows
		// the bonus, while 23 hours does not and leaves the stored time unchanged.
		if (System.DateTime.Compare(lastPlaytime, curTime) <= 0)
		{
			if ((curTime - lastPlaytime).TotalDays > 1 ) 
			{
				guiMenuCtrl.dailyBonus.SetActive(true);
				PlayerPrefs.SetString("LastPlayTime", curTime.ToString());
			}
			else
			{
				guiMenuCtrl.dailyBonus.SetActive(false);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
		
}
