namespace Game
{
    /// <summary>
    /// Element and attribute names of the special characters file (Data/SpecialCharacters.xml):
    /// &lt;SpecialCharacters&gt;&lt;Entry name="" gender="" headId="" faceId="" bodyId="" type=""
    /// faceType="" /&gt;&lt;/SpecialCharacters&gt;.
    /// </summary>
    public static class XmlConstants
    {
        public const string XML_ROOT = "SpecialCharacters";
        public const string XML_ENTRY = "Entry";
        public const string TAG_NAME = "name";
        public const string TAG_GENDER = "gender";
        public const string TAG_HEAD_ID = "headId";
        public const string TAG_FACE_ID = "faceId";
        public const string TAG_BODY_ID = "bodyId";
        public const string TAG_TYPE = "type";
        public const string TAG_FACE_TYPE = "faceType";
    }
}
