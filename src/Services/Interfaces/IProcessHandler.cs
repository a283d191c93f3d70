using Services.Response;

namespace Services.Interfaces
{
    /// <summary>
    /// Gets the first look at every finished request; returning true claims the response, so the
    /// request's own event does not fire.
    /// </summary>
    public interface IProcessHandler
    {
        bool ProcessRequest(IRequest request, BaseResponse response);
    }
}
