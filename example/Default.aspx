<%@ Page Language="C#" Inherits="Framework.Utility.HtmlHelp.Page" %>
<%@ Import Namespace="Framework.Utility.HtmlHelp" %>
<%@ Import Namespace="Framework.Utility.EnumHelper" %>
<script runat="server">
    public enum Color
    {
        [EnumDescription("Red")]
        Red = 1,
        [EnumDescription("Green")]
        Green = 2,
        [EnumDescription("Blue")]
        Blue = 3
    }

    protected override void OnLoad(EventArgs e)
    {
        if (Request.HttpMethod == "POST")
        {
            AssertModelStateTextLeng("name", ModelState["name"], "Name", 3, 20);
        }
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Framework.Utility example</title></head>
<body>
<% using (Html.BeginForm()) { %>
    <p><%= Html.LabelFor("name", "Name") %> <%= Html.TextBox("name") %> <%= ValidationMessage("name") %></p>
    <p><%= Html.LabelFor("color", "Color") %> <%= Html.SelectList<Color>("color") %></p>
    <p><img src="Captcha.ashx" alt="captcha" /></p>
    <p><input type="submit" value="Send" /></p>
<% } %>
</body>
</html>
