/*
 * Serializable pair of an object name and a minimum count, editable in the Unity inspector through
 * the serialized fields; minCount is 1 unless set otherwise.
 */
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class ZoneObjectRequirement
	{
		[SerializeField]
		private string objectName;
		[SerializeField]
		private int minCount = 1;
		
		public ZoneObjectRequirement()
		{
		}

		public ZoneObjectRequirement(string objectName, int minCount)
		{
			this.objectName = objectName;
			this.minCount = minCount;
		}
		
		public string ObjectName
		{
			get { return objectName; }
			set { this.objectName = value; }
		}

		public int MinCount
		{
			get { return minCount; }
			set { minCount = value; }
		}
	}
}
