namespace Game
{
    /// <summary>
    /// An object that a CharacterSlot serves, with the way a character in the slot faces to use it.
    /// </summary>
    public class CharacterSlotEntry
    {
        private readonly ObjectData objectData;
        private readonly ObjectOrientation orientation;

        /// <summary>
        /// The orientation comes from the orientation bit of the slot's layout flag; a flag without
        /// one faces the way the object faces.
        /// </summary>
        public CharacterSlotEntry(ObjectData objectData, int flagValue)
        {
            this.objectData = objectData;
            orientation = objectData.Orientation;
            for (int i = 0; i < ObjectOrientation.ALL.Length; ++i)
            {
                if ((flagValue & ObjectOrientation.ALL[i].BitFlag) > 0)
                {
                    orientation = ObjectOrientation.ALL[i];
                    break;
                }
            }
        }

        public ObjectData ObjectData
        {
            get { return objectData; }
        }

        /// <summary>
        /// The id of the object's tile item, e.g. "Toilet".
        /// </summary>
        public string TileItemId
        {
            get { return objectData.TileDataId; }
        }

        public ObjectOrientation Orientation
        {
            get { return orientation; }
        }
    }
}
