using System;
using System.Collections;
using UnityEngine;

namespace Evtelio.UI
{
    /// <summary>
    /// The reloading screen: shown while all data blocks are loaded again from the backend, hidden
    /// once the data is ready (or the retries ran out).
    /// </summary>
    public class DataReloadingController : MonoBehaviour
    {
        public EventHandler ReloadingFinished;

        /// <summary>
        /// Starts the reload unless one is already running (MenuSwitcher starts it itself before
        /// calling this).
        /// </summary>
        public void StartPreloading()
        {
            gameObject.SetActive(true);

            Services.ServiceProxy proxy = EvtelioGame.Instance.ServiceProxy;
            bool done = false;
            EventHandler onDone = null;
            onDone = (object sender, EventArgs args) =>
            {
                done = true;
                proxy.OnDataReady -= onDone;
                proxy.OnRequestItterationsExhausted -= onDone;
            };
            proxy.OnDataReady += onDone;
            proxy.OnRequestItterationsExhausted += onDone;

            if (!proxy.IsRequestingCategories && !proxy.IsRequestingParks && !proxy.IsRequestingCoasters
                && !proxy.IsRequestingTickets && !proxy.IsRequestingProducts)
            {
                proxy.ReloadAllDataBlocksFromBackend();
            }

            StartCoroutine(WaitForData(() => done));
        }

        private IEnumerator WaitForData(Func<bool> done)
        {
            yield return new WaitUntil(done);

            gameObject.SetActive(false);
            if (ReloadingFinished != null)
            {
                ReloadingFinished(this, EventArgs.Empty);
            }
        }
    }
}
