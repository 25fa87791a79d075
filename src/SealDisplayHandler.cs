/*
 * Refreshes the seal from the current school data when deserialization finishes or a seal update
 * is requested. Both signals go to one method, which queries "GetSchoolData" and passes the result
 * to the display.
 */
using Common.Query;
using Common.Signal;

using UnityEngine;

namespace Game
{
	public class SealDisplayHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField] private SealDisplay seal;
      
      
		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(seal);
         
			AddSignalListener(GameSignals.DESERIALIZATION_DONE, UpdateSeal);
			AddSignalListener(GameSignals.UPDATE_SEAL, UpdateSeal);
		}

      
		private void UpdateSeal(ISignalParameters parameters)
		{
			SchoolData schoolData = QuerySystem.Query<SchoolData>("GetSchoolData");
			Assertion.AssertNotNull(schoolData);
         
			seal.UpdateDisplay(schoolData);
		}
	}
}
