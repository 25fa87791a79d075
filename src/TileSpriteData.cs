/*
 * Immutable pairing of a tile item id with a streaming path, both fixed at construction.
 */
namespace Game
{
    internal class TileSpriteData
    {
        private readonly string tileItemId;
        private readonly string streamingPath;

        public TileSpriteData(string tileItemId, string streamingPath)
        {
            this.tileItemId = tileItemId;
            this.streamingPath = streamingPath;
        }

        public string TileItemId => tileItemId;
        public string StreamingPath => streamingPath;
    }
}
