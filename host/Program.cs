/*
 * Runs one game from the command line. Main reads the game name and the --seed and --data options,
 * loads that scene through Scenes, and runs one frame before any input. It then reads standard
 * input one line at a time and hands each line to Commands.Run, which turns words into engine
 * calls until the input ends or Run returns false. An exception from a single line is written as
 * an error line, and the loop goes on to the next line. Find, Click and Show look up objects by
 * name or by the #id that Show prints.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The start: loads a game's scene on the engine stand-in, runs one frame, then one command a
    /// line from standard input until its end or quit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int? seed = null;
            string data = "save";
            // Starts at 1 because args[0] is the game name, and steps over flag and value pairs.
            // For example, "cake --seed 7 --data d" sets seed 7 at i=1 and data "d" at i=3. A flag
            // with no value after it fails i + 1 < args.Length and is ignored, and an unknown flag
            // is skipped together with the word after it.
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--seed")
                {
                    // A non-numeric seed makes int.Parse throw here, before the command loop's
                    // catch.
                    seed = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
            }
            // Checked only after the option loop, so options are parsed even when the game name is
            // wrong; exit code 2 marks bad usage.
            if (args.Length == 0 || !Scenes.Games.Contains(args[0]))
            {
                Console.Error.WriteLine("usage: dotnet run --project host -- hyperoid|cake|square|path [--seed N] [--data DIR]");
                return 2;
            }
            // The data folder is made absolute here, before Scenes.Load creates it and stores it
            // as the persistent data path.
            Scenes.Load(args[0], Path.GetFullPath(data), seed);
            // The frame before the first command lets the loaded scene start up before any input
            // arrives.
            Engine.Frame();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!Commands.Run(line))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    // As the engine logs a script's exception and goes on with the next frame.
                    Engine.Out.WriteLine("[error] " + e.Message);
                }
            }
            return 0;
        }
    }

    /// <summary>The host's commands, which the tests drive too.</summary>
    public static class Commands
    {
        /// <summary>Runs one command line; false once it is quit.</summary>
        public static bool Run(string line)
        {
            // RemoveEmptyEntries lets repeated spaces separate words, and a blank line gives no
            // words, which is the null case below.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case null: break;
                // A missing argument word throws IndexOutOfRangeException, and the loop in Main
                // reports it as an error line.
                case "frames": Frames(int.Parse(words[1])); break;
                case "pointer": Engine.Pointer(Number(words[1]), Number(words[2])); break;
                case "press": Engine.Button(true); break;
                case "release": Engine.Button(false); break;
                case "key": Engine.Key(Enum.Parse<KeyCode>(words[1])); break;
                case "click": Click(words[1]); break;
                case "collide": Engine.Collide(Find(words[1]), Find(words[2])); break;
                case "trigger": Engine.Trigger(Find(words[1]), Find(words[2])); break;
                case "show": Show(words.Length > 1 ? Find(words[1]) : null); break;
                case "quit": return false;
                default: Engine.Out.WriteLine("unknown command: " + words[0]); break;
            }
            return true;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>The first active object of that name in creation order, or #id as show prints it.</summary>
        public static GameObject Find(string name)
        {
            // The "#" test depends only on the name, so an #id matches any object in SceneObjects
            // even when it is inactive. A plain name matches only objects that are active in the
            // hierarchy. For example, "#12" finds the object whose GetInstanceID() is 12.
            GameObject found = Engine.SceneObjects.FirstOrDefault(go => name.StartsWith("#") ? "#" + go.GetInstanceID() == name : go.activeInHierarchy && go.name == name);
            return found ?? throw new ArgumentException("no active object " + name);
        }

        /// <summary>Pointer over the button's rectangle, press for a frame, release for a frame, then its onClick.</summary>
        static void Click(string name)
        {
            Button button = Find(name).GetComponent<Button>() ?? throw new ArgumentException(name + " is not a button");
            // The pointer is placed at the button's transform position, its centre in the
            // screen-pixel layout that Scenes builds.
            Engine.Pointer(button.transform.position.x, button.transform.position.y);
            Engine.Button(true);
            Engine.Frame();
            Engine.Button(false);
            Engine.Frame();
            // onClick is invoked directly after the press and release frames, so the listeners run
            // whether or not those frames reached the button.
            button.onClick.Invoke();
        }

        static void Show(GameObject root)
        {
            Engine.Out.WriteLine("timeScale " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
            // With no root given, every parentless scene object is printed, in SceneObjects order.
            foreach (GameObject go in root == null ? Engine.SceneObjects.Where(go => go.transform.parent == null) : new[] { root })
            {
                Show(go.transform, 0);
            }
        }

        static void Show(Transform t, int depth)
        {
            TextMeshProUGUI label = t.GetComponent<TextMeshProUGUI>();
            // Each line has two spaces of indent per depth, the #id that Find accepts, the name,
            // an inactive mark, the local position and any label text, with newlines escaped so
            // one object stays on one line.
            Engine.Out.WriteLine(new string(' ', depth * 2) + "#" + t.gameObject.GetInstanceID() + " " + t.name
                + (t.gameObject.activeSelf ? "" : " (inactive)") + " " + t.localPosition
                + (label == null ? "" : " \"" + label.text.Replace("\n", "\\n") + "\""));
            for (int i = 0; i < t.childCount; i++)
            {
                Show(t.GetChild(i), depth + 1);
            }
        }

        /// <summary>
        /// InvariantCulture makes "1.5" parse the same under any system locale.
        /// </summary>
        static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
    }
}
