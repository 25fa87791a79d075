namespace Game {
    using System.Collections.Generic;
    using Common;
    using Common.Math;
    using Common.Query;
    using Common.Utils;
    using UnityEngine;

    /// <summary>
    /// A structure for storing characters within a <see cref="Tile"/>.
    /// </summary>
    public class CharacterSlot {
        /// <summary>
        /// Shared by all slots; entries are recycled when a reservation is cleared.
        /// </summary>
        private static readonly Pool<ReserveeEntry> RESERVEE_POOL = new Pool<ReserveeEntry>();
        /// <summary>
        /// -1 marks a value not yet queried. It is filled on first use and shared by all slots.
        /// </summary>
        private static float REAL_SECONDS_PER_GAME_MINUTE = -1;
        private static readonly FloatGameVariable MAX_RESERVATION_GAME_MINUTES =
            new FloatGameVariable("MaxReservationGameMinutes");

        private GameObject occupant;
        private string occupantName;
        private readonly RTree.Rectangle rectangle;
        private readonly Tile tile;
        private readonly IntVector2 position = new IntVector2();
        /// <summary>
        /// Keyed by ObjectId; adding the same id again replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<int, CharacterSlotEntry> entries = new Dictionary<int, CharacterSlotEntry>(); // Queue, but we want random access.
        private Dictionary<GameObject, ReserveeEntry> reserveeMap = new Dictionary<GameObject, ReserveeEntry>();
        private SimpleList<GameObject> clearReservationList = new SimpleList<GameObject> ();

        /// <summary>
        /// Initializes a new instance of the <see cref="Game.CharacterSlot"/> class.
        /// </summary>
        /// <param name="tile">The <see cref="Tile"/> in which this instance is attached to.</param>
        public CharacterSlot(Tile tile) {
            this.tile = tile;
            Assertion.AssertNotNull(this.tile);
            position.Set(tile.Position);

            // A zero-size rectangle at the tile's position, so the slot is a single point for
            // RTree queries.
            rectangle = new RTree.Rectangle(position.x, position.y, position.x, position.y, 0f, 0f);
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="CharacterSlot"/> has an occupant.
        /// </summary>
        /// <value>
        ///   <c>true</c> if occupied; otherwise, <c>false</c>.
        /// </value>
        public bool Occupied {
            get {
                return occupant != null;
            }
        }

        public IntVector2 Position {
            get {
                return position;
            }
        }

        /// <summary>
        /// Adds a reservation to this <see cref="CharacterSlot"/>.
        /// </summary>
        /// <param name="reservee">The <see cref="GameObject"/> to add.</param>
        public void AddReservation(GameObject reservee) {
            // A repeat reservation, or one by the current occupant, does nothing.
            if (ReservedBy(reservee)) {
                return;
            }

            if (IsOccupiedBy(reservee)) {
                return;
            }

            // Another character may not reserve a slot that is already occupied.
            Assertion.Assert(!Occupied, reservee);

            // A repeat call returns early, so an existing entry is never overwritten and lost to
            // the pool.
            reserveeMap[reservee] = ResolveNewReservee(reservee);
        }

        private static ReserveeEntry ResolveNewReservee(GameObject reservee) {
            ReserveeEntry entry = RESERVEE_POOL.Request();
            entry.Init(reservee);
            return entry;
        }

        /// <summary>
        /// Occupy this <see cref="CharacterSlot"/> with the given <paramref name="newOccupant"/>.
        /// </summary>
        /// <param name="newOccupant">The new occupant of this slot.</param>
        public void Occupy(GameObject newOccupant) {
            if (Occupied && occupant == newOccupant) {
                return;
            }

            if (occupant != null) {
                // A conflict only while the old occupant is still inside the tile. One that has
                // walked away is released.
                if (tile.Contains(occupant.transform.position)) {
                    Assertion.Assert(false, "Can't occupy. Someone else is occupying the slot: " + occupant.name, newOccupant);
                } else {
                    Release(occupant);
                }
            }

            // The new occupant must already stand inside the tile.
            Assertion.Assert(tile.Contains(newOccupant.transform.position),
                "{0}; {1}; {2}".FormatWith(tile.Cell.BottomLeftWorldPosition, tile.Cell.TopRightWorldPosition, newOccupant.transform.position), newOccupant);

            occupant = newOccupant;
            occupantName = newOccupant.name;

            // Occupying ends every pending reservation, returning the entries to the pool.
            ClearAllReservation();
        }

        private void ClearAllReservation() {
            foreach(KeyValuePair<GameObject, ReserveeEntry> pair in reserveeMap) {
                RESERVEE_POOL.Recycle(pair.Value);
            }
            // Cleared after the loop, since the map cannot change while it is being enumerated.
            reserveeMap.Clear();
        }

        /// <summary>
        /// Releases this <see cref="CharacterSlot"/> if the <see cref="occupant"/> has gone.
        /// Occupant is considered gone when it is no longer inside the <see cref="tile"/>.
        /// </summary>
        public void ReleaseIfOccupantHasGone() {
            if (!Occupied) {
                return;
            }

            if (tile.Contains(occupant.transform.position)) {
                return;
            }

            Release(occupant);
        }

        /// <summary>
        /// Clears the reservation of this slot if it is reserved too long.
        /// </summary>
        public void ClearReservationIfReservedTooLong() {
            if (!Reserved) {
                return;
            }

            if (REAL_SECONDS_PER_GAME_MINUTE < 0) {
                REAL_SECONDS_PER_GAME_MINUTE = QuerySystem.Query<float>("GetSecondsPerGameMinute");
            }

            // Example: 0.5 seconds per game minute and 60 game minutes allow 30 seconds of
            // reservation.
            float maxElapsedDuration = REAL_SECONDS_PER_GAME_MINUTE * MAX_RESERVATION_GAME_MINUTES.Value;

            // Expired keys are collected first because entries cannot be removed while enumerating
            // the map.
            clearReservationList.Clear();
            foreach(KeyValuePair<GameObject, ReserveeEntry> pair in reserveeMap) {
                // Measured in scaled Time.time, the same clock that LastReservationTime is
                // compared with.
                if (Time.time - pair.Value.LastReservationTime > maxElapsedDuration) {
                    clearReservationList.Add(pair.Key);
                }
            }

            for(int itemCtr = 0; itemCtr < clearReservationList.Count; itemCtr++) {
                ClearReservation(clearReservationList[itemCtr]);
            }

            // Clear remaining items in the clear reservation list for estethics.
            clearReservationList.Clear();
        }

        public bool IsOccupiedBy(GameObject occupantCompare) {
            return occupant == occupantCompare;
        }

        /// <summary>
        /// Clears with no owner check; use Release(GameObject) to have the owner asserted.
        /// </summary>
        public void Release() {
            occupant = null;
            occupantName = null;
        }

        public void ClearReservation(GameObject reservee) {
            if (!Reserved) {
                return;
            }

            ReserveeEntry entry = reserveeMap.Find(reservee);
            if (entry != null) {
                // Recycled before removal; the pooled entry may then be handed to another slot.
                RESERVEE_POOL.Recycle(entry);
                reserveeMap.Remove(reservee);
            }
        }

        /// <summary>
        /// Releases the occupant.
        /// </summary>
        /// <param name="occupantReleaser">The <see cref="GameObject"/> that wants to release the occupant.</param>
        public void Release(GameObject occupantReleaser) {
            if (occupant != null) {
                // Only the current occupant may release. An empty slot accepts any caller.
                Assertion.Assert(occupant == occupantReleaser, "{0} - {1}".FormatWith(occupant.name, occupantReleaser.name), occupantReleaser);
            }

            Release();
        }

        /// <summary>
        /// Add the specified <see cref="ObjectData"/> and its associated <paramref name="flagValue"/>.
        /// </summary>
        /// <param name="objectData">The object to add.</param>
        /// <param name="flagValue">The flag value associated with the object.</param>
        public void AddEntry(ObjectData objectData, int flagValue) {
            CharacterSlotEntry entry = new CharacterSlotEntry(objectData, flagValue);
            entries[objectData.ObjectId] = entry;
        }

        /// <summary>
        /// Removes the entry with the specified key and associated <paramref name="tileItemId"/>.
        /// </summary>
        /// <param name="objectId">The key to use when searching for a particular entry.</param>
        /// <param name="tileItemId">The <see cref="TileItem.ID"/> that must match the entry if found.</param>
        public void RemoveEntry(int objectId, string tileItemId) {
            CharacterSlotEntry entry = entries.Find(objectId);
            Assertion.AssertNotNull(entry);
            // The entry under this id must belong to the given tile item.
            Assertion.Assert(entry.TileItemId.Equals(tileItemId));

            entries.Remove(objectId);
        }

        /// <summary>
        /// Checks if this instance contains an <see cref="CharacterSlotEntry"/> with the specified key.
        /// </summary>
        /// <param name="objectId">The key to use when searching for a particular entry.</param>
        /// <returns><c>true</c> if the entry is found; otherwise, <c>false</c>.</returns>
        public bool ContainsObject(int objectId) {
            return entries.ContainsKey(objectId);
        }

        /// <summary>
        /// Checks if this instance contains an <see cref="CharacterSlotEntry"/> with the specified associated <paramref name="tileItemId"/>.
        /// </summary>
        /// <param name="tileItemId">The <see cref="TileItem.ID"/> to search for.</param>
        /// <returns><c>true</c> if the entry is found; otherwise, <c>false</c>.</returns>
        public bool ContainsObject(string tileItemId) {
            foreach (KeyValuePair<int, CharacterSlotEntry> pair in entries) {
                if (pair.Value.TileItemId.EqualsString(tileItemId)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the <see cref="ObjectData"/> by its <paramref name="objectName"/>.
        /// </summary>
        /// <param name="objectName">The name of the <see cref="ObjectData"/>.</param>
        /// <returns>The found <see cref="ObjectData"/>.</returns>
        public ObjectData GetObject(string objectName) {
            CharacterSlotEntry entry = GetEntry(objectName);
            if (entry == null) {
                return null;
            }

            return entry.ObjectData;
        }

        /// <summary>
        /// Gets the <see cref="CharacterSlotEntry"/> by its associated <see cref="ObjectData"/>'s name.
        /// </summary>
        /// <param name="objectName">The name of the <see cref="ObjectData"/>.</param>
        public CharacterSlotEntry GetEntry(string objectName) {
            // Returns the first match in dictionary order; with several entries for the same item,
            // which one comes back is not defined.
            foreach (KeyValuePair<int, CharacterSlotEntry> pair in entries) {
                if (pair.Value.TileItemId == objectName) {
                    return pair.Value;
                }
            }

            return null;
        }

        public bool IsEmpty {
            get {
                return entries.Count == 0;
            }
        }

        /// <summary>
        /// Gets the rectangle.
        /// </summary>
        /// <value>The rectangle.</value>
        public RTree.Rectangle Rectangle {
            get {
                return rectangle;
            }
        }

        /// <summary>
        /// Gets the tile.
        /// </summary>
        /// <value>The tile.</value>
        public Tile Tile {
            get {
                return tile;
            }
        }

        /// <summary>
        /// Determines whether the specified tile flag is owned by this instance.
        /// </summary>
        /// <param name="tileFlag">The tile flag to check.</param>
        /// <returns><c>true</c>, if tile flag is owned by this instance, <c>false</c> otherwise.</returns>
        public bool HasTileFlag(int tileFlag) {
            return tile.HasTileFlag(tileFlag);
        }


        public GameObject Occupant {
            get {
                return occupant;
            }
        }

        public bool Reserved {
            get {
                return reserveeMap.Count > 0;
            }
        }

        public bool ReservedBy(GameObject reservee) {
            return reserveeMap.ContainsKey(reservee);
        }

        public IEnumerable<KeyValuePair<int, CharacterSlotEntry>> Entries {
            get {
                // Exposes the live dictionary, so callers must not add or remove entries while
                // enumerating it.
                return entries;
            }
        }

        public int ReservationCount {
            get {
                return reserveeMap.Count;
            }
        }
    }
}
