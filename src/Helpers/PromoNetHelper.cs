/*
 * Calls an XML-over-HTTP service whose base URL comes from the PromoNetDomain app setting. Each
 * public call serializes its argument to XML, builds a POST request that carries an authentication
 * header, writes the body, waits for the response and deserializes it into the expected type. A
 * failed HTTP status surfaces as a WebException from GetResponse, which is not caught here.
 * PromoNetSecurityToken supplies the header value, and GetProvince maps province codes to the
 * service's numbers.
 */
namespace LANRENEX.Helpers
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using PromoNet;

    public class PromoNetHelper
    {
        enum ServiceProvince { AB, BC, MB, NB, NF, NS, NT, NU, ON, PE, QC, SK, YT }

        protected string Serialize<TType>(TType instance) where TType : class
        {
            using (StringWriter xmlWriter = new StringWriter())
            {
                XmlSerializer xmlSer = new XmlSerializer(instance.GetType());
                xmlSer.Serialize(xmlWriter, instance);

                XmlDocument xmlDoc = new XmlDocument();
                // Reloading the XML and returning only the root element's OuterXml drops the XML
                // declaration, which StringWriter would mark as utf-16 while the body is sent as
                // UTF-8.
                xmlDoc.LoadXml(xmlWriter.GetStringBuilder().ToString());

                return xmlDoc.DocumentElement.OuterXml;
            }
        }

        protected TType Deserialize<TType>(WebResponse response) where TType : class
        {
            XmlSerializer xmlSer = new XmlSerializer(typeof(TType));

            using (response)
            using (var stream = response.GetResponseStream())
            {
                // Both the response and its stream are disposed here, so callers must not use the
                // response afterwards.
                return xmlSer.Deserialize(stream) as TType;
            }
        }

        protected WebRequest CreatePostRequest<TType>(string uri, TType objectToSerialize) where TType : class
        {
            string xmlStr = Serialize<TType>(objectToSerialize);
            UTF8Encoding encoding = new UTF8Encoding();

            byte[] bytes = encoding.GetBytes(xmlStr);

            WebRequest request = CreateRequest(uri);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            // The length is the UTF-8 byte count, which is larger than the character count when
            // the XML holds non-ASCII text.
            request.ContentLength = bytes.Length;

            var postStream = request.GetRequestStream();
            postStream.Write(bytes, 0, bytes.Length);

            // The body must be written and the stream closed before GetResponse sends the request.
            postStream.Close();

            return request;
        }

        protected WebRequest CreateRequest(string path)
        {
            WebRequest request = HttpWebRequest.Create(path);
            PromoNetSecurityToken pnAuthToken = new PromoNetSecurityToken("PROMONET_USER", "PROMONET_PASSWORD");
            // The header value is the Base64 form of a 20-byte SHA-1 hash, 28 characters long, and
            // it is recomputed on each request.
            request.Headers.Add(PromoNetSecurityToken.Header, Convert.ToBase64String(pnAuthToken.Token));

            return request;
        }

        public Poll CreatePollEntry(Int32 pollId, PollVote entry)
        {
            var requestUri = ConfigurationManager.AppSettings["PromoNetDomain"] + "/PollService.svc/poll/" + pollId;
            var request = this.CreatePostRequest<PollVote>(requestUri, entry);
            WebResponse response = request.GetResponse();
            return this.Deserialize<PromoNet.Poll>(response);
        }

        public ContestEntry CreateContestEntry(ContestEntry entry)
        {
            var request = this.CreatePostRequest<ContestEntry>(ConfigurationManager.AppSettings["PromoNetDomain"]+"/ContestService.svc/entries/create", entry);
            return this.Deserialize<PromoNet.ContestEntry>(request.GetResponse());
        }

        public PromoNet.ContestEntry CreateBonusEntry(String entry)
        {
            // The same string is appended to the URL without escaping and is also sent as the XML
            // body.
            var request = this.CreatePostRequest<String>(ConfigurationManager.AppSettings["PromoNetDomain"] + "/ContestService.svc/entries/create-bonus/" + entry, entry);
            return this.Deserialize<PromoNet.ContestEntry>(request.GetResponse());
        }

        public PromoNet.EmailItem CreateEmail(EmailItem entry)
        {
            var request = this.CreatePostRequest<PromoNet.EmailItem>(ConfigurationManager.AppSettings["PromoNetDomain"] + "/ContestService.svc/email/create", entry);
            return this.Deserialize<PromoNet.EmailItem>(request.GetResponse());
        }

        /// <summary>
        /// Returns the code's position in ServiceProvince, so "AB" gives 0, "ON" gives 8 and "QC"
        /// gives 10. Matching is case-sensitive, and an unknown code throws ArgumentException.
        /// </summary>
        public static int GetProvince(string province) {
            return (int)Enum.Parse(typeof(ServiceProvince), province); 
        }
    }

    public sealed class PromoNetSecurityToken
    {
        public static readonly string Header = "pnauthentication";

        public byte[] Token { get; private set; }

        public PromoNetSecurityToken(String userName, String password)
        {
            var sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
            var uEncode = new UTF8Encoding();

            // Hashes "user:password" as UTF-8, so the same pair always gives the same token.
            byte[] bytes = uEncode.GetBytes(string.Format("{0}:{1}", userName, password));
            this.Token = sha1.ComputeHash(bytes);
        }
    }
}
