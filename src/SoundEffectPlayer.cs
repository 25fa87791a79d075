using System.Collections;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A pooled player of one sound effect; it goes back to its pool when the clip has played.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	[RequireComponent(typeof(SwarmItem))]
	public class SoundEffectPlayer : MonoBehaviour
	{
		private AudioSource audioSource;
		private SwarmItem swarm;

		private void Awake()
		{
			audioSource = GetComponent<AudioSource>();
			swarm = GetComponent<SwarmItem>();
		}

		public float Volume
		{
			set { audioSource.volume = value; }
		}

		public void Play(AudioClip clip)
		{
			audioSource.clip = clip;
			audioSource.Play();
			StartCoroutine(RecycleAfter(clip.length));
		}

		/// <summary>
		/// Sounds play in real time, whatever the game speed.
		/// </summary>
		private IEnumerator RecycleAfter(float seconds)
		{
			yield return new WaitForSecondsRealtime(seconds);
			swarm.Recycle();
		}
	}
}
