// The one test helper: a clean engine and clean progress for each test, objects made from the
// game's components, frames run, and trigger messages sent as Unity's physics would.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
    protected EngineTest()
    {
        Engine.Reset();
        GlobalState.ResetProgress();
        DoDialogue.ResetProgress();
        PauseMenu.ExitPauseMenu();
    }

    protected static T Make<T>(string tag = "Untagged") where T : Component, new()
    {
        return new GameObject(typeof(T).Name) { tag = tag }.AddComponent<T>();
    }

    protected static void Run(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame();
    }

    protected static void RunSeconds(float seconds) => Run((int)Math.Ceiling(seconds * 60));

    protected static void Press(string button)
    {
        Input.Press(button);
        Run();
    }

    protected static void Send(Component target, string message, Component other)
    {
        target.gameObject.SendMessage(message, other.GetComponent<Collider2D>() ?? other.gameObject.AddComponent<Collider2D>());
    }
}
