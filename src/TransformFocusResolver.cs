/*
 * Notification focus resolver that reads the transform's position on every call, so the focus
 * follows the object as it moves.
 */
using UnityEngine;

namespace Game{
	public class TransformFocusResolver : INotificationFocusResolver{
		readonly Transform transform;

		public TransformFocusResolver(Transform transform){
			this.transform = transform;
		}

		public Vector3 ResolveFocusPosition(){
			return transform.position;
		}
	}
}
