/*
 * Contract for filling an object from response text, reporting success.
 */
namespace Services.Interfaces
{
    public interface IHydrate
    {
        bool Hydrate(string text, string requestId);
    }
}
