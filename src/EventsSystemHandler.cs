/*
 * Exposes the assigned EventSystem to other code through the "GetEventSystem" query. The resolver
 * is registered on Awake and removed on destroy.
 */
using Common;
using Common.Query;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    class EventsSystemHandler : MonoBehaviour
    {
        [SerializeField]
        private EventSystem eventSystem;

        public EventsSystemHandler()
        {
        }

        private void Awake()
        {
            Assertion.AssertNotNull(eventSystem);

            QuerySystem.RegisterResolver("GetEventSystem", (IQueryRequest request) => eventSystem);
        }

        private void OnDestroy()
        {
            QuerySystem.RemoveResolver("GetEventSystem");
        }
    }
}
