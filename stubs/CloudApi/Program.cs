// Stand-in for the vendor's cloud HTTP APIs that the shop uploads to: the owner-app service that
// 006_JalvaRex posts to (path /api/manager/clientdo.ashx followed by the method name) and the
// cloud web API that 010_ObleTra posts to (/api/gettoken, /api/checkoutBills, /addzl.do and the
// other upload paths; the shop's address setting ends in "/", so paths may arrive as "//api/...":
// runs of "/" count as one). It is not a cloud:
// it listens on 127.0.0.1 only, keeps every request it receives in memory (path, headers, body),
// and answers in the JSON shape the callers parse, each method with the reply key its caller reads.
//
// A test reads and steers it through:
//   GET  /__stub/requests?path=PART   the requests whose path contains PART, oldest first
//   GET  /__stub/fail?path=PART&code=C  from now on, methods whose path contains PART answer code C
//   GET  /__stub/reset                forget the requests and the failure codes
//
// Usage: mono CloudApi.exe [host] [port]    (defaults 127.0.0.1 18731)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;

namespace CloudApi
{
    internal class Received
    {
        public string path;
        public Dictionary<string, string> headers;
        public string body;
    }

    internal static class Program
    {
        private const string BossPath = "/api/manager/clientdo.ashx";

        // Owner-app methods (the part after BossPath) and the reply key their callers read.
        private static readonly Dictionary<string, string> BossReplyKeys = new Dictionary<string, string>
        {
            { "Upload.action", "result" },
            { "/cashCollection", "XYxxgyWtmFuXssYggYoA" },
            { "uploadTable.do", "status" },
            { "/upload", "opState" },
            { "/hy/cancelMemberInfo", "success" },
            { "/memberRecharge.ashx", "HEAD" },
            { "memberUpload", "code" },
            { "shiftWork", "code" },
            { "/setBusinessTime", "Result" },
            { "/getSessionId", "Result" },
        };

        private static readonly List<Received> Requests = new List<Received>();
        private static readonly ConcurrentDictionary<string, string> FailCodes = new ConcurrentDictionary<string, string>();

        private static int Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            string port = args.Length > 1 ? args[1] : "18731";
            if (host != "127.0.0.1" && host != "localhost")
            {
                Console.Error.WriteLine("CloudApi listens on 127.0.0.1 only");
                return 1;
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://" + host + ":" + port + "/");
            listener.Start();
            Console.WriteLine("CloudApi listening on http://" + host + ":" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            string reply;
            try
            {
                reply = Answer(context.Request);
            }
            catch (Exception ex)
            {
                reply = JsonConvert.SerializeObject(new { error = ex.Message });
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string Answer(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            if (path.StartsWith("/__stub/"))
                return Control(path, request);

            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            Received received = new Received
            {
                path = Regex.Replace(Uri.UnescapeDataString(path), "/{2,}", "/"),
                headers = request.Headers.AllKeys.ToDictionary(k => k, k => request.Headers[k]),
                body = body
            };
            lock (Requests)
                Requests.Add(received);

            string failCode = FailCodes.Where(f => received.path.Contains(f.Key)).Select(f => f.Value).FirstOrDefault();

            if (received.path.StartsWith(BossPath))
                return BossAnswer(received.path.Substring(BossPath.Length), failCode);
            if (received.path == "/api/gettoken")
                return TokenAnswer(failCode);
            return WebAnswer(received.path, failCode);
        }

        // The owner app answers "1" for success (BossManager.isHttpResponseSuccess), under the key
        // the method's caller reads; a session request also carries the session data.
        private static string BossAnswer(string method, string failCode)
        {
            string code = failCode ?? "1";
            string key = BossReplyKeys.Where(k => method == k.Key).Select(k => k.Value).FirstOrDefault() ?? "code";
            Dictionary<string, object> reply = new Dictionary<string, object> { { key, code } };
            if (method == "/getSessionId" && failCode == null)
            {
                reply["ResultData"] = JsonConvert.SerializeObject(new Dictionary<string, object>
                {
                    { "SessionID", "S" + DateTime.Now.Ticks }, { "BusinessID", "B1" }, { "Status", "1" }
                });
            }
            return JsonConvert.SerializeObject(reply);
        }

        // The shop's cloud web API: "code" "0" is success (WebSystemManager.parseResponseData), any
        // other code a failure with its message under "msg". The member profile upload also reads
        // RESULT_STATUS ("1" success) and, on success, RESULT_DATA holding the record's new version
        // as JSON; on failure RESULT_MSG holds the reason.
        private static string WebAnswer(string path, string failCode)
        {
            string code = failCode ?? "0";
            Dictionary<string, object> reply = new Dictionary<string, object> { { "v_status", code }, { "code", code } };
            if (failCode != null)
                reply["msg"] = "refused by the stand-in cloud";
            if (path.EndsWith("/addzl.do"))
            {
                reply["RESULT_STATUS"] = failCode == null ? "1" : failCode;
                if (failCode == null)
                    reply["RESULT_DATA"] = JsonConvert.SerializeObject(new Dictionary<string, object> { { "version", "1" } });
                else
                    reply["RESULT_MSG"] = "refused by the stand-in cloud";
            }
            return JsonConvert.SerializeObject(reply);
        }

        // A token answer: v_status "-1" is the success mark HttpRequestManager.getToken checks, and
        // data holds the token fields as a JSON string.
        private static string TokenAnswer(string failCode)
        {
            if (failCode != null)
                return JsonConvert.SerializeObject(new Dictionary<string, object> { { "v_status", failCode } });
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            string data = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "v_token", "T" + now }, { "v_channel_time", (now + 3600000).ToString() }, { "v_heartbeatInterval", "10" }
            });
            return JsonConvert.SerializeObject(new Dictionary<string, object> { { "v_status", "-1" }, { "data", data } });
        }

        private static string Control(string path, HttpListenerRequest request)
        {
            string part = request.QueryString["path"] ?? "";
            if (path == "/__stub/requests")
            {
                lock (Requests)
                    return JsonConvert.SerializeObject(Requests.Where(r => r.path.Contains(part)).ToList());
            }
            if (path == "/__stub/fail")
            {
                FailCodes[part] = request.QueryString["code"] ?? "0";
                return "{}";
            }
            if (path == "/__stub/reset")
            {
                lock (Requests)
                    Requests.Clear();
                FailCodes.Clear();
                return "{}";
            }
            return "{}";
        }
    }
}
