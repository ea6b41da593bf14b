// The host's part, on the stand-in engine in stubs/: builds the level that the scripts look up (in
// place of Unity's scene) and plays it from commands typed one a line. See the README.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Command and Status find objects by the names that Build gives them, so typed commands must use
/// those names.
/// </summary>
public static class Game
{
    // An asset in Unity: it outlives scene loads.
    static AudioMixer mixer;

    /// <summary>
    /// Runs until input ends (ReadLine gives null) or a script calls Application.Quit. The quitting
    /// handler only sets the flag, so the command that quit still prints its status.
    /// </summary>
    public static void Main(string[] args)
    {
        // Keeps interpolated numbers culture-neutral, so a time scale prints as 0.5 rather than
        // 0,5 on a machine that uses comma decimals.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        bool quit = false;
        Application.quitting += () => quit = true;
        Load(!args.Contains("--no-microphone"));
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
            Console.WriteLine(Status());
        }
    }

    /// <summary>A fresh start: the microphone, time, input and mixer as a new process has them, then the level's first frame.</summary>
    public static void Load(bool microphone)
    {
        Microphone.devices = microphone ? new[] { "Stand-in microphone" } : new string[0];
        Microphone.End(null);
        Time.timeScale = 1;
        // Clears held axes and the pressed key, so no input carries over from an earlier Load.
        Input.Release();
        // SetFloat and GetFloat accept only these three names. Each starts at 0, so after the next
        // two lines pitch is 1, reverb is -30 and volume is 0.
        mixer = new AudioMixer("mainPitch", "mainVol", "mainReverb");
        mixer.SetFloat("mainPitch", 1);
        mixer.SetFloat("mainReverb", -30);
        // Must come before LoadScene, which clears every object, coroutine and pending destroy and
        // then calls the builder registered under this name.
        SceneManager.Register("Level", Build);
        SceneManager.LoadScene("Level");
        // One frame runs every active script's Start and then its Update, before the first command
        // is read.
        Engine.Run(Engine.Step);
    }

    public static void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float seconds = 0;
        // Only the last word is tried as a duration: "hold Vertical 1.5" gives 1.5, and neither
        // wait nor hold can match without one.
        bool timed = words.Length > 1 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
        // Only objects active in the hierarchy are found, so the name of an inactive object fails
        // enter, exit and click.
        var target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        switch (words.FirstOrDefault())
        {
            // Time runs in whole 20 ms frames: wait 1.5 runs 75 of them, and wait 0.005 runs none.
            case "wait" when words.Length == 2 && timed:
                Engine.Run(seconds);
                return;
            // The words between the verb and the duration are axes or buttons, each with an
            // optional =value. For example, "hold Horizontal=-1 Jump 0.5" holds Horizontal at -1
            // and Jump at 1 for 25 frames, then releases both.
            case "hold" when words.Length > 2 && timed && words[1..^1].All(Hold):
                Engine.Run(seconds);
                Input.Release();
                return;
            case "press" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Input.Press(key);
                Engine.Run(Engine.Step);
                Input.Release();
                return;
            // The when clause guards both verbs. The Player's scripts get the target's collider as
            // if physics had reported the overlap.
            case "enter" or "exit" when words.Length == 2 && target?.GetComponent<Collider>() != null:
                GameObject.Find("Player").SendMessage(words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", target.GetComponent<Collider>());
                Engine.Run(Engine.Step);
                return;
            case "click" when words.Length == 3 && target != null:
                target.SendMessage(words[2]);
                Engine.Run(Engine.Step);
                return;
            // Unlike Find, this search includes inactive objects, so the hidden Prompt or Menu can
            // be shown. The first object with that name is used, and only its direct children are
            // listed.
            case "show" when words.Length == 2 && Object.FindObjectsOfType<GameObject>(true).FirstOrDefault(o => o.name == words[1]) is GameObject shown:
                Show(shown);
                for (int i = 0; i < shown.transform.childCount; i++) Show(shown.transform.GetChild(i).gameObject);
                return;
        }
        // Reached on an unknown verb, a wrong word count, a bad number or a name that is not
        // found.
        Console.WriteLine("Unknown command or name: " + line);
    }

    /// <summary>
    /// Returns false for two '=' signs or for a value that does not parse. A bare name is held at
    /// 1, and underscores become spaces, so A_B=0.3 holds "A B" at 0.3.
    /// </summary>
    static bool Hold(string held)
    {
        var pair = held.Split('=');
        float value = 1;
        if (pair.Length > 2 || pair.Length == 2 && !float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return false;
        Input.Hold(pair[0].Replace('_', ' '), value);
        return true;
    }

    static void Show(GameObject o) => Console.WriteLine(o.name + (o.activeSelf ? " active" : " inactive") + " at " + o.transform.position
        + (o.GetComponent<AudioSource>() is AudioSource source ? ", clip " + (source.clip?.name ?? "none") : "")
        + (o.GetComponent<SpriteRenderer>() is SpriteRenderer sprite ? ", colour " + sprite.color : "")
        + (o.GetComponent<TMP_Text>() is TMP_Text text ? ", text \"" + text.text + "\"" : ""));

    /// <summary>
    /// The counts of bats, drops and bees include only active objects, so the inactive templates
    /// under Prefabs are left out.
    /// </summary>
    static string Status()
    {
        var player = GameObject.Find("Player");
        mixer.GetFloat("mainPitch", out var pitch);
        mixer.GetFloat("mainVol", out var volume);
        mixer.GetFloat("mainReverb", out var reverb);
        return ($"Player at {player.transform.position}, can move {player.GetComponent<PlayerMovement>().canMove}"
            + $" | time scale {Time.timeScale} | cursor {Cursor.lockState}, {(Cursor.visible ? "visible" : "hidden")} | full screen {Screen.fullScreen}"
            + $" | pitch {pitch}, volume {volume}, reverb {reverb} | bats {Object.FindObjectsOfType<Bat>().Length},"
            + $" drops {Object.FindObjectsOfType<Drop>().Length}, bees {Object.FindObjectsOfType<Bee>().Length}");
    }

    /// <summary>What the scene file would hold, with its serialized fields set as the loader sets them.</summary>
    static void Build()
    {
        var player = Make("Player", new Vector3(-0.9500474f, 1, -2.571003f));
        player.AddComponent<CharacterController>();
        var movement = player.AddComponent<PlayerMovement>();
        movement.masterMixer = mixer;
        // The camera becomes the Player's child 0 and the four sound holders become children 1 to
        // 4; the assigner loop below relies on this order.
        movement.playerCamera = Make("Camera", player.transform.position, player).AddComponent<Camera>();
        foreach (var part in new[] { "StepSound", "JumpSound", "ShoutSound", "PickupSound" })
            Make(part, player.transform.position, player).AddComponent<AudioSource>();

        var manager = Make("GameManager", Vector3.zero);
        manager.AddComponent<AudioSource>();
        Set(manager.AddComponent<MicrophoneCapture>(), "player", player);
        var assigner = manager.AddComponent<SoundAssigner>();
        var playerParts = new[] { "stepper", "jumper", "shouter", "pickuper" };
        // The i + 1 skips the camera: stepper gets StepSound at child 1, and pickuper gets
        // PickupSound at child 4.
        for (int i = 0; i < playerParts.Length; i++) Set(assigner, playerParts[i], player.transform.GetChild(i + 1).gameObject);
        var prompt = Make("Prompt", Vector3.zero, manager, false);
        // The prompt's children are indexed in this order, from Background at 0 to
        // RecordingIndicator at 9. The four listed in the test start inactive, inside a prompt
        // that is itself inactive.
        foreach (var part in new[] { "Background", "RecordButton", "ConfirmButton", "Title", "Icon", "LengthText", "Countdown", "StopButton", "NoMicrophone", "RecordingIndicator" })
            Make(part, Vector3.zero, prompt, part is not ("ConfirmButton" or "Countdown" or "NoMicrophone" or "RecordingIndicator"));
        // Indexes 3, 5 and 6 are Title, LengthText and Countdown; index 4 is Icon.
        foreach (int i in new[] { 3, 5, 6 }) prompt.transform.GetChild(i).gameObject.AddComponent<TextMeshProUGUI>();
        prompt.transform.GetChild(4).gameObject.AddComponent<Image>();

        foreach (var (field, name) in new[] { ("beeSound", "BeeSound"), ("dripSound", "DripSound"), ("batSound", "BatSound"), ("stoneHelloSound", "StoneSound"),
            ("threeSound", "CD3"), ("twoSound", "CD2"), ("oneSound", "CD1"), ("pauseSound", "PauseSound"), ("resumeSound", "ResumeSound") })
        {
            var holder = Make(name, Vector3.zero);
            holder.AddComponent<AudioSource>();
            Set(assigner, field, holder);
        }
        GameObject.Find("BeeSound").AddComponent<LengthSave>();

        var pickups = new[] { ("footstep", "Footstep", 1f), ("jump", "Jump", 1f), ("press E to shout", "Shout", 20f), ("pickup", "Pickup", 1f),
            ("bee", "Bee", 2f), ("3", "Three", 1f), ("2", "Two", 1f), ("1", "One", 1f), ("drip", "Drip", 1f), ("bat", "Bat", 2f),
            ("stone hello", "Stone", 20f), ("pause", "Pause", 1f), ("resume", "Resume", 1f) };
        for (int i = 0; i < pickups.Length; i++)
        {
            var (sound, label, duration) = pickups[i];
            // The icons form a row 2 units apart along x, with the first at x = -12 and the
            // thirteenth at x = 12.
            var icon = Sprited(label + "Icon", new Vector3(2 * i - 12, 1, 5), "SoundPickup");
            icon.AddComponent<Collider>();
            var pickup = icon.AddComponent<Pickup>();
            Set(pickup, "sound", sound);
            Set(pickup, "icon", new Sprite { name = label + " icon" });
            Set(pickup, "duration", duration);
        }

        for (int i = 1; i <= 3; i++)
        {
            var bee = Sprited("Bee" + i, new Vector3(4 * i, 2, 12));
            bee.AddComponent<Rigidbody>().useGravity = false;
            bee.AddComponent<AudioSource>();
            bee.AddComponent<Bee>();
        }

        // Prefabs is inactive, so the bat and drop templates under it are never found, simulated
        // or started. The copies that Instantiate makes have no parent, so they do run.
        var prefabs = Make("Prefabs", Vector3.zero, null, false);
        var bat = Sprited("Bat", Vector3.zero, parent: prefabs);
        bat.AddComponent<Rigidbody>().useGravity = false;
        bat.AddComponent<AudioSource>();
        // Points at the template's own Sprite child; Instantiate repoints it to the copy's child.
        Set(bat.AddComponent<Bat>(), "sprite", bat.transform.GetChild(0).gameObject);
        var drop = Sprited("Drop", Vector3.zero, parent: prefabs);
        drop.AddComponent<Rigidbody>();
        drop.AddComponent<AudioSource>();
        Set(drop.AddComponent<Drop>(), "sprite", drop.transform.GetChild(0).gameObject);

        Set(Make("DropSpawner", new Vector3(3, 4, 8)).AddComponent<DropSpawn>(), "drop", drop);
        var batSpawner = Make("BatSpawner", new Vector3(0, 2, 20));
        Set(batSpawner.AddComponent<BatSpawn>(), "bat", bat);
        var batTrigger = Make("BatTrigger", new Vector3(0, 1, 15), null, true, "BatTrigger");
        batTrigger.AddComponent<Collider>();
        Set(batTrigger.AddComponent<BatTrigger>(), "batSpawner", batSpawner);

        var stone = Sprited("Stone", new Vector3(-5, 1, 10), "StoneTrigger");
        stone.AddComponent<Collider>();
        stone.AddComponent<AudioSource>();
        Set(stone.AddComponent<StoneTrigger>(), "sprite", stone.transform.GetChild(0).gameObject);
        Make("Cave", new Vector3(-20, 1, 20), null, true, "Cave").AddComponent<Collider>();

        var options = Make("Options", Vector3.zero);
        var menu = Make("Menu", Vector3.zero, options, false);
        var soundText = Make("SoundText", Vector3.zero, menu).AddComponent<TextMeshProUGUI>();
        soundText.text = "Sound: Medium";
        var optionsMenu = options.AddComponent<OptionsMenu>();
        optionsMenu.masterMixer = mixer;
        Set(optionsMenu, "Menu", menu);
        Set(optionsMenu, "soundText", soundText);
    }

    static GameObject Make(string name, Vector3 position, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.position = position;
        o.transform.SetParent(parent?.transform);
        o.SetActive(active);
        return o;
    }

    /// <summary>An object whose child 0 shows its blank placeholder sprite.</summary>
    static GameObject Sprited(string name, Vector3 position, string tag = "Untagged", GameObject parent = null)
    {
        var o = Make(name, position, parent, true, tag);
        Make("Sprite", position, o).AddComponent<SpriteRenderer>();
        return o;
    }

    /// <summary>
    /// Reaches only non-public instance fields declared on the script's own type. For a public or
    /// missing name, GetField gives null and the call throws.
    /// </summary>
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
}
