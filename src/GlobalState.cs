/*
 * Static flags recording which levels are complete. They last for the whole run across scenes and
 * are read by DoDialogue to pick village knots.
 */
using UnityEngine;

public class GlobalState : MonoBehaviour
{
    public static bool IsSpiritLevelCompleted = false;
    public static bool IsFireLevelCompleted = false;

    public static void CompleteSpiritLevel()
    {
        IsSpiritLevelCompleted = true;
    }

    public static void CompleteFireLevel()
    {
        IsFireLevelCompleted = true;
    }

    public static void ResetProgress()
    {
        IsSpiritLevelCompleted = false;
        IsFireLevelCompleted = false;
    }
}
