// The host's input: the typed commands that stand for a player's taps, typing and back key, and
// the screen printed as text (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Host
{
    public class HostCommands
    {
        /// <summary>
        /// Writer that show prints the screen text to; all other output goes elsewhere.
        /// </summary>
        private readonly TextWriter Output;

        /// <summary>
        /// Frames run at 30 a second of wall-clock time when paced, as fast as they can otherwise.
        /// </summary>
        private readonly bool Paced;

        public HostCommands(TextWriter output, bool paced)
        {
            Output = output;
            Paced = paced;
        }

        /// <summary>
        /// Runs one command line; false for quit.
        /// </summary>
        public bool Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }
            // At most three words, so the third keeps its inner spaces: "set Menu/Type.Field two
            // words" passes "two words" as the value. A command with too few words throws when
            // words[1] is read, and Main reports it as an error line.
            string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "press":
                    Press(words[1], words.Length > 2 ? words[2] : null);
                    break;
                case "set":
                    // A set without a value types an empty string; for a toggle, bool.Parse then
                    // throws.
                    Set(words[1], words.Length > 2 ? words[2] : "");
                    break;
                case "key":
                    if (words[1] != "escape")
                    {
                        throw new ArgumentException("unknown key: " + words[1]);
                    }
                    EngineHost.PressKey(KeyCode.Escape);
                    // One frame runs so the game reads the key press before the next command.
                    Frame();
                    break;
                case "wait":
                    // Invariant culture makes "0.5" parse the same whatever the machine's locale.
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Output.Write(Show());
                    break;
                case "quit":
                    return false;
                default:
                    throw new ArgumentException("unknown command: " + words[0]);
            }
            return true;
        }

        public void Frame()
        {
            // Timed from before the frame, so the sleep only fills what is left of the step.
            DateTime start = DateTime.UtcNow;
            EngineHost.Frame();
            if (Paced)
            {
                // With a step of 1/30 s (about 33 ms) and a frame that took 10 ms, this sleeps
                // about 23 ms; a frame longer than the step sleeps not at all.
                TimeSpan left = TimeSpan.FromSeconds(EngineHost.FrameStep) - (DateTime.UtcNow - start);
                if (left > TimeSpan.Zero)
                {
                    Thread.Sleep(left);
                }
            }
        }

        public void Wait(float seconds)
        {
            // With steps of 1/30 s, 0.5 s gives 15 frames; 0 or a tiny wait rounds to 0, but the
            // Max makes it run one frame.
            int frames = Math.Max(1, (int)Math.Round(seconds / EngineHost.FrameStep));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// What a scene-wired button, a tap or the device's UnitySendMessage does: calls the method
        /// on the live script, on the named object where several exist.
        /// </summary>
        public void Press(string target, string text)
        {
            // The method name is after the last dot and the script path before it, so
            // "Row#2/CellRecent.OnClick" splits into "Row#2/CellRecent" and "OnClick". A target
            // without a dot makes Substring throw.
            int dot = target.LastIndexOf('.');
            Component component = Find(target.Substring(0, dot));
            string name = target.Substring(dot + 1);
            MethodInfo method = null;
            // DeclaredOnly with a walk up the base types lets private methods of base classes be
            // found; the most derived type that has a match wins.
            for (Type type = component.GetType(); method == null && type != null; type = type.BaseType)
            {
                // A match takes no argument, or one first argument for the text, and every other
                // parameter must be optional; among matches, the one with the fewest parameters is
                // chosen.
                method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length >= (text == null ? 0 : 1)
                        && m.GetParameters().Skip(text == null ? 0 : 1).All(p => p.IsOptional))
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            }
            if (method == null)
            {
                throw new MissingMethodException(component.GetType().Name, name);
            }
            Type parameter = text == null ? null : method.GetParameters()[0].ParameterType;
            // Optional parameters the command leaves out take their defaults.
            object[] arguments = method.GetParameters().Select(p => (object)Type.Missing).ToArray();
            if (text != null)
            {
                // Enum text matches case-insensitively ("left" for Left); other types go through
                // Convert.ChangeType, so "3" becomes an int for an int parameter.
                arguments[0] = parameter.IsEnum ? Enum.Parse(parameter, text, true) : Convert.ChangeType(text, parameter, CultureInfo.InvariantCulture);
            }
            // Type.Missing in an optional slot makes Invoke use that parameter's default value.
            object result = method.Invoke(component, arguments);
            // Calling a coroutine method only builds its enumerator, so it is started here as the
            // engine would start it.
            if (result is IEnumerator routine)
            {
                ((MonoBehaviour)component).StartCoroutine(routine);
            }
            // A frame runs so the press takes effect before the next command or show.
            Frame();
        }

        /// <summary>
        /// The player types into that input or flips that toggle.
        /// </summary>
        public void Set(string target, string value)
        {
            int dot = target.LastIndexOf('.');
            Component owner = Find(target.Substring(0, dot));
            string name = target.Substring(dot + 1);
            // The widget is the object the named field currently holds on the owner script.
            object widget = SceneTable.Field(owner, name).GetValue(owner);
            if (widget is UIInput input)
            {
                input.value = value;
            }
            else if (widget is UIToggle toggle)
            {
                // bool.Parse accepts "true" or "false" in any letter case and throws on anything
                // else.
                toggle.value = bool.Parse(value);
            }
            else
            {
                throw new ArgumentException(target + " is neither an input nor a toggle");
            }
            Frame();
        }

        /// <summary>
        /// The live script of that type name, the one on the named object when "Object/Type" is given
        /// (the n-th of several objects of that name with "Object#n/Type").
        /// </summary>
        private static Component Find(string target)
        {
            string objectName = null;
            int nth = 1;
            int slash = target.IndexOf('/');
            if (slash >= 0)
            {
                objectName = target.Substring(0, slash);
                target = target.Substring(slash + 1);
                // "Name#n": the n-th live object of that name (list rows share their prefab's name).
                int hash = objectName.LastIndexOf('#');
                if (hash >= 0)
                {
                    // "Row#2" gives objectName "Row" and nth 2; without "#", nth stays 1, the
                    // first match.
                    nth = int.Parse(objectName.Substring(hash + 1), CultureInfo.InvariantCulture);
                    objectName = objectName.Substring(0, hash);
                }
            }
            // Only active objects are searched, and types match by short name. nth counts matching
            // components in scene order, so two matching scripts on one object count as two.
            Component found = EngineHost.SceneObjects
                .Where(g => g.activeInHierarchy && (objectName == null || g.name == objectName))
                .SelectMany(g => g.GetComponents<Component>())
                .Where(c => c.GetType().Name == target)
                .Skip(nth - 1)
                .FirstOrDefault();
            if (found == null)
            {
                throw new ArgumentException("no live " + target + (objectName == null ? "" : " on " + objectName));
            }
            return found;
        }

        /// <summary>
        /// The screen as text: the scene, the dialogs shown, the spinner, and every active label and
        /// input with its text.
        /// </summary>
        public static string Show()
        {
            StringBuilder screen = new StringBuilder();
            // Gives the current scene's name.
            screen.AppendLine("scene: " + Application.loadedLevelName);
            List<GameObject> dialogObjects = new List<GameObject>();
            // Every dialog object is collected, shown or not, so its labels are kept out of the
            // label list below.
            foreach (DialogBase dialog in EngineHost.FindObjectsOfType<DialogBase>())
            {
                dialogObjects.Add(dialog.gameObject);
                if (dialog.Showing)
                {
                    // A shown dialog prints as one line of its labels' texts.
                    screen.AppendLine("dialog " + dialog.GetType().Name + ": " + Text(dialog.gameObject));
                }
            }
            if (UIUtils.Showing)
            {
                screen.AppendLine("spinner");
            }
            // Objects under any dialog are skipped, so a dialog's text appears only in its dialog
            // line.
            foreach (GameObject g in EngineHost.SceneObjects.Where(g => g.activeInHierarchy && !Under(g, dialogObjects)))
            {
                // Disabled or empty labels are left out; inputs below print even when empty.
                foreach (UILabel label in g.GetComponents<UILabel>().Where(l => l.enabled && !string.IsNullOrEmpty(l.text)))
                {
                    screen.AppendLine("label " + Path(g) + ": " + label.text);
                }
                foreach (UIInput input in g.GetComponents<UIInput>())
                {
                    screen.AppendLine("input " + Path(g) + ": " + input.value);
                }
            }
            return screen.ToString();
        }

        private static string Text(GameObject dialog)
        {
            return string.Join(" | ", dialog.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => !string.IsNullOrEmpty(t)));
        }

        private static bool Under(GameObject g, List<GameObject> roots)
        {
            // The walk starts at g itself, so a dialog's own object also counts as under it.
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                if (roots.Contains(t.gameObject))
                {
                    return true;
                }
            }
            return false;
        }

        private static string Path(GameObject g)
        {
            // Builds the path from the root down, e.g. "Panel/Row/Label".
            return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
        }
    }
}
