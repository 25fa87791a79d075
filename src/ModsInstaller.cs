/*
 * Installs the mods marked for loading, once, when the title screen first opens, and shows a log
 * panel while doing so. The OPEN_TITLE_SCREEN listener collects the mods with Load set. With none,
 * it reports MODS_INSTALLED at once; otherwise a coroutine installs one mod per frame and reports
 * MODS_INSTALLED at the end. Installing a mod means passing its tile sprite mapping file, if
 * present, to the PARSE_TILE_SPRITE_MAPPING listeners. The continue button stays disabled until
 * every mod has been attempted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Common;
using Common.Query.Worker;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Installs mods.
    /// </summary>
    public class ModsInstaller : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private SubscribedModsManager modsManager;
        [SerializeField]
        private GameObject uiRoot;
        [SerializeField]
        private LogManager logManager;
        [SerializeField]
        private Button continueButton;

        /// <summary>
        /// Set after the coroutine finishes, so later openings of the title screen skip
        /// installation. It is serialized, so it can also be preset in the inspector.
        /// </summary>
        [SerializeField]
        private bool installed = false;

        private List<ModData> modList = new List<ModData>();

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(modsManager);
            Assertion.AssertNotNull(uiRoot);
            Assertion.AssertNotNull(logManager);
            Assertion.AssertNotNull(continueButton);

            uiRoot.Deactivate();
            AddSignalListener(GameSignals.OPEN_TITLE_SCREEN, InstallMods);
        }

        /// <summary>
        /// Rebuilds modList from scratch on each call; the installed check limits this to a single
        /// run.
        /// </summary>
        private void InstallMods(ISignalParameters parameters)
        {
            if(installed)
            {
                return;
            }
            modList.Clear();
            foreach (ModData mod in modsManager.Mods)
            {
                if (mod.Load)
                {
                    modList.Add(mod);
                }
            }
            if(modList.Count == 0)
            {
                GameSignals.MODS_INSTALLED.Dispatch();
                return;
            }
            this.StartCoroutine(InstallMods());
        }

        private IEnumerator InstallMods()
        {
            uiRoot.Activate();
            continueButton.interactable = false;

            // Sorted ascending by Order and walked from the end, so the mod with the highest Order
            // is installed first. The empty log line separates mods, and the yield lets the log
            // redraw between them.
            modList.Sort(ModData.AscendingOrder);
            for (int i = modList.Count -1 ; i >= 0; --i)
            {
                Install(modList[i]);
                logManager.Log(string.Empty);

                yield return null;
            }

            continueButton.interactable = true;
            this.installed = true;
            GameSignals.MODS_INSTALLED.Dispatch();
        }

        /// <summary>
        /// Exceptions are caught per mod, so a failing mod is logged and the remaining mods still
        /// install. A workshop mod that is not installed or is still downloading is reported and
        /// skipped.
        /// </summary>
        private void Install(ModData mod)
        {
            try
            {
                if (mod.WorkshopItem != null)
                {
                    if(!mod.WorkshopItem.IsInstalled || mod.WorkshopItem.IsDownloading)
                    {
                        string msg = LocalizationCenter.GetTranslation("ModNotDownloaded");
                        logManager.Log(msg.FormatWith(mod.Name));
                        return;
                    }               
                }

                {
                    string msg = LocalizationCenter.GetTranslation("InstallingMod");
                    logManager.Log(msg.FormatWith(mod.Name));
                }
                
                InstallTileSpriteMapping(mod);

                {
                    string msg = LocalizationCenter.GetTranslation("ModInstalledSuccessfully");
                    logManager.Log(msg.FormatWith(mod.Name));
                }
            }
            catch (Exception e)
            {
                logManager.LogError(e.ToString());
                string msg = LocalizationCenter.GetTranslation("ModInstallationFailed");
                logManager.LogError(msg.FormatWith(mod.Name));
            }
        }

        /// <summary>
        /// Mods without Data/TileSpriteMapping.xml are skipped without a message. The mod folder is
        /// sent along as BaseFolder with the file path.
        /// </summary>
        private void InstallTileSpriteMapping(ModData mod)
        {
            string xmlPath = Path.Combine(mod.LocalFolder, "Data/TileSpriteMapping.xml");
            if (!File.Exists(xmlPath))
            {
                return;
            }        

            logManager.Log(LocalizationCenter.GetTranslation("ReadingTileSpriteMapping"));
            {
                Signal signal = GameSignals.PARSE_TILE_SPRITE_MAPPING;
                signal.ClearParameters();
                signal.AddParameter("XmlPath", xmlPath);
                signal.AddParameter("BaseFolder", mod.LocalFolder);
                signal.Dispatch();
            }
        }

        /// <summary>
        /// Only hides the install panel.
        /// </summary>
        public void DoContinue()
        {
            uiRoot.Deactivate();
        }
    }
}
