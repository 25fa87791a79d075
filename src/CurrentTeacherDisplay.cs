/*
 * Shows the selected teacher in a UI panel: name, daily salary, medals and a portrait stacked from
 * body, head and face sprites cut from pooled tiled textures. UpdateDisplay is the entry point. A
 * null teacher shows the localized none text and a placeholder image in place of the portrait. A
 * real teacher is stored first and then drives UpdatePortrait, which reads the stored teacher.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game
{
	internal class CurrentTeacherDisplay : AcademiaComponent
	{
		/// <summary>
		/// Set by UpdateDisplay before UpdatePortrait reads it; a null teacher leaves the previous
		/// value in place.
		/// </summary>
		private Teacher currentTeacher = null;
		[SerializeField] private Text nameLabel = null;
		[SerializeField] private Text salaryLabel = null;
		[SerializeField] private RawImage faceImage = null;
		[SerializeField] private RawImage headImage = null;
		[SerializeField] private RawImage bodyImage = null;
		[SerializeField] private GameObject imageRoot = null;
		[SerializeField] private Image placeholderImage = null;
		[SerializeField] private TeacherMedalsDisplay medalsDisplay = null;

		private void Start()
		{
			Assertion.AssertNotNull(nameLabel);
			Assertion.AssertNotNull(faceImage);
			Assertion.AssertNotNull(headImage);
			Assertion.AssertNotNull(bodyImage);
			Assertion.AssertNotNull(imageRoot);
			Assertion.AssertNotNull(placeholderImage);
			Assertion.AssertNotNull(medalsDisplay);
		}

		private void UpdatePortrait()
		{
			CharacterView view = currentTeacher.Character.View;
			// Unique characters hide the separate face and head layers, leaving only the body
			// layer below.
			if(view.Unique)
			{
				faceImage.gameObject.Deactivate();
				headImage.gameObject.Deactivate();
			}
			else
			{
				TiledTexture tiledTexture = TiledTexturePool.GetTiledTexture(view.FaceSet.Source);

				faceImage.texture = tiledTexture.Texture;
				headImage.texture = tiledTexture.Texture;

				// Only the first two corners are used, and the width between them also serves as
				// the height, so the cut-out is square. For example, corners at x 0.25 and 0.5
				// give a 0.25 by 0.25 rect that starts at the first corner.
				Vector2[] uvs = tiledTexture.GetUvs(view.FaceSet.DownSpriteId);
				float size = uvs[1].x - uvs[0].x;
				Rect uvRect = new Rect(uvs[0].x, uvs[0].y, size, size);
				faceImage.uvRect = uvRect;
				faceImage.gameObject.Activate();

				Vector2[] headUvs = tiledTexture.GetUvs(view.HeadSet.DownSpriteId);
				float headSize = headUvs[1].x - headUvs[0].x;
				Rect headUvRect = new Rect(headUvs[0].x, headUvs[0].y, headSize, headSize);
				headImage.uvRect = headUvRect;
				headImage.gameObject.Activate();
			}

			// The body layer is filled for every character, unique or not, with the same square
			// cut-out rule.
			TiledTexture bodyTiledTexture = TiledTexturePool.GetTiledTexture(view.BodySet.Source);
			bodyImage.texture = bodyTiledTexture.Texture;
			Vector2[] bodyUvs = bodyTiledTexture.GetUvs(view.BodySet.DownSpriteId);
			float bodySize = bodyUvs[1].x - bodyUvs[0].x;
			Rect bodyUvRect = new Rect(bodyUvs[0].x, bodyUvs[0].y, bodySize, bodySize);
			bodyImage.uvRect = bodyUvRect;
		}

		public void UpdateDisplay(Teacher teacher)
		{
			if(teacher == null)
			{
				nameLabel.text = LocalizationCenter.GetTranslation("ParenthesisNone");
				salaryLabel.text = LocalizationCenter.GetTranslation("ParenthesisNone");
				imageRoot.SetActive(false);
				placeholderImage.gameObject.SetActive(true);
				medalsDisplay.Hide();
			}
			else
			{

				currentTeacher = teacher;
				nameLabel.text = teacher.CharacterName;
				string day = LocalizationCenter.GetTranslation("Day");
				// The text is built from a dollar sign, the comma-separated salary, a slash and
				// the localized word for day.
				salaryLabel.text = string.Format("${0}/{1}", teacher.DailySalary.AsCommaSeparated(), day);

				imageRoot.SetActive(true);
				placeholderImage.gameObject.SetActive(false);

				// Must run after currentTeacher is assigned above, since the portrait reads the
				// stored teacher.
				UpdatePortrait();

				medalsDisplay.UpdateDisplay(teacher);
			}
		}
	}
}
