using System;
using System.Web;

namespace Framework.Utility
{
    /// <summary>
    /// Facts about the current request.
    /// </summary>
    public static class MyRequest
    {
        /// <summary>
        /// Scheme, host and, where it is not the scheme's default, port of the current request,
        /// with no trailing slash, e.g. http://127.0.0.1:8080.
        /// </summary>
        public static string GetDomain()
        {
            return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority);
        }
    }
}
