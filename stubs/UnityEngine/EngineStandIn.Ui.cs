// Stands in for the engine's pointer on the UI: the start moves the pointer onto UI objects and clicks them, or presses immediate-mode buttons, here.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineStandIn
    {
        private static GameObject pointerOver;
        private static GameObject selected;

        /// <summary>The UI object under the pointer, or null.</summary>
        internal static GameObject PointerOverObject
        {
            get { return pointerOver; }
        }

        /// <summary>
        /// Moves the pointer onto a UI object (null: off the UI). The objects it leaves, from the old one up its parents,
        /// get OnPointerExit; those it enters, from the new one up, get OnPointerEnter; parents shared by both get neither.
        /// EventSystem.IsPointerOverGameObject is true while the object is there and active.
        /// </summary>
        public static void PointerOver(GameObject uiObject)
        {
            List<GameObject> left = WithParents(pointerOver);
            List<GameObject> entered = WithParents(uiObject);
            pointerOver = uiObject;
            PointerEventData data = new PointerEventData(null);
            foreach (GameObject go in left)
            {
                if (!entered.Contains(go))
                {
                    Send<IPointerExitHandler>(go, handler => handler.OnPointerExit(data));
                }
            }
            foreach (GameObject go in entered)
            {
                if (!left.Contains(go))
                {
                    Send<IPointerEnterHandler>(go, handler => handler.OnPointerEnter(data));
                }
            }
        }

        /// <summary>
        /// Clicks a UI object: moves the pointer onto it, selects the nearest interactable Selectable at or above it
        /// (OnDeselect to the one selected before, OnSelect to the new one; clicking elsewhere deselects), then sends
        /// OnPointerClick to the components of the nearest object at or above it that has a click handler. Toggle flips
        /// and Button calls onClick that way, when active and interactable.
        /// </summary>
        public static void Click(GameObject target)
        {
            PointerOver(target);
            PointerEventData data = new PointerEventData(null);

            GameObject selectableObject = Nearest<Selectable>(target);
            GameObject newSelected = selectableObject;
            if (newSelected != null && !newSelected.GetComponent<Selectable>().IsInteractable())
            {
                newSelected = null;
            }
            if (newSelected != selected)
            {
                if (selected != null)
                {
                    Send<IDeselectHandler>(selected, handler => handler.OnDeselect(data));
                }
                selected = newSelected;
                if (selected != null)
                {
                    Send<ISelectHandler>(selected, handler => handler.OnSelect(data));
                }
            }

            GameObject clicked = Nearest<IPointerClickHandler>(target);
            if (clicked != null)
            {
                Send<IPointerClickHandler>(clicked, handler => handler.OnPointerClick(data));
            }
        }

        /// <summary>
        /// Presses an immediate-mode button by its label: the click gets its own OnGUI pass, as the engine runs one for each
        /// input event, and in it the first GUILayout.Button with that label returns true.
        /// </summary>
        public static void PressButton(string label)
        {
            GUILayout.pressed = label;
            World.SendToRunning("OnGUI");
            GUILayout.pressed = null;
        }

        /// <summary>The object and its parents, nearest first.</summary>
        private static List<GameObject> WithParents(GameObject go)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            return chain;
        }

        /// <summary>The first object, from go up its parents, with a component of type T that receives events.</summary>
        private static GameObject Nearest<T>(GameObject go)
        {
            foreach (GameObject candidate in WithParents(go))
            {
                foreach (T component in candidate.GetComponents<T>())
                {
                    if (Receives(component))
                    {
                        return candidate;
                    }
                }
            }
            return null;
        }

        /// <summary>Calls action on each component of type T of the object that receives events.</summary>
        private static void Send<T>(GameObject go, Action<T> action)
        {
            foreach (T component in go.GetComponents<T>())
            {
                if (Receives(component))
                {
                    action(component);
                }
            }
        }

        /// <summary>A behaviour receives events while active and enabled; another component always.</summary>
        private static bool Receives(object component)
        {
            return !(component is Behaviour behaviour) || behaviour.isActiveAndEnabled;
        }
    }
}
