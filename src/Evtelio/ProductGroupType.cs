namespace Evtelio
{
    /// <summary>
    /// Kind of a video product; the names match the backend's "type" strings.
    /// </summary>
    public enum ProductGroupType
    {
        Unknown = -1,
        Coaster = 0,
        Event = 1
    }
}
