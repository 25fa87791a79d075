/*
 * Shows a description panel for whatever the pointer is about to place or hire, driven by the
 * change-pointer-behaviour signal. The listener closes the panel for the Nothing mode; otherwise
 * it tries a tile item first, then the four staff hiring modes, and closes the panel if neither
 * matches. Zone modes get a requirements list built from zone static data, while other tile items
 * show their own description. Start subscribes and then hides the panel, and OnDestroy
 * unsubscribes.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;
using Common.Query;

namespace Game
{

	internal class ItemDescriptionHandler : MonoBehaviour
	{
		[SerializeField]
		private GameObject rootView;
		[SerializeField]
		private Text itemName;
		[SerializeField]
		private Text itemPrice;

		[SerializeField]
		private GameObject subInfoRow;
		[SerializeField]
		private Text subInfoLabel;
		[SerializeField]
		private Text subInfoPrice;
		[SerializeField]
		private Text itemDescription;

		private const string REQUIREMENTS = "Requirements";

		/// <summary>
		/// Reused for every zone description, so OpenZoneItem empties it first to keep text from an
		/// earlier item out.
		/// </summary>
		private readonly StringBuilder descriptionBuilder = new StringBuilder();

		private void Start()
		{
			Assertion.AssertNotNull(rootView);
			Assertion.AssertNotNull(itemName);
			Assertion.AssertNotNull(itemPrice);
			Assertion.AssertNotNull(subInfoRow);
			Assertion.AssertNotNull(subInfoLabel);
			Assertion.AssertNotNull(subInfoPrice);
			Assertion.AssertNotNull(itemDescription);

			GameSignals.CHANGE_POINTER_BEHAVIOUR.AddListener(OnChangePointerBehaviour);

			Close();
		}

		private void OnDestroy()
		{
			GameSignals.CHANGE_POINTER_BEHAVIOUR.RemoveListener(OnChangePointerBehaviour);
		}

		#region private functions

		#region open, close functions
		private void Open(TileItemStaticData tileItemData)
		{
			rootView.SetActive(true);
			itemName.text = tileItemData.LocalizedName;
			itemPrice.text = string.Format("${0}", TextUtils.AsCommaSeparated(tileItemData.Price));
			itemDescription.text = tileItemData.LocalizedDescription;
		}

		private void OpenZoneItem(TileItemStaticData tileItem)
		{
			rootView.SetActive(true);

			itemName.text = tileItem.LocalizedName;
			itemPrice.text = string.Format("${0}", tileItem.Price);

			// The zone data is looked up using the tile item's ItemId as the zone type.
			IQueryRequest request = QuerySystem.Start("GetZoneStaticData");
			request.AddParameter("ZoneType", tileItem.ItemId);
			ZoneStaticData zoneStaticData = QuerySystem.Complete<ZoneStaticData>(request);

			descriptionBuilder.Remove(0, descriptionBuilder.Length);
			descriptionBuilder.Append(string.Format("{0}:\n", LocalizationCenter.GetTranslation(REQUIREMENTS)));
			// Writes one line per requirement and adds a count only above one: MinCount 2 gives
			// "-name (2x)" while MinCount 1 gives "-name", and indoor zones get a final Indoors
			// line.
			for (int i = 0; i < zoneStaticData.RequirementsCount; ++i)
			{
				ZoneObjectRequirement req = zoneStaticData.GetRequirementAt(i);
				string subjectLocalized = LocalizationCenter.GetTranslation(req.ObjectName);
				string localized = subjectLocalized;
				if (req.MinCount > 1)
				{
					localized = "{0} ({1}x)".FormatWith(subjectLocalized, req.MinCount);
				}
				descriptionBuilder.Append(string.Format("-{0}\n", localized));
			}
			if (zoneStaticData.Indoors)
			{
				descriptionBuilder.Append("-{0}\n".FormatWith(LocalizationCenter.GetTranslation("Indoors")));
			}

			itemDescription.text = descriptionBuilder.ToString();
		}

		private void Close()
		{
			rootView.SetActive(false);
		}

		#endregion

		#region signal listener
		private void OnChangePointerBehaviour(ISignalParameters parameters)
		{
			// Empty by default, so a signal without InputMode is not treated as Nothing and can
			// still show a tile item.
			string inputmode = string.Empty;

			if (parameters.HasParameter("InputMode"))
			{
				inputmode = parameters.GetParameter("InputMode") as string;
			}

			if (inputmode == InputModes.NOTHING)
			{
				Close();
				return;
			}
			// The order matters: a signal that carries a TileItemId wins even in a hiring mode, so
			// the staff check runs only when no tile item was shown.
			if (CheckForTileItem(parameters, inputmode))
			{
				return;
			}
			if (CheckForStaff(inputmode))
			{
				return;
			}

			Close();
		}
		#endregion

		/// <summary>
		/// Returns false without touching the panel when the id is absent, null or empty. Otherwise
		/// it opens the panel and hides the salary row, which only the staff view uses.
		/// </summary>
		private bool CheckForTileItem(ISignalParameters parameters, string inputMode)
		{
			if (parameters.HasParameter("TileItemId"))
			{
				string tileItemId = parameters.GetParameter("TileItemId") as string;
				if ((tileItemId == null) || (tileItemId == string.Empty))
				{
					return false;
				}

				TileItemStaticData tileItemData = TileUtils.ResolveStaticData(tileItemId);
				if (InputModes.IsZoneInputMode(inputMode))
				{
					OpenZoneItem(tileItemData);
				}
				else
				{
					Open(tileItemData);
				}
				subInfoRow.Deactivate();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only these four hiring modes show a description; other modes such as HireTeacher return
		/// false and the caller closes the panel.
		/// </summary>
		private bool CheckForStaff(string inputMode)
		{
			switch (inputMode)
			{
				case InputModes.HIRE_WORKER:
					OpenForStaff(StaffType.WORKER);
					return true;
				case InputModes.HIRE_COOK:
					OpenForStaff(StaffType.COOK);
					return true;
				case InputModes.HIRE_JANITOR:
					OpenForStaff(StaffType.JANITOR);
					return true;
				case InputModes.HIRE_NURSE:
					OpenForStaff(StaffType.NURSE);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Shows the yearly salary as the main price, and the daily salary in the sub row followed
		/// by a slash and the lowercased translation of Day.
		/// </summary>
		private void OpenForStaff(StaffType staffType)
		{
			rootView.SetActive(true);

			itemName.text = staffType.LocalizedTypeName;
			itemPrice.text = "${0}".FormatWith(TextUtils.AsCommaSeparated(staffType.YearlySalary));
			subInfoRow.Activate();
			subInfoLabel.text = LocalizationCenter.GetTranslation("Salary");
			string daySub = LocalizationCenter.GetTranslation("Day").ToLower();

			subInfoPrice.text = "${0}/{1}".FormatWith(TextUtils.AsCommaSeparated(staffType.DailySalary), daySub);
			itemDescription.text = staffType.LocalizedDescription;
		}
		#endregion
	}
}
