/*
 * Plays a looping flipbook on the attached SpriteRenderer from sprites fetched by id from the
 * streaming texture pool. Awake checks the setup and splits the total duration evenly across the
 * frames. Start fetches every sprite and may begin playback. Update then advances frames using
 * world-timeline time while playing.
 */
using UnityEngine;
using Common;
using Common.Time;

namespace Game
{
    [RequireComponent(typeof(SpriteRenderer))]
    class AnimatedStreamedSprite : AcademiaComponent
    {
        [SerializeField]
        private Vector2 spritePivot = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private bool playAutomatically;

        [SerializeField]
        private string[] spriteIds;

        [SerializeField]
        private float duration;

        private SpriteRenderer spriteRenderer;

        private Sprite[] sprites;

        /// <summary>
        /// Seconds each frame stays on screen: a duration of 1.2 with 4 ids gives 0.3.
        /// </summary>
        private float durationPerSprite;

        private TimeReference timeReference;
        
        private bool playing;

        /// <summary>
        /// Time gathered toward the next frame switch, measured against durationPerSprite.
        /// </summary>
        private float polledTime;

        /// <summary>
        /// Only Update changes this, and Play does not reset it, so playing again resumes from the
        /// frame last shown.
        /// </summary>
        private int spriteIndex;

        private void Awake()
        {
            Assertion.Assert(spriteIds.Length > 0);
            Assertion.Assert(duration > 0f);

            spriteRenderer = GetComponent<SpriteRenderer>();
            Assertion.AssertNotNull(spriteRenderer);

            // Awake has already asserted a positive count here, so this division has a non-zero
            // divisor.
            durationPerSprite = duration / spriteIds.Length;
            timeReference = TimeReferencePool.GetInstance().Get("WorldTimeline");
        }

        private void Start()
        {
            // Sprites are requested in Start, not Awake, so any pool setup done in other objects'
            // Awake has already run.
            sprites = new Sprite[spriteIds.Length];

            for (int i = 0; i < spriteIds.Length; i++) {
                sprites[i] = StreamingTexturePool.RequestSprite(spriteIds[i], this.spritePivot);
                Assertion.AssertNotNull(sprites[i]);
            }

            if (playAutomatically) {
                Play();
            }
        }

        public void Play()
        {
            playing = true;
            polledTime = 0f;
            ChangeSprite();
        }

        public void Stop()
        {
            playing = false;
        }

        private void Update()
        {
            if (!playing) {
                return;
            }

            // World-timeline delta, not Unity's frame time, so the animation follows that
            // timeline's pace.
            polledTime += timeReference.DeltaTime;

            if (polledTime > durationPerSprite) {
                // Subtracting instead of zeroing keeps the overshoot: with 0.3 per frame, 0.35
                // gathered leaves 0.05 toward the next frame. At most one frame advances per
                // Update, however large the delta.
                polledTime -= durationPerSprite;
                spriteIndex = (spriteIndex + 1) % sprites.Length;
                ChangeSprite();
            }
        }

        private void ChangeSprite()
        {
            spriteRenderer.sprite = sprites[spriteIndex];
        }
    }
}
