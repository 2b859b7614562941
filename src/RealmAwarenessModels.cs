using System.Collections.Generic;
using UnityEngine.UI;

public interface IHittable
{
    void GetHit();
}

/// <summary>
/// Unity serializes enums as integers, so reordering these values changes what scenes have stored.
/// </summary>
public enum Realm
{
    Basic,
    Spirit,
    Fire,
    Magic,
    Nature,
}

// Same as KeyValuePair but since its struct it is serializable.
[System.Serializable]
public struct ActivatorOutput
{
    public Activator Activator;
    public bool Output;
}

// KeyValuePair< but works in unity
[System.Serializable]
public struct RealmButton
{
    public Realm Realm;
    public Image Button;
}
