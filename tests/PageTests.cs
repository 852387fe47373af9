/*
 * Runs the page helpers in a real request through AspNetHost and checks what they return, write or
 * send: validation errors per field, script messages, the return address carried from the query to
 * a cookie, and redirects. Each job builds its answer from the page. The test compares it with
 * Returned, the body text or the headers.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Framework.Utility.Tests
{
    public class PageTests
    {
        [Fact]
        public void ValidationKeepsAnErrorPerField()
        {
            // name has two characters against 3..10 and fails. memo has eleven against 0..10 and
            // fails with the message used when the minimum is 0. city has exactly three against
            // 3..3 and passes, so its ValidationMessage is empty.
            Reply reply = AspNetHost.Get("", p =>
                p.HasError() + "|" + p.AssertModelStateTextLeng("name", "ab", "Name", 3, 10) + "|" + p.HasError("name") + "|" + p.ValidationMessage("name")
                + "|" + p.AssertModelStateTextLeng("memo", "12345678901", "Memo", 0, 10) + "|" + p.ValidationMessage("memo")
                + "|" + p.AssertModelStateTextLeng("city", "abc", "City", 3, 3) + "|" + p.ValidationMessage("city"));
            Assert.Equal("False|False|True|<span class=\"error01\">Name的长度不能小于3个字符,并且不能超过10个字符</span>"
                + "|False|<span class=\"error01\">Memo的长度不能超过10个字符</span>|True|", reply.Returned);
        }

        [Fact]
        public void ClearErrorRemovesOneFieldOrAll()
        {
            Reply reply = AspNetHost.Get("", p =>
            {
                p.AppendError("a", "x");
                // A second error for the same field replaces the first, since errors keep one
                // message per key.
                p.AppendError("a", "again");
                p.AppendError("b", "y");
                p.ClearError("a");
                string one = p.HasError("a") + "|" + p.ValidationMessage("b");
                p.ClearError();
                return one + "|" + p.HasError();
            });
            Assert.Equal("False|<span class=\"error01\">y</span>|False", reply.Returned);
        }

        [Fact]
        public void MessagesAreWrittenAsScripts()
        {
            // The job returns null; each message is written into the body as its own script block,
            // in call order.
            Reply reply = AspNetHost.Get("a=1", p =>
            {
                p.Alert("Saved \"x\"\n", "/list.aspx");
                p.Alert("{0} left", 3);
                p.Alert("Hi");
                p.AlertAndBack("No");
                p.AlertAndBack("No {0}", "Bob");
                p.RegScripts("go();");
                // Reload with a message redirects through script to the full current address, with
                // scheme, host and query.
                p.Reload("Again");
                return null;
            });
            Assert.Equal("<script type=\"text/javascript\">alert(\"Saved \\\"x\\\"\\n\");window.location.href=\"/list.aspx\";</script>"
                + "<script type=\"text/javascript\">alert(\"3 left\");</script>"
                + "<script type=\"text/javascript\">alert(\"Hi\");</script>"
                + "<script type=\"text/javascript\">alert(\"No\");history.back();</script>"
                + "<script type=\"text/javascript\">alert(\"No Bob\");history.back();</script>"
                + "<script type=\"text/javascript\">go();</script>"
                + "<script type=\"text/javascript\">alert(\"Again\");window.location.href=\"http://127.0.0.1/job.aspx?a=1\";</script>", reply.Text);
        }

        [Fact]
        public void ReturnAddressTravelsFromTheQueryToTheCookie()
        {
            // ResetReturnUrl returns the decoded returnUrl and writes it to the Referrer cookie.
            // The regex cuts that pair out of Set-Cookie, which can hold several cookies joined by
            // commas.
            Reply first = AspNetHost.Get("returnUrl=%2forders.aspx%3fid%3d1%26p%3d2", p => p.ResetReturnUrl());
            Assert.Equal("/orders.aspx?id=1&p=2", first.Returned);
            string cookie = Regex.Match(first.Headers["Set-Cookie"], "Referrer=[^;]*").Value;

            Assert.Equal("/orders.aspx?id=1&p=2", AspNetHost.Get("", p => p.GetReturnUrl(), cookie).Returned);
            // A refurl in the query is taken over the cookie.
            Assert.Equal("/b.aspx", AspNetHost.Get("refurl=%2fb.aspx", p => p.GetReturnUrl(), cookie).Returned);
            // With neither a query nor a cookie, the result is empty.
            Assert.Equal("", AspNetHost.Get("", p => p.ResetReturnUrl()).Returned);
        }

        [Fact]
        public void ReturnAddressMustBeLocal()
        {
            // An absolute address on the request's own host is accepted. Another host, a
            // protocol-relative //, a javascript: address and a path that starts with a slash and
            // a backslash all give an empty string.
            Assert.Equal("http://127.0.0.1/a.aspx", AspNetHost.Get("returnUrl=http%3a%2f%2f127.0.0.1%2fa.aspx", p => p.GetReturnUrl()).Returned);
            Assert.Equal("", AspNetHost.Get("returnUrl=http%3a%2f%2fevil.example%2f", p => p.GetReturnUrl()).Returned);
            Assert.Equal("", AspNetHost.Get("returnUrl=%2f%2fevil.example%2f", p => p.GetReturnUrl()).Returned);
            Assert.Equal("", AspNetHost.Get("returnUrl=javascript%3aalert(1)", p => p.GetReturnUrl()).Returned);
            Assert.Equal("", AspNetHost.Get("refurl=%2f%5cevil.example", p => p.GetReturnUrl()).Returned);
        }

        [Fact]
        public void NavigationRedirects()
        {
            // Reload without a message answers 302 and ends the response, so the job never returns
            // and Returned stays null.
            Reply reload = AspNetHost.Get("a=1", p => { p.Reload(); return "not reached"; });
            Assert.Equal(302, reload.Status);
            Assert.Equal("http://127.0.0.1/job.aspx?a=1", reload.Headers["Location"]);
            Assert.Null(reload.Returned);

            Reply error = AspNetHost.Get("a=1", p => { p.ToErrorPage("Not found"); return null; });
            Assert.Equal(302, error.Status);
            // The message goes to the error page with spaces as +, and the current address goes
            // URL encoded as its returnUrl.
            Assert.Equal("/error.aspx?message=Not+found&returnUrl=http%3a%2f%2f127.0.0.1%2fjob.aspx%3fa%3d1", error.Headers["Location"]);

            Reply noStore = AspNetHost.Get("", p => { p.ClientNoStore(); return null; });
            Assert.Contains("no-cache", noStore.Headers["Cache-Control"]);
            Assert.Contains("no-store", noStore.Headers["Cache-Control"]);
        }
    }
}
