/*
 * A planner action that looks up the character's remembered slot by slotId, takes the named object
 * from it, and plays the named particle effect on that object's view, facing the object's
 * orientation. A missing slot or object fails the action. OnFail repeats the same lookup and stops
 * the effect instead.
 */
using System;
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
	[Group("Game.Object")]
	internal class PlayObjectParticleEffect : ComponentAction<Character>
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

			// The object's View must be assigned and must carry a ParticleEffectSubviewCollection
			// containing effectName.
			ParticleEffectSubviewCollection col = data.View.GetComponent<ParticleEffectSubviewCollection>();
			Assertion.AssertNotNull(col);
			ParticleEffectSubview effect = col.Get(effectName.Value);
			Assertion.AssertNotNull(effect);
			effect.SetOrientation(data.Orientation);
			effect.Play();
			return GoapResult.SUCCESS;
		}

		public override void OnFail(GoapAgent agent)
		{
			base.OnFail(agent);
			CharacterSlot slot = CachedComponent.GetRememberedSlot(slotId.Value);
			if (slot == null)
			{
				return;
			}
			ObjectData data = slot.GetObject(objectName.Value);
			if (data == null)
				return;

			ParticleEffectSubviewCollection col = data.View.GetComponent<ParticleEffectSubviewCollection>();
			Assertion.AssertNotNull(col);
			ParticleEffectSubview effect = col.Get(effectName.Value);
			Assertion.AssertNotNull(effect);
			effect.Stop();
		}
	}
}
