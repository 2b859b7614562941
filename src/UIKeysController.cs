/*
 * Shows the Controller sprite or the Keyboard sprite on the Image UI, depending on whether a
 * gamepad is detected. Start picks the initial sprite. Update polls every frame and swaps the
 * sprite only when the detected state changes from the one stored in controllerConnected.
 * SetNativeSize optionally resizes the image to fit the new sprite.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIKeysController : MonoBehaviour
{
    public Sprite Keyboard;
    public Sprite Controller;
    public bool NativeSizeOnChange;
    public Image UI;
    bool controllerConnected;
    private void Start()
    {
        string[] joystickNames = Input.GetJoystickNames();
        bool controllerConnected = false;
        // Only the first joystick slot is checked, and an empty name counts as no controller.
        if (joystickNames.Length > 0 && joystickNames[0] != string.Empty)
        {
            controllerConnected = true;
        }

        if (controllerConnected)
        {
            UI.sprite = Controller;
        }
        else
        {
            UI.sprite = Keyboard;
        }

        if (NativeSizeOnChange)
        {
            UI.SetNativeSize();
        }
    }

    public void Update()
    {
        // Switch the prompt automatically when a controller is connected or disconnected
        string[] joystickNames = Input.GetJoystickNames();
        bool controllerConnected = false;
        if (joystickNames.Length > 0 && joystickNames[0] != string.Empty)
        {
            controllerConnected = true;
        }
        // Comparing against the stored state means the sprite and size change only on connect or
        // disconnect, not on every frame.
        if (controllerConnected && !this.controllerConnected)
        {
            UI.sprite = Controller;
            if (NativeSizeOnChange)
            {
                UI.SetNativeSize();
            }
            this.controllerConnected = true;
        }
        else if (!controllerConnected && this.controllerConnected)
        {
            UI.sprite = Keyboard;
            if (NativeSizeOnChange)
            {
                UI.SetNativeSize();
            }
            this.controllerConnected = false;
        }
    }
}
