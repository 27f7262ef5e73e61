using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using GGJ2019.Scenes.Book;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host's part: loads the first scene, turns typed commands into button clicks, runs frames
    /// within wait, and prints the screen as text.
    /// </summary>
    public static class Program
    {
        private static readonly Dictionary<string, (GameObject button, Action click)> buttons = new Dictionary<string, (GameObject, Action)>();

        public static void Main()
        {
            Start();
            Console.WriteLine(Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine(Command(line));
            }
        }

        /// <summary>
        /// Loads Bootstrap as Unity loads the first scene and runs its first frame.
        /// </summary>
        public static void Start()
        {
            Layouts.Register();
            SceneManager.LoadScene("Bootstrap");
            Frame.Step();
        }

        /// <summary>
        /// Wires a command to the handler that the scene file would give the button.
        /// </summary>
        internal static void Wire(string command, GameObject button, Action click)
        {
            buttons[command] = (button, click);
        }

        /// <summary>
        /// Runs one command and returns the screen after it; a hidden button does nothing.
        /// </summary>
        public static string Command(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
            var icons = Shown<Icon>().ToArray();
            if (words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            {
                Frame.Run(seconds);
            }
            else if (words[0] == "icon" && int.TryParse(words[1], out var index) && index >= 1 && index <= icons.Length)
            {
                icons[index - 1].OnClicked();
            }
            else if (buttons.TryGetValue(words[0], out var button) && button.button.activeInHierarchy && button.button.scene.isLoaded)
            {
                button.click();
            }
            else
            {
                return $"nothing shown answers '{line.Trim()}'\n{Screen()}";
            }
            return Screen();
        }

        /// <summary>
        /// A line a loaded scene: its texts, the gauge, the shown images as &lt;name:sprite&gt;,
        /// the playing BGM, the active cameras and the animator's State.
        /// </summary>
        public static string Screen()
        {
            return string.Join("\n", Loaded().Select(scene => $"[{scene.name}] " + string.Join("  ", Shown<Component>(scene).Select(Describe).Where(i => i != null))));
        }

        /// <summary>
        /// The components of type T on shown objects of the given scenes, or of every loaded one.
        /// </summary>
        public static IEnumerable<T> Shown<T>(params Scene[] scenes)
        {
            return (scenes.Length > 0 ? scenes : Loaded()).SelectMany(i => i.GetRootGameObjects()).SelectMany(i => i.GetComponentsInChildren<T>());
        }

        private static IEnumerable<Scene> Loaded()
        {
            return Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt);
        }

        private static string Describe(Component component)
        {
            switch (component)
            {
                case Text text when !string.IsNullOrEmpty(text.text):
                    return text.text;
                case Slider slider:
                    return string.Format(CultureInfo.InvariantCulture, "gauge {0:0.000}", slider.value);
                case Image image:
                    return $"<{image.gameObject.name}{(image.sprite != null ? ":" + image.sprite.name : "")}>";
                case AudioSource audio when audio.isPlaying:
                    return "bgm " + audio.clip.name;
                case CinemachineVirtualCamera camera:
                    return "camera " + camera.gameObject.name;
                case Animator animator:
                    return "State " + animator.GetInteger("State");
                default:
                    return null;
            }
        }
    }
}
