/*
 * Notification focus resolver that returns the position it was built with, so later movement in
 * the scene does not change it.
 */
using UnityEngine;

namespace Game{
	public class ConstantPositionFocusResolver : INotificationFocusResolver{
		readonly Vector3 position;

		public ConstantPositionFocusResolver(Vector3 position){
			this.position = position;
		}

		public Vector3 ResolveFocusPosition(){
			return position;
		}
	}
}
