/*
 * Tracks dirt on floor tiles through signals. ADD_DIRT creates a dirt object on a floor tile if
 * needed and raises its value, and CLEAN_DIRT resets it. The object added and removed signals
 * attach or drop the DirtData component. Dirt at DIRT_LEVEL1 or more sits in a set that janitors
 * draw random targets from, while a coroutine frees reservations whose janitor has left the tile.
 * Saved DirtData is kept by object id after loading and joined to its object when that object is
 * added. ADD_DIRT needs DESERIALIZATION_DONE to have resolved the grid first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System;
using Common;
using Common.Math;
using Common.Signal;
using Common.Xml;
using UniRx;
using UnityEngine;
using ISignalParameters = Common.Signal.ISignalParameters;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    internal class DirtManager : SignalHandlerAcademiaComponent
    {
        protected override void Awake()
        {
            base.Awake();

            AddSignalListener(GameSignals.ADD_DIRT, AddDirt);
            AddSignalListener(GameSignals.CLEAN_DIRT, CleanDirt);
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
            AddSignalListener(GameSignals.CLEAR_ALL, ClearAll);

            // The tile grid is looked up only here; AddDirt and the reservation loop both use the
            // field it sets.
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, ResolveGrid);
        }

        private void Start()
        {
            // Runs the reservation-clearing loop through the main thread dispatcher for as long as
            // the application plays.
            MainThreadDispatcher.StartUpdateMicroCoroutine(ClearDirtReservationIndefinitely());
        }

        /// <summary>
        /// Each pass releases the Cleaner of any listed dirt whose janitor is not standing on the
        /// dirt's min tile, checking one dirt per frame.
        /// </summary>
        private IEnumerator ClearDirtReservationIndefinitely()
        {
            while (Application.isPlaying)
            {
                // The set is copied first because the loop yields between items, and signals may
                // change the source set in the meantime, which would break iteration over it
                // directly.
                clearReservationSet.Clear();
                foreach (var dirt in dirtToCleanSet)
                {
                    clearReservationSet.Add(dirt);
                }

                foreach (var dirt in clearReservationSet)
                {
                    if (grid == null) continue;
                    if (dirt.Cleaner == null) continue;
                    // If the janitor's world position maps to no tile, or to a tile other than the
                    // dirt's MinPos, the reservation is dropped so that another janitor can claim
                    // the dirt.
                    Tile cleanerTile = grid.ResolveTileAtWorld(dirt.Cleaner.Character.WorldPosition);
                    if (cleanerTile == null || !cleanerTile.Position.Equals(dirt.ObjectData.MinPos))
                    {
                        dirt.Cleaner = null;
                    }

                    yield return null;
                }

                yield return null;
            }

        }

        private void ResolveGrid(ISignalParameters parameters)
        {
            grid = TileUtils.ResolveTileGrid();
        }

        private void AddDirt(ISignalParameters parameters)
        {
            IntVector2 minPosition = parameters.GetParameter("MinTilePosition") as IntVector2;

            Tile tile = grid.GetTile(minPosition);
            // Dirt only builds up on tiles that hold a Floor item; other tiles ignore the signal.
            if (!tile.Contains("Floor")) return;

            if (!tile.Contains(DIRT))
            {
                // The asserts below expect this dispatch to have placed the dirt item on the tile
                // by the time it returns.
                AddDirtObject(minPosition);
            }

            TileItem tileItem = tile.GetItem(DIRT);
            Assertion.AssertNotNull(tileItem);
            ObjectData objectData = tileItem.ObjectData;
            Assertion.AssertNotNull(objectData);

            DirtData dirtData = ResolveDirtData(objectData);
            // If DirtAccumulationAmount were 10, three calls on a clean tile reach 30, which is
            // past DIRT_LEVEL1 (26), so the dirt joins the clean set below.
            dirtData.AddValue(DIRT_ACCUMULATION_AMOUNT.Value);

            UpdateDirtView(tileItem, dirtData);
            AddToCleanSet(dirtData);
        }

        private void UpdateDirtView(TileItem tileItem, DirtData dirtData)
        {
            // The cast requires the dirt item's view to be a DirtTileItemView.
            var view = (DirtTileItemView)tileItem.View;
            view.UpdateDirt(dirtData.DirtValue);
        }

        private void UpdateDirtView(DirtData dirtData)
        {
            var view = (DirtTileItemView)dirtData.ObjectData.View;
            Assertion.AssertNotNull(view);
            
            view.UpdateDirt(dirtData.DirtValue);
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = parameters.GetParameter("ObjectData") as ObjectData;
            if (DIRT != objectData.TileDataId)
            {
                return;
            }

            // Only dirt objects get here; resolving also reattaches saved data loaded in
            // Deserialize, and the view is then redrawn with the stored value.
            DirtData dirtData = ResolveDirtData(objectData);
            Assertion.AssertNotNull(dirtData);
            UpdateDirtView(dirtData);
            AddToCleanSet(dirtData);
        }

        /// <summary>
        /// Only dirt at DIRT_LEVEL1 or above is queued, and repeats are ignored, so a tile is
        /// listed once however often dirt is added.
        /// </summary>
        private void AddToCleanSet(DirtData dirtData)
        {
            if (dirtData.DirtValue < DirtData.DIRT_LEVEL1)
            {
                return;
            }

            if (dirtToCleanSet.Contains(dirtData))
            {
                return;
            }

            dirtToCleanSet.Add(dirtData);
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            var objectData = parameters.GetParameter("ObjectData") as ObjectData;
            if (objectData.TileDataId != DIRT)
            {
                return;
            }

            // The component is taken off the object and its map entry removed, so a later dirt
            // object with the same id starts from new data unless saved data for that id is
            // pending.
            DirtData removedDirtData = objectData.GetComponent<DirtData>();
            if (removedDirtData != null)
            {
                dirtToCleanSet.Remove(removedDirtData);
            }

            objectData.RemoveComponent<DirtData>();
            dirtDataMap.Remove(objectData.ObjectId);
        }

        /// <summary>
        /// Drops all tracked, pending and queued dirt data. clearReservationSet is left as it is
        /// and is refilled on the loop's next pass.
        /// </summary>
        private void ClearAll(ISignalParameters parameters)
        {
            dirtDataMap.Clear();
            loadedDirtData.Clear();
            dirtToCleanSet.Clear();
        }

        /// <summary>
        /// Looks up dirt data in a fixed order. It first uses the component already on the object.
        /// Next it uses data loaded from a save for that object id, which is moved into dirtDataMap
        /// and bound to the object. Then it uses an existing map entry, reattached if the object
        /// lacks it. Last, it creates a new zero-value instance that is attached and mapped.
        /// </summary>
        private DirtData ResolveDirtData(ObjectData objectData)
        {
            var dirtData = objectData.GetComponent<DirtData>();
            
            if (dirtData != null)
            {
                return dirtData;
            }

            dirtData = loadedDirtData.Find(objectData.ObjectId);
            
            if (dirtData != null)
            {
                objectData.AddComponent(dirtData);

                dirtData.ObjectData = objectData;
                loadedDirtData.Remove(objectData.ObjectId);
                dirtDataMap.Add(objectData.ObjectId, dirtData);
                return dirtData;
            }

            if (dirtDataMap.ContainsKey(objectData.ObjectId))
            {
                var oldDirtData = dirtDataMap[objectData.ObjectId];
                Assertion.AssertNotNull(oldDirtData.ObjectData);
                if (objectData.GetComponent<DirtData>() == null)
                {
                    objectData.AddComponent(oldDirtData);
                }
                return oldDirtData;
            }

            {
                DirtData newDirtData = new DirtData(objectData);
                objectData.AddComponent(newDirtData);
                dirtDataMap.Add(objectData.ObjectId, newDirtData);
                return newDirtData;
            }
        }

        /// <summary>
        /// Sets the value to 0 through the setter, takes the dirt out of the clean set and redraws
        /// its view.
        /// </summary>
        private void CleanDirt(ISignalParameters parameters)
        {
            var objectData = parameters.GetParameter("ObjectData") as ObjectData;
            Assertion.Assert(objectData.TileDataId == DIRT);
            
            DirtData dirtData = ResolveDirtData(objectData);
            Assertion.AssertNotNull(dirtData);
            dirtData.DirtValue = 0;
            
            dirtToCleanSet.Remove(dirtData);
            UpdateDirtView(dirtData);
        }

        /// <summary>
        /// Asks for a new dirt object at the given tile, facing DOWN, by dispatching ADD_OBJECT
        /// with the dirt static data. The shared signal's parameters are cleared first so that none
        /// from an earlier dispatch remain.
        /// </summary>
        private void AddDirtObject(IntVector2 minTilePos)
        {
            Signal signal = GameSignals.ADD_OBJECT;
            signal.ClearParameters();

            var tileItemStaticData = TileUtils.ResolveStaticData(DIRT);

            signal.AddParameter("TileItemStaticData", tileItemStaticData);
            signal.AddParameter("MinTilePosition", minTilePos);
            signal.AddParameter("Orientation", ObjectOrientation.DOWN);
            signal.Dispatch();
        }

        /// <summary>
        /// Returns null when nothing needs cleaning. Otherwise Random.Range with int bounds
        /// excludes the upper bound, so with 4 entries the index is 0 to 3, and ElementAt walks the
        /// set to that position.
        /// </summary>
        public ObjectData GetRandomDirtToClean()
        {
            if (dirtToCleanSet.Count == 0) return null;
            int randomIndex = UnityEngine.Random.Range(0, dirtToCleanSet.Count);
            return dirtToCleanSet.ElementAt(randomIndex).ObjectData;
        }

        /// <summary>
        /// Writes one DirtData element per tracked dirt after the base data.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            base.Serialize(writer);
            foreach (var kv in dirtDataMap)
            {
                DIRT_DATA_WRITER.Write(writer, kv.Value);
            }
        }

        /// <summary>
        /// Only DirtData children are read. Each is loaded into a fresh instance and kept by its
        /// ObjectId until ResolveDirtData meets an object with that id; a repeated id keeps the
        /// last one read.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            base.Deserialize(node);
            for (int i = 0; i < node.Children.Count; i++)
            {
                SimpleXmlNode xmlNode = node.Children[i];
                if (DIRT_DATA == xmlNode.TagName)
                {
                    var dirtData = new DirtData();
                    DIRT_DATA_LOADER.Load(xmlNode, dirtData);
                    loadedDirtData[dirtData.ObjectId] = dirtData;
                }
            }
        }

        private const string DIRT_DATA = "DirtData";
        private const string DIRT = "Dirt";
        
        private static IntGameVariable DIRT_ACCUMULATION_AMOUNT = new IntGameVariable("DirtAccumulationAmount");

        private static readonly InstanceWriter DIRT_DATA_WRITER = new InstanceWriter(typeof(DirtData));
        
        private static readonly InstanceLoader DIRT_DATA_LOADER = new InstanceLoader(typeof(DirtData));

        private static string[] FLOOR_TILES = new string[] { DIRT };

        private TileGrid grid;

        /// <summary>
        /// Dirt at DIRT_LEVEL1 or above that janitors can be sent to. AddToCleanSet fills it, and
        /// cleaning, removal or ClearAll empty it.
        /// </summary>
        private HashSet<DirtData> dirtToCleanSet = new HashSet<DirtData>();
        /// <summary>
        /// All DirtData attached to live objects, keyed by object id; this is what gets saved.
        /// </summary>
        private Dictionary<int, DirtData> dirtDataMap = new Dictionary<int, DirtData>();

        private HashSet<DirtData> clearReservationSet = new HashSet<DirtData>();

        /// <summary>
        /// Saved dirt data not yet matched to an object, keyed by object id.
        /// </summary>
        private Dictionary<int, DirtData> loadedDirtData = new Dictionary<int, DirtData>();
    }
}
