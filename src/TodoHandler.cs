/*
 * Keeps the to-do sections shown under one content root. Other code creates a section through the
 * AddTodoSection query, passing a Label parameter that becomes the header text. It removes one by
 * dispatching REMOVE_TODO_SECTION with the section under the Section parameter. The resolver is
 * unregistered on destroy so the query no longer reaches a destroyed component.
 */
using Common.Query;
using Common.Signal;
using Common.Utils;
using UnityEngine;

namespace Game {
    public class TodoHandler : SignalHandlerAcademiaComponent {

        [SerializeField] PrefabManager pool;
        [SerializeField] RectTransform contentRoot;

        SimpleList<TodoSection> sections = new SimpleList<TodoSection>();

        protected override void Awake() {
            base.Awake();
            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(contentRoot);

            QuerySystem.RegisterResolver("AddTodoSection", (IQueryRequest request) => {
                string headerLabel = request.GetParameter("Label") as string;
                return AddTodoSection(headerLabel);
            });

            AddSignalListener(GameSignals.REMOVE_TODO_SECTION, RemoveTodoSection);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            QuerySystem.RemoveResolver("AddTodoSection");
        }

        TodoSection AddTodoSection(string headerLabel) {
            TodoSection section = new TodoSection(contentRoot, pool);
            section.Header.Label = headerLabel;
            sections.Add(section);
            return section;
        }

        void RemoveTodoSection(ISignalParameters parameters) {
            TodoSection section = parameters.GetParameter("Section") as TodoSection;
            // Returns the section's pooled views before it is dropped from the list.
            section.Recycle();
            sections.Remove(section);
        }
    }
}
