/*
 * A request is set up first, then run as a coroutine.
 */
using System.Collections;

namespace Services.Interfaces
{
    public interface IRequest
    {
        void SetupRequest();

        IEnumerator StartRequest(IProcessHandler processHandler);
    }
}
