// Stand-in for the Unity engine, not the engine: scene loading, UI image, TextMeshPro text and the
// Device namespace, as far as the game's scripts use them.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active;

        /// <summary>Stand-in only: the host's builder for a scene, in place of a scene file.</summary>
        public static void Register(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => active;

        /// <summary>Destroys every object and builds the scene again.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.Clear();
            active.name = sceneName;
            builders[sceneName]();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Device
{
    /// <summary>Placeholder: the scripts import this namespace and use nothing from it.</summary>
    public static class DevicePlaceholder { }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
