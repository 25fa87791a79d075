using Common.Query;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The place where students appear and leave for home: answers GetCharacterSpawnPosition
	/// with this object's position. Must wake before StudentManager, which asks in its Awake.
	/// </summary>
	internal class CharacterSpawnPoint : MonoBehaviour
	{
		private void Awake()
		{
			QuerySystem.RegisterResolver("GetCharacterSpawnPosition", (IQueryRequest request) =>
			{
				return transform.position;
			});
		}

		private void OnDestroy()
		{
			QuerySystem.RemoveResolver("GetCharacterSpawnPosition");
		}
	}
}
