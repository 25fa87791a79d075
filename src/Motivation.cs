/*
 * Computes a character's motivation from 0 to 100 as defaultValue plus the signed sum of named
 * effects. Need-driven effects are keyed by need name. Each config set maps the current value of
 * one need from CharacterNeeds to such an effect, refreshed whenever ExecuteUpdate finds the timer
 * elapsed. Other effects are added and removed by id through AddEffect and RemoveEffect. Effect
 * objects come from one pool shared by every instance and are tracked both in effectMap and in a
 * serialized list.
 */
using System;
using System.Collections.Generic;

using Common;
using Common.Utils;

using UnityEngine;
using Random = UnityEngine.Random;

namespace Game
{
    [RequireComponent(typeof(CharacterNeeds))]
    public class Motivation : AcademiaComponent
    {
        [SerializeField]
        private NeedMotivationEffectConfigSet[] configSets = null;

        [SerializeField]
        private int defaultValue = 50;

        [SerializeField]
        private int previousValue = 0;

        [SerializeField]
        private int value = 0;

        /// <summary>
        /// Holds the same effects as effectMap in a list Unity can serialize; ResolveEffect and
        /// RemoveEffect update both together.
        /// </summary>
        [SerializeField]
        private List<MotivationEffect> activeEffects = new List<MotivationEffect>();

        private CharacterNeeds needs;
        private CountdownTimer computeTimer;
        private readonly Dictionary<string, MotivationEffect> effectMap = new Dictionary<string, MotivationEffect>();

        private static readonly Pool<MotivationEffect> POOL = new Pool<MotivationEffect>();

        private void Awake()
        {
            needs = GetComponent<CharacterNeeds>();
            Assertion.AssertNotNull(needs);

            // The first recompute comes after an interval of 5 on the WorldTimeline timer;
            // ExecuteUpdate later resets it to a random length from 3 to 7.
            computeTimer = new CountdownTimer(5, "WorldTimeline");
            MotivationUpdateManager.Instance.Add(this);
        }


        private void OnDestroy()
        {
            MotivationUpdateManager.Instance.Remove(this);
        }


        public override void ResetStates()
        {
            base.ResetStates();
            defaultValue = 50;
            previousValue = 0;
            value = 0;
            // Effects are dropped without a Recompute, so Value stays 0 until the next one runs.
            effectMap.Clear();
            activeEffects.Clear();
        }


        private void Start()
        {
            Recompute();
        }


        public int Value
        {
            get { return value; }
        }


        public void ExecuteUpdate()
        {
            computeTimer.Update();
            if (computeTimer.HasElapsed())
            {
                Recompute();
                computeTimer.Reset(Random.Range(3f, 7f));
            }
        }


        public void Recompute()
        {
            for (int i = 0; i < configSets.Length; i++)
            {
                NeedMotivationEffectConfigSet configSet = configSets[i];
                Need need = needs.GetNeed(configSet.NeedName);
                // Resolve picks the config matching the need's current value; the effect is keyed
                // by need name, so each need contributes at most one effect.
                NeedMotivationEffectConfig config = configSet.Resolve(need.Value);
                if (config != null)
                {
                    MotivationEffect effect = ResolveEffect(configSet.NeedName);
                    effect.DescriptionId = config.Description;
                    effect.Effect = config.Effect;
                }
            }

            // Example: defaultValue 50 with effects +30, +40 and -5 sums to 115 and is clamped to
            // 100; previousValue keeps the earlier result for Increasing.
            previousValue = value;

            value = defaultValue;
            foreach (KeyValuePair<string, MotivationEffect> entry in effectMap)
            {
                value += entry.Value.Effect;
            }

            value = Mathf.Clamp(value, 0, 100);
        }


        /// <summary>
        /// Returns the existing effect for id, or takes one from the shared pool and registers it
        /// in both collections; callers then overwrite its fields.
        /// </summary>
        private MotivationEffect ResolveEffect(string id)
        {
            MotivationEffect effect = effectMap.Find(id);
            if (effect != null)
            {
                return effect;
            }

            effect = POOL.Request();
            effect.Id = id;
            effectMap[id] = effect;
            activeEffects.Add(effect);
            return effect;
        }


        public IEnumerable<MotivationEffect> Effects
        {
            get { return effectMap.Values; }
        }


        public int PreviousValue
        {
            get { return previousValue; }
        }


        public bool Increasing
        {
            get { return value > previousValue; }
        }


        /// <summary>
        /// Reusing an id replaces that effect's values rather than adding a second one; Value is
        /// recomputed immediately.
        /// </summary>
        public MotivationEffect AddEffect(string id, string description, int effectValue, object[] descriptionParams)
        {
            MotivationEffect effect = ResolveEffect(id);
            effect.DescriptionId = description;
            effect.Effect = effectValue;
            effect.DescriptionParams = descriptionParams;
            Recompute();

            return effect;
        }


        /// <summary>
        /// Unknown ids are ignored; a found effect goes back to the pool and Value is recomputed.
        /// </summary>
        public void RemoveEffect(string id)
        {
            MotivationEffect effect = effectMap.Find(id);
            if (effect != null)
            {
                effectMap.Remove(id);
                activeEffects.Remove(effect);
                POOL.Recycle(effect);
                Recompute();
            }
        }
    }
}
