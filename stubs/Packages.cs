// Stand-in for the Unity packages that src/ imports (Events, SceneManagement, Input System, TextMeshPro):
// not Unity, only the members that src/ and its host call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        event UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    // The scenes themselves are not written: loading one clears the current scene's objects.
    public static class SceneManager
    {
        static Scene active;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Clear();
            active.buildIndex = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.InputSystem
{
    // InputSystem.actions is the project-wide actions asset, read from the project's InputSystem_Actions.inputactions.
    public static class InputSystem
    {
        static InputActionAsset loaded;
        public static InputActionAsset actions => loaded ??= new InputActionAsset(Path.Combine(AppContext.BaseDirectory, "InputSystem_Actions.inputactions"));
        internal static void Reload() => loaded = null;
    }

    public class InputActionAsset
    {
        readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();

        internal InputActionAsset(string path)
        {
            foreach (JsonElement map in JsonDocument.Parse(File.ReadAllText(path)).RootElement.GetProperty("maps").EnumerateArray())
                foreach (JsonElement action in map.GetProperty("actions").EnumerateArray())
                    actions[action.GetProperty("name").GetString()] = new InputAction();
        }

        public InputAction FindAction(string actionNameOrId) => actions.GetValueOrDefault(actionNameOrId);
    }

    public class InputAction
    {
        public object value; // for the host: the action's current value, such as 1f or a Vector2
        public event Action<CallbackContext> started;

        public TValue ReadValue<TValue>() where TValue : struct => value is TValue v ? v : default;
        public bool IsPressed() => value is float f && f != 0;

        // For the host: the action starts with this value, as a tap or a press would start it.
        public void Start(object value)
        {
            this.value = value;
            started?.Invoke(new CallbackContext(this));
        }

        // Only the started phase is raised.
        public struct CallbackContext
        {
            readonly InputAction action;
            internal CallbackContext(InputAction action) => this.action = action;
            public bool started => true;
            public TValue ReadValue<TValue>() where TValue : struct => action.ReadValue<TValue>();
        }
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text;
    }
}

// Imported by src/ but not used: one type each, so that the using lines compile.
namespace UnityEngine.SocialPlatforms.Impl { public class UserProfile { } }
namespace UnityEngine.Rendering.VirtualTexturing { public static class Procedural { } }
namespace UnityEngine.UIElements { public class VisualElement { } }
