// The host: does Unity's part for the game on the stand-in. It lists the build's scenes, each with
// the code that makes its objects from the game's components as the scene file wires them, loads
// the first, runs frames at 60 a second, presses what a player would, sends the trigger messages
// that Unity's physics would, and prints what the screen shows whenever it changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
    static int frame;

    static MenuButtons menu;
    static Lantern lantern;
    static PlayerController player;
    static Switch lever;
    static SpriteRenderer wall;
    static GameObject dialogBox, doorOpen, pauseMenu;
    static GameObject[] portraits;
    static Text dialogText;
    static SceneLoader exit;

    public static void Main()
    {
        SceneManager.AddToBuild("MainMenu", MainMenu);
        SceneManager.AddToBuild("Village", Village);
        SceneManager.LoadScene(0);
        Frames(30);

        menu.Play(1);
        Frames(240);
        for (int i = 0; i < 10 && dialogBox.activeSelf; i++)
        {
            Input.Press("Submit");
            Frames(60);
        }

        Input.Press("SpiritRealm");
        Frames(30);

        Input.SetAxis("Horizontal", 1);
        for (int i = 0; i < 600 && player.transform.position.x < lever.transform.position.x; i++)
            Frames(1);
        Input.SetAxis("Horizontal", 0);
        lever.gameObject.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
        player.gameObject.SendMessage("OnTriggerEnter2D", lever.GetComponent<Collider2D>());
        Frames(30);
        Input.Press("Use");
        Frames(30);

        Input.Press("Fire");
        Frames(120);

        for (int i = 0; i < 3; i++)
        {
            Input.Press("Pause");
            Frames(30);
        }
        // The exit button of the pause menu.
        exit.ExitGame();
        Frames(1);
        Show();
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.HasQuit; i++)
        {
            Engine.Frame();
            frame++;
            Show();
        }
    }

    static GameObject Hidden(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    static void MainMenu()
    {
        var fade = new GameObject("Fade");
        fade.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        fade.AddComponent<FadeToBlack>();

        var events = new GameObject("EventSystem").AddComponent<EventSystem>();
        menu = new GameObject("Menu").AddComponent<MenuButtons>();
        menu.MenuButtonsList = new[] { new GameObject("Play"), new GameObject("Credits"), new GameObject("Quit") };
        menu.BackFromCredits = Hidden("Back");
        menu.CreditsButtonsList = new[] { menu.BackFromCredits };
        events.firstSelectedGameObject = menu.MenuButtonsList[0];
    }

    static void Village()
    {
        lantern = new GameObject("Lantern").AddComponent<Lantern>();

        var fireballPrefab = new GameObject("Fireball") { tag = "Fireball", IsPrefab = true };
        fireballPrefab.AddComponent<Collider2D>();
        var fireball = fireballPrefab.AddComponent<Fireball>();
        fireball.Sprite = new GameObject("Sprite").transform;
        fireball.Sprite.SetParent(fireballPrefab.transform);
        fireball.Sprite.gameObject.AddComponent<SpriteRenderer>();

        var playerObject = new GameObject("Player") { tag = "Player" };
        playerObject.AddComponent<Rigidbody2D>();
        playerObject.AddComponent<Collider2D>();
        player = playerObject.AddComponent<PlayerController>();
        player.Speed = new Vector2(5, 5);
        player.animator = playerObject.AddComponent<Animator>();
        player.buttonHelp = Hidden("Use prompt").AddComponent<Image>();
        var shooter = playerObject.AddComponent<PlayerFireballShooter>();
        shooter.FireballPrefab = fireballPrefab;
        shooter.CanShootIn = new[] { Realm.Spirit, Realm.Fire };
        var footsteps = playerObject.AddComponent<Footsteps>();
        footsteps.moving = player;
        footsteps.sound = playerObject.AddComponent<AudioSource>();
        footsteps.sound.volume = 0;

        var control = new GameObject("Realm buttons").AddComponent<LanternControl>();
        RealmButton[] Buttons(string set) => new[] { Realm.Spirit, Realm.Fire }
            .Select(realm => new RealmButton { Realm = realm, Button = Hidden($"{realm} button {set}").AddComponent<Image>() }).ToArray();
        control.DefaultButton = Hidden("Default button 1").AddComponent<Image>();
        control.RealmButtons = Buttons("1");
        control.DefaultButton2 = Hidden("Default button 2").AddComponent<Image>();
        control.RealmButtons2 = Buttons("2");

        var music = new GameObject("Music").AddComponent<Music>();
        music.Sources = new[] { Realm.Basic, Realm.Spirit }
            .Select(realm => new RealmAudioSource { Realm = realm, Audio = music.gameObject.AddComponent<AudioSource>() }).ToArray();

        var dialogue = new GameObject("Dialogue").AddComponent<DoDialogue>();
        dialogue.inkJSONAsset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dialogue.json")));
        dialogue.SetField("knot", "village_start");
        dialogue.SetField("onStart", true);
        dialogBox = Hidden("Dialogue box");
        dialogText = new GameObject("Text").AddComponent<Text>();
        dialogText.transform.SetParent(dialogBox.transform);
        dialogue.SetField("dialogBox", dialogBox);
        dialogue.SetField("textBox", dialogText);
        var speakers = new[] { ("mageSprite", "Mage"), ("villagerSprite", "Villager"), ("lordOfUndeadSprite", "Lord of the Undead"), ("dragonSprite", "Dragon") };
        portraits = speakers.Select(speaker => Hidden(speaker.Item2)).ToArray();
        for (int i = 0; i < speakers.Length; i++)
            dialogue.SetField(speakers[i].Item1, portraits[i]);
        dialogue.CallAfterDialogueEnd = new UnityEvent();
        dialogue.CallAfterDialogueEnd.AddListener(() => lantern.EnableRealm("Spirit"));

        lever = new GameObject("Switch") { tag = "Interactable" }.AddComponent<Switch>();
        lever.GetComponent<Collider2D>().isTrigger = true;
        lever.transform.position = new Vector3(2, 0, 0);
        doorOpen = Hidden("Open door");
        lever.SetToState = new[] { doorOpen };

        var wallObject = new GameObject("Wall");
        wall = wallObject.AddComponent<SpriteRenderer>();
        wallObject.AddComponent<Collider2D>();
        wallObject.AddComponent<RealmEnabler>().EnabledIn = new[] { Realm.Basic };

        pauseMenu = Hidden("Pause menu");
        var pause = new GameObject("Pause").AddComponent<PauseMenu>();
        pause.SetField("pauseMenu", pauseMenu);
        pause.SetField("settings", Hidden("Settings"));
        var exitButton = new GameObject("Exit");
        exitButton.transform.SetParent(pauseMenu.transform);
        exit = exitButton.AddComponent<SceneLoader>();
    }

    // Reads what the screen shows off the game's components and prints what changed.
    static void Show()
    {
        var screen = new List<(string, string)>
        {
            ("Game", Application.HasQuit ? "quit" : "running"),
            ("Scene", SceneManager.GetActiveScene().name),
            ("Time", Time.timeScale == 0 ? "frozen" : "running"),
        };
        if (FadeToBlack.current != null)
        {
            float black = FadeToBlack.current.GetComponent<Image>().color.a;
            screen.Add(("Screen", black == 0 ? "clear" : black == 1 ? "black" : "fading"));
        }
        if (lantern != null)
        {
            var speaker = portraits.FirstOrDefault(p => p.activeSelf);
            var fireball = (Fireball)UnityEngine.Object.FindObjectsOfType(typeof(Fireball), false).FirstOrDefault();
            string wallState = wall.color.a == 1 ? "solid" : wall.color.a == 0 ? "faded out" : "fading";
            screen.AddRange(new[]
            {
                ("Dialogue", dialogBox.activeSelf ? $"{speaker?.name}: \"{dialogText.text}\"" : "closed"),
                ("Realms unlocked", string.Join(", ", Enum.GetValues<Realm>().Where(lantern.CheckRealmEnabled))),
                ("Realm", lantern.CurrentRealm.ToString()),
                ("Wall", $"{wallState}, collider {(wall.GetComponent<Collider2D>().enabled ? "on" : "off")}"),
                ("Use prompt", player.buttonHelp.gameObject.activeSelf ? "shown" : "hidden"),
                ("Switch", lever.On ? "on" : "off"),
                ("Door", doorOpen.activeSelf ? "open" : "closed"),
                ("Fireball", fireball == null ? "none" : $"flying along {fireball.ShootDirection}"),
                ("Pause menu", pauseMenu.activeSelf ? "shown" : "hidden"),
            });
        }
        foreach (var (key, value) in screen)
        {
            if (shown.TryGetValue(key, out string old) && old == value)
                continue;
            shown[key] = value;
            Console.WriteLine($"{frame / 60f,6:0.00}s  {key}: {value}");
        }
    }
}
