/*
 * Draws one zone on the map. Each tile gets a pooled quad view, and the quads are folded into
 * pooled combined meshes in batches capped by vertex count. Pending tile views are returned to the
 * pool once their batch is built. The view also places and sizes a text label over the zone's
 * label bounds. While the zone's requirements are incomplete, it shows a blinking warning at the
 * zone's centre. Init wires the zone's callbacks and builds the first batches. OnPositionAdded and
 * OnZoneMerged extend them, and Recycle hands everything back to the pools.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Query;
using Common.Utils;
using TMPro;
using UnityEngine;

namespace Game {

    [RequireComponent(typeof(SwarmItem))]
    internal class ZoneView : AcademiaComponent, ZoneObserver {

        [SerializeField]
        private SpriteRenderer warningSprite;
        [SerializeField]
        private AlphaBlink warningSpriteBlink;
        [SerializeField]
        private Canvas zoneLabelCanvas;
        [SerializeField]
        private TextMeshProUGUI zoneLabelPro;

        private TileGrid grid;
        private PrefabManager pool;

        private Zone zone;
        private SwarmItem swarm;

        /// <summary>
        /// Tile views not yet recycled; Show and Hide act only on these, so they reach only tiles
        /// added since the last Init or merge.
        /// </summary>
        private SimpleList<ZoneTileView> tileViews = new SimpleList<ZoneTileView>();

        /// <summary>
        /// Every combiner taken from the pool for this zone, kept so SetAlpha and Recycle reach
        /// them all; currentCombiner is the one still collecting quads and is null between batches.
        /// </summary>
        private SimpleList<CombinedMesh>  combinedMeshes = new SimpleList<CombinedMesh>();
        private CombinedMesh currentCombiner;
        /// <summary>
        /// Vertices added to currentCombiner; reaching BATCHING_MAX_VERTEX_COUNT closes the batch,
        /// so with 4-vertex quads a batch holds 75 tiles.
        /// </summary>
        private int vertexCount;
        private const int BATCHING_MAX_VERTEX_COUNT = 300;

        /// <summary>
        /// Applied to each combiner when it is built, and kept so combiners built after a SetAlpha
        /// call get the latest value.
        /// </summary>
        private float alpha = 0.3f;

        /// <summary>
        /// Positions that already have a view, so a repeated add is ignored; only Recycle clears
        /// it.
        /// </summary>
        private HashSet<IntVector2> positions = new HashSet<IntVector2>();

        /// <summary>
        /// Label size in canvas units per tile: a label 3 tiles wide gets a width of 192.
        /// </summary>
        private const int PIXELS_PER_TILE = 64;

        public ZoneView() {}

        /// <summary>
        /// Checks the serialized references and hides the warning until the zone reports incomplete
        /// requirements.
        /// </summary>
        private void Awake() {
            Assertion.AssertNotNull(warningSprite);
            warningSprite.gameObject.Deactivate();
            Assertion.AssertNotNull(warningSpriteBlink);
            
            Assertion.AssertNotNull(zoneLabelCanvas);
            Assertion.AssertNotNull(zoneLabelPro);

            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
        }

        public void Init(Zone zone, TileGrid grid, PrefabManager pool) {
            this.grid = grid;
            this.pool = pool;

            this.zone = zone;
            // Subscribing before building means the warning and label react to later zone changes;
            // OnPositionAdded and the other observer methods arrive through AddObserver.
            this.zone.SubscribeRequirementsCompleted(OnRequirementsCompletedChanged);
            this.zone.AddObserver(this);
            
            IQueryRequest request = QuerySystem.Start("GetZoneStaticData");
            request.AddParameter("ZoneType", this.zone.Type);
            ZoneStaticData zoneStaticData = QuerySystem.Complete<ZoneStaticData>(request);

            currentCombiner = null;
            vertexCount = 0;
            // Each position adds a quad to the open batch, and a full batch is built as soon as it
            // reaches the vertex limit.
            foreach (IntVector2 position in zone.Positions) {
                CreateTileView(position);
            }

            //the last combined must be builded after all is added
            if (currentCombiner != null) {
                BuildCurrentCombiner();
            }

            // The tile views are returned to the pool only after the last batch is built.
            RecycleTileViews();

            UpdateZoneLabel();
        }

        private void RecycleTileViews() {
            for (int i = 0; i < tileViews.Count; i++) {
                tileViews[i].Recycle();
            }
            tileViews.Clear();
        }

        /// <summary>
        /// Adds the tile to the open batch; the batch is closed and the view recycled only at the
        /// vertex limit or in OnZoneMerged.
        /// </summary>
        public void OnPositionAdded(IntVector2 position) {
            CreateTileView(position);
        }

        /// <summary>
        /// Finishes any partly filled batch, then returns the pending tile views.
        /// </summary>
        public void OnZoneMerged() {
            if (currentCombiner != null) {
                BuildCurrentCombiner();
            }
            RecycleTileViews();
        }

        /// <summary>
        /// The passed bounds are not read; UpdateZoneLabel fetches the bounds from the zone.
        /// </summary>
        public void OnLabelBoundsRecalculated(IntAabb2 labelBounds) {
            UpdateZoneLabel();
        }

        private void CreateTileView(IntVector2 position) {
            // Skips positions already drawn, so no quad is added twice.
            if (positions.Contains(position)) {
                return;
            }

            ZoneTileView tileView = CreateTileView(position, zone.StaticData.Color);

            // A combiner is requested only when the first quad needs one, so an empty zone takes
            // none from the pool.
            if (currentCombiner == null) {
                currentCombiner = GetNewCombinedMesh();
                currentCombiner.gameObject.name = gameObject.name + ".Combiner";
            }

            currentCombiner.Add(tileView.transform, tileView.QuadMesh);
            vertexCount += tileView.QuadMesh.vertices.Length;

            // Uses >= so the batch still closes if a quad pushes the count past the limit.
            if (vertexCount >= BATCHING_MAX_VERTEX_COUNT) {
                BuildCurrentCombiner();
            }
        }

        /// <summary>
        /// Bakes the batch and applies the current alpha. It then clears the open state so the next
        /// tile starts a fresh combiner. Callers check that currentCombiner is not null first.
        /// </summary>
        private void BuildCurrentCombiner() {
            currentCombiner.Build();
            currentCombiner.SetAlpha(alpha);
            currentCombiner = null;
            vertexCount = 0;
        }

        /// <summary>
        /// Records each pooled combiner so Recycle can clear it and SetAlpha can reach it later.
        /// </summary>
        private CombinedMesh GetNewCombinedMesh() {
            GameObject gameObject = pool.Request("ZoneCombinedMesh");
            CombinedMesh combinedMesh = gameObject.GetComponent<CombinedMesh>();
            Assertion.AssertNotNull(combinedMesh);
            combinedMeshes.Add(combinedMesh);
            return combinedMesh;
        }

        private void UpdateZoneLabel() {
            Tile minTile = grid.GetTile(zone.LabelBounds.Min);
            Tile maxTile = grid.GetTile(zone.LabelBounds.Max);
            // Midpoint of the corner tile centres: centres at (0,0,0) and (4,2,0) put the label at
            // (2,1,0).
            Vector3 anchorTargetPosition = (minTile.Cell.CenterWorldPosition + maxTile.Cell.CenterWorldPosition) * 0.5f;
            zoneLabelCanvas.transform.position = anchorTargetPosition;
            RectTransform rect = zoneLabelCanvas.GetComponent<RectTransform>();
            // The zone's label size in tiles is scaled by PIXELS_PER_TILE to give the canvas size.
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, zone.LabelWidth * PIXELS_PER_TILE);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, zone.LabelHeight * PIXELS_PER_TILE);

            zone.AddChangedListener(UpdateLabel);
            UpdateLabel();
        }

        private void UpdateLabel() {
            StartCoroutine(SetZoneLabel());
        }

        /// <summary>
        /// Yields once, so the text is written on a later frame rather than during the caller's
        /// call.
        /// </summary>
        private IEnumerator SetZoneLabel() {
            yield return null;
            zoneLabelPro.text = ResolveZoneLabel();
        }

        /// <summary>
        /// Classrooms get the year level before the zone name, and toilets get the gender first
        /// when it is male or female. Any other toilet gender, and every other zone type, uses only
        /// the localized zone name.
        /// </summary>
        private string ResolveZoneLabel() {
            if (zone.Type == ZoneType.CLASS.Id) {
                Classroom classroom = zone.GetComponent<Classroom>();
                return classroom.YearLevelDescription + " " + ZoneType.ConvertFromId(zone.Type).LocalizedDescription;
            }
            if (zone.Type == ZoneType.TOILET.Id) {
                if (zone.Gender == Gender.MALE || zone.Gender == Gender.FEMALE) {
                    return zone.Gender.LocalizedDescription + " " + ZoneType.ConvertFromId(zone.Type).LocalizedDescription;
                }
            }
            return ZoneType.ConvertFromId(zone.Type).LocalizedDescription;
        }

        /// <summary>
        /// Takes a pooled tile view, places it at the tile centre and tints it with the zone colour
        /// at half alpha. Color is a struct, so setting a here leaves the zone's own colour
        /// unchanged. The view starts deactivated and appears only through Show.
        /// </summary>
        private ZoneTileView CreateTileView(IntVector2 position, Color color) {
            GameObject footprintViewGo = pool.Request("ZoneTileView");
            Tile tile = grid.GetTile(position);

            footprintViewGo.transform.position = tile.Cell.CenterWorldPosition;

            ZoneTileView zoneTileView = footprintViewGo.GetComponent<ZoneTileView>();

            color.a = 0.5f;
            zoneTileView.Init(tile, color);
            tileViews.Add(zoneTileView);
            footprintViewGo.Deactivate();
            positions.Add(position);
            return zoneTileView;
        }

        /// <summary>
        /// Incomplete requirements move the warning to the zone centre, show it and start the
        /// blink; completion only hides it.
        /// </summary>
        private void OnRequirementsCompletedChanged(bool requirementsCompleted) {
            if (requirementsCompleted) {
                warningSprite.gameObject.Deactivate();
            } else {
                warningSprite.transform.position = ResolveCenterPosition();
                warningSprite.gameObject.Activate();
                warningSpriteBlink.Play();
            }
        }

        /// <summary>
        /// Averages only x and y of the corner tile centres, for example x values 1.5 and 5.5 give
        /// 3.5; z stays as in VectorUtils.ZERO.
        /// </summary>
        private Vector3 ResolveCenterPosition() {
            Tile minTile = grid.GetTile(zone.MinimumBounds);
            Tile maxTile = grid.GetTile(zone.MaximumBounds);
            Vector3 center = VectorUtils.ZERO;
            center.x = (minTile.Cell.CenterWorldPosition.x + maxTile.Cell.CenterWorldPosition.x) / 2;
            center.y = (minTile.Cell.CenterWorldPosition.y + maxTile.Cell.CenterWorldPosition.y) / 2;
            return center;
        }

        /// <summary>
        /// Returns everything this view took from pools: tile views, then each combiner after
        /// clearing its mesh. It also empties positions, so a reused view starts empty, and finally
        /// recycles itself through its SwarmItem.
        /// </summary>
        public void Recycle() {
            for (int i = 0; i < tileViews.Count; i++) {
                tileViews[i].Recycle();
            }
            tileViews.Clear();

            for (int i = 0; i < combinedMeshes.Count; i++) {
                combinedMeshes[i].Clear();
                combinedMeshes[i].GetComponent<SwarmItem>().Recycle();
            }
            combinedMeshes.Clear();

            positions.Clear();
            swarm.Recycle();
        }

        /// <summary>
        /// Affects only tile views still held; quads already baked into combiners are not toggled
        /// here.
        /// </summary>
        public void Show() {
            for (int i = 0; i < tileViews.Count; i++) {
                tileViews[i].gameObject.Activate();
            }
        }

        public void Hide() {
            for (int i = 0; i < tileViews.Count; i++) {
                tileViews[i].gameObject.Deactivate();
            }
        }

        /// <summary>
        /// Stored so combiners built later use the same alpha, and applied at once to every
        /// combiner already taken.
        /// </summary>
        public void SetAlpha(float alpha) {
            this.alpha = alpha;
            for (int i = 0; i < combinedMeshes.Count; i++) {
                combinedMeshes[i].SetAlpha(alpha);
            }
        }

        public Zone Zone { get {
            return zone;
        } }
    }
}
