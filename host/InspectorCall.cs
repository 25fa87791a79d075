using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// An editor-wired call of a control, as the engine keeps it: the target component and its method
    /// name, hooked when the control wakes. A button calls it on click, a toggle with its new value (a
    /// property is named "set_Name"), a text box with the typed text, a slider with its new value. Instantiate copies it with the
    /// target remapped into the copy, so a prefab's controls call their own copy's components.
    /// </summary>
    public sealed class InspectorCall : MonoBehaviour
    {
        /// <summary>
        /// What a text box calls when the player has typed into it.
        /// </summary>
        public static readonly Dictionary<InputField, Action<string>> EDITS = new Dictionary<InputField, Action<string>>();

        [SerializeField] private Component target;
        [SerializeField] private string method;

        /// <summary>
        /// Wires the call on the control object.
        /// </summary>
        public static void Wire(GameObject control, Component target, string method)
        {
            if (target == null)
            {
                return;
            }
            InspectorCall call = control.AddComponent<InspectorCall>();
            call.target = target;
            call.method = method;
        }

        private void Awake()
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            Assertion.AssertNotNull(info, "No method " + method + " on " + target.GetType().Name);
            Component component = target;
            InputField field = GetComponent<InputField>();
            Toggle toggle = GetComponent<Toggle>();
            Slider slider = GetComponent<Slider>();
            if (field != null)
            {
                EDITS[field] = text => info.Invoke(component, new object[] { text });
            }
            else if (toggle != null)
            {
                toggle.onValueChanged.AddListener(value => info.Invoke(component, new object[] { value }));
            }
            else if (slider != null)
            {
                slider.onValueChanged.AddListener(value => info.Invoke(component, new object[] { value }));
            }
            else
            {
                GetComponent<Button>().onClick.AddListener(() => info.Invoke(component, null));
            }
        }
    }
}
