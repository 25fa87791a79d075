/*
 * Spreads path requests over a set of JpsThreadQueue workers through a lazily created singleton on
 * its own GameObject. The first access to Instance runs Init, which sizes and fills the array, and
 * then Run, which starts every thread. Each frame, Update restarts any thread that is no longer
 * alive, and OnDestroy stops them all. Enqueue hands a request to the queue with the fewest
 * pending requests. Recycle returns a finished resolution to the queue with the fewest pooled
 * objects, which need not be the queue that produced it.
 */
using UnityEngine;
using JalnoRix.AStar;
using Common;

namespace Game
{
	internal class TileAStarThreadHandler : AcademiaComponent
	{
		/// <summary>
		/// Stays null until the first read of Instance.
		/// </summary>
		private static TileAStarThreadHandler ONLY_INSTANCE = null;
		private static readonly IntGameVariable ASTAR_THREAD_COUNT = new IntGameVariable("AStarThreadCount");

		private JpsThreadQueue[] threadHandlers;

		public static TileAStarThreadHandler Instance
		{
			get
			{
				if (ONLY_INSTANCE == null)
				{
					var handlerGo = new GameObject("TileAStarThreadHandler");
					handlerGo.AddComponent<DontDestroyOnLoadComponent>();
					ONLY_INSTANCE = handlerGo.AddComponent<TileAStarThreadHandler>();
					ONLY_INSTANCE.Init();
					ONLY_INSTANCE.Run();
				}
				return ONLY_INSTANCE;
			}
		}

		public void Init()
		{
			// The default is one less than the core count, with a minimum of two. With 8 cores
			// this gives 7, and with 1 or 2 cores it gives 2. A positive AStarThreadCount value,
			// for example 4, replaces that result; zero or a negative value keeps the computed
			// count.
			int threadCount = Mathf.Max(SystemInfo.processorCount - 1, 2);
			if (ASTAR_THREAD_COUNT.Value > 0)
			{
				threadCount = ASTAR_THREAD_COUNT.Value;
			}
			threadHandlers = new JpsThreadQueue[threadCount];
			for (int i = 0; i < threadHandlers.Length; i++)
			{
				threadHandlers[i] = new JpsThreadQueue();
			}
		}

		public void Run()
		{
			for (int i = 0; i < threadHandlers.Length; i++)
			{
				threadHandlers[i].RunThread();
			}
		}

		private void OnDestroy()
		{
			for (int i = 0; i < threadHandlers.Length; i++)
			{
				threadHandlers[i].StopThread();
			}
		}
		/// <summary>
		/// Checks every queue each frame and restarts any whose thread has ended, so the pool size
		/// stays at threadCount.
		/// </summary>
		private void Update()
		{
			for (int i = 0; i < threadHandlers.Length; i++)
			{
				if (!threadHandlers[i].IsAlive)
				{
					threadHandlers[i].RunThread();
				}
			}
		}

		/// <summary>
		/// Returns the resolution at once, while the work runs on the chosen queue's thread. The
		/// caller hands it back through Recycle when done.
		/// </summary>
		public AStarResolution<Tile> Enqueue(NodeHandle<Tile> start, NodeHandle<Tile> goal, HeuristicCostCalculator<Tile> calculator, Reachability<Tile> reachability = null)
		{
			return GetThreadHandlerWithLeastRequests().Enqueue(start, goal, calculator, reachability);
		}

		public AStarResolution<Tile> Enqueue(NodeHandle<Tile> start, GoalIdentifier<Tile> goalIdentifier, HeuristicCostCalculator<Tile> calculator, Reachability<Tile> reachability = null)
		{
			return GetThreadHandlerWithLeastRequests().Enqueue(start, goalIdentifier, calculator, reachability);
		}

		public void Recycle(AStarResolution<Tile> resolution)
		{
			GetThreadHandlerWithLeastPooled().Recycle(resolution);
		}

		/// <summary>
		/// An idle queue is returned straight away. Otherwise the strict &lt; comparison sends ties
		/// to the lowest index; for example, counts [3, 1, 1] pick index 1.
		/// </summary>
		private AStarThreadQueue<Tile> GetThreadHandlerWithLeastRequests()
		{
			JpsThreadQueue leastOne = null;
			int leastOneCount = int.MaxValue;
			for (int i = 0; i < threadHandlers.Length; i++)
			{
				JpsThreadQueue h = threadHandlers[i];
				if (h.RequestCount == 0)
				{
					return h;
				}
				else if (h.RequestCount < leastOneCount)
				{
					leastOneCount = h.RequestCount;
					leastOne = h;
				}
			}
			// There is always at least one queue, and every count is below int.MaxValue, so a
			// queue is always chosen.
			Assertion.AssertNotNull(leastOne);
			return leastOne;
		}

		/// <summary>
		/// Uses the same selection as GetThreadHandlerWithLeastRequests, but compares pooled counts
		/// so that recycled objects spread evenly.
		/// </summary>
		private AStarThreadQueue<Tile> GetThreadHandlerWithLeastPooled()
		{
			JpsThreadQueue leastOne = null;
			int leastOneCount = int.MaxValue;
			for (int i = 0; i < threadHandlers.Length; i++)
			{
				JpsThreadQueue h = threadHandlers[i];
				if (h.PooledCount == 0)
				{
					return h;
				}
				else if (h.PooledCount < leastOneCount)
				{
					leastOneCount = h.PooledCount;
					leastOne = h;
				}
			}
			Assertion.AssertNotNull(leastOne);
			return leastOne;
		}
	}
}
