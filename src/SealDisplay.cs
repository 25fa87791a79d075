/*
 * Draws a school seal from UI images and optional text labels. UpdateDisplay applies the primary
 * and secondary color pairs, the name and the motto, and resolves each icon index through the
 * "GetSealIcon" query into a sprite. The icon array must hold exactly four images. Primary colors
 * tint icons 1 and 3, and secondary colors tint icons 0 and 2 plus both labels.
 */
using Common.Query;
using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Image = UnityEngine.UI.Image;

namespace Game
{
	public class SealDisplay : AcademiaComponent
	{
		[SerializeField] private Image shieldComplementary;
		[SerializeField] private Image shieldBase;

		[SerializeField] private Image interiorComplementary;
		[SerializeField] private Image highlightBase;
		[SerializeField] private Image highlightComplementary;
		[SerializeField] private Image bannerOutline;
		[SerializeField] private Image banner;
      
		[SerializeField] private TextMeshProUGUI schoolName;
		[SerializeField] private TextMeshProUGUI schoolMotto;

		/// <summary>
		/// Exactly four slots, checked in Awake; each slot's position decides which color tints it.
		/// </summary>
		[SerializeField] private Image[] icons;
      

		private void Awake()
		{
			Assertion.AssertNotNull(shieldComplementary);
			Assertion.AssertNotNull(shieldBase);

			Assertion.AssertNotNull(interiorComplementary);
			Assertion.AssertNotNull(highlightBase);
			Assertion.AssertNotNull(highlightComplementary);
			Assertion.AssertNotNull(banner);
			Assertion.AssertNotNull(bannerOutline);

			Assertion.Assert(icons.Length == 4);
		}
      
      
		public void UpdateDisplay(SchoolData schoolData)
		{
			SetPrimaryColor(schoolData.PrimaryColor, schoolData.PrimaryHighlightColor);
			SetSecondaryColor(schoolData.SecondaryColor, schoolData.SecondaryHighlightColor);

			// The name and motto labels may be left unassigned, so each use here is guarded.
			if (schoolName != null)
			{
				schoolName.text  = schoolData.Name;
			}

			if (schoolMotto != null)
			{
				schoolMotto.text = schoolData.Motto;
			}
         
			// Each icon value in the school data is an index into the seal icon pool; the loop
			// follows the school data's length, which must not exceed the four image slots.
			for (int i = 0; i < schoolData.Icons.Length; ++i)
			{
				IQueryRequest request = QuerySystem.Start("GetSealIcon");
				request.AddParameter("Index", schoolData.Icons[i]);
            
				SealIconData iconData = QuerySystem.Complete<SealIconData>(request);
            
				icons[i].sprite = iconData.Sprite;
			}
		}
      
      
		public void SetPrimaryColor(Color baseColor, Color highlightColor)
		{
			shieldBase.color       = baseColor;
			highlightBase.color    = highlightColor;
			banner.color           = baseColor;
			// Colors alternate across the icons: slots 1 and 3 take the primary color here, and
			// slots 0 and 2 take the secondary color.
			icons[1].color         = baseColor;
			icons[3].color         = baseColor;
		}
      
      
		public void SetSecondaryColor(Color baseColor, Color highlightColor)
		{
			shieldComplementary.color       = baseColor;
			interiorComplementary.color     = baseColor;
			highlightComplementary.color    = highlightColor;
			bannerOutline.color             = baseColor;
			icons[0].color                  = baseColor;
			icons[2].color                  = baseColor;

			if (schoolMotto != null)
			{
				schoolMotto.color = baseColor;
			}
         
			if (schoolName != null)
			{
				schoolName.color = baseColor;
			}
		}
      
      
		public void SetName(string name)
		{
			schoolName.text = name;
		}
      
      
		public void SetMotto(string motto)
		{
			schoolMotto.text = motto;
		}
	}
}
