namespace Game {
    /// <summary>
    /// An observer for a {@link Character}.
    /// </summary>
    public interface ICharacterObserver {

        /// <summary>
        /// Called when the hands animation has stopped.
        /// </summary>
        /// <param name="character">A character which animation has been stopped</param>
        void OnHandsAnimationStopped(Character character);
    }
}
