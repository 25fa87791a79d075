/*
 * Plain serializable holder for one build selector entry, with a public get and set property over
 * each private field. The three-argument constructor sets TileItemId to the same value as Id,
 * while the parameterless one leaves every string field null.
 */
using System;
using System.Collections.Generic;

namespace Game
{
	[Serializable]
	public class BuildSelectorObject
	{
		private string id;
		private string name;
		private string inputMode;
		private string tileItemId;
		private string category;
		private string spriteId;
		private string toggleOnSignal;
		private string toggleOffSignal;
		private string type;
		private string enableSignal;
		private string disableSignal;
		/// <summary>
		/// Defaults to true, and the mapping parser changes it only when an entry has a
		/// pushInputLayer attribute.
		/// </summary>
		private bool pushInputLayer = true;

		/// <summary>
		/// Starts as an empty list, so Tags is non-null unless a caller assigns null.
		/// </summary>
		private List<string> tags = new List<string>();

		public BuildSelectorObject() { }

		public BuildSelectorObject(string id, string inputMode, string category)
		{
			this.id = id;
			// TileItemId starts equal to id and can then be changed on its own through its setter.
			this.tileItemId = id;
			this.inputMode = inputMode;
			this.category = category;
		}

		public string Id
		{
			get { return id; }
			set { id = value; }
		}
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		public string InputMode
		{
			get { return inputMode; }
			set { inputMode = value; }
		}
		public string TileItemId
		{
			get { return tileItemId; }
			set { tileItemId = value; }
		}
		public string Category
		{
			get { return category; }
			set { category = value; }
		}
		public string SpriteId
		{
			get { return spriteId; }
			set { spriteId = value; }
		}
		public List<string> Tags
		{
			get { return tags; }
			set { tags = value; }
		}
		public string ToggleOnSignal
		{
			get { return toggleOnSignal; }
			set { toggleOnSignal = value; }
		}
		public string Type
		{
			get { return type; }
			set { type = value; }
		}
		public bool PushInputLayer
		{
			get { return pushInputLayer; }
			set { pushInputLayer = value; }
		}
		public string ToggleOffSignal
		{
			get { return toggleOffSignal; }
			set { toggleOffSignal = value; }
		}
		public string EnableSignal
		{
			get { return enableSignal; }
			set { enableSignal = value; }
		}
		public string DisableSignal
		{
			get { return disableSignal; }
			set { disableSignal = value; }
		}
	}
}
