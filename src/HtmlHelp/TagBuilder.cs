/*
 * Builds one HTML element as a string by appending to a StringBuilder in call order. The
 * constructor writes the opening "<name", attribute methods add encoded name="value" pairs,
 * EndLeft closes the start tag once, and content methods add text or raw markup. EndTag appends
 * the closing tag, while SelfEndTag closes a void element; both return the markup. Attributes must
 * therefore be added before anything that calls EndLeft.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;

namespace Framework.Utility.HtmlHelp
{
    public class TagBuilder
    {
        /// <summary>
        /// 自关闭标签
        /// </summary>
        private const string selfClosing = " />";
        /// <summary>
        /// "</"
        /// </summary>
        private const string beginClosing = "</";
        /// <summary>
        /// >
        /// </summary>
        private const string endTail = ">";
        /// <summary>
        /// <
        /// </summary>
        private const string begin = "<";

        private StringBuilder htmlBuilder = new StringBuilder();
        /// <summary>
        /// The start tag is opened at once, so output order follows call order from here on.
        /// </summary>
        public TagBuilder(string name)
        {
            this.name = name;
            htmlBuilder.Append(begin);
            htmlBuilder.Append(this.name);
        }


        public void AppendAttribute(bool append, string name, string value)
        {
            if (append)
            {
                AppendAttribute(name, value);
            }
        }
        private string name;

        /// <summary>
        /// Ensures the start tag's "&gt;" is written at most once even when EndLeft is called
        /// repeatedly.
        /// </summary>
        private bool endLeft;
        /// <summary>
        /// 添加标签属性
        /// </summary>
        /// <param name="name"></param> 属性名称
        /// <param name="value"></param>属性对应的值
        public void AppendAttribute(string name, string value)
        {
            htmlBuilder.Append(' ');
            htmlBuilder.Append(name);
            htmlBuilder.Append("=\"");
            htmlBuilder.Append(HttpUtility.HtmlAttributeEncode(value));
            htmlBuilder.Append("\"");
        }

        /// <summary>
        /// 添加标签属性字典
        /// </summary>
        /// <param name="name">属性名称</param>
        /// <param name="value">属性对应值</param>
        /// <param name="attributes">属性字典</param>
        public void DecisionAttribute(string name, string value, HtmlAttribute attributes)
        {
            // The default is written only when the dictionary lacks the name, so a value supplied
            // through the dictionary takes over instead of producing a duplicate attribute.
            if (attributes == null || !attributes.ContainsKey(name))
            {
                AppendAttribute(name, value);
            }
        }
        /// <summary>
        /// 添加标签属性字典
        /// </summary>
        /// <param name="attributes"></param>
        public void AppendAttribute(HtmlAttribute attributes)
        {
            if (attributes == null) return;
            foreach (var key in attributes.Keys)
            {
                string value;
                // Null or empty values are skipped, so no empty attribute is written.
                if (!String.IsNullOrEmpty(value = attributes[key]))
                {
                    AppendAttribute(key, value);
                }
            }

        }
        /// <summary>
        /// 往标签中注入文本内容
        /// </summary>
        /// <param name="innerText"></param>
        public void AppendInnerText(string innerText)
        {
            // Encoded text goes wherever the builder currently is; EndLeft must be called first or
            // the text lands inside the start tag.
            htmlBuilder.Append(HttpUtility.HtmlEncode(innerText));
        }

        public void AppendInnerHTML(string innerHtml)
        {
            // Written unencoded; the caller supplies ready markup.
            htmlBuilder.Append(innerHtml);
        }

        public void EndLeft()
        {
            if (!endLeft)
            {
                htmlBuilder.Append(endTail);
                endLeft = true;
            }
        }
        /// <summary>
        /// 往标签中输出HTML代码
        /// </summary>
        /// <param name="innerHtml"></param>
        /// <returns></returns>
        public string EndTag(string innerHtml)
        {
            // For new TagBuilder("a"), AppendAttribute("href", "/x") and EndTag("Go"), the result
            // is <a href="/x">Go</a>.
            EndLeft();
            htmlBuilder.Append(innerHtml);
            return EndTag();
        }

        /// <summary>
        /// 结束标签
        /// </summary>
        /// <returns></returns>
        public string EndTag()
        {
            // Each call appends another closing tag, so call this once per element.
            EndLeft();
            htmlBuilder.Append(beginClosing);
            htmlBuilder.Append(name);
            htmlBuilder.Append(endTail);
            return htmlBuilder.ToString();
        }

        /// <summary>
        /// 结束我标签
        /// </summary>
        /// <returns></returns>
        public string SelfEndTag()
        {
            // Does not consult endLeft, so use it only while the start tag is still open, e.g. <br
            // class="x" />.
            htmlBuilder.Append(selfClosing);
            return htmlBuilder.ToString();
        }

        public override string ToString()
        {
            // Returns the markup built so far without closing anything.
            return htmlBuilder.ToString();
        }
    }
}
