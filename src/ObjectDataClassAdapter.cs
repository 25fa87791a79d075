/*
 * Base for classes attached to an ObjectData by object id. objectId starts at -1, meaning unbound,
 * and the first ObjectData assigned supplies the id. A persisted id of 0 or more must match the id
 * of the ObjectData assigned to it. Active reads through to the attached ObjectData, so one must
 * be assigned first.
 */
namespace Game
{
	public abstract class ObjectDataClassAdapter : IObjectDataClass
	{
		[Persist]
		public int ObjectId
		{
			get { return objectId; }
			set { objectId = value; }
		}

		public virtual ObjectData ObjectData
		{
			get { return objectData; }
			set
			{
				if (objectId >= 0)
					Assertion.Assert(value.ObjectId == objectId);
				else
					objectId = value.ObjectId;
				objectData = value;
			}
		}

		public bool Active
		{
			get { return objectData.Active; }
		}

		private ObjectData objectData;
		private int objectId = -1;

		//=============================================================================
		//                               PROTECTED METHODS
		//=============================================================================

		protected ObjectDataClassAdapter()
		{
		}

	}
}
