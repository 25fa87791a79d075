/*
 * Context popup for a staff character, placed at the pointer's world position. The
 * open-staff-context signal fills the header with the character's name and translated staff type,
 * then opens the panel. The close signal closes it and forgets the character. FireStaff dispatches
 * that staff type's fire signal with the character, then the close signal, so an earlier Open must
 * have found a Staff component. The panel's open state answers the IsStaffContextOpened query
 * while this component exists.
 */
using Common.Signal;
using Common.Query;
using Common;

using UnityEngine;
using UnityEngine.UI;

namespace Game
{

	public class StaffContextPanel : SignalHandlerAcademiaComponent
	{
		[SerializeField] private CameraPointerInput pointerInput;
		[SerializeField] private GuiPanelHandler panelHandler;
		[SerializeField] private Text headerLabel;

		private GameObject staffGo;
		private Staff staff;

		private Transform selfTransform;
		private RectTransform selfRectTransform;

		protected override void Awake()
		{
			base.Awake();

			Assertion.AssertNotNull(pointerInput);
			Assertion.AssertNotNull(panelHandler);
			Assertion.AssertNotNull(headerLabel);

			selfTransform = transform;
			selfRectTransform = GetComponent<RectTransform>();

			AddSignalListener(GameSignals.OPEN_STAFF_CONTEXT, Open);
			AddSignalListener(GameSignals.CLOSE_STAFF_CONTEXT, Close);

			QuerySystem.RegisterResolver("IsStaffContextOpened", request => panelHandler.Opened);
		}

		protected override void OnDestroy()
		{
			// The resolver is removed before base teardown, the reverse of its registration after
			// base setup.
			QuerySystem.RemoveResolver("IsStaffContextOpened");
			base.OnDestroy();
		}

		private void Open(ISignalParameters parameters)
		{
			staffGo = parameters.GetParameter("CharacterObject") as GameObject;

			staff = staffGo.GetComponent<Staff>();
			// A non-staff character leaves the panel unchanged, but staff is now null, so
			// FireStaff asserts until a staff character is opened.
			if (staff == null)
			{
				return;
			}

			Character character = staffGo.GetComponent<Character>();
			headerLabel.text = "{0} ({1})".FormatWith(character.CharacterName, LocalizationCenter.GetTranslation(staff.StaffType.Id));

			selfTransform.position = pointerInput.PointerWorldPosition;
			GuiUtils.FiddleChildPositions(selfRectTransform);
			panelHandler.Open();
		}

		private void Close(ISignalParameters parameters)
		{
			panelHandler.Close();

			Clear();
		}

		public void FireStaff()
		{
			Assertion.AssertNotNull(staff);

			Common.Signal.Signal fireSignal = staff.StaffType.FireSignal;
			fireSignal.ClearParameters();
			fireSignal.AddParameter("CharacterObject", staffGo);
			fireSignal.Dispatch();

			// Closing through the signal rather than directly also runs Close, which clears the
			// stored character.
			GameSignals.CLOSE_STAFF_CONTEXT.Dispatch();
		}

		private void Clear()
		{
			staffGo = null;
			staff = null;
		}

	}

}
