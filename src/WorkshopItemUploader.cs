/*
 * Takes the WorkshopItemUpdate carried by UPLOAD_WORKSHOP_ITEM and passes it to the workshop's
 * Upload; the upload callback either shows its error in a modal message or dispatches
 * WORKSHOP_ITEM_UPLOADED.
 */
using Common.Signal;
using LapinerTools.Steam;
using LapinerTools.Steam.Data;

namespace Game
{
    /// <summary>
    /// Publishes the mod that ModDevelopmentHandler asks to upload, then tells it the item is up so
    /// it can show the new details.
    /// </summary>
    public class WorkshopItemUploader : SignalHandlerAcademiaComponent
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.UPLOAD_WORKSHOP_ITEM, Upload);
        }

        private void Upload(ISignalParameters parameters)
        {
            // The dispatcher must add the item under the key "WorkshopItemUpdate"; anything else
            // fails the assertion.
            WorkshopItemUpdate item = parameters.GetParameter("WorkshopItemUpdate") as WorkshopItemUpdate;
            Assertion.AssertNotNull(item);
            SteamWorkshopMain.Instance.Upload(item, OnUploaded);
        }

        private void OnUploaded(WorkshopItemUpdateEventArgs args)
        {
            if (args.IsError)
            {
                // On error WORKSHOP_ITEM_UPLOADED is never dispatched, so its listeners hear
                // nothing.
                Signal signal = GameSignals.SHOW_MODAL_MESSAGE;
                // Clears any parameters left on the signal object before adding these.
                signal.ClearParameters();
                signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("ModDevelopment"));
                signal.AddParameter("BodyText", args.ErrorMessage);
                signal.Dispatch();
                return;
            }
            GameSignals.WORKSHOP_ITEM_UPLOADED.Dispatch();
        }
    }
}
