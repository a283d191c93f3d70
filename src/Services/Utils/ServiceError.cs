/*
 * Result codes of a service call; None means success.
 */
namespace Services.Utils
{
    public enum ServiceError
    {
        None,
        Fail,
        StatusUnknown,
        ValidationError,
        MockupError
    }
}
