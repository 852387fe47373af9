using System;
using System.Web;

namespace Framework.Utility
{
    /// <summary>
    /// String checks and cookie access for the current request.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The integers of value split at separator when every part is one, else an empty array.
        /// </summary>
        public static int[] StrToIntArray(string value, string separator)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new int[0];
            }
            string[] parts = value.Split(new string[] { separator }, StringSplitOptions.None);
            int[] result = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i], out result[i]))
                {
                    return new int[0];
                }
            }
            return result;
        }

        /// <summary>
        /// True when the length of value lies between minLength and maxLength, both included; null
        /// counts as length 0.
        /// </summary>
        public static bool StrLengthInBetween(string value, int minLength, int maxLength)
        {
            int length = value == null ? 0 : value.Length;
            return length >= minLength && length <= maxLength;
        }

        /// <summary>
        /// Writes the cookie into the current response; the value is URL encoded so that any text
        /// comes back unchanged from GetCookie.
        /// </summary>
        public static void WriteCookie(string name, string value)
        {
            HttpCookie cookie = new HttpCookie(name, HttpUtility.UrlEncode(value));
            HttpContext.Current.Response.Cookies.Set(cookie);
        }

        /// <summary>
        /// The cookie's value from the current request, or an empty string when it is missing.
        /// </summary>
        public static string GetCookie(string name)
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[name];
            return cookie == null ? string.Empty : HttpUtility.UrlDecode(cookie.Value);
        }
    }
}
