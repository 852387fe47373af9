using System.Web;

namespace Framework.Utility
{
    /// <summary>
    /// Writes script blocks into the current response that show a message in the browser.
    /// </summary>
    public static class MessageBox
    {
        private const string _scriptFormat = "<script type=\"text/javascript\">{0}</script>";

        public static void Show(string msg)
        {
            ShowScript(alert(msg));
        }

        public static void Show(string msg, params object[] args)
        {
            Show(string.Format(msg, args));
        }

        /// <summary>
        /// Shows the message, then sends the browser to url.
        /// </summary>
        public static void ShowAndRedirect(string msg, string url)
        {
            ShowScript(alert(msg) + "window.location.href=" + HttpUtility.JavaScriptStringEncode(url, true) + ";");
        }

        /// <summary>
        /// Shows the message, then goes back one page.
        /// </summary>
        public static void ShowAndBack(string msg)
        {
            ShowScript(alert(msg) + "history.back();");
        }

        public static void ShowAndBack(string msg, params object[] args)
        {
            ShowAndBack(string.Format(msg, args));
        }

        /// <summary>
        /// The message goes in as a JavaScript string literal, so quotes and line breaks can't
        /// break the script.
        /// </summary>
        private static string alert(string msg)
        {
            return "alert(" + HttpUtility.JavaScriptStringEncode(msg, true) + ");";
        }

        /// <summary>
        /// Writes the script as it is, inside a script block.
        /// </summary>
        public static void ShowScript(string script)
        {
            HttpContext.Current.Response.Write(string.Format(_scriptFormat, script));
        }
    }
}
