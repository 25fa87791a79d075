using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Gives a character its hands rig, the "Hands" prefab of its pool mounted at the character's
    /// center. Staff managers call AddHands; StudentManager sends ADD_HANDS with the "Character".
    /// </summary>
    public class HandsManager : MonoBehaviour
    {
        private const string HANDS_PREFAB = "Hands";

        private static HandsManager INSTANCE = null;

        [SerializeField]
        private PrefabManager pool;

        private void Awake()
        {
            Assertion.AssertNotNull(pool);
            INSTANCE = this;
            GameSignals.ADD_HANDS.AddListener(OnAddHands);
        }

        private void OnDestroy()
        {
            GameSignals.ADD_HANDS.RemoveListener(OnAddHands);
            if (INSTANCE == this)
            {
                INSTANCE = null;
            }
        }

        private void OnAddHands(ISignalParameters parameters)
        {
            AddHands(parameters.GetParameter("Character") as Character);
        }

        /// <summary>
        /// A pooled character that already has hands keeps them. The hands stay hidden until a
        /// hands animation plays.
        /// </summary>
        public static void AddHands(Character character)
        {
            if (character.Hands != null)
            {
                return;
            }

            GameObject handsObject = INSTANCE.pool.Request(HANDS_PREFAB);
            character.AddToCenter(handsObject.transform);
            handsObject.Deactivate();
            character.Hands = handsObject.GetComponent<AnimationOptionsDataPoolMount>();
            Assertion.AssertNotNull(character.Hands);
        }
    }
}
