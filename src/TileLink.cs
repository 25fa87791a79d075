/*
 * A* link between two tiles. Its cost is 10 when the tiles share a row or column and 14 otherwise,
 * an integer approximation of 1 and √2. Every link reports itself reachable.
 */
using UnityEngine;
using JalnoRix.AStar;
using System;
using Common.Math;

namespace Game
{
	class TileLink : Link 
	{
		readonly Tile start;
		readonly Tile destination;
		readonly float distance;
		private IntVector2 tilePos = new IntVector2();
		public TileLink(Tile start, Tile destination)
		{
			this.start = start;
			this.destination = destination;
			int xDiff = Math.Abs(destination.Cell.x - start.Cell.x);
			int yDiff = Math.Abs(destination.Cell.y - start.Cell.y);
			if(xDiff == 0 || yDiff == 0) 
            {
				distance = 10;
			}else
			{
				distance = 14;
			}
		}

		public float GetDistance()
		{
			return distance;
		}

		public bool IsReachable()
		{
			return true;
		}
	}
}
