// The one test helper: a clean engine and progress for each test, objects, frames and messages.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
    /// <summary>
    /// The engine, progress and pause state are static and shared, which is why the assembly turns
    /// off parallel runs; each test starts from this cleared state.
    /// </summary>
    protected EngineTest()
    {
        Engine.Reset();
        GlobalState.ResetProgress();
        DoDialogue.ResetProgress();
        PauseMenu.ExitPauseMenu();
    }

    protected static T Make<T>(string tag = "Untagged") where T : Component, new()
    {
        // Each object is named after its component type and carries its Transform, that component
        // and the components that type requires.
        return new GameObject(typeof(T).Name) { tag = tag }.AddComponent<T>();
    }

    protected static Lantern LanternWith(params Realm[] unlocked)
    {
        var lantern = Make<Lantern>();
        foreach (Realm realm in unlocked)
            lantern.EnableRealm(realm);
        return lantern;
    }

    // Frames of 1/60 s.
    protected static void Run(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame();
    }

    protected static void Press(string button)
    {
        Input.Press(button);
        Run();
    }

    protected static Collider2D Collider(Component c) => c.GetComponent<Collider2D>() ?? c.gameObject.AddComponent<Collider2D>();

    protected static SpriteRenderer Sprite(Component c) => c.GetComponent<SpriteRenderer>() ?? c.gameObject.AddComponent<SpriteRenderer>();

    /// <summary>
    /// The other side of the message is its Collider2D, added if missing, since trigger messages
    /// pass a collider.
    /// </summary>
    protected static void Send(Component target, string message, Component other) => target.gameObject.SendMessage(message, Collider(other));

    // A fireball flies into the target.
    protected static void Hit(Component target)
    {
        var fireball = Make<Fireball>("Fireball");
        fireball.Sprite = fireball.transform;
        fireball.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(Collider(target)));
    }

    protected static FadeToBlack Fade()
    {
        var fade = Make<FadeToBlack>();
        fade.gameObject.AddComponent<Image>();
        return fade;
    }

    protected static UnityEvent Event(UnityAction action)
    {
        var e = new UnityEvent();
        e.AddListener(action);
        return e;
    }
}
