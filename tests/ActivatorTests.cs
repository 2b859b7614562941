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
        // Each event appends one letter, so the final string records the order of every call
        // across start-up, Activate and Toggle.
        string events = "";
        activator.InvokeOnActivation = Event(() => events += "A");
        activator.InvokeOnActivationExceptFirst = Event(() => events += "a");
        activator.InvokeOnDeactivation = Event(() => events += "D");
        activator.InvokeOnDeactivationExceptFirst = Event(() => events += "d");
        // The first frame is expected to apply the off state: a is in DisableOnDeactivation and c
        // follows SetToState, so both are off.
        Run();
        Assert.False(a.activeSelf || c.activeSelf);
        activator.Activate();
        // c is in both DisableOnActivation and SetToState yet ends on, so SetToState is expected
        // to win over the activation list; b, in SetToInverseState, goes off.
        Assert.Equal((true, false, true), (a.activeSelf, b.activeSelf, c.activeSelf));
        activator.Toggle();
        // Reading "DaAdD": D is the start-up deactivation with no d, because the except-first
        // events skip that first change. Activation then gives a before A, and Toggle gives d
        // before D, so each except-first event runs ahead of its plain one.
        Assert.Equal(("DaAdD", false), (events, activator.On));
    }

    [Fact]
    public void ActivatorRulesRepeatForcePermanentlyOffDisableAndDestroy()
    {
        var activator = Make<Activator>();
        int on = 0;
        activator.InvokeOnActivation = Event(() => on++);
        // A second Activate while already on raises nothing; only the forced Activate(true)
        // repeats the event.
        activator.Activate();
        activator.Activate();
        Assert.Equal(1, on);
        activator.Activate(true);
        Assert.Equal(2, on);
        // Once PermanentlyTurnOff is set, neither a forced Deactivate nor Toggle turns it off.
        activator.PermanentlyTurnOff = true;
        activator.Deactivate(true);
        activator.Toggle();
        Assert.True(activator.On);

        var trap = Make<Activator>();
        // The trap still fires its event and is disabled at once, but its object only compares
        // equal to null after the next frame has destroyed it.
        trap.DisableWhenTriggered = trap.DestroyGameObjectWhenTriggered = true;
        trap.InvokeOnActivation = Event(() => on++);
        trap.Activate();
        Assert.Equal(3, on);
        Assert.False(trap.enabled);
        Run();
        Assert.True(trap == null);
    }

    [Fact]
    public void SolvedAndGateKeepsItsDoorOpenWhenASwitchIsUsedAgain()
    {
        Make<Lantern>();
        // Both switches start tagged Interactable, so the later tag check shows what
        // DisableInputsOnActivation does to them.
        var switches = new[] { Make<Switch>("Interactable"), Make<Switch>("Interactable") };
        var and = Make<And>();
        var door = new GameObject("door");
        and.Inputs = switches;
        and.DisableInputsOnActivation = true;
        and.SetToInverseState = new[] { door };
        var player = Make<Collider2D>("Player");
        foreach (var s in switches)
            Send(s, "OnTriggerEnter2D", player);
        Press("Use");
        // Activation is expected to turn the door object off through SetToInverseState and retag
        // the inputs Untagged.
        Assert.Equal((true, false, "Untagged"), (and.On, door.activeSelf, switches[0].tag));
        // A second Use must leave the switches on and the door object inactive, that is, open.
        Press("Use");
        Assert.Equal((true, true, false), (and.On, switches[0].On, door.activeSelf));
    }

    [Fact]
    public void OnTriggerFollowsTargetTagsAndIgnoresEnterAndExitWhileDisabled()
    {
        var trigger = Make<OnTrigger>();
        var player = Make<Collider2D>("Player");
        Send(trigger, "OnTriggerEnter2D", Make<Collider2D>("Enemy"));
        Assert.False(trigger.On);
        Send(trigger, "OnTriggerEnter2D", player);
        Assert.True(trigger.On);
        Send(trigger, "OnTriggerExit2D", player);
        Assert.False(trigger.On);
        // While disabled, enter and exit are ignored, yet a direct Activate still turns it on and
        // the exit then leaves it on.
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
        // Deactivating the object turns it off at once, without a frame.
        activator.gameObject.SetActive(false);
        Assert.False(activator.On);
    }

    [Fact]
    public void OnHitTurnsOnWhenAFireballHitsIt()
    {
        var target = Make<OnHit>();
        Hit(target);
        Assert.True(target.On);
    }

    [Fact]
    public void HighlightIsLitWhileThePlayerIsInsideButNotInFireOrOncePermanentlyOff()
    {
        // The lantern has the Fire realm unlocked so the test can switch into it.
        var lantern = LanternWith(Realm.Fire);
        var highlight = Make<HighlightingTrigger>();
        highlight.activator = Make<Activator>();
        var player = Make<Collider2D>("Player");
        Run();
        lantern.SetRealm(Realm.Fire);
        Send(highlight, "OnTriggerEnter2D", player);
        // Entering while the lantern is in Fire leaves it unlit; back in Basic, a stay message
        // alone is enough to light it.
        Assert.False(highlight.On);
        lantern.SetRealm(Realm.Basic);
        Send(highlight, "OnTriggerStay2D", player);
        Assert.True(highlight.On);
        Send(highlight, "OnTriggerExit2D", player);
        Assert.False(highlight.On);
        // Setting PermanentlyTurnOff on the linked activator keeps the highlight off even with the
        // player inside.
        highlight.activator.PermanentlyTurnOff = true;
        Send(highlight, "OnTriggerStay2D", player);
        Assert.False(highlight.On);
    }

    [Fact]
    public void ButtonIsHeldForItsTimeOutOfGameTimeAndNotPressedInFire()
    {
        var lantern = LanternWith(Realm.Fire);
        var button = Make<Button>();
        Send(button, "OnTriggerEnter2D", Make<Collider2D>("Player"));
        Press("Use");
        Assert.True(button.On);
        // At 1/60 s a frame, 30 frames are half a second. The 60 frames at timeScale 0 must not
        // end the hold, while the next 30 at scale 1 do.
        Run(30);
        Press("Use");
        Time.timeScale = 0;
        Run(60);
        Assert.True(button.On);
        Time.timeScale = 1;
        Run(30);
        Assert.False(button.On);
        lantern.SetRealm(Realm.Fire);
        Press("Use");
        Assert.False(button.On);
    }

    [Fact]
    public void SwitchTogglesOnUseWhileThePlayerIsInsideButNotInFire()
    {
        var lantern = LanternWith(Realm.Fire);
        var lever = Make<Switch>();
        var player = Make<Collider2D>("Player");
        Run();
        Send(lever, "OnTriggerEnter2D", player);
        Press("Use");
        Assert.True(lever.On);
        Press("Use");
        Assert.False(lever.On);
        // In Fire the Use press is ignored and the lever stays off.
        lantern.SetRealm(Realm.Fire);
        Press("Use");
        Assert.False(lever.On);
    }

    [Fact]
    public void InteractableTurnsBlueWhileThePlayerIsInside()
    {
        var item = Make<Interactable>();
        var sprite = Sprite(item);
        var player = Make<Collider2D>("Player");
        Send(item, "OnTriggerEnter2D", player);
        Assert.Equal(Color.blue, sprite.color);
        Send(item, "OnTriggerExit2D", player);
        Assert.Equal(Color.white, sprite.color);
    }

    [Fact]
    public void AndIsOnWhileEveryInputIsOnAndANullInputCountsAsOff()
    {
        var a = Make<Activator>();
        var b = Make<Activator>();
        var and = Make<And>();
        and.Inputs = new[] { a, b };
        a.Activate();
        Run();
        // With only a on the gate stays off; b's activation turns it on after a frame.
        Assert.False(and.On);
        b.Activate();
        Run();
        Assert.True(and.On);
        // Replacing an input with null counts as off rather than as a skipped entry.
        and.Inputs = new[] { a, null };
        Run();
        Assert.False(and.On);
    }

    [Fact]
    public void OrIsOnWhileAnyInputIsOn()
    {
        var a = Make<Activator>();
        var or = Make<Or>();
        // A null entry does not stop a single on input from turning the gate on.
        or.Inputs = new[] { null, a };
        a.Activate();
        Run();
        Assert.True(or.On);
        a.Deactivate();
        Run();
        Assert.False(or.On);
    }

    [Fact]
    public void NotIsOnWhileItsInputIsOffAndOffWithoutAnInput()
    {
        var not = Make<Not>();
        Run();
        // With no input Not reads off rather than inverting a missing value.
        Assert.False(not.On);
        not.Input = Make<Activator>();
        Run();
        Assert.True(not.On);
        not.Input.Activate();
        Run();
        Assert.False(not.On);
    }

    [Fact]
    public void ExactIsOnWhileEveryInputMatchesAndAMissingActivatorIsAMismatch()
    {
        var a = Make<Activator>();
        var b = Make<Activator>();
        var exact = Make<Exact>();
        exact.Inputs = new[] { new ActivatorOutput { Activator = a, Output = true }, new ActivatorOutput { Activator = b, Output = false } };
        Run();
        Assert.False(exact.On);
        a.Activate();
        Run();
        Assert.True(exact.On);
        // Clearing the second entry's activator is a mismatch even though that entry expects
        // Output false.
        exact.Inputs[1].Activator = null;
        Run();
        Assert.False(exact.On);
    }

    [Fact]
    public void OrderedActivationNeedsTheOrderResetsOnAWrongStepAndActivatesOnce()
    {
        var inputs = new[] { Make<Activator>(), Make<Activator>(), Make<Activator>() };
        var ordered = Make<OrderedActivation>();
        ordered.Inputs = inputs;
        inputs[0].Activate();
        // Activating inputs 0 and 2 in one frame skips 1, which is expected to reset every input
        // back off.
        inputs[2].Activate();
        Run();
        Assert.All(inputs, i => Assert.False(i.On));
        // One input per frame, in order, turns the gate on.
        foreach (var input in inputs)
        {
            input.Activate();
            Run();
        }
        Assert.True(ordered.On);
        // Turning an input off turns the gate off, and activating all three within a single frame
        // afterwards leaves it off.
        inputs[0].Deactivate();
        Run();
        Assert.False(ordered.On);
        foreach (var input in inputs)
            input.Activate();
        Run();
        Assert.False(ordered.On);
    }
}
