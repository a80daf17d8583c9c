/*
 * Drives the garage track-selection screen with scripted commands, in order, and checks what the
 * player sees: saved scores on track buttons, buying locked tracks, the per-mode score list, the
 * loading screen's timing, the back buttons and the shop dialog. Each test launches a scene, runs
 * commands, then asserts on shown objects, label texts, PlayerPrefs keys and the active scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TrackSelectTests : GameTest
{
    [Fact]
    public void TracksShowScoresAreBoughtAndAModeLoadsTheTrackAfterTheLoadingScreen()
    {
        PlayerPrefs.SetFloat("Score0level_01_4", 100f);
        PlayerPrefs.SetFloat("Score2level_01_4", 250.4f);
        SaveMoney(12000);
        Launch("garage");
        // The 250.4 score saved for this track is expected as the whole number "250", and a track
        // with no saved score shows empty text.
        Assert.Equal("250", TextOf("level01"));
        Assert.Equal("", TextOf("level02"));
        Run("SelectLevelCtrl.OnBtnLevel 1");
        Assert.True(Shown("dialogBuyTrack"));
        Assert.False(Shown("selectModeGui"));
        Run("SelectLevelCtrl.PlayerAcceptBuy");
        Assert.Equal(1, PlayerPrefs.GetInt("Level02Open"));
        Assert.False(Shown("level02Lock"));
        // The purchase drops the saved 12000 to 10000, so the second track costs 2000.
        Assert.Equal("10000", TextOf("lblMoney"));
        Run("SelectLevelCtrl.OnBtnLevel 3", "SelectLevelCtrl.PlayerAcceptBuy");
        // Buying the track at index 3 is expected to set the Car17Open key, not a level key.
        Assert.Equal(1, PlayerPrefs.GetInt("Car17Open"));
        Assert.False(Shown("level04Lock"));
        Run("SelectLevelCtrl.OnBtnLevel 2");
        // At 10000 left, the track at index 2 is too dear, so the no-money dialog opens and its
        // lock stays.
        Assert.True(Shown("dialogNoMoney"));
        Assert.True(Shown("level03Lock"));
        Run("SelectLevelCtrl.OnBtnLevel 0", "SelectGuiLevelCtrl.ShowScores 0");
        Assert.True(Shown("selectModeGui"));
        // Modes with no saved score read "0", unlike the empty track label.
        Assert.Equal(new[] { "100", "0", "250", "0" }, new[] { "scoreMode0", "scoreMode1", "scoreMode2", "scoreMode3" }.Select(TextOf));
        Run("SelectLevelCtrl.OnBtnMode 2");
        Assert.Equal(2, PlayerPrefs.GetInt("GameMode"));
        Assert.True(Shown("loadingGui"));
        // Exactly one child of Hints may be active on the loading screen.
        Assert.Single(Find("Hints").transform.Cast<Transform>(), t => t.gameObject.activeSelf);
        Run("wait 2.8");
        Assert.Equal("garage", SceneManager.GetActiveScene().name);
        Run("wait 0.3");
        // The track loads after 2.8 s but by 3.1 s, and its scene name matches the suffix of the
        // score keys.
        Assert.Equal("level_01_4", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackButtonsAndTheShop()
    {
        Launch("garage");
        Run("SelectLevelCtrl.ShowShop");
        Assert.True(Shown("dialogShop"));
        Run("SelectLevelCtrl.OnBtnLevel 0", "SelectLevelCtrl.OnBtnBackInMode");
        Assert.True(Shown("selectLevelGui"));
        Assert.False(Shown("selectModeGui"));
        Run("SelectLevelCtrl.OnBtnBackInLevel", "wait 0.1");
        Assert.Equal("garage2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void APressRightAfterASceneChangeFindsItStartedAndCloseHidesADialog()
    {
        Launch("garage2");
        // The three presses run with no wait, the last right after the scene change.
        Run("MenuController.OnBtnPlay", "GarageController.OnBtnFrwd", "SelectLevelCtrl.OnBtnLevel 1");
        Assert.True(Shown("dialogNoMoney"));
        Run("close dialogNoMoney", "close dialogNoMoney");
        Assert.False(Shown("dialogNoMoney"));
        // The second close finds the dialog already hidden and logs one notice instead of failing.
        Assert.Equal(1, Count("No active object dialogNoMoney"));
    }
}
