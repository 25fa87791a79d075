/*
 * Roster panel that keeps one pooled thumbnail for each managed character carrying component T. An
 * added-character signal requests a display, parents it under the content root, keeps the hire
 * button last, wires the portrait, fire handler and camera focus, and maps the display by
 * component. A removed-character signal recycles the mapped display. The tab shows the translated
 * title and the map's count, refreshed at Start and after every change. Characters without T are
 * ignored both ways.
 */
using System.Collections.Generic;

using Common.Signal;
using Common;

using UnityEngine;

namespace Game
{

	public class StaffPopulationDisplay<T> : SignalHandlerAcademiaComponent where T : Component
	{
		[SerializeField] private PrefabManager pool;
		[SerializeField] private RectTransform contentRoot;
		[SerializeField] private RectTransform hireButtonRect;
		[SerializeField] private LabelCountDisplay tab;
		[SerializeField] private string tabTermId;
		[SerializeField] private string fireSignalName;
		[SerializeField] private string prefabName = "StaffThumbnailDisplay";
		
		/// <summary>
		/// Keyed by component, so a second add for the same character overwrites its entry and the
		/// earlier display is no longer mapped.
		/// </summary>
		private Dictionary<T, GameObject> displayMap = new Dictionary<T, GameObject>();

		protected override void Awake()
		{
			base.Awake();

			Assertion.AssertNotNull(pool);
			Assertion.AssertNotNull(contentRoot);
			Assertion.AssertNotNull(hireButtonRect);
			Assertion.AssertNotNull(tab);
			Assertion.AssertNotEmpty(tabTermId);
			Assertion.AssertNotEmpty(fireSignalName);
			Assertion.AssertNotEmpty(prefabName);

			AddSignalListener(GameSignals.MANAGED_CHARACTER_ADDED, AddDisplay);
			AddSignalListener(GameSignals.MANAGED_CHARACTER_REMOVED, RemoveDisplay);
		}

		private void Start()
		{
			UpdateTab();
		}
		
		private void AddDisplay(ISignalParameters parameters)
		{
			GameObject characterObject = parameters.GetParameter("ManagedCharacter") as GameObject;
			T component = characterObject.GetComponent<T>();
			if(component == null)
			{
				return;
			}

			GameObject display = pool.Request(prefabName);
			display.transform.SetParent(contentRoot);
			// SetParent keeps world scale by default, so local scale is reset after reparenting to
			// avoid inheriting the root's scaling.
			display.transform.localScale = VectorUtils.ONE;

			// Moving the hire button to the end keeps it after every thumbnail.
			hireButtonRect.SetAsLastSibling();

			PrepareDisplay(component, display);

			displayMap[component] = display;

			UpdateTab();
		}

		/// <summary>
		/// Virtual so a subclass can add to the thumbnail setup.
		/// </summary>
		protected virtual void PrepareDisplay(T component, GameObject display)
		{
			CharacterUiPortrait portrait = display.GetComponent<CharacterUiPortrait>();
			portrait.UpdateDisplay(component.GetComponent<CharacterView>());

			FireStaffHandler fireHandler = display.GetComponent<FireStaffHandler>();
			fireHandler.Init(component.gameObject, fireSignalName);

			CharacterCameraFocusSetter focusSetter = display.GetComponent<CharacterCameraFocusSetter>();
			focusSetter.Character = component.GetComponent<Character>();
		}
		
		private void RemoveDisplay(ISignalParameters parameters)
		{
			GameObject characterObject = parameters.GetParameter("ManagedCharacter") as GameObject;
			T component = characterObject.GetComponent<T>();
			if(component == null)
			{
				return;
			}

			GameObject display = displayMap.Find(component);
			// Removal expects the character to have been added while this panel was listening.
			Assertion.AssertNotNull(display);

			display.GetComponent<SwarmItem>().Recycle();
			displayMap.Remove(component);

			UpdateTab();
		}

		private void UpdateTab()
		{
			tab.UpdateDisplay(LocalizationCenter.GetTranslation(tabTermId), displayMap.Count);
		}
	}

}
