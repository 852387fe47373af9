/*
 * Runs real GET and POST requests for /job.aspx through the ASP.NET runtime, hosted in a separate
 * application domain, and hands each test the status, headers, body and the string its job
 * returned. Get and Post reach Run through a proxy that is built once. Run puts the job in
 * JobPage's static field, gives HttpRuntime a Request and waits for that request to end. The
 * runtime finds JobPage through the web.config written at startup. The captured reply comes back
 * to the test domain as a serialized Reply.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Framework.Utility.Tests
{
    /// <summary>
    /// The page that Mono's ASP.NET runtime serves at /job.aspx; its load runs the job handed in by
    /// the test and keeps what the job returns.
    /// </summary>
    public class JobPage : Framework.Utility.HtmlHelp.Page
    {
        /// <summary>
        /// This is static so the job that Run sets in the ASP.NET domain reaches the page instance
        /// the runtime creates; because tests share it, they must run one at a time.
        /// </summary>
        internal static Func<JobPage, string> Job;
        /// <summary>
        /// Run clears this before each request, so it stays null when the page never reaches its
        /// load, for example after a redirect.
        /// </summary>
        internal static string Returned;

        protected override void OnLoad(EventArgs e)
        {
            Returned = Job(this);
        }
    }

    /// <summary>
    /// What the runtime answered to one request.
    /// </summary>
    [Serializable]
    public class Reply
    {
        public int Status;
        /// <summary>
        /// Headers are added, not set, so a header name sent twice reads back with its values
        /// joined by commas.
        /// </summary>
        public NameValueCollection Headers = new NameValueCollection();
        public byte[] Body;
        public string Returned;

        public string Text
        {
            get { return Encoding.UTF8.GetString(Body); }
        }
    }

    /// <summary>
    /// Runs requests for /job.aspx through HttpRuntime inside an ASP.NET application domain whose
    /// bin holds the test assemblies. Jobs must be lambdas that capture nothing, so that they can
    /// cross into that domain.
    /// </summary>
    public class AspNetHost : MarshalByRefObject
    {
        private static AspNetHost _host;

        public static Reply Get(string query, Func<JobPage, string> job, string cookie = null)
        {
            return Host.Run("GET", query, null, cookie, job);
        }

        public static Reply Post(string query, string form, Func<JobPage, string> job)
        {
            return Host.Run("POST", query, form, null, job);
        }

        private static AspNetHost Host
        {
            get
            {
                // The site folder gets its own copy of every dll beside the tests, so the new
                // domain can load JobPage and the library; web.config maps job.aspx to JobPage for
                // any verb.
                if (_host == null)
                {
                    string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site");
                    Directory.CreateDirectory(Path.Combine(dir, "bin"));
                    foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                    {
                        File.Copy(file, Path.Combine(dir, "bin", Path.GetFileName(file)), true);
                    }
                    File.WriteAllText(Path.Combine(dir, "web.config"), "<configuration><system.web><httpHandlers>"
                        + "<add verb=\"*\" path=\"job.aspx\" type=\"Framework.Utility.Tests.JobPage, Framework.Utility.Tests\" />"
                        + "</httpHandlers></system.web></configuration>");
                    // CreateApplicationHost starts a domain rooted at dir and returns a proxy to
                    // an AspNetHost made there, so Run executes inside that domain.
                    _host = (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", dir);
                }
                return _host;
            }
        }

        public Reply Run(string verb, string query, string form, string cookie, Func<JobPage, string> job)
        {
            JobPage.Job = job;
            JobPage.Returned = null;
            var request = new Request(verb, query, form, cookie);
            // ProcessRequest can finish asynchronously; EndOfRequest sets Done, and after 30
            // seconds the reply is built from whatever output has arrived.
            HttpRuntime.ProcessRequest(request);
            request.Done.WaitOne(TimeSpan.FromSeconds(30));
            request.Reply.Body = request.Output.ToArray();
            request.Reply.Returned = JobPage.Returned;
            return request.Reply;
        }

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so the proxy cached in _host stays
        /// usable for every later test.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private class Request : SimpleWorkerRequest
        {
            private readonly string _verb;
            private readonly byte[] _form;
            private readonly string _cookie;
            public readonly Reply Reply = new Reply();
            public readonly MemoryStream Output = new MemoryStream();
            public readonly ManualResetEvent Done = new ManualResetEvent(false);

            /// <summary>
            /// The base writer is TextWriter.Null because SendResponseFromMemory captures the
            /// output; a null form becomes an empty body, so a GET sends Content-Length 0.
            /// </summary>
            public Request(string verb, string query, string form, string cookie)
                : base("job.aspx", query, TextWriter.Null)
            {
                _verb = verb;
                _form = Encoding.UTF8.GetBytes(form ?? "");
                _cookie = cookie;
            }

            public override string GetHttpVerbName()
            {
                return _verb;
            }

            public override string GetKnownRequestHeader(int index)
            {
                if (index == HeaderCookie)
                {
                    return _cookie;
                }
                // Only POST declares a form content type, so the runtime parses the preloaded body
                // into the posted form values.
                if (index == HeaderContentType && _verb == "POST")
                {
                    return "application/x-www-form-urlencoded";
                }
                if (index == HeaderContentLength)
                {
                    return _form.Length.ToString();
                }
                return base.GetKnownRequestHeader(index);
            }

            public override byte[] GetPreloadedEntityBody()
            {
                return _form;
            }

            public override bool IsEntireEntityBodyIsPreloaded()
            {
                return true;
            }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                Reply.Status = statusCode;
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                Reply.Headers.Add(GetKnownResponseHeaderName(index), value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                Reply.Headers.Add(name, value);
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Output.Write(data, 0, length);
            }

            public override void EndOfRequest()
            {
                Done.Set();
            }
        }
    }
}
