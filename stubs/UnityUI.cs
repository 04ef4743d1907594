// Stand-in for the Unity engine's UI and scene loading (UnityEngine.UI, UnityEngine.SceneManagement): not the engine,
// only the members that the scripts use. There is no screen: a Text writes its new text to standard output.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string shown;
        public Color color;

        public string text
        {
            get => shown;
            set
            {
                if (value != shown) Console.WriteLine(gameObject.name + ": " + value);
                shown = value;
            }
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value, maxValue;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The build settings: scenes[i] builds the scene of build index i.
        public static List<Action> scenes = new List<Action>();
        internal static int active, next = -1;

        // Takes effect at the next frame.
        public static void LoadScene(int sceneBuildIndex) { next = sceneBuildIndex; }
        public static Scene GetActiveScene() => new Scene { buildIndex = active };
    }
}
