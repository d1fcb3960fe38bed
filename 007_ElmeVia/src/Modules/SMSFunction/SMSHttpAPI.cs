/*
 * Wraps a remote SMS HTTP endpoint in three static calls: send a message, query the balance, and
 * query user info. Each call URL-encodes its arguments into a form body and logs the request with
 * the encoded password masked by maskPassword. It then posts the body through httpSend, logs the
 * reply, and maps the reply's status code onto Send_Sms_Code with a fixed message. httpSend
 * catches every exception and returns a sentinel string, so each caller compares the reply against
 * that string before parsing. Results come back in SmsHttpAPIRespondResult, which holds only the
 * fields that the particular reply format carries.
 */
using System;
using System.Linq;
using System.Text;
using QuaviNex.Log;
using System.Net;
using System.Xml;
using System.IO;
using System.Runtime.CompilerServices;

namespace ElmeVia.Modules.SMSFunction
{
    /// <summary>
    /// Holds no instance state; every member is static and no fields are shared between calls.
    /// </summary>
    public class SMSHttpAPI
    {
        /// <summary>
        /// Local status values. Provider codes 10009, 10017, 10008, 10004, 10038 and 10001 map onto
        /// members 1 through 6 in that order, and a reply code of 0 maps to Send_Sms_Code_OK.
        /// </summary>
        public enum Send_Sms_Code
        {
            /// <summary>
            /// As the zero member, this is also the value errcode holds in a freshly created
            /// SmsHttpAPIRespondResult, so any return path that never assigns errcode reports OK.
            /// </summary>
            Send_Sms_Code_OK = 0,
            Send_Sms_Code_Insufficient_Balance = 1,
            Send_Sms_Code_Unopened_Interface_Authorization = 2,
            Send_Sms_Code_Account_Password_Is_Wrong = 3,
            Send_Sms_Code_Parameters_Error = 4,
            Send_Sms_Code_IP_Is_Limited = 5,
            /// <summary>
            /// Also set when httpSend returns its failure sentinel, or null in the send and balance
            /// calls.
            /// </summary>
            Send_Sms_Code_Other_Error = 6, //未知错误
        };
        // 4.  返回值 
        //  “OK”              短信发送成功 
        //  “含错误代码” 	   短信发送失败，返回值为以下错误代码: 
        //  错误代码： 
        //  10009	      余额不足或扣费为负数 
        //  10017	      接口未开通  
        //  10008	      帐号密码不正确 
        //  10004	      参数错误 
        //  10038	      IP受限 
        //  10001        未知错误 
        public struct SmsHttpAPIRespondResult
        {
            /// <summary>
            /// Taken from the reply's first slash-separated segment, or from the whole reply in the
            /// balance call; left at its default 0 value when no branch assigns it.
            /// </summary>
            public Send_Sms_Code errcode;
            /// <summary>
            /// Fixed text paired with errcode; stays null on every path that returns before a code
            /// is matched, including network failure.
            /// </summary>
            public string errmsg;
            /// <summary>
            /// 账户余额
            /// </summary>
            public string strBalanceInquiry;
            /// <summary>
            /// 本次扣除费用
            /// </summary>
            public string strDeductionFee;
            /// <summary>
            /// 本次退还费用
            /// </summary>
            public string strChargebackAmount;
            /// <summary>
            /// 号码数，成功时个数为已发送号码数，失败时个数为不能发送的号码数。 
            /// </summary>
            public string strNumber;
            /// <summary>
            /// 所属代理商
            /// </summary>
            public string strAffiliatedDealer;
        }
        static string Md5(string str)
        {
            string result = "";
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(str))
            {
                result += Convert.ToString(b, 16);
            }
            return result;
        }

        //日志中隐藏密码
        static string maskPassword(string content, string pwd)
        {
            // String.Replace throws on an empty search value, so an empty password returns the
            // content unchanged; a null content passes through the same way.
            if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(pwd))
            {
                return content;
            }
            // Every occurrence is replaced, so a phone number or message that happens to contain
            // the encoded password text is masked in the log too. Callers pass the URL-encoded
            // password because that is the form present in the body, e.g. a&b appears as a%26b.
            return content.Replace(pwd, "******");
        }

        // 3.4.1.  发送短信功能
        //   功能： 发送短信。
        //   方式： POST
        //   URI：  /服务器路径/HttpAPI.dll
        //   参数： uid=<用户名>&pwd=<密码>&mob=<手机号码>&msg=<信息内容> 
        //    返回值：
        //    “OK”              短信发送成功
        //   “含错误代码” 	   短信发送失败，返回值为以下错误代码:
        //    错误代码：
        //    10009	      余额不足或扣费为负数
        //    10017	      接口未开通
        //    10008	      帐号密码不正确
        //    10004	      参数错误
        //    10038	      IP受限
        //    10001        未知错误
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SmsHttpAPIRespondResult zenrarenToJxtSendSMS(string uid, string pwd, string mob, string msg)
        {
            // Returned on every path; fields that are not set stay null, and errcode stays 0 (OK)
            // unless a branch below assigns it.
            SmsHttpAPIRespondResult respondResult = new SmsHttpAPIRespondResult();
            string url = "http://api.jixintong.cn/HttpAPI.dll";
            string encodedPwd = WebUtility.UrlEncode(pwd);
            // Each value is URL-encoded before joining, so an '&' or '=' inside the message cannot
            // split into extra parameters; e.g. msg a&b is sent as msg=a%26b.
            string strSendContent = "uid=" + WebUtility.UrlEncode(uid) + "&pwd=" + encodedPwd + "&mob=" + WebUtility.UrlEncode(mob) + "&msg=" + WebUtility.UrlEncode(msg);//拼接需要发送的参数
            LogHelper.WriteDebugLog(typeof(SMSHttpAPI), string.Format("短信发送请求:{0}?{1}", url, maskPassword(strSendContent, encodedPwd)));
            string result = httpSend(url, strSendContent);
            LogHelper.WriteDebugLog(typeof(SMSHttpAPI), string.Format("请求:{0}?{1}，返回:{2}", url, maskPassword(strSendContent, encodedPwd), result));
            // httpSend returns this exact text instead of throwing, so it must be checked before
            // splitting; a genuine reply equal to it would be treated the same way.
            if (result == null || result == "网络连接的时候异常")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Other_Error;
                return respondResult;
            }
            // The send reply is a slash-separated list: status code, deducted fee, refunded
            // amount, balance, and number count. Each of the last four starts with a label.
            string[] arrObj = result.Split('/');
            //判断结果
            string requestCode;
            string strBalanceInquiry;
            string strDeductionFee;
            string strChargebackAmount;
            string strNumber;
            // Fewer than five segments, e.g. a bare code such as 10008, skips all parsing and
            // returns the default struct with errcode OK and errmsg null.
            if (arrObj.Length >= 5)//5个属性的根节点解析取出
            {
                requestCode = arrObj[0];
                // A status code outside this chain leaves errcode at its default and errmsg null,
                // but the four value segments below are still parsed.
                if (requestCode == "0")
                {
                    respondResult.errcode = Send_Sms_Code.Send_Sms_Code_OK;
                    respondResult.errmsg = "OK";
                }
                else if (requestCode == "10009")
                {
                    respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Insufficient_Balance;
                    respondResult.errmsg = "余额不足或扣费为负数";
                }
                else if (requestCode == "10017")
                {
                    respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Unopened_Interface_Authorization;
                    respondResult.errmsg = "接口未开通";
                }
                else if (requestCode == "10008")
                {
                    respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Account_Password_Is_Wrong;
                    respondResult.errmsg = "帐号密码不正确";
                }
                else if (requestCode == "10004")
                {
                    respondResult.errmsg = "参数错误";
                    respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Parameters_Error;
                }
                else if (requestCode == "10038")
                {
                    respondResult.errmsg = "IP受限";
                    respondResult.errcode = Send_Sms_Code.Send_Sms_Code_IP_Is_Limited;
                }
                else if (requestCode == "10001")
                {
                    respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Other_Error;
                    respondResult.errmsg = "未知错误";
                }
                //处理返回的各个参数
                strDeductionFee = arrObj[1];
                if (!string.IsNullOrEmpty(strDeductionFee))
                {
                    // Substring drops the label by its character count, so a non-empty segment
                    // shorter than the label throws ArgumentOutOfRangeException, which this method
                    // does not catch. The fee is kept as raw text.
                    respondResult.strDeductionFee = strDeductionFee.Substring("本次扣除费用:".Length);
                }
                strChargebackAmount = arrObj[2];
                if (!string.IsNullOrEmpty(strChargebackAmount))
                {
                    // The amount after the label goes through decimal.Parse and back to text,
                    // which normalizes it; e.g. 0012.50 becomes 12.50. Parsing uses the current
                    // culture, and non-numeric text throws FormatException out of this method.
                    respondResult.strChargebackAmount = string.Format("{0}", decimal.Parse(strChargebackAmount.Substring("本次退还费用:".Length)));
                }
                strBalanceInquiry = arrObj[3];
                if (!string.IsNullOrEmpty(strBalanceInquiry))
                {
                    // Same label strip and decimal round trip as the refunded amount.
                    respondResult.strBalanceInquiry = string.Format("{0}", decimal.Parse(strBalanceInquiry.Substring("账户余额:".Length)));
                }
                strNumber = arrObj[4];
                if (!string.IsNullOrEmpty(strNumber))
                {
                    // The count is kept as raw text after its long label, with no numeric check.
                    respondResult.strNumber = strNumber.Substring("号码数，成功时个数为已发送号码数，失败时个数为不能发送的号码数:".Length);
                }
            }


            return respondResult;

        }

        // 3.4.2.  余额查询功能
        //  功能： 余额查询。
        //  方式： POST
        //  URI：  /服务器路径/HttpAPI.dll
        //  参数： uid=<用户名>&pwd=<密码>
        //  返回值为账户余额或者错误代码：
        //  10009	      余额不足或扣费为负数 
        //  10017	      接口未开通  
        //  10008	      帐号密码不正确 
        //  10004	      参数错误 
        //  10038	      IP受限 
        //  10001        未知错误 

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SmsHttpAPIRespondResult zenrarenToJxtBalanceInquiry(string uid, string pwd)
        {
            SmsHttpAPIRespondResult respondResult = new SmsHttpAPIRespondResult();
            string result = "";
            string url = "http://api.jixintong.cn/HttpAPI.dll";
            string encodedPwd = WebUtility.UrlEncode(pwd);
            // Only credentials are sent; the endpoint tells this request apart from a send by the
            // absence of mob and msg.
            string strSendContent = "uid=" + WebUtility.UrlEncode(uid) + "&pwd=" + encodedPwd;//拼接需要发送的参数
            LogHelper.WriteDebugLog(typeof(SMSHttpAPI), string.Format("余额查询请求:{0}?{1}", url, maskPassword(strSendContent, encodedPwd)));
            result = httpSend(url, strSendContent);
            LogHelper.WriteDebugLog(typeof(SMSHttpAPI), string.Format("请求:{0}?{1}，返回:{2}", url, maskPassword(strSendContent, encodedPwd), result));
            // Only null and the sentinel count as failure here, so an empty body continues on and
            // ends up as the balance.
            if (result == null || result == "网络连接的时候异常")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Other_Error;
                return respondResult;
            }

            //判断结果
            string requestCode;


            // The balance reply is not split: the whole body is either a status or error code or
            // the balance itself.
            requestCode = result;
            // A reply of exactly 0 returns OK with no balance value filled in.
            if (requestCode == "0")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_OK;
                respondResult.errmsg = "OK";
                return respondResult;
            }
            else if (requestCode == "10009")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Insufficient_Balance;
                respondResult.errmsg = "余额不足或扣费为负数";
                return respondResult;
            }
            else if (requestCode == "10017")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Unopened_Interface_Authorization;
                respondResult.errmsg = "接口未开通";
                return respondResult;
            }
            else if (requestCode == "10008")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Account_Password_Is_Wrong;
                respondResult.errmsg = "帐号密码不正确";
                return respondResult;
            }
            else if (requestCode == "10004")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Parameters_Error;
                respondResult.errmsg = "参数错误";
                return respondResult;
            }
            else if (requestCode == "10038")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_IP_Is_Limited;
                respondResult.errmsg = "IP受限";
                return respondResult;
            }
            else if (requestCode == "10001")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Other_Error;
                respondResult.errmsg = "未知错误";
                return respondResult;
            }
            //返回值即为账户余额
            respondResult.errcode = Send_Sms_Code.Send_Sms_Code_OK;
            respondResult.errmsg = "OK";
            respondResult.strBalanceInquiry = result;
            return respondResult;
        }


        // 3.4.3.  用户信息查询功能
        //  功能： 用户信息查询。
        //  方式： POST
        //  URI：  /服务器路径/HttpAPI.dll
        //  参数： uid=<用户名>&pwd=<密码>
        //  返回XML，内容以“/”分隔，第一项为状态信息或者错误代码。
        //  错误代码： 
        //  10009	      余额不足或扣费为负数 
        //  10017	      接口未开通  
        //  10008	      帐号密码不正确 
        //  10004	      参数错误 
        //  10038	      IP受限 
        //  10001        未知错误 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SmsHttpAPIRespondResult zenrarenToJxtGetUserInfo(string uid, string pwd)
        {
            SmsHttpAPIRespondResult respondResult = new SmsHttpAPIRespondResult();
            string result = "";
            string interfaceName = "GetUserInfo";
            string requestCode;
            string userInfo = "";

            // Unlike the other two calls, this one selects the operation through an interfaceName
            // query parameter on the URL, while the credentials still travel in the POST body.
            string url = "http://api.jixintong.cn/HttpAPI.dll?interfaceName=" + interfaceName;
            string encodedPwd = WebUtility.UrlEncode(pwd);
            string strSendContent = "uid=" + WebUtility.UrlEncode(uid) + "&pwd=" + encodedPwd;//拼接需要发送的参数
            LogHelper.WriteDebugLog(typeof(SMSHttpAPI), string.Format("用户信息查询请求:{0}?{1}", url, maskPassword(strSendContent, encodedPwd)));
            result = httpSend(url, strSendContent);
            LogHelper.WriteDebugLog(typeof(SMSHttpAPI), string.Format("用户信息查询请求:{0}?{1}，返回:{2}", url, maskPassword(strSendContent, encodedPwd), result));

            // IsNullOrEmpty also treats an empty body as failure here, unlike the balance call.
            if (string.IsNullOrEmpty(result) || result == "网络连接的时候异常")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Other_Error;
                return respondResult;
            }

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities referenced by
                // the reply.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(result);
                // ChildNodes[1] is the second top-level node, which is the root element when the
                // reply begins with an XML declaration. With only a root and no declaration, Count
                // is 1 and userInfo stays empty.
                if (xmlDoc != null && xmlDoc.ChildNodes.Count >= 2)
                {
                    XmlNode rootNode = xmlDoc.ChildNodes[1];
                    // InnerText joins all descendant text, so the slash-separated payload is read
                    // however it is nested under that node.
                    userInfo = rootNode.InnerText;
                }
            }
            catch (Exception exe)
            {
                // Malformed XML is logged and swallowed; userInfo stays empty, and the next check
                // returns the default struct.
                LogHelper.WriteErrorLog(typeof(SMSHttpAPI), "数据接口短信发送返回r网络连接的时候异常:" + exe.Message, exe);
            }

            // An empty payload returns with no status assigned, so errcode stays at its default
            // (OK).
            if (string.IsNullOrEmpty(userInfo))
            {
                return respondResult;
            }

            string[] arrObj = userInfo.Split('/');
            // At least ten segments are required because index 9 is read below; a shorter payload
            // returns the default struct even if it carries an error code.
            if (arrObj.Length < 10)
            {
                return respondResult;
            }
            //判断结果
            requestCode = arrObj[0];
            // Only status 0 continues to field parsing. Each listed error code returns at once,
            // and an unrecognized code returns with errcode at its default and errmsg null.
            if (requestCode == "0")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_OK;
                respondResult.errmsg = "OK";
            }
            else if (requestCode == "10009")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Insufficient_Balance;
                respondResult.errmsg = "余额不足或扣费为负数";
                return respondResult;
            }
            else if (requestCode == "10017")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Unopened_Interface_Authorization;
                respondResult.errmsg = "接口未开通";
                return respondResult;
            }
            else if (requestCode == "10008")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Account_Password_Is_Wrong;
                respondResult.errmsg = "帐号密码不正确";
                return respondResult;
            }
            else if (requestCode == "10004")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Parameters_Error;
                respondResult.errmsg = "参数错误";
                return respondResult;
            }
            else if (requestCode == "10038")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_IP_Is_Limited;
                respondResult.errmsg = "IP受限";
                return respondResult;
            }
            else if (requestCode == "10001")
            {
                respondResult.errcode = Send_Sms_Code.Send_Sms_Code_Other_Error;
                respondResult.errmsg = "未知错误";
                return respondResult;
            }
            else
            {
                return respondResult;
            }
            //处理返回的各个参数
            string strBalanceInquiry;
            string strAffiliatedDealer;

            // Segment 2 holds the balance as a bare number with no label, unlike the send reply.
            // decimal.Parse normalizes it and throws on non-numeric text.
            strBalanceInquiry = arrObj[2];
            if (!string.IsNullOrEmpty(strBalanceInquiry))
            {
                respondResult.strBalanceInquiry = string.Format("{0}", decimal.Parse(strBalanceInquiry));
            }
            // Segment 9 is copied as text; the segments between 3 and 8 are not read.
            strAffiliatedDealer = arrObj[9];
            if (!string.IsNullOrEmpty(strAffiliatedDealer))
            {
                respondResult.strAffiliatedDealer = strAffiliatedDealer;
            }

            return respondResult;
        }
        //HTTP请求
        static string httpSend(string strURl, string strSendContent)
        {

            try
            {

                // The body is encoded as UTF-8 and ContentLength is taken from this byte count,
                // not the character count; one Chinese character is 3 bytes.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strSendContent);
                //服务器请求地址                
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(strURl);
                //请求方式                
                //请求类型                
                req.Timeout = 30000;//请求超时时间                
                // Together with the form content type, the server reads the body as submitted form
                // fields. The timeout set above is 30000 ms and applies to getting both the
                // request stream and the response.
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = bytes.Length;
                Stream stream = req.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                // The request stream is closed before GetResponse so the body is complete before
                // the code waits for the reply.
                stream.Close();
                // GetResponse throws WebException on error HTTP statuses and timeouts; the catch
                // below turns that into the sentinel.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                Stream stream1 = response.GetResponseStream();

                Encoding respondEncoding;
                // The reply is decoded as GB2312 regardless of any charset the response headers
                // declare.
                respondEncoding = Encoding.GetEncoding("gb2312");
                StreamReader reader = new StreamReader(stream1, respondEncoding);
                //声明一个临时字符串,当前读取行  
                char[] codeBuffer = new char[256];
                int codeLength = 0;
                StringBuilder respondResult = new StringBuilder("");
                // Reads in 256-character chunks until Read returns 0, appending only the count
                // actually read, so a short final chunk adds no leftover characters from the
                // previous read.
                while ((codeLength = reader.Read(codeBuffer, 0, 256)) > 0)
                {
                    string curCode = new string(codeBuffer, 0, codeLength);
                    respondResult.Append(curCode);
                }
                response.Close();
                reader.Close();
                stream1.Close();
                return respondResult.ToString();
            }
            catch (Exception exe)
            {
                // Every failure is logged and turned into the sentinel text, so callers never
                // receive an exception from this method and must compare against that exact
                // string.
                LogHelper.WriteErrorLog(typeof(SMSHttpAPI), "HTTP请求:" + exe.Message, exe);
                return "网络连接的时候异常";
            }
        }


    }
}
