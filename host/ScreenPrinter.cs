using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Common.Query;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Prints what the screen shows: the clock (while the HUD shows), every active canvas that shows something (an active
    /// child) with its active texts, buttons, toggles, sliders and text boxes indented as they nest, then
    /// the world: the camera's position and size, the labels over the zones and the characters. Texts side by side share a line. A button
    /// shows as [Name] with its texts, "(Name)" when it can't be pressed; a toggle as [x] Name or [ ] Name;
    /// a text box as Name: "text"; a slider as Name: value.
    /// </summary>
    public static class ScreenPrinter
    {
        /// <summary>
        /// Prints the screen.
        /// </summary>
        public static void Print(TextWriter output)
        {
            string clock = GameObject.Find("Hud") == null ? null : Clock();
            if (clock != null)
            {
                output.WriteLine(clock);
            }
            List<string> world = new List<string>();
            foreach (GameObject root in SceneBuilder.AllRoots)
            {
                if (root == null || !root.activeInHierarchy)
                {
                    continue;
                }
                if (root.GetComponent<Canvas>() != null)
                {
                    if (HasActiveChild(root.transform))
                    {
                        output.WriteLine("-- " + root.name);
                        Walk(root.transform, 1, output);
                    }
                }
                else
                {
                    World(root.transform, world);
                }
            }
            GameObject camera = GameObject.Find("WorldCamera");
            if (camera != null)
            {
                Vector3 eye = camera.transform.position;
                CultureInfo invariant = CultureInfo.InvariantCulture;
                world.Insert(0, "Camera at " + eye.x.ToString("0.#", invariant) + " " + eye.y.ToString("0.#", invariant) + ", size "
                    + camera.GetComponent<Camera>().orthographicSize.ToString("0.##", invariant));
            }
            foreach (Character character in Characters())
            {
                Vector3 position = character.transform.position;
                world.Add(character.gameObject.name + " " + character.CharacterName + " at " + Mathf.FloorToInt(position.x) + " "
                    + Mathf.FloorToInt(position.y));
            }
            if (world.Count > 0)
            {
                output.WriteLine("-- World");
                foreach (string line in world)
                {
                    output.WriteLine("  " + line);
                }
            }
        }

        /// <summary>
        /// The active characters: those under the scenes' roots, and the students, which stand as roots of
        /// their own.
        /// </summary>
        public static List<Character> Characters()
        {
            List<Character> characters = new List<Character>();
            foreach (GameObject root in SceneBuilder.AllRoots)
            {
                if (root != null && root.activeInHierarchy)
                {
                    characters.AddRange(root.GetComponentsInChildren<Character>());
                }
            }
            try
            {
                foreach (Student student in QuerySystem.Query<Common.ListDictionary<int, Student>>("GetAllStudents").Values)
                {
                    if (student != null && student.gameObject.activeInHierarchy && !characters.Contains(student.Character))
                    {
                        characters.Add(student.Character);
                    }
                }
            }
            catch (System.Exception)
            {
                // No school yet.
            }
            return characters;
        }

        /// <summary>
        /// The day and hour of the game's clock, and whether it is paused.
        /// </summary>
        private static string Clock()
        {
            try
            {
                return "Day " + QuerySystem.Query<int>("GetDay") + ", " + QuerySystem.Query<int>("GetHour").ToString("00") + ":00"
                    + (QuerySystem.Query<bool>("IsPaused") ? " (paused)" : "");
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The texts of the canvases in the world (zone labels) and the characters, with their tiles.
        /// </summary>
        private static void World(Transform parent, List<string> lines)
        {
            foreach (Transform child in parent)
            {
                GameObject go = child.gameObject;
                if (!go.activeSelf)
                {
                    continue;
                }
                if (go.GetComponent<Character>() != null)
                {
                    continue;
                }
                if (go.GetComponent<Canvas>() != null)
                {
                    StringWriter texts = new StringWriter();
                    Walk(child, 0, texts);
                    string text = texts.ToString().Trim().Replace(System.Environment.NewLine, "  ");
                    if (text.Length > 0)
                    {
                        lines.Add(text);
                    }
                    continue;
                }
                World(child, lines);
            }
        }

        private static bool HasActiveChild(Transform parent)
        {
            foreach (Transform child in parent)
            {
                if (child.gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Walk(Transform parent, int depth, TextWriter output)
        {
            List<string> row = new List<string>();
            foreach (Transform child in parent)
            {
                GameObject go = child.gameObject;
                if (!go.activeSelf)
                {
                    continue;
                }
                string line = Describe(go);
                if (line != null && go.GetComponent<Selectable>() == null && !HasActiveChild(child))
                {
                    row.Add(line);
                    continue;
                }
                Flush(row, depth, output);
                if (line == null)
                {
                    Walk(child, depth, output);
                    continue;
                }
                output.WriteLine(new string(' ', depth * 2) + line);
                if (go.GetComponent<Selectable>() == null)
                {
                    Walk(child, depth + 1, output);
                }
            }
            Flush(row, depth, output);
        }

        private static void Flush(List<string> row, int depth, TextWriter output)
        {
            if (row.Count > 0)
            {
                output.WriteLine(new string(' ', depth * 2) + string.Join("  ", row));
                row.Clear();
            }
        }

        private static string Describe(GameObject go)
        {
            Selectable selectable = go.GetComponent<Selectable>();
            if (selectable is InputField field)
            {
                return go.name + ": \"" + field.text + "\"";
            }
            if (selectable is Toggle toggle)
            {
                return (toggle.isOn ? "[x] " : "[ ] ") + go.name + Texts(go);
            }
            if (selectable is Slider slider)
            {
                return go.name + ": " + slider.value.ToString("0.##");
            }
            if (selectable != null)
            {
                return (selectable.IsInteractable() ? "[" + go.name + "]" : "(" + go.name + ")") + Texts(go);
            }
            string text = Text(go);
            return string.IsNullOrEmpty(text) ? null : text;
        }

        /// <summary>
        /// The non-empty texts of a control (its own, then those under it), after a space.
        /// </summary>
        private static string Texts(GameObject go)
        {
            List<string> texts = new List<string>();
            string own = Text(go);
            if (!string.IsNullOrEmpty(own))
            {
                texts.Add(own);
            }
            Collect(go.transform, texts);
            return texts.Count == 0 ? "" : " " + string.Join(" | ", texts);
        }

        private static void Collect(Transform parent, List<string> texts)
        {
            foreach (Transform child in parent)
            {
                if (child.gameObject.activeSelf)
                {
                    string text = Text(child.gameObject);
                    if (!string.IsNullOrEmpty(text))
                    {
                        texts.Add(text);
                    }
                    Collect(child, texts);
                }
            }
        }

        private static string Text(GameObject go)
        {
            Text text = go.GetComponent<Text>();
            string value = text != null && text.enabled ? text.text : null;
            TMP_Text tmp = go.GetComponent<TMP_Text>();
            value = value ?? (tmp != null && tmp.enabled ? tmp.text : null);
            // Rich text shows without its markup, as the engine draws it.
            return value == null ? null : Regex.Replace(value, "</?(b|i|color|size)(=[^>]*)?>", "").Replace('\n', ' ');
        }
    }
}
