/*
 * Collects panel roots sent on the REGISTER_PANEL signal and reports whether any of them is
 * currently shown. Through the query system it answers "HasOpenedPanel" and hands out itself for
 * "GetPanelsManager".
 */
using System.Collections.Generic;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
	public class PanelsManager : SignalHandlerAcademiaComponent
	{
		private Dictionary<PanelEntry, GameObject> panelMap = new Dictionary<PanelEntry, GameObject>();

		protected override void Awake()
		{
			base.Awake();
			base.AddSignalListener( GameSignals.REGISTER_PANEL, new Signal.SignalListener( this.RegisterPanel ) );
			QuerySystem.RegisterResolver( "HasOpenedPanel", delegate( IQueryRequest request )
			{
				return this.HasOpenedPanel();
			} );
			QuerySystem.RegisterResolver( "GetPanelsManager", delegate( IQueryRequest request )
			{
				return this;
			} );
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			QuerySystem.RemoveResolver( "HasOpenedPanel" );
			QuerySystem.RemoveResolver( "GetPanelsManager" );
		}

		private void RegisterPanel( ISignalParameters parameters )
		{
			PanelEntry panelEntry = parameters.GetParameter( "PanelEntry" ) as PanelEntry;
			GameObject value = parameters.GetParameter( "GameObject" ) as GameObject;
			// Registering the same panel entry twice fails this assertion.
			Assertion.Assert( !this.panelMap.ContainsKey( panelEntry ) );
			this.panelMap[ panelEntry ] = value;
		}

		/// <summary>
		/// Returns true as soon as any registered root is active in the hierarchy; with no panels
		/// registered it returns false.
		/// </summary>
		public bool HasOpenedPanel()
		{
			foreach ( KeyValuePair<PanelEntry, GameObject> keyValuePair in this.panelMap )
			{
				if ( keyValuePair.Value.activeInHierarchy )
				{
					return true;
				}
			}

			return false;
		}
	}
}
