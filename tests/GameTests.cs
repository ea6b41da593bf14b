// One short test for each thing the game does, then the rules those rest on. Each builds the level
// with the example's builder and plays it with the example's commands on the stand-in engine, whose
// state is global: the tests of this one class run one at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests
{
    /// <summary>
    /// The respawn position as Vector3.ToString prints it, to two decimals, so every position check
    /// made through At compares positions rounded to that precision.
    /// </summary>
    const string Respawn = "(-0.95, 1.00, -2.57)";
    /// <summary>
    /// Every engine message, stored as "Type: message" (for example "Log: Bee1 plays ..."). It is
    /// static and shared, so the constructor clears it before each test.
    /// </summary>
    static readonly List<string> log = new List<string>();
    /// <summary>
    /// Subscribes once for the whole class and is never removed, so one handler feeds the log for
    /// every test.
    /// </summary>
    static GameTests() => Application.logMessageReceived += (message, _, type) => log.Add(type + ": " + message);

    public GameTests()
    {
        log.Clear();
        // A fixed seed makes any use of UnityEngine.Random in the level give the same values on
        // every run, which the exact position and play-count checks depend on.
        UnityEngine.Random.InitState(7);
        // Passing true is the usual case. The microphone test calls Game.Load(false) again to take
        // the path without one.
        Game.Load(true);
    }

    static void Play(params string[] commands)
    {
        foreach (var command in commands) Game.Command(command);
        // Checked after every batch, so an engine exception or error logged by any command fails
        // the test at the batch that caused it.
        Assert.DoesNotContain(log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
    }

    /// <summary>Picks up the icon, records, presses Stop after that wait and confirms.</summary>
    static void Record(string label, string wait = "4.1") =>
        Play("enter " + label + "Icon", "click GameManager Record", "wait " + wait, "click GameManager StopAndPlay", "click GameManager Confirm");

    /// <summary>
    /// The prompt's parts are read by child index: 3 title, 4 icon, 5 length, 6 countdown, 8
    /// notice, and 1, 2 and 9 as shown flags. Reordering the prompt's children breaks these tests.
    /// </summary>
    static Transform Prompt => GameObject.Find("GameManager").transform.GetChild(0);
    static string Text(int child) => Prompt.GetChild(child).GetComponent<TMP_Text>().text;
    static bool Shown(int child) => Prompt.GetChild(child).gameObject.activeSelf;
    static PlayerMovement Player => GameObject.Find("Player").GetComponent<PlayerMovement>();
    static string At => Player.transform.position.ToString();
    static AudioClip Clip(string name) => GameObject.Find(name).GetComponent<AudioSource>().clip;
    /// <summary>
    /// Counts matching lines by prefix up to the trailing space, so "Bee" does not count lines for
    /// "Bee1".
    /// </summary>
    static int Plays(string name) => log.Count(line => line.StartsWith("Log: " + name + " plays "));

    static float Mixer(string parameter)
    {
        // The returned bool is not checked, so an unknown parameter name yields whatever GetFloat
        // leaves in value.
        Player.masterMixer.GetFloat(parameter, out var value);
        return value;
    }

    [Fact]
    public void PickingUpASoundOpensThePrompt()
    {
        // Moving forward while the prompt is open must not move the player, hence the Respawn
        // check below.
        Play("enter BeeIcon", "hold Vertical 0.5");
        Assert.True(Prompt.gameObject.activeSelf);
        Assert.Equal("You got bee sound!", Text(3));
        Assert.Equal("Bee icon", Prompt.GetChild(4).GetComponent<Image>().sprite.name);
        Assert.Equal("Length: 2 second(s)", Text(5));
        Assert.Null(GameObject.Find("BeeIcon"));
        Assert.Equal(Respawn, At);
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void RecordCountsDownThenRecordsForThePickupsDuration()
    {
        // The bee pickup lasts 2 s: the countdown shows 3, 2, 1 a second apart, recording starts
        // at 3 s, and playback comes at 5 s. That is why 4.9 s shows no play and 5.0 s shows one.
        Play("enter BeeIcon", "click GameManager Record");
        Assert.Equal("3", Text(6));
        Assert.False(Shown(1) || Shown(2));
        Play("wait 1");
        Assert.Equal("2", Text(6));
        Play("wait 1");
        Assert.Equal("1", Text(6));
        Play("wait 1", "wait 1.9");
        Assert.Equal("Recording...", Text(6));
        Assert.True(Shown(9));
        Assert.Equal(0, Plays("GameManager"));
        Play("wait 0.1");
        Assert.Equal(1, Plays("GameManager"));
        Assert.True(Shown(1) && Shown(2));
        Assert.False(Shown(6) || Shown(9));
    }

    [Fact]
    public void ConfirmHandsTheClipToItsSoundAndLetsThePlayerMove()
    {
        // A wait of 5.1 covers the 3 s countdown plus the bee's 2 s recording, so the timed stop
        // has already happened.
        Record("Bee", "5.1");
        Assert.NotNull(Clip("BeeSound"));
        Assert.Same(Clip("GameManager"), Clip("BeeSound"));
        Assert.False(Prompt.gameObject.activeSelf);
        Play("hold Vertical 1");
        // One second forward from z -2.57 reaches 1.43, a walking speed of 4 units per second.
        Assert.Equal("(-0.95, 1.00, 1.43)", At);
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void WalkingLookingAndJumpingMoveThePlayerAndAFallRespawnsIt()
    {
        // After the mouse turn, one second forward moves x from -0.95 to 3.05 with z unchanged, so
        // the walk is along +x. Mouse_Y tilts the camera up.
        Play("hold Mouse_X=45 Mouse_Y=10 0.02", "hold Vertical 1");
        Assert.Equal("(3.05, 1.00, -2.57)", At);
        Assert.True(Player.playerCamera.transform.forward.y > 0.3f);
        Play("hold Jump 0.1");
        Assert.True(Player.transform.position.y > 1.5f);
        Play("wait 2");
        Assert.Equal(1, Player.transform.position.y);
        // About 49.6 units of walking carries the player off the floor. The half-second wait lets
        // the fall trigger a respawn back to z -2.571003 at height 1.
        Play("hold Vertical 12.4", "wait 0.5");
        Assert.Equal(-2.571003f, Player.transform.position.z);
        Assert.InRange(Player.transform.position.x, -0.96f, 2);
        Assert.Equal(1, Player.transform.position.y);
    }

    [Fact]
    public void RecordedPlayerSoundsPlayOnTheirActions()
    {
        // PickupSound gets its clip first, then plays on each of the next three pickups (Footstep,
        // Jump, Shout), giving 3.
        Record("Pickup");
        Record("Footstep");
        Record("Jump");
        Record("Shout");
        Assert.Equal(3, Plays("PickupSound"));
        // 1.1 s of walking gives two footsteps.
        Play("hold Vertical 1.1");
        Assert.Equal(2, Plays("StepSound"));
        Play("hold Jump 0.04", "press E");
        Assert.Equal(1, Plays("JumpSound"));
        Assert.Equal(1, Plays("ShoutSound"));
    }

    [Fact]
    public void TheCaveSetsTheReverb()
    {
        Play("enter Cave");
        Assert.Equal(-10.3f, Mixer("mainReverb"));
        Play("exit Cave");
        Assert.Equal(-30f, Mixer("mainReverb"));
    }

    [Fact]
    public void TheBatTriggerReleasesSevenBatsCarryingTheRecording()
    {
        Record("Bat", "5.1");
        Play("enter BatTrigger", "wait 0.2");
        // Any of the seven bats will do, since all carry the same clip and colour.
        var bat = Object.FindObjectsOfType<Bat>().First();
        Assert.Same(Clip("BatSound"), bat.GetComponent<AudioSource>().clip);
        Assert.Equal(Color.magenta, bat.gameObject.GetComponentInChildren<SpriteRenderer>().color);
        float z = bat.transform.position.z;
        Play("wait 0.5");
        // After 0.5 s the bat has moved +10 along z, which is 20 units per second.
        Assert.Equal(z + 10, bat.transform.position.z, 3);
        Play("wait 9");
        Assert.Equal(7, Plays("Bat(Clone)"));
        Assert.Empty(Object.FindObjectsOfType<Bat>());
    }

    [Fact]
    public void ConfirmedBeeSoundTurnsBeesYellowAndRepeatsEveryRecordedLength()
    {
        Record("Bee", "5.1");
        // With the 2 s bee length, each bee is expected to play four times within 7 s of
        // confirming.
        Play("wait 7");
        foreach (var bee in Object.FindObjectsOfType<Bee>())
        {
            Assert.Equal(Color.yellow, bee.gameObject.GetComponentInChildren<SpriteRenderer>().color);
            Assert.Equal(4, Plays(bee.gameObject.name));
        }
    }

    [Fact]
    public void DropsFallDripOnceOnTheFloorHideAndGo()
    {
        Record("Drip");
        Drop drop = null;
        // Polls for up to 300 × 0.02 = 6 s until a drop is seen above y 3.9, that is near where
        // drops start.
        for (int i = 0; i < 300 && drop == null; i++)
        {
            Play("wait 0.02");
            drop = Object.FindObjectsOfType<Drop>().FirstOrDefault(d => d.transform.position.y > 3.9f);
        }
        int before = Plays("Drop(Clone)");
        Play("wait 1");
        Assert.Equal(0, drop.transform.position.y);
        Assert.Equal(Color.blue, drop.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
        Assert.False(drop.transform.GetChild(0).gameObject.activeSelf);
        Play("wait 1");
        // Exactly one more Drop(Clone) play, the drip on the floor, occurs during the second wait,
        // after which the drop is gone.
        Assert.Equal(before + 1, Plays("Drop(Clone)"));
        Assert.DoesNotContain(drop, Object.FindObjectsOfType<Drop>());
    }

    [Fact]
    public void TheStoneSpeaksTheHelloRecording()
    {
        // The stone pickup has no set length, so the manual stop at 4.5 s keeps about 1.5 s of
        // sound after the 3 s countdown.
        Record("Stone", "4.5");
        Play("enter Stone");
        Assert.Same(Clip("StoneSound"), Clip("Stone"));
        Assert.Equal(Color.gray, GameObject.Find("Stone").GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal(1, Plays("Stone"));
    }

    [Fact]
    public void ThePauseMenusFiveButtons()
    {
        Record("Pause");
        Record("Resume");
        // Child 0 of Options is the pause menu. Its child 0 is the label that shows the sound
        // level.
        var menu = GameObject.Find("Options").transform.GetChild(0);
        Play("hold Menu 0.02");
        Assert.Equal((0f, CursorLockMode.None, true, 1), (Time.timeScale, Cursor.lockState, Cursor.visible, Plays("PauseSound")));
        Assert.True(menu.gameObject.activeSelf);
        Play("click Options ResumeButton");
        Assert.Equal((1f, CursorLockMode.Locked, false, 1), (Time.timeScale, Cursor.lockState, Cursor.visible, Plays("ResumeSound")));
        Assert.False(menu.gameObject.activeSelf);

        bool fullScreen = Screen.fullScreen;
        Play("click Options ScreenButton");
        Assert.NotEqual(fullScreen, Screen.fullScreen);

        var levels = new List<(string, float)>();
        for (int i = 0; i < 3; i++)
        {
            Play("click Options SoundButton");
            levels.Add((menu.GetChild(0).GetComponent<TMP_Text>().text, Mixer("mainVol")));
        }
        // Three clicks cycle the level High → Low → Medium, setting mainVol to 6, -8 and 0 dB.
        Assert.Equal(new[] { ("Sound: High", 6f), ("Sound: Low", -8f), ("Sound: Medium", 0f) }, levels);

        Play("click Options ResetButton");
        Assert.Null(Clip("PauseSound"));
        Assert.NotNull(GameObject.Find("PauseIcon"));

        bool quit = false;
        Action quitting = () => quit = true;
        Application.quitting += quitting;
        Play("click Options QuitButton");
        Application.quitting -= quitting;
        Assert.True(quit);
    }

    [Fact]
    public void HoldingFreezeFastOrSlowSetsTimeAndPitchUntilReleased()
    {
        foreach (var (button, scale) in new[] { ("Freeze", 0f), ("Fast", 2f), ("Slow", 0.5f) })
        {
            Play("hold " + button + " 0.1");
            // While held, the time scale and the mixer pitch both equal the button's factor. A
            // 0.02 s wait after release restores both to 1.
            Assert.Equal((scale, scale), (Time.timeScale, Mixer("mainPitch")));
            Play("wait 0.02");
            Assert.Equal((1f, 1f), (Time.timeScale, Mixer("mainPitch")));
        }
    }

    [Fact]
    public void AnOpenEndedPickupShowsNoLength()
    {
        Play("enter StoneIcon");
        Assert.Equal("Length: stop whenever :)", Text(5));
    }

    [Fact]
    public void WithoutAMicrophoneRecordAndStopShowTheNotice()
    {
        // Reloads the game without a microphone.
        Game.Load(false);
        Play("enter BeeIcon", "click GameManager Record", "wait 5");
        Assert.True(Shown(8));
        Assert.False(Shown(6));
        Assert.True(Shown(1));
        Assert.Equal(0, Plays("GameManager"));
    }

    [Fact]
    public void ASecondRecordWhileRecordingIsIgnored()
    {
        // The second Record at 3.5 s falls inside recording. It neither restarts the countdown nor
        // adds a playback.
        Play("enter BeeIcon", "click GameManager Record", "wait 3.5", "click GameManager Record");
        Assert.Equal("Recording...", Text(6));
        Play("wait 1.6");
        Assert.Equal(1, Plays("GameManager"));
        Assert.Equal("Recording...", Text(6));
    }

    [Fact]
    public void AManualStopMeasuresTheRecordedTimeThatBeesLoopOn()
    {
        // Stopping at 4 s leaves about 1 s after the countdown, so LengthSave holds roughly 1, and
        // bees then repeat about once per second.
        Record("Bee", "4");
        Assert.InRange(GameObject.Find("BeeSound").GetComponent<LengthSave>().length, 0.99f, 1.03f);
        Play("wait 5");
        Assert.InRange(Plays("Bee1"), 4, 5);
    }

    [Fact]
    public void AManualStopEndsTheTimedStopSoTheNextRecordingRunsOn()
    {
        // The stone recording is stopped by hand. A second recording then runs for 19.5 s with no
        // timed stop cutting it short, and it is still recording with one playback.
        Play("enter StoneIcon", "click GameManager Record", "wait 4.1", "click GameManager StopAndPlay", "click GameManager Record", "wait 19.5");
        Assert.True(Shown(9));
        Assert.Equal(1, Plays("GameManager"));
    }

    [Fact]
    public void TheCountdownPlaysOnlyTheNumbersRecordedSoFar()
    {
        // CD3 plays in the countdowns of the Two, One and bee recordings (3 plays). CD2 plays in
        // One's and the bee's (2). CD1 plays only in the bee's (1).
        Record("Three");
        Record("Two");
        Record("One");
        Play("enter BeeIcon", "click GameManager Record", "wait 3.1");
        Assert.Equal((3, 2, 1), (Plays("CD3"), Plays("CD2"), Plays("CD1")));
    }

    [Fact]
    public void EverySoundNameReachesItsSourceAndAnUnknownOneNone()
    {
        var assigner = GameObject.Find("GameManager").GetComponent<SoundAssigner>();
        // An unknown name leaves every AudioSource without a clip.
        assigner.Assign("thunder", new AudioClip(), 1);
        Assert.All(Object.FindObjectsOfType<AudioSource>(), source => Assert.Null(source.clip));
        foreach (var (label, source) in new[] { ("Footstep", "StepSound"), ("Jump", "JumpSound"), ("Shout", "ShoutSound"), ("Pickup", "PickupSound"),
            ("Bee", "BeeSound"), ("Three", "CD3"), ("Two", "CD2"), ("One", "CD1"), ("Drip", "DripSound"), ("Bat", "BatSound"),
            ("Stone", "StoneSound"), ("Pause", "PauseSound"), ("Resume", "ResumeSound") })
        {
            // Each recorded label must land on exactly its mapped source, the same clip the
            // GameManager played.
            Record(label);
            Assert.Same(Clip("GameManager"), Clip(source));
        }
    }
}
