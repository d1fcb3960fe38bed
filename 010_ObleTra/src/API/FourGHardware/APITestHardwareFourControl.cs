/*
 * Five static methods send control commands to a remote hardware service over HTTP POST: door,
 * relay, voice playback, LED, and a table-number-based "formal" command. Each one copies its
 * arguments into a dictionary, serializes it to JSON and builds a URL from the WebSystemManager
 * protocol and address, the ccode and scode of WebSystemManager.Instance, and an action segment.
 * The request and the response are logged, and the response is parsed into a dictionary whose
 * "code" entry decides the outcome. A missing code returns false with the raw response in message,
 * "0" returns true, and any other code puts the "msg" entry in message. The formal command also
 * deletes the lamp association stored for the table when the code is "10002".
 */
namespace ObleTra.API.FourGHardware
{
    using System.Collections.Generic;
    using QuaviNex.Log;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using ObleTra.Common;
    using ObleTra.EvsaNo;

    /// <summary>
    /// 硬件四方控对外接口
    /// </summary>
    public class APITestHardwareFourControl
    {
        /// <summary>
        /// 门锁操作
        /// </summary>
        /// <param name="deviceSn">设备编号</param>
        /// <param name="deviceType">设备类型</param>
        /// <param name="controlType">控制类型,0-开，1-关</param>
        /// <param name="delayTime">延时时间，单位s</param>
        /// <param name="vendorNo">门磁商编码</param>
        /// <param name="message">返回的报错信息</param>
        /// <returns>返回调用成功OK</returns>
        public static bool testHardwareFourControlDoor(
                    string deviceSn,
                    string vendorNo,
                    int deviceType,
                    int controlType,
                    int delayTime,
                    ref string message)
        {
            // Starts false and is set true only in the code "0" branch, so every other path
            // returns false.
            bool result = false;

            // Each key becomes a JSON field name. deviceSn is not added here because it travels in
            // the URL path instead.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("vendorNo", vendorNo);
            param.Add("deviceType", deviceType);
            param.Add("controlType", controlType);
            param.Add("delayTime", delayTime);

            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(param);
            // For example, with ccode "C1", scode "S1" and deviceSn "D9", the path part is
            // "/api/hardwareFour/C1/S1/door/D9", appended to protocol plus address.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + string.Format("/api/hardwareFour/{0}/{1}/door/{2}", WebSystemManager.Instance.getCcode(), WebSystemManager.Instance.getScode(), deviceSn);

            // The request is logged before it is sent, so the outgoing body is recorded even when
            // the call or the parsing fails.
            LogHelper.WriteInfoLog(typeof(APITestHardwareFourControl), "httpapi:" + url + "\t" + jsonParam);
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jsonParam = jsonParam;
            //获取返回信息
            string content = ObleTra.Common.HttpRequestManager.HttpPostRequest(httpRequestParam, url);
            LogHelper.WriteInfoLog(typeof(APITestHardwareFourControl), "httpapi:" + url + "\t" + content);

            // The response text is parsed as a generic JSON object, and every later decision reads
            // entries from this dictionary.
            Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(content);

            // A null parse result or a body without "code" counts as failure. The raw response
            // text is handed back so the caller can still see what arrived.
            if (dic == null || !dic.ContainsKey("code"))
            {
                message = content;
                return false;
            }

            // Only the string "0" counts as success. On success message is not assigned, so the
            // caller's earlier value stays in place.
            if (WebSystemManager.getDicValue(dic, "code") == "0")
            {
                result = true;
            }
            else
            {
                //err
                message = WebSystemManager.getDicValue(dic, "msg");
            }
            return result;
        }

        /// <summary>
        /// 继电器设备单个继电器操作
        /// </summary>
        /// <param name="deviceSn">设备编号</param>
        /// <param name="vendorNo">继电器厂商编号</param>
        /// <param name="deviceType">设备类型</param>
        /// <param name="controlType">控制类型,0-开，1-关</param>
        /// <param name="relayNo">继电器编号,0开始</param>
        /// <param name="message">返回的报错信息</param>
        /// <returns>返回调用成功OK</returns>
        public static bool testHardwareFourControlRelay(string deviceSn,
                    string vendorNo,
                    int deviceType,
                    int controlType,
                    List<string> relayNo,
                    ref string message)
        {
            bool result = false;

            // The body matches the door request except that the relay list replaces the delay
            // time.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("vendorNo", vendorNo);
            param.Add("deviceType", deviceType);
            param.Add("controlType", controlType);
            // The list of relay numbers is serialized as a JSON array. An empty list still sends
            // the field.
            param.Add("relayNo", relayNo);
            // relayNoStr is always sent as an empty string alongside the list.
            param.Add("relayNoStr", "");

            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(param);
            // Same URL layout as the door call, with "relay" as the action segment and deviceSn as
            // the last segment.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + string.Format("/api/hardwareFour/{0}/{1}/relay/{2}", WebSystemManager.Instance.getCcode(), WebSystemManager.Instance.getScode(), deviceSn);

            LogHelper.WriteInfoLog(typeof(APITestHardwareFourControl), "httpapi:" + url + "\t" + jsonParam);
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jsonParam = jsonParam;
            //获取返回信息
            string content = ObleTra.Common.HttpRequestManager.HttpPostRequest(httpRequestParam, url);
            LogHelper.WriteInfoLog(typeof(APITestHardwareFourControl), "httpapi:" + url + "\t" + content);

            // The parsing and the code check below are the same as in the door method.
            Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(content);

            // No code in the response means failure, with the raw text returned in message.
            if (dic == null || !dic.ContainsKey("code"))
            {
                message = content;
                return false;
            }

            // Code "0" is success. Any other code copies the server's "msg" into message.
            if (WebSystemManager.getDicValue(dic, "code") == "0")
            {
                result = true;
            }
            else
            {
                //err
                message = WebSystemManager.getDicValue(dic, "msg");
            }
            return result;
        }

        /// <summary>
        /// 播报设备单个语音操作
        /// </summary>
        /// <param name="deviceSn">设备编号</param>
        /// <param name="vendorNo">继电器厂商编号</param>
        /// <param name="deviceType">设备类型</param>
        /// <param name="content">语音内容</param>
        /// <param name="message">返回的报错信息</param>
        /// <returns>返回调用成功OK</returns>
        public static bool testHardwareFourControlPlayVoice(string deviceSn,
                    string vendorNo,
                    int deviceType,
                    string content,
                    ref string message)
        {
            bool result = false;

            // The text to speak is sent as the "content" field of the JSON body.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("vendorNo", vendorNo);
            param.Add("deviceType", deviceType);
            param.Add("content", content);

            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(param);
            // Action segment "play", with deviceSn as the last path segment.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + string.Format("/api/hardwareFour/{0}/{1}/play/{2}", WebSystemManager.Instance.getCcode(), WebSystemManager.Instance.getScode(), deviceSn);

            LogHelper.WriteInfoLog(typeof(APITestHardwareFourControl), "httpapi:" + url + "\t" + jsonParam);
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jsonParam = jsonParam;
            //获取返回信息
            string result1 = ObleTra.Common.HttpRequestManager.HttpPostRequest(httpRequestParam, url);
            LogHelper.WriteInfoLog(typeof(APITestHardwareFourControl), "httpapi:" + url + "\t" + result1);

            // The response is held in result1 because the parameter content already uses that name
            // in this method.
            Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(result1);

            // Same failure rule as the other device calls: no parsable code, so return false with
            // the raw text.
            if (dic == null || !dic.ContainsKey("code"))
            {
                message = result1;
                return false;
            }

            // Code "0" is success. Otherwise message carries the server's "msg".
            if (WebSystemManager.getDicValue(dic, "code") == "0")
            {
                result = true;
            }
            else
            {
                //err
                message = WebSystemManager.getDicValue(dic, "msg");
            }

            return result;
        }

        /// <summary>
        /// 手台灯显操作
        /// </summary>
        /// <param name="deviceSn">设备编号</param>
        /// <param name="deviceType">设备类型</param>
        /// <param name="controlType">控制类型,0-开，1-关</param>
        /// <param name="showType">显示类型,0-一直亮，1-闪烁</param>
        /// <param name="showTime">显示时长,单位秒</param>
        /// <param name="vendorNo">继电器厂商编号</param>
        /// <param name="message">返回的报错信息</param>
        /// <returns>返回调用成功OK</returns>
        public static bool testHardwareFourControlLed(string deviceSn,
                    string vendorNo,
                    int deviceType,
                    int controlType,
                    int showType,
                    string showTime,
                    ref string message)
        {
            bool result = false;

            // The LED body adds showType and showTime to the common vendor, type and control
            // fields.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("vendorNo", vendorNo);
            param.Add("deviceType", deviceType);
            param.Add("controlType", controlType);
            param.Add("showType", showType);
            // Here showTime is a string, so it is serialized as a JSON string, unlike the int
            // showTime of formalHardwareFourControl.
            param.Add("showTime", showTime);

            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(param);
            // Action segment "led", with deviceSn as the last path segment.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + string.Format("/api/hardwareFour/{0}/{1}/led/{2}", WebSystemManager.Instance.getCcode(), WebSystemManager.Instance.getScode(), deviceSn);

            LogHelper.WriteInfoLog(typeof(APITestHardwareFourControl), "httpapi:" + url + "\t" + jsonParam);
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jsonParam = jsonParam;
            //获取返回信息
            string result1 = ObleTra.Common.HttpRequestManager.HttpPostRequest(httpRequestParam, url);
            LogHelper.WriteInfoLog(typeof(APITestHardwareFourControl), "httpapi:" + url + "\t" + result1);

            Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(result1);

            // No code in the response means failure, with the raw text returned in message.
            if (dic == null || !dic.ContainsKey("code"))
            {
                message = result1;
                return false;
            }

            // Code "0" is success. Any other code puts "msg" into message.
            if (WebSystemManager.getDicValue(dic, "code") == "0")
            {
                result = true;
            }
            else
            {
                //err
                message = WebSystemManager.getDicValue(dic, "msg");
            }

            return result;
        }

        /// <summary>
        /// 手台灯显操作
        /// </summary>
        /// <param name="tableNo">台号编号</param>
        /// <param name="controlType">控制类型,0-开，1-关</param>
        /// <param name="ledControlType">灯控制类型,0-单火，1-双火</param>
        /// <param name="showType">显示类型,0-一直亮，1-闪烁</param>
        /// <param name="showTime">显示时长,单位秒</param>
        /// <param name="message">返回的报错信息</param>
        /// <returns>返回调用成功OK</returns>
        public static bool formalHardwareFourControl(string tableNo,
                    int controlType,
                    int ledControlType,
                    int showType,
                    int showTime,
                    ref string message)
        {
            bool result = false;

            // The target is a table number, not a device serial, so no vendor or device type is
            // sent.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("tableNo", tableNo);
            param.Add("controlType", controlType);
            param.Add("ledControlType", ledControlType);
            param.Add("showType", showType);
            param.Add("showTime", showTime);

            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(param);
            // The URL ends at "/formal" with no device segment, because tableNo travels in the
            // body.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + string.Format("/api/hardwareFour/{0}/{1}/formal", WebSystemManager.Instance.getCcode(), WebSystemManager.Instance.getScode());

            LogHelper.WriteInfoLog(typeof(APITestHardwareFourControl), "httpapi:" + url + "\t" + jsonParam);

            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jsonParam = jsonParam;
            //获取返回信息
            string result1 = ObleTra.Common.HttpRequestManager.HttpPostRequest(httpRequestParam, url);
            LogHelper.WriteInfoLog(typeof(APITestHardwareFourControl), "httpapi:" + url + "\t" + result1);

            Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(result1);

            // A response that cannot be parsed or lacks "code" fails with the raw text in message,
            // before any local data is touched.
            if (dic == null || !dic.ContainsKey("code"))
            {
                message = result1;
                return false;
            }

            // The code is read once and compared against "0", "10002" and the remaining cases.
            string resultCode = WebSystemManager.getDicValue(dic, "code");
            if (resultCode == "0")
            {
                result = true;
                // On success the "data" entry of the response is logged together with the table
                // number and control type.
                LogHelper.WriteInfoLog(typeof(APITestHardwareFourControl), string.Format("formalHardwareFourControl tableNo【{0}】 controlType【{1}】 data【{2}】", tableNo, controlType, WebSystemManager.getDicValue(dic, "data")));
            }
            else if (resultCode == "10002")
            {
                //查询台号关联的灯设备
                base_four_lamp_association model = BaseDeviceInfoManager.Instance.GetDksbModelByCzzlNo(tableNo);
                // The local lamp association for this table is removed only when the lookup finds
                // one. A null result skips the delete, and message is still set below.
                if (model != null)
                {
                    // Deletes the association by its pk, and the method still returns false with
                    // the server's message.
                    BaseDeviceInfoManager.Instance.dksbDelete(model.pk);
                }
                //err
                message = WebSystemManager.getDicValue(dic, "msg");
            }
            else
            {
                //err
                message = WebSystemManager.getDicValue(dic, "msg");
            }
            // Only code "0" returns true. Code "10002" and all other codes return false.
            return result;
        }

    }
}
