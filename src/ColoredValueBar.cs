/*
 * Sets a slider and tints its fill image along a three-stop gradient running from minColor through
 * midColor to maxColor.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Academia;

namespace Game
{
	class ColoredValueBar : MonoBehaviour
	{
		[SerializeField] Slider slider;
		[SerializeField] Image fillImage;
		[SerializeField] Color minColor = ColorUtils.RED;
		[SerializeField] Color midColor = ColorUtils.YELLOW;
		[SerializeField] Color maxColor = ColorUtils.GREEN;

		void Awake()
		{
			Assertion.AssertNotNull(slider);
			Assertion.AssertNotNull(fillImage);
		}

		public float Value
		{
			get {return slider.value;}
			set {
				slider.value = value;
				// Splits the gradient at half of maxValue. With maxValue 100, a value of 75 gives
				// Lerp(mid, max, 0.5) and 25 gives Lerp(min, mid, 0.5). slider.value is read back
				// so the slider's own clamping applies.
				float splitPoint = slider.maxValue * 0.5f;
				if (slider.value > splitPoint)
				{
					fillImage.color = Color.Lerp(midColor, maxColor, (slider.value - splitPoint) / splitPoint);
				} else
				{
					fillImage.color = Color.Lerp(minColor, midColor, slider.value / splitPoint);
				}
			}
		}
	}
}
