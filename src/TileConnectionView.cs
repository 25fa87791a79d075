/*
 * Displays one tile's label marker: UpdateDisplay tints the sprite and writes the label number
 * into the text mesh.
 */
using UnityEngine;

namespace Game
{
	public class TileConnectionView : MonoBehaviour
	{
		[SerializeField] SpriteRenderer spriteRenderer;
		[SerializeField] TextMesh text;

		private void Awake()
		{
			Assertion.AssertNotNull(spriteRenderer);
			Assertion.AssertNotNull(text);
		}

		public void UpdateDisplay(Color color, int label)
		{
			spriteRenderer.color = color;
			text.text = label.ToString();
		}
	}
}
