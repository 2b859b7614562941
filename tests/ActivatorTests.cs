using UnityEngine;
using Xunit;

public class ActivatorTests : EngineTest
{
    [Fact]
    public void ActivatorAppliesItsListsStateArraysAndEvents()
    {
        var activator = Make<Activator>();
        GameObject a = new GameObject("a"), b = new GameObject("b"), c = new GameObject("c");
        activator.EnableOnActivation = new[] { a, b };
        activator.DisableOnDeactivation = new[] { a };
        activator.DisableOnActivation = new[] { c };
        activator.SetToState = new[] { c };
        activator.SetToInverseState = new[] { b };
        int on = 0, onLater = 0, off = 0, offLater = 0;
        activator.InvokeOnActivation = Event(() => on++);
        activator.InvokeOnActivationExceptFirst = Event(() => onLater++);
        activator.InvokeOnDeactivation = Event(() => off++);
        activator.InvokeOnDeactivationExceptFirst = Event(() => offLater++);
        Run();
        Assert.Equal((0, 0, 1, 0), (on, onLater, off, offLater));
        Assert.False(a.activeSelf || c.activeSelf);
        activator.Activate();
        Assert.Equal((1, 1), (on, onLater));
        Assert.True(a.activeSelf && c.activeSelf);
        Assert.False(b.activeSelf);
        activator.Toggle();
        Assert.Equal((2, 1), (off, offLater));
        Assert.False(activator.On);
    }

    [Fact]
    public void ActivatorRulesRepeatForcePermanentlyOffDisableAndDestroy()
    {
        var activator = Make<Activator>();
        int on = 0;
        activator.InvokeOnActivation = Event(() => on++);
        Run();
        activator.Activate();
        activator.Activate();
        Assert.Equal(1, on);
        activator.Activate(true);
        Assert.Equal(2, on);
        activator.PermanentlyTurnOff = true;
        activator.Deactivate(true);
        activator.Toggle();
        Assert.True(activator.On);

        var trap = Make<Activator>();
        trap.DisableWhenTriggered = trap.DestroyGameObjectWhenTriggered = true;
        trap.InvokeOnActivation = Event(() => on++);
        Run();
        trap.Activate();
        Assert.Equal(3, on);
        Assert.False(trap.enabled);
        Assert.True(trap != null);
        Run();
        Assert.True(trap == null);
    }

    [Fact]
    public void SolvedAndGateKeepsItsDoorOpenWhenASwitchIsUsedAgain()
    {
        Make<Lantern>();
        var switches = new[] { Make<Switch>("Interactable"), Make<Switch>("Interactable") };
        var and = Make<And>();
        var door = new GameObject("door");
        and.Inputs = switches;
        and.DisableInputsOnActivation = true;
        and.SetToInverseState = new[] { door };
        Run();
        var player = Make<Collider2D>("Player");
        foreach (var s in switches)
            Send(s, "OnTriggerEnter2D", player);
        Press("Use");
        Assert.True(and.On);
        Assert.False(door.activeSelf);
        Assert.Equal("Untagged", switches[0].tag);
        Press("Use");
        Assert.True(and.On && switches[0].On);
        Assert.False(door.activeSelf);
    }

    [Fact]
    public void OnTriggerFollowsTargetTagsAndIgnoresEnterAndExitWhileDisabled()
    {
        var trigger = Make<OnTrigger>();
        var player = Make<Collider2D>("Player");
        Run();
        Send(trigger, "OnTriggerEnter2D", Make<Collider2D>("Enemy"));
        Assert.False(trigger.On);
        Send(trigger, "OnTriggerEnter2D", player);
        Assert.True(trigger.On);
        Send(trigger, "OnTriggerExit2D", player);
        Assert.False(trigger.On);
        trigger.enabled = false;
        Send(trigger, "OnTriggerEnter2D", player);
        Assert.False(trigger.On);
        trigger.Activate();
        Send(trigger, "OnTriggerExit2D", player);
        Assert.True(trigger.On);
    }

    [Fact]
    public void OnEnableAndDisableFollowsItsObject()
    {
        var activator = Make<OnEnableAndDisable>();
        Run();
        Assert.True(activator.On);
        activator.gameObject.SetActive(false);
        Assert.False(activator.On);
    }

    [Fact]
    public void OnHitTurnsOnWhenAFireballHitsIt()
    {
        var target = Make<OnHit>();
        Run();
        Hit(target);
        Assert.True(target.On);
    }

    [Fact]
    public void HighlightIsLitWhileThePlayerIsInsideButNotInFireOrOncePermanentlyOff()
    {
        var lantern = Make<Lantern>();
        lantern.FireEnabled = true;
        var highlight = Make<HighlightingTrigger>();
        highlight.activator = Make<Activator>();
        var player = Make<Collider2D>("Player");
        Run();
        Send(highlight, "OnTriggerEnter2D", player);
        Assert.True(highlight.On);
        Send(highlight, "OnTriggerExit2D", player);
        Assert.False(highlight.On);
        lantern.SetRealm(Realm.Fire);
        Send(highlight, "OnTriggerEnter2D", player);
        Assert.False(highlight.On);
        lantern.SetRealm(Realm.Basic);
        Send(highlight, "OnTriggerStay2D", player);
        Assert.True(highlight.On);
        highlight.activator.PermanentlyTurnOff = true;
        Send(highlight, "OnTriggerStay2D", player);
        Assert.False(highlight.On);
    }

    [Fact]
    public void ButtonIsHeldForItsTimeOutOfGameTimeAndNotPressedInFire()
    {
        var lantern = Make<Lantern>();
        var button = Make<Button>();
        Run();
        Press("Use");
        Assert.False(button.On);
        Send(button, "OnTriggerEnter2D", Make<Collider2D>("Player"));
        Press("Use");
        Assert.True(button.On);
        RunSeconds(0.5f);
        Press("Use");
        Time.timeScale = 0;
        RunSeconds(1);
        Assert.True(button.On);
        Time.timeScale = 1;
        RunSeconds(0.5f);
        Assert.False(button.On);
        lantern.FireEnabled = true;
        lantern.SetRealm(Realm.Fire);
        Press("Use");
        Assert.False(button.On);
    }

    [Fact]
    public void SwitchTogglesOnUseWhileThePlayerIsInsideButNotInFire()
    {
        var lantern = Make<Lantern>();
        var lever = Make<Switch>();
        var player = Make<Collider2D>("Player");
        Run();
        Send(lever, "OnTriggerEnter2D", player);
        Press("Use");
        Assert.True(lever.On);
        Press("Use");
        Assert.False(lever.On);
        lantern.FireEnabled = true;
        lantern.SetRealm(Realm.Fire);
        Press("Use");
        Assert.False(lever.On);
        lantern.SetRealm(Realm.Basic);
        Send(lever, "OnTriggerExit2D", player);
        Press("Use");
        Assert.False(lever.On);
    }

    [Fact]
    public void InteractableTurnsBlueWhileThePlayerIsInside()
    {
        var item = Make<Interactable>();
        var sprite = Sprite(item);
        var player = Make<Collider2D>("Player");
        Run();
        Send(item, "OnTriggerEnter2D", player);
        Assert.Equal(Color.blue, sprite.color);
        Send(item, "OnTriggerExit2D", player);
        Assert.Equal(Color.white, sprite.color);
    }
}
