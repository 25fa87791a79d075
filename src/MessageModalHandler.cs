/*
 * Shows an informational modal. On the show-message signal it copies the "HeaderText" and
 * "BodyText" parameters into its two labels; a missing or non-string parameter sets that label's
 * text to null.
 */
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class MessageModalHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField] private Text header;
		[SerializeField] private Text body;
		
		System.Action actionOnConfirm;
      
      
		protected override void Awake()
		{
			base.Awake();
			
			AddSignalListener(GameSignals.SHOW_MODAL_MESSAGE, OnOpen);
		}
		
      
		private void OnOpen(ISignalParameters parameters)
		{
			header.text = parameters.GetParameter("HeaderText") as string;
			body.text = parameters.GetParameter("BodyText") as string;
		}
	}
}
