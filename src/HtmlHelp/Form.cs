/*
 * Writes the closing form tag to the HTTP response it was given, once: the first call to Dispose
 * or EndForm sets end and writes the tag, and later calls do nothing. HtmlHelper.BeginForm returns
 * one of these.
 */
using System.Web;


namespace Framework.Utility.HtmlHelp
{
    public class Form : System.IDisposable
    {
        private readonly HttpResponse _httpResponse;
        private bool end;

        public Form(HttpResponse httpResponse)
        {
            _httpResponse = httpResponse;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!end)
            {
                end = true;
                _httpResponse.Write("</form>");
            }
        }

        public void EndForm()
        {
            Dispose(true);
        }

        void System.IDisposable.Dispose()
        {
            Dispose();
        }
    }
}
