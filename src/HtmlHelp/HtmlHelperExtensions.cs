/*
 * Extension methods for HtmlHelper. The enum-generic SelectList, CheckBoxList and RadioList turn
 * each item EnumHelper reports for the enum type into an option, placed between optional items
 * before and after, and pass the list to the matching HtmlHelper method. Hidden, TextArea,
 * Password, CheckBox and RadioButton are shorthands for Input with a fixed InputType, and the
 * Label variants wrap the input in a span with a label whose for attribute follows the input's id.
 */
using System.Collections.Generic;
using System.Web;
using Framework.Utility.EnumHelper;

namespace Framework.Utility.HtmlHelp
{
    public static class HtmlHelperExtensions
    {
        //SelectList
        public static string SelectList<EnumType>(this HtmlHelper html, string name, HtmlAttribute htmlAttributes)
        {
            // Casting null pins the call to the overload taking two item lists rather than the
            // params one.
            return html.SelectList<EnumType>(name, htmlAttributes, (IEnumerable<SelectListItem>)null, null);
        }

        public static string SelectList<EnumType>(this HtmlHelper html, string name)
        {
            return html.SelectList<EnumType>(name, null, (IEnumerable<SelectListItem>)null, null);
        }

        /// <summary>
        /// The params array goes through as the before-list, so SelectList&lt;E&gt;("n", null,
        /// first, second) puts both items ahead of the enum options.
        /// </summary>
        public static string SelectList<EnumType>(this HtmlHelper html, string name, HtmlAttribute htmlAttributes, params SelectListItem[] appendBefore)
        {
            return html.SelectList<EnumType>(name, htmlAttributes, appendBefore, null);
        }

        public static string SelectList<EnumType>(this HtmlHelper html, string name, SelectListItem appendBefore)
        {
            // No attributes are passed, so the select gets the name as its id.
            return html.SelectList(name, getSelectList<EnumType>(new SelectListItem[] { appendBefore }, null, null));
        }

        public static string SelectList<EnumType>(this HtmlHelper html, string name, HtmlAttribute htmlAttributes, IEnumerable<SelectListItem> appendBefore, IEnumerable<SelectListItem> appendAfter)
        {
            var sl = getSelectList<EnumType>(appendBefore, appendAfter, null);
            return html.SelectList(name, sl, htmlAttributes);
        }

        /// <summary>
        /// Builds the before items, then the enum items, then the after items, in that order: one
        /// before item and an enum reporting two items yield three entries, the before item first.
        /// The before sequence is copied into a new list, so the caller's collection is not
        /// changed. Every caller here passes null for htmlAttributes, so the enum options carry
        /// none.
        /// </summary>
        private static List<SelectListItem> getSelectList<EnumType>(IEnumerable<SelectListItem> appendBefore, IEnumerable<SelectListItem> appendAfter, HtmlAttribute htmlAttributes)
        {
            var enumList = EnumHelper.Helper.Instance.GetItemList<EnumType>();
            List<SelectListItem> selectList = appendBefore != null ? new List<SelectListItem>(appendBefore) : new List<SelectListItem>();
            // Each reported item becomes an option with its Description as the text and its Value,
            // via ToString, as the value.
            enumList.ForEach(i => selectList.Add(new SelectListItem()
            {
                Text = i.Description,
                Value = i.Value.ToString(),
                HtmlAttribute = htmlAttributes
            }));
            if (appendAfter != null)
            {
                selectList.AddRange(appendAfter);
            }
            return selectList;
        }

        public static string CheckBoxList<EnumType>(this HtmlHelper html, string name, params SelectListItem[] appendBefore)
        {
            // The params array is handed on as the before-list with no after-list.
            return html.CheckBoxList<EnumType>(name, appendBefore, null);
        }

        public static string CheckBoxList<EnumType>(this HtmlHelper html, string name)
        {
            // As with SelectList, the cast selects the two-list overload.
            return html.CheckBoxList<EnumType>(name, (IEnumerable<SelectListItem>)null, null);
        }

        public static string CheckBoxList<EnumType>(this HtmlHelper html, string name, IEnumerable<SelectListItem> appendBefore, IEnumerable<SelectListItem> appendAfter)
        {
            return html.CheckBoxList(name, getSelectList<EnumType>(appendBefore, appendAfter, null));
        }

        public static string RadioList<EnumType>(this HtmlHelper html, string name, IEnumerable<SelectListItem> appendBefore, IEnumerable<SelectListItem> appendAfter)
        {
            // Same list building as CheckBoxList; only the input type passed to insideList
            // differs.
            return html.RadioList(name, getSelectList<EnumType>(appendBefore, appendAfter, null));
        }

        public static string RadioList<EnumType>(this HtmlHelper html, string name, params SelectListItem[] appendBefore)
        {
            return html.RadioList<EnumType>(name, appendBefore, null);
        }

        public static string RadioList<EnumType>(this HtmlHelper html, string name)
        {
            return html.RadioList<EnumType>(name, (IEnumerable<SelectListItem>)null, null);
        }

        /// <summary>
        /// Wraps the control markup and a label for forid in one span.
        /// </summary>
        private static string labelWrap(string inner, string forid, string labelText)
        {
            TagBuilder tb = new TagBuilder("span");
            tb.EndLeft();
            tb.AppendInnerHTML(inner);
            TagBuilder labeltb = new TagBuilder("label");
            labeltb.AppendAttribute("for", forid);
            return tb.EndTag(labeltb.EndTag(labelText));
        }

        /// <summary>
        /// Returns the id the caller's attributes supply, else the default: name "agree" with
        /// {"ID": "agreeBox"} gives "agreeBox", since HtmlAttribute keys ignore case, and null
        /// attributes give "agree".
        /// </summary>
        private static string assertID(string id, HtmlAttribute htmlattribute)
        {
            if (htmlattribute == null)
            {
                return id;
            }

            string newid;
            if (htmlattribute.TryGetValue("id", out newid))
            {//改变id
                return newid;
            }
            return id;
        }

        #region Hidden
        /// <summary>
        /// Input's rule applies: a value posted under name replaces value, and the id is the name.
        /// </summary>
        public static string Hidden(this HtmlHelper html, string name, string value)
        {
            return html.Input(name, value, InputType.Hidden);
        }

        public static string Hidden(this HtmlHelper html, string name, HtmlAttribute htmlattribute)
        {
            // This path starts from an empty value, so the field is empty unless something was
            // posted.
            return html.Input(name, InputType.Hidden, htmlattribute);
        }

        public static string Hidden(this HtmlHelper html, string name, string value, HtmlAttribute htmlattribute)
        {
            return html.Input(name, value, InputType.Hidden, htmlattribute);
        }

        public static string Hidden(this HtmlHelper html, string name)
        {
            // The id defaults to the name and the fallback value is empty.
            return html.Input(name, InputType.Hidden);
        }

        public static string Hidden(this HtmlHelper html, string name, string value, string id)
        {
            return html.Input(name, value, InputType.Hidden, id);
        }
        #endregion
        #region Text
        public static string TextArea(this HtmlHelper html, string name, string value)
        {
            // The TextArea type makes Input emit a textarea with the encoded value as its content
            // instead of a value attribute.
            return html.Input(name, value, InputType.TextArea);
        }

        public static string TextArea(this HtmlHelper html, string name, HtmlAttribute htmlattribute)
        {
            return html.Input(name, InputType.TextArea, htmlattribute);
        }

        public static string TextArea(this HtmlHelper html, string name, string value, HtmlAttribute htmlattribute)
        {
            return html.Input(name, value, InputType.TextArea, htmlattribute);
        }

        public static string TextArea(this HtmlHelper html, string name)
        {
            return html.Input(name, InputType.TextArea);
        }

        public static string TextArea(this HtmlHelper html, string name, string value, string id)
        {
            return html.Input(name, value, InputType.TextArea, id);
        }
        #endregion
        #region Password
        /// <summary>
        /// Password takes Input's general branch, so a posted password is written back into the
        /// value attribute like any text field.
        /// </summary>
        public static string Password(this HtmlHelper html, string name, string value)
        {
            return html.Input(name, value, InputType.Password);
        }

        public static string Password(this HtmlHelper html, string name, HtmlAttribute htmlattribute)
        {
            return html.Input(name, InputType.Password, htmlattribute);
        }

        public static string Password(this HtmlHelper html, string name, string value, HtmlAttribute htmlattribute)
        {
            return html.Input(name, value, InputType.Password, htmlattribute);
        }

        public static string Password(this HtmlHelper html, string name)
        {
            return html.Input(name, InputType.Password);
        }

        public static string Password(this HtmlHelper html, string name, string value, string id)
        {
            return html.Input(name, value, InputType.Password, id);
        }
        #endregion
        #region CheckBox
        public static string CheckBox(this HtmlHelper html, string name, string value)
        {
            // Checked when the posted values for name include value; the value attribute holds
            // value itself, not the posted one.
            return html.Input(name, value, InputType.Checkbox);
        }

        public static string CheckBox(this HtmlHelper html, string name, HtmlAttribute htmlattribute)
        {
            return html.Input(name, InputType.Checkbox, htmlattribute);
        }

        public static string CheckBox(this HtmlHelper html, string name, string value, HtmlAttribute htmlattribute)
        {
            return html.Input(name, value, InputType.Checkbox, htmlattribute);
        }

        public static string CheckBox(this HtmlHelper html, string name)
        {
            // With no value the checkbox carries an empty value and is checked only if an empty
            // string was posted under name.
            return html.Input(name, InputType.Checkbox);
        }

        public static string CheckBox(this HtmlHelper html, string name, string value, string id)
        {
            return html.Input(name, value, InputType.Checkbox, id);
        }

        public static string CheckBoxLabel(this HtmlHelper html, string name, string labelText)
        {
            // The for value is the name, matching the id Input gives by default.
            return labelWrap(html.CheckBox(name), name, labelText);
        }

        public static string CheckBoxLabel(this HtmlHelper html, string name, string value, string labelText)
        {
            return labelWrap(html.CheckBox(name, value), name, labelText);
        }

        public static string CheckBoxLabel(this HtmlHelper html, string name, string labelText, HtmlAttribute htmlattribute)
        {
            // assertID looks for the same id key the attributes pass to the input, so the label
            // keeps pointing at a caller-chosen id.
            string forid = assertID(name, htmlattribute);
            return labelWrap(html.CheckBox(name, htmlattribute), forid, labelText);
        }

        public static string CheckBoxLabel(this HtmlHelper html, string name, string value, string labelText, HtmlAttribute htmlattribute)
        {
            string forid = assertID(name, htmlattribute);
            return labelWrap(html.CheckBox(name, value, htmlattribute), forid, labelText);
        }

        public static string CheckBoxLabel(this HtmlHelper html, string name, string value, string id, string labelText)
        {
            // Argument order is name, value, id, labelText: the fourth string is the label, and
            // the id serves both the input and the label's for.
            return labelWrap(html.CheckBox(name, value, id), id, labelText);
        }
        #endregion
        #region RadioButton
        public static string RadioButton(this HtmlHelper html, string name, string value)
        {
            // Buttons sharing a name differ by value; the one whose value was posted under that
            // name renders checked.
            return html.Input(name, value, InputType.Radio);
        }

        public static string RadioButton(this HtmlHelper html, string name, HtmlAttribute htmlattribute)
        {
            return html.Input(name, InputType.Radio, htmlattribute);
        }

        public static string RadioButton(this HtmlHelper html, string name, string value, HtmlAttribute htmlattribute)
        {
            return html.Input(name, value, InputType.Radio, htmlattribute);
        }

        public static string RadioButton(this HtmlHelper html, string name)
        {
            return html.Input(name, InputType.Radio);
        }

        public static string RadioButton(this HtmlHelper html, string name, string value, string id)
        {
            return html.Input(name, value, InputType.Radio, id);
        }

        public static string RadioButtonLabel(this HtmlHelper html, string name, string labelText)
        {
            // Without a value the button's value is empty, and for falls back to the name as in
            // CheckBoxLabel.
            return labelWrap(html.RadioButton(name), name, labelText);
        }

        public static string RadioButtonLabel(this HtmlHelper html, string name, string value, string labelText)
        {
            return labelWrap(html.RadioButton(name, value), name, labelText);
        }

        public static string RadioButtonLabel(this HtmlHelper html, string name, string labelText, HtmlAttribute htmlattribute)
        {
            string forid = assertID(name, htmlattribute);
            return labelWrap(html.RadioButton(name, htmlattribute), forid, labelText);
        }

        public static string RadioButtonLabel(this HtmlHelper html, string name, string value, string labelText, HtmlAttribute htmlattribute)
        {
            // As in CheckBoxLabel, assertID keeps for in line with an id given in the attributes.
            string forid = assertID(name, htmlattribute);
            return labelWrap(html.RadioButton(name, value, htmlattribute), forid, labelText);
        }

        public static string RadioButtonLabel(this HtmlHelper html, string name, string value, string id, string labelText)
        {
            return labelWrap(html.RadioButton(name, value, id), id, labelText);
        }
        #endregion
    }
}
