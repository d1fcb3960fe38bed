// Stands in for the product's local data/licence service host: the WCF "DataService" endpoint
// (BasicHttpBinding, MTOM, http://host:port/DataService) that QuaviNex's DataServerHelper.Connect
// reaches through ChannelFactory<ILocalService>. That server is not here; DataService.cs holds the
// operations.
//
// Mono's WCF cannot host this endpoint: its MTOM client writes the MIME headers (boundary, start)
// into the request body and sends only "multipart/related; type=application/xop+xml" as the HTTP
// Content-Type, and a Mono ServiceHost with the same binding fails on that header with
// "FormatException: MIME content type header is invalid" (System.Xml.ContentTypeHeader.ParseValue,
// from MtomMessageEncoder.ReadMessage in HttpReplyChannel.CreatePostMessage). So the contract is
// served by an HttpListener that reads the SOAP 1.1 request (MTOM or plain text), finds the
// operation by its SOAPAction in the ILocalService contract, reads the parameters with the
// DataContractSerializer, calls DataService and answers an MTOM (or text) SOAP reply the unchanged
// client reads.
//
// Run: mono LocalService.exe <port> <folder> [clientVersion]
//   port: the edition's data-server port (8061..8067; 8064 front desk); folder: where the update
//   package "<clientVersion>.zip" is served from; clientVersion: what GetSvrClientVersion answers
//   (empty when left out, so the program starts without updating).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Xml;
using QuaviNex.ZenrarenMemLocalServiceProxy;

namespace LocalService
{
    public class LocalServiceStandIn
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNs = "http://tempuri.org/";

        private readonly HttpListener m_listener = new HttpListener();
        private readonly DataService m_service;
        private readonly Dictionary<string, MethodInfo> m_operations = new Dictionary<string, MethodInfo>();

        public LocalServiceStandIn(int port, string folder, string clientVersion)
        {
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/DataService/");
            // The real host matches the path in any case; the updater lowercases its -url argument.
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/dataservice/");
            m_service = new DataService(folder, clientVersion);
            foreach (MethodInfo method in typeof(ILocalService).GetMethods())
            {
                OperationContractAttribute contract = method.GetCustomAttribute<OperationContractAttribute>();
                if (contract != null && !contract.AsyncPattern)
                {
                    m_operations[contract.Action] = method;
                }
            }
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8064;
            string folder = Path.GetFullPath(args.Length > 1 ? args[1] : ".");
            string clientVersion = args.Length > 2 ? args[2] : "";
            Directory.CreateDirectory(folder);
            LocalServiceStandIn service = new LocalServiceStandIn(port, folder, clientVersion);
            service.Start();
            Console.WriteLine("local service stand-in on http://127.0.0.1:" + port + "/DataService, files from " + folder);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public void Start()
        {
            m_listener.Start();
            m_listener.BeginGetContext(OnRequest, null);
        }

        public void Stop()
        {
            m_listener.Close();
        }

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = m_listener.EndGetContext(ar);
                m_listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return;
            }
            string contentType = ctx.Request.ContentType ?? "";
            bool mtom = contentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase);
            string body;
            bool fault = false;
            try
            {
                string action = (ctx.Request.Headers["SOAPAction"] ?? "").Trim('"');
                MethodInfo operation;
                if (!m_operations.TryGetValue(action, out operation))
                {
                    throw new InvalidOperationException("No operation answers the action '" + action + "'.");
                }
                byte[] request;
                using (MemoryStream ms = new MemoryStream())
                {
                    ctx.Request.InputStream.CopyTo(ms);
                    request = ms.ToArray();
                }
                body = Invoke(operation, OpenRequest(request, contentType, mtom));
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                fault = true;
                body = "<s:Fault><faultcode>s:Client</faultcode><faultstring xml:lang=\"en-US\">" + System.Security.SecurityElement.Escape(ex.Message) + "</faultstring></s:Fault>";
            }
            try
            {
                string envelope = "<s:Envelope xmlns:s=\"" + SoapNs + "\"><s:Body>" + body + "</s:Body></s:Envelope>";
                Reply(ctx.Response, envelope, mtom, fault ? 500 : 200);
            }
            catch (Exception)
            {
                ctx.Response.Abort();
            }
        }

        /// <summary>
        /// A reader on the request's SOAP envelope. An MTOM request whose HTTP Content-Type names
        /// no boundary (as Mono's client sends it) carries its MIME headers in the body.
        /// </summary>
        private static XmlDictionaryReader OpenRequest(byte[] request, string contentType, bool mtom)
        {
            XmlDictionaryReaderQuotas quotas = XmlDictionaryReaderQuotas.Max;
            if (!mtom)
            {
                return XmlDictionaryReader.CreateTextReader(request, quotas);
            }
            string mimeType = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) >= 0 ? contentType : null;
            return XmlDictionaryReader.CreateMtomReader(new MemoryStream(request), new Encoding[] { Encoding.UTF8 }, mimeType, quotas);
        }

        /// <summary>
        /// Reads the operation's parameters from the body, calls the operation on DataService and
        /// writes the response element: the result, then the ref and out parameters.
        /// </summary>
        private string Invoke(MethodInfo operation, XmlDictionaryReader reader)
        {
            reader.MoveToContent();
            reader.ReadStartElement("Envelope", SoapNs);
            reader.MoveToContent();
            if (reader.IsStartElement("Header", SoapNs))
            {
                reader.Skip();
                reader.MoveToContent();
            }
            reader.ReadStartElement("Body", SoapNs);
            reader.MoveToContent();

            ParameterInfo[] parameters = operation.GetParameters();
            object[] args = new object[parameters.Length];
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement(operation.Name, ServiceNs);
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType.IsByRef ? parameters[i].ParameterType.GetElementType() : parameters[i].ParameterType;
                args[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
                if (!empty && !parameters[i].IsOut && reader.MoveToContent() == XmlNodeType.Element && reader.IsStartElement(parameters[i].Name, ServiceNs))
                {
                    args[i] = new DataContractSerializer(type, parameters[i].Name, ServiceNs).ReadObject(reader, true);
                }
            }

            MethodInfo target = typeof(DataService).GetMethod(operation.Name, parameters.Select(p => p.ParameterType).ToArray());
            if (target == null)
            {
                throw new InvalidOperationException("The operation " + operation.Name + " is not served here.");
            }
            object result = target.Invoke(m_service, args);

            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
            {
                writer.WriteStartElement(operation.Name + "Response", ServiceNs);
                if (operation.ReturnType != typeof(void))
                {
                    new DataContractSerializer(operation.ReturnType, operation.Name + "Result", ServiceNs).WriteObject(writer, result);
                }
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (parameters[i].ParameterType.IsByRef)
                    {
                        new DataContractSerializer(parameters[i].ParameterType.GetElementType(), parameters[i].Name, ServiceNs).WriteObject(writer, args[i]);
                    }
                }
                writer.WriteEndElement();
            }
            return sb.ToString();
        }

        private static void Reply(HttpListenerResponse response, string envelope, bool mtom, int status)
        {
            string body;
            if (mtom)
            {
                string boundary = "uuid:" + Guid.NewGuid().ToString();
                response.ContentType = "multipart/related; type=\"application/xop+xml\"; start=\"<http://tempuri.org/0>\"; boundary=\"" + boundary + "\"; start-info=\"text/xml\"";
                body = "--" + boundary + "\r\nContent-ID: <http://tempuri.org/0>\r\nContent-Transfer-Encoding: 8bit\r\n"
                    + "Content-Type: application/xop+xml;charset=utf-8;type=\"text/xml\"\r\n\r\n" + envelope + "\r\n--" + boundary + "--\r\n";
            }
            else
            {
                response.ContentType = "text/xml; charset=utf-8";
                body = envelope;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
