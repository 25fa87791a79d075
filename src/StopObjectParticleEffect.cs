/*
 * Resolves the same remembered slot, object and named effect as PlayObjectParticleEffect, then
 * stops that effect. It fails when the slot or object cannot be found and otherwise succeeds right
 * after stopping.
 */
using System;
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
	[Group("Game.Object")]
	internal class StopObjectParticleEffect : ComponentAction<Character>
	{
		public NamedString slotId {get; set;}
		public NamedString objectName {get; set;}
		public NamedString effectName {get; set;}
		
		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);
			CharacterSlot slot = CachedComponent.GetRememberedSlot(slotId.Value);
			if (slot == null)
			{
				return GoapResult.FAILED;
			}
			ObjectData data = slot.GetObject(objectName.Value);
			if (data == null)
				return GoapResult.FAILED;

			// The object's View must be assigned for this lookup.
			ParticleEffectSubviewCollection col = data.View.GetComponent<ParticleEffectSubviewCollection>();
			Assertion.AssertNotNull(col);
			ParticleEffectSubview effect = col.Get(effectName.Value);
			Assertion.AssertNotNull(effect);
			effect.Stop();
			return GoapResult.SUCCESS;
		}
	}
}
