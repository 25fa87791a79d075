/*
 * Loads special characters from an XML file in streaming assets and hands them out one at a time,
 * without repeats, through the query system. SpecialCharacter is a plain record of base data and
 * view ids, filled by two setters. SpecialCharacters reads and parses the file in Awake, registers
 * a resolver for the GetRandomSpecialTeacher query, and removes it in OnDestroy. The static
 * GetSpecialTeacher issues that query. Each answer is drawn at random from the characters not yet
 * handed out, and once all have been used the query yields null for the rest of the component's
 * life.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

using Common.Xml;
using Common.Query;

namespace Game {

    /// <summary>
    /// Attribute values are kept exactly as read, as strings, gender included.
    /// </summary>
    class SpecialCharacter {

        #region Members
        // Base.
        private string name;
        private string gender;

        // View.
        private string headId;
        private string faceId;
        private string bodyId;
        private string type;
        private string faceType;
        #endregion

        #region Constructors

        public SpecialCharacter() {
        }

        public void SetModel(string name, string gender) {
            this.name = name;
            this.gender = gender;
        }

        public void SetView(string headId, string faceId,string bodyId, string type, string faceType) {
            this.headId = headId;
            this.faceId = faceId;
            this.bodyId = bodyId;
            this.type = type;
            this.faceType = faceType;
        }
        #endregion

        #region Properties

        public string Name {
            get { return name; }
        }

        public string Gender {
            get { return gender; }
        }

        public string HeadId {
            get { return headId; }
        }

        public string FaceId {
            get { return faceId; }
        }

        public string BodyId {
            get { return bodyId; }
        }

        public string Type {
            get { return type; }
        }

        public string FaceType {
            get { return faceType; }
        }
        #endregion
    }

    class SpecialCharacters : MonoBehaviour {

        #region Members
        [SerializeField]
        private string streamingRoot;
        private string rootFolder;
        #endregion

        private List<SpecialCharacter> specialCharacters = new List<SpecialCharacter>();
        public List<SpecialCharacter> Characters {
            get { return specialCharacters; }
        }

        /// <summary>
        /// Grows with each character handed out and is never cleared, so each character is returned
        /// at most once per component instance.
        /// </summary>
        private List<SpecialCharacter> usedCharacters = new List<SpecialCharacter>();

        private void Awake() {

            // Example: a streamingRoot of Main gives the streaming assets path followed by
            // /Main/Data/SpecialCharacters.xml.
            string path = Application.streamingAssetsPath + "/" +
                this.streamingRoot + "/Data/SpecialCharacters.xml";

            // Read and parsed in one synchronous step before the resolver is registered, so any
            // query sees the fully parsed list.
            string xmlData = File.ReadAllText(path);
            Parse(xmlData);

            // The resolver ignores the request's parameters and always returns the next unique
            // character.
            QuerySystem.RegisterResolver("GetRandomSpecialTeacher", request => {
                return GetUniqueCharacter();
            });
        }

        private void OnDestroy() {
            QuerySystem.RemoveResolver("GetRandomSpecialTeacher");
        }

        private SpecialCharacter GetUniqueCharacter() {

            SpecialCharacter character = GetRandomCharacter();

            // The first request takes any random character without a uniqueness check.
            if (usedCharacters.Count <= 0) {
                usedCharacters.Add(character);
                return character;
            }

            // If we are running out of teachers, fail this request!
            if (usedCharacters.Count == specialCharacters.Count) {
                return null;
            }

            bool unique = false;
            // Redraws at random until an unused character comes up. This ends because the count
            // check above leaves at least one character unused. Example: with 5 characters and 4
            // used, each draw has a 1 in 5 chance of success.
            while (!unique) {
                if (!usedCharacters.Contains(character)) {
                    unique = true;
                }
                else {
                    character = GetRandomCharacter();
                }
            }

            usedCharacters.Add(character);
            return character;
        }

        private SpecialCharacter GetRandomCharacter() {
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to Count-1.
            return Characters[UnityEngine.Random.Range(0, Characters.Count)];
        }

        private void Parse(string xmlText) {

            // Clearing first makes parsing replace the list instead of appending to it.
            specialCharacters.Clear();

            SimpleXmlReader xmlReader = new SimpleXmlReader();
            SimpleXmlNode xml = xmlReader.Read(xmlText)
                .FindFirstNodeInChildren(XmlConstants.XML_ROOT);

            // Only children tagged as entries become characters; any other tag is skipped.
            for (int a = 0; a < xml.Children.Count; a++) {

                SimpleXmlNode node = xml.Children[a];

                if (!XmlConstants.XML_ENTRY.Equals(node.TagName)) {
                    continue;
                }

                // Base.
                string name = node.GetAttribute(XmlConstants.TAG_NAME);
                string gender = node.GetAttribute(XmlConstants.TAG_GENDER);

                SpecialCharacter character = new SpecialCharacter();
                character.SetModel(name, gender);

                // View.
                string headId = node.GetAttribute(XmlConstants.TAG_HEAD_ID);
                string faceId = node.GetAttribute(XmlConstants.TAG_FACE_ID);
                string bodyId = node.GetAttribute(XmlConstants.TAG_BODY_ID);
                string type = node.GetAttribute(XmlConstants.TAG_TYPE);
                string faceType = node.GetAttribute(XmlConstants.TAG_FACE_TYPE);
                character.SetView(headId, faceId, bodyId, type, faceType);

                specialCharacters.Add(character);
            }
        }

        /// <summary>
        /// Callers reach the component through the query system instead of holding a reference to
        /// it. The result is null once every character has been handed out.
        /// </summary>
        public static SpecialCharacter GetSpecialTeacher() {

            IQueryRequest request = QuerySystem.Start("GetRandomSpecialTeacher");
            return QuerySystem.Complete<SpecialCharacter>(request);
        }
    }
}
