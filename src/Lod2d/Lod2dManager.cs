/*
 * Keeps one persistent component that walks through every registered Lod2dProcessor and calls
 * Process on a few of them each frame, so a full pass is spread over several frames. Add and
 * Remove only queue requests. The queues are applied to the map at the start of each pass, and the
 * key the map returns is stored on the processor so it can later be removed by that key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using Common;
using Common.Utils;

namespace Lod2d
{
    class Lod2dManager : MonoBehaviour
    {
        /// <summary>
        /// Created on first access to Instance, which each processor's Awake triggers, so the
        /// manager exists as soon as any processor does.
        /// </summary>
        private static Lod2dManager INSTANCE = null;

        public static Lod2dManager Instance
        {
            get
            {
                if (INSTANCE == null)
                {
                    GameObject gameObject = new GameObject("Lod2dManager");
                    INSTANCE = gameObject.AddComponent<Lod2dManager>();
                }

                return INSTANCE;
            }
        }

        /// <summary>
        /// The pending additions and removals are applied only between passes, so the map does not
        /// change while a pass walks it by index.
        /// </summary>
        private SimpleList<Lod2dProcessor> addList = new SimpleList<Lod2dProcessor>();
        private SimpleList<Lod2dProcessor> removeList = new SimpleList<Lod2dProcessor>();
        private QuickMap<Lod2dProcessor> map = new QuickMap<Lod2dProcessor>();
        /// <summary>
        /// Position within the current pass, reset to 0 at the start of each pass.
        /// </summary>
        private int index;

        private void Awake()
        {
            // Keeps the manager and its registrations alive across scene loads.
            GameObject.DontDestroyOnLoad(this.gameObject);
        }

        private void Start()
        {
            StartCoroutine(this.ProcessIndefinitely());
        }

        private IEnumerator ProcessIndefinitely()
        {
            while (Application.isPlaying == true)
            {
                // Removals run before additions, so each request is handled before the new pass
                // starts.
                RemoveEntries();
                AddNewEntries();

                // Batch size is one thirtieth of the entries, clamped to between 1 and 50: 10
                // entries give 0, raised to 1; 900 give 30; 3000 give 100, capped at 50.
                int processCountPerFrame = Mathf.Clamp(this.map.Count / 30, 1, 50);
                this.index = 0;

                while (index < this.map.Count)
                {
                    for (int i = 0; i < processCountPerFrame; i++)
                    {
                        if (index >= this.map.Count)
                        {
                            break;
                        }

                        Lod2dProcessor processor = this.map.Get(index);

                        // A null entry is skipped but still advances the index.
                        if (processor == null)
                        {
                            index++;
                            continue;
                        }

                        processor.Process();
                        index++;
                    }

                    // Waits one frame after each batch.
                    yield return null;
                }

                // Waits one more frame between passes.
                yield return null;
            }
        }

        void RemoveEntries()
        {
            for (int i = 0; i < this.removeList.Count; i++)
            {
                this.map.Remove(removeList[i].Key);
            }
            removeList.Clear();
        }

        void AddNewEntries()
        {
            for (int i = 0; i < this.addList.Count; i++)
            {
                // The map assigns the key, and Remove later looks the processor up by it.
                addList[i].Key = this.map.Add(this.addList[i]);
            }
            this.addList.Clear();
        }

        public void Add(Lod2dProcessor processor)
        {
            this.addList.Add(processor);
        }

        public void Remove(Lod2dProcessor processor)
        {
            this.removeList.Add(processor);
        }
    }
}
