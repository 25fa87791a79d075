/*
 * Opens a student's profile when the student is touched, unless the pointer is over a UI element
 * or zone edit mode is on. It also manages the student's input layer element. Adding registers it
 * directly through the registration component, and removing dispatches a signal; Student calls
 * these from Init and Recycle.
 */
using Common.Query;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    [RequireComponent(typeof(BoundedTouchRoutines))]
    internal class StudentPointerListener : AcademiaComponent
    {
        [SerializeField] private Student student = null;
        [SerializeField] private InputLayerElement inputLayerElement = null;
        [SerializeField] private InputLayerElementRegistration inputLayerRegistration = null;

        private EventSystem eventSystem;

        private void Awake()
        {
            Assertion.AssertNotNull(student);
            Assertion.AssertNotNull(inputLayerElement);
            Assertion.AssertNotNull(inputLayerRegistration);

            // Queried once here, so the event system resolver must be registered before this
            // component wakes.
            eventSystem = QuerySystem.Query<EventSystem>("GetEventSystem");

            BoundedTouchRoutines touchRoutines = GetComponent<BoundedTouchRoutines>();
            touchRoutines.AddTouchedInsideAction(OnSelect);
        }

        public void AddInputLayerElement()
        {
            inputLayerRegistration.Register();
        }

        public void RemoveInputLayerElement()
        {
            Common.Signal.Signal signal = GameSignals.REMOVE_CHARACTER_INPUT_LAYER_ELEMENT;
            signal.ClearParameters();
            signal.AddParameter("InputLayerElement", inputLayerElement);
            signal.Dispatch();
        }

        /// <summary>
        /// Both early returns keep a tap aimed at the UI, or made while editing zones, from also
        /// selecting the student.
        /// </summary>
        private void OnSelect()
        {
            if (eventSystem.IsPointerOverGameObject())
            {
                return;
            }

            if (QuerySystem.Query<bool>("IsZoneEditMode"))
            {
                return;
            }

            Common.Signal.Signal signal = GameSignals.OPEN_STUDENT_PROFILE;
            signal.ClearParameters();
            signal.AddParameter("Student", student);
            signal.Dispatch();
        }
    }
}
