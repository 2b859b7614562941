/*
 * Runs Ink dialogue. From a start knot it shows the dialog box and sets Time.timeScale to 0. It
 * prints one trimmed line per Submit press and shows the speaker sprite named by the line's first
 * tag. The Story is static, so all instances share one story and its visit counts, and a knot
 * already visited won't start again until ResetProgress clears the story. Dialogue starts in Start
 * when onStart is set, or on a tagged trigger entry when onTriggerEnter is set. When the story
 * can't continue, the box closes, time resumes and CallAfterDialogueEnd fires.
 */
using Ink.Runtime;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DoDialogue : MonoBehaviour
{
    [SerializeField] private string knot;

    public TextAsset inkJSONAsset;
    private static Story story;

    [SerializeField] private GameObject dialogBox;
    [SerializeField] private Text textBox;

    [SerializeField] private bool onStart;
    [SerializeField] private bool onTriggerEnter;

    [SerializeField] private GameObject mageSprite;
    [SerializeField] private GameObject villagerSprite;
    [SerializeField] private GameObject lordOfUndeadSprite;
    [SerializeField] private GameObject dragonSprite;

    // Maps "Speakers" from Ink to their respective GameObjects
    private Dictionary<string, GameObject> characterSprites;

    private bool isDialogueActive;

    public string[] TargetTags = new[] { "Player" };
    public UnityEvent CallAfterDialogueEnd;

    void Start()
    {
        // Only the first instance to start, or the first after ResetProgress, parses the JSON; the
        // rest reuse that Story.
        if (story == null)
        {
            story = new Story(inkJSONAsset.text);
        }

        // Link Ink speaker identifiers to their corresponding GameObjects
        this.characterSprites = new Dictionary<string, GameObject>()
        {
            {"mage", this.mageSprite},
            {"villager", this.villagerSprite},
            {"undead", this.lordOfUndeadSprite},
            {"dragon", this.dragonSprite}
        };

        // Knots without "village" start directly. Village knots are gated by GlobalState so only
        // the one matching current progress plays; for example, with the spirit level done and
        // fire not, only village_after_spirit starts.
        if (onStart == true)
        {
            if (!knot.Contains("village"))
            {
                InitiateDialogue(knot);
            }
            else if ((knot == "village_start" && !GlobalState.IsSpiritLevelCompleted) ||
                     (knot == "village_after_spirit" && GlobalState.IsSpiritLevelCompleted && !GlobalState.IsFireLevelCompleted) ||
                     (knot == "village_after_fire" && GlobalState.IsFireLevelCompleted))
            {
                InitiateDialogue(knot);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!TargetTags.Any(other.CompareTag))
            return;

        if (onTriggerEnter == true)
        {
            InitiateDialogue(knot);
        }
    }

    public static void ResetProgress()
    {
        story = null;
    }

    public void InitiateDialogue(string startKnot)
    {
        // Prevent dialogue callbacks from triggering more than once (remove this if you want to trigger dialogue
        // multiple times)
        if (story.state.VisitCountAtPathString(startKnot) > 0)
        {
            return;
        }

        // Freezes scaled-time gameplay while the box is open; Update reasserts this each frame.
        dialogBox.SetActive(true);
        Time.timeScale = 0f;
        this.isDialogueActive = true;
        // The true argument resets the Ink call stack before jumping to the knot.
        story.ChoosePathString(startKnot, true);

        if (story.canContinue)
        {
            var lineToPrint = story.Continue();
            lineToPrint = lineToPrint.Trim(); // Removes whitespaces left by Ink

            try
            {
                // A missing tag or an unknown speaker name throws here; the exception is caught
                // and logged, and the line still shows.
                this.characterSprites[story.state.currentTags[0]].SetActive(true);
            }
            catch
            {
                Debug.LogError("Error - dialogue line '" + lineToPrint + "' has no tag indicating speaker.");
            }

            textBox.text = lineToPrint;
        }
        else if (!story.canContinue)
        {
            textBox.text = "";
            dialogBox.SetActive(false);
            Time.timeScale = 1f;
            this.isDialogueActive = false;
            CallAfterDialogueEnd?.Invoke();
        }
    }

    void Update()
    {
        if (!isDialogueActive)
            return;

        // While the pause menu is open, Submit presses aren't consumed by the dialogue.
        if (PauseMenu.isMenuShown)
            return;
            
        // Reapplied each frame so that something else resetting timeScale, such as FadeToBlack
        // finishing, doesn't unpause the dialogue.
        if (isDialogueActive)
        {
            Time.timeScale = 0f;
        }
        if (Input.GetButtonDown("Submit"))
        {
            if (story.canContinue)
            {
                var lineToPrint = story.Continue();
                lineToPrint = lineToPrint.Trim(); // Removes whitespaces left by Ink

                // Hiding every speaker first leaves only the current line's speaker visible.
                foreach (var sprite in this.characterSprites)
                {
                    sprite.Value.SetActive(false);
                }

                try
                {
                    this.characterSprites[story.state.currentTags[0]].SetActive(true);
                }
                catch
                {
                    Debug.LogError("Error - dialogue line '" + lineToPrint + "' has no tag indicating speaker.");
                }

                textBox.text = lineToPrint;
            }
            else if (!story.canContinue)
            {
                textBox.text = "";
                dialogBox.SetActive(false);
                foreach (KeyValuePair<string, GameObject> sprite in this.characterSprites)
                {
                    sprite.Value.SetActive(false);
                }
                Time.timeScale = 1f;
                this.isDialogueActive = false;
                CallAfterDialogueEnd?.Invoke();
            }
        }
    }
}
