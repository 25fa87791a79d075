/*
 * Makes the assigned TerrainGridSystem available through the "GetTerrainGridSystem" query while
 * this component exists, and removes the resolver when it is destroyed.
 */
using UnityEngine;
using Academia;
using Common;
using Common.Query;
using TGS;

namespace Game
{
	class TerrainGridSystemHandler : AcademiaComponent
	{
		[SerializeField] TerrainGridSystem grid;

		void Awake()
		{
			Assertion.AssertNotNull(grid);
			QuerySystem.RegisterResolver("GetTerrainGridSystem", (request) => {
				return grid;
			});
		}

		void OnDestroy()
		{ QuerySystem.RemoveResolver("GetTerrainGridSystem"); }
	}
}
