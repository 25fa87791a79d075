/*
 * Builds one to-do section from pooled UI prefabs under a shared parent, starting with a header
 * whose info label is hidden. Each later item is inserted directly after the section's previous
 * item. This keeps a section's rows together even when other content under the parent comes after
 * them. Recycle returns every item, header included, through its SwarmItem and empties the list.
 */
using Common.Utils;
using UnityEngine;

namespace Game {
    public class TodoSection {


        PrefabManager pool;
        RectTransform parent;
        TodoHeaderItem header;
        SimpleList<RectTransform> items = new SimpleList<RectTransform>();

        public TodoSection(RectTransform parent, PrefabManager pool) {
            this.parent = parent;
            this.pool = pool;
            RectTransform headerRectTransform = AddItem("TodoHeaderItem");
            header = headerRectTransform.GetComponent<TodoHeaderItem>();
            Assertion.AssertNotNull(header);
            header.HideInfoLabel();
        }

        public TodoHeaderItem Header {
            get {
                return header;
            }

            set {
                header = value;
            }
        }

        public RectTransform AddItem(string item) {
            GameObject itemView = pool.Request(item);
            RectTransform rectTransform = itemView.GetComponent<RectTransform>();
            Assertion.AssertNotNull(rectTransform);
            rectTransform.SetParent(parent);
            rectTransform.transform.localScale = VectorUtils.ONE;
            // Example: if the last added item sits at sibling index 3, the new one goes to index 4
            // and later siblings shift down; the very first item goes to the end.
            if (items.Count == 0) {
                rectTransform.SetAsLastSibling();
            } else {
                RectTransform lastAdded = items[items.Count - 1];
                rectTransform.SetSiblingIndex(lastAdded.GetSiblingIndex() + 1);
            }
            items.Add(rectTransform);
            return rectTransform;
        }

        public void Recycle() {
            for (int i = 0; i < items.Count; ++i) {
                SwarmItem swarmItem = items[i].GetComponent<SwarmItem>();
                Assertion.AssertNotNull(swarmItem);
                swarmItem.Recycle();
            }
            items.Clear();
        }
    }
}
