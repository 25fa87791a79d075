/*
 * A pooled list entry for one teacher. Init fills its name label, portrait images and assigned
 * marker, and joins its toggle to a shared group. Each portrait layer is cut from a tiled texture
 * by turning the sprite's UVs into a square rect. Turning the toggle on sends the teacher out on
 * the hired-teacher selection signal, and Recycle returns the entry through the SwarmItem on the
 * same object.
 */
using Common;
using Common.Signal;

using UnityEngine;
using UnityEngine.UI;

namespace Game {
  internal class TeacherSelector : AcademiaComponent {
    [SerializeField] private Toggle toggle;
    [SerializeField] private Text teacherNameLabel;
    /// <summary>
    /// Set in Init next to currentTeacher. The panel reads it through TeacherId to report which
    /// teacher was picked.
    /// </summary>
    private int teacherId;
    private Teacher currentTeacher;

    [SerializeField] private RawImage faceImage;
    [SerializeField] private RawImage headImage;
    [SerializeField] private RawImage bodyImage;

    [SerializeField] private GameObject assignedIndicator;

    private SwarmItem swarm;

    private void Awake() {
      Assertion.AssertNotNull(toggle);
      Assertion.AssertNotNull(faceImage);
      Assertion.AssertNotNull(headImage);
      Assertion.AssertNotNull(bodyImage);
      Assertion.AssertNotNull(assignedIndicator);

      swarm = GetComponent<SwarmItem>();
      Assertion.AssertNotNull(swarm);
    }

    public void Init(Teacher teacher, int teacherId, ToggleGroup group) {
      this.teacherId = teacherId;
      currentTeacher = teacher;

      teacherNameLabel.text = teacher.CharacterName;

      UpdatePortrait();

      toggle.group = group;
      // Each entry starts unselected, so a reused pool entry does not carry over an old selection.
      toggle.isOn = false;

      assignedIndicator.SetActive(teacher.HasClassroom);
    }

    public bool IsOn {
      get { return toggle.isOn; }
    }

    public int TeacherId {
      get { return teacherId; }
    }

    private void UpdatePortrait() {
      CharacterView characterView = currentTeacher.Character.View;

      // For a unique view the face and head images are hidden, and only the body image below is
      // set.
      if (characterView.Unique) {
        faceImage.gameObject.Deactivate();
        headImage.gameObject.Deactivate();
      } else {
        TiledTexture faceHeadTexture = TiledTexturePool.GetTiledTexture(characterView.FaceSet.Source);
        faceImage.texture = faceHeadTexture.Texture;
        headImage.texture = faceHeadTexture.Texture;

        Vector2[] faceUvs = faceHeadTexture.GetUvs(characterView.FaceSet.DownSpriteId);
        // The width is the difference of the first two UVs' x values and is reused as the height,
        // giving a square. For example, UVs at x 0.25 and 0.5 give a 0.25 by 0.25 rect starting at
        // the first UV.
        float width = faceUvs[1].x - faceUvs[0].x;
        Rect faceUvRect = new Rect(faceUvs[0].x, faceUvs[0].y, width, width);

        faceImage.uvRect = faceUvRect;
        faceImage.gameObject.Activate();

        Vector2[] headUvs = faceHeadTexture.GetUvs(characterView.HeadSet.DownSpriteId);
        width = headUvs[1].x - headUvs[0].x;
        Rect headUvRect = new Rect(headUvs[0].x, headUvs[0].y, width, width);

        headImage.uvRect = headUvRect;
        headImage.gameObject.Activate();
      }

      TiledTexture bodyTexture = TiledTexturePool.GetTiledTexture(characterView.BodySet.Source);

      bodyImage.texture = bodyTexture.Texture;

      Vector2[] bodyUvs = bodyTexture.GetUvs(characterView.BodySet.DownSpriteId);
      float bodyWidth = bodyUvs[1].x - bodyUvs[0].x;
      Rect bodyUvRect = new Rect(bodyUvs[0].x, bodyUvs[0].y, bodyWidth, bodyWidth);

      bodyImage.uvRect = bodyUvRect;
    }

#region UI Callbacks
    public void ToggleValue(bool flag) {
      // Toggling off is ignored. Switching entries in a ToggleGroup turns one off and another on,
      // so this dispatches only for the newly selected entry.
      if (!flag) {
        return;
      }

      Signal signal = GameSignals.SELECT_HIRED_TEACHER;

      signal.ClearParameters();
      signal.AddParameter("TeacherData", currentTeacher);
      
      signal.Dispatch();
    }
#endregion    

    public void Recycle() {
      swarm.Recycle();
    }
  }
}
