/*
 * Holds one serializable motivation effect: an id, a localization key for its description, the
 * signed amount it adds to motivation, and optional format arguments.
 */
using System;

using Common;

namespace Game
{
    [Serializable]
    public class MotivationEffect
    {
        [UnityEngine.SerializeField]
        private string id;
        [UnityEngine.SerializeField]
        private string descriptionId;
        [UnityEngine.SerializeField]
        private int effect;

        private object[] descriptionParams;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }


        public string DescriptionId
        {
            get { return descriptionId; }
            set { descriptionId = value; }
        }


        public int Effect
        {
            get { return effect; }
            set { effect = value; }
        }


        public object[] DescriptionParams
        {
            get { return descriptionParams; }
            set { descriptionParams = value; }
        }


        /// <summary>
        /// Looks up descriptionId in LocalizationCenter; when descriptionParams is set, the
        /// translated text is filled in through FormatWith, otherwise it is returned as is.
        /// </summary>
        public string TranslatedDesciption
        {
            get
            {
                if (descriptionParams == null)
                {
                    return LocalizationCenter.GetTranslation(descriptionId);
                }

                string text = LocalizationCenter.GetTranslation(descriptionId);
                return text.FormatWith(descriptionParams);
            }
        }
    }
}
