using System.Collections.Generic;
using System.Threading;

namespace JalnoRix.AStar
{
    /// <summary>
    /// A worker thread that runs queued searches one after another. Enqueue is called on the main
    /// thread and returns the search at once; the main thread polls its IsDone and then reads its
    /// Path, and hands it back through Recycle when finished with it.
    /// </summary>
    public class AStarThreadQueue<T>
    {
        private readonly object gate = new object();
        private readonly Queue<AStarResolution<T>> requests = new Queue<AStarResolution<T>>();
        private readonly Stack<AStarResolution<T>> pool = new Stack<AStarResolution<T>>();
        private Thread thread;
        private bool running;
        private AStarResolution<T> executing;

        public AStarResolution<T> Enqueue(NodeHandle<T> start, NodeHandle<T> goal, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            var resolution = RequestForDestination();
            resolution.Init(start, goal, calculator, reachability);
            Add(resolution);
            return resolution;
        }

        public AStarResolution<T> Enqueue(NodeHandle<T> start, GoalIdentifier<T> goalIdentifier, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            var resolution = RequestFromPool();
            resolution.Init(start, goalIdentifier, calculator, reachability);
            Add(resolution);
            return resolution;
        }

        /// <summary>
        /// The search object for a request with a goal node.
        /// </summary>
        protected virtual AStarResolution<T> RequestForDestination()
        {
            return RequestFromPool();
        }

        public virtual void Recycle(AStarResolution<T> resolution)
        {
            lock (gate)
            {
                pool.Push(resolution);
            }
        }

        /// <summary>
        /// Starts the worker thread; it runs until StopThread.
        /// </summary>
        public void RunThread()
        {
            lock (gate)
            {
                running = true;
            }
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Name = "AStarThreadQueue";
            thread.Start();
        }

        /// <summary>
        /// The thread ends after the search it is running; queued requests stay queued.
        /// </summary>
        public void StopThread()
        {
            lock (gate)
            {
                running = false;
                Monitor.PulseAll(gate);
            }
        }

        public bool IsAlive
        {
            get { return thread != null && thread.IsAlive; }
        }

        /// <summary>
        /// Requests not finished yet, the running one included.
        /// </summary>
        public int RequestCount
        {
            get
            {
                lock (gate)
                {
                    return requests.Count + (executing != null ? 1 : 0);
                }
            }
        }

        public int PooledCount
        {
            get
            {
                lock (gate)
                {
                    return pool.Count;
                }
            }
        }

        private AStarResolution<T> RequestFromPool()
        {
            lock (gate)
            {
                return pool.Count > 0 ? pool.Pop() : new AStarResolution<T>();
            }
        }

        private void Add(AStarResolution<T> resolution)
        {
            lock (gate)
            {
                requests.Enqueue(resolution);
                Monitor.PulseAll(gate);
            }
        }

        private void Run()
        {
            while (true)
            {
                AStarResolution<T> resolution;
                lock (gate)
                {
                    while (running && requests.Count == 0)
                    {
                        Monitor.Wait(gate);
                    }
                    if (!running)
                    {
                        return;
                    }
                    resolution = requests.Dequeue();
                    executing = resolution;
                }
                try
                {
                    resolution.Execute();
                }
                finally
                {
                    lock (gate)
                    {
                        executing = null;
                    }
                }
            }
        }
    }
} // namespace JalnoRix.AStar
