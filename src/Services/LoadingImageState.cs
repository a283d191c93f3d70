/*
 * The three stages an image load passes through, in order.
 */
namespace Services
{
    public enum LoadingImageState
    {
        Start,
        InProgress,
        Completed
    }
}
