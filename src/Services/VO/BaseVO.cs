namespace Services.VO
{
    /// <summary>
    /// Common base of the JSON value objects, so views can hold any of them as their data.
    /// </summary>
    public abstract class BaseVO
    {
    }
}
