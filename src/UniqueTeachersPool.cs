/*
 * Holds the inspector-authored list of unique teacher characters and hands them out by id or at
 * random. TeachersPool draws from GetRandom. It uses FullName both as the teacher's Name and as
 * the key that stops a character being generated twice, and it uses Count as the limit on how many
 * can be drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Read-only character record; TeachersPool turns the Gender string into a Gender through
    /// Gender.Convert.
    /// </summary>
    [Serializable]
    internal class UniqueTeacherData
    {

        [SerializeField]
        private string characterId;
        [SerializeField]
        private string gender;
        [SerializeField]
        private string fullName;
        [SerializeField]
        private string faceId;
        [SerializeField]
        private string bodyId;

        public string FullName
        {
            get
            {
                return this.fullName;
            }
        }
        public string CharacterId
        {
            get
            {
                return this.characterId;
            }
        }
        public string FaceId
        {
            get
            {
                return this.faceId;
            }
        }
        public string BodyId
        {
            get
            {
                return this.bodyId;
            }
        }
        public string Gender
        {
            get
            {
                return this.gender;
            }
        }
    }

    internal class UniqueTeachersPool : MonoBehaviour
    {
        [SerializeField]
        private List<UniqueTeacherData> characters;

        /// <summary>
        /// Linear search by CharacterId that returns null when nothing matches. A null characterId
        /// throws, since Equals is called on it.
        /// </summary>
        public UniqueTeacherData GetUniqueTeacher(string characterId)
        {
            foreach (UniqueTeacherData data in this.characters)
            {
                if (characterId.Equals(data.CharacterId))
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Picks a uniform random index over the list. With an empty list, Range returns 0 and the
        /// indexing throws.
        /// </summary>
        public UniqueTeacherData GetRandom()
        {
            int randomIndex = UnityEngine.Random.Range(0, characters.Count);
            return this.characters[randomIndex];
        }

        public int Count { 
            get {
                return this.characters.Count;
            }

        }
    }
}
