/*
 * Handles the main menu buttons. Play clears saved progress, restores the time scale and fades out
 * before loading the scene. The credit handlers swap which of two button groups is active and move
 * the UI selection to match.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuButtons : MonoBehaviour
{
    public GameObject[] MenuButtonsList;
    public GameObject[] CreditsButtonsList;
    public GameObject BackFromCredits;
    public void Play(int sceneID)
    {
        GlobalState.ResetProgress();
        DoDialogue.ResetProgress();
        // timeScale is reset because PauseMenu.Pause and PlayerController.Respawn can leave it at
        // 0.
        Time.timeScale = 1f;
        // The scene loads only in the callback, after the fade is done.
        FadeToBlack.current.Fade(1f, () => UnityEngine.SceneManagement.SceneManager.LoadScene(sceneID));
    }

    public void ShowCredits()
    {
        foreach (GameObject button in MenuButtonsList)
        {
            button.SetActive(false);
        }
        foreach (GameObject button in CreditsButtonsList)
        {
            button.SetActive(true);
        }
        // Selection moves to the back button because the previously selected menu button is now
        // hidden.
        EventSystem.current.SetSelectedGameObject(BackFromCredits);
    }

    public void HideCredits()
    {
        foreach (GameObject button in MenuButtonsList)
        {
            button.SetActive(true);
        }
        foreach (GameObject button in CreditsButtonsList)
        {
            button.SetActive(false);
        }
        // Returns selection to the EventSystem's configured first button.
        EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
