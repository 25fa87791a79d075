/*
 * Draws a teacher's card: name, degree medals and a portrait assembled from sprite atlases. When
 * its toggle turns on, it reports its teacher as selected. UpdateDisplay needs a set order:
 * UpdateView first resolves the head, face and body sprite sets, creating and storing them on
 * first display. UpdatePortrait then loads the atlases and points each image at its tile. Unique
 * teachers show only a body image taken from their own sprite set, while generic ones layer head,
 * face and body.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class TeacherThumbnailDisplay : AcademiaComponent
    {
        [SerializeField]
        private GameObject[] degreeMedals;

        [SerializeField]
        private Text nameLabel;

        private TeacherData teacherData;

        [SerializeField]
        private RawImage faceImage = null;

        [SerializeField]
        private RawImage headImage = null;

        [SerializeField]
        private RawImage bodyImage = null;

        /// <summary>
        /// Copied from the current teacher in UpdateDisplay. It decides which atlases Load picks
        /// and which images UpdatePortrait shows.
        /// </summary>
        private bool isUnique = false;

        private TiledTexture bodyTiledTexture;
        private TiledTexture faceHeadTiledTexture;

        private void Start()
        {
            Assertion.Assert(this.degreeMedals.Length > 0);
            Assertion.AssertNotNull(this.nameLabel);

            Assertion.AssertNotNull(this.faceImage);
            Assertion.AssertNotNull(this.headImage);
            Assertion.AssertNotNull(this.bodyImage);
        }

        /// <summary>
        /// Generic portraits use the shared body atlas plus one atlas serving both face and head.
        /// Unique portraits set only the body atlas, which UpdatePortrait then replaces with the
        /// body set's own texture.
        /// </summary>
        private void Load()
        {
            if (isUnique)
            {
                bodyTiledTexture = TiledTexturePool.GetTiledTexture("SpecialBodies");
                this.bodyImage.texture = bodyTiledTexture.Texture;
            }
            else
            {
                bodyTiledTexture = TiledTexturePool.GetTiledTexture("Bodies");
                this.bodyImage.texture = bodyTiledTexture.Texture;

                faceHeadTiledTexture = TiledTexturePool.GetTiledTexture("FaceHair");
                this.faceImage.texture = faceHeadTiledTexture.Texture;
                this.headImage.texture = faceHeadTiledTexture.Texture;
            }
        }

        private void UpdatePortrait()
        {
            Load();
            if (isUnique)
            {
                this.headImage.enabled = false;
                this.faceImage.enabled = false;

                bodyTiledTexture = teacherData.BodySet.TiledTexture;
                this.bodyImage.texture = bodyTiledTexture.Texture;
                Vector2[] bodyTile = bodyTiledTexture.GetUvs(teacherData.BodySet.DownSpriteId);
                // The uv rect is made square from the tile's horizontal span, starting at its
                // first corner. For example, corners at x 0.25 and 0.5 give a 0.25 by 0.25 rect at
                // (0.25, first corner's y).
                float bodyTileLength = bodyTile[1].x - bodyTile[0].x;
                Rect bodyTiledRect = new Rect(bodyTile[0].x, bodyTile[0].y, bodyTileLength, bodyTileLength);
                this.bodyImage.uvRect = bodyTiledRect;
            }
            else
            {
                this.headImage.enabled = true;
                this.faceImage.enabled = true;

                // Face and head both sample faceHeadTiledTexture, which Load assigned just before;
                // each uses the down-facing sprite of its set.
                Vector2[] faceTile = faceHeadTiledTexture.GetUvs(teacherData.FaceSet.DownSpriteId);
                float faceTileLength = faceTile[1].x - faceTile[0].x;
                Rect faceTiledRect = new Rect(faceTile[0].x, faceTile[0].y, faceTileLength, faceTileLength);
                this.faceImage.uvRect = faceTiledRect;

                Vector2[] headTile = faceHeadTiledTexture.GetUvs(teacherData.HeadSet.DownSpriteId);
                float headTileLength = headTile[1].x - headTile[0].x;
                Rect headTiledRect = new Rect(headTile[0].x, headTile[0].y, headTileLength, headTileLength);
                this.headImage.uvRect = headTiledRect;

                Vector2[] bodyTile = bodyTiledTexture.GetUvs(teacherData.BodySet.DownSpriteId);
                float bodyTileLength = bodyTile[1].x - bodyTile[0].x;
                Rect bodyTiledRect = new Rect(bodyTile[0].x, bodyTile[0].y, bodyTileLength, bodyTileLength);
                this.bodyImage.uvRect = bodyTiledRect;
            }
        }

        /// <summary>
        /// UpdateView must run before UpdatePortrait, because UpdatePortrait reads the sprite sets
        /// that UpdateView assigns.
        /// </summary>
        public void UpdateDisplay(TeacherData data)
        {
            this.teacherData = data;
            isUnique = data.IsUnique;
            this.nameLabel.text = data.Name;
            this.UpdateDegreeDisplay(data.Degree);

            UpdateView(data);
            UpdatePortrait();
        }

        /// <summary>
        /// Ids already on the teacher are looked up again. A missing id gets a fresh set for the
        /// teacher's gender, and that set's id is written back to the teacher so later displays and
        /// saves keep the same look. Unique teachers skip head and face; their body comes from the
        /// BodyId supplied by the unique pool.
        /// </summary>
        private void UpdateView(TeacherData teacher)
        {
            if (!isUnique)
            {
                if (string.IsNullOrEmpty(teacher.HeadId))
                {
                    teacher.HeadSet = CharacterSpritesManager.GetNewCharacterSpriteSet("Head", "Teacher", teacher.Gender.Id);
                    teacher.HeadId = teacher.HeadSet.Id;
                }
                else
                {
                    teacher.HeadSet = CharacterSpritesManager.GetCharacterSpriteSet(teacher.HeadId);
                }

                if (string.IsNullOrEmpty(teacher.FaceId))
                {
                    teacher.FaceSet = CharacterSpritesManager.GetNewCharacterSpriteSet("Face", "Generic", teacher.Gender.Id);
                    teacher.FaceId = teacher.FaceSet.Id;
                }
                else
                {
                    teacher.FaceSet = CharacterSpritesManager.GetCharacterSpriteSet(teacher.FaceId);
                }
            }

            if (string.IsNullOrEmpty(teacher.BodyId))
            {
                teacher.BodySet = CharacterSpritesManager.GetNewCharacterSpriteSet("Body", "Teacher", teacher.Gender.Id);
                teacher.BodyId = teacher.BodySet.Id;
            }
            else
            {
                teacher.BodySet = CharacterSpritesManager.GetCharacterSpriteSet(teacher.BodyId);
            }
        }

        /// <summary>
        /// Shows every medal, then hides from the front: Bachelors hides medals 0 and 1, Masters
        /// hides 0, and any other degree keeps all. With three medals, that shows 1, 2 and 3
        /// respectively.
        /// </summary>
        private void UpdateDegreeDisplay(TeacherDegree degree)
        {
            for (int i = 0; i < this.degreeMedals.Length; ++i)
            {
                this.degreeMedals[i].SetActive(true);
            }

            if (degree == TeacherDegree.BACHELORS)
            {
                this.degreeMedals[1].SetActive(false);
                this.degreeMedals[0].SetActive(false);
            }
            else if (degree == TeacherDegree.MASTERS)
            {
                this.degreeMedals[0].SetActive(false);
            }
        }

        /// <summary>
        /// Only a toggle turning on dispatches, so switching within a toggle group reports just the
        /// newly selected teacher to HireTeacherPanelHandler.
        /// </summary>
        public void ToggleValue(bool flag)
        {
            if (flag)
            {
                Common.Signal.Signal signal = GameSignals.SELECT_AVAILABLE_TEACHER;
                signal.ClearParameters();
                signal.AddParameter("TeacherData", this.teacherData);
                signal.Dispatch();
            }
        }
    }
}
