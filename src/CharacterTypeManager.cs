using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Base of the managers of one kind of staff: keeps the hired characters in hire order, gives
    /// each an id, shows it, and announces every addition and removal with
    /// MANAGED_CHARACTER_ADDED / MANAGED_CHARACTER_REMOVED carrying its "ManagedCharacter" object.
    /// </summary>
    public abstract class CharacterTypeManager<T> : SignalHandlerAcademiaComponent
        where T : Component, IRecyclable, IntIdentifiable
    {
        private readonly List<T> characters = new List<T>();
        private readonly IdGenerator idGenerator = new IdGenerator();

        /// <summary>
        /// Subclasses call base.Awake first, as for any SignalHandlerAcademiaComponent.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.CLEAR_ALL, ClearAll);
        }

        public int CharacterCount
        {
            get { return characters.Count; }
        }

        public T GetCharacterByIndex(int index)
        {
            return characters[index];
        }

        /// <summary>
        /// The hired characters in hire order; the list itself, so it follows later hires.
        /// </summary>
        public IEnumerable<T> Characters
        {
            get { return characters; }
        }

        /// <summary>
        /// Null when no hired character has the id.
        /// </summary>
        public T FindCharacterWithId(int id)
        {
            for (int i = 0; i < characters.Count; ++i)
            {
                if (characters[i].Id == id)
                {
                    return characters[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A new hire (id -1) gets the next id; a loaded one keeps its id, and later ids come after
        /// it. The view is loaded before the signal, so listeners see the finished character.
        /// </summary>
        protected virtual void Add(T character)
        {
            if (character.Id < 0)
            {
                character.Id = idGenerator.Generate();
            }
            else
            {
                idGenerator.SaveGenerated(character.Id);
            }
            characters.Add(character);

            character.GetComponent<CharacterView>().Load();

            Signal signal = GameSignals.MANAGED_CHARACTER_ADDED;
            signal.ClearParameters();
            signal.AddParameter(Params.MANAGED_CHARACTER, character.gameObject);
            signal.Dispatch();
        }

        /// <summary>
        /// Listeners hear of the removal after the count has dropped and before the character goes
        /// back to its pool. Its states are kept until it is hired again.
        /// </summary>
        protected virtual void Remove(T character)
        {
            bool removed = characters.Remove(character);
            Assertion.Assert(removed);

            Signal signal = GameSignals.MANAGED_CHARACTER_REMOVED;
            signal.ClearParameters();
            signal.AddParameter(Params.MANAGED_CHARACTER, character.gameObject);
            signal.Dispatch();

            character.Recycle();
        }

        /// <summary>
        /// Before a load every hired character is removed as if fired, and its states reset, as the
        /// load gives the pooled objects out again without a reset; ids then start again from zero,
        /// so the loaded characters keep theirs.
        /// </summary>
        private void ClearAll(ISignalParameters parameters)
        {
            for (int i = characters.Count - 1; i >= 0; --i)
            {
                T character = characters[i];
                Remove(character);
                ResetCommonComponents(character.gameObject);
            }
            idGenerator.Reset();
        }

        /// <summary>
        /// Pooled objects are reused, so every AcademiaComponent of a requested object is reset,
        /// and the character walks at full speed, upright, with its shadow and no carried item.
        /// </summary>
        protected void ResetCommonComponents(GameObject characterObject)
        {
            AcademiaComponent[] components = characterObject.GetComponents<AcademiaComponent>();
            for (int i = 0; i < components.Length; ++i)
            {
                components[i].ResetStates();
            }

            Character character = characterObject.GetComponent<Character>();
            character.MoveSpeedMultiplier = 1f;
            character.ShowShadow();
            character.ResetBody();
            character.StopHandsAnimation();
        }
    }
}
