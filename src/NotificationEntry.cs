/*
 * Holds one notification: a localization id, optional format parameters and an optional resolver
 * for where the camera should focus.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game{
	public class NotificationEntry{

		readonly string textId;

		object[] parameters;

		/// <summary>
		/// Null means the notification has no place to focus on.
		/// </summary>
		INotificationFocusResolver focusResolver;

		public NotificationEntry(string textId){
			this.textId = textId;
			Assertion.AssertNotEmpty(this.textId);
		}

		/// <summary>
		/// Translates textId and, only when parameters are set, fills the translation's {0}-style
		/// placeholders with them through string.Format.
		/// </summary>
		public string ComposeText(){
			string translation = LocalizationCenter.GetTranslation(textId);
			if(parameters == null){
				return translation;
			}
			return string.Format(translation, parameters);
		}

		public object[] Parameters{
			get{
				return parameters;
			}
			set{
				parameters = value;
			}
		}

		public INotificationFocusResolver FocusResolver{
			get{
				return focusResolver;
			}
			set{
				focusResolver = value;
			}
		}

	}
}
