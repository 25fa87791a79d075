using UnityEngine;

namespace Game {
    /// <summary>
    /// A type which can resolve position to focus when looking at something in the game world such
    /// as a character.
    /// </summary>
    public interface INotificationFocusResolver {

        /// <summary>
        ///  Resolves focus position, the specific point to be looked.
        /// </summary>
        /// <returns>Position to focus</returns>
        Vector3 ResolveFocusPosition();
    }
}
