/*
 * Tests the realm system: a Lantern holds which realms are unlocked and which is current, and
 * components react when it changes by fading sprites, toggling colliders, objects, lights and
 * layers, crossfading music layers, or switching box physics. Each test makes a lantern, often
 * through LanternWith with some realms unlocked, runs a frame so the components start, then
 * switches realm and runs enough frames for the fades to finish. Progress recorded in GlobalState
 * also affects which realms a new lantern starts with.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RealmTests : EngineTest
{
    [Fact]
    public void LanternUnlocksSelectsAndTellsEveryActorAndSavedProgressUnlocksSpiritAndFire()
    {
        var lantern = Make<Lantern>();
        var wall = Make<RealmEnabler>();
        wall.EnabledIn = new[] { Realm.Basic };
        wall.DisableObject = true;
        var bridge = Make<RealmEnabler>();
        bridge.EnabledIn = new[] { Realm.Spirit };
        bridge.DisableObject = true;
        // The bridge starts inactive yet is reactivated on the switch to Spirit, so
        // disabled-object enablers still hear realm changes.
        bridge.gameObject.SetActive(false);
        Run();
        lantern.EnableRealm("Spirit");
        lantern.SetRealm("Spirit");
        Assert.Equal((Realm.Spirit, false, true), (lantern.CurrentRealm, wall.gameObject.activeSelf, bridge.gameObject.activeSelf));
        // Selecting the current realm again toggles back to Basic and reactivates the wall.
        lantern.SetRealm(Realm.Spirit);
        Assert.Equal((Realm.Basic, true), (lantern.CurrentRealm, wall.gameObject.activeSelf));
        // Selecting a locked realm throws, and lowercase "fire" is rejected as a name, so string
        // names must match exactly.
        Assert.Throws<InvalidOperationException>(() => lantern.SetRealm(Realm.Fire));
        Assert.Throws<ArgumentOutOfRangeException>(() => lantern.EnableRealm("fire"));
        // After the fire level is recorded as complete, a fresh lantern starts with Spirit and
        // Fire unlocked.
        GlobalState.CompleteFireLevel();
        var saved = Make<Lantern>();
        Run();
        Assert.True(saved.SpiritEnabled && saved.FireEnabled);
    }

    [Fact]
    public void LanternControlSelectsUnlockedRealmsByKeyAndShowsItsButtons()
    {
        // Images 0 and 1 are the first set (default and Spirit button), 2 and 3 the second;
        // Shown() prints them as a string such as "1000".
        var images = new[] { Make<Image>(), Make<Image>(), Make<Image>(), Make<Image>() };
        foreach (var image in images)
            image.gameObject.SetActive(false);
        string Shown() => string.Concat(images.Select(image => image.gameObject.activeSelf ? 1 : 0));
        var lantern = Make<Lantern>();
        var control = Make<LanternControl>();
        control.DefaultButton = images[0];
        control.RealmButtons = new[] { new RealmButton { Realm = Realm.Spirit, Button = images[1] } };
        control.DefaultButton2 = images[2];
        control.RealmButtons2 = new[] { new RealmButton { Realm = Realm.Spirit, Button = images[3] } };
        Run();
        // Pressing a key for a locked realm leaves the lantern in Basic.
        Press("SpiritRealm");
        Assert.Equal(Realm.Basic, lantern.CurrentRealm);
        lantern.EnableRealm(Realm.Spirit);
        Assert.Equal("1000", Shown());
        Press("SpiritRealm");
        Assert.Equal("1100", Shown());
        lantern.EnableRealm(Realm.Fire);
        lantern.EnableRealm(Realm.Magic);
        // Once Fire and Magic are also unlocked, the second set replaces the first, "0011".
        Assert.Equal("0011", Shown());
        Press("FireRealm");
        Time.timeScale = 0;
        Press("SpiritRealm");
        // The Spirit press made while paused is ignored, so the realm stays Fire.
        Assert.Equal(Realm.Fire, lantern.CurrentRealm);
    }

    [Fact]
    public void RealmEnablerFadesOutsideItsRealmsInEachModeButNotDeadEnemiesDisabledOrInactiveOnes()
    {
        var lantern = LanternWith(Realm.Spirit);
        RealmEnabler Enabler(string tag = "Untagged")
        {
            var enabler = Make<RealmEnabler>(tag);
            enabler.EnabledIn = new[] { Realm.Basic };
            Sprite(enabler);
            return enabler;
        }
        var wall = Enabler();
        var collider = Collider(wall);
        var door = Enabler();
        door.DisableObject = true;
        var lamp = Enabler();
        lamp.Light = true;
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
        // The collider goes off at once, and the inactive enabler's sprite drops straight to alpha
        // 0 without fading.
        Assert.Equal((false, 0f), (collider.enabled, Sprite(asleep).color.a));
        Run(19);
        // After 19 frames: the wall is invisible, the door is deactivated, the light is at 0, and
        // the ghost is only dimmed to 0.3 and moved to layer 8.
        Assert.Equal((0f, false, 0f, 0.3f, 8), (Sprite(wall).color.a, door.gameObject.activeSelf, light.intensity, Sprite(ghost).color.a, ghost.gameObject.layer));
        // The dead enemy's and the Enabled = false enabler's sprites stay at alpha 1.
        Assert.Equal((1f, 1f), (Sprite(dead).color.a, Sprite(ignored).color.a));
        lantern.SetRealm(Realm.Basic);
        Run(19);
        // Back in Basic everything returns, the light intensity to 1.44 and the ghost to layer 0.
        Assert.Equal((1f, true, 1.44f, 0), (Sprite(wall).color.a, door.gameObject.activeSelf, light.intensity, ghost.gameObject.layer));
    }

    [Fact]
    public void RealmDisablerHidesAndDimsInItsRealms()
    {
        var lantern = LanternWith(Realm.Spirit);
        var wall = Make<RealmDisabler>();
        var ghost = Make<RealmDisabler>();
        wall.DisabledIn = ghost.DisabledIn = new[] { Realm.Spirit };
        ghost.OnlyMakeTranparent = true;
        var collider = Collider(wall);
        Sprite(ghost);
        Sprite(wall);
        Run();
        lantern.SetRealm(Realm.Spirit);
        Run(30);
        // Matches the enabler's behaviour in the opposite sense, but the ghost's transparent alpha
        // here is 0.2 rather than 0.3.
        Assert.Equal((false, 0f, 0.2f, 8), (collider.enabled, Sprite(wall).color.a, Sprite(ghost).color.a, ghost.gameObject.layer));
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
        // Halfway through, the red channel sits between white and blue; by 30 frames the colour is
        // exactly blue.
        Assert.InRange(light.color.r, 0.1f, 0.9f);
        Run(15);
        Assert.Equal(Color.blue, light.color);
        setter.gameObject.SetActive(false);
        lantern.SetRealm(Realm.Basic);
        // While inactive, a realm change sets the colour at once with no frames run.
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
        lantern.SetRealm(Realm.Spirit);
        Run(31);
        // Switching to Spirit over 31 frames raises its layer to 1 and lowers Basic to 0.3 instead
        // of silencing it.
        Assert.Equal((0.3f, 1f), (basic.Audio.volume, spirit.Audio.volume));

        SceneManager.AddToBuild("Village", () => Make<Music>().Sources = new RealmAudioSource[0]);
        SceneManager.LoadScene(0);
        Run(2);
        // After loading a scene that makes its own Music, only the first instance remains, even
        // when inactive objects are included.
        Assert.Same(music, Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Music), true)));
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
        lantern.SetRealm(Realm.Spirit);
        // Dynamic only in MovableIn realms; in Fire it becomes kinematic, its velocity is zeroed
        // and the collider turns off.
        Assert.Equal(RigidbodyType2D.Dynamic, body.bodyType);
        body.velocity = new Vector2(1, 0);
        lantern.SetRealm(Realm.Fire);
        Assert.Equal((RigidbodyType2D.Kinematic, Vector2.zero, false), (body.bodyType, body.velocity, collider.enabled));
        box.transform.position = Vector3.zero;
        Hit(box);
        // A hit returns the box to the (2,0,0) it held when it started.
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
        // A hit on a "Sheep" hides its own sprite and the child's, turns off the collider and
        // plays the sound.
        Assert.False(Sprite(sheep).enabled || wool.enabled || Collider(sheep).enabled);
        Assert.True(sheep.Audio.isPlaying);
        lantern.SetRealm(Realm.Spirit);
        // The later realm change leaves the collider off, even though ColliderDisabledIn is empty.
        Assert.False(Collider(sheep).enabled);
    }

    [Fact]
    public void DestroyableDoorBreaksAndItsRealmEnablerStopsReacting()
    {
        var lantern = LanternWith(Realm.Spirit);
        var door = Make<DestroyableDoor>();
        door.Audio = door.gameObject.AddComponent<AudioSource>();
        var enabler = door.gameObject.AddComponent<RealmEnabler>();
        enabler.EnabledIn = new[] { Realm.Basic, Realm.Spirit };
        Sprite(door);
        Collider(door);
        Run();
        Hit(door);
        // Breaking the door also turns its RealmEnabler off, so Spirit, though listed in
        // EnabledIn, leaves the collider off.
        Assert.False(Sprite(door).enabled || Collider(door).enabled || enabler.Enabled);
        Assert.True(door.Audio.isPlaying);
        lantern.SetRealm(Realm.Spirit);
        Assert.False(Collider(door).enabled);
    }
}
