/*
 * Defines a fixed set of gender values, each with a string id, a localization key and an integer
 * index, and converts strings or indices back to those shared instances. The constructor is
 * private, so the four static fields are the only instances and they can be compared by reference.
 * ResolveRandomGender picks only between the two binary values.
 */
using UnityEngine;
using System;
using Common;

namespace Game
{
    public class Gender
    {
        public static readonly Gender NONE = new Gender("None", "ParenthesisNone", 0);
        public static readonly Gender MALE = new Gender("Male", "Male", 1);
        public static readonly Gender FEMALE = new Gender("Female", "Female", 2);
        public static readonly Gender ANY = new Gender("Any", "Any", 3);

        /// <summary>
        /// The order here differs from index order, which is why Convert(int) searches by Index
        /// rather than by position: index 0 (NONE) is found at position 2.
        /// </summary>
        public static readonly Gender[] ALL = { MALE, FEMALE, NONE, ANY };

        readonly string id;
        readonly string descriptionId;
        readonly int index;

        private Gender(string id, string descriptionId, int index)
        {
            this.id = id;
            this.descriptionId = descriptionId;
            this.index = index;
        }

        public string Id 
        { 
            get { return id; }
        }

        public int Index
        {
            get { return index; }
        }

        public string LocalizedDescription
        {
            // Looks up descriptionId, not id, so NONE uses a key that differs from its id.
            get { return LocalizationCenter.GetTranslation(descriptionId); }
        }

        public static Gender Convert(string s)
        {
            if (MALE.Id.EqualsString(s))
            {
                return MALE;
            }

            if (FEMALE.Id.EqualsString(s))
            {
                return FEMALE;
            }

            if (NONE.Id.EqualsString(s))
            {
                return NONE;
            }

            if (ANY.Id.EqualsString(s))
            {
                return ANY;
            }

            // On an unrecognised string the assertion reports the failure; if execution continues,
            // null is returned.
            Assertion.Assert(false, "Can't identify gender: " + s);

            return null;
        }

        public static Gender Convert(int index)
        {
            for (int loop=0; loop<ALL.Length; loop++)
            {
                if (ALL[loop].Index == index)
                {
                    return ALL[loop];
                }
            }

            // Any index other than 0 to 3 ends here.
            Assertion.Assert(false, "Can't identify gender: " + index);

            return null;
        }

        public static Gender ResolveRandomGender()
        {
            // Random.value lies between 0 and 1, and only values above 0.5 give FEMALE, so NONE
            // and ANY are never returned.
            if (UnityEngine.Random.value > 0.5f)
            {
                return FEMALE;
            }
            else
            {
                return MALE;
            }
        }

        public override string ToString()
        {
            return Id;
        }
    }
}
