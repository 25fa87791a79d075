/*
 * On Awake, announces a panel's ID and root object through the shared REGISTER_PANEL signal, so a
 * listening panel manager can record the panel.
 */
using System;
using Common.Signal;
using UnityEngine;

namespace Game
{
	public class PanelRegistration : AcademiaComponent
	{
		[SerializeField]
		private string panelId;

		[SerializeField]
		private GameObject panelRoot;

		private void Awake()
		{
			Assertion.AssertNotEmpty( this.panelId );
			Assertion.AssertNotNull( this.panelRoot );
			Signal registerPanel = GameSignals.REGISTER_PANEL;
			// The signal object is shared, so parameters left from an earlier dispatch are cleared
			// before this panel's parameters are set.
			registerPanel.ClearParameters();
			registerPanel.AddParameter( "PanelEntry", PanelEntry.Convert( this.panelId ) );
			registerPanel.AddParameter( "GameObject", this.panelRoot );
			registerPanel.Dispatch();
		}
	}
}
