using System.Collections.Generic;

namespace Framework.Utility.HtmlHelp
{
    /// <summary>
    /// Validation errors of a page, one message per field name.
    /// </summary>
    public class ErrorAccumulative : Dictionary<string, string>
    {
        /// <summary>
        /// Puts the message under key, replacing an earlier message for the same key.
        /// </summary>
        public void Append(string key, string message)
        {
            this[key] = message;
        }
    }
}
