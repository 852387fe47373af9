<%@ WebHandler Language="C#" Class="Captcha" %>
using System.Web;
using Framework.Utility;

/// <summary>
/// Answers a captcha image; a real site keeps the returned code to check the next post.
/// </summary>
public class Captcha : IHttpHandler
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        ValidateImage.GetNormal();
    }
}
