/*
 * Handles the in-game UI buttons: pause and resume, restart, replay and return to menus, plus
 * toggles for the light and steering icons. Pause freezes time and mutes all audio, and resume
 * restores both, reading the same "Sound" key the main menu saves. Scene changes go through
 * Application.LoadLevel, and each one removes the right-side banners.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUI : MonoBehaviour 
{
	public GameObject PlayPanel;
	public GameObject PausePanel;

	public Button TiltSteertouch;
	public Button LightBtn;

	public Sprite Tilt;
	public Sprite Steer;
	public Sprite Touch;
	public Sprite LightOn;
	public Sprite LightOff;

	int steerMode=0;
	bool lightOn = false;

	// Use this for initialization
	void Start () 
	{
		// Time scale is global and persists across scene loads, so a restart or menu visit from
		// the pause panel would otherwise leave the new scene frozen at 0.
		Time.timeScale = 1;	
	}
	
	public void OnMainMenuBtnClick()
	{	
		// The scene switch doesn't interrupt this method, so the banner removals below still run.
		Application.LoadLevel("Loading");
		AdsScript.RemoveBottomRightBanner();
		AdsScript.RemoveTopRightBanner();
	}

	public void OnPauseClick()
	{
        AdsScript.RemoveTopLeftBanner();
        AdsScript.ShowAdOnLevelCompleteOrPause ();
		AdsScript.ShowBottomRightBanner();
		AdsScript.ShowTopRightBanner();

		PlayPanel.SetActive (false);
		PausePanel.SetActive (true);

		// Mutes regardless of the sound setting; OnResumeClick restores the volume from "Sound",
		// where 1 means muted.
		Time.timeScale = 0; 
		AudioListener.volume = 0f;
	}


	public void OnResumeClick()
	{
		AdsScript.RemoveBottomRightBanner();
		AdsScript.RemoveTopRightBanner();
		AdsScript.ShowTopLeftBanner();

		PausePanel.SetActive (false);
		PlayPanel.SetActive (true);

		Time.timeScale = 1;
		if (PlayerPrefs.GetInt("Sound") == 1)
		{
			AudioListener.volume = 0f;
		}
		else if(PlayerPrefs.GetInt("Sound") == 0)
		{
			AudioListener.volume = 1f;
		}
	}

	/// <summary>
	/// Only swaps the button sprite; lightOn is the only state kept.
	/// </summary>
	public void OnLightOnOffClick()
	{
		if (lightOn == false) {
			LightBtn.image.sprite = LightOn;
			lightOn = true;
		} else {
			LightBtn.image.sprite = LightOff;
			lightOn = false;
		}
	}

	public void OnRestartClick()
	{
		Application.LoadLevel("GamePlay");
		AdsScript.RemoveBottomRightBanner();
		AdsScript.RemoveTopRightBanner();
	}

	public void OnMainMenuClick()
	{
		Application.LoadLevel("MainMenu");
		AdsScript.RemoveBottomRightBanner();
		AdsScript.RemoveTopRightBanner();
	}

	/// <summary>
	/// Cycles steerMode from 0 to 1 to 2 and back to 0, showing Tilt, then Touch, then Steer; only
	/// the icon and the counter change here.
	/// </summary>
	public void OnTitlSteertouchClick()
	{
		if (steerMode==0) {
			TiltSteertouch.image.sprite = Tilt;
			steerMode++;
		}
		else if (steerMode==1) {
			TiltSteertouch.image.sprite = Touch;
			steerMode++;
		}
		else if (steerMode==2) {
			TiltSteertouch.image.sprite = Steer;
			steerMode=0;
		}
	}

	public void OnNextLevelBtnClick()
	{	
		// Set before loading so the main menu's Awake opens level selection directly.
		MainMenu.next = true;
		Application.LoadLevel("MainMenu");
		AdsScript.RemoveBottomRightBanner();
		AdsScript.RemoveTopRightBanner();
	}

	public void OnLevelCompleteReplay()
	{
		// Lowers the saved "Level" by one for values 2 to 20 before reloading GamePlay, so 5
		// becomes 4; a value of 1 or one outside that range is left unchanged.
		if(PlayerPrefs.GetInt("Level") == 2)
		{
			PlayerPrefs.SetInt("Level", 1);
		}
		else if(PlayerPrefs.GetInt("Level") == 3)
		{
			PlayerPrefs.SetInt("Level", 2);
		}
		else if(PlayerPrefs.GetInt("Level") == 4)
		{
			PlayerPrefs.SetInt("Level", 3);
		}
		else if(PlayerPrefs.GetInt("Level") == 5)
		{
			PlayerPrefs.SetInt("Level", 4);
		}
		else if(PlayerPrefs.GetInt("Level") == 6)
		{
			PlayerPrefs.SetInt("Level", 5);
		}
		else if(PlayerPrefs.GetInt("Level") == 7)
		{
			PlayerPrefs.SetInt("Level", 6);
		}
		else if(PlayerPrefs.GetInt("Level") == 8)
		{
			PlayerPrefs.SetInt("Level", 7);
		}
		else if(PlayerPrefs.GetInt("Level") == 9)
		{
			PlayerPrefs.SetInt("Level",8);
		}
		else if(PlayerPrefs.GetInt("Level") == 10)
		{
			PlayerPrefs.SetInt("Level", 9);
		}
		else if(PlayerPrefs.GetInt("Level") == 11)
		{
			PlayerPrefs.SetInt("Level", 10);
		}
		else if(PlayerPrefs.GetInt("Level") == 12)
		{
			PlayerPrefs.SetInt("Level", 11);
		}
		else if(PlayerPrefs.GetInt("Level") == 13)
		{
			PlayerPrefs.SetInt("Level", 12);
		}
		else if(PlayerPrefs.GetInt("Level") == 14)
		{
			PlayerPrefs.SetInt("Level", 13);
		}
		else if(PlayerPrefs.GetInt("Level") == 15)
		{
			PlayerPrefs.SetInt("Level", 14);
		}
		else if(PlayerPrefs.GetInt("Level") == 16)
		{
			PlayerPrefs.SetInt("Level", 15);
		}
		else if(PlayerPrefs.GetInt("Level") == 17)
		{
			PlayerPrefs.SetInt("Level", 16);
		}
		else if(PlayerPrefs.GetInt("Level") == 18)
		{
			PlayerPrefs.SetInt("Level", 17);
		}
		else if(PlayerPrefs.GetInt("Level") == 19)
		{
			PlayerPrefs.SetInt("Level", 18);
		}
		else if(PlayerPrefs.GetInt("Level") == 20)
		{
			PlayerPrefs.SetInt("Level", 19);
		}
		AdsScript.RemoveBottomRightBanner ();
		AdsScript.RemoveTopRightBanner ();
		Application.LoadLevel ("GamePlay");
	}
}
