/*
 * Wraps the Steam Workshop browse UI. On awake it registers a GetSteamWorkshopUIBrowse query
 * resolver that returns that UI and turns on the workshop library's debug logging. Each
 * OPEN_MODS_BROWSER signal reloads the listed items, and the resolver is removed on destroy.
 */
using System.IO;
using Common;
using Common.Event;
using Common.Query;
using Common.Query.Worker;
using Common.Signal;
using LapinerTools.Steam;
using LapinerTools.Steam.Data;
using LapinerTools.Steam.UI;
using UnityEngine;

namespace Game
{
    public class ModsBrowserPanel : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private SteamWorkshopUIBrowse steamWorkshopBrowse;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(steamWorkshopBrowse);

            QuerySystem.RegisterResolver("GetSteamWorkshopUIBrowse", (request) => steamWorkshopBrowse);

            SteamWorkshopMain.Instance.IsDebugLogEnabled = true;

            AddSignalListener(GameSignals.OPEN_MODS_BROWSER, OnOpen);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            QuerySystem.RemoveResolver("GetSteamWorkshopUIBrowse");
        }

        private void OnOpen(ISignalParameters parameters)
        {
            steamWorkshopBrowse.ReloadItems();
        }

        /// <summary>
        /// Logs the directory tree depth-first. It recurses into each subfolder before logging the
        /// files of the current folder.
        /// </summary>
        private void PrintContents(string folder)
        {
            string[] dirs = Directory.GetDirectories(folder);
            foreach(string dir in dirs)
            {
                Debug.Log("{0} - {1}".FormatWith(folder, dir));
                PrintContents(dir);
            }
            string[] files = Directory.GetFiles(folder);
            foreach(string file in files)
            {
                Debug.LogFormat("{0} - {1}", folder, file);
            }
        }
    }
}
