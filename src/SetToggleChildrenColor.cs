/*
 * Swaps an image between hoverColor and normalColor as the pointer enters and leaves, but only
 * while the button is interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Academia;

namespace Game
{
	class SetToggleChildrenColor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler 
	{
		[SerializeField] Button button;
		[SerializeField] Image image;
		[SerializeField] Color normalColor;
		[SerializeField] Color hoverColor;

		public void OnPointerEnter(PointerEventData eventData)
		{
			// If the button becomes non-interactable while hovered, the hover color stays until an
			// exit happens while it is interactable again.
			if (button.interactable)
			{
				image.color = hoverColor;
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (button.interactable)
			{
				image.color = normalColor;
			}
		}
	}
}
