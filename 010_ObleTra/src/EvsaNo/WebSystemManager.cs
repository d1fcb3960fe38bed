/*
 * Tracks whether this installation's shop may upload to a web service, and runs a background
 * request that reads one server parameter. checkOpenWebSystem compares the stored shop
 * registration, the stored authorisation record and the first boss status record. Only when all
 * three agree does it set the authorisation fields and start heartbeat_thread. That thread posts a
 * getSysParam request, logged through a record made by GetWebSjscj, and parseResponseData writes
 * the outcome onto that record. All state lives in one static instance reached through Instance,
 * whose getter also refreshes the static API address on each read.
 */
#region 命名空间

using System;
using System.Collections.Generic;
using ObleTra.API;
using System.Threading;
using System.Linq;
using ObleTra.Common;

using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.Login;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.WebUploadRecordManagement;

using GarviTro.VersionManager;

using QuaviNex.Log;

#endregion

namespace ObleTra.EvsaNo
{
    public partial class WebSystemManager
    {
        #region 单例模式

        /// <summary>
        /// 单例模式
        /// </summary>
        public static string ZENRAREN_HTTP_API_PROTOCOL;
        /// <summary>
        /// Overwritten with BaseWebManager's address on every Instance read and by
        /// InitEnvirmentPlat, so it reflects the latest read rather than a fixed setting.
        /// </summary>
        public static string ZENRAREN_HTTP_API_ADDRESS;
        private static WebSystemManager _instance;
        public static WebSystemManager Instance
        {
            get
            {
                // Side effect: each access to Instance re-reads the web address, not only the
                // first one.
                ZENRAREN_HTTP_API_ADDRESS = BaseWebManager.GetWebURLAddress();
                return _instance;
            }
        }

        #endregion

        #region 枚参定义

        private string _cCode;
        private string _sCode;
        /// <summary>
        /// Set from the authorisation record or reset to 0; isAllowUpload treats only the value 1
        /// as permission.
        /// </summary>
        private int _FW_status; //i_fw_status  授权状态
        /// <summary>
        /// Parsed from the boss status record's v_status text; isBossAllowUpload treats only 1 as
        /// permission, and every mismatch path resets it to 0.
        /// </summary>
        private int _boss_status;
        private string _appid;
        /// <summary>
        /// Written by the heartbeat from the server's "ztsc" parameter, converted to int; stays 0
        /// until a successful response arrives.
        /// </summary>
        public static int ztsc;
        public static string m_strTXTPath;

        public static bool IsStaffAppStatus = true;

        #endregion

        #region Property


        #endregion

        #region  值属性

        #endregion

        #region  类构造函数

        /// <summary>
        /// Static field initializers run before this body, so the fields assigned here overwrite
        /// them. _instance is created last, after the shared statics are set.
        /// </summary>
        static WebSystemManager()
        {
            // The address BaseWebManager gives already holds its scheme ("http://host:port/").
            ZENRAREN_HTTP_API_PROTOCOL = "";
            ZENRAREN_HTTP_API_ADDRESS = "";
            ztsc = 0;
            _Threadheartbeat = null;
            heartbeatInterval = 10;
            _instance = new WebSystemManager();
        }

        #endregion

        #region  默认构造函数


        /// <summary>
        /// Starts with empty codes and both statuses at 0, so neither permission check passes until
        /// checkOpenWebSystem or getCCodeAndSCode fills them.
        /// </summary>
        public WebSystemManager()
        {
            _cCode = "";
            _sCode = "";
            _FW_status = 0;
            _boss_status = 0;
            _appid = null;
        }
        #endregion

        #region 枚参类型

        #endregion

        #region 此类静态方法
        /// <summary>
        /// Returns null for a null or empty dictionary, an empty key, a missing key or a null
        /// value; otherwise the value's ToString(). Callers compare the result to strings such as
        /// "0" and "ztsc", so null simply fails the match.
        /// </summary>
        public static string getDicValue(Dictionary<string, object> indentDic, string key)
        {
            if (indentDic == null || indentDic.Count == 0 || string.IsNullOrEmpty(key))
                return null;
            if (!indentDic.ContainsKey(key))
                return null;
            if (indentDic[key] == null)
                return null;
            return indentDic[key].ToString();
        }

        #endregion

        #region 与此类有关的方法
        /// <summary>
        /// Lazy: if no code is cached it loads both codes from the stored authorisation record. If
        /// that load fails, an empty string is returned again and the next call retries.
        /// </summary>
        public string getScode()
        {
            if (string.IsNullOrEmpty(_sCode))
            {
                getCCodeAndSCode();
            }
            return _sCode;
        }
        public string getCcode()
        {
            if (string.IsNullOrEmpty(_cCode))
            {
                getCCodeAndSCode();
            }
            return _cCode;
        }
        /// <summary>
        /// 服务端被允许上传返回true
        /// </summary>
        /// <returns></returns>
        public bool isAllowUpload()
        {
            bool isAllow = false;
            if (!string.IsNullOrEmpty(_sCode))
            {
                if (_FW_status == 1)
                    isAllow = true;
            }

            return isAllow;
        }
        /// <summary>
        /// 服务端被允许上传返回true
        /// </summary>
        /// <returns></returns>
        public bool isBossAllowUpload()
        {
            bool isAllow = false;
            if (!string.IsNullOrEmpty(_sCode))
            {
                if (_boss_status == 1)
                    isAllow = true;
            }
            return isAllow;
        }
        /// <summary>
        /// On a missing record or an empty code it returns false and leaves all cached fields as
        /// they were. The two codes and _FW_status are set together only on success.
        /// </summary>
        public bool getCCodeAndSCode()
        {
            GarviTro.web_fw _webFwModel = (GarviTro.web_fw)WebUploadRecordManager.Instance.GetWebFwModel();
            if (_webFwModel == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(_webFwModel.v_ccode) || string.IsNullOrEmpty(_webFwModel.v_scode))
            {
                return false;
            }
            _cCode = (String)_webFwModel.v_ccode;
            _sCode = (String)_webFwModel.v_scode;

            // i_fw_status is nullable; .Value throws InvalidOperationException if the record has
            // no status.
            _FW_status = _webFwModel.i_fw_status.Value;

            return true;
        }
        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        public long getTimeSpanTicks()
        {
            long timeSpan;
            DateTime timeNow = System.DateTime.Now;
            DateTime timeZero = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Tick difference divided by 10,000 gives milliseconds, since one tick is 100 ns; for
            // example, 10,000,000 ticks (one second) becomes 1000. DateTime.Now is local clock
            // time.
            timeSpan = (timeNow.Ticks - timeZero.Ticks) / 10000;  //毫秒数
            return timeSpan;

        }
        /// <summary>
        /// 检查软件的授权信息是否已经开通，并初始化数据
        /// </summary>
        public void checkOpenWebSystem()
        {
            GarviTro.web_fw web_fw = null;

            GarviTro.boss_data_status webBossStatus = null;
            GarviTro.sys_shop_reg_info shopInfo = (GarviTro.sys_shop_reg_info)SoftShopManagement.Instance.GetShopInfoModel();

            // No shop number means the shop is not registered yet; any stored authorisation record
            // is deleted and nothing is started.
            if (shopInfo == null || string.IsNullOrEmpty(shopInfo.v_shop_no))  //判断是否为第一次使用
            {
                web_fw = (GarviTro.web_fw)WebUploadRecordManager.Instance.GetWebFwModel();
                if (web_fw != null)
                {
                    WebUploadRecordManager.Instance.DeleteWebFwModel(web_fw.pk);
                }
                return;
            }

            web_fw = (GarviTro.web_fw)WebUploadRecordManager.Instance.GetWebFwModel();
            // An authorisation record that belongs to a different shop number counts as not
            // authorised: both statuses and the code are cleared.
            if (web_fw == null || web_fw.v_scode != shopInfo.v_shop_no)//获取授权码发生变化的时候
            {
                _boss_status = 0;
                _FW_status = 0;
                _sCode = "";
                return;
            }

            // Only the first boss status record is checked, and its v_dog_id must match the shop
            // number too.
            webBossStatus = BossManager.Instance.GetBossStatusModelList().FirstOrDefault();
            if (webBossStatus == null || webBossStatus.v_dog_id != shopInfo.v_shop_no)
            {
                _boss_status = 0;
                _FW_status = 0;
                _sCode = "";
                return;
            }

            _boss_status = GarviTro.Common.DataExtensions.ConvertStringToInt(webBossStatus.v_status);
            _FW_status = web_fw.i_fw_status.Value;
            _sCode = shopInfo.v_shop_no;

            if (string.IsNullOrEmpty(_sCode))
            {
                LogHelper.WriteDebugLog(typeof(WebSystemManager), "授权码为空");
                return;
            }

            // Either permission alone is enough to start the heartbeat.
            if (isAllowUpload() || isBossAllowUpload())
            {
                Instance.heartbeat_thread(_sCode);
            }
            else
            {
                LogHelper.WriteDebugLog(typeof(WebSystemManager), "未开通上传权限");
            }
        }

        private static Thread _Threadheartbeat = null;
        /// <summary>
        /// A new thread is started only when none exists or the previous one has Stopped, so
        /// repeated checkOpenWebSystem calls never run two heartbeats at once. An empty code clears
        /// _FW_status and starts nothing.
        /// </summary>
        private void heartbeat_thread(String appCode)
        {
            if (string.IsNullOrEmpty(appCode))
            {
                LogHelper.WriteDebugLog(typeof(WebSystemManager), "传入授权码为空");
                _FW_status = 0;
                return;
            }

            _sCode = appCode;

            if (_Threadheartbeat != null && _Threadheartbeat.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            _Threadheartbeat = new Thread(new ParameterizedThreadStart(heartbeat_run));
            _Threadheartbeat.Start("");
        }

        /// <summary>
        /// Performs one request per thread start: record → POST → record update → ztsc. Any null or
        /// empty response, non-"0" code or empty data list ends it after logging.
        /// </summary>
        private void heartbeat_run(Object state)
        {
            HttpRequestParam param = new HttpRequestParam();
            // Type 3 communication record, created with status 0; parseResponseData later sets its
            // status and return text.
            param.jlModel = GetWebSjscj(3, "", 0);

            List<string> keyList = new List<string>();
            keyList.Add("ztsc");
            string[] keys = keyList.ToArray();

            Dictionary<string, object> paramDic = new Dictionary<string, object>();
            paramDic.Add("keys", keys);
            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(paramDic);
            param.jsonParam = jsonParam;

            string address = BaseWebManager.GetWebURLAddress();
            // The protocol prefix is empty, because the address already carries its scheme.
            string url = ZENRAREN_HTTP_API_PROTOCOL + address + "/api/getSysParam";
            LogHelper.WriteDebugLog(typeof(WebSystemManager), "url:" + url + " param:" + jsonParam);

            string resultString = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(WebSystemManager), "url:" + url + " result:" + resultString);

            if (resultString == null)
                return;

            Dictionary<string, object> resultDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(resultString);
            if (resultDic == null || resultDic.Count == 0)
            {
                LogHelper.WriteDebugLog(typeof(WebSystemManager), "返回数据[" + (resultDic == null ? null : resultDic.ToString()) + "]");
                return;
            }

            // Runs before the code check, so failed responses are also written to the
            // communication record with status 2.
            Instance.parseResponseData(resultString, param);

            string code = getDicValue(resultDic, "code");
            if (code != "0")
            {
                string msg = getDicValue(resultDic, "msg");
                LogHelper.WriteDebugLog(typeof(WebSystemManager), "code:" + code + " msg:" + msg);
                return;
            }

            List<Dictionary<string, object>> dataList = QuaviNex.Common.JsonHelper.FromJson<List<Dictionary<string, object>>>(getDicValue(resultDic, "data"));
            if (dataList == null || dataList.Count == 0)
            {
                LogHelper.WriteDebugLog(typeof(WebSystemManager), "无数据[" + resultDic.ToString() + "]");
                return;
            }

            foreach (Dictionary<string, object> item in dataList)
            {
                string key = getDicValue(item, "key");
                if (key != "ztsc")
                    continue;

                GarviTro.web_fw webFw = (GarviTro.web_fw)WebUploadRecordManager.Instance.GetWebFwModel();
                // Without a stored authorisation record the value is ignored and the loop ends.
                if (webFw == null)
                    return;

                ztsc = GarviTro.Common.DataExtensions.ConvertStringToInt(getDicValue(item, "value"));
                // A new ztsc value triggers a fetch of the web update data version.
                APIGetUpdateData.getWebUpdateDataVersion();
            }
        }

        public static int heartbeatInterval;

        /// <summary>
        /// Maps the current software version number to an app id. Versions outside the listed cases
        /// leave _appid as it was: null on a fresh instance, or the last id set.
        /// </summary>
        public string getAppid()
        {
            VersionManage versionManage = new VersionManage();
            SoftVersionType softVersion = versionManage.CurrentSoftVersion;
            switch ((int)softVersion)
            {
                case 12:
                    _appid = "APPID_PLACEHOLDER_12";
                    break;
                case 13:
                    _appid = "APPID_PLACEHOLDER_13";
                    break;
                case 14:
                    _appid = "APPID_PLACEHOLDER_14";
                    break;
                case 15:
                    _appid = "APPID_PLACEHOLDER_15";
                    break;
                case 19:
                    _appid = "APPID_PLACEHOLDER_19";
                    break;
                case 21:
                    _appid = "APPID_PLACEHOLDER_21";
                    break;
            }
            return _appid;
        }

        /// <summary>
        /// Returns the response's "code" as text, or "" when the input is empty, param is null, the
        /// JSON does not parse or no code is present. It also updates the request's record: status
        /// 1 for code "0", else 2; the message is kept in v_return.
        /// </summary>
        public string parseResponseData(string resultString, HttpRequestParam param)
        {
            Dictionary<string, object> returnDataDic = null;
            string retvalue = "";
            string returnMsg = "";

            if (string.IsNullOrEmpty(resultString) || param == null)
                return "";

            returnDataDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(resultString);
            if (returnDataDic == null || !returnDataDic.ContainsKey("code"))
                return "";

            retvalue = returnDataDic["code"].ToString();
            if (returnDataDic.ContainsKey("msg"))
            {
                returnMsg = returnDataDic["msg"].ToString();
            }

            if (param.jlModel != null)
            {
                if (retvalue == "0")
                {
                    param.jlModel.i_status = 1;
                }
                else
                {
                    param.jlModel.i_status = 2;
                }

                try
                {
                    // Caps the stored message at 800 characters: a 1000-character msg keeps only
                    // its first 800.
                    if (returnMsg.Length > 800)
                    {
                        param.jlModel.v_return = returnMsg.Substring(0, 800);
                    }
                    else
                    {
                        param.jlModel.v_return = returnMsg;
                    }
                }
                catch (Exception)
                { }
                try
                {
                    // Only records of type 165 also keep the request JSON in v_mark, capped at 800
                    // characters the same way.
                    if (param.jlModel.i_type == 165)
                    {
                        if (string.IsNullOrEmpty(param.jsonParam) == false && param.jsonParam.Length > 800)
                        {
                            param.jlModel.v_mark = param.jsonParam.Substring(0, 800);
                        }
                        else
                        {
                            param.jlModel.v_mark = param.jsonParam;
                        }
                    }
                }
                catch (Exception)
                { }

                // Storage failures are swallowed, so the caller still gets the response code even
                // if the record cannot be saved.
                try
                {
                    WebUploadRecordManager.Instance.UpdateWebSjscjl(param.jlModel);
                }
                catch (Exception)
                { }
            }

            return retvalue;
        }

        /// <summary>
        /// 去除空键对象
        /// </summary>
        public static void RemoveNullKey(ref Dictionary<string, object> dic)
        {
            string keys = "";
            // Returns early when no value is null, skipping the key scan.
            int nullCount = dic.Where(t => t.Value == null).Count();
            if (nullCount == 0)
            {
                return;
            }
            //遍历message对象;
            foreach (string key in dic.Keys)
            {
                //判断值为空 则删除
                if (dic[key] == null || dic[key].ToString() == null)
                {
                    // Keys are gathered first and removed afterwards, because removing from a
                    // Dictionary while enumerating its Keys throws InvalidOperationException.
                    // Example: {a:null, b:1} gives "a,", split to ["a"], so only "a" is removed.
                    keys = keys + key + ",";
                }
            }
            //调用移除
            string[] deleteKey = keys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < deleteKey.Length; i++)
            {
                string key = deleteKey[i];
                dic.Remove(key);
            }
        }
        /// <summary>
        /// 生成消息编号
        /// </summary>
        /// <param name="msgId">请求主键</param>
        /// <returns>消息编号</returns>
        public static string getMsgId(string msgId)
        {
            // Prefixes the request key with the shop code, which may trigger a lazy load: code
            // "S1" and msgId "42" give "S1_42".
            string returnStr = Instance.getScode() + "_" + msgId;
            return returnStr;
        }

        /// <summary>
        /// 初始化接口地址
        /// </summary>
        public void InitEnvirmentPlat()
        {
            // Same refresh that each Instance read performs; kept as an explicit call.
            ZENRAREN_HTTP_API_ADDRESS = BaseWebManager.GetWebURLAddress();
        }

        /// <summary>
        /// 生成通信记录并写入数据库(web_sjscjl)
        /// </summary>
        /// <param name="rCSynUploadEnum">通信类型</param>
        /// <param name="v_info">通信参数说明</param>
        /// <param name="i_way">通信方式</param>
        /// <returns></returns>
        public GarviTro.web_sjscjl GetWebSjscj(int rCSynUploadEnum, string v_info = "", int i_way = 0)
        {
            // The record starts at status 0 with the logged-in operator and current time. It is
            // returned so parseResponseData can later set its result.
            GarviTro.web_sjscjl webSjscjlModel = new GarviTro.web_sjscjl();
            webSjscjlModel.i_status = 0;
            webSjscjlModel.t_create_time = DateTime.Now;
            webSjscjlModel.i_operator_pk = LoginManager.Instance.getLoginerUserPK();
            webSjscjlModel.v_operator_name = LoginManager.Instance.getLoginerUserName();
            webSjscjlModel.i_way = i_way;
            webSjscjlModel.i_type = rCSynUploadEnum;
            webSjscjlModel.v_info = v_info;
            // Earlier records of the same type and info are deleted before the new one is added,
            // so one record per type and info pair is kept.
            WebUploadRecordManager.Instance.DeleteWebSjscjlByType(rCSynUploadEnum, v_info);
            WebUploadRecordManager.Instance.AddWebSjscjl(webSjscjlModel);
            return webSjscjlModel;
        }

        #endregion

        #region 与此类无关的方法

        #endregion
    }
}
