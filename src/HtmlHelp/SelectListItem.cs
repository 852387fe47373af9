/*
 * Describes one select option, with its display text, submitted value and optional extra HTML
 * attributes.
 */
using System;
using System.Collections.Generic;

namespace Framework.Utility.HtmlHelp
{
    /// <summary>
    /// 用于生成select option
    /// </summary>
    public class SelectListItem
    {
        public SelectListItem()
        {
        }
        /// <summary>
        /// 转化成SelectListItem
        /// </summary>
        /// <param name="source"></param>
        /// <param name="conver"></param>
        /// <returns></returns>
        public IEnumerable<SelectListItem> ConvertFrom<T>(IEnumerable<T> source,Func<T,SelectListItem> conver)
        {
            List<SelectListItem> l=new List<SelectListItem>();
            foreach (var item in source)
	        {
        		l.Add(conver(item));
	        }
            return l;
        }
        public SelectListItem(string text, string value, HtmlAttribute htmlattribute)
        {
            this.Text = text;
            this.Value = value;
            this.HtmlAttribute = htmlattribute;
        }
        /// <summary>
        /// Chains to the full constructor with no extra attributes.
        /// </summary>
        public SelectListItem(string text, string value)
            : this(text, value, null)
        {
        }
        /// <summary>
        /// 显示值
        /// </summary>
        public string Text
        {
            get;
            set;
        }
        /// <summary>
        /// 真实值
        /// </summary>
        public string Value
        {
            get;
            set;
        }
        /// <summary>
        /// 其他属性
        /// </summary>
        public HtmlAttribute HtmlAttribute
        {
            get;
            set;
        }
    }
}
