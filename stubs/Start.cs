// Start of the stand-ins: runs before the application starts. It answers the outside servers the
// site calls (reCAPTCHA, the video feed, PromoNet) in-process through WebRequest.RegisterPrefix,
// and runs the OWIN startup class that the site names with [assembly: OwinStartup].
[assembly: System.Web.PreApplicationStartMethod(typeof(Stubs.Start), "Run")]

namespace Stubs
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Text;
    using System.Web;
    using System.Web.Compilation;
    using System.Xml.Linq;
    using Microsoft.Owin;

    public static class Start
    {
        public const string CaptchaAddress = "https://www.google.com/recaptcha/api/siteverify";

        public const string FeedAddress = "http://feed.theplatform.com/";

        public static void Run()
        {
            Register();

            foreach (Assembly assembly in BuildManager.GetReferencedAssemblies())
            {
                foreach (OwinStartupAttribute startup in assembly.GetCustomAttributes(typeof(OwinStartupAttribute), false))
                {
                    dynamic instance = Activator.CreateInstance(startup.StartupType);
                    instance.Configuration(AppBuilder.Instance);
                }
            }
        }

        public static void Register()
        {
            WebRequest.RegisterPrefix(CaptchaAddress, new Creator(Captcha));
            WebRequest.RegisterPrefix(FeedAddress, new Creator(Feed));
            var promoNet = ConfigurationManager.AppSettings["PromoNetDomain"];
            if (!string.IsNullOrWhiteSpace(promoNet))
            {
                WebRequest.RegisterPrefix(promoNet, new Creator(PromoNet.PollServer.Answer));
            }
        }

        /// <summary>reCAPTCHA stand-in: a non-empty response token passes.</summary>
        public static byte[] Captcha(Uri uri, byte[] body)
        {
            var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
            // Any non-empty response passes and no secret is checked, whereas the real siteverify
            // service accepts only a token it issued for that secret.
            bool success = !string.IsNullOrWhiteSpace(form["response"]);
            return Encoding.UTF8.GetBytes(success ? "{\"success\": true}" : "{\"success\": false, \"error-codes\": [\"missing-input-response\"]}");
        }

        /// <summary>Video feed stand-in: the items of feed.xml, only those whose id matches when the query asks "q=id:N".</summary>
        public static byte[] Feed(Uri uri, byte[] body)
        {
            XDocument doc;
            using (var stream = typeof(Start).Assembly.GetManifestResourceStream("feed.xml"))
            {
                doc = XDocument.Load(stream);
            }
            var query = HttpUtility.ParseQueryString(uri.Query)["q"];
            if (query != null && query.StartsWith("id:"))
            {
                var id = query.Substring(3);
                foreach (var item in doc.Descendants().Where(x => x.Name.LocalName == "item").ToList())
                {
                    if (item.Elements().FirstOrDefault(x => x.Name.LocalName == "id")?.Value != id)
                    {
                        item.Remove();
                    }
                }
            }
            using (var output = new MemoryStream())
            {
                doc.Save(output);
                return output.ToArray();
            }
        }

        private class Creator : IWebRequestCreate
        {
            private readonly Func<Uri, byte[], byte[]> _answer;

            public Creator(Func<Uri, byte[], byte[]> answer)
            {
                _answer = answer;
            }

            public WebRequest Create(Uri uri) => new LoopbackRequest(uri, _answer);
        }

        /// <summary>A request answered by a function in this process instead of a server.</summary>
        private class LoopbackRequest : WebRequest
        {
            private readonly Uri _uri;
            private readonly Func<Uri, byte[], byte[]> _answer;
            private readonly MemoryStream _body = new MemoryStream();

            public LoopbackRequest(Uri uri, Func<Uri, byte[], byte[]> answer)
            {
                _uri = uri;
                _answer = answer;
            }

            public override Uri RequestUri => _uri;
            public override string Method { get; set; } = "GET";
            public override WebHeaderCollection Headers { get; set; } = new WebHeaderCollection();
            public override string ContentType { get; set; }
            public override long ContentLength { get; set; }
            public override ICredentials Credentials { get; set; }
            public override bool UseDefaultCredentials { get; set; }
            public override bool PreAuthenticate { get; set; }
            /// <summary>
            /// Timeout defaults to 0 here, where HttpWebRequest starts at 100000 ms; like the other
            /// settings it is stored and never applied.
            /// </summary>
            public override int Timeout { get; set; }
            public override IWebProxy Proxy { get; set; }

            public override Stream GetRequestStream() => _body;

            public override WebResponse GetResponse() => new LoopbackResponse(_uri, _answer(_uri, _body.ToArray()));
        }

        private class LoopbackResponse : WebResponse
        {
            private readonly Uri _uri;
            private readonly byte[] _data;

            public LoopbackResponse(Uri uri, byte[] data)
            {
                _uri = uri;
                _data = data;
            }

            public override Uri ResponseUri => _uri;
            /// <summary>
            /// Setting ContentLength is ignored; the length is always that of the answer.
            /// </summary>
            public override long ContentLength { get => _data.Length; set { } }
            public override string ContentType { get; set; } = "text/xml; charset=utf-8";
            public override WebHeaderCollection Headers { get; } = new WebHeaderCollection();

            public override Stream GetResponseStream() => new MemoryStream(_data);
        }
    }
}
