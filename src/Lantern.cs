/*
 * Tracks which realms are unlocked and which one is active, and pushes every change to the
 * RealmActor components registered in RealmActors. Awake publishes the static Instance and then
 * has each RealmActor in the scene register itself. Start resets to Basic and unlocks realms from
 * saved GlobalState progress. EnableRealm sets an unlock flag and calls RealmEnabled on the
 * actors; SetRealm checks that flag and calls RealmChanged. The string overloads route names
 * through StringToRealm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using Light2D = UnityEngine.Experimental.Rendering.Universal.Light2D;

[ExecuteInEditMode]
public class Lantern : MonoBehaviour
{
    public bool SpiritEnabled = false;
    public bool FireEnabled = false;
    public bool MagicEnabled = false;
    public bool NatureEnabled = false;
    
    [NonSerialized]
    public List<RealmActor> RealmActors = new List<RealmActor>();
    [field: SerializeField]
    public Realm CurrentRealm { get; private set; }
    
    public static Lantern Instance { get; private set; }

    private void Awake()
    {
        // Instance has to be set before InitializeRealmActors runs, because RealmActor.Init adds
        // itself to Lantern.Instance.RealmActors.
        Instance = this;
        InitializeRealmActors();
    }

    private void InitializeRealmActors()
    {
        // Passing true also finds actors on inactive objects, so they register and get notified
        // too.
        foreach (RealmActor realmActor in FindObjectsOfType(typeof(RealmActor), true))
        {
            realmActor.Init();
        }
    }

    void Start()
    {
        // This resets the serialized CurrentRealm and notifies every actor. If CurrentRealm is
        // already Basic, the toggle in SetRealm still maps Basic to Basic.
        SetRealm(Realm.Basic);
        // Completing the Fire level also unlocks Spirit, so Spirit is enabled when either level is
        // done.
        if (GlobalState.IsSpiritLevelCompleted || GlobalState.IsFireLevelCompleted)
            EnableRealm(Realm.Spirit);
        if (GlobalState.IsFireLevelCompleted)
            EnableRealm(Realm.Fire);
    }


    public void EnableRealm(Realm realm)
    {
        // Each unlocking case sets its flag and then jumps to the Basic case. That case passes the
        // unlocked realm to RealmEnabled on each live actor. Enabling Basic itself only notifies.
        switch (realm)
        {
            case Realm.Basic:
                foreach (var realmActor in RealmActors.Where(a => a != null))
                    realmActor.RealmEnabled(realm);
                break;
            case Realm.Spirit:
                SpiritEnabled = true;
                goto case Realm.Basic;
            case Realm.Fire:
                FireEnabled = true;
                goto case Realm.Basic;
            case Realm.Magic:
                MagicEnabled = true;
                goto case Realm.Basic;
            case Realm.Nature:
                NatureEnabled = true;
                goto case Realm.Basic;
            default:
                throw new ArgumentOutOfRangeException(nameof(realm), realm, null);
        }
    }

    public void EnableRealm(string realm)
    {
        EnableRealm(StringToRealm(realm));
    }
    
    public void SetRealm(Realm realm)
    {
        // The unlock check runs first, so choosing a locked realm throws before anything changes.
        if(!CheckRealmEnabled(realm))
            throw new InvalidOperationException($"Realm {realm} not enabled.");
        // Choosing the realm that is already active switches back to Basic. For example,
        // CurrentRealm is Fire and SetRealm(Fire) is called: Basic becomes current.
        if (realm == CurrentRealm)
            realm = Realm.Basic;
        CurrentRealm = realm;
        // The null filter skips actors whose objects Unity has destroyed but which are still in
        // the list.
        foreach (RealmActor realmActor in RealmActors.Where(a => a != null))
        {
            realmActor.RealmChanged(realm);
        }
    }

    public void SetRealm(string realm)
    {
        SetRealm(StringToRealm(realm));
    }

    /// <summary>
    /// Matching is exact and case-sensitive. Any other text, for example "fire", throws.
    /// </summary>
    public static Realm StringToRealm(string realm)
    {
        return realm switch
        {
            "Basic" => Realm.Basic,
            "Spirit" => Realm.Spirit,
            "Fire" => Realm.Fire,
            "Magic" => Realm.Magic,
            "Nature" => Realm.Nature,
            _ => throw new ArgumentOutOfRangeException(nameof(realm), realm, null)
        };
    }

    /// <summary>
    /// Basic counts as enabled in every state; the other realms follow their flags.
    /// </summary>
    public bool CheckRealmEnabled(Realm realm)
    {
        return realm switch
        {
            Realm.Basic => true,
            Realm.Spirit => SpiritEnabled,
            Realm.Fire => FireEnabled,
            Realm.Magic => MagicEnabled,
            Realm.Nature => NatureEnabled,
            _ => throw new ArgumentOutOfRangeException(nameof(realm), realm, null)
        };
    }
}
