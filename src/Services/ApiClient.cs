using UnityEngine;
using Services.Interfaces;

namespace Services
{
    /// <summary>
    /// Runs requests as coroutines on its GameObject, passing each the injected process handler.
    /// </summary>
    public class ApiClient : MonoBehaviour
    {
        private IProcessHandler processHandler;

        public void Inject(IProcessHandler handler)
        {
            processHandler = handler;
        }

        public void StartRequest(IRequest request)
        {
            request.SetupRequest();
            StartCoroutine(request.StartRequest(processHandler));
        }
    }
}
