using System;
using Common.Query;
using TGS;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The player's hands: keys, the mouse over the world's tiles, and the pointer on named UI objects.
    /// </summary>
    public static class Pointer
    {
        /// <summary>
        /// Presses a key for one frame, then releases it.
        /// </summary>
        public static void Key(KeyCode key)
        {
            EngineStandIn.SetKey(key, true);
            EngineStandIn.Frame(Session.FRAME);
            EngineStandIn.SetKey(key, false);
            EngineStandIn.Frame(Session.FRAME);
        }

        /// <summary>
        /// Presses a mouse button (0 left, 1 right) for one frame, then releases it.
        /// </summary>
        public static void Press(int button)
        {
            EngineStandIn.SetMouseButton(button, true);
            EngineStandIn.Frame(Session.FRAME);
            EngineStandIn.SetMouseButton(button, false);
            EngineStandIn.Frame(Session.FRAME);
        }

        /// <summary>
        /// Presses the left button on one tile, moves to the other a frame later and releases it there.
        /// </summary>
        public static void Drag(int x1, int y1, int x2, int y2)
        {
            MoveToTile(x1, y1);
            EngineStandIn.Frame(Session.FRAME);
            EngineStandIn.SetMouseButton(0, true);
            EngineStandIn.Frame(Session.FRAME);
            MoveToTile(x2, y2);
            EngineStandIn.Frame(Session.FRAME);
            EngineStandIn.SetMouseButton(0, false);
            EngineStandIn.Frame(Session.FRAME);
        }

        /// <summary>
        /// Moves the pointer off the UI and onto the centre of the tile, as the world camera shows it.
        /// </summary>
        public static void MoveToTile(int x, int y)
        {
            IQueryRequest request = QuerySystem.Start("GetTileAtCoordinates");
            request.AddParameter("X", x);
            request.AddParameter("Y", y);
            object tile = QuerySystem.Complete<object>(request);
            if (tile == null)
            {
                throw new ArgumentException("No tile at " + x + " " + y);
            }
            Cell cell = (Cell)tile.GetType().GetProperty("Cell").GetValue(tile);
            Vector3 centre = cell.CenterWorldPosition;
            Camera camera = GameObject.Find("WorldCamera").GetComponent<Camera>();
            EngineStandIn.PointerOver(null);
            EngineStandIn.SetMousePosition(camera.WorldToScreenPoint(centre));
        }

        /// <summary>
        /// Types the text into the named text box, or moves the named slider to the value typed.
        /// </summary>
        public static void Type(string name, string text)
        {
            GameObject control = FindUi(name, go => go.GetComponent<InputField>() != null || go.GetComponent<Slider>() != null);
            Slider slider = control.GetComponent<Slider>();
            if (slider != null)
            {
                slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                return;
            }
            InputField field = control.GetComponent<InputField>();
            field.text = text;
            Action<string> edited;
            if (InspectorCall.EDITS.TryGetValue(field, out edited))
            {
                edited(text);
            }
        }

        /// <summary>
        /// The active UI object of the screen (under a canvas) with the name (or a path ending "Parent/Name", where a
        /// parent is named or shows the text, as a list's row), else the control whose label reads the text; the first
        /// in screen order that fits, or the N-th with "Name#N" (rows that show no text of their own).
        /// </summary>
        public static GameObject FindUi(string name, Func<GameObject, bool> fits = null)
        {
            GameObject found = null;
            string path = name;
            int hash = name.LastIndexOf('#');
            int nth;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
            {
                path = name.Substring(0, hash);
            }
            else
            {
                nth = 1;
            }
            Func<GameObject, bool> fitting = fits ?? (go => true);
            foreach (bool byLabel in new[] { false, true })
            {
                int left = nth;
                fits = go => fitting(go) && --left == 0;
                foreach (GameObject root in SceneBuilder.AllRoots)
                {
                    if (found == null && root != null && root.activeInHierarchy && root.GetComponent<Canvas>() != null)
                    {
                        found = Find(root.transform, path, byLabel, fits);
                    }
                }
            }
            if (found == null)
            {
                throw new ArgumentException("Nothing named " + name + " on the screen");
            }
            return found;
        }

        private static GameObject Find(Transform parent, string name, bool byLabel, Func<GameObject, bool> fits)
        {
            foreach (Transform child in parent)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                if ((byLabel ? IsLabelled(child.gameObject, name) : IsNamed(child, name)) && fits(child.gameObject))
                {
                    return child.gameObject;
                }
                GameObject found = Find(child, name, byLabel, fits);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static bool IsNamed(Transform t, string path)
        {
            string[] names = path.Split('/');
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
            {
                // A parent may also be named by a text it shows, as a list's row shows its entry ("Toilets/Action").
                if (t == null || (t.gameObject.name != names[i] && (i == names.Length - 1 || !Shows(t, names[i]))))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Whether one of the object's own labels (a text directly under it) reads the text.
        /// </summary>
        private static bool Shows(Transform row, string text)
        {
            foreach (Transform child in row)
            {
                Text label = child.GetComponent<Text>();
                if (label != null && label.text != null && string.Equals(label.text.Trim(), text, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsLabelled(GameObject go, string label)
        {
            if (go.GetComponent<Selectable>() == null)
            {
                return false;
            }
            foreach (Text text in go.GetComponentsInChildren<Text>())
            {
                if (text.text != null && string.Equals(text.text.Replace('\n', ' '), label, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
