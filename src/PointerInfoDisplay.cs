using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>
	/// Tooltip that follows the pointer while building, showing the cost and the dimensions of
	/// what is dragged.
	/// </summary>
	public class PointerInfoDisplay : MonoBehaviour
	{
		[SerializeField]
		private Text costLabel;
		[SerializeField]
		private Text dimensionLabel;

		private void Awake()
		{
			Assertion.AssertNotNull(costLabel);
			Assertion.AssertNotNull(dimensionLabel);
		}

		private void Update()
		{
			transform.position = Input.mousePosition;
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Shown as "$25,000".
		/// </summary>
		public void SetCost(int cost)
		{
			costLabel.text = "$" + cost.AsCommaSeparated();
		}

		public void SetDimensionLabel(string label)
		{
			dimensionLabel.text = label;
			dimensionLabel.gameObject.SetActive(true);
		}

		public void HideDimension()
		{
			dimensionLabel.gameObject.SetActive(false);
		}
	}
}
