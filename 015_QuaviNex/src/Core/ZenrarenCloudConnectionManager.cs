/*
 * Reports a shop client's online status to a remote service and submits user feedback, both as
 * HTTP POSTs through HttpHelper. The status report gathers client settings and machine details
 * from Common.Computer and serializes them to JSON. It posts the JSON as a form field and, when
 * the reply's errcode is "0" and its result holds a stop entry, writes that entry encoded into
 * local_config.ini. Feedback submission turns each public property of a UserFeedbackModel into a
 * string pair and serializes the pairs with ConvertToDictionaryToJson. It then posts the JSON and
 * maps the reply to a message for the user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace QuaviNex.Core
{
   public class ZenrarenCloudConnectionManager
   {
        private static string domain = "https://";
        private static string IPAddress = "203.0.113.10";
        private static string ZenrarenCloudConnctionUrl = "/zenraren/";

        public static bool ConnctionToZenrarenCloud(bool bLoginResult,string shopId, int soft_type, int client_type, string clientVersion)
        {
            bool result = false;

            // The URL is plain concatenation of scheme, host, base path and endpoint with no
            // separators added, so the base path must keep both its slashes.
            var connectionAddress = domain+ IPAddress+ ZenrarenCloudConnctionUrl + "shopOnline.do";

            Dictionary<string, string> baseConfigdic = new Dictionary<string, string>();

            baseConfigdic.Add("client_type",client_type.ToString());
            baseConfigdic.Add("soft_version",clientVersion);
            baseConfigdic.Add("soft_type", soft_type.ToString());
            baseConfigdic.Add("mac_address", Common.Computer.MacAddress);
            baseConfigdic.Add("dog_id",shopId);
            baseConfigdic.Add("longitude", "");
            baseConfigdic.Add("latitude", "");
            // login_status is sent as the string "1" when the login succeeded and "0" otherwise.
            if (bLoginResult==true)
            {
                baseConfigdic.Add("login_status", "1");
            }
            else
            {
                baseConfigdic.Add("login_status","0");
            }

            Dictionary<string, string> ComputerInfodic = new Dictionary<string, string>();
            ComputerInfodic.Add("cpu_id", Common.Computer.CpuID);
            ComputerInfodic.Add("disk_id", Common.Computer.DiskID);
            ComputerInfodic.Add("ip_addr", Common.Computer.IpAddress);
            ComputerInfodic.Add("user_name", Common.Computer.LoginUserName);
            ComputerInfodic.Add("computer_name", Common.Computer.ComputerName);
            ComputerInfodic.Add("system_type", Common.Computer.SystemType);
            ComputerInfodic.Add("total_memory", Common.Computer.TotalPhysicalMemory);


            // The machine details are serialized on their own and added as one string value. The
            // server therefore receives them as a JSON string nested inside the outer object, and
            // the key is left out if serialization yields nothing.
            var computerInfoKeyValuePair = Common.JsonHelper.ToJson(ComputerInfodic);

            if(computerInfoKeyValuePair!=null &&computerInfoKeyValuePair.Length>0)
            {
                baseConfigdic.Add("computer_info", computerInfoKeyValuePair);
            }
            

            var keyValuePair = Common.JsonHelper.ToJson(baseConfigdic);

            if (keyValuePair != null && keyValuePair.Length > 0)
            {
                var postKeyValue = "shopinfo=" + keyValuePair;

                var returnHtmlInfo = HttpHelper.PostDataGetHtml(connectionAddress, postKeyValue, false);

                if(returnHtmlInfo!=null && returnHtmlInfo.Length>0)
                {
                    // The reply is only acted on when it parses to a dictionary that has errcode
                    // equal to "0" and a result entry. Any other reply is only logged.
                    Dictionary<string, object> diMessageResult = Common.JsonHelper.FromJson<Dictionary<string, object>>(returnHtmlInfo);

                    Log.LogHelper.WriteInfoLog(typeof(ZenrarenCloudConnectionManager), "zenrarenCloudShopOnline dictMessageResult = " + diMessageResult);

                    if (diMessageResult != null)
                    {
                        if(diMessageResult.ContainsKey("errcode"))
                        {
                            //errcode为0表示正常返回，否则不能解析返回的result里面的数据
                            if(diMessageResult["errcode"].ToString()=="0")
                            {
                                if (diMessageResult.ContainsKey("result"))
                                {

                                    //解析result里面的数据
                                    Dictionary<string, object> diZenrarenCloudDeliveryRangeReslut = Common.JsonHelper.FromJson<Dictionary<string, object>>(diMessageResult["result"].ToString());


                                    if (diZenrarenCloudDeliveryRangeReslut != null)
                                    {
                                        if (diZenrarenCloudDeliveryRangeReslut.ContainsKey("stop"))
                                        {
                                            var iniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "local_config.ini");

                                            Common.IniFileManager iniFileManager = new Common.IniFileManager(iniPath);

                                            // Both the key and the value go through
                                            // CEncoder.Encode before they are stored in the about
                                            // section. Code that reads this entry must therefore
                                            // look it up by the encoded key.
                                            iniFileManager.iniWriteValue("about", Common.CEncoder.Encode("stop"), Common.CEncoder.Encode(diZenrarenCloudDeliveryRangeReslut["stop"].ToString()));
                                        }
                                    }

                                }
                            }
                            
                        }

                    }
                }

                // This log is written whether or not the post got a reply, and it records the full
                // posted parameters and the raw reply.
                var logInfo = string.Format("zenrarenCloudShopOnline(bLoginResult = {0}) respond, post parameter = {1}, return result: {2}", bLoginResult, postKeyValue, returnHtmlInfo);

                Log.LogHelper.WriteDebugLog(typeof(ZenrarenCloudConnectionManager), logInfo);
            }

            return result;
        }


        public static bool SubmitUserFeedbackToZenrarenCloud(UserFeedbackModel model,out string msg)
        {
            bool result = false;

            msg = "";

            var submitAddress = "https://manager.example/commitUserFeedback";

            if (model == null)
            {
                msg = "反馈对象不能为空";
                return result;
            }
            Dictionary<string, string> dicFeedback = new Dictionary<string, string>();


            var type = model.GetType();

            // Every public property is read, and a null value is replaced by an empty string. For
            // UserFeedbackModel that is one entry per property.
            foreach (var item in type.GetProperties())
            {
                var propName = item.Name;//获取属性名称

                var propValue = item.GetValue(model, null);//获得属性值

                var value = "";//赋值，空值以空字符串代替

                if (propValue != null)
                {
                    value = propValue.ToString();
                }

                dicFeedback.Add(propName, value);
            }

     
            var json = ConvertToDictionaryToJson(dicFeedback);

            var returnHtmlStr = HttpHelper.PostDataGetHtml(submitAddress, json, true);

            // A reply containing "Network error" is treated as a connection failure and reported
            // before any JSON parsing is tried.
            if (returnHtmlStr.Contains("Network error"))
            {
                msg = "您的网络可能存在问题暂时无法提交,请稍后再试！";
                result = false;
                return result;
            }

            Newtonsoft.Json.Linq.JObject v = null;
            try
            {
                // A reply that is not JSON, or not a JSON object, leaves v null. The method then
                // returns false with msg still empty.
                v = Newtonsoft.Json.JsonConvert.DeserializeObject(returnHtmlStr) as Newtonsoft.Json.Linq.JObject;
            }
            catch (Newtonsoft.Json.JsonException)
            {
            }

            if (v != null && v["errcode"] != null && v["errcode"].ToString() == "0")
            {
                msg = "用户反馈信息提交成功，谢谢您的宝贵意见！";
                result = true;
            }
            else
            {
                // On a refusal, msg takes the server's errmsg when there is one; otherwise msg
                // stays empty.
                if (v != null && v["errmsg"] != null)
                {
                    msg = v["errmsg"].ToString();
                }
                
            }

            return result;
        }

       /// <summary>
       /// Builds a flat JSON object by hand. Keys are written between quotes exactly as given, and
       /// each value goes through JsonConvert.ToString, which quotes and escapes it, so the value
       /// x"y is written as "x\"y".
       /// </summary>
       public static string ConvertToDictionaryToJson(Dictionary<string, string> dic_params)
        {
            string result = "";
            try
            {
                StringBuilder sbtmp = new StringBuilder();
                sbtmp.Append("{");

                foreach (KeyValuePair<string, string> kvp in dic_params)
                {
                    // Because dictionary keys are unique, only the final entry matches the last
                    // key and is written without a trailing comma. For example, {a:1, b:2} becomes
                    // {"a":"1","b":"2"}, and an empty dictionary gives {}.
                    if (kvp.Key != dic_params.LastOrDefault().Key)
                    {
                        sbtmp.Append("\"" + kvp.Key + "\":" + Newtonsoft.Json.JsonConvert.ToString(kvp.Value) + ",");
                    }
                    else
                    {
                        sbtmp.Append("\"" + kvp.Key + "\":" + Newtonsoft.Json.JsonConvert.ToString(kvp.Value));
                    }
                }
                sbtmp.Append("}");

                result = sbtmp.ToString();
            }
            catch { }
            // If building the text throws, result is still the empty string, so callers get ""
            // rather than partial JSON.
            return result;
        }
        }
}
