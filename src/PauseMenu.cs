/*
 * Toggles a pause panel with the Pause button and freezes gameplay by setting timeScale to 0.
 * isMenuShown is static so other code can clear it through ExitPauseMenu.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private GameObject settings;
    public static bool isMenuShown;

    public static void ExitPauseMenu()
    {
        isMenuShown = false;
    }
    
    void Update()
    {
        if (Input.GetButtonDown("Pause"))
        {
            // If the menu is open but the pause panel has been swapped out, for example for
            // settings, Pause goes back to the pause panel instead of resuming.
            if (isMenuShown && !pauseMenu.activeInHierarchy)
            {
                settings.SetActive(false);
                pauseMenu.SetActive(true);
            }
            else if (isMenuShown)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }
    
    //Resume playing
    public void Resume()
    {
        pauseMenu.SetActive(false);
        isMenuShown = false;
        Time.timeScale = 1f;
    }

    //Pause
    public void Pause()
    {
        pauseMenu.SetActive(true);
        isMenuShown = true;
        Time.timeScale = 0f;
    }
}
