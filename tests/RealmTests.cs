using System;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RealmTests : EngineTest
{
    static Lantern LanternWith(params Realm[] unlocked)
    {
        var lantern = Make<Lantern>();
        foreach (Realm realm in unlocked)
            lantern.EnableRealm(realm);
        return lantern;
    }

    [Fact]
    public void LanternUnlocksAndSelectsRealmsAndTellsEveryActorInactiveOnesToo()
    {
        var lantern = Make<Lantern>();
        var wall = Make<RealmEnabler>();
        wall.EnabledIn = new[] { Realm.Basic };
        wall.DisableObject = true;
        var bridge = Make<RealmEnabler>();
        bridge.EnabledIn = new[] { Realm.Spirit };
        bridge.DisableObject = true;
        bridge.gameObject.SetActive(false);
        Run();
        Assert.Equal(Realm.Basic, lantern.CurrentRealm);
        lantern.EnableRealm("Spirit");
        lantern.SetRealm("Spirit");
        Assert.Equal(Realm.Spirit, lantern.CurrentRealm);
        Assert.False(wall.gameObject.activeSelf);
        Assert.True(bridge.gameObject.activeSelf);
        lantern.SetRealm(Realm.Spirit);
        Assert.Equal(Realm.Basic, lantern.CurrentRealm);
        Assert.True(wall.gameObject.activeSelf);
    }

    [Fact]
    public void LanternUnlocksFromProgressAndRejectsLockedOrMisspelledRealms()
    {
        GlobalState.CompleteSpiritLevel();
        var lantern = Make<Lantern>();
        Run();
        Assert.True(lantern.SpiritEnabled);
        Assert.False(lantern.FireEnabled);
        Assert.Throws<InvalidOperationException>(() => lantern.SetRealm(Realm.Fire));
        Assert.Throws<ArgumentOutOfRangeException>(() => lantern.EnableRealm("fire"));
        GlobalState.ResetProgress();
        GlobalState.CompleteFireLevel();
        var next = Make<Lantern>();
        Run();
        Assert.True(next.SpiritEnabled && next.FireEnabled);
    }

    [Fact]
    public void LanternControlSelectsUnlockedRealmsByKeyAndShowsItsButtons()
    {
        Image Hidden()
        {
            var image = Make<Image>();
            image.gameObject.SetActive(false);
            return image;
        }
        RealmButton[] Buttons() => new[] { new RealmButton { Realm = Realm.Spirit, Button = Hidden() }, new RealmButton { Realm = Realm.Fire, Button = Hidden() } };
        var lantern = Make<Lantern>();
        var control = Make<LanternControl>();
        control.DefaultButton = Hidden();
        control.DefaultButton2 = Hidden();
        control.RealmButtons = Buttons();
        control.RealmButtons2 = Buttons();
        Run();
        Press("SpiritRealm");
        Assert.Equal(Realm.Basic, lantern.CurrentRealm);
        lantern.EnableRealm(Realm.Spirit);
        Assert.True(control.DefaultButton.gameObject.activeSelf);
        Press("SpiritRealm");
        Assert.Equal(Realm.Spirit, lantern.CurrentRealm);
        Assert.True(control.RealmButtons[0].Button.gameObject.activeSelf);
        Time.timeScale = 0;
        Press("SpiritRealm");
        Assert.Equal(Realm.Spirit, lantern.CurrentRealm);
        Time.timeScale = 1;
        lantern.EnableRealm(Realm.Fire);
        Press("FireRealm");
        Assert.False(control.DefaultButton.gameObject.activeSelf || control.RealmButtons[0].Button.gameObject.activeSelf);
        Assert.True(control.DefaultButton2.gameObject.activeSelf);
        Assert.True(control.RealmButtons2[1].Button.gameObject.activeSelf);
        Assert.False(control.RealmButtons2[0].Button.gameObject.activeSelf);
    }

    [Fact]
    public void RealmEnablerFadesItsObjectOutsideItsRealms()
    {
        var lantern = LanternWith(Realm.Spirit);
        var wall = Make<RealmEnabler>();
        wall.EnabledIn = new[] { Realm.Basic };
        var sprite = Sprite(wall);
        var collider = Collider(wall);
        Run();
        lantern.SetRealm(Realm.Spirit);
        Assert.False(collider.enabled);
        Run(9);
        Assert.InRange(sprite.color.a, 0.1f, 0.9f);
        Run(10);
        Assert.Equal(0, sprite.color.a);
        lantern.SetRealm(Realm.Basic);
        Run(19);
        Assert.True(collider.enabled);
        Assert.Equal(1, sprite.color.a);
    }

    [Fact]
    public void RealmEnablerModesDeadEnemiesDisabledAndInactiveObjects()
    {
        var lantern = LanternWith(Realm.Spirit);
        RealmEnabler Enabler(string tag = "Untagged")
        {
            var enabler = Make<RealmEnabler>(tag);
            enabler.EnabledIn = new[] { Realm.Basic };
            Sprite(enabler);
            return enabler;
        }
        var door = Enabler();
        door.DisableObject = true;
        var lamp = Enabler();
        lamp.Light = true;
        lamp.LightOffIntensity = 0.1f;
        var light = lamp.gameObject.AddComponent<Light2D>();
        var ghost = Enabler();
        ghost.OnlyMakeTranparent = true;
        var dead = Enabler("Enemy");
        dead.enemy = Make<Enemy>();
        dead.enemy.enabled = false;
        dead.enemy.isDead = true;
        var ignored = Enabler();
        ignored.Enabled = false;
        var asleep = Enabler();
        asleep.gameObject.SetActive(false);
        Run();
        lantern.SetRealm(Realm.Spirit);
        Assert.Equal(0, Sprite(asleep).color.a);
        RunSeconds(0.5f);
        Assert.False(door.gameObject.activeSelf);
        Assert.Equal(0.1f, light.intensity);
        Assert.Equal((0.3f, 8), (Sprite(ghost).color.a, ghost.gameObject.layer));
        Assert.Equal((1f, 1f), (Sprite(dead).color.a, Sprite(ignored).color.a));
        lantern.SetRealm(Realm.Basic);
        RunSeconds(0.5f);
        Assert.True(door.gameObject.activeSelf);
        Assert.Equal(1.44f, light.intensity);
        Assert.Equal((1f, 0), (Sprite(ghost).color.a, ghost.gameObject.layer));
    }

    [Fact]
    public void RealmDisablerHidesDimsAndDarkensInItsRealms()
    {
        var lantern = LanternWith(Realm.Spirit);
        RealmDisabler Disabler()
        {
            var disabler = Make<RealmDisabler>();
            disabler.DisabledIn = new[] { Realm.Spirit };
            Sprite(disabler);
            return disabler;
        }
        var wall = Disabler();
        var collider = Collider(wall);
        var ghost = Disabler();
        ghost.OnlyMakeTranparent = true;
        var lamp = Disabler();
        lamp.Light = true;
        var light = lamp.gameObject.AddComponent<Light2D>();
        Run();
        lantern.SetRealm(Realm.Spirit);
        RunSeconds(0.5f);
        Assert.False(collider.enabled);
        Assert.Equal(0, Sprite(wall).color.a);
        Assert.Equal((0.2f, 8), (Sprite(ghost).color.a, ghost.gameObject.layer));
        Assert.Equal(0, light.intensity);
        lantern.SetRealm(Realm.Basic);
        RunSeconds(0.5f);
        Assert.True(collider.enabled);
        Assert.Equal((1f, 0), (Sprite(ghost).color.a, ghost.gameObject.layer));
        Assert.Equal(1.44f, light.intensity);
    }

    [Fact]
    public void LightColorSetterFadesToTheRealmsColourAndSetsItAtOnceWhileInactive()
    {
        var lantern = LanternWith(Realm.Spirit);
        var setter = Make<LightColorSetter>();
        setter.Basic = Color.white;
        setter.Spirit = Color.blue;
        var light = setter.gameObject.AddComponent<Light2D>();
        Run();
        lantern.SetRealm(Realm.Spirit);
        Run(15);
        Assert.InRange(light.color.r, 0.1f, 0.9f);
        Run(15);
        Assert.Equal(Color.blue, light.color);
        setter.gameObject.SetActive(false);
        lantern.SetRealm(Realm.Basic);
        Assert.Equal(Color.white, light.color);
    }

    [Fact]
    public void MusicFadesEachRealmLayerAndOneMusicSurvivesSceneLoads()
    {
        var lantern = Make<Lantern>();
        var music = Make<Music>();
        var basic = new RealmAudioSource { Realm = Realm.Basic, Audio = music.gameObject.AddComponent<AudioSource>() };
        var spirit = new RealmAudioSource { Realm = Realm.Spirit, Audio = music.gameObject.AddComponent<AudioSource>() };
        music.Sources = new[] { basic, spirit };
        Run(40);
        Assert.Equal((1f, 0f), (basic.Audio.volume, spirit.Audio.volume));
        lantern.EnableRealm(Realm.Spirit);
        Run(15);
        Assert.InRange(spirit.Audio.volume, 0.05f, 0.25f);
        Run(15);
        Assert.Equal(0.3f, spirit.Audio.volume);
        lantern.SetRealm(Realm.Spirit);
        Run(31);
        Assert.Equal((0.3f, 1f), (basic.Audio.volume, spirit.Audio.volume));

        SceneManager.AddToBuild("Village", () => Make<Music>().Sources = new RealmAudioSource[0]);
        SceneManager.LoadScene(0);
        Run(2);
        Assert.True(music == Music.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Music), true));
    }

    [Fact]
    public void MovableBoxMovesOnlyInItsRealmsAndAHitPutsItBack()
    {
        var lantern = LanternWith(Realm.Spirit, Realm.Fire);
        var box = Make<MovableBox>();
        box.MovableIn = new[] { Realm.Spirit };
        box.ColliderDisabledIn = new[] { Realm.Fire };
        box.transform.position = new Vector3(2, 0, 0);
        var body = box.gameObject.AddComponent<Rigidbody2D>();
        var collider = Collider(box);
        Run();
        Assert.Equal(RigidbodyType2D.Kinematic, body.bodyType);
        lantern.SetRealm(Realm.Spirit);
        Assert.Equal(RigidbodyType2D.Dynamic, body.bodyType);
        body.velocity = new Vector2(1, 0);
        RunSeconds(0.5f);
        Assert.True(box.transform.position.x > 2.4f);
        lantern.SetRealm(Realm.Fire);
        Assert.Equal((RigidbodyType2D.Kinematic, Vector2.zero, false), (body.bodyType, body.velocity, collider.enabled));
        Hit(box);
        Assert.Equal(new Vector3(2, 0, 0), box.transform.position);
    }

    [Fact]
    public void DestroyableBoxHidesASheepWithItsChildrenAndKeepsItsColliderOff()
    {
        var lantern = LanternWith(Realm.Spirit);
        var sheep = Make<DestroyableBox>("Sheep");
        sheep.MovableIn = sheep.ColliderDisabledIn = new Realm[0];
        sheep.gameObject.AddComponent<Rigidbody2D>();
        sheep.Audio = sheep.gameObject.AddComponent<AudioSource>();
        var wool = Make<SpriteRenderer>();
        wool.transform.SetParent(sheep.transform);
        Sprite(sheep);
        Collider(sheep);
        Run();
        Hit(sheep);
        Assert.False(Sprite(sheep).enabled || wool.enabled || Collider(sheep).enabled);
        Assert.True(sheep.Audio.isPlaying);
        lantern.SetRealm(Realm.Spirit);
        Assert.False(Collider(sheep).enabled);
    }

    [Fact]
    public void DestroyableDoorBreaksAndItsRealmEnablerStopsReacting()
    {
        var lantern = LanternWith(Realm.Spirit);
        var door = Make<DestroyableDoor>();
        door.Audio = door.gameObject.AddComponent<AudioSource>();
        var enabler = door.gameObject.AddComponent<RealmEnabler>();
        enabler.EnabledIn = new[] { Realm.Spirit };
        Sprite(door);
        Collider(door);
        Run();
        lantern.SetRealm(Realm.Spirit);
        Hit(door);
        Assert.False(Sprite(door).enabled || Collider(door).enabled || enabler.Enabled);
        Assert.True(door.Audio.isPlaying);
        lantern.SetRealm(Realm.Basic);
        lantern.SetRealm(Realm.Spirit);
        Assert.False(Collider(door).enabled);
    }
}
