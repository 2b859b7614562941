/*
 * Checks the game's flow pieces beyond the gates: ink dialogue, level entrances opened by
 * progress, the main and pause menus, scene loading with its fade, UI selection and key prompts,
 * sprite mirroring, delayed sounds and visibility callbacks. Tests build objects with the
 * EngineTest helpers and set private serialized fields through SetField. Run advances time in 1/60
 * s frames. A scene change runs the builder registered with SceneManager.AddToBuild, whose
 * callback fills the new scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FlowTests : EngineTest
{
    // The box, then the portraits.
    static (DoDialogue, Text, GameObject[]) Dialogue(string knot, bool onStart, string json = null)
    {
        var dialogue = Make<DoDialogue>();
        // Without json the story is read from Dialogue.json in the test output folder.
        dialogue.inkJSONAsset = new TextAsset(json ?? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dialogue.json")));
        dialogue.SetField("knot", knot);
        dialogue.SetField(onStart ? "onStart" : "onTriggerEnter", true);
        var text = Make<Text>();
        dialogue.SetField("textBox", text);
        // Each object's name is also the private field it is assigned to, and all start inactive,
        // so the tests see only what the dialogue turns on.
        var shown = new[] { "dialogBox", "mageSprite", "villagerSprite", "lordOfUndeadSprite", "dragonSprite" }.Select(field => new GameObject(field)).ToArray();
        foreach (var g in shown)
        {
            g.SetActive(false);
            dialogue.SetField(g.name, g);
        }
        return (dialogue, text, shown);
    }

    /// <summary>
    /// One digit per object in Dialogue order, so "10100" means the box and the villager portrait
    /// are shown.
    /// </summary>
    static string Shown(GameObject[] objects) => string.Concat(objects.Select(g => g.activeSelf ? 1 : 0));

    [Fact]
    public void DialoguePlaysAKnotLineByLineWithItsSpeakersThenRunsItsCallback()
    {
        var (dialogue, text, shown) = Dialogue("village_start", true);
        int ended = 0;
        dialogue.CallAfterDialogueEnd = Event(() => ended++);
        Run();
        Assert.Equal("Traveller, wake up! The lights of the village have gone out.", text.text);
        Assert.Equal("10100", Shown(shown));
        // An open dialogue is expected to stop game time; it returns to 1 once the knot ends.
        Assert.Equal(0, Time.timeScale);
        Press("Submit");
        Assert.StartsWith("This lantern", text.text);
        Assert.Equal("11000", Shown(shown));
        Press("Submit");
        // After the last line the box and every portrait are hidden, and the callback has run
        // once.
        Press("Submit");
        Assert.Equal("00000", Shown(shown));
        Assert.Equal((1f, 1), (Time.timeScale, ended));
    }

    [Fact]
    public void DialogueRulesProgressPauseReplayAndUnknownSpeakers()
    {
        GlobalState.CompleteSpiritLevel();
        // With the spirit level done, village_start is expected to stay hidden while
        // village_after_spirit opens.
        var (_, _, early) = Dialogue("village_start", true);
        var (_, text, after) = Dialogue("village_after_spirit", true);
        Run();
        Assert.Equal((false, true), (early[0].activeSelf, after[0].activeSelf));
        PauseMenu.isMenuShown = true;
        Press("Submit");
        Assert.StartsWith("You walked among my dead", text.text);
        // A knot already played does not open again until DoDialogue.ResetProgress.
        var (_, _, replay) = Dialogue("village_after_spirit", true);
        Run();
        Assert.False(replay[0].activeSelf);
        DoDialogue.ResetProgress();
        var (again, _, entered) = Dialogue("village_after_spirit", false);
        Run();
        // A dialogue started by a trigger ignores a collider that is not tagged Player.
        Send(again, "OnTriggerEnter2D", Make<Collider2D>());
        Assert.False(entered[0].activeSelf);
        Send(again, "OnTriggerEnter2D", Make<Collider2D>("Player"));
        Assert.True(entered[0].activeSelf);

        DoDialogue.ResetProgress();
        // Console.Error is redirected to catch the report of a line without a speaker tag, and is
        // put back before the assertion so that a failure cannot leave it redirected.
        var stderr = Console.Error;
        var errors = new StringWriter();
        Console.SetError(errors);
        Dialogue("lost", true, "{\"inkVersion\":21,\"root\":[\"done\",{\"lost\":[\"^Who speaks?\",\"\\n\",\"end\",{\"#f\":1}]}]}");
        Run();
        Console.SetError(stderr);
        Assert.Contains("'Who speaks?' has no tag", errors.ToString());
    }

    [Fact]
    public void ProgressOpensTheSpiritAndFireEntrances()
    {
        // Each call builds fresh managers, one per level, and yields four flags: Spirit collider,
        // Spirit door, Fire collider, Fire door.
        bool[] Entrances() => new[] { LevelManager.Level.Spirit, LevelManager.Level.Fire }.SelectMany(level =>
        {
            var manager = Make<LevelManager>();
            manager.level = level;
            manager.door = new GameObject("door");
            var collider = Collider(manager);
            Run();
            return new[] { collider.enabled, manager.door.activeSelf };
        }).ToArray();
        // Before any progress only the Spirit collider is on and the Fire door is active.
        // Completing Spirit swaps both pairs, and completing Fire then turns the Fire collider off
        // and its door back on.
        Assert.Equal(new[] { true, false, false, true }, Entrances());
        GlobalState.CompleteSpiritLevel();
        Assert.Equal(new[] { false, true, true, false }, Entrances());
        GlobalState.CompleteFireLevel();
        Assert.Equal(new[] { false, true, false, true }, Entrances());
    }

    [Fact]
    public void MenuPlaysFromANewGameSwapsCreditsAndQuits()
    {
        Fade();
        var box = Dialogue("village_start", true).Item3;
        var events = Make<EventSystem>();
        var menu = Make<MenuButtons>();
        GameObject play = new GameObject("play"), back = new GameObject("back");
        menu.MenuButtonsList = new[] { play };
        menu.CreditsButtonsList = new[] { menu.BackFromCredits = back };
        events.firstSelectedGameObject = play;
        // Loading Village rebuilds the dialogue, so box is replaced with the new scene's objects.
        SceneManager.AddToBuild("Village", () => box = Dialogue("village_start", true).Item3);
        Run();
        menu.ShowCredits();
        // Showing credits hides the menu buttons and moves the EventSystem selection to the back
        // button; hiding the credits reverses both.
        Assert.Equal((false, true, back), (play.activeSelf, back.activeSelf, events.currentSelectedGameObject));
        menu.HideCredits();
        Assert.Equal((true, false, play), (play.activeSelf, back.activeSelf, events.currentSelectedGameObject));
        GlobalState.CompleteFireLevel();
        menu.Play(0);
        // Play is expected to start a new game, clearing fire-level progress, and to set time back
        // to 1.
        Assert.Equal((false, 1f), (GlobalState.IsFireLevelCompleted, Time.timeScale));
        // 120 frames, two seconds, give the fade and the load time to finish.
        Run(120);
        Assert.Equal(("Village", true), (SceneManager.GetActiveScene().name, box[0].activeSelf));
        menu.Quit();
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void PauseMenuPausesResumesAndReturnsFromSettings()
    {
        var pause = Make<PauseMenu>();
        GameObject menu = new GameObject("menu"), settings = new GameObject("settings");
        pause.SetField("pauseMenu", menu);
        pause.SetField("settings", settings);
        Fade();
        SceneManager.AddToBuild("Village", () => Make<PauseMenu>().SetField("pauseMenu", new GameObject("menu")));
        Press("Pause");
        Assert.Equal((true, true, 0f), (menu.activeSelf, PauseMenu.isMenuShown, Time.timeScale));
        // With the menu hidden, as on the settings screen, Pause brings the menu back and turns
        // settings off instead of resuming.
        menu.SetActive(false);
        Press("Pause");
        Assert.Equal((true, false), (menu.activeSelf, settings.activeSelf));
        // A Pause with the menu showing resumes and sets time back to 1.
        Press("Pause");
        Assert.Equal((false, false, 1f), (menu.activeSelf, PauseMenu.isMenuShown, Time.timeScale));
        Press("Pause");
        Make<SceneLoader>().Load(0);
        Run(120);
        Press("Pause");
        Assert.Equal((true, 0f), (PauseMenu.isMenuShown, Time.timeScale));
    }

    [Fact]
    public void SettingsSlidersSetTheMixersVolumes()
    {
        var settings = Make<SettingsMenu>();
        settings.audioMixer = new AudioMixer();
        // The slider values reach the mixer unchanged under the musicVolume and soundsVolume
        // names.
        settings.SetMusicVolume(-10);
        settings.SetSoundsVolume(-20);
        Assert.Equal((-10f, -20f), (settings.audioMixer.GetFloat("musicVolume"), settings.audioMixer.GetFloat("soundsVolume")));
    }

    [Fact]
    public void SceneLoaderFadesToScenesByNumberNextAndNameAndExits()
    {
        Fade();
        foreach (string name in new[] { "MainMenu", "Village", "Forest" })
            SceneManager.AddToBuild(name, () => { });
        Time.timeScale = 0;
        // Load sets time back to 1 at once, before any frame of the fade has run.
        Make<SceneLoader>().Load(1);
        Assert.Equal(1, Time.timeScale);
        Run(120);
        Assert.Equal("Village", SceneManager.GetActiveScene().name);
        // LoadNext goes from build index 1 to 2, and loading by name finds MainMenu at index 0.
        Make<SceneLoader>().LoadNext();
        Run(120);
        Assert.Equal("Forest", SceneManager.GetActiveScene().name);
        Make<SceneLoader>().Load("MainMenu");
        Run(120);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Make<SceneLoader>().ExitGame();
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void FadeRunsInRealTimeAndOneFadeSurvivesSceneLoads()
    {
        var fade = Fade();
        var image = fade.GetComponent<Image>();
        float atLoad = -1;
        SceneManager.AddToBuild("Village", () =>
        {
            // Records the image alpha when the scene loads, then adds a second FadeToBlack as the
            // new scene would.
            atLoad = image.color.a;
            Fade();
        });
        Run();
        Time.timeScale = 0;
        float middle = -1;
        // With time stopped the fade must run on real time: the callback sees full black, alpha 1,
        // and the fade then clears to 0 with time back at 1.
        fade.Fade(1, () => middle = image.color.a);
        Run(120);
        Assert.Equal(1, middle);
        Run(120);
        Assert.Equal((0f, 1f), (image.color.a, Time.timeScale));
        fade.FadeToLevel("Village");
        Run(120);
        Assert.Equal(("Village", 1f), (SceneManager.GetActiveScene().name, atLoad));
        Run();
        // A frame after the load only the original fade is left; the one added by the new scene is
        // gone.
        Assert.Same(fade, Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(FadeToBlack), true)));
    }

    [Fact]
    public void CancelOnTheSelectedObjectRunsItsAction()
    {
        var events = Make<EventSystem>();
        var handler = Make<CancelHandler>();
        int cancelled = 0;
        handler.ActionOnCancel = Event(() => cancelled++);
        // With nothing selected, this first Cancel calls nothing.
        Press("Cancel");
        events.SetSelectedGameObject(handler.gameObject);
        Press("Cancel");
        Assert.Equal(1, cancelled);
    }

    [Fact]
    public void ClearedSelectionIsSelectedAgain()
    {
        var events = Make<EventSystem>();
        Make<PreventDeselectionGroup>();
        var button = new GameObject("button");
        events.SetSelectedGameObject(button);
        Run();
        // Clearing the selection is undone by the next frame, which reselects the last button.
        events.SetSelectedGameObject(null);
        Run();
        Assert.Same(button, events.currentSelectedGameObject);
    }

    [Fact]
    public void KeyPromptFollowsTheController()
    {
        var keys = Make<UIKeysController>();
        // The Image is read without being added, so it must come with the controller as a required
        // component.
        keys.UI = keys.GetComponent<Image>();
        keys.Keyboard = new Sprite();
        keys.Controller = new Sprite();
        Run();
        Assert.Same(keys.Keyboard, keys.UI.sprite);
        // A joystick name switches the prompt to the controller sprite, and resetting the names
        // switches it back.
        Input.SetJoystickNames("Gamepad");
        Run();
        Assert.Same(keys.Controller, keys.UI.sprite);
        Input.SetJoystickNames("");
        Run();
        Assert.Same(keys.Keyboard, keys.UI.sprite);
    }

    [Fact]
    public void SpriteMirroringCopiesTheSourceSpriteEveryFrame()
    {
        var mirror = Make<SpriteMirroring>();
        mirror.source = Make<SpriteRenderer>();
        mirror.target = Make<SpriteRenderer>();
        Run();
        mirror.source.sprite = new Sprite();
        Run();
        Assert.Same(mirror.source.sprite, mirror.target.sprite);
    }

    [Fact]
    public void SoundPlayersPlayAtOnceOrAfterTheirDelays()
    {
        var now = Make<SoundPlayer>();
        var later = Make<SoundPlayer>();
        later.soundDelay = 0.2f;
        var half = Make<SoundPlayer>();
        var onEnable = Make<SoundPlayerOnEnable>();
        // One digit per player, in the order now, later, half, onEnable.
        string Playing() => string.Concat(new Component[] { now, later, half, onEnable }.Select(c => c.GetComponent<AudioSource>().isPlaying ? 1 : 0));
        now.PlaySound();
        later.PlaySound();
        half.PlaySoundDelayed();
        Assert.Equal("1000", Playing());
        // 21 frames are 0.35 s, past later's 0.2 s delay, so later has started while half has not.
        Run(21);
        Assert.Equal("1101", Playing());
        onEnable.gameObject.SetActive(false);
        onEnable.gameObject.SetActive(true);
        // Re-enabling is expected to restart the delayed sound: not playing 12 frames (0.2 s)
        // later, but playing 9 frames after that, by when half has started too.
        Run(12);
        Assert.Equal("1110", Playing());
        Run(9);
        Assert.Equal("1111", Playing());
    }

    [Fact]
    public void VisibleBubbleUpCallsItsSubscribersWithItself()
    {
        var visible = Make<VisibleBubbleUp>();
        VisibleBubbleUp seen = null;
        visible.objectBecameVisible = v => seen = v;
        // The subscriber receives the component itself.
        visible.gameObject.SendMessage("OnBecameVisible");
        Assert.Same(visible, seen);
    }
}
