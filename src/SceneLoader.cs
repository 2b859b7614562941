using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    // Gets the scene with a given build number and fades to it.
    public void Load(int sceneNumber)
    {
        // Because the game might be on pause when the button is clicked,
        // we need to restore the time scale.
        Time.timeScale = 1f;
        PauseMenu.ExitPauseMenu();
        // FadeToLevel takes a scene name, so the build path is reduced to its file name, e.g.
        // "Assets/Scenes/Level2.unity" becomes "Level2".
        FadeToBlack.current.FadeToLevel(System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(sceneNumber)));
    }

    // Gets the next scene in the build option and fades to it.
    public void LoadNext()
    {
        // Because the game might be on pause when the button is clicked,
        // we need to restore the time scale.
        Time.timeScale = 1f;
        PauseMenu.ExitPauseMenu();
        // The next index is computed inside the callback, after the fade, from whichever scene is
        // active then.
        FadeToBlack.current.Fade(1f, () => SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1));
    }

    // Fades to a level with a given name.
    public void Load(string sceneName)
    {
        // Because the game might be on pause when the button is clicked,
        // we need to restore the time scale.
        Time.timeScale = 1f;
        PauseMenu.ExitPauseMenu();
        FadeToBlack.current.FadeToLevel(sceneName);
    }

    // Quits the game.
    public void ExitGame()
    {
        Application.Quit();
    }
}
