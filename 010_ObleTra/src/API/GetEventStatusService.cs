/*
 * Wraps two GET calls to the remote API, one that reads an event and one that reports one, and
 * both follow the same three steps. First they check the arguments in order and record the first
 * blank one in message. Next they send the request, which happens only when
 * LogicValueRelatedManager.IsDebugToExc() returns true. Last they parse the JSON reply into a
 * dictionary and read its code. Both put the arguments straight into the data query parameter as
 * unescaped JSON, with the key code under tzxKeyCode. GetEventStatus copies the raw reply into
 * result and accepts only a two-entry reply, while resetEventStatus returns true only for code "1"
 * and leaves the server's message in message.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API
{
    public class GetEventStatusService
    {
        /// <summary>
        /// 获取事件
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEventStatus(string type,string no,string zenrarenKeyCode,string shortPass,ref string message,ref string result)
        {
            // RecvResult is never set to true in this method; the success path returns true
            // directly from the result block.
            bool RecvResult = false;
            Dictionary<string, object> dic;
            string Api_data = null;
            Dictionary<string, object> resultDic = null;
            string RecvResultStr = null;

            #region 取基础设置
            // Only the first failing check is reported, in the order type, no, zenrarenKeyCode,
            // shortPass; a value made only of whitespace counts as blank.
            do
            {
                if (string.IsNullOrWhiteSpace(type))
                {
                    message = "type不能空";
                    break;
                }

                if (string.IsNullOrWhiteSpace(no))
                {
                    message = "no不能空";
                    break;
                }

                if (string.IsNullOrWhiteSpace(zenrarenKeyCode))
                {
                    message = "zenrarenKeyCode不能空";
                    break;
                }

                if (string.IsNullOrWhiteSpace(shortPass))
                {
                    message = "shortPass不能空";
                    break;
                }

                dic = new Dictionary<string, object>();
                dic.Add("type", type); 
                dic.Add("zenrarenKeyCode", zenrarenKeyCode);
                dic.Add("no", no);
                dic.Add("shortPass", shortPass);


                // Sent under the key zenrarenKeyCode, not zenrarenKeyCode; the values go in
                // unescaped.
                Api_data = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
                + "/api?data={%22type%22:%22"+type+"%22,%22tzxKeyCode%22: %22" + zenrarenKeyCode + "%22,%22no%22: %22" + no + "%22,%22shortPass%22: %22" + shortPass + "%22}";

            } while (LogicValueRelatedManager.IsDebugToExc());
            #endregion

            ///更新获取司磅数据状态
            ///最后做数据处理
            RecvResult = false;            

            string RecvResultApiInfo;

            #region 调用接口
            do
            {
                // No request is sent unless IsDebugToExc() is true. Without it RecvResultStr stays
                // null, and the next check reports the request-failure message.
                if (LogicValueRelatedManager.IsDebugToExc())
                {
                    RecvResultStr = HttpRequestManager.HttpGetRequest(Api_data);
                }

                ///请求返回异常
                if (RecvResultStr == null)
                {
                    message = "请求返回异常！";
                    break;
                }

                ///解析JSON
                resultDic = JsonHelper.FromJson<Dictionary<string, object>>(RecvResultStr);

                ///返回解析是否为空
                if (resultDic == null)
                {
                    message = "通过API返回数据解析失败！";
                    break;
                }

                ///重新组合数据
                if (RecvResultStr != null)
                {
                    RecvResultApiInfo = Api_data + "||返回：" + RecvResultStr;
                }
                else
                {
                    RecvResultApiInfo = Api_data + "||返回Null";
                }
                // Only replies that parsed into a dictionary reach this log, written under the
                // PresetDataImplementation type; null or unparseable replies leave no log entry
                // from this method.
                LogHelper.WriteDebugLog(typeof(PresetDataImplementation), RecvResultApiInfo);
            } while (false);
            #endregion

            ///返回结果处理
            do
            {
                // A null dictionary means the request or the parse failed, and message already
                // says why.
                if (resultDic == null)
                {
                    break;
                }

                // result receives the raw reply text as soon as it parses, so the caller gets it
                // even when the checks below reject the reply.
                result = RecvResultStr;
                
                ///验证返回规则
                if (resultDic.Count != 2)
                {
                    // The reply must hold exactly two entries, such as code and message; a reply
                    // with a third field, for example a data object, is rejected here with result
                    // already set.
                    message = "通过返回数据无法验证标准";
                    break;
                }

                ///返回执行结果
                string code = resultDic["code"].ToString();

                ///请求成功
                if (code == "1")
                {
                    // On code "1" the server's message is returned and the call returns true.
                    message = resultDic["message"].ToString();
                    return true;
                }

                message = "未知返回类型" + resultDic.ToString() + "";
                // Reached for any code other than "1", for example "0". A two-entry reply without
                // a code key never gets here, because the code lookup above throws
                // KeyNotFoundException.
                break;
            } while (LogicValueRelatedManager.IsDebugToExc());

            // Any reply other than code "1" returns false; callers must judge the reason from
            // message and result.
            RecvResult = false;
            return RecvResult;
        }
        
        /// <summary>
        /// 上报事件
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool resetEventStatus(string type,long id,string no,string zenrarenKeyCode, string shortPass,string eventKey,ref string message,ref string result)
        {
            bool RecvResult = false;
            Dictionary<string, object> dic;
            string Api_data = null;
            Dictionary<string, object> resultDic = null;
            string RecvResultStr = null;

            #region 取基础设置
            // Checks run in the order id, type, no, zenrarenKeyCode, shortPass, eventKey; an id of
            // 0 or -5 fails the first check whatever the strings hold.
            do
            {
                if (id <= 0)
                {
                    message = "id不能小于1";
                    break;
                }

                if (string.IsNullOrWhiteSpace(type))
                {
                    message = "type不能空";
                    break;
                }

                if (string.IsNullOrWhiteSpace(no))
                {
                    message = "no不能空";
                    break;
                }

                if (string.IsNullOrWhiteSpace(zenrarenKeyCode))
                {
                    message = "zenrarenKeyCode不能空";
                    break;
                }

                if (string.IsNullOrWhiteSpace(shortPass))
                {
                    message = "shortPass不能空";
                    break;
                }

                if (string.IsNullOrWhiteSpace(eventKey))
                {
                    message = "eventKey不能空";
                    break;
                }

                dic = new Dictionary<string, object>();
                dic.Add("id", id);
                dic.Add("type", type);
                dic.Add("zenrarenKeyCode", zenrarenKeyCode);
                dic.Add("no", no);
                dic.Add("shortPass", shortPass);
                dic.Add("eventKey", eventKey);

                // id goes in as a bare JSON number and the strings between quotes, all unescaped,
                // so id 42 yields ...%22id%22:42,%22eventKey%22:... in the URL.
                Api_data = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
                + "/api?data={%22type%22:%22" + type + "%22,%22tzxKeyCode%22: %22" + zenrarenKeyCode + "%22,%22no%22: %22" + no + "%22,%22shortPass%22: %22" + shortPass + "%22,%22id%22:" + id + ",%22eventKey%22: %22" + eventKey + "%22}";

            } while (LogicValueRelatedManager.IsDebugToExc());
            #endregion

            ///更新获取司磅数据状态
            RecvResult = false;

            string RecvResultApiInfo;

            #region 调用接口
            do
            {
                // As in GetEventStatus, the request depends on IsDebugToExc(); without it the
                // reply stays null and the request-failure message is set.
                if (LogicValueRelatedManager.IsDebugToExc())
                {
                    RecvResultStr = HttpRequestManager.HttpGetRequest(Api_data);
                }

                ///请求返回异常
                if (RecvResultStr == null)
                {
                    message = "请求返回异常！";
                    break;
                }

                ///解析JSON
                resultDic = JsonHelper.FromJson<Dictionary<string, object>>(RecvResultStr);

                ///返回解析是否为空
                if (resultDic == null)
                {
                    message = "通过API返回数据解析失败！";
                    break;
                }

                ///重新组合数据
                if (RecvResultStr != null)
                {
                    RecvResultApiInfo = Api_data + "||返回：" + RecvResultStr;
                }
                else
                {
                    RecvResultApiInfo = Api_data + "||返回Null";
                }
                LogHelper.WriteDebugLog(typeof(PresetDataImplementation), RecvResultApiInfo);
            } while (false);
            #endregion

            ///返回结果处理
            do
            {
                if (resultDic == null)
                {
                    break;
                }

                // There is no entry-count check here. A code stored as any non-string object is
                // turned into text in message, and the call returns false.
                if (!(resultDic["code"] is string))
                {
                    message = WebSystemManager.getDicValue(resultDic, "code");
                    break;
                }

                ///返回执行结果
                string code = resultDic["code"].ToString();

                ///成功            
                if (code == "1")
                {
                    // On code "1" the server's message is kept and RecvResult becomes true; any
                    // other string code also copies the server's message, but RecvResult stays
                    // false.
                    message = resultDic["message"].ToString();
                    RecvResult = true;
                    break;
                }

                ///错误
                message = resultDic["message"].ToString(); ;
            } while (LogicValueRelatedManager.IsDebugToExc());

            // result is not written by this method, so callers read success from the return value
            // and the reason from message.
            return RecvResult;
        }
    }
}
