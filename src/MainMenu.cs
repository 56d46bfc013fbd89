/*
 * Drives the main menu scene: it restores the saved sound setting, shows either the home panel or
 * the level-selection panel, unlocks level buttons from saved flags, and starts a level by saving
 * its number and loading the GamePlay scene after an ad sequence. Settings and progress live in
 * PlayerPrefs, which the gameplay UI also uses. The static field next lets PlayUI ask, before
 * reloading this scene, that Awake go straight to level selection. Banner ads are swapped on each
 * panel change: the home panel shows the top-left banner, and level selection shows the top-right
 * and bottom-right ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class MainMenu : MonoBehaviour 
{	
	/// <summary>
	/// Level buttons in order, with index 0 for level 1; Start, the page methods and UnlockLevels
	/// index up to 19, so at least 20 entries must be assigned.
	/// </summary>
	public  Button[] LevelButtons;
	public GameObject NextBtn;
	public GameObject BackBtn;
	public GameObject MainMenuPanel;
	public GameObject LevelsPanel;
	public GameObject LoadingPanel;

	public Button sound;
	public Sprite soundOn;
	public Sprite soundOff;
	public AudioMixer audio;
	/// <summary>
	/// Counts calls to UnlockLevels; it only grows and is never saved, so it restarts at 0 each
	/// time the scene loads.
	/// </summary>
	int unlockClicks=0;
	/// <summary>
	/// Set in Awake to the latest instance, giving other scripts a handle to this menu.
	/// </summary>
	public static MainMenu a;
    public Button unlockAds;
    public Button unlockLevels;


    private void Awake()
    {
        a = this;
        
        // Both flags are read as ints, and a value of 1 disables the matching button; a missing
        // key reads as 0 and leaves the button usable.
        if (PlayerPrefs.GetInt("RemoveAds") == 1)
        {
            unlockAds.interactable = false;
        }
        if (PlayerPrefs.GetInt("unlockLevel") == 1)
        {
            unlockLevels.interactable = false;
        }

        // Time scale is global and survives scene loads, so after leaving a paused game it could
        // still be 0, and WaitForSeconds in LoadInterstitial would never finish.
        Time.timeScale = 1;

        AudioListener.volume = 1;
        // "Sound" stores 1 for muted and 0 for on; a missing key reads 0, so the default is sound
        // on. Any other value keeps the volume of 1 set just above.
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            AudioListener.volume = 0f;
        }
        else if(PlayerPrefs.GetInt("Sound") == 0)
        {
            AudioListener.volume = 1f;
        }

        // The mixer's Music parameter goes to -80 dB for mute and 0 dB for full level, and
        // isSoundOn is synced so the first musicOnff call flips from the saved state. For a value
        // other than 0 or 1, neither branch runs and isSoundOn keeps its initial true.
        if(PlayerPrefs.GetInt("Sound") == 1)
        {
            audio.SetFloat("Music", -80);
            sound.image.sprite = soundOff;
            isSoundOn = false;

        }
        else if(PlayerPrefs.GetInt("Sound") == 0)
        {
            audio.SetFloat("Music", 0);
            sound.image.sprite = soundOn;
            isSoundOn = true;
        }

        // next is static, so it keeps the value PlayUI set before loading this scene; clearing it
        // here makes a later load of the menu open the home panel again.
        if(next == true)
        {
            MainMenuPanel.SetActive(false);
            LevelsPanel.SetActive(true);

            AdsScript.RemoveTopLeftBanner();
            AdsScript.ShowTopRightBanner();
            AdsScript.ShowBottomRightBanner();
            next = false;
        }
        else
        {
            AdsScript.ShowTopLeftBanner();
            
            MainMenuPanel.SetActive(true);
            LevelsPanel.SetActive(false);
        }
       
    }


    // Use this for initialization
    void Start() 
	{	
		Time.timeScale = 1;
		Debug.Log("in start");


		// Each check enables one button and hides its child named LockImage when the saved string
		// is exactly "T"; a missing key gives an empty string and the button stays locked. Index 0
		// (level 1) is never changed here, and a button without a LockImage child makes Find
		// return null, so the call throws.
		if (PlayerPrefs.GetString ("LevelTwoUnlock").Equals ("T")) 
	    {
			LevelButtons [1].interactable = true;
			LevelButtons [1].transform.Find ("LockImage").gameObject.SetActive (false);
			Debug.Log ("unlock2.1");
		}

		if (PlayerPrefs.GetString ("LevelThreeUnlock").Equals ("T")) {
			LevelButtons [2].interactable = true;
			LevelButtons [2].transform.Find ("LockImage").gameObject.SetActive (false);
			Debug.Log ("unlock2.2");
		}
		if (PlayerPrefs.GetString ("LevelFourUnlock").Equals ("T")) {
			LevelButtons [3].interactable = true;
			LevelButtons [3].transform.Find ("LockImage").gameObject.SetActive (false);
			Debug.Log ("unlock2.3");
		}
		if (PlayerPrefs.GetString ("LevelFiveUnlock").Equals ("T")) {
			LevelButtons [4].interactable = true;
			LevelButtons [4].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSixUnlock").Equals ("T")) {
			LevelButtons [5].interactable = true;
			LevelButtons [5].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSevenUnlock").Equals ("T")) {
			LevelButtons [6].interactable = true;
			LevelButtons [6].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelEightUnlock").Equals ("T")) {
			LevelButtons [7].interactable = true;
			LevelButtons [7].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelNineUnlock").Equals ("T")) {
			LevelButtons [8].interactable = true;
			LevelButtons [8].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelTenUnlock").Equals ("T")) {
			LevelButtons [9].interactable = true;
			LevelButtons [9].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelElevenUnlock").Equals ("T")) {
			LevelButtons [10].interactable = true;
			LevelButtons [10].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelTwelveUnlock").Equals ("T")) {
			LevelButtons [11].interactable = true;
			LevelButtons [11].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelThirteenUnlock").Equals ("T")) {
			LevelButtons [12].interactable = true;
			LevelButtons [12].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelFourteenUnlock").Equals ("T")) {
			LevelButtons [13].interactable = true;
			LevelButtons [13].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelFifteenUnlock").Equals ("T")) {
			LevelButtons [14].interactable = true;
			LevelButtons [14].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSixteenUnlock").Equals ("T")) {
			LevelButtons [15].interactable = true;
			LevelButtons [15].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSeventeenUnlock").Equals ("T")) {
			LevelButtons [16].interactable = true;
			LevelButtons [16].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelEighteenUnlock").Equals ("T")) {
			LevelButtons [17].interactable = true;
			LevelButtons [17].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelNineteenUnlock").Equals ("T")) {
			LevelButtons [18].interactable = true;
			LevelButtons [18].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelTwentyUnlock").Equals ("T")) {
			LevelButtons [19].interactable = true;
			LevelButtons [19].transform.Find ("LockImage").gameObject.SetActive (false);
		}

	}
	/// <summary>
	/// Repeats Start's checks so the buttons can be refreshed after the unlock keys change without
	/// reloading the scene; it only unlocks and never relocks.
	/// </summary>
	public void LevelUnlock()
	{
		if (PlayerPrefs.GetString ("LevelTwoUnlock").Equals ("T")) {
			LevelButtons [1].interactable = true;
			LevelButtons [1].transform.Find ("LockImage").gameObject.SetActive (false);
			Debug.Log ("unlock2.1");
		}

		if (PlayerPrefs.GetString ("LevelThreeUnlock").Equals ("T")) {
			LevelButtons [2].interactable = true;
			LevelButtons [2].transform.Find ("LockImage").gameObject.SetActive (false);
			Debug.Log ("unlock2.2");
		}
		if (PlayerPrefs.GetString ("LevelFourUnlock").Equals ("T")) {
			LevelButtons [3].interactable = true;
			LevelButtons [3].transform.Find ("LockImage").gameObject.SetActive (false);
			Debug.Log ("unlock2.3");
		}
		if (PlayerPrefs.GetString ("LevelFiveUnlock").Equals ("T")) {
			LevelButtons [4].interactable = true;
			LevelButtons [4].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSixUnlock").Equals ("T")) {
			LevelButtons [5].interactable = true;
			LevelButtons [5].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSevenUnlock").Equals ("T")) {
			LevelButtons [6].interactable = true;
			LevelButtons [6].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelEightUnlock").Equals ("T")) {
			LevelButtons [7].interactable = true;
			LevelButtons [7].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelNineUnlock").Equals ("T")) {
			LevelButtons [8].interactable = true;
			LevelButtons [8].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelTenUnlock").Equals ("T")) {
			LevelButtons [9].interactable = true;
			LevelButtons [9].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelElevenUnlock").Equals ("T")) {
			LevelButtons [10].interactable = true;
			LevelButtons [10].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelTwelveUnlock").Equals ("T")) {
			LevelButtons [11].interactable = true;
			LevelButtons [11].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelThirteenUnlock").Equals ("T")) {
			LevelButtons [12].interactable = true;
			LevelButtons [12].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelFourteenUnlock").Equals ("T")) {
			LevelButtons [13].interactable = true;
			LevelButtons [13].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelFifteenUnlock").Equals ("T")) {
			LevelButtons [14].interactable = true;
			LevelButtons [14].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSixteenUnlock").Equals ("T")) {
			LevelButtons [15].interactable = true;
			LevelButtons [15].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSeventeenUnlock").Equals ("T")) {
			LevelButtons [16].interactable = true;
			LevelButtons [16].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelEighteenUnlock").Equals ("T")) {
			LevelButtons [17].interactable = true;
			LevelButtons [17].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelNineteenUnlock").Equals ("T")) {
			LevelButtons [18].interactable = true;
			LevelButtons [18].transform.Find ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelTwentyUnlock").Equals ("T")) {
			LevelButtons [19].interactable = true;
			LevelButtons [19].transform.Find ("LockImage").gameObject.SetActive (false);
		}
	}

	public void OnYesBtnClick()
    {
        Application.Quit();
        
    }

    public void OnPlayClick()
	{
		AdsScript.RemoveTopLeftBanner();
		AdsScript.ShowTopRightBanner();
		AdsScript.ShowBottomRightBanner();

		MainMenuPanel.SetActive (false);
		LevelsPanel.SetActive (true);
	}

	public void OnRateUsClick()
	{
		Application.OpenURL ("market://details?id=com.example.armytruck.transport");
	}
	public void PrivacyClick()
	{
		Application.OpenURL ("https://studio.example/privacypolicy/");
	}

	/// <summary>
	/// The level number is saved under "Level", the key PlayUI also reads and rewrites.
	/// </summary>
	public void LoadLevel(int level)
	{
		AdsScript.RemoveTopRightBanner();
		AdsScript.RemoveBottomRightBanner();

		LevelsPanel.SetActive (false);
		LoadingPanel.SetActive (true);


		// The number is stored as given, with no range check against the button count.
		PlayerPrefs.SetInt("Level", level);
		// Started by name as a string, so renaming LoadInterstitial would make this call fail to
		// find it without any compile error.
		StartCoroutine ("LoadInterstitial");


	}

	/// <summary>
	/// Takes about four seconds of scaled time: the center banner shows, the interstitial is
	/// requested after two seconds, and after two more the center banner is removed and GamePlay
	/// loads.
	/// </summary>
	IEnumerator LoadInterstitial()
	{
		AdsScript.ShowCenterBanner();
		yield return new WaitForSeconds(2);
		AdsScript.ShowAdmob();
		yield return new WaitForSeconds(2);
		AdsScript.RemoveCenterBanner();

		Application.LoadLevel ("GamePlay");
	}

	void CheckWhichLevel()
	{		
		if (PlayerPrefs.GetInt ("Level") >= 3) {
		}
	}

	void StartLevel()
	{	
		Application.LoadLevel("GamePlay");

	}

	public void BackToHomeBtnClick()
	{
		AdsScript.RemoveTopRightBanner();
		AdsScript.RemoveBottomRightBanner();

		AdsScript.ShowTopLeftBanner();

        LevelsPanel.SetActive (false);
		MainMenuPanel.SetActive (true);
	}

	public void OnLevelSelectionNextClick()
	{
		// Shows the second page: buttons 10 to 19 (levels 11 to 20) replace buttons 0 to 9, and
		// the Next button is replaced by the Back button.
		for (int i = 0; i < 10; i++) {
			LevelButtons [i].gameObject.SetActive (false);
		}

		for (int i = 10; i < 20; i++) {
			LevelButtons [i].gameObject.SetActive (true);
		}

		NextBtn.SetActive (false);
		BackBtn.SetActive (true);
	}

	/// <summary>
	/// Reverse of OnLevelSelectionNextClick, returning to levels 1 to 10.
	/// </summary>
	public void OnLevelSelectionBackClick()
	{
		for (int i = 0; i < 10; i++) {
			LevelButtons [i].gameObject.SetActive (true);
		}

		for (int i = 10; i < 20; i++) {
			LevelButtons [i].gameObject.SetActive (false);
		}

		BackBtn.SetActive (false);
		NextBtn.SetActive (true);
	}

	/// <summary>
	/// Static so it outlives the scene reload done by PlayUI.OnNextLevelBtnClick; Awake reads it
	/// and resets it.
	/// </summary>
	public static bool next = false;

    /// <summary>
    /// Starts true; Awake overwrites it from the saved "Sound" value when that value is 0 or 1.
    /// </summary>
    bool isSoundOn = true;
	/// <summary>
	/// Toggles mute in three places at once: the mixer's Music parameter, the button sprite and the
	/// global AudioListener volume. It then saves the new state under "Sound", with the same
	/// 1-is-muted meaning that Awake and PlayUI read.
	/// </summary>
	public void musicOnff()
	{
		if (isSoundOn) {
			audio.SetFloat ("Music", -80);
			sound.image.sprite = soundOff;
			isSoundOn = false;
			PlayerPrefs.SetInt ("Sound", 1);
			AudioListener.volume = 0f;
		} else {
			audio.SetFloat ("Music", 0);
			sound.image.sprite = soundOn;
			isSoundOn = true;
			PlayerPrefs.SetInt ("Sound", 0);
			AudioListener.volume = 1f;
		}
	}

	/// <summary>
	/// The check runs before the counter increments, so the first 31 calls do nothing, and from the
	/// 32nd call on, buttons 1 to 19 become interactable. Only interactable changes: lock images
	/// stay visible and nothing is saved, so the effect ends when the scene reloads.
	/// </summary>
	public void UnlockLevels()
	{
		if (unlockClicks > 30) {
			LevelButtons[1].interactable = true;
			LevelButtons[2].interactable = true;
			LevelButtons[3].interactable = true;
			LevelButtons[4].interactable = true;
			LevelButtons[5].interactable = true;
			LevelButtons[6].interactable = true;
			LevelButtons[7].interactable = true;
			LevelButtons[8].interactable = true;
			LevelButtons[9].interactable = true;
			LevelButtons[10].interactable = true;
			LevelButtons[11].interactable = true;
			LevelButtons[12].interactable = true;
			LevelButtons[13].interactable = true;
			LevelButtons[14].interactable = true;
			LevelButtons[15].interactable = true;
			LevelButtons[16].interactable = true;
			LevelButtons[17].interactable = true;
			LevelButtons[18].interactable = true;
			LevelButtons[19].interactable = true;
		}
		unlockClicks++;
	}

}
