/*
 * Drives the game through its host with text commands and checks what a user would see for each
 * job: the menu state restored from saved preferences, paging and unlocking of the level list, ad
 * banners and loading, and in-level events such as cargo loading, soldiers boarding, gates,
 * countdown, bomb, pause and leaving. Each test inherits Play, whose constructor clears saved
 * preferences and static flags and starts the host on the main menu before the test body runs.
 * Timed checks bracket a threshold by waiting just short of it, asserting nothing happened, then
 * waiting past it. Console output is captured in Printed, so ad, analytics, quit and URL calls are
 * checked as text.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of ../shared/jobs.md, in its order.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void MenuOpensWithTheSavedState()
    {
        // The preferences are set before a second Host.Start because the constructor already
        // started the menu with empty preferences, and the menu only reads them when it opens.
        PlayerPrefs.SetInt("Sound", 1);
        PlayerPrefs.SetInt("RemoveAds", 1);
        PlayerPrefs.SetInt("unlockLevel", 1);
        Host.Start();
        Find("MainMenu").GetComponent<MainMenu>().audio.GetFloat("Music", out var music);
        // A saved Sound of 1 is the muted state, so the listener volume is 0, the mixer's Music
        // parameter is -80 and the button shows SoundOff.
        Assert.Equal((0f, -80f, "SoundOff"), (AudioListener.volume, music, Sprite("SoundButton")));
        // Already-bought items leave their purchase buttons disabled.
        Assert.False(Interactable("RemoveAdsButton") || Interactable("UnlockLevelsButton"));
        Assert.True(Active("MainMenuPanel") && !Active("LevelsPanel") && AdsScript.Banners.Contains("TopLeft"));
    }

    [Fact]
    public void LevelListShowsTheUnlockedLevels()
    {
        // Unlock flags are the string "T" under a key spelled with the level number, so level 3
        // opens while level 2 stays locked: each level is checked by its own key, not by order.
        PlayerPrefs.SetString("LevelThreeUnlock", "T");
        Host.Start();
        Assert.True(Interactable("Level1") && Interactable("Level3") && !Interactable("Level2"));
        Assert.False(Find("Level3").transform.Find("LockImage").gameObject.activeSelf);
        // The new key is set after the list was built and is picked up by clicking LevelUnlock.
        PlayerPrefs.SetString("LevelTwentyUnlock", "T");
        Do("click LevelUnlock");
        Assert.True(Interactable("Level20"));
    }

    [Fact]
    public void PlayOpensTheLevelListAndBackReturnsHome()
    {
        Do("click OnPlayClick");
        Assert.True(Active("LevelsPanel") && !Active("MainMenuPanel"));
        // Assert.Equal on the array also checks the order of the two banners that replace the
        // menu's TopLeft one.
        Assert.Equal(new[] { "BottomRight", "TopRight" }, AdsScript.Banners);
        Do("click BackToHomeBtnClick");
        Assert.True(Active("MainMenuPanel") && !Active("LevelsPanel"));
        Assert.Equal(new[] { "TopLeft" }, AdsScript.Banners);
    }

    [Fact]
    public void LevelListHasTwoPages()
    {
        // Pages hold ten levels, so page two shows 11 to 20, has no Next button and has a Back
        // button.
        Do("click OnPlayClick", "click OnLevelSelectionNextClick");
        Assert.True(!Active("Level10") && Active("Level11") && Active("Level20") && !Active("NextBtn") && Active("BackBtn"));
        Do("click OnLevelSelectionBackClick");
        Assert.True(Active("Level1") && !Active("Level11") && Active("NextBtn") && !Active("BackBtn"));
    }

    [Fact]
    public void ChoosingALevelShowsTheAdsThenLoadsIt()
    {
        // The chosen level is saved as Level straight away, while the loading panel and a centre
        // banner show.
        Do("click OnPlayClick", "click LoadLevel 3");
        Assert.True(Active("LoadingPanel") && AdsScript.Banners.Contains("Center"));
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        // The interstitial ad comes between 1.9 and 2.1 seconds after the click.
        Do("wait 1.9");
        Assert.DoesNotContain("ShowAdmob", Printed.ToString());
        Do("wait 0.2");
        Assert.Contains("ads: ShowAdmob", Printed.ToString());
        // By about 4 seconds the centre banner is gone and the level's base is instantiated;
        // Level() waits 4.1 seconds for the same reason.
        Do("wait 2");
        Assert.DoesNotContain("Center", AdsScript.Banners);
        Assert.NotNull(Find("MilitaryBaseThree(Clone)"));
    }

    [Fact]
    public void SoundButtonMutesAndUnmutes()
    {
        // Sound starts unset here, so the first click mutes and stores 1, and the second unmutes
        // and stores 0.
        var mixer = Find("MainMenu").GetComponent<MainMenu>().audio;
        Do("click musicOnff");
        mixer.GetFloat("Music", out var music);
        Assert.Equal((0f, -80f, "SoundOff", 1), (AudioListener.volume, music, Sprite("SoundButton"), PlayerPrefs.GetInt("Sound")));
        Do("click musicOnff");
        mixer.GetFloat("Music", out music);
        Assert.Equal((1f, 0f, "SoundOn", 0), (AudioListener.volume, music, Sprite("SoundButton"), PlayerPrefs.GetInt("Sound")));
    }

    [Fact]
    public void QuitRateAndPrivacy()
    {
        // The three clicks run in one test, and the captured output must hold all three actions.
        Do("click OnYesBtnClick", "click OnRateUsClick", "click PrivacyClick");
        Assert.Contains("quit", Printed.ToString());
        Assert.Contains("open URL market://details?id=com.example.armytruck.transport", Printed.ToString());
        Assert.Contains("open URL https://studio.example/privacypolicy/", Printed.ToString());
    }

    [Fact]
    public void UnlockAllOpensEveryLevelFromThe32ndCall()
    {
        // Thirty-one clicks still leave level 2 locked; only the 32nd opens every level.
        for (int i = 0; i < 31; i++)
        {
            Do("click UnlockLevels");
        }
        Assert.False(Interactable("Level2"));
        Do("click UnlockLevels");
        Assert.True(Interactable("Level2") && Interactable("Level20"));
    }

    [Fact]
    public void LevelOneIsBuilt()
    {
        // Sound is set before the level loads, which is why the level starts muted below.
        PlayerPrefs.SetInt("Sound", 1);
        Level(1);
        foreach (var prefab in new[] { "Trees", "MilitaryBaseOne", "MilitaryBaseTwo", "Level1Resources", "ParkingBaseOne", "EndPointBase2", "TurnSign", "RoadTurnColliders" })
        {
            Assert.NotNull(Find(prefab + "(Clone)"));
        }
        Assert.Equal(new Vector3(0, 0, -10), Find("Truck").transform.position);
        // Level 1 is a soldier job, not a cargo job.
        Assert.True(Gameplay.SoldierBool && !Gameplay.Cargo1Bool);
        Assert.Contains("analytics: StartLevel 1", Printed.ToString());
        Assert.Equal(new[] { "TopLeft" }, AdsScript.Banners);
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void CountdownFailsTheLevelAtZero()
    {
        Level(1);
        // The countdown shows 197 after three seconds; 196 more seconds leave it above zero, and
        // 1.1 more crosses zero.
        Do("click OnStartBtnClick", "wait 3");
        Assert.False(Active("StartPanel"));
        Assert.Equal("197", Find("TimeText").GetComponent<UnityEngine.UI.Text>().text);
        Do("wait 196");
        Assert.False(Active("LevelFail"));
        Do("wait 1.1");
        Assert.True(Active("LevelFail"));
        // On failure, time is slowed to 0.001 rather than stopped, and sound is cut.
        Assert.Equal((0.001f, 0f), (Time.timeScale, AudioListener.volume));
        Assert.Contains("ads: ShowAdOnLevelFail", Printed.ToString());
    }

    [Fact]
    public void CargoLoadsAtTheParkingBaseAndTheTruckGoesAfter3Seconds()
    {
        Level(3);
        // Thirty steps in the parking base is past the 27 that loading needs.
        Do("stay ParkingBase3 30");
        // While cargo loads, the truck is frozen, its controller is off and the truck camera
        // replaces the driving camera.
        Assert.True(Active("Cargo1") && Frozen() && Active("TruckCam") && Active("StopPanel") && !Active("RccCam"));
        Assert.False(Find("Truck").GetComponent<RCCCarControllerV2>().enabled);
        // Three seconds later, everything the loading step switched off is switched back on.
        Do("wait 3");
        Assert.True(!Frozen() && !Active("TruckCam") && !Active("StopPanel") && Active("RccCam"));
        Assert.True(Find("Truck").GetComponent<RCCCarControllerV2>().enabled);
        // The gate opens here because the cargo is already loaded.
        Do("enter Door3");
        Assert.True(Door("Gate3"));
    }

    [Fact]
    public void FourSoldiersBoardAndReleaseTheTruck()
    {
        Level(1);
        // Parking spawns the soldiers' base; three boarded soldiers still keep the truck frozen.
        Do("stay ParkingBase1 30", "enter Soldier", "enter Soldier", "enter Soldier");
        Assert.NotNull(Find("SoldiersBase1(Clone)"));
        Assert.True(Active("SittingSoldier3") && !Active("SittingSoldier4") && Frozen() && Active("StopPanel"));
        // The fourth soldier releases the truck and restores the driving camera.
        Do("enter Soldier");
        Assert.True(Active("SittingSoldier4") && !Frozen() && !Active("StopPanel") && Active("RccCam"));
    }

    [Fact]
    public void GatesOpenOnlyAfterLoadingAndCloseOnExit()
    {
        Level(1);
        // Entering the door before loading leaves the gate shut.
        Do("enter Door");
        Assert.False(Door("Gate"));
        Do("stay ParkingBase1 30", "enter Soldier", "enter Soldier", "enter Soldier", "enter Soldier", "enter Door");
        Assert.True(Door("Gate"));
        // Leaving the door clears the open flag and sets the close animation flag.
        Do("exit Door");
        Assert.False(Door("Gate"));
        Assert.True(Find("Gate").GetComponent<Animator>().GetBool("DoorCloseAnim"));
    }

    [Fact]
    public void FinishScoresTwiceTheSecondsLeftAndUnlocksTheNextLevel()
    {
        Level(1);
        // Finishing three seconds in leaves 197 seconds, and the score is twice that: 2 × 197 =
        // 394.
        Do("click OnStartBtnClick", "wait 3", "enter EndPoint");
        Assert.Equal("394", Find("ScoreText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(Active("LevelComplete"));
        Assert.Equal((2, "T"), (PlayerPrefs.GetInt("Level"), PlayerPrefs.GetString("LevelTwoUnlock")));
        Assert.Equal((0.001f, 0f), (Time.timeScale, AudioListener.volume));
        Assert.Contains("ads: ShowAdOnLevelCompleteOrPause", Printed.ToString());
    }

    [Fact]
    public void TurnHintShowsFor2Seconds()
    {
        Level(1);
        // The turn hint is still up at 1.9 seconds and gone by 2.1.
        Do("enter TurnCollider", "wait 1.9");
        Assert.True(Active("TurnText"));
        Do("wait 0.2");
        Assert.False(Active("TurnText"));
    }

    [Fact]
    public void BombFailsTheLevel2SecondsLater()
    {
        Level(1);
        // The bomb shows the fire ball, freezes the truck and turns its controller off at once,
        // but the fail screen waits about 2 seconds.
        Do("enter bomb");
        Assert.True(Active("FireBall") && Frozen() && !Find("Truck").GetComponent<RCCCarControllerV2>().enabled);
        Do("wait 1.9");
        Assert.False(Active("LevelFail"));
        Do("wait 0.2");
        Assert.True(Active("LevelFail"));
    }

    [Fact]
    public void GameOverZoneFailsTheLevelOnThe102ndStep()
    {
        Level(1);
        // The game-over zone fails the level on the 102nd step, not the 101st.
        Do("stay GameOver 101");
        Assert.False(Active("LevelFail"));
        Do("stay GameOver 1");
        Assert.True(Active("LevelFail"));
    }

    [Theory]
    [InlineData(0, 1f)]
    [InlineData(1, 0f)]
    [InlineData(2, 0f)]
    public void PauseStopsTimeAndResumeTakesTheVolumeFromSound(int sound, float volume)
    {
        // Sound is changed after the level loaded, so resume reads it at that moment; only 0 gives
        // volume 1, while 1 and 2 both give 0.
        Level(1);
        PlayerPrefs.SetInt("Sound", sound);
        // Pausing sets both time scale and volume to 0.
        Do("click OnPauseClick");
        Assert.True(Active("PausePanel") && !Active("PlayPanel"));
        Assert.Equal((0f, 0f), (Time.timeScale, AudioListener.volume));
        Do("click OnResumeClick");
        Assert.True(!Active("PausePanel") && Active("PlayPanel"));
        Assert.Equal((1f, volume), (Time.timeScale, AudioListener.volume));
    }

    [Fact]
    public void LightAndSteeringButtonsSwitchTheirSprites()
    {
        Level(1);
        // The light button toggles its sprite each click.
        Do("click OnLightOnOffClick");
        Assert.Equal("LightOn", Sprite("LightButton"));
        Do("click OnLightOnOffClick");
        Assert.Equal("LightOff", Sprite("LightButton"));
        // The steering button cycles Tilt, Touch, Steer, so the fourth click comes back to Tilt.
        foreach (var mode in new[] { "Tilt", "Touch", "Steer", "Tilt" })
        {
            Do("click OnTitlSteertouchClick");
            Assert.Equal(mode, Sprite("SteeringButton"));
        }
    }

    [Theory]
    [InlineData("OnRestartClick", "StartPanel")]
    [InlineData("OnMainMenuClick", "MainMenuPanel")]
    [InlineData("OnNextLevelBtnClick", "LevelsPanel")]
    [InlineData("OnMainMenuBtnClick", null)]
    public void LeavingTheLevel(string button, string shown)
    {
        Level(1);
        Do("click OnStartBtnClick", "click " + button);
        // A null expected panel means the level is unloaded, so the truck can no longer be found.
        Assert.True(shown == null ? Find("Truck") == null : Active(shown));
        // Every exit button leaves MainMenu.next false.
        Assert.False(MainMenu.next);
    }

    [Fact]
    public void ReplayPlaysTheFinishedLevelAgain()
    {
        Level(3);
        // Finishing stores the next level, so replay has to set Level back to 3 and reload level
        // 3's resources.
        Do("enter EndPoint", "click OnLevelCompleteReplay");
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        Assert.True(Active("StartPanel") && !Active("LevelComplete") && Find("Level3Resources(Clone)") != null);
        // Replay restores full time scale after the complete screen slowed it.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HelicopterOrbitsItsTarget()
    {
        Level(1);
        var before = Find("Helicopter").transform.position;
        Do("wait 1");
        var after = Find("Helicopter").transform.position;
        // The angle is taken about the world origin in the x–z plane and converted to degrees.
        double turned = (Math.Atan2(after.x, after.z) - Math.Atan2(before.x, before.z)) * 180 / Math.PI;
        // One second of orbit is 5 degrees at radius 40 and height 30, checked to the given
        // decimal places.
        Assert.Equal(5, turned, 2);
        Assert.Equal(40, Math.Sqrt(after.x * after.x + after.z * after.z), 3);
        Assert.Equal(30, after.y, 3);
    }
}
