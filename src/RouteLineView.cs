using Common;
using UnityEngine;

namespace Game {
    /// <summary>
    /// The line drawn along one leg of a route, or along a preview leg while drawing or editing.
    /// A leg that cannot be walked is drawn in the unreachable colour when shown as normal.
    /// </summary>
    public class RouteLineView : MonoBehaviour {

        [SerializeField]
        private Color normalColor = Color.white;

        [SerializeField]
        private Color selectedColor = Color.yellow;

        [SerializeField]
        private Color unreachableColor = Color.red;

        private SwarmItem swarm;
        private RoutePath path;
        private bool selected;

        private Vector3[] positions = new Vector3[0];
        private Color color;

        private void Awake() {
            swarm = GetComponent<SwarmItem>();
        }

        /// <summary>
        /// Follows the leg's reachability from now on; a view reused for another leg ignores the
        /// leg it drew before.
        /// </summary>
        public void Init(RoutePath path) {
            this.path = path;
            path.AddReachableListener(delegate (bool reachable) {
                if (this.path == path) {
                    ResolveColor();
                }
            });
        }

        public void SetPositions(Vector3[] positions) {
            this.positions = positions;
        }

        public void Show() {
            gameObject.Activate();
        }

        public void Hide() {
            gameObject.Deactivate();
        }

        public void ShowAsNormal() {
            selected = false;
            ResolveColor();
        }

        public void ShowAsSelected() {
            selected = true;
            ResolveColor();
        }

        /// <summary>
        /// Drops the leg and goes back to the pool.
        /// </summary>
        public void Recycle() {
            path = null;
            positions = new Vector3[0];
            swarm.Recycle();
        }

        private void ResolveColor() {
            if (selected) {
                color = selectedColor;
            } else if (path != null && !path.Reachable) {
                color = unreachableColor;
            } else {
                color = normalColor;
            }
        }
    }
}
