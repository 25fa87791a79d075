/*
 * Shows a sprite chosen by id on the attached SpriteRenderer. It prefers the packed-texture entry
 * for that id and falls back to the streaming texture pool. The first setup happens once sprites
 * are packed: either when the SPRITES_PACKED signal arrives, or in OnEnable if the
 * "AreSpritesPacked" query already answers true. The prepared flag keeps both paths from repeating
 * it. ChangeSprite sets up again regardless of the flag.
 */
using UnityEngine;
using Common;
using Common.Signal;
using Common.Query;

namespace Game
{
    [RequireComponent(typeof(SpriteRenderer))]
    class StreamedSprite : AcademiaComponent
    {
        [SerializeField]
        private Vector2 pivot = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private string spriteId;

        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// Set after the first setup and never cleared, so later enables or pack signals do not
        /// reload the sprite.
        /// </summary>
        private bool prepared;

        private void Awake()
        {
            Assertion.AssertNotEmpty(this.spriteId);

            var signal = GameSignals.SPRITES_PACKED;
            signal.AddListener(InitialPrepareSprite);
        }

        private void OnDestroy()
        {
            GameSignals.SPRITES_PACKED.RemoveListener(InitialPrepareSprite);
        }

        private void Start()
        {
            ResolveRenderer();
        }

        public void ChangeSprite(string spriteId)
        {
            // The new id is applied at once, even if packing has not finished. In that case the
            // sprite may come from the streaming pool.
            this.spriteId = spriteId;

            ResolveRenderer();
            PrepareSprite();
        }

        /// <summary>
        /// Called whenever the sprite packer is done packing the sprites of the initial profiled format.
        /// </summary>
        private void InitialPrepareSprite(ISignalParameters parameters)
        {
            if (!prepared) {
                PrepareSprite();
            }
        }

        private void OnEnable()
        {
            if (!prepared && QuerySystem.Query<bool>("AreSpritesPacked")) {
                PrepareSprite();
            }
        }

        public void PrepareSprite()
        {
            // Unity calls OnEnable before Start, so this can run before Start has fetched the
            // renderer. Resolving it here avoids a null renderer.
            ResolveRenderer();

            var packedTextureResult = PackedTextureManager.GetPackedTextureEntry(this.spriteId);

            if (packedTextureResult == null) {
                spriteRenderer.sprite = StreamingTexturePool.RequestSprite(spriteId, this.pivot);
            } else {
                // At the pool's center pivot, the packed sprite is reused as is. Any other pivot
                // gets a new sprite built from the packed entry.
                if (VectorUtils.Equals(this.pivot, StreamingTexturePool.CENTER_PIVOT)) {
                    spriteRenderer.sprite = packedTextureResult.Sprite;
                } else {
                    spriteRenderer.sprite = packedTextureResult.CreateSprite(this.pivot);
                }
            }

            prepared = true;
        }

        private void ResolveRenderer()
        {
            if (spriteRenderer == null) {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
        }
    }
}
