/*
 * Serializable pairing of a grade string with the color shown for it, defaulting to white and
 * editable in the inspector.
 */
using System;
using UnityEngine;

namespace Game {
	[Serializable]
	public class EvaluationColorEntry {

		[SerializeField]
		private string grade;
		[SerializeField]
		private Color color = Common.ColorUtils.WHITE;

		public string Grade {
			get {
				return grade;
			}
			set {
				grade = value;
			}
		}

		public Color Color {
			get {
				return color;
			}
			set {
				color = value;
			}
		}
	}
}
