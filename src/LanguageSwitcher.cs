using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Applies the language the settings panel picks, by its index in the same list, and tells the
    /// texts that depend on it to refresh.
    /// </summary>
    public class LanguageSwitcher : SignalHandlerAcademiaComponent
    {
        [SerializeField] private LanguageData[] languages = null;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(languages);
            AddSignalListener(GameSignals.CHANGE_LANGUAGE, ChangeLanguage);
        }

        private void ChangeLanguage(ISignalParameters parameters)
        {
            int index = (int) parameters.GetParameter("Index");
            LocalizationCenter.SetLanguage(languages[index].Code);
            GameSignals.LANGUAGE_CHANGED.Dispatch();
        }
    }
}
