/*
 * Holds the tiles of one path, keyed by the hash of their position, together with a reachable flag
 * that listeners can observe through UniRx.
 */
using System;
using Common;
using Common.Math;
using UniRx;

namespace Game {
    public class RoutePath {

        private ReactiveProperty<bool> reachable = new ReactiveProperty<bool>();
        private ListDictionary<int, Tile> pathContainer = new ListDictionary<int, Tile>();

        public bool Reachable {
            get {
                return reachable.Value;
            }

            set {
                reachable.Value = value;
            }
        }

        /// <summary>
        /// The listener is subscribed to the ReactiveProperty, which passes it the current value on
        /// subscribing and then each changed value.
        /// </summary>
        public void AddReachableListener(Action<bool> listener) {
            reachable.Subscribe(listener);
        }

        public ListDictionary<int, Tile> PathContainer {
            get { return pathContainer; }
        }

        public int Count {
            get { return pathContainer.Count; }
        }

        public Tile GetAt(int index) {
            return pathContainer.GetAt(index);
        }

        public bool Contains(IntVector2 position) {
            // The lookup uses the same position hash as Add, so a position matches the tile that
            // was added at that position.
            return pathContainer.ContainsKey(position.GetHashCode());
        }

        public void Clear() {
            pathContainer.Clear();
        }

        public void Add(Tile tile) {
            pathContainer.Add(tile.Position.GetHashCode(), tile);
        }

        public Tile[] GetTiles() {
            return pathContainer.Values;
        }
    }
}
