using System;
using Newtonsoft.Json;

namespace Evtelio.Utils
{
    public static class JSONSerialization
    {
        /// <summary>
        /// False when the text is not valid JSON for T, a required key is missing, or it is null.
        /// </summary>
        public static bool FromJson<T>(ref string json, out T result)
        {
            try
            {
                result = JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception)
            {
                result = default(T);
            }

            return result != null;
        }
    }
}
