/*
 * Keeps the live set of zones and keeps four views of it in step: a per-type list map, a
 * zone-to-view map, an R-tree of zone rectangles, and the Zone reference on each covered tile. New
 * rectangles from the create signal, and zones read by Deserialize, go first to ZoneMerger, which
 * may fold them into touching compatible zones; only otherwise does AddZone register a new zone,
 * and RemoveZone undoes each step. Object add and remove signals route objects on the managed
 * layers into the zone whose rectangle holds them. Awake registers named query resolvers that
 * OnDestroy removes, and the static helpers at the end call them. The grid is only assigned in
 * Start, so tile work assumes Start has already run.
 */
using Common.Query;
using Common.Serialize;
using Common.Signal;
using Common.Utils;
using Common.Xml;
using Common.Math;
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using RTree;
using System.Collections;
using System.Linq;
using System.Xml;

namespace Game
{
	/// <summary>
	/// Awake fetches the required SignalIntegrityHandler and asserts it is present, so the
	/// attribute keeps that lookup from failing.
	/// </summary>
	[RequireComponent(typeof(SignalIntegrityHandler))]
	class ZoneManager : AcademiaComponent
	{
		/// <summary>
		/// Pool that supplies and takes back the ZoneView objects; Awake asserts it was assigned.
		/// </summary>
		[SerializeField]
		private PrefabManager pool;
		
		private TileGrid grid;
		private SignalIntegrityHandler signalIntegrity;
		/// <summary>
		/// Built in Awake with the same tree instance, so the merger's deletes and re-inserts are
		/// seen by every lookup here.
		/// </summary>
		private ZoneMerger merger;
		
		/// <summary>
		/// Alpha given to every zone view while edit mode is on; the public OFF value is used when
		/// it is off.
		/// </summary>
		private const float ZONE_MODE_ON_ALPHA = 0.8f;
		public const float ZONE_MODE_OFF_ALPHA = 0.3f;

		private bool zoneEditMode;

		/// <summary>
		/// Zones grouped by type id; lists are created on first use by ResolveZoneList and stay in
		/// the map even once empty.
		/// </summary>
		private Dictionary<string, SimpleList<Zone>> zonesMap = new Dictionary<string, SimpleList<Zone>>();
		/// <summary>
		/// Holds one view per registered zone, so its keys double as the set of all live zones
		/// (Zones, OnClearAll and the requirement refreshes).
		/// </summary>
		private Dictionary<Zone, ZoneView> viewMap = new Dictionary<Zone, ZoneView>();
		
		/// <summary>
		/// Indexes each zone by the rectangle it had when inserted; a zone whose positions grow
		/// must be deleted and re-added, as ZoneMerger does.
		/// </summary>
		private RTree<Zone> zoneTree = new RTree<Zone>(4, 2);
		
		private static readonly InstanceWriter ZONE_WRITER = new InstanceWriter(typeof(Zone));
		private static readonly InstanceLoader ZONE_LOADER = new InstanceLoader(typeof(Zone));
		private const string POSITIONS = "Positions";
		private const string ENTRY = "Entry";
		
		/// <summary>
		/// Gender stamped on new toilet zones and matched by IsSameZone when deciding merges; ANY
		/// until the change signal arrives.
		/// </summary>
		private Gender toiletAutoGender = Gender.ANY;

		/// <summary>
		/// Supplies ids for zones built by CreateZone; ids read from saves are recorded through
		/// SaveGenerated.
		/// </summary>
		private IdGenerator idGenerator = new IdGenerator();
		
		/// <summary>
		/// Scratch lists reused by each call and cleared first, so a nested call would overwrite a
		/// caller's results.
		/// </summary>
		private SimpleList<ObjectData> objectsResultList = new SimpleList<ObjectData>();
		private SimpleList<Zone> zoneResults = new SimpleList<Zone>();
		private Rectangle rectangle = new Rectangle(0, 0, 0, 0);
		
		private static GetAutoYearLevel GET_AUTO_YEAR_LEVEL = new GetAutoYearLevel();
		
		private void Awake()
		{
			Assertion.AssertNotNull(pool);
			
			// The merger gets this manager and the shared tree so it can remove absorbed zones and
			// re-index the surviving one.
			merger = new ZoneMerger(this, zoneTree);
			
			signalIntegrity = GetComponent<SignalIntegrityHandler>();
			Assertion.AssertNotNull(signalIntegrity);
			signalIntegrity.Add(GameSignals.CREATE_ZONE, CreateZone);
			signalIntegrity.Add(GameSignals.REMOVE_ZONE, RemoveZone);
			signalIntegrity.Add(GameSignals.OBJECT_ADDED, OnObjectAdded);
			signalIntegrity.Add(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
			signalIntegrity.Add(GameSignals.TOGGLE_ZONE_EDIT_MODE_ON, ToggleZoneEditModeOn);
			signalIntegrity.Add(GameSignals.TOGGLE_ZONE_EDIT_MODE_OFF, ToggleZoneEditModeOff);
			signalIntegrity.Add(GameSignals.LANGUAGE_CHANGED, OnLanguageChanged);
			signalIntegrity.Add(GameSignals.CLEAR_ALL, OnClearAll);
			signalIntegrity.Add(GameSignals.CHANGE_TOILET_AUTO_GENDER, ChangeToiletAutoGender);
			signalIntegrity.Add(GameSignals.OUTDOOR_LABELS_CHANGED, OnOutdoorLabelsChanged);

			Common.Query.QuerySystem.RegisterResolver("GetFirstZone", (IQueryRequest request) => {
				string type = request.GetParameter("ZoneType") as string;
				return GetFirstZone(type);
			});
			Common.Query.QuerySystem.RegisterResolver("GetZonesOfType", (IQueryRequest request) => {
				string type = request.GetParameter("ZoneType") as string;
				// Hands back the stored list itself; a type that never had a zone gives null, as
				// ResolveZoneList's null check shows.
				return zonesMap.Find(type);
			});
			Common.Query.QuerySystem.RegisterResolver("GetZoneWithId", (IQueryRequest request) => {
				string type = request.GetParameter("ZoneType") as string;
				// The cast unboxes the parameter, so a request without an ID fails here.
				int id = (int) request.GetParameter("ID");
				return FindZone(type, id);
			});
			Common.Query.QuerySystem.RegisterResolver("GetZoneAtTilePosition", (IQueryRequest request) => {
				IntVector2 position = request.GetParameter("TilePosition") as IntVector2;
				return GetZoneAt(position);
			});
			Common.Query.QuerySystem.RegisterResolver("IsZoneEditMode", (IQueryRequest request) => {
				return zoneEditMode;
			});
			Common.Query.QuerySystem.RegisterResolver("GetNearestZone", (IQueryRequest request) => {
				string type = request.GetParameter("ZoneType") as string;
				IntVector2 position = request.GetParameter("TilePosition") as IntVector2;
				Func<Zone, bool> condition = request.GetParameter("ZoneCondition") as Func<Zone, bool>;
				return ResolveNearestZone(type, position, condition);
			});
			Common.Query.QuerySystem.RegisterResolver("GetAllZones", (IQueryRequest request) => {
				return Zones;
			});

			// Registers the manager itself for typed queries; OnDestroy removes both this provider
			// and the named resolvers.
			Common.QueryManager.RegisterProvider<GetZoneManager, ZoneManager>(request => this);
		}

		private void OnDestroy()
		{			
			Common.Query.QuerySystem.RemoveResolver("GetFirstZone");
			Common.Query.QuerySystem.RemoveResolver("GetZonesOfType");
			Common.Query.QuerySystem.RemoveResolver("GetZoneWithId");
			Common.Query.QuerySystem.RemoveResolver("GetZoneAtTilePosition");
			Common.Query.QuerySystem.RemoveResolver("IsZoneEditMode");
			Common.Query.QuerySystem.RemoveResolver("GetNearestZone");
			Common.Query.QuerySystem.RemoveResolver("GetAllZones");

			Common.QueryManager.RemoveProvider<GetZoneManager>();
		}
		
		private void Start()
		{
			grid = Common.Query.QuerySystem.Query<TileGrid>("GetTileGrid");
			Assertion.AssertNotNull(grid);
		}

		/// <summary>
		/// Min and max are inclusive tile corners, so (2,2) to (4,3) covers 3 by 2 tiles. If the
		/// merger absorbs the rectangle into existing zones, no new zone or id is created.
		/// </summary>
		private void CreateZone(ISignalParameters parameters)
		{
			string type = parameters.GetParameter("ZoneType") as string;
			IntVector2 min = (IntVector2) parameters.GetParameter("MinTilePosition");
			IntVector2 max = (IntVector2) parameters.GetParameter("MaxTilePosition");
			
			if (merger.TryMergeZone(type, min, max, toiletAutoGender))
			{
				return;
			}

			Zone zone = new Zone(type, idGenerator.Generate(), min, max);
			if (zone.Type == ZoneType.TOILET.Id)
			{
				zone.GenderIndex = toiletAutoGender.Index;
			}
			
			AddZone(zone);
		}

		/// <summary>
		/// Order matters: the zone is placed on its tiles and in the tree before objects are
		/// gathered, requirements are checked once objects are in, and ZONE_CREATED goes out last
		/// so listeners see a fully registered zone.
		/// </summary>
		private void AddZone(Zone newZone)
		{
			ResolveZoneList(newZone.Type).Add(newZone);

			TileItemStaticData zoneData = TileUtils.ResolveStaticData(newZone.Type);
			
			foreach (IntVector2 pos in newZone.Positions)
			{
				// The tile is used without a null check, so every position must lie on the grid.
				Tile tile = grid.GetTile(pos);
				// Each covered tile gets its own one-tile item of the zone's type; RemoveZone
				// takes it off again by type.
				TileItem item = new TileItem(zoneData, ObjectOrientation.DOWN, pos.x, pos.y, pos.x, pos.y);
				tile.Add(item);
				tile.Zone = newZone;
			}

			GameObject go = pool.Request("ZoneView");
			go.name = string.Format("{0} ({1})", newZone.Type, newZone.Id);
			ZoneView view = go.GetComponent<ZoneView>();
			view.Init(newZone, grid, pool);
			viewMap[newZone] = view;
			
			// Matches the current mode so a zone painted during editing looks like the rest.
			if (zoneEditMode)
			{
				view.SetAlpha(ZONE_MODE_ON_ALPHA);
			}
			else
			{
				view.SetAlpha(ZONE_MODE_OFF_ALPHA);
			}

			zoneTree.Add(newZone.Rectangle, newZone);
			
			AddObjectsInZone(newZone);

			newZone.CheckRequirements();
			
			Signal signal = GameSignals.ZONE_CREATED;
			signal.ClearParameters();
			signal.AddParameter("Zone", newZone);
			signal.Dispatch();
		}

		public void AddObjectsInZone(Zone zone)
		{
			AddObjectsInRectangle(zone, zone.Rectangle);
		}

		/// <summary>
		/// The rectangle can be smaller than the zone's: the merger passes only the newly painted
		/// block. Objects are kept only if they are on a managed layer and the zone's own
		/// IsWithinZone accepts them.
		/// </summary>
		public void AddObjectsInRectangle(Zone zone, Rectangle rectangle)
		{
			objectsResultList.Clear();
			ObjectsManager.GetObjectsInRectangle(rectangle, objectsResultList);

			for (int i = 0; i < objectsResultList.Count; i++)
			{
				ObjectData objectData = objectsResultList[i];
				if (!IsZoneManagedObject(objectData))
				{
					continue;
				}

				if (!zone.IsWithinZone(objectData))
				{
					continue;
				}

				zone.AddObject(objectData);
			}
		}

		/// <summary>
		/// Snapshot used by OnClearAll, since RemoveZone removes entries from viewMap and cannot
		/// run while that map is enumerated.
		/// </summary>
		private readonly SimpleList<Zone> removeList = new SimpleList<Zone>(50);
		
		private void RemoveZone(ISignalParameters parameters)
		{
			Zone zone = parameters.GetParameter("Zone") as Zone;
			RemoveZone(zone);
		}
		
		/// <summary>
		/// Reverses AddZone: the view goes back to the pool, the tiles lose their item and owner,
		/// and the zone leaves its type list and the tree before its objects are cleared and
		/// ZONE_REMOVED is sent. The merger relies on moving objects out before calling this.
		/// </summary>
		public void RemoveZone(Zone zone)
		{
			zone.IsActive = false;
			
			ZoneView view = viewMap.Find(zone);
			// A zone that was never added here has no view and trips this assertion.
			Assertion.AssertNotNull(view);
			view.Recycle();
			viewMap.Remove(zone);

			foreach (IntVector2 pos in zone.Positions)
			{
				Tile tile = grid.GetTile(pos);
				tile.Remove("Zones", zone.Type);
				tile.Zone = null;
			}
			
			ResolveZoneList(zone.Type).Remove(zone);
			// Deletes by the zone's current rectangle, so it must match the one used at insert.
			zoneTree.Delete(zone.Rectangle, zone);
			zone.ClearObjects();
			
			Signal signal = GameSignals.ZONE_REMOVED;
			signal.ClearParameters();
			signal.AddParameter("Zone", zone);
			signal.Dispatch();
		}

		/// <summary>
		/// With no zones in the tree there is nothing to attach to, so the object lookups are
		/// skipped.
		/// </summary>
		private void OnObjectAdded(ISignalParameters parameters)
		{
			if (zoneTree.Count == 0)
			{
				return;
			}
			
			ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
			if (objectData.TileData.WorkerTask || objectData.IsDismantleMarker())
			{
				return;
			}
			
			if (IsZoneManagedObject(objectData))
			{
				AddObjectToContainingZone(objectData);
			}
		}

		/// <summary>
		/// Only objects on the Objects, Dirt and Items layers count; worker-task tiles and
		/// dismantle markers are left out.
		/// </summary>
		private static bool IsZoneManagedObject(ObjectData objectData)
        {
			if (objectData.TileData.WorkerTask || objectData.IsDismantleMarker())
			{
				return false;
			}

			return "Objects" == objectData.Layer ||
				"Dirt" == objectData.Layer ||
				"Items" == objectData.Layer;
        }

		/// <summary>
		/// The tree returns zones overlapping the object's rectangle; the first one whose
		/// IsWithinZone accepts it takes the object and the search stops, so this path gives an
		/// object at most one zone.
		/// </summary>
		private void AddObjectToContainingZone(ObjectData objectData)
		{
			zoneResults.Clear();
			
			zoneTree.Intersects(objectData.Rectangle, zoneResults);
			for (int i = 0; i < zoneResults.Count; i++)
			{
				Zone zone = zoneResults[i];
				if (zone.IsWithinZone(objectData))
				{
					zone.AddObject(objectData);
					break;
				}
			}
			
			// Cleared again so the shared list does not keep zones alive after the call.
			zoneResults.Clear();
		}
		
		private void OnObjectRemoved(ISignalParameters parameters)
		{
			if (zoneTree.Count == 0)
			{
				return;
			}
			
			ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
			if (objectData.TileData.WorkerTask || objectData.IsDismantleMarker())
			{
				return;
			}
			
			if (IsZoneManagedObject(objectData))
			{
				RemoveFromContainingZone(objectData);
			}
		}
		
		/// <summary>
		/// Matches with ContainsObjectRectangle rather than IsWithinZone, and removes from the
		/// first matching zone only.
		/// </summary>
		private void RemoveFromContainingZone(ObjectData objectData)
		{
			zoneResults.Clear();

			zoneTree.Intersects(objectData.Rectangle, zoneResults);
			for (int i = 0; i < zoneResults.Count; i++)
			{
				Zone zone = zoneResults[i];
				if (zone.ContainsObjectRectangle(objectData))
				{
					zone.RemoveObject(objectData);
					break;
				}
			}
			
			zoneResults.Clear();
		}

		private SimpleList<Zone> ResolveZoneList(string zoneType)
		{
			SimpleList<Zone> zoneList = zonesMap.Find(zoneType);
			if (zoneList == null)
			{
				zoneList = new SimpleList<Zone>();
				zonesMap[zoneType] = zoneList;
			}
			
			return zoneList;
		}
		
		private bool HasZone(string zoneType)
		{
			SimpleList<Zone> zoneList = zonesMap.Find(zoneType);
			if (zoneList == null)
			{
				return false;
			}

			return zoneList.Count > 0;
		}

		/// <summary>
		/// Returns the first usable zone in the order zones were added to the type list, or null
		/// when none is usable.
		/// </summary>
		private Zone GetFirstZone(string zoneType)
		{
			SimpleList<Zone> zoneList = zonesMap.Find(zoneType);
			if (zoneList == null || zoneList.Count == 0)
			{
				return null;
			}

			for (int i = 0; i < zoneList.Count; i++)
			{
				if (zoneList[i].IsUsable)
				{
					return zoneList[i];
				}
			}
			
			return null;
		}

		/// <summary>
		/// Linear scan of one type's list; the same id under another type is not found.
		/// </summary>
		private Zone FindZone(string type, int id)
		{
			SimpleList<Zone> zoneList = zonesMap.Find(type);
			if (zoneList == null)
			{
				return null;
			}
			
			for (int i = 0; i < zoneList.Count; i++)
			{
				if (zoneList[i].Id == id)
				{
					return zoneList[i];
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Reads the owner reference that AddZone, RemoveZone and the merger keep on each tile.
		/// </summary>
		private Zone GetZoneAt(IntVector2 position)
		{
			Tile tile = TileUtils.ResolveTile(position);
			return tile.Zone;
		}

		private void ToggleZoneEditModeOn(ISignalParameters parameters)
		{
			zoneEditMode = true;
			SetViewsAlpha(ZONE_MODE_ON_ALPHA);
		}
		
		private void ShowZones()
		{
			foreach (KeyValuePair<Zone, ZoneView> kvp in viewMap)
			{
				ZoneView zone = kvp.Value;
				zone.Show();
			}
		}
		
		private void ToggleZoneEditModeOff(ISignalParameters parameters)
		{
			zoneEditMode = false;
			SetViewsAlpha(ZONE_MODE_OFF_ALPHA);
		}

		/// <summary>
		/// Only views that exist now are changed; AddZone picks the right alpha for later ones.
		/// </summary>
		private void SetViewsAlpha(float alpha)
		{
			foreach (KeyValuePair<Zone, ZoneView> kvp in viewMap)
			{
				ZoneView zone = kvp.Value;
				zone.SetAlpha(alpha);
			}
		}
		
		private void HideZones()
		{
			foreach (KeyValuePair<Zone, ZoneView> kvp in viewMap)
			{
				ZoneView zone = kvp.Value;
				zone.Hide();
			}
		}
		
		/// <summary>
		/// Only zones whose requirements are still incomplete are re-checked when the language
		/// changes.
		/// </summary>
		private void OnLanguageChanged(ISignalParameters parameters)
		{
			foreach (KeyValuePair<Zone, ZoneView> kvp in viewMap)
			{
				Zone zone = kvp.Key;
				if (!zone.RequirementsCompleted)
				{
					zone.CheckRequirements();
				}
			}
		}
		
		private void OnClearAll(ISignalParameters parameters)
		{
			removeList.Clear();
			foreach (KeyValuePair<Zone, ZoneView> kvp in viewMap)
			{
				removeList.Add(kvp.Key);
			}
			
			for (int i = 0; i < removeList.Count; i++)
			{
				RemoveZone(removeList[i]);
			}
			removeList.Clear();

			// Drops the merger's cached grid so it is looked up again on its next merge.
			merger.Reset();
		}
		
		private void ChangeToiletAutoGender(ISignalParameters parameters)
		{
			toiletAutoGender = parameters.GetParameter("Gender") as Gender;
			Assertion.AssertNotNull(toiletAutoGender);
		}
		
		private SimpleList<Zone> zoneListResult = new SimpleList<Zone>();
		private Point point = new Point(0, 0, 0);
		
		/// <summary>
		/// Searches the tree from the tile position with a limit of 100, keeping only zones of the
		/// given type that the caller's condition accepts, and returns the last entry the tree put
		/// in the list, or null when none matched.
		/// </summary>
		private Zone ResolveNearestZone(string zoneType, IntVector2 position, Func<Zone, bool> clientCondition)
		{
			point.x = position.x;
			point.y = position.y;
			
			zoneListResult.Clear();
			zoneTree.Nearest(point, 100, zoneListResult, 
				zone => zone.Type.EqualsString(zoneType) && clientCondition(zone));
			
			if (zoneListResult.Count > 0)
			{
				return zoneListResult[zoneListResult.Count - 1];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Every zone that has a view, which is every zone currently registered.
		/// </summary>
		private IEnumerable<Zone> Zones
		{
			get { return viewMap.Keys; }
		}
		
		private void OnOutdoorLabelsChanged(ISignalParameters parameters)
		{
			foreach (KeyValuePair<Zone, ZoneView> kvp in viewMap)
			{
				Zone zone = kvp.Key;
				zone.CheckRequirements();
			}
		}

		/// <summary>
		/// Writes zones type by type, in each list's order.
		/// </summary>
		public override void Serialize(XmlWriter writer)
		{
			foreach (KeyValuePair<string, SimpleList<Zone>> pair in zonesMap)
			{
				for (int i = 0; i < pair.Value.Count; i++)
				{
					WriteZone(writer, pair.Value[i]);
				}
			}
		}

		/// <summary>
		/// Each zone element holds the writer's properties followed by a Positions element with one
		/// Entry per covered tile.
		/// </summary>
		private static void WriteZone(XmlWriter writer, Zone zone)
		{
			ZONE_WRITER.Start(writer);
			ZONE_WRITER.WriteProperties(writer, zone);
			
			writer.WriteStartElement(POSITIONS);
			foreach (IntVector2 position in zone.Positions)
			{
				InstanceWriter.WriteIntVector2(writer, ENTRY, position);
			}
			writer.WriteEndElement();
			
			ZONE_WRITER.End(writer);
		}

		/// <summary>
		/// Only children tagged Zone are loaded; anything else is ignored.
		/// </summary>
		public override void Deserialize(SimpleXmlNode node)
		{
			for (int i = 0; i < node.Children.Count; i++)
			{
				SimpleXmlNode child = node.Children[i];
				if (child.TagName.Equals("Zone"))
				{
					LoadZone(child);
				}
			}
		}

		/// <summary>
		/// Rebuilds the zone from its properties and saved tiles and records its id with the
		/// generator. If the merger folds it into a zone already loaded, this object is never
		/// registered and its id is not used by any zone.
		/// </summary>
		private void LoadZone(SimpleXmlNode node)
		{
			Zone zone = new Zone();
			ZONE_LOADER.Load(node, zone);

			SimpleXmlNode posNode = node.FindFirstNodeInChildren(POSITIONS);
			if (posNode != null)
			{
				for (int i = 0; i < posNode.Children.Count; i++)
				{
					SimpleXmlNode entryNode = posNode.Children[i];
					if (entryNode.TagName == ENTRY)
					{
						IntVector2 pos = InstanceLoader.LoadIntVector2(entryNode);
						zone.Add(pos);
					}
				}
			}

			idGenerator.SaveGenerated(zone.Id);
			
			if (!merger.TryMergeZone(zone))
			{
				AddZone(zone);
			}
		}

		/// <summary>
		/// These helpers only work while a ZoneManager has its resolvers registered.
		/// </summary>
		public static SimpleList<Zone> GetZonesOfType(string zoneType)
		{
			IQueryRequest request = QuerySystem.Start("GetZonesOfType");
			request.AddParameter("ZoneType", zoneType);
			return QuerySystem.Complete<SimpleList<Zone>>(request);
		}
		
		public static Zone GetZoneWithId(string zoneType, int id)
		{
			IQueryRequest request = QuerySystem.Start("GetZoneWithId");
			request.AddParameter("ZoneType", zoneType);
			request.AddParameter("ID", id);
			return QuerySystem.Complete<Zone>(request);
		}

		public static Zone GetZoneAtTilePosition(IntVector2 position)
		{
			IQueryRequest request = QuerySystem.Start("GetZoneAtTilePosition");
			request.AddParameter("TilePosition", position);
			return QuerySystem.Complete<Zone>(request);
		}

		public static Zone GetNearestZone(string zoneType, IntVector2 position, Func<Zone, bool> zoneCondition)
		{
			IQueryRequest request = QuerySystem.Start("GetNearestZone");
			request.AddParameter("ZoneType", zoneType);
			request.AddParameter("TilePosition", position);
			request.AddParameter("ZoneCondition", zoneCondition);
			return QuerySystem.Complete<Zone>(request);
		}

		/// <summary>
		/// Decides whether an existing zone can absorb new painting of this type. Toilets must also
		/// match the current auto gender, and classrooms must have the year level returned by the
		/// auto year level query, which is asserted to be positive; other types need only the same
		/// type.
		/// </summary>
		public bool IsSameZone(Zone zone, string zoneType)
        {
			if (zone.Type == zoneType)
            {
				if (zoneType == ZoneType.TOILET.Id)
				{
					return zone.Gender == toiletAutoGender;
				}
				else if (zoneType == ZoneType.CLASS.Id)
                {
					int autoYearLevel = QueryManager.Query<GetAutoYearLevel, int>(GET_AUTO_YEAR_LEVEL);
					Assertion.Assert(autoYearLevel > 0);

					return ResolveClassroom(zone).YearLevel == autoYearLevel;
				}
				else
				{
					return true;
				}
			}

			return false;
        }

		/// <summary>
		/// Uses a Classroom component on the zone when there is one, and otherwise asks
		/// ClassroomManager by zone id.
		/// </summary>
		private static Classroom ResolveClassroom(Zone zone)
        {
			Assertion.Assert(zone.Type == ZoneType.CLASS.Id);

			Classroom classroom = zone.GetComponent<Classroom>();
			if (classroom != null)
            {
				return classroom;
            }

			return ClassroomManager.GetClassroomWithZoneId(zone.Id);
		}

		/// <summary>
		/// Clears the list and fills it with zones whose tree rectangles lie inside the given
		/// rectangle.
		/// </summary>
		public void ResolveZonesContainedIn(Rectangle rectangle, SimpleList<Zone> resultList)
        {
			resultList.Clear();
			zoneTree.Contains(rectangle, resultList);
		}
	}
}
