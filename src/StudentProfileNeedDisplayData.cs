/*
 * A serializable inspector pair that links a need name to the bar showing it on the student
 * profile.
 */
using Common;
using System;
using UnityEngine;

namespace Game
{
	[Serializable]
	class StudentProfileNeedDisplayData
	{
		[SerializeField]
		private string needName;
		[SerializeField]
		private NeedBarDisplay display;

		public string NeedName
		{
			get { return needName; }
		}

		internal NeedBarDisplay Display
		{
			get { return display; }
		}
	}
}
