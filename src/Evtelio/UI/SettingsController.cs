/*
 * Settings screen handling purchase restore, the legal notice screen and sound mute. A restore
 * started by the refresh button reports back through the purchaser's OnRestoreFinished event,
 * which this controller listens to only while enabled and answers with a success or failure popup.
 */
using Evtelio.Purchase;
using Evtelio.Purchase.Event;
using Calladex;

namespace Evtelio.UI
{
    public class SettingsController : ViewController
    {
        /// <summary>
        /// Removing before adding keeps a single subscription even if OnEnable runs again without
        /// OnDisable.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            EvtelioGame.Instance.Purchaser.OnRestoreFinished -= PurchaserOnOnRestoreFinished;
            EvtelioGame.Instance.Purchaser.OnRestoreFinished += PurchaserOnOnRestoreFinished;
        }

        /// <summary>
        /// Logs the outcome and picks headline and description by the same Succeeded flag; the OK
        /// popup's action does nothing.
        /// </summary>
        void PurchaserOnOnRestoreFinished(object sender, RestoreProductsEventArgs restoreProductsEventArgs)
        {
            RemoteLog.Log("IAP", "Restore is finished with: " + restoreProductsEventArgs.Succeeded);
            var headline = restoreProductsEventArgs.Succeeded
                ? LocalizationSupport.GetString("RestoreVideoPurchasesHead_Success")
                : LocalizationSupport.GetString("RestoreVideoPurchasesHead_no_success");
            var description = restoreProductsEventArgs.Succeeded
                ? LocalizationSupport.GetString("RestoreVideoPurchasesDesc_Success")
                : LocalizationSupport.GetString("RestoreVideoPurchasesDesc_no_success");

            MenuSwitcher.Instance.ShowOKPopupDialog(headline, description, () =>
            {
            });
        }

        void OnDisable()
        {
            EvtelioGame.Instance.Purchaser.OnRestoreFinished -= PurchaserOnOnRestoreFinished;
        }

        /// <summary>
        /// The result arrives later through OnRestoreFinished, so it is missed if the screen is
        /// disabled first.
        /// </summary>
        public void OnRefreshPurchasesClicked()
        {
            UiSFX.Instance.Click();
            EvtelioGame.Instance.Purchaser.RestorePurchases();
            Evtelio.Services.GoogleAnalytics.Event.RestoreTransaction();
        }

        public void OnImpressumClicked()
        {
            UiSFX.Instance.Click();
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.Impressum);
            // Switch the menu first, then record the next view for the data
            // transfer.
            DataTransferController.Instance.setNextView(MenuSwitcher.Screen.Impressum);
        }

        public void OnMuteClicked()
        {
            UiSFX.Instance.Click();
            UiSFX.Instance.MuteToggle();
        }
    }
}
