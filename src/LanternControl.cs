/*
 * Shows the realm-selection HUD and turns realm key presses into Lantern.SetRealm calls. There are
 * two sets of button images, and the second set is used once Fire is unlocked. Start picks a set
 * from the unlock flags. Update sends input for each unlocked realm. When Lantern calls
 * RealmEnabled or RealmChanged, the set is re-chosen and the image for the current realm is shown.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.UI;

public class LanternControl : RealmActor
{
    public Image DefaultButton;
    public RealmButton[] RealmButtons;
    
    public Image DefaultButton2;
    public RealmButton[] RealmButtons2;

    private RealmButton[] currentButtons;
    private Image currentDefault;

    void Start()
    {
        var lantern = Lantern.Instance;
        // Without a Lantern no set is chosen, so UpdateButtonColors does nothing until
        // RealmEnabled picks one.
        if (lantern == null)
            return;
        
        if (lantern.FireEnabled)
        {
            currentButtons = RealmButtons2;
            currentDefault = DefaultButton2;
        }
        else
        {
            currentButtons = RealmButtons;
            currentDefault = DefaultButton;
        }
        
        // The default button stays hidden until Spirit is unlocked.
        if(lantern.SpiritEnabled)
            currentDefault.gameObject.SetActive(true);
    }

    void Update()
    {
        // While paused (PauseMenu and Respawn set timeScale to 0), realm keys are ignored.
        if (Time.timeScale == 0f)
            return;
        
        var lantern = Lantern.Instance;
        if (lantern == null)
            return;
        // Pressing the key of the realm that is already active goes back to Basic, because of the
        // toggle in SetRealm.
        if (lantern.SpiritEnabled && Input.GetButtonDown("SpiritRealm"))
            lantern.SetRealm(Realm.Spirit);
        if (lantern.FireEnabled && Input.GetButtonDown("FireRealm"))
            lantern.SetRealm(Realm.Fire);
        if (lantern.MagicEnabled && Input.GetButtonDown("MagicRealm"))
            lantern.SetRealm(Realm.Magic);
        if (lantern.NatureEnabled && Input.GetButtonDown("NatureRealm"))
            lantern.SetRealm(Realm.Nature);
    }

    public override void RealmChanged(Realm realm)
    {
        UpdateButtonColors(realm);
    }

    public override void RealmEnabled(Realm realm)
    {
        // Uses the second set once Fire is unlocked; unlocking Fire itself also hides the first set.
        var fireUnlocked = Lantern.Instance.FireEnabled;
        currentDefault = fireUnlocked ? DefaultButton2 : DefaultButton;
        currentDefault.gameObject.SetActive(true);
        currentButtons = fireUnlocked ? RealmButtons2 : RealmButtons;

        if (realm == Realm.Fire)
        {
            foreach (RealmButton realmButton in RealmButtons)
                realmButton.Button.gameObject.SetActive(false);
            DefaultButton.gameObject.SetActive(false);
        }
        // The highlight is refreshed against the realm that is current now, which may differ from
        // the realm just unlocked.
        UpdateButtonColors(Lantern.Instance.CurrentRealm);
    }
    
    public void UpdateButtonColors(Realm currentRealm)
    {
        // currentButtons stays null until Start or RealmEnabled picks a set.
        if (currentButtons == null)
        {
            return;
        }

        // Every button is hidden first and then only the one whose Realm matches is shown. If none
        // matches, for example in Basic without a Basic button, all stay hidden.
        foreach (RealmButton realmButton in currentButtons)
        {
            realmButton.Button.gameObject.SetActive(false);
            if (realmButton.Realm == currentRealm)
                realmButton.Button.gameObject.SetActive(true);
        }
    }

}
