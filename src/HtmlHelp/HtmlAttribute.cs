/*
 * Attribute map with case-insensitive keys, so "ID" and "id" collide; copies keep that comparer.
 */
using System;
using System.Collections.Generic;

namespace Framework.Utility.HtmlHelp
{
    public class HtmlAttribute : Dictionary<string, string>
    {
        public HtmlAttribute() : base(StringComparer.OrdinalIgnoreCase) { }

        public HtmlAttribute(HtmlAttribute attributes) : base(attributes, StringComparer.OrdinalIgnoreCase) { }
    }
}
