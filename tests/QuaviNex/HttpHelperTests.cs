using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using QuaviNex.Core;
using Xunit;

namespace Zenraren.Tests.QuaviNex
{
    public class HttpHelperTests
    {
        [Fact]
        public void JsonPostGetsTheReplyBody()
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:18231/api/");
            listener.Start();
            Task<string> served = Task.Run(() =>
            {
                HttpListenerContext ctx = listener.GetContext();
                string got = ctx.Request.ContentType + "|" + ctx.Request.Headers["Token"] + "|" + new StreamReader(ctx.Request.InputStream).ReadToEnd();
                byte[] reply = Encoding.UTF8.GetBytes("{\"errcode\":\"0\",\"msg\":\"成功\"}");
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
                return got;
            });

            string html = HttpHelper.PostDataGetHtml("http://127.0.0.1:18231/api/gettoken", "{\"a\":1}", true,
                new System.Collections.Generic.Dictionary<string, string> { { "Token", "t1" } }, 10);

            listener.Stop();
            Assert.Equal("{\"errcode\":\"0\",\"msg\":\"成功\"}", html);
            Assert.Equal("application/json;charset=utf-8|t1|{\"a\":1}", served.Result);
        }

        [Fact]
        public void UnreachableServerGivesNetworkError()
        {
            string html = HttpHelper.PostDataGetHtml("http://127.0.0.1:1/commitUserFeedback", "{}", true);
            Assert.StartsWith("Network error", html);
        }
    }
}
