/*
 * Indexes the save files in the persistent data path's Saves folder by display name, which is the
 * file name with ".xml" removed. Repopulate rebuilds the map from disk, and the other members read
 * or delete through it, so they see only what the last scan found.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Common;
using UnityEngine;

namespace Game {
    public class SaveFilesManager {
        public const string PATH_SUFFIX = "/Saves";
        private const string FILE_EXTENSION = "xml";

        private Dictionary<string, FileInfo> fileMap = new Dictionary<string, FileInfo>();

        public void Repopulate() {
            fileMap.Clear();
            // The map is cleared first, so a missing folder leaves it empty.
            DirectoryInfo directory = new DirectoryInfo(Application.persistentDataPath + PATH_SUFFIX);
            if (!directory.Exists) {
                return;
            }
            FileInfo[] fileList = directory.GetFiles();
            foreach (FileInfo file in fileList) {
                // FileInfo.Extension includes the dot, e.g. ".xml"; any extension containing "xml"
                // is kept.
                if (file.Extension.Contains(FILE_EXTENSION)) {
                    string displayName = ResolveDisplayName(file.Name);
                    fileMap[displayName] = file;
                }
            }
        }

        public FileInfo GetFile(string name) {
            // The dictionary indexer throws KeyNotFoundException for a name that is not in the
            // map.
            return this.fileMap[name];
        }

        public static string ResolveDisplayName(string filename) {
            // Every ".xml" occurrence is removed, e.g. "slot1.xml" becomes "slot1".
            return filename.Replace(".xml", string.Empty);
        }

        public IEnumerable<FileInfo> Files {
            get {
                return this.fileMap.Values;
            }
        }

        public bool Contains(string fileName) {
            return this.fileMap.ContainsKey(fileName);
        }

        /// <summary>
        /// Removes the file from disk and from the map; unknown names are ignored.
        /// </summary>
        public void Delete(string fileName) {
            var file = this.fileMap.Find(fileName);
            if (file != null) {
                file.Delete();
                this.fileMap.Remove(fileName);
            }
        }
    }
}
