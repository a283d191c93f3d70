using System;
using System.Security.Cryptography;
using System.Text;

namespace Services.Utils.JWT
{
    /// <summary>
    /// Builds a compact JSON Web Token (HS256) signed with the EVTELIO_API_KEY setting.
    /// </summary>
    public class JsonTokenProvider
    {
        public const string ApiKeyVariable = "EVTELIO_API_KEY";
        public const int LifetimeSeconds = 3600;

        /// <summary>
        /// A new token on every read, issued now and valid for LifetimeSeconds.
        /// </summary>
        public string Token
        {
            get
            {
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                string header = Encode(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
                string payload = Encode(Encoding.UTF8.GetBytes("{\"iat\":" + now + ",\"exp\":" + (now + LifetimeSeconds) + "}"));
                byte[] key = Encoding.UTF8.GetBytes(Environment.GetEnvironmentVariable(ApiKeyVariable) ?? string.Empty);
                byte[] signature = HMACSHA256.HashData(key, Encoding.ASCII.GetBytes(header + "." + payload));
                return header + "." + payload + "." + Encode(signature);
            }
        }

        static string Encode(byte[] data)
        {
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
