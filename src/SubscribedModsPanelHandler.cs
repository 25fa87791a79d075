/*
 * Shows the subscribed mods as pooled ModEntry objects under entriesRoot, together with the
 * details of one selected mod. The list is rebuilt from SubscribedModsManager.Mods on
 * SUBSCRIBED_MODS_CHANGED and re-sorted in place on SUBSCRIBED_MODS_ORDER_CHANGED. The details
 * pane fills in on SELECT_SUBSCRIBED_MOD. The public methods act on the selected mod by
 * dispatching signals the manager handles, or save the list and ask to restart the game.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Common;
using Common.Signal;

using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

namespace Game
{
    public class SubscribedModsPanelHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private SubscribedModsManager modsManager = null;

        [SerializeField]
        private PrefabManager pool = null;

        [SerializeField]
        private ToggleGroup toggleGroup = null;

        [SerializeField]
        private RectTransform entriesRoot = null;

        [SerializeField]
        private GameObject modDetailsRoot = null;

        [SerializeField]
        private RawImage modImage = null;

        [SerializeField]
        private Text modName = null;

        [SerializeField]
        private Text modAuthor = null;

        [SerializeField]
        private Text modDescription = null;

        [SerializeField]
        private Text downloadingLabel = null;

        [SerializeField]
        private Button updateButton = null;

        [SerializeField]
        private int maxImageWidth = 0;

        [SerializeField]
        private int maxImageHeight = 0;

        private ModData selectedMod;
        private readonly List<ModEntry> entries = new List<ModEntry>();
        private RectTransform modImageRect;

        /// <summary>
        /// File extensions, compared in lower case, that Restart treats as the game's executable.
        /// </summary>
        private static readonly string[] ENDINGS = new string[] { "exe", "x86", "x86_64", "app" };

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(modsManager);
            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(toggleGroup);
            Assertion.AssertNotNull(entriesRoot);
            Assertion.AssertNotNull(modDetailsRoot);
            Assertion.AssertNotNull(modImage);
            Assertion.AssertNotNull(modName);
            Assertion.AssertNotNull(modAuthor);
            Assertion.AssertNotNull(modDescription);
            Assertion.AssertNotNull(downloadingLabel);
            Assertion.AssertNotNull(updateButton);

            // Details stay hidden until a mod is selected.
            modDetailsRoot.Deactivate();

            modImageRect = modImage.GetComponent<RectTransform>();

            AddSignalListener(GameSignals.SUBSCRIBED_MODS_CHANGED, OnSubscribedModsChanged);
            AddSignalListener(GameSignals.SUBSCRIBED_MODS_ORDER_CHANGED, OnSubscribedModsOrderChanged);
            AddSignalListener(GameSignals.SELECT_SUBSCRIBED_MOD, SelectSubscribedMod);
        }


        private void OnSubscribedModsChanged(ISignalParameters parameters)
        {
            // Every change recycles all entries and requests fresh ones, one per mod in Order
            // sequence.
            Clear();

            foreach (ModData mod in modsManager.Mods)
            {
                AddItem(mod);
            }
        }


        private void AddItem(ModData data)
        {
            GameObject go = pool.Request("ModEntry");
            go.transform.SetParent(entriesRoot);
            // SetParent keeps the world transform by default, which can alter localScale, so scale
            // is reset to one.
            go.transform.localScale = VectorUtils.ONE;
            var entry = go.GetComponent<ModEntry>();
            Assertion.AssertNotNull(entry);

            entry.Init(data, toggleGroup);
            entries.Add(entry);
        }


        private void Clear()
        {
            for (int i = 0; i < entries.Count; i++)
            {
                entries[i].Recycle();
            }

            entries.Clear();
        }


        private void OnSubscribedModsOrderChanged(ISignalParameters parameters)
        {
            // Sorting by Order and then moving each entry to the end in turn leaves the sibling
            // order matching the mods' Order, with no entries recreated.
            entries.Sort(AscendingOrder);

            for (int i = 0; i < entries.Count; i++)
            {
                entries[i].SelfTransform.SetAsLastSibling();
            }
        }


        private static int AscendingOrder(ModEntry a, ModEntry b)
        {
            // Subtraction gives a negative, zero or positive result as a comes before, ties with
            // or follows b.
            return a.Order - b.Order;
        }


        private void SelectSubscribedMod(ISignalParameters parameters)
        {
            modDetailsRoot.Activate();

            // Detaching from the previous mod keeps its late image downloads from replacing the
            // current picture.
            if (selectedMod != null)
            {
                selectedMod.PreviewImageChanged -= SetModImage;
            }

            selectedMod = parameters.GetParameter("ModData") as ModData;

            modName.text = selectedMod.Name;
            modAuthor.text = selectedMod.Author;

            // Workshop mods show the item's live description, local mods the stored one.
            if (selectedMod.WorkshopItem == null)
            {
                modDescription.text = selectedMod.Description;
            }
            else
            {
                modDescription.text = selectedMod.WorkshopItem.Description;
            }

            if (selectedMod.PreviewImageTexture != null)
            {
                SetModImage(selectedMod.PreviewImageTexture);
            }
            else
            {
                // With no cached texture, the downloading label shows while DownloadPreviewImage
                // runs as a coroutine on this panel; the handler added below receives the result.
                modImage.gameObject.Deactivate();
                downloadingLabel.gameObject.Activate();
                StartCoroutine(selectedMod.DownloadPreviewImage());
            }

            selectedMod.PreviewImageChanged += SetModImage;

            //update button
            bool canUpdate = selectedMod.WorkshopItem != null;
            // Only Workshop mods can be updated, matching the manager, which ignores UPDATE_MOD
            // for local mods.
            updateButton.gameObject.SetActive(canUpdate);
        }


        private void SetModImage(Texture2D previewImage)
        {
            // A null image shows the downloading label again instead of an empty picture.
            if (previewImage == null)
            {
                downloadingLabel.gameObject.Activate();
                modImage.gameObject.Deactivate();
            }
            else
            {
                // Height is fixed at maxImageHeight and width follows the aspect ratio, capped at
                // maxImageWidth: a 1280x720 image with height 200 gives 355, clamped to 300 when
                // that is the maximum.
                float ratio = (float)previewImage.width / (float)previewImage.height;
                var width = (int)(maxImageHeight * ratio);
                width = Mathf.Clamp(width, 0, maxImageWidth);
                modImageRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                modImageRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, maxImageHeight);

                // Forces the layout to apply the new size before the texture appears.
                Canvas.ForceUpdateCanvases();

                modImage.texture = previewImage;
                modImage.gameObject.Activate();
                downloadingLabel.gameObject.Deactivate();
            }
        }


        public void DoInstall()
        {
            // Saves the list immediately, so the file is current before a restart quits the game.
            modsManager.Write();

            Signal signal = GameSignals.OPEN_CONFIRMATION_MODAL;
            signal.ClearParameters();
            signal.AddParameter("Action", new Action(Restart));
            signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("ModInstallation"));
            signal.AddParameter("BodyText", LocalizationCenter.GetTranslation("ModRequiresRestart"));
            signal.Dispatch();
        }


        private void Restart()
        {
            try
            {
                // Searches the folder above the data folder for the first file ending in one of
                // ENDINGS, checking file by file, and starts it.
                string folderPath = Application.dataPath + "/..";

                var fileEntries = Directory.GetFiles(folderPath);
                for (int i = 0; i < fileEntries.Length; i++)
                {
                    foreach (string postFix in ENDINGS)
                    {
                        if (fileEntries[i].ToLower().EndsWith("." + postFix))
                        {
                            string path = Path.Combine(folderPath, fileEntries[i]);
                            Process.Start(path);
                            return;
                        }
                    }
                }
            }
            finally
            {
                // Quit runs in every case: after a launch, when no file matches, or when the
                // search or launch throws.
                Application.Quit();
            }
        }


        public void Unsubscribe()
        {
            Assertion.AssertNotNull(selectedMod);

            Signal signal = GameSignals.UNSUBSCRIBE_MOD;
            signal.ClearParameters();
            signal.AddParameter("ModData", selectedMod);
            signal.Dispatch();

            // The details pane is hidden because the mod leaves the list.
            modDetailsRoot.Deactivate();
        }


        public void UpdateMod()
        {
            Assertion.AssertNotNull(selectedMod);

            Signal signal = GameSignals.UPDATE_MOD;
            signal.ClearParameters();
            signal.AddParameter("ModData", selectedMod);
            signal.Dispatch();
        }
    }
}
