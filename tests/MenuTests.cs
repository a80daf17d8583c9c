/*
 * Checks the boot and main menu scenes. Boot patches scores saved by an older version and records
 * version 7. The menu gives the daily bonus, sets and saves the volumes, switches and saves the
 * language, and hands off to links, the leaderboard and the ad-removal dialog. Each Launch starts
 * again on the prefs saved so far, so a second launch shows what was kept.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void BootPatchesOldScoresLoadsTheLanguageConfiguresAdsAndLoadsTheScene()
    {
        PlayerPrefs.SetInt("VersionCode", 5);
        PlayerPrefs.SetFloat("Score2level_03_1", 321.5f);
        PlayerPrefs.SetFloat("Score0level_04", 80f);
        PlayerPrefs.SetString("Localization", "Ru");
        Launch("garage2");
        // Version 5 saves get a hash per score under scoreVerifyField, the mode digit and the
        // level name's hash. Each hash is taken of the score's own text, e.g. 321.5 or 80.
        Assert.Equal(Utilities.Md5Sum(321.5f.ToString()), PlayerPrefs.GetString(Utilities.scoreVerifyField + "2" + Utilities.Md5Sum("level_03_1")));
        Assert.Equal(Utilities.Md5Sum("80"), PlayerPrefs.GetString(Utilities.scoreVerifyField + "0" + Utilities.Md5Sum("level_04")));
        Assert.Equal(7, PlayerPrefs.GetInt("VersionCode"));
        Assert.Equal(Lang.Ru, Localizator.Instance.GetLang());
        Assert.Contains("AdColony: configured app-id with zones zone-interstitial, zone-rewarded", Output.ToString());
        Assert.Equal("garage2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PatchesRecordsTheVersionOfAFreshInstallAndLeavesVersion7Saves()
    {
        Launch("garage2");
        Assert.Equal(7, PlayerPrefs.GetInt("VersionCode"));
        PlayerPrefs.SetFloat("Score1level_01_4", 50f);
        Launch("garage2");
        // A score saved after version 7 was recorded gets no hash on the next launch, because the
        // patch runs only for older versions.
        Assert.False(PlayerPrefs.HasKey(Utilities.scoreVerifyField + "1" + Utilities.Md5Sum("level_01_4")));
    }

    [Fact]
    public void DailyBonusShowsOnFirstLaunchAndAddsItsCoins()
    {
        Launch("garage2");
        Assert.True(Shown("dailyBonus"));
        Run("MenuController.TakeDailyBonus");
        Assert.Equal(Scenes.StartMoney + 100, Money);
    }

    [Theory]
    [InlineData(-25, true)]
    [InlineData(-23, false)]
    [InlineData(5, false)]
    public void DailyBonusNeedsMoreThanADaySinceTheLastOne(int hours, bool shown)
    {
        // The time is written with the current culture's format, so the game must read it back the
        // same way. The cases are 25 hours ago, which is more than a day; 23 hours ago; and 5
        // hours ahead, which is not past at all.
        string last = DateTime.Now.AddHours(hours).ToString();
        PlayerPrefs.SetString("LastPlayTime", last);
        Launch("garage2");
        Assert.Equal(shown, Shown("dailyBonus"));
        // LastPlayTime changes only when the bonus is shown.
        Assert.Equal(shown, PlayerPrefs.GetString("LastPlayTime") != last);
    }

    [Fact]
    public void OptionsSetTheVolumesAndBackSavesThem()
    {
        Launch("garage2");
        Run("MenuController.OnBtnOptions");
        Assert.True(Shown("optionsGui"));
        Assert.False(Shown("mainMenuGui"));
        Run("MenuController.SliderVolumeMusic 0.5", "MenuController.SliderVolumeSound 0.25");
        Assert.Equal(0.5f, Find("MusicPlayer").GetComponent<AudioSource>().volume);
        Assert.Equal(0.25f, Find("SoundPlayer").GetComponent<AudioSource>().volume);
        Run("MenuController.OnBtnBack");
        Assert.False(Shown("optionsGui"));
        Assert.True(Shown("mainMenuGui"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("SoundVolume"));
    }

    [Fact]
    public void OptionsOpenedAndClosedOnAFreshStartKeepTheDefaultVolumes()
    {
        Launch("garage2");
        // A fresh start uses 0.9, and Back saves it for both players even though no slider was
        // moved.
        Assert.Equal(0.9f, Find("SoundPlayer").GetComponent<AudioSource>().volume);
        Run("MenuController.OnBtnOptions", "MenuController.OnBtnBack");
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("SoundVolume"));
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("MusicVolume"));
    }

    [Fact]
    public void LanguageSwitchesEveryLocalizationAndIsSavedOnBack()
    {
        Launch("garage2");
        // The short wait lets the localized texts update before they are read.
        Run("wait 0.1");
        Assert.Equal("City racing", TextOf("en"));
        Run("MenuController.OnBtnOptions", "MenuController.OnBtnLang", "wait 0.1");
        Assert.Equal("Язык: русский", TextOf("ru"));
        Assert.False(Shown("en"));
        // Until Back, the language only shows on screen; the pref key does not exist yet.
        Assert.False(PlayerPrefs.HasKey("Localization"));
        Run("MenuController.OnBtnLang", "wait 0.1");
        Assert.Equal("Language: English", TextOf("en"));
        // Three presses go Ru, En, Ru, so the language saved on Back is Ru.
        Run("MenuController.OnBtnLang", "MenuController.OnBtnBack", "wait 0.1");
        Assert.Equal("Городские гонки", TextOf("ru"));
        Assert.Equal("Ru", PlayerPrefs.GetString("Localization"));
        Launch("garage2");
        Run("wait 0.1");
        Assert.Equal("Городские гонки", TextOf("ru"));
    }

    [Fact]
    public void MenuLinksAndServices()
    {
        Launch("garage2");
        Run("MenuController.OnBtnVK", "MenuController.OnBtnFB", "MenuController.OnBtnRate", "MenuController.OnBtnMoreGames",
            "MenuController.ShowLeaderboard", "GUIMenuController.ShowDialogRemoveAds");
        string output = Output.ToString();
        Assert.Contains("Open URL: https://vk.com/example", output);
        Assert.Contains("FB Link not defined", output);
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.example.cityracing", output);
        Assert.Contains("Chartboost: more apps at Default", output);
        Assert.Contains("Social2: leaderboard", output);
        Assert.True(Shown("dialogRemoveAds"));
        Assert.True(Shown("btnRemoveAds"));
        // Turning ads off is saved, and the next launch hides the remove-ads button.
        Run("AdsManager.AdsOff");
        Launch("garage2");
        Assert.False(Shown("btnRemoveAds"));
        Run("MenuController.OnBtnExit");
        Assert.Contains("Social2: signed out", Output.ToString());
        Assert.True(Engine.QuitRequested);
    }
}
