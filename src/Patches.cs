/*
 * Migrates saved high scores once per upgrade: Start runs Patch and then records the Inspector
 * versionCode in PlayerPrefs under VersionCode. Patch acts only when a stored VersionCode exists
 * and is below 7. It then writes a verification string next to each existing score for modes 0 to
 * 3 of four fixed scenes. Saves with no VersionCode key are left untouched.
 */
using UnityEngine;

public class Patches : MonoBehaviour {

	/// <summary>
	/// Holds the build's version in the Inspector; Start stores it once Patch has migrated older
	/// saves.
	/// </summary>
	public int versionCode;
	/// <summary>
	/// These must match the scene names used in score keys; for example, mode 2 on the second level
	/// is read from Score2level_02_1.
	/// </summary>
	string scene01name = "level_01_4";
    string scene02name = "level_02_1";
    string scene03name = "level_03_1";
    string scene04name = "level_04";

	// Use this for initialization
	void Start () {
		// Patch has to read the old VersionCode before the next line overwrites it; otherwise the
		// migration would see the current version and skip.
		Patch();
		PlayerPrefs.SetInt("VersionCode", versionCode);
	}
	
	void Patch () 
	{
		if(PlayerPrefs.HasKey("VersionCode"))
		{
			int savedVersionCode = PlayerPrefs.GetInt("VersionCode");
			if(savedVersionCode < 7)
			{
				//apply patches

                // v1.1 = versionCode 7
                // scores for default levels
                for (int i = 0; i < 4; i++)
                {
                    if(PlayerPrefs.HasKey("Score" + i + scene01name)){
                        float score = PlayerPrefs.GetFloat("Score" + i + scene01name);
                        // The key joins scoreVerifyField, the mode index and the digest of the
                        // scene name. The value is the digest of the score's default float text,
                        // so any comparison must format the score the same way.
                        PlayerPrefs.SetString(Utilities.scoreVerifyField + string.Empty + i + Utilities.Md5Sum(scene01name), Utilities.Md5Sum(score.ToString()));
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    if(PlayerPrefs.HasKey("Score" + i + scene02name)){
                        float score = PlayerPrefs.GetFloat("Score" + i + scene02name);
                        PlayerPrefs.SetString(Utilities.scoreVerifyField + string.Empty + i + Utilities.Md5Sum(scene02name), Utilities.Md5Sum(score.ToString()));
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    if(PlayerPrefs.HasKey("Score" + i + scene03name)){
                        float score = PlayerPrefs.GetFloat("Score" + i + scene03name);
                        PlayerPrefs.SetString(Utilities.scoreVerifyField + string.Empty + i + Utilities.Md5Sum(scene03name), Utilities.Md5Sum(score.ToString()));
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    if(PlayerPrefs.HasKey("Score" + i + scene04name)){
                        float score = PlayerPrefs.GetFloat("Score" + i + scene04name);
                        PlayerPrefs.SetString(Utilities.scoreVerifyField + string.Empty + i + Utilities.Md5Sum(scene04name), Utilities.Md5Sum(score.ToString()));
                    }
                }
			}
		}
	}
}
