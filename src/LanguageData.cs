/*
 * Serializable pair of a language code and a display name, set through Unity serialization and
 * exposed read-only.
 */
using System;
using Common;
using UnityEngine;

namespace Game
{
    [Serializable]
    class LanguageData
    {
        [SerializeField] private string code;
        [SerializeField] private string name;

        public string Code
        {
            get { return code; }
        }

        public string Name
        {
            get { return name; }
        }
    }
}
