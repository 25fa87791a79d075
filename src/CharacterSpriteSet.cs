namespace Game
{
    /// <summary>
    /// One head, face or body look of a character type and gender: the sprite ids per direction
    /// in one tiled texture.
    /// </summary>
    public class CharacterSpriteSet
    {
        private readonly string id;
        private readonly string part;
        private readonly string type;
        private readonly string gender;
        private readonly string source;
        private TiledTexture tiledTexture;

        public CharacterSpriteSet(string id, string part, string type, string gender, string source)
        {
            this.id = id;
            this.part = part;
            this.type = type;
            this.gender = gender;
            this.source = source;
        }

        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// "Head", "Face" or "Body".
        /// </summary>
        public string Part
        {
            get { return part; }
        }

        /// <summary>
        /// The character type, e.g. "Student" or "Teacher".
        /// </summary>
        public string Type
        {
            get { return type; }
        }

        /// <summary>
        /// A Gender id.
        /// </summary>
        public string Gender
        {
            get { return gender; }
        }

        /// <summary>
        /// The id of the tiled texture holding the sprites.
        /// </summary>
        public string Source
        {
            get { return source; }
        }

        /// <summary>
        /// Looked up in TiledTexturePool on first use.
        /// </summary>
        public TiledTexture TiledTexture
        {
            get
            {
                if (tiledTexture == null)
                {
                    tiledTexture = TiledTexturePool.GetTiledTexture(source);
                }
                return tiledTexture;
            }
        }

        public string DownSpriteId { get; set; }

        public string UpSpriteId { get; set; }

        public string RightSpriteId { get; set; }

        public string BlinkDownSpriteId { get; set; }
    }
}
