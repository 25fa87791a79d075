/*
 * Labels connected regions of a tile grid by a breadth-first flood fill spread over several
 * frames. The fill needs this order: Reset, Add the candidate tiles, Start with a new timestamp,
 * then call Update each frame until IsDone. A neighbor joins the current region when it matches
 * the current tile in being a divider or not; any other neighbor is deferred to a second queue and
 * may later seed a new region. Divider tiles get label 0, other regions get increasing labels, and
 * each labeled tile is passed to the view callback.
 */
using System.Collections.Generic;
using Common;

namespace Game {
	public class FloodFiller {
		private static readonly BoolGameVariable TILE_CONNECTION_VIEW_ENABLED = new BoolGameVariable("TileConnectionViewEnabled");
		
		/// <summary>
		/// Budget of tiles labeled per Update call. processCount carries over between calls, and
		/// reaching the budget stops the fill until the next call.
		/// </summary>
		private readonly int processCountPerFrame;
		private readonly Queue<Tile> connectedQueue = new Queue<Tile>();
		private readonly Queue<Tile> disconnectedQueue = new Queue<Tile>();
		
		private int currentLabel;
		private int timestamp = -1;
		private int processCount;

		private ITileLabelingStrategy strategy;
		private System.Action<Tile> updateViewAction;
		
		public FloodFiller(int processCountPerFrame, ITileLabelingStrategy strategy, System.Action<Tile> updateViewAction) {
			this.processCountPerFrame = processCountPerFrame;
			this.strategy = strategy;
			this.updateViewAction = updateViewAction;
		}

		public void Reset() {
			connectedQueue.Clear();
			disconnectedQueue.Clear();
			currentLabel = 1;
			processCount = 0;
		}

		public void Add(Tile tile) {
			disconnectedQueue.Enqueue(tile);
		}

		/// <summary>
		/// True when no tile waits to be labeled, i.e. the last fill has finished.
		/// </summary>
		public bool IsDone {
			get { return connectedQueue.Count == 0 && disconnectedQueue.Count == 0; }
		}

		public void Start(int timestamp) {
			if(disconnectedQueue.Count <= 0) {
				return;
			}
			this.timestamp = timestamp;
			connectedQueue.Enqueue(disconnectedQueue.Dequeue());
		}

		public void Update() {
			// If the connected queue is empty and the disconnected queue has still
			// data this means we need to move existing data to the connected queue
			if(connectedQueue.Count == 0 && disconnectedQueue.Count > 0) {
				this.ProcessDisconnectedQueue();
			}
			this.ProcessConnectedQueue();
		}

		private void ProcessConnectedQueue() {
			while(connectedQueue.Count > 0) {
				var tile = connectedQueue.Dequeue();
				// A tile can be queued several times from different neighbors, and tiles already
				// stamped for this fill are skipped, so each tile is labeled once.
				if(strategy.GetTimestamp(tile) >= timestamp) {
					continue;
				}
				var grid = tile.Grid;
				var divider = strategy.IsDivider(tile);
				if(divider) {
					strategy.MarkLabel(tile, 0, timestamp);
				}
				else {
					strategy.MarkLabel(tile, currentLabel, timestamp);
				}
				updateViewAction?.Invoke(tile);

				var top = grid.GetTile(tile.Position.x, tile.Position.y+1);
				AddToQueue(tile, top, divider);
				var bottom = grid.GetTile(tile.Position.x, tile.Position.y-1);
				AddToQueue(tile, bottom, divider);
				var right = grid.GetTile(tile.Position.x+1, tile.Position.y);
				AddToQueue(tile, right, divider);
				var left = grid.GetTile(tile.Position.x-1, tile.Position.y);
				AddToQueue(tile, left, divider);
				++processCount;
				if(processCount >= processCountPerFrame) {
					processCount = 0;
					break;
				}
			}
		}

		/// <summary>
		/// Makes the first deferred tile not yet labeled in this fill the next seed. Only a
		/// non-divider seed raises the label, so regions met in the order A, divider, B are labeled
		/// 1, 0, 2 after Reset.
		/// </summary>
		private void ProcessDisconnectedQueue() {
			while(disconnectedQueue.Count > 0) {
				var tile = disconnectedQueue.Dequeue();
				if(strategy.GetTimestamp(tile) >= timestamp) {
					continue;
				}
				if(!strategy.IsDivider(tile)) {
					++currentLabel;
				}
				connectedQueue.Enqueue(tile);
				break;
			}
		}

		/// <summary>
		/// A missing neighbor marks the current tile as lying on the grid's edge.
		/// </summary>
		private void AddToQueue(Tile currentTile, Tile neighbor, bool divider) {
			if(neighbor == null) {
				strategy.ProcessEdge(currentTile);
				return;
			}
			if(strategy.GetTimestamp(neighbor) >= timestamp) {
				return;
			}
			if(strategy.IsDivider(neighbor) == divider) {
				connectedQueue.Enqueue(neighbor);
			}
			else {
				disconnectedQueue.Enqueue(neighbor);
			}
		}
	}
}
