/*
 * Gives a tile character its look by drawing body, head and face sprite sets through one combined
 * mesh instead of separate renderers. Load resolves each sprite set, either by its stored id or by
 * asking for a new set and keeping the new id. It then calls PrepareMesh to build the quads and
 * merge them, and SetOrientation to choose the UVs for the facing. In unique mode only the body
 * set and body quad are used, and head and face are skipped. The blink manager registered in Awake
 * drives the eye methods, which only act while the character faces down. Set ids and descriptors
 * are persisted, so a reload reuses the same sets.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Common;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Rig a tile character using quads. The size of the tile object is binded to the rig character.
    /// Using <c>CombinedMesh</c> for better optimization.
    /// </summary>
    public class CharacterView : AcademiaComponent
    {
        /// <summary>
        /// Fallback values. The body always uses these, and the head uses them when its own type or
        /// gender is empty.
        /// </summary>
        [SerializeField] string gender;
        [SerializeField] string type;

        /// <summary>
        /// One half-tile quad that carries two layers: face UVs on the first UV channel and head
        /// UVs on the second.
        /// </summary>
        [SerializeField] TileQuad faceHeadQuad;
        [SerializeField] string faceSetId;
        [SerializeField] string faceType;
        [SerializeField] string faceGender;
        [SerializeField] string headType;
        [SerializeField] string headSetId;
        string headGender;
        [SerializeField] TileQuad bodyQuad;
        [SerializeField] string bodySetId;

        [SerializeField] CharacterShadow tileShadow;
        [SerializeField] CombinedMesh combinedMesh;
        [SerializeField] string sortingLayerName;

        [SerializeField] bool unique;

        /// <summary>
        /// Stored even before any sprites exist, so Load can reapply it and the blink methods can
        /// check it.
        /// </summary>
        ObjectOrientation orientation = ObjectOrientation.DOWN;

        CharacterSpriteSet headSet;
        CharacterSpriteSet faceSet;
        CharacterSpriteSet bodySet;

        /// <summary>
        /// Only reached through BlinkPolledTime; ResetStates sets it back to zero.
        /// </summary>
        float blinkPolledTime;

        /// <summary>
        /// Handles returned by combinedMesh.Add in PrepareMesh. Every later UV write goes through
        /// them, so they are meaningless before the first Load.
        /// </summary>
        MeshPartHandle faceHeadHandle;
        MeshPartHandle bodyHandle;

        /// <summary>
        /// Both work on the [Persist] properties of this class.
        /// </summary>
        InstanceWriter viewWriter = new InstanceWriter(typeof(CharacterView));
        InstanceLoader loader = new InstanceLoader(typeof(CharacterView));

        void Awake()
        {
            // Paired with the Remove in OnDestroy, so the blink manager never keeps a destroyed
            // view.
            CharacterEyeBlinkManager.Instance.Add(this);
            
            Assertion.AssertNotNull(faceHeadQuad);
            Assertion.AssertNotNull(bodyQuad);
            Assertion.AssertNotNull(combinedMesh);
            Assertion.AssertNotEmpty(sortingLayerName);
        }

        void OnDestroy()
        {
            CharacterEyeBlinkManager.Instance.Remove(this);
        }

        /// <summary>
        /// Clears every set id, so the next Load requests fresh sets. Gender, type, faceGender and
        /// headGender are not cleared and carry over when the object is reused.
        /// </summary>
        public override void ResetStates()
        {
            base.ResetStates();
            unique = false;
            headType = null;
            headSet = null;
            headSetId = null;
            faceType = null;
            faceSet = null;
            faceSetId = null;
            bodySet = null;
            bodySetId = null;
            orientation = ObjectOrientation.DOWN;
            blinkPolledTime = 0f;
            faceHeadHandle = null;
            bodyHandle = null;
        }

        /// <summary>
        /// Must be called before Load to take effect. In unique mode Load reads only the body id;
        /// the face id is still stored and persisted.
        /// </summary>
        public void SetAsUnique(string faceSetId, string bodySetId)
        {
            this.faceSetId = faceSetId;
            this.bodySetId = bodySetId;
            unique = true;
        }

        void Start()
        {
            Assertion.AssertNotEmpty(gender);
            Assertion.AssertNotEmpty(type);
        }

        /// <summary>
        /// Each of the three sets follows one rule: an empty id means request a new set and
        /// remember its id, otherwise look the set up by id. The head falls back to type and gender
        /// when headType or headGender is empty; the face uses faceType and faceGender with no
        /// fallback.
        /// </summary>
        public void Load()
        {
            if (!unique)
            {
                if (string.IsNullOrEmpty(headSetId))
                {
                    string headType = string.IsNullOrEmpty(this.headType) ? type : this.headType;
                    headSet = CharacterSpritesManager.GetNewCharacterSpriteSet("Head", headType, string.IsNullOrEmpty(headGender) ? gender : headGender);
                    headSetId = headSet.Id;
                }
                else
                {
                    headSet = CharacterSpritesManager.GetCharacterSpriteSet(headSetId);
                }

                if (string.IsNullOrEmpty(faceSetId))
                {
                    faceSet = CharacterSpritesManager.GetNewCharacterSpriteSet("Face", faceType, faceGender);
                    faceSetId = faceSet.Id;
                }
                else
                {
                    faceSet = CharacterSpritesManager.GetCharacterSpriteSet(faceSetId);
                }
            }

            if (string.IsNullOrEmpty(bodySetId))
            {
                bodySet = CharacterSpritesManager.GetNewCharacterSpriteSet("Body", type, gender);
                bodySetId = bodySet.Id;
            }
            else
            {
                bodySet = CharacterSpritesManager.GetCharacterSpriteSet(bodySetId);
            }

            // PrepareMesh has to come first, because SetOrientation writes UVs through the handles
            // it creates.
            PrepareMesh();
            SetOrientation(orientation);
        }

        /// <summary>
        /// Sizes the body quad to one tile and the face/head quad to a square of half the tile
        /// width. For example, a tile width of 2 gives a 2-wide body and a 1-by-1 face quad.
        /// </summary>
        void PrepareMesh()
        {
            if (bodyQuad == null)
            {
                return;
            }

            TileGrid grid = TileUtils.ResolveTileGrid();
            bodyQuad.CreateMesh(grid.TileWorldWidth, grid.TileWorldHeight);
            // A single material, taken from the body set's texture, is later set on the whole
            // combined mesh.
            Material material = MaterialPool.RequestMaterial(bodySet.TiledTexture.Texture,
                "RequestCharacterMaterial");

            if (!unique)
            {
                float halfWidth = grid.TileWorldWidth / 2f;
                faceHeadQuad.CreateMesh(halfWidth, halfWidth);
            }

            // Clearing first keeps a repeated Load from stacking old parts; both handles are
            // replaced by the new Add results.
            combinedMesh.Clear();
            bodyHandle = combinedMesh.Add(bodyQuad.transform, bodyQuad.Mesh);
            if (!unique)
            {
                faceHeadHandle = combinedMesh.Add(faceHeadQuad.transform, faceHeadQuad.Mesh);
            }

            combinedMesh.Build();
            combinedMesh.SetMaterial(material);
            combinedMesh.SetSortingLayer(sortingLayerName);

            // disable because we're using a CombinedMesh to render.
            bodyQuad.gameObject.Deactivate();
            faceHeadQuad.gameObject.Deactivate();
        }

        /// <summary>
        /// The orientation is saved before the null check, so a call made before Load still takes
        /// effect when Load reapplies it.
        /// </summary>
        public void SetOrientation(ObjectOrientation orientation)
        {
            this.orientation = orientation;

            if (bodySet == null)
            {
                // when the character is waiting to be recycle from tile, but the frame update from previous tile is still running.
                return;
            }

            TiledTexture bodyTiledTexture = bodySet.TiledTexture;
            if (orientation == ObjectOrientation.DOWN)
            {
                combinedMesh.SetUvs(bodyHandle, bodyTiledTexture.GetUvs(bodySet.DownSpriteId));
                combinedMesh.SelfTransform.SetLocalYEuler(0f);
            }

            if (orientation == ObjectOrientation.UP)
            {
                combinedMesh.SetUvs(bodyHandle, bodyTiledTexture.GetUvs(bodySet.UpSpriteId));
                combinedMesh.SelfTransform.SetLocalYEuler(0f);
            }

            if (orientation == ObjectOrientation.RIGHT)
            {
                combinedMesh.SetUvs(bodyHandle, bodyTiledTexture.GetUvs(bodySet.RightSpriteId));
                combinedMesh.SelfTransform.SetLocalYEuler(0f);
            }

            // There is no left sprite. The right sprite is reused and the whole combined mesh is
            // turned 180 degrees about Y to mirror it, while the other facings reset the turn to
            // 0.
            if (orientation == ObjectOrientation.LEFT)
            {
                combinedMesh.SetUvs(bodyHandle, bodyTiledTexture.GetUvs(bodySet.RightSpriteId));
                combinedMesh.SelfTransform.SetLocalYEuler(180f);
            }

            // Head sprite ids are looked up in the face set's tiled texture, and the head goes on
            // UV2 while the face goes on UV of the same quad part.
            if (!unique)
            {
                TiledTexture faceTiledTexture = faceSet.TiledTexture;
                if (orientation == ObjectOrientation.DOWN)
                {
                    combinedMesh.SetUvs2(faceHeadHandle, faceTiledTexture.GetUvs(headSet.DownSpriteId));
                    combinedMesh.SetUvs(faceHeadHandle, faceTiledTexture.GetUvs(faceSet.DownSpriteId));
                }

                if (orientation == ObjectOrientation.UP)
                {
                    combinedMesh.SetUvs2(faceHeadHandle, faceTiledTexture.GetUvs(headSet.UpSpriteId));
                    combinedMesh.SetUvs(faceHeadHandle, faceTiledTexture.GetUvs(faceSet.UpSpriteId));
                }

                if (orientation == ObjectOrientation.RIGHT)
                {
                    combinedMesh.SetUvs2(faceHeadHandle, faceTiledTexture.GetUvs(headSet.RightSpriteId));
                    combinedMesh.SetUvs(faceHeadHandle, faceTiledTexture.GetUvs(faceSet.RightSpriteId));
                }

                if (orientation == ObjectOrientation.LEFT)
                {
                    combinedMesh.SetUvs2(faceHeadHandle, faceTiledTexture.GetUvs(headSet.RightSpriteId));
                    combinedMesh.SetUvs(faceHeadHandle, faceTiledTexture.GetUvs(faceSet.RightSpriteId));
                }
            }
        }

        /// <summary>
        /// Only the down-facing view blinks; other facings return at once. A unique character swaps
        /// its whole body to the blink sprite, while others swap only the face layer.
        /// </summary>
        public void ShowClosedEyes()
        {
            if (orientation != ObjectOrientation.DOWN)
            {
                return;
            }

            if (unique)
            {
                TiledTexture bodyTiledTexture = bodySet.TiledTexture;
                combinedMesh.SetUvs(bodyHandle, bodyTiledTexture.GetUvs(bodySet.BlinkDownSpriteId));
            }
            else
            {
                TiledTexture faceTiledTexture = faceSet.TiledTexture;
                combinedMesh.SetUvs(faceHeadHandle, faceTiledTexture.GetUvs(faceSet.BlinkDownSpriteId));
            }
        }

        /// <summary>
        /// Restores the same down sprite that SetOrientation(DOWN) sets, undoing ShowClosedEyes.
        /// </summary>
        public void ShowOpenedEyes()
        {
            if (orientation != ObjectOrientation.DOWN)
            {
                return;
            }

            if (unique)
            {
                TiledTexture bodyTiledTexture = bodySet.TiledTexture;
                combinedMesh.SetUvs(bodyHandle, bodyTiledTexture.GetUvs(bodySet.DownSpriteId));
            }
            else
            {
                TiledTexture faceTiledTexture = faceSet.TiledTexture;
                combinedMesh.SetUvs(faceHeadHandle, faceTiledTexture.GetUvs(faceSet.DownSpriteId));
            }
        }

        /// <summary>
        /// Saving the ids lets Load look up the same sets after a reload instead of rolling new
        /// ones.
        /// </summary>
        [Persist]
        public string HeadSetId 
        { 
            get { return headSetId; }
            set { headSetId = value; }
        }

        [Persist]
        public string FaceSetId 
        { 
            get { return faceSetId; }
            set { faceSetId = value; }
        }
        
        [Persist]
        public string BodySetId 
        { 
            get { return bodySetId; }
            set { bodySetId = value; }
        }

        [Persist]
        public string Gender
        {
            get { return gender; }
            set { gender = value; }
        }

        [Persist]
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        [Persist]
        public string FaceType
        {
            get { return faceType; }
            set { faceType = value; }
        }

        [Persist]
        public string FaceGender
        {
            get { return faceGender; }
            set { faceGender = value; }
        }

        [Persist]
        public string HeadGender
        {
            get { return headGender; }
            set { headGender = value; }
        }
        
        public CharacterSpriteSet HeadSet
        {
            get { return headSet; }
        }

        public CharacterSpriteSet FaceSet
        {
            get { return faceSet; }
        }

        public CharacterSpriteSet BodySet
        {
            get { return bodySet; }
        }

        public ObjectOrientation Orientation
        {
            get { return orientation; }
        }

        public float BlinkPolledTime
        {
            get { return blinkPolledTime; }
            set { blinkPolledTime = value; }
        }

        /// <summary>
        /// The attribute is given false, the same value ResetStates restores.
        /// </summary>
        [Persist(false)]
        public bool Unique
        {
            get { return unique; }
            set { unique = value; }
        }

        [Persist]
        public string HeadType
        {
            get { return headType; }
            set { headType = value; }
        }

        /// <summary>
        /// Drops the set references but keeps their ids. Until the next Load, SetOrientation
        /// returns early, and that Load then finds the same sets by id.
        /// </summary>
        public void Recycle()
        {
            bodySet = null;
            faceSet = null;
            headSet = null;
        }

        public override void Serialize(XmlWriter writer)
        {
            viewWriter.Write(writer, this);
        }

        /// <summary>
        /// The node must be tagged CharacterView; the loader then fills the persisted properties.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            Assertion.Assert(node.TagName.Equals("CharacterView"));
            loader.Load(node, this);
        }
    }
}
