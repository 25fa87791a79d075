/*
 * Caps the application's target frame rate at 60 when the component wakes.
 */
using UnityEngine;

namespace Game
{
    class ApplicationSettings : AcademiaComponent
    {
        public ApplicationSettings()
        {
        }

        private void Awake()
        {
            Application.targetFrameRate = 60;
        }
    }
}
