/*
 * Serializable pair of a key label and a function name that the help panel turns into one hotkey
 * row.
 */
using System;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class HelpHotkeyEntry
	{
		[SerializeField] private string key = null;
		[SerializeField] private string function = null;

		public string Key
		{
			get { return key; }
			set { key = value; }
		}

		public string Function
		{
			get { return function; }
			set { function = value; }
		}
	}
}
