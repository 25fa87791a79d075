/*
 * Shows one position marker of a route. Init stores the tile and its index and labels the marker
 * with the index plus one, and the ShowAs methods switch the sprite and sorting order for plain,
 * loop, vice-versa or unreachable markers. Loop and vice-versa markers sort above normal ones, and
 * like unreachable markers they hide the number. Hovering enlarges the sprite, and Recycle resets
 * the marker and returns it to its SwarmItem.
 */
using Common;
using Common.Math;
using Common.Signal;
using UnityEngine;

namespace Game {
    public class RoutePositionView : AcademiaComponent {

        /// <summary>
        /// Hovering scales x and y by 1.3 and leaves z unchanged; ShowAsNormal restores
        /// VectorUtils.ONE.
        /// </summary>
        private static readonly Vector3 HOVERED_SCALE = new Vector3(1.3f, 1.3f, 1f);

        private const int NORMAL_WAYPOINT_SORTING_ORDER = 5;
        /// <summary>
        /// Terminal markers use order 6, so they draw over normal markers at order 5.
        /// </summary>
        private const int TERMINAL_WAYPOINT_SORTING_ORDER = 6;

        [SerializeField] private StreamedSprite streamedSprite;
        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private TMPro.TextMeshProUGUI numberLabel;

        private SwarmItem swarm;

        private readonly IntVector2 position = new IntVector2();
        private int index = -1; // the index of the position within the whole path.

        private void Awake() {
            Assertion.AssertNotNull(streamedSprite);
            Assertion.AssertNotNull(spriteRenderer);
            Assertion.AssertNotNull(numberLabel);

            HideNumber();

            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
        }

        public void Init(IntVector2 position, int index) {
            this.position.Set(position);
            this.index = index;
            // The label is one-based, so index 0 shows "1".
            numberLabel.text = (index + 1).ToString();

            ShowNumber();
        }

        public void ShowAsWaypoint() {
            streamedSprite.ChangeSprite("RouteWaypoint");
            spriteRenderer.sortingOrder = NORMAL_WAYPOINT_SORTING_ORDER;
            ShowNumber();
        }

        public void ShowAsLoop() {
            streamedSprite.ChangeSprite("RouteWaypointLoop");
            spriteRenderer.sortingOrder = TERMINAL_WAYPOINT_SORTING_ORDER;
            HideNumber();
        }

        public void ShowAsViceVersa() {
            streamedSprite.ChangeSprite("RouteWaypointViceVersa");
            spriteRenderer.sortingOrder = TERMINAL_WAYPOINT_SORTING_ORDER;
            HideNumber();
        }

        public void ShowAsUnreachable() {
            streamedSprite.ChangeSprite("RouteWaypointUnreachable");
            spriteRenderer.sortingOrder = NORMAL_WAYPOINT_SORTING_ORDER;
            HideNumber();
        }

        public void Recycle() {
            // Position and index are reset before the object goes back to its swarm.
            position.Set(-1000, -1000);
            index = -1;
            swarm.Recycle();
        }

        public IntVector2 Position {
            get { return position; }
        }

        public void HideNumber() {
            numberLabel.gameObject.Deactivate();
        }

        public void ShowNumber() {
            numberLabel.gameObject.Activate();
        }

        public void SetNumber(int number) {
            numberLabel.text = number.ToString();
        }

        public void ShowAsHovered() {
            spriteRenderer.transform.localScale = HOVERED_SCALE;
        }

        public void ShowAsNormal() {
            spriteRenderer.transform.localScale = VectorUtils.ONE;
        }

    }
}
