/*
 * Builds HTML strings for labels, inputs, textareas, selects and checkbox or radio lists,
 * refilling each from the submitted values held in ModelState so a redisplayed form keeps what the
 * user entered. The many overloads narrow down to Input, SelectList and insideList, which assemble
 * markup with TagBuilder. BeginForm works differently: it writes the opening form tag straight
 * into the current response and returns a Form whose disposal writes the closing tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace Framework.Utility.HtmlHelp
{
    public class HtmlHelper
    {
        /// <summary>
        /// Read two ways: the indexer gives one value for a name, and GetValues gives all values,
        /// used for checkboxes, radios and selects that can post several.
        /// </summary>
        readonly ModelState _state;
        readonly HttpContext _httpContext;
        public HtmlHelper(ModelState state, HttpContext httpContext)
        {
            _state = state;
            _httpContext = httpContext;
        }

        /// <summary>
        /// EndForm writes this unconditionally, while Form tracks whether it already wrote its tag,
        /// so close a form either here or by disposing the Form, not both, or the tag appears
        /// twice.
        /// </summary>
        const string _endForm = "</form>";

        public string TextBox(string name)
        {
            // The cast picks the (string, string) overload, which then uses the name as the id.
            return TextBox(name, (string)null);
        }

        public string LabelFor(string forid, string innerHTML)
        {
            return LabelFor(forid, innerHTML, null);
        }

        public string LabelFor(string forid, string innerHTML, HtmlAttribute attributes)
        {
            TagBuilder tb = new TagBuilder("label");
            // The for value goes through DecisionAttribute with the caller's attributes, the same
            // pairing Input uses for id, before those attributes are appended.
            tb.DecisionAttribute("for", forid, attributes);
            tb.AppendAttribute(attributes);
            return tb.EndTag(innerHTML);
        }

        public string Input(string name, InputType type, HtmlAttribute htmlAttributes)
        {
            return Input(name, string.Empty, type, htmlAttributes);
        }

        public string Input(string name, InputType type)
        {
            // The id defaults to the name, e.g. Input("email", InputType.Text) gets id "email".
            return Input(name, type, name);
        }

        public string Input(string name, InputType type, string id)
        {
            // A null or empty id yields no attribute map at all rather than an empty id.
            return Input(name, type, string.IsNullOrEmpty(id) ? null : new HtmlAttribute() { { "id", id } });
        }

        public string Input(string name, string value, InputType type)
        {
            return Input(name, value, type, name);
        }

        public string Input(string name, string value, InputType type, string id)
        {
            return Input(name, value, type, string.IsNullOrEmpty(id) ? null : new HtmlAttribute() { { "id", id } });
        }

        public string Input(string name, string value, InputType type, HtmlAttribute htmlAttributes)
        {
            // The submitted value wins over the given one: value "a" with "b" posted under name
            // renders "b"; only a null from the state falls back to value.
            string _nameValue = _state[name] ?? value;
            TagBuilder tb;
            // Textareas take their content between the tags, HTML-encoded, and get no type
            // attribute.
            if (type == InputType.TextArea)
            {
                tb = new TagBuilder("textarea");
                tb.AppendAttribute("name", name);
                tb.DecisionAttribute("id", name, htmlAttributes);
                tb.AppendAttribute(htmlAttributes);
                return tb.EndTag(HttpUtility.HtmlEncode(_nameValue));
            }
            tb = new TagBuilder("input");
            tb.AppendAttribute("name", name);
            tb.DecisionAttribute("id", name, htmlAttributes);
            // The member name is lowercased, e.g. InputType.Password gives type "password".
            tb.AppendAttribute("type", type.ToString().ToLowerInvariant());
            tb.AppendAttribute(htmlAttributes);

            // Checkable inputs keep their own value and become checked when the posted values
            // contain it: with "red" and "blue" posted under "color", the input with value "red"
            // is checked.
            if (type == InputType.Radio || type == InputType.Checkbox)
            {
                tb.AppendAttribute("value", value);
                var values = _state.GetValues(name);
                if (values != null && values.Length > 0 && values.Contains(value))
                {
                    tb.DecisionAttribute("checked", "checked", htmlAttributes);
                }
            }
            else
            {
                // Other types show the posted value, or the given value when none was posted.
                tb.AppendAttribute("value", _nameValue);
            }

            return tb.SelfEndTag();
        }

        public string TextBox(string name, HtmlAttribute htmlAttributes)
        {
            return TextBox(name, null, htmlAttributes);
        }

        public string TextBox(string name, string value, HtmlAttribute htmlAttributes)
        {
            return Input(name, value, InputType.Text, htmlAttributes);
        }

        public string TextBox(string name, string value)
        {
            return TextBox(name, value, name);
        }

        public string TextBox(string name, string value, string id)
        {
            return TextBox(name, value, string.IsNullOrEmpty(id) ? null : new HtmlAttribute() { { "id", id } });
        }

        public string SelectList(string name, IEnumerable<SelectListItem> options)
        {
            return SelectList(name, options, name);
        }

        public string SelectList(string name, IEnumerable<SelectListItem> options, string id)
        {
            return SelectList(name, options, string.IsNullOrEmpty(id) ? null : new HtmlAttribute() { { "id", id } });
        }

        /// <summary>
        /// Renders one floated span per item holding an input and its label, with ids of the form
        /// name.index unless the item's attributes give one; an item is checked when its value is
        /// among the posted values for name.
        /// </summary>
        private string insideList(string name, string typeText, IEnumerable<SelectListItem> checkitems)
        {
            var sb = new StringBuilder();

            var valueArray = _state.GetValues(name);

            int i = 0;
            foreach (var item in checkitems)
            {
                // Index-based default: the third item of "tags" gets id "tags.2".
                var id = name + "." + i.ToString();
                var span = new TagBuilder("span style='width:20%; display:block;float:left;'");
                span.EndLeft();

                var input = new TagBuilder("input");
                input.AppendAttribute("name", name);
                input.AppendAttribute("type", typeText);

                //处理id
                if (item.HtmlAttribute != null)
                {
                    string _itemId;
                    // HtmlAttribute's keys ignore case, so an "ID" entry also replaces the default
                    // id.
                    if (item.HtmlAttribute.TryGetValue("id", out _itemId))
                    {
                        id = _itemId;
                    }
                }
                input.DecisionAttribute("id", id, item.HtmlAttribute);

                input.AppendAttribute("value", item.Value);
                if (valueArray != null && valueArray.Length > 0 && valueArray.Contains(item.Value))
                {
                    input.AppendAttribute("checked", "checked");
                }
                input.AppendAttribute(item.HtmlAttribute);
                span.AppendInnerHTML(input.SelfEndTag());

                var lab = new TagBuilder("label");
                // The label points at the resolved id, so it matches the input even when an item
                // overrides its id.
                lab.AppendAttribute("for", id);
                span.AppendInnerHTML(lab.EndTag(HttpUtility.HtmlEncode(item.Text)));
                sb.AppendLine(span.EndTag());

                // The counter advances for every item, so default ids follow position even after
                // items that carry their own id.
                i++;
            }
            return sb.ToString();
        }

        private const string _checkbox = "checkbox", _radio = "radio";

        public string CheckBoxList(string name, IEnumerable<SelectListItem> checkitems)
        {
            return insideList(name, _checkbox, checkitems);
        }

        public string RadioList(string name, IEnumerable<SelectListItem> checkitems)
        {
            return insideList(name, _radio, checkitems);
        }

        /// <summary>
        /// Unlike the string-returning helpers this writes to the response at once, so it must be
        /// called where the form belongs in the output; the returned Form closes it.
        /// </summary>
        public Form BeginForm(string action, FormMethod method, HtmlAttribute htmlAttributes)
        {
            var tb = new TagBuilder("form");
            tb.AppendAttribute("action", action);
            tb.AppendAttribute("method", method.ToString().ToLowerInvariant());
            tb.AppendAttribute(htmlAttributes);
            tb.EndLeft();
            this._httpContext.Response.Write(tb.ToString());
            return new Form(this._httpContext.Response);
        }

        public Form BeginForm(FormMethod method, HtmlAttribute htmlAttributes)
        {
            // Without an action the form posts back to the current request's RawUrl.
            return BeginForm(_httpContext.Request.RawUrl, method, htmlAttributes);
        }

        public Form BeginForm()
        {
            return BeginForm(FormMethod.Post);
        }

        public Form BeginForm(HtmlAttribute htmlAttributes)
        {
            return BeginForm(FormMethod.Post, htmlAttributes);
        }

        public Form BeginForm(FormMethod method)
        {
            return BeginForm(method, null);
        }

        public void EndForm()
        {
            _httpContext.Response.Write(_endForm);
        }

        public string SelectList(string name, IEnumerable<SelectListItem> options, HtmlAttribute htmlAttributes)
        {
            var tb = new TagBuilder("select");
            tb.AppendAttribute("name", name);
            tb.DecisionAttribute("id", name, htmlAttributes);
            tb.AppendAttribute(htmlAttributes);
            tb.EndLeft();

            // Several options can end up selected when several values were posted under name.
            string[] valuearr = _state.GetValues(name);

            foreach (SelectListItem option in options)
            {
                var optionTB = new TagBuilder("option");
                optionTB.AppendAttribute("value", option.Value);
                optionTB.AppendAttribute(option.HtmlAttribute);
                if (valuearr != null && valuearr.Contains(option.Value))
                {
                    optionTB.AppendAttribute("selected", "selected");
                }
                // Option text is HTML-encoded, and a newline separates options in the markup.
                tb.AppendInnerHTML(optionTB.EndTag(HttpUtility.HtmlEncode(option.Text)));
                tb.AppendInnerHTML(Environment.NewLine);
            }

            return tb.EndTag();
        }
    }
}
