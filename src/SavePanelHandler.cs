/*
 * Drives the save panel. Opening it puts the last save name into the name field and refreshes the
 * file list, and picking a slot copies that slot's name into the field. The Save button either
 * saves at once or first asks to confirm an overwrite when the name is already listed. A save
 * dispatches the save signal with the name, shows a translated success modal, and repopulates the
 * list when the name was not listed before. The open listener is added in Awake and removed in
 * OnDestroy.
 */
using Common;
using Common.Query;
using Common.Signal;
using System;
using UnityEngine;

namespace Game
{
	///<summary>
	///SavePanelHandler implementation.
	///</summary>
	internal class SavePanelHandler : FilesPanelHandler
	{
		private const float ITEM_ROW_HEIGHT = 42f;

		private const string MODAL_TITLE = "Save";
		private const string MODAL_MESSAGE = "SaveSuccessful";
		private const string MODAL_OVERWRITE_TITLE = "Overwrite";
		private const string MODAL_OVERWRITE_MESSAGE = "OverwriteConfirm";
		private const string MODAL_DELETE_TITLE = "Delete";
		private const string MODAL_DELETE_MESSAGE = "DeleteConfirm";

		///<summary>
		///Constructor.
		///</summary>
		public SavePanelHandler()
		{
		}

		/// <inheritdoc/>
		protected override void Awake()
		{
			base.Awake();
			GameSignals.OPEN_SAVE_PANEL.AddListener(OnOpenSavePanel);
		}

		/// <inheritdoc/>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameSignals.OPEN_SAVE_PANEL.RemoveListener(OnOpenSavePanel);
		}

		private void OnOpenSavePanel(ISignalParameters parameters)
		{
			// Sets the default text
			FilterText.text = QuerySystem.Query<string>("GetLastSaveFilename");

			// Repopulates the list first, then clears any selection left over from an earlier
			// opening.
			RepopulateItems();
			ClearSelectedFile();
		}

		/// <inheritdoc/>
		protected override void OnSelectSaveSlot(ISignalParameters parameters)
		{
			base.OnSelectSaveSlot(parameters);
			// Sets the filename in the display string
			FilterText.text = parameters.GetParameter("Name") as string;
		}

		private string GetDefaultName()
		{
			string name = "DefaultName";
			string nameWithIndex = name;
			int index = 0;

			do
			{
				index++;

				string suffix = "(" + index + ")";
				nameWithIndex = name;
				nameWithIndex += suffix;
			} while (PersistenceManager.HasFile(nameWithIndex));

			name = nameWithIndex;
			return name;
		}

		private void ExecuteSave(string fileName)
		{
			Signal saveSignal = GameSignals.PROCESS_SAVE;
			saveSignal.ClearParameters();
			saveSignal.AddParameter("Name", fileName);
			saveSignal.Dispatch();

			// FEEDBACK
			Signal modalSignal = GameSignals.SHOW_MODAL_MESSAGE;
			modalSignal.ClearParameters();
			modalSignal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("SaveGame"));
			string messageText = LocalizationCenter.GetTranslation(MODAL_MESSAGE);
			string bodyText = string.Format(messageText, fileName);
			modalSignal.AddParameter("BodyText", bodyText);
			modalSignal.Dispatch();

			// ADD LIST ITEM, IF SLOT DOESN'T EXIST
			if (!ContainsFile(fileName))
			{
				RepopulateItems();
			}
		}

		/// <summary>
		/// Action invoked when the Save button is clicked.
		/// </summary>
		public void DoSave()
		{
			string saveFileName = FilterText.text;

			// A null or empty name returns at once: no save signal is sent and no modal is shown.
			if (string.IsNullOrEmpty(saveFileName))
			{
				return;
			}

			if (ContainsFile(FilterText.text))
			{
				AskOverwrite(saveFileName);
			}
			else
			{
				ExecuteSave(saveFileName);
			}
		}

		private void AskOverwrite(string filename)
		{
			Signal modalSignal = GameSignals.OPEN_CONFIRMATION_MODAL;
			modalSignal.ClearParameters();
			// The confirmation modal receives a closure that calls ExecuteSave with this filename,
			// so the save happens only when that action is invoked.
			modalSignal.AddParameter("Action", new Action(() => { ExecuteSave(filename); }));
			modalSignal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("SaveGame"));
			string bodyTextRaw = LocalizationCenter.GetTranslation("ConfirmOverwrite");
			string bodyText = string.Format(bodyTextRaw, filename);
			modalSignal.AddParameter("BodyText", bodyText);
			modalSignal.Dispatch();
		}

		/// <summary>
		/// Action invoked when the Back button is clicked
		/// </summary>
		public void DoBack()
		{
			// Closes this panel and then opens the settings panel, in that order.
			GameSignals.CLOSE_SAVE_PANEL.Dispatch();
			GameSignals.OPEN_SETTINGS_PANEL.Dispatch();
		}
	}
}
