// The Unity stand-in: the small parts of Unity's modules (events, UI, event system, audio mixer,
// scene management, 2D lights) that src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        // HOST: what a scene file would wire to the event.
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke() => listeners.ToList().ForEach(listener => listener());
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // Nothing is drawn here, so there is no size to set.
        public void SetNativeSize()
        {
        }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface ICancelHandler
    {
        void OnCancel(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; internal set; }

        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void OnEnable() => current = this;

        // As Unity's input module does: Cancel goes to the selected object's cancel handlers.
        void Update()
        {
            if (!Input.GetButtonDown("Cancel") || currentSelectedGameObject == null)
                return;
            foreach (ICancelHandler handler in currentSelectedGameObject.components.OfType<ICancelHandler>().ToList())
                handler.OnCancel(new BaseEventData(this));
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        // HOST
        public float GetFloat(string name) => parameters[name];
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action make)> build = new List<(string, Action)>();
        static int? pending;
        static Scene active = new Scene { buildIndex = -1 };

        // HOST: adds a scene to the build's list, with the code that makes its objects.
        public static void AddToBuild(string name, Action make) => build.Add((name, make));

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        public static void LoadScene(string sceneName) => pending = build.FindIndex(s => s.name == sceneName);

        public static Scene GetActiveScene() => active;

        // At the end of the frame: every object not kept is destroyed and the scene's objects are made.
        internal static void LoadPending()
        {
            if (pending == null)
                return;
            int index = pending.Value;
            pending = null;
            if (index < 0 || index >= build.Count)
            {
                Debug.LogError($"Scene {index} couldn't be loaded because it is not in the build.");
                return;
            }
            foreach (GameObject g in Engine.objects.Where(g => g.transform.parent == null && !g.keep).ToList())
                Engine.DestroyNow(g);
            active = new Scene { buildIndex = index, name = build[index].name };
            build[index].make();
        }

        internal static void Reset()
        {
            build.Clear();
            pending = null;
            active = new Scene { buildIndex = -1 };
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < SceneManager.build.Count ? $"Assets/Scenes/{SceneManager.build[buildIndex].name}.unity" : "";
        }
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1;
    }
}
