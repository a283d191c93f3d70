/*
 * The HTTP verbs a request can be sent with.
 */
namespace Services.Requests
{
    public enum RequestMethod
    {
        Get,
        Post,
        Put,
        Delete
    }
}
