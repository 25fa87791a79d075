/*
 * Keeps a running school-wide dirt average by scanning every zone's tiles in a coroutine started
 * in Awake. Evaluate queries all zones and runs ComputeAverageDirt on each in turn. It adds up the
 * per-zone results that the scan leaves in the shared zoneAverageDirt field. It publishes the mean
 * of those results through a ReactiveProperty, which AddListener subscribers observe. Tile lookups
 * use the grid, which is only resolved when the deserialization-done signal arrives.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Utils;
using UniRx;
using UnityEngine;

namespace Game {
	public class CleanlinessEvaluator : SignalHandlerAcademiaComponent {
		private static readonly IntGameVariable FLOOR_LESS_DIRT_VALUE = new IntGameVariable("FloorLessDirtValue");
		private const int TILES_PER_FRAME = 10;
		private TileGrid grid;
		private ReactiveProperty<float> schoolAverageDirt = new ReactiveProperty<float>();
		private SimpleList<Zone> zoneList = new SimpleList<Zone>();
		private float zoneAverageDirt;
		private List<IntVector2> zonePositionsCopy = new List<IntVector2>();

		#region gameobject
		protected override void Awake() {
			base.Awake();
			AddSignalListener(GameSignals.DESERIALIZATION_DONE, ResolveTileGrid);
			StartCoroutine(Evaluate());
		}
		#endregion

		private void ResolveTileGrid(ISignalParameters parameters) {
			grid = TileUtils.ResolveTileGrid();
		}
		private IEnumerator Evaluate() {
			while(Application.isPlaying) {
				zoneList.Clear();
				IEnumerable<Zone> zones = QuerySystem.Query<IEnumerable<Zone>>("GetAllZones");
				foreach(Zone zone in zones) {
					zoneList.Add(zone);
				}

				// With no zones the average is forced to 0, and the loop still yields a frame so
				// it does not spin within one frame.
				if(zoneList.Count == 0) {
					schoolAverageDirt.Value = 0;
					yield return null;
				} else {
					float totalAverageZoneDirt = 0;

					for(int i = 0; i < zoneList.Count; i++) {
						// Yielding the nested enumerator makes the coroutine wait for it to
						// finish, so zoneAverageDirt holds this zone's result when it is added.
						yield return ComputeAverageDirt(zoneList[i]);
						totalAverageZoneDirt += zoneAverageDirt;
					}
					// This is a mean of zone averages, not of tiles: a 2-tile zone averaging 10
					// and a 100-tile zone averaging 0 give 5.
					schoolAverageDirt.Value = totalAverageZoneDirt / zoneList.Count;

					yield return null;
				}
			}
		}

		public float SchoolAverageDirt {
			get {
				return schoolAverageDirt.Value;
			}
		}

		private IEnumerator ComputeAverageDirt(Zone zone) {
			zoneAverageDirt = 0;
			int tileCount = 0;
			int totalDirt = 0;
			// The scan reads a copy of the positions, so the list stays fixed across the frames it
			// yields.
			zonePositionsCopy.Clear();
			zonePositionsCopy.AddRange(zone.Positions);

			for(int i = 0; i < zonePositionsCopy.Count; i++) {
				Tile tile = grid.GetTile(zonePositionsCopy[i]);
				TileItem dirtItem = tile.GetItem("Dirt");

				// A tile with no dirt adds nothing, unless it also has no floor, in which case it
				// adds the FloorLessDirtValue game variable.
				if(dirtItem == null) {
					TileItem floorItem = tile.GetItem("Floor");
					if(floorItem == null) {
						totalDirt += FLOOR_LESS_DIRT_VALUE.Value;
					}
				} else {
					DirtData dirtData = dirtItem.ObjectData.GetComponent<DirtData>();
					Assertion.AssertNotNull(dirtData);
					totalDirt += dirtData.DirtValue;
				}

				tileCount++;
				// The scan yields a frame every 10 tiles: a 25-tile zone finishes on the third
				// resume.
				if(tileCount == TILES_PER_FRAME) {
					tileCount = 0;
					yield return null;
				}
			}

			int totalTiles = zone.PositionsCount;
			// Divides by zone.PositionsCount, for example a total of 30 over 12 tiles gives 2.5.
			zoneAverageDirt = totalDirt / (float)totalTiles;
		}

		public void AddListener(System.Action<float> listener) {
			schoolAverageDirt.Subscribe(listener);
		}
	}
}
