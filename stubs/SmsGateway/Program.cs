// Stand-in for the SMS gateway that 007 SMSHttpAPI posts to (the fixed address
// http://api.jixintong.cn/HttpAPI.dll): form POSTs uid=&pwd=&mob=&msg= to send, uid=&pwd= to
// query the balance, and uid=&pwd= with ?interfaceName=GetUserInfo for the account details. It
// sends nothing anywhere: it listens on 127.0.0.1 only, keeps every message it is given, and
// answers in the "/"-separated gb2312 text the caller parses. The code names no setting for the
// host, so a run reaches this stand-in through the HTTP proxy setting (.NET defaultProxy /
// WebRequest.DefaultWebProxy set to this address): requests then arrive with the gateway's
// absolute address in the request line.
//
// A test reads it through:
//   GET /__stub/messages   the form bodies of the sends received, oldest first, one per line
//   GET /__stub/reset      forget them
//
// Usage: mono SmsGateway.exe [host] [port]    (defaults 127.0.0.1 18741)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmsGateway
{
    internal static class Program
    {
        private const string Balance = "99.9";
        private const string CountPrefix = "号码数，成功时个数为已发送号码数，失败时个数为不能发送的号码数:";

        private static readonly List<string> Messages = new List<string>();

        private static int Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 18741;
            if (host != "127.0.0.1" && host != "localhost")
            {
                Console.Error.WriteLine("SmsGateway listens on 127.0.0.1 only");
                return 1;
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SmsGateway listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Handle(client));
            }
        }

        private static void Handle(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    string head = ReadHead(stream);
                    string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    string[] requestLine = lines[0].Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 1; i < lines.Length; i++)
                    {
                        int colon = lines[i].IndexOf(':');
                        if (colon > 0)
                            headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                    }
                    string value;
                    if (headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                        Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    int length = headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0;
                    byte[] body = new byte[length];
                    for (int read = 0; read < length;)
                    {
                        int n = stream.Read(body, read, length - read);
                        if (n <= 0)
                            break;
                        read += n;
                    }
                    string target = requestLine.Length > 1 ? requestLine[1] : "/";
                    // A proxied request names the gateway's absolute address.
                    Uri absolute;
                    string pathAndQuery = Uri.TryCreate(target, UriKind.Absolute, out absolute) ? absolute.PathAndQuery : target;
                    Reply(stream, Answer(pathAndQuery, Encoding.UTF8.GetString(body)));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
            }
        }

        private static string Answer(string pathAndQuery, string body)
        {
            if (pathAndQuery.StartsWith("/__stub/messages"))
            {
                lock (Messages)
                    return string.Join("\n", Messages);
            }
            if (pathAndQuery.StartsWith("/__stub/reset"))
            {
                lock (Messages)
                    Messages.Clear();
                return "ok";
            }
            Dictionary<string, string> form = ParseForm(body);
            string uid, pwd, mob, msg;
            form.TryGetValue("uid", out uid);
            form.TryGetValue("pwd", out pwd);
            bool credentials = !string.IsNullOrEmpty(uid) && !string.IsNullOrEmpty(pwd);
            if (pathAndQuery.Contains("interfaceName=GetUserInfo"))
            {
                // status/account/balance/.../dealer: ten fields, the caller reads [0], [2] and [9]. The
                // dealer is never the one the settings window requires before it saves an account.
                string info = credentials ? "0/" + uid + "/" + Balance + "/0/0/0/0/0/0/stand-in" : "10004/////////";
                return "<?xml version=\"1.0\" encoding=\"gb2312\"?><string>" + System.Security.SecurityElement.Escape(info) + "</string>";
            }
            if (!form.ContainsKey("mob") && !form.ContainsKey("msg"))
                return credentials ? Balance : "10004";
            form.TryGetValue("mob", out mob);
            form.TryGetValue("msg", out msg);
            if (!credentials || string.IsNullOrEmpty(mob) || string.IsNullOrEmpty(msg))
                return "10004/本次扣除费用:0/本次退还费用:0/账户余额:" + Balance + "/" + CountPrefix + "0";
            lock (Messages)
                Messages.Add(body);
            int count = mob.Split(',').Length;
            return "0/本次扣除费用:" + (count * 0.1m).ToString("0.0") + "/本次退还费用:0/账户余额:" + Balance + "/" + CountPrefix + count;
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    form[pair.Substring(0, eq)] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        private static string ReadHead(NetworkStream stream)
        {
            var head = new MemoryStream();
            int matched = 0;
            byte[] end = { 13, 10, 13, 10 };
            while (matched < 4)
            {
                int b = stream.ReadByte();
                if (b < 0)
                    break;
                head.WriteByte((byte)b);
                matched = b == end[matched] ? matched + 1 : (b == 13 ? 1 : 0);
            }
            return Encoding.ASCII.GetString(head.ToArray());
        }

        private static void Reply(NetworkStream stream, string text)
        {
            // The caller reads the reply as gb2312.
            byte[] body = Encoding.GetEncoding("gb2312").GetBytes(text);
            Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=gb2312\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        private static void Write(NetworkStream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
