/*
 * Keeps an inspector-assigned root view object; nothing here reads it.
 */
using UnityEngine;

namespace Game
{
    internal class MainHudHandler : AcademiaComponent
    {
        [SerializeField]
        private GameObject rootView;
    }
}
