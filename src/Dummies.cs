/*
 * Destroys every object in the assigned array as soon as this component wakes.
 */
using UnityEngine;

namespace Game
{
    class Dummies : AcademiaComponent
    {
        [SerializeField]
        private GameObject[] dummyObjects;

        public Dummies()
        {
        }

        private void Awake()
        {
            // A null entry is handed to DestroyImmediate as it is.
            for (int i = 0; i < dummyObjects.Length; i++) {
                DestroyImmediate(dummyObjects[i]);
            }
        }
    }
}
