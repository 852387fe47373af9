/*
 * Extends the Web Forms page with helpers for messages, redirects, return-URL handling,
 * accumulated validation errors and form-state rendering. Error storage, the request's ModelState
 * and the HtmlHelper are each created on first access and reused for the life of the page
 * instance, and Html shares the same ModelState. Return URLs come from the query string or a
 * cookie and pass through IsLocalUrl before use. Validation methods record messages by field name
 * in ErrorTips, which ValidationMessage later renders as markup.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using Framework.Utility.HtmlHelp;

namespace Framework.Utility.HtmlHelp
{
    public class Page : System.Web.UI.Page
    {
        /// <summary>
        /// 当前路径
        /// </summary>
        private string _url;
        /// <summary>
        /// 错误验证列表
        /// </summary>
        private ErrorAccumulative _errorTips;
        /// <summary>
        /// Cookie name shared by SetReturnUrl and GetReturnUrl.
        /// </summary>
        private const string _returnUrlCookieName = "Referrer";

        /// <summary>
        /// Placeholders: field name, minimum length, maximum length.
        /// </summary>
        private const string _textLengthRangeErrorFormat = "{0}的长度不能小于{1}个字符,并且不能超过{2}个字符";
        private const string _textMaxLengthErrorFormat = "{0}的长度不能超过{1}个字符";

        /// <summary>
        /// The expiry one day in the past makes proxies and browsers treat the response as already
        /// stale, in addition to the no-cache and no-store headers.
        /// </summary>
        public void ClientNoStore()
        {
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.Cache.SetNoStore();
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
        }
        /// <summary>
        /// 弹出消息，并跳转URL
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="url"></param>
        public virtual void Alert(string msg, string url)
        {
            MessageBox.ShowAndRedirect(msg, url);
        }
        /// <summary>
        /// 弹出消息
        /// </summary>
        /// <param name="msg"></param>
        public virtual void Alert(string msg)
        {
            MessageBox.Show(msg);
        }

        public virtual void Alert(string msg, params object[] args)
        {
            MessageBox.Show(msg, args);
        }
        /// <summary>
        /// 弹出消息,并返回上一级
        /// </summary>
        /// <param name="msg"></param>
        public void AlertAndBack(string msg)
        {
            MessageBox.ShowAndBack(msg);
        }
        public void AlertAndBack(string msg, params object[] args)
        {
            MessageBox.ShowAndBack(msg, args);
        }
        public virtual void RegScripts(string script)
        {
            MessageBox.ShowScript(script);
        }

        /// <summary>
        /// 重新载入请求地址
        /// </summary>
        public void Reload()
        {
            // endResponse true stops page processing after the redirect, so code after Reload does
            // not run.
            Response.Redirect(Request.Url.ToString(), true);
        }
        /// <summary>
        /// 重定向到错误页面
        /// </summary>
        public virtual void ToErrorPage()
        {
            ToErrorPage("");
        }
        /// <summary>
        /// 重定向到错误页面
        /// </summary>
        public virtual void ToErrorPage(string msg)
        {
            // Both message and return URL are URL-encoded so they survive as single query
            // parameters of the error page.
            Response.Redirect(string.Format("/error.aspx?message={0}&returnUrl={1}", Server.UrlEncode(msg), Server.UrlEncode(Url)), true);
        }
        /// <summary>
        /// 提示信息并重新载入请求地址
        /// </summary>
        public void Reload(string msg)
        {
            MessageBox.ShowAndRedirect(msg, Request.Url.ToString());
        }

        protected string Url
        {
            get
            {
                // Computed once per page instance; later reads reuse the same string.
                if (_url == null)
                {
                    _url = MyRequest.GetDomain()+Request.RawUrl;
                }
                return _url;
            }
        }
        public ErrorAccumulative ErrorTips
        {
            get
            {
                if (_errorTips == null)
                {
                    _errorTips = new ErrorAccumulative();
                }
                return _errorTips;
            }
        }

        /// <summary>
        /// Going through ErrorTips creates an empty container if none exists yet.
        /// </summary>
        public void ClearError()
        {
            ErrorTips.Clear();
        }

        public void ClearError(string key)
        {
            ErrorTips.Remove(key);
        }

        public string ResetReturnUrl()
        {
            // Re-writing the validated value refreshes the cookie so the return target survives
            // further requests; an empty result writes nothing.
            string returnurl = GetReturnUrl();
            if (returnurl.Length > 0)
            {
                SetReturnUrl(returnurl);
            }
            return returnurl;
        }
        /// <summary>
        /// 设置返回的URL
        /// </summary>
        public void SetReturnUrl()
        {
            SetReturnUrl(Request.RawUrl);
        }
        public void SetReturnUrl(string url)
        {
            Utils.WriteCookie(_returnUrlCookieName, url);
        }
        /// <summary>
        /// 获取返回的URL
        /// </summary>
        /// <returns></returns>
        public string GetReturnUrl()
        {
            // Precedence is the returnUrl parameter, then refurl, then the cookie; a value failing
            // IsLocalUrl becomes an empty string.
            string url = Request.QueryString["returnUrl"] ?? Request.QueryString["refurl"] ?? Utils.GetCookie(_returnUrlCookieName);
            return IsLocalUrl(url) ? url : String.Empty;
        }

        private bool IsLocalUrl(string url)
        {
            // Empty input passes through untouched rather than being validated.
            if (String.IsNullOrEmpty(url)) return true;
            foreach (char c in url)
            {
                // Control characters and backslashes are rejected before parsing, since such URLs
                // may resolve differently than they read.
                if (Char.IsControl(c) || c == '\\') return false;
            }
            Uri target;
            // Relative URLs resolve against the current request, e.g. "/orders?id=3" becomes an
            // absolute URL on the same host and is accepted.
            if (!Uri.TryCreate(Request.Url, url, out target)) return false;
            // Only http and https on the current host, case-insensitive, are accepted; a
            // protocol-relative URL naming another host resolves to that host and is rejected,
            // while the port is not compared.
            return (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && String.Equals(target.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 添加提交错误信息,key为对应的name属性值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="message"></param>
        public void AppendError(string key, string message)
        {
            ErrorTips.Append(key, message);
        }
        /// <summary>
        /// 验证文字长度
        /// </summary>
        public bool AssertModelStateTextLeng(string key, string value, string name, int minLength, int maxLength)
        {
            if (!Utils.StrLengthInBetween(value, minLength, maxLength))
            {
                // With minLength 0 and maxLength 50, the max-only message is used, since a lower
                // bound below 1 adds nothing useful.
                if (minLength < 1)
                {
                    AppendError(key, String.Format(_textMaxLengthErrorFormat, name, maxLength));
                }
                else
                {
                    AppendError(key, String.Format(_textLengthRangeErrorFormat, name, minLength, maxLength));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 是否存在错误
        /// </summary>
        /// <returns></returns>
        public bool HasError()
        {
            // Reads the field directly so checking for errors never creates the container.
            if (_errorTips != null)
            {
                return _errorTips.Count > 0;
            }
            return false;
        }

        public bool HasError(string key)
        {
            if (_errorTips != null)
            {
                return _errorTips.ContainsKey(key);
            }
            return false;
        }

        public ModelState ModelState
        {
            get
            {
                if (_modelState == null)
                {
                    // Built from this request's form and query collections and reused by Html.
                    _modelState = new ModelState(Request.Form, Request.QueryString);
                }
                return _modelState;
            }
        }
        private ModelState _modelState;
        public HtmlHelper Html
        {
            get
            {
                if (_html == null)
                {
                    _html = new HtmlHelper(this.ModelState, HttpContext.Current);
                }
                return _html;
            }
        }
        private HtmlHelper _html;
        #region ErrorValidationMessage接口
        /// <summary>
        /// The message is inserted as-is into a span with class error01.
        /// </summary>
        private const string _errorValidationMessageFormat = "<span class=\"error01\">{0}</span>";
        /// <summary>
        /// 获取指定key的验证信息,如果不存在则返回空的字符串
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual string ValidationMessage(string key)
        {
            // The guard avoids creating the container just to find it empty; a missing key also
            // yields an empty string.
            if (_errorTips != null)
            {
                string error;
                if (ErrorTips.TryGetValue(key, out error))
                {
                    return GetErrorValidationMessage(key, error);
                }
            }
            return String.Empty;
        }
        /// <summary>
        /// Override point for custom markup; the default ignores key.
        /// </summary>
        protected virtual string GetErrorValidationMessage(string key, string message)
        {
            return String.Format(_errorValidationMessageFormat, message);
        } 
        #endregion
    }
}
