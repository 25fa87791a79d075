/*
 * Keeps four volume sliders in step with their stored PlayerPrefs floats. Awake checks the slider
 * references and then starts a coroutine that waits one frame. For each slider, the coroutine
 * either copies the saved value into it or seeds a missing key with 1.0. The write-only properties
 * store new values under the same keys, so restore and write must keep using identical strings.
 */
using UnityEngine;
using UnityEngine.UI;

using Common;

namespace Game
{
    public class AudioSettingsHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField] private Slider musicVolumeSlider = null;
        [SerializeField] private Slider soundsVolumeSlider = null;
        [SerializeField] private Slider masterVolumeSlider = null;
        [SerializeField] private Slider schoolBellSlider = null;
        
        /// <summary>
        /// These are the PlayerPrefs keys; renaming one orphans any value already saved under the
        /// old name.
        /// </summary>
        private const string MUSIC_VOLUME_KEY = "Academia.Settings.MusicVolume";
        private const string SOUNDS_VOLUME_KEY = "Academia.Settings.SoundsVolume";
        private const string MASTER_VOLUME_KEY = "Academia.Settings.MasterVolume";
        private const string SCHOOL_BELL_VOLUME_KEY = "Academia.Settings.SchoolBellVolume";

        protected override  void Awake()
        {
            base.Awake();
            
            Assertion.AssertNotNull(musicVolumeSlider);
            Assertion.AssertNotNull(soundsVolumeSlider);
            Assertion.AssertNotNull(masterVolumeSlider);
            Assertion.AssertNotNull(schoolBellSlider);
            
            StartCoroutine(InitPlayerPrefs());
        }
        
        private System.Collections.IEnumerator InitPlayerPrefs()
        {
            // Defers the restore to the frame after Awake instead of running it inside Awake.
            yield return null;
            InitVolumePlayerPref(MUSIC_VOLUME_KEY, musicVolumeSlider);
            InitVolumePlayerPref(SOUNDS_VOLUME_KEY, soundsVolumeSlider);
            InitVolumePlayerPref(MASTER_VOLUME_KEY, masterVolumeSlider);
            InitVolumePlayerPref(SCHOOL_BELL_VOLUME_KEY, schoolBellSlider);
        }
        
        private void InitVolumePlayerPref(string key, Slider slider)
        {
            // A saved value is pushed into the slider, and assigning slider.value raises the
            // slider's change event when the value differs. A missing key is written as 1.0 and
            // the slider keeps its current value.
            if (PlayerPrefs.HasKey(key))
            {
                float value = PlayerPrefs.GetFloat(key);
                slider.value = value;
            }
            else
            {
                PlayerPrefs.SetFloat(key, 1.0f);
            }
        }

        /// <summary>
        /// These setters only store the value; the stored value is read back by
        /// InitVolumePlayerPref on the next restore.
        /// </summary>
        public float MusicVolume
        {
            set {PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, value);}
        }
        public float SoundsVolume
        {
            set {PlayerPrefs.SetFloat(SOUNDS_VOLUME_KEY, value);}
        }
        public float MasterVolume
        {
            set {PlayerPrefs.SetFloat(MASTER_VOLUME_KEY, value);}
        }
        public float SchoolBellVolume
        {
            set {PlayerPrefs.SetFloat(SCHOOL_BELL_VOLUME_KEY, value);}
        }
    }
}
