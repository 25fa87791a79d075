/*
 * Drives the school customization screen. Opening it resets the text fields and randomizes the
 * seal. Back and Play each request a scene transition that carries a callback, and Play first
 * requires a non-blank name and motto. The game transition clears the world, reads the current
 * school data and its sandbox flag before the new game loads, and copies the editor's name, motto,
 * colors and icons into that data afterward. It then saves after half a second.
 */
using UnityEngine;
using System.Collections;
using Common.Query;
using Common.Signal;

namespace Game
{
	public class CustomLogoHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField] private CustomLogoDisplay sealEditor;
		[SerializeField] private SealDisplay sealDisplay;
		[SerializeField] private UnityEngine.UI.InputField nameField;
		[SerializeField] private UnityEngine.UI.InputField mottoField;
      
		/// <summary>
		/// Set only during TransitionToGame: fetched in SaveSchoolData and filled in
		/// PrepareSchoolData.
		/// </summary>
		private SchoolData schoolData;
		/// <summary>
		/// Holds the sandbox flag read before LOAD_NEW_GAME; PrepareSchoolData writes it back onto
		/// the same school data object after the load.
		/// </summary>
		private bool sandboxMode;


		protected override void Awake()
		{
			base.Awake();
			
			Assertion.AssertNotNull(sealEditor);
			Assertion.AssertNotNull(sealDisplay);
			Assertion.AssertNotNull(nameField);
			Assertion.AssertNotNull(mottoField);
         
			AddSignalListener(GameSignals.OPEN_CUSTOM_LOGO_PANEL, OnOpen);
		}
      
      
		private void OnOpen(ISignalParameters parameters)
		{
			nameField.text = string.Empty;
			mottoField.text = string.Empty;

			// Randomizing also fills the name field, and the seal's motto label is reset to the
			// localized default while the motto field stays empty.
			DoRandomize();
			sealDisplay.SetMotto(LocalizationCenter.GetTranslation("SchoolMotto"));
		}
      
      
		public void DoBack()
		{
			Signal transition = GameSignals.REQUEST_SCENE_TRANSITION;
			transition.ClearParameters();
			// The transition system receives the callback and decides when to run it; the cast
			// turns the method group into a delegate so it can be passed as a parameter value.
			transition.AddParameter("TransitionAction", (System.Action)TransitionToTitleScreen);
         
			transition.Dispatch();
		}
      
      
		private void TransitionToTitleScreen()
		{
			GameSignals.CLOSE_CUSTOM_LOGO_PANEL.Dispatch();
			GameSignals.OPEN_TITLE_SCREEN.Dispatch();
		}
   
      
		public void DoPlay()
		{
			// Name and motto are trimmed so whitespace-only input such as "   " counts as empty
			// and shows the error modal instead of starting a game.
			string schoolName = sealEditor.SchoolData.Name == null ? null : sealEditor.SchoolData.Name.Trim();
			string schoolMotto = sealEditor.SchoolData.Motto == null ? null : sealEditor.SchoolData.Motto.Trim();

			if (string.IsNullOrEmpty(schoolName) || string.IsNullOrEmpty(schoolMotto))
			{
				Signal errorMessage = GameSignals.SHOW_MODAL_MESSAGE;
				errorMessage.ClearParameters();
				errorMessage.AddParameter("HeaderText", LocalizationCenter.GetTranslation("CustomizeYourSchool"));
				errorMessage.AddParameter("BodyText", LocalizationCenter.GetTranslation("ProvideSchoolNameAndMotto"));
				errorMessage.Dispatch();
				return;
			}
         
			Signal transition = GameSignals.REQUEST_SCENE_TRANSITION;
			transition.ClearParameters();
			transition.AddParameter("TransitionAction", (System.Action)TransitionToGame);
         
			transition.Dispatch();
		}


		public void DoRandomize()
		{
			sealEditor.Randomize();
			nameField.text = sealEditor.SchoolName;
		}
      
      
		private void TransitionToGame()
		{
			GameSignals.CLOSE_CUSTOM_LOGO_PANEL.Dispatch();
			GameSignals.CLEAR_BLOCKING_UI.Dispatch();
			GameSignals.CLEAR_ALL.Dispatch();
			GameSignals.GENERATE_NEW_GROUND.Dispatch();
         
			// Must run before LOAD_NEW_GAME, since it captures the school data reference and
			// sandbox flag that PrepareSchoolData writes back after the load.
			SaveSchoolData();
        
			GameSignals.LOAD_NEW_GAME.Dispatch();
         
			// Runs after the load and before UPDATE_SEAL, so the seal is redrawn from the editor's
			// values.
			PrepareSchoolData();
         
			GameSignals.UPDATE_SEAL.Dispatch();
			GameSignals.APPLY_FIRST_GRANT.Dispatch();
			GameSignals.TOGGLE_ON_TODO_PANEL.Dispatch();
      
			GameSignals.PLAY.Dispatch();
			GameSignals.NEW_GAME_LOADED.Dispatch();

			// Saving is deferred 0.5 seconds by a coroutine on this component and passes the
			// editor's school name as the save name.
			StartCoroutine(SaveLater());
		}
      
      
		private void SaveSchoolData()
		{
			schoolData = QuerySystem.Query<SchoolData>("GetSchoolData");
			Assertion.AssertNotNull(schoolData);
         
			sandboxMode = schoolData.SandboxMode;
		}
      
      
		private IEnumerator SaveLater()
		{
			yield return new WaitForSeconds(0.5f);
         
			Signal signal = GameSignals.PROCESS_SAVE;
			signal.ClearParameters();
			signal.AddParameter("Name", sealEditor.SchoolData.Name);
         
			signal.Dispatch();
		}
      
      
		private void PrepareSchoolData()
		{
			schoolData.SandboxMode = sandboxMode;
            
			schoolData.Name = sealEditor.SchoolData.Name;
			schoolData.Motto = sealEditor.SchoolData.Motto;

			schoolData.PrimaryColor = sealEditor.SchoolData.PrimaryColor;
			schoolData.PrimaryHighlightColor = sealEditor.SchoolData.PrimaryHighlightColor;
			schoolData.SecondaryColor = sealEditor.SchoolData.SecondaryColor;
			schoolData.SecondaryHighlightColor = sealEditor.SchoolData.SecondaryHighlightColor;

			// Copies by index over the editor's icon array, so the school data's icon array must
			// be at least as long.
			for (int i = 0; i < sealEditor.SchoolData.Icons.Length; ++i)
			{
				schoolData.Icons[i] = sealEditor.SchoolData.Icons[i];
			}
		}
	}
}
