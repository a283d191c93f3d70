using UnityEngine;

namespace Services.Utils
{
    public static class ResponseCodeParser
    {
        /// <summary>
        /// Reads the code from the "STATUS" header, e.g. "HTTP/1.1 404 Not Found" gives 404; -1 when
        /// the header is missing or unreadable.
        /// </summary>
        public static long GetResponseCode(WWW www)
        {
            string status;
            if (www.responseHeaders == null || !www.responseHeaders.TryGetValue("STATUS", out status) || status == null)
            {
                return -1;
            }

            string[] parts = status.Split(' ');
            long code;
            return parts.Length > 1 && long.TryParse(parts[1], out code) ? code : -1;
        }
    }
}
