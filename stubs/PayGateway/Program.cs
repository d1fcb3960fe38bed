// Stand-in for the QianFang online payment gateway (the HTTP API that 016_BelleRa
// QianFangPaymentAPI calls: bar-code pay and QR order at /qr/58/upop, order query at /txnq/105,
// refund at /txrefund/200, merchant query at /mch/qf). It is not a billing service: it listens on
// 127.0.0.1 only, answers in the JSON shape the callers parse, and reports every order unpaid
// unless a test's own call marked that order paid (GET /__test/paid?out_trade_no=...).
// GET /__test/request?out_trade_no=... returns the last request received for that order
// (path, form body and headers), so a test can check what the program sent and signed.
//
// Usage: mono PayGateway.exe [host] [port]    (defaults 127.0.0.1 18716)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace PayGateway
{
    internal class Order
    {
        public string OutTradeNo;
        public string Syssn;
        public string Amount;
        public string Txdtm;
        public bool Paid;
    }

    internal static class Program
    {
        private static readonly ConcurrentDictionary<string, Order> Orders = new ConcurrentDictionary<string, Order>();
        private static readonly ConcurrentDictionary<string, object> LastRequests = new ConcurrentDictionary<string, object>();
        private static long serial = 20000000;

        private static int Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            string port = args.Length > 1 ? args[1] : "18716";
            if (host != "127.0.0.1" && host != "localhost")
            {
                Console.Error.WriteLine("PayGateway listens on 127.0.0.1 only");
                return 1;
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://" + host + ":" + port + "/");
            listener.Start();
            Console.WriteLine("PayGateway listening on http://" + host + ":" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            string reply;
            int status = 200;
            try
            {
                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                string body = "";
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                NameValueCollection form = HttpUtility.ParseQueryString(body);
                NameValueCollection query = context.Request.QueryString;
                reply = Route(path, body, form, query, context.Request.Headers);
                if (reply == null)
                {
                    status = 404;
                    reply = JsonConvert.SerializeObject(new { respcd = "1404", resperr = "unknown path " + path });
                }
            }
            catch (Exception ex)
            {
                status = 500;
                reply = JsonConvert.SerializeObject(new { respcd = "1500", resperr = ex.Message });
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json;charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.OutputStream.Close();
            }
            catch (Exception ex)
            {
                // The listener may already have answered and closed the request itself.
                Console.Error.WriteLine("PayGateway: " + ex.Message);
            }
        }

        private static string Route(string path, string body, NameValueCollection form, NameValueCollection query, NameValueCollection headers)
        {
            switch (path)
            {
                case "/__test/paid":
                    {
                        Order order = GetOrder(query["out_trade_no"]);
                        order.Paid = true;
                        return JsonConvert.SerializeObject(new { respcd = "00", out_trade_no = order.OutTradeNo });
                    }
                case "/__test/request":
                    {
                        object last;
                        LastRequests.TryGetValue(query["out_trade_no"] ?? "", out last);
                        return JsonConvert.SerializeObject(last);
                    }
                case "/qr/58/upop":
                    Record(path, body, form, headers);
                    return string.IsNullOrEmpty(form["auth_no"]) ? QrOrder(form) : BarCodePay(form);
                case "/txnq/105":
                    Record(path, body, form, headers);
                    return QueryOrder(form);
                case "/txrefund/200":
                    Record(path, body, form, headers);
                    return Refund(form);
                case "/mch/qf":
                    return JsonConvert.SerializeObject(new
                    {
                        respcd = "00",
                        resperr = "",
                        respmsg = "",
                        data = new { mchid = query["mchid"], name = "stand-in merchant", shopname = "stand-in shop" }
                    });
                default:
                    return null;
            }
        }

        private static void Record(string path, string body, NameValueCollection form, NameValueCollection headers)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string key in form.AllKeys)
            {
                if (key != null)
                {
                    fields[key] = form[key];
                }
            }
            object request = new
            {
                path = path,
                body = body,
                form = fields,
                authorization = headers["Authorization"],
                signature = headers["signature"]
            };
            string key2 = form["out_trade_no"] ?? "";
            LastRequests[key2] = request;
        }

        private static Order GetOrder(string outTradeNo)
        {
            return Orders.GetOrAdd(outTradeNo ?? "", no => new Order
            {
                OutTradeNo = no,
                Syssn = Interlocked.Increment(ref serial).ToString(),
                Amount = "",
                Txdtm = ""
            });
        }

        // A bar-code payment is paid only when the test marked the order paid beforehand.
        private static string BarCodePay(NameValueCollection form)
        {
            Order order = GetOrder(form["out_trade_no"]);
            order.Amount = form["total_fee"];
            order.Txdtm = form["txdtm"];
            if (!order.Paid)
            {
                return JsonConvert.SerializeObject(new
                {
                    respcd = "1150",
                    resperr = "订单未支付",
                    respmsg = "",
                    out_trade_no = order.OutTradeNo,
                    syssn = order.Syssn,
                    txamt = order.Amount,
                    txdtm = order.Txdtm
                });
            }
            return JsonConvert.SerializeObject(new
            {
                respcd = "00",
                resperr = "",
                respmsg = "",
                pay_type = "800208",
                sysdtm = order.Txdtm,
                cardcd = "stand-in-user",
                txdtm = order.Txdtm,
                txcurrcd = "CNY",
                txamt = order.Amount,
                out_trade_no = order.OutTradeNo,
                syssn = order.Syssn
            });
        }

        // A QR order is created and waits (43) until the test marks it paid.
        private static string QrOrder(NameValueCollection form)
        {
            Order order = GetOrder(form["out_trade_no"]);
            order.Amount = form["total_fee"];
            order.Txdtm = form["txdtm"];
            return JsonConvert.SerializeObject(new
            {
                respcd = "00",
                resperr = "",
                respmsg = "",
                pay_type = form["pay_type"],
                txdtm = order.Txdtm,
                txamt = order.Amount,
                out_trade_no = order.OutTradeNo,
                syssn = order.Syssn,
                qrcode = "http://127.0.0.1/qr/" + order.Syssn
            });
        }

        private static string QueryOrder(NameValueCollection form)
        {
            Order order = GetOrder(form["out_trade_no"]);
            return JsonConvert.SerializeObject(new
            {
                respcd = "00",
                resperr = "",
                respmsg = "",
                page = "1",
                page_size = "10",
                data = new[]
                {
                    new
                    {
                        syssn = order.Syssn,
                        out_trade_no = order.OutTradeNo,
                        pay_type = "800208",
                        order_type = "payment",
                        txdtm = order.Txdtm,
                        txamt = order.Amount,
                        sysdtm = order.Txdtm,
                        cancel = "0",
                        respcd = order.Paid ? "00" : "43",
                        errmsg = order.Paid ? "" : "订单未支付"
                    }
                }
            });
        }

        // A refund is accepted only for a paid order, found by the syssn of its payment.
        private static string Refund(NameValueCollection form)
        {
            Order paid = null;
            foreach (Order order in Orders.Values)
            {
                if (order.Syssn == form["syssn"] && order.Paid)
                {
                    paid = order;
                }
            }
            if (paid == null)
            {
                return JsonConvert.SerializeObject(new { respcd = "1297", resperr = "原交易不存在或未支付", respmsg = "" });
            }
            return JsonConvert.SerializeObject(new
            {
                respcd = "00",
                resperr = "",
                respmsg = "",
                syssn = Interlocked.Increment(ref serial).ToString(),
                orig_syssn = paid.Syssn,
                txamt = form["total_fee"],
                txdtm = form["txdtm"],
                sysdtm = form["txdtm"],
                cardcd = "stand-in-user",
                txcurrcd = "CNY",
                out_trade_no = form["out_trade_no"]
            });
        }
    }
}
