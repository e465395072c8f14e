/*
 * Drives the lobby scene and checks that the tour ignores early taps, lights one line per step,
 * saves a done flag at the end, can be hidden and stepped on from the pay table, and that a button
 * fires only after a short delay. Each test starts from wiped preferences and a freshly loaded,
 * briefly run scene, with the tour instance captured before any tap.
 */
using System;
using System.IO;
using Assets.Scripts.Common_Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The lobby's tour and buttons, through the MainMenu scene as the example builds it.</summary>
public class LobbyTests
{
    readonly TutorialScriptMenuLobby tour;

    public LobbyTests()
    {
        // Wiped so the tour's done flag starts unset, as the first test asserts just before the
        // final tap.
        PlayerPrefs.DeleteAll();
        // Set before LoadScene so the hook is already in place for this load.
        Engine.sceneLoader = Scenes.Load;
        SceneManager.LoadScene(SceneNames.MainMenu);
        Scenes.Run(0.05f);
        tour = TutorialScriptMenuLobby.instance;
    }

    /// <summary>
    /// Sends one tap, then runs the given number of seconds so the assertions see what the tap
    /// caused.
    /// </summary>
    static void Tap(float wait)
    {
        Scenes.Command("tap");
        Scenes.Run(wait);
    }

    [Fact]
    public void TourIgnoresTapsForTwoSecondsThenLightsOneLineATapAndSavesItsDoneFlag()
    {
        Assert.Equal("Selamat datang!" + Environment.NewLine + "Ketuk layar untuk lanjut.", tour.infoText.text);
        // One second in, the tap still falls inside the two-second gate, so the index stays 0.
        Tap(1);
        Assert.Equal(0, tour.instructionIndex);

        // One more second takes the total past two, so this tap steps to index 1 and lights the
        // first line.
        Scenes.Run(1);
        Tap(3);
        Assert.Equal(1, tour.instructionIndex);
        Assert.True(tour.lineBack.activeSelf);
        Tap(3);
        // Each step lights only its own line and darks the one before.
        Assert.True(tour.lineBalance.activeSelf);
        Assert.False(tour.lineBack.activeSelf);

        // At index 9 the continue label reads as finished, the finish button replaces the continue
        // button, and the flag is still 0.
        while (tour.instructionIndex < 9)
            Tap(3);
        Assert.Equal("Selesai", tour.LanjutBtn.text);
        Assert.True(tour.btnSelesai.activeSelf);
        Assert.False(tour.btnLanjut.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt(PreferenceNames.InstructgameLobby));

        Tap(3);
        Assert.Equal(1, PlayerPrefs.GetInt(PreferenceNames.InstructgameLobby));
        // A destroyed UnityEngine.Object converts to false, so this checks that the finish tap
        // destroyed the tour.
        Assert.False(tour.gameObject);
    }

    [Fact]
    public void PayTableEntryPointsHideTheTourAndStepItOnWithoutTheTapGate()
    {
        tour.ResetPayTableButtonPosition();
        Assert.False(tour.infoText.gameObject.activeSelf);
        Assert.False(tour.stripGo.activeSelf);

        // Turned off first, so the next assertion shows that EnableTutorail turns it back on.
        tour.GetComponent<Collider>().enabled = false;
        tour.EnableTutorail();
        Assert.True(tour.infoText.gameObject.activeSelf && tour.stripGo.activeSelf);
        Assert.True(tour.GetComponent<Collider>().enabled);
        Assert.True(tour.lineBack.activeSelf);
    }

    [Fact]
    public void ButtonCallsItsMethodAfterATenthOfASecondUnlessNotInteractable()
    {
        // Sounds are caught from console output, which is restored in finally so later tests write
        // to the real console.
        var sounds = new StringWriter();
        var console = Console.Out;
        Console.SetOut(sounds);
        try
        {
            Scenes.Command("video");
            Scenes.Run(0.05f);
            Assert.Equal("", sounds.ToString());
            Scenes.Run(0.1f);
            Assert.Equal("(sound: ButtonTapSound)", sounds.ToString().Trim());

            // Once isInteractable is false, a whole second passes with no second sound.
            Scenes.VideoButton.GetComponent<MyButtonScript>().isInteractable = false;
            Scenes.Command("video");
            Scenes.Run(1);
            Assert.Equal("(sound: ButtonTapSound)", sounds.ToString().Trim());
        }
        finally
        {
            Console.SetOut(console);
        }
    }
}
