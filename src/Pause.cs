using UnityEngine;

/// <summary>
/// Freezes game time and all audio as soon as this object is created; nothing here undoes it.
/// </summary>
public class Pause : MonoBehaviour {

	void Awake () 
	{
		Time.timeScale = 0;
		AudioListener.pause = true;
	}

	// Update is called once per frame
	void Update () 
	{
	}
}
