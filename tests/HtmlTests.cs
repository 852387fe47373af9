/*
 * Tests the HTML helpers: encoding in TagBuilder, controls that show a posted value over their
 * default, lists that mark the posted values, form tags and the order in which ModelState looks
 * values up. Most tests build an HttpContext in process through helper. The posted-value test runs
 * a real request through AspNetHost.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using Framework.Utility.HtmlHelp;
using Xunit;

namespace Framework.Utility.Tests
{
    public class HtmlTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test's form output starts from an
        /// empty response.
        /// </summary>
        private readonly StringWriter _response = new StringWriter();

        private HtmlHelper helper(string form)
        {
            // The request URL gives BeginForm its default action, /edit.aspx?id=1; the form string
            // is parsed into the posted values that ModelState reads before the query.
            var context = new HttpContext(new HttpRequest("", "http://localhost/edit.aspx?id=1", "id=1"), new HttpResponse(_response));
            return new HtmlHelper(new ModelState(HttpUtility.ParseQueryString(form), context.Request.QueryString), context);
        }

        [Fact]
        public void TagBuilderEncodesAttributesAndText()
        {
            var tb = new TagBuilder("a");
            tb.AppendAttribute("title", "\"T&J\"");
            tb.AppendAttribute(false, "rel", "skipped");
            // The given attributes hold HREF in another case, so the /default href is not written.
            // The next call writes href once and leaves out the empty class.
            tb.DecisionAttribute("href", "/default", new HtmlAttribute { { "HREF", "/given" } });
            tb.AppendAttribute(new HtmlAttribute { { "href", "/given" }, { "class", "" } });
            // EndLeft closes the opening tag; text added after it is HTML encoded, while the
            // markup passed to EndTag goes in unchanged.
            tb.EndLeft();
            tb.AppendInnerText("<b>");
            Assert.Equal("<a title=\"&quot;T&amp;J&quot;\" href=\"/given\">&lt;b&gt;<i>x</i></a>", tb.EndTag("<i>x</i>"));

            var br = new TagBuilder("br");
            br.AppendAttribute("class", "c");
            Assert.Equal("<br class=\"c\" />", br.SelfEndTag());
        }

        [Fact]
        public void FormControlsShowThePostedValueOnce()
        {
            // T%26J decodes to T&J and is encoded again in value. agree was posted as yes, its own
            // value, so it is checked; color was posted as red, not blue, so the radio is not.
            Reply reply = AspNetHost.Post("", "name=T%26J&agree=yes&color=red", p =>
                p.Html.TextBox("name", "default") + p.Html.CheckBox("agree", "yes") + p.Html.RadioButton("color", "blue"));
            Assert.Equal("<input name=\"name\" type=\"text\" id=\"name\" value=\"T&amp;J\" />"
                + "<input name=\"agree\" type=\"checkbox\" id=\"agree\" value=\"yes\" checked=\"checked\" />"
                + "<input name=\"color\" type=\"radio\" id=\"color\" value=\"blue\" />", reply.Returned);
        }

        [Fact]
        public void FormControlsFallBackToTheirDefaults()
        {
            var html = helper("");
            // An empty id falls back to the name, while Hidden's third argument becomes the id.
            Assert.Equal("<input name=\"pwd\" id=\"pwd\" type=\"password\" value=\"a&quot;b\" />", html.Password("pwd", "a\"b", ""));
            Assert.Equal("<input name=\"h\" type=\"hidden\" id=\"hid\" value=\"1\" />", html.Hidden("h", "1", "hid"));
            Assert.Equal("<textarea name=\"memo\" id=\"memo\">&lt;p&gt;</textarea>", html.TextArea("memo", "<p>"));
            Assert.Equal("<label for=\"pwd\" class=\"c\">Password</label>", html.LabelFor("pwd", "Password", new HtmlAttribute { { "class", "c" } }));
            Assert.Equal("<span><input name=\"ok\" type=\"radio\" id=\"ok1\" value=\"1\" /><label for=\"ok1\">Yes</label></span>",
                html.RadioButtonLabel("ok", "1", "Yes", new HtmlAttribute { { "id", "ok1" } }));
            Assert.Equal("<span><input name=\"ok\" type=\"checkbox\" id=\"ok\" value=\"\" /><label for=\"ok\">Ok</label></span>",
                html.CheckBoxLabel("ok", "Ok"));
        }

        [Fact]
        public void ListsMarkThePostedValues()
        {
            // c is posted twice, so both b and c count as posted values.
            var html = helper("c=b&c=c");
            var items = new SelectListItem().ConvertFrom(new[] { "a", "b", "c" }, s => new SelectListItem(s.ToUpper(), s));
            Assert.Equal("<select name=\"c\" id=\"c\"><option value=\"a\">A</option><option value=\"b\" selected=\"selected\">B</option>"
                + "<option value=\"c\" selected=\"selected\">C</option></select>", html.SelectList("c", items).Replace(Environment.NewLine, ""));
            string boxes = html.CheckBoxList("c", items);
            // List ids are the name, a dot and the item's index, so b at index 1 gets c.1.
            Assert.Contains("<input name=\"c\" type=\"checkbox\" id=\"c.1\" value=\"b\" checked=\"checked\" /><label for=\"c.1\">B</label>", boxes);
            Assert.Contains("<input name=\"c\" type=\"checkbox\" id=\"c.0\" value=\"a\" />", boxes);
            Assert.Contains("<input name=\"c\" type=\"radio\" id=\"c.2\" value=\"c\" checked=\"checked\" />", html.RadioList("c", items));
        }

        [Fact]
        public void EnumListsPutTheDescribedFieldsBetweenTheAddedItems()
        {
            var html = helper("right=2");
            // The first items come before the described enum fields and the last items after them;
            // Hidden is missing because it has no description.
            string select = html.SelectList<Right>("right", null, new[] { new SelectListItem("All", "") }, new[] { new SelectListItem("None", "-1") });
            Assert.Matches("^<select name=\"right\" id=\"right\"><option value=\"\">All</option>\\s*<option value=\"1\">读</option>\\s*"
                + "<option value=\"2\" selected=\"selected\">写</option>\\s*<option value=\"8\">删除</option>\\s*<option value=\"-1\">None</option>\\s*</select>$", select);
            // The leading All item takes index 0, so Write, the third item, gets right.2; in
            // RadioList, with no items added, Write is second and gets right.1.
            Assert.Contains("id=\"right.2\" value=\"2\" checked=\"checked\" /><label for=\"right.2\">写</label>", html.CheckBoxList<Right>("right", new SelectListItem("All", "")));
            Assert.Contains("id=\"right.1\" value=\"2\" checked=\"checked\"", html.RadioList<Right>("right"));
        }

        [Fact]
        public void FormsAreClosedOnce()
        {
            var html = helper("");
            // EndForm writes the closing tag inside the using block, and Dispose adds no second
            // one, as the single </form> in the result shows.
            using (Form form = html.BeginForm())
            {
                form.EndForm();
            }
            html.BeginForm("/save.aspx", FormMethod.Get, new HtmlAttribute { { "class", "f" } });
            html.EndForm();
            Assert.Equal("<form action=\"/edit.aspx?id=1\" method=\"post\"></form><form action=\"/save.aspx\" method=\"get\" class=\"f\"></form>", _response.ToString());
        }

        [Fact]
        public void ModelStateLooksInItsOwnStoreThenTheFormThenTheQuery()
        {
            // b is in both collections and the form value wins; c is only in the query.
            var state = new ModelState(new NameValueCollection { { "a", "form" }, { "b", "form" } }, new NameValueCollection { { "b", "query" }, { "c", "query" } });
            state.Set("a", "own");
            Assert.Equal("own", state["a"]);
            Assert.Equal("form", state.GetValue("b"));
            Assert.Equal("query", state["c"]);
            Assert.False(state.HasKey("d"));

            // GetValues splits at commas only when every part is an integer, so 1,x stays one
            // value.
            state["ids"] = "1,2";
            state["text"] = "1,x";
            Assert.Equal(new[] { "1", "2" }, state.GetValues("ids"));
            Assert.Equal(new[] { "1,x" }, state.GetValues("text"));
            state["ids"] = "5";
            Assert.Equal(new[] { "5" }, state.GetValues("ids"));

            // Add appends a value under the key in ModelState's own store, and Set replaces all of
            // that key's values.
            state.Add("a", "more");
            Assert.Equal(new[] { "own", "more" }, state.GetValues("a"));
            state.Set("a", "one");
            Assert.Equal(new[] { "one" }, state.GetValues("a"));
        }

        public class Model
        {
            public string Name = "Ann";
            public int[] Picked;
            public int[] Ids { get { return new[] { 3, 4 }; } }
        }

        [Fact]
        public void SetModelStoresPublicMembersUnderThePrefix()
        {
            var state = new ModelState(new NameValueCollection(), new NameValueCollection());
            // Fields and properties are stored as the prefix, an underscore and the member name,
            // or under the bare name without a prefix. Arrays become several values, and a null
            // array stores nothing, so GetValues returns null.
            state.SetModel("m", new Model());
            state.SetModel(new Model());
            Assert.Equal("Ann", state["m_Name"]);
            Assert.Equal(new[] { "3", "4" }, state.GetValues("m_Ids"));
            Assert.Equal("Ann", state["Name"]);
            Assert.Null(state.GetValues("m_Picked"));
        }
    }
}
