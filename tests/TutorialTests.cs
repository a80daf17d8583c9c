/*
 * Plays the tutorial through scripted brake, accelerate and tilt input and checks each hint,
 * reward and time-scale change in turn. The second test shows that a hard tilt ends the tutorial
 * at the final hint and garage button rather than a lose screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : GameTest
{
    [Fact]
    public void StepsWaitForTheirButtonsRewardThemAndFinishAtTheGarageButton()
    {
        Launch("tutorial");
        Run("InputController.SetBrake true", "InputController.SetBrake false", "wait 3.5");
        Assert.True(Shown("hint1"));
        Assert.True(Shown("arrowRight"));
        // The hint freezes time until the requested button is pressed.
        Assert.Equal(0f, Time.timeScale);
        Run("InputController.SetAccelerate true");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("reward0"));
        Run("wait 3.1");
        Assert.True(Shown("hint2"));
        Run("InputController.SetBrake true");
        Assert.True(Shown("reward1"));
        Run("InputController.SetBrake false", "wait 4.1");
        Assert.True(Shown("hint3"));
        Run("tilt 0.03");
        Assert.False(Shown("reward2"));
        // A tilt of 0.03 is too small to earn the reward, while -0.25 earns it.
        Run("tilt -0.25");
        Assert.True(Shown("reward2"));
        Assert.Equal(1f, Time.timeScale);
        Run("wait 1", "tilt 0", "wait 25");
        // After about 29.5 s the garage button is still hidden, and it appears 3.5 s later.
        Assert.False(Shown("btnToGarage"));
        Run("wait 3.5");
        Assert.True(Shown("hint4"));
        Assert.True(Shown("btnToGarage"));
        Assert.True(Shown("background"));
        Assert.Equal("0", TextOf("scoreCounter"));
        Run("Tutorial.OnBtnToGarage", "wait 0.1");
        Assert.Equal("garage2", SceneManager.GetActiveScene().name);
        // Leaving the tutorial restores the normal time scale.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ACrashInTheTutorialShowsTheFinish()
    {
        Launch("tutorial");
        Run("wait 3.6", "InputController.SetAccelerate true", "wait 3.1", "InputController.SetBrake true", "InputController.SetBrake false", "wait 4.1", "tilt -0.5", "wait 2");
        Assert.True(Shown("hint4"));
        Assert.True(Shown("btnToGarage"));
        Assert.False(Shown("playerLoseGUI"));
    }
}
