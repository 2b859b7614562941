/*
 * Sets the state of a level entrance from GlobalState progress by toggling this object's
 * Collider2D and a door object. The Spirit entrance gets its collider disabled and the door shown
 * once either level is complete. The Fire entrance keeps its collider enabled and its door hidden
 * only while Spirit is complete and Fire is not; in every other case it disables the collider and
 * shows the door.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public Level level;
    public GameObject door;
    void Start()
    {
        // The Collider2D must be on the same GameObject as this component.
        var collider = GetComponent<Collider2D>();
        switch (level)
        {
            case Level.Spirit:
            {
                if (GlobalState.IsSpiritLevelCompleted || GlobalState.IsFireLevelCompleted)
                {
                    collider.enabled = false;
                    door.SetActive(true);
                }
                else
                {
                    collider.enabled = true;
                    door.SetActive(false);
                }
                break;
            }
            case Level.Fire:
            {
                if (GlobalState.IsSpiritLevelCompleted && !GlobalState.IsFireLevelCompleted)
                {
                    collider.enabled = true;
                    door.SetActive(false);
                }
                else
                {
                    collider.enabled = false;
                    door.SetActive(true);
                }
                break;
            }
        }
    }

    public enum Level
    {
        Spirit,
        Fire
    }
}
