// Stands in for the engine's sound, animation and 2D collider parts (AudioClip, AudioSource, Animation, Collider2D); no sound is played.
namespace UnityEngine
{
    /// <summary>A sound of known length.</summary>
    public sealed class AudioClip : Object
    {
        private int samples;
        private int frequency;

        /// <summary>Length in seconds.</summary>
        public float length
        {
            get { return frequency > 0 ? (float) samples / frequency : 0f; }
        }

        /// <summary>A clip of lengthSamples samples at frequency per second.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    /// <summary>Plays a clip; here it only holds it.</summary>
    public sealed class AudioSource : Behaviour
    {
        /// <summary>The clip.</summary>
        public AudioClip clip { get; set; }

        /// <summary>Volume 0..1.</summary>
        public float volume { get; set; } = 1f;

        /// <summary>Starts the clip; no sound is made here.</summary>
        public void Play()
        {
        }

        /// <summary>Stops the clip.</summary>
        public void Stop()
        {
        }
    }

    /// <summary>Plays animation clips on its object.</summary>
    public sealed class Animation : Behaviour
    {
    }

    /// <summary>Base of the 2D collision shapes.</summary>
    public class Collider2D : Behaviour
    {
    }
}
