/*
 * Keeps one in-process session with a remote boss-assistant service and decides whether data may
 * be uploaded to it. checkOpenBossAssistant first restores the session id, message id and status
 * from a locally stored, encoded record. It then calls getBossStatus, which sends the dog id and
 * configured MAC to the service on a new thread. requestBossStatus and saveBossStatus write the
 * reply back into the instance fields, the local status record and two system parameters.
 * isAllowUpload reads those same fields to gate uploads. Static helpers read response
 * dictionaries, judge response codes, cache operator numbers and remove local records after a
 * successful upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Runtime.CompilerServices;
using JalvaRex.API.Common;
using JalvaRex.API.BussinessTime;
using JalvaRex.API.ShiftWork;
using QuaviNex.Log;


namespace JalvaRex
{
    /// <summary>
    /// 老板助手管理类
    /// </summary>
    public class BossManager
    {
        /// <summary>
        /// Every request URL is protocol + address + path + an API method name joined with no
        /// separator, so the path must keep its leading slash. These are mutable statics, and the
        /// Instance getter may rewrite the protocol.
        /// </summary>
        public static string ZENRAREN_HTTP_API_PROTOCOL = "http://";
        public static string ZENRAREN_HTTP_API_ADDRESS = "api.tzxcp.com";
        public static string ZENRAREN_HTTP_API_PATH = "/api/manager/clientdo.ashx";
        public static string ZENRAREN_HTTP_API_SHIFT_WORK = "shiftWork";

        // 会话标识串
        private string sessionId;
        // 消息id
        private string msgId;
        // 加密狗ID
        private string registerDogId;
        // 当前数据上传状态 1:连接中 2：离线 3，关闭状态
        private string uploadstatus = "1";
        // Mac Address
        private string strMacAddress = "";

        /// <summary>
        /// Process-wide cache from operator primary key to operator number, filled by
        /// getOperatorNo. It holds only lookups that succeeded, so failed lookups are retried on
        /// later calls.
        /// </summary>
        private static Dictionary<int, string> userIdDic = new Dictionary<int, string>();

        public UploadFailedDataDelegate delegateUploadFailedData;

        public delegate void UploadFailedDataDelegate();

        /// <summary>
        /// Created eagerly when the type initializes. Every caller shares this one object, and with
        /// it the session fields above.
        /// </summary>
        private static BossManager _instance = new BossManager();

        public static BossManager Instance { [MethodImpl(MethodImplOptions.NoInlining)] get
        {
            if (QuaviNex.Common.GetSystemInfo.getCurrentXPSystem())
            {
                ZENRAREN_HTTP_API_PROTOCOL = "https://";
            }
            return _instance; 
        } }

        /// <summary>
        /// 是否打开老板助手（门店未注册 则不能打开）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void checkOpenBossAssistant()
        {
            // Without a registered shop number there is no dog id to send, so the method returns
            // without touching the session state.
            GarviTro.sys_shop_reg_info regInfo =
                (GarviTro.sys_shop_reg_info)(GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.
                    GetShopInfoModel());

            if (regInfo == null || string.IsNullOrEmpty(regInfo.v_shop_no))
            {
                return;
            }

            // 门店已经注册
            registerDogId = regInfo.v_shop_no;

            if (string.IsNullOrEmpty(registerDogId))
            {
                return;
            }

            // 会话标识串为空时，从本地保存的状态中恢复
            if (sessionId == null)
            {
                // Only the first stored status row is used. Its fields are stored encoded, so each
                // one is decoded before it goes into memory. Empty fields leave the in-memory
                // value as it was.
                GarviTro.boss_data_status bossStatusModel =
                    GarviTro.BLL.BossManagerment.BossManager.Instance.GetBossStatusModelList().FirstOrDefault();

                if (bossStatusModel != null)
                {
                    if (!string.IsNullOrEmpty(bossStatusModel.v_ss_id))
                    {
                        sessionId = QuaviNex.Common.CEncoder.Decode(bossStatusModel.v_ss_id);
                    }
                    // 上传业务ID
                    if (!string.IsNullOrEmpty(bossStatusModel.v_business_id))
                    {
                        msgId = QuaviNex.Common.CEncoder.Decode(bossStatusModel.v_business_id);
                    }

                    if (!string.IsNullOrEmpty(bossStatusModel.v_status))
                    {
                        uploadstatus = QuaviNex.Common.CEncoder.Decode(bossStatusModel.v_status);
                    }
                }
            }

            // 没有状态时默认为连接中
            if (string.IsNullOrEmpty(uploadstatus))
            {
                uploadstatus = "1";
            }

            // Restoring from the local record is followed by a server refresh. That refresh runs
            // on its own thread, so the fields restored here may be replaced a little later.
            BossManager.Instance.getBossStatus(registerDogId);
        }

        /// <summary>
        /// Returns the MAC value from the [Boss] section of Boss_Config.ini in the application base
        /// directory. A non-empty result is cached in strMacAddress. A read that fails or returns
        /// empty leaves the cache empty, so the next call reads the file again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getMacAddress()
        {
            if (string.IsNullOrEmpty(strMacAddress))
            {
                try
                {
                    QuaviNex.Common.IniFileManager iniFile =
                        new QuaviNex.Common.IniFileManager(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Boss_Config.ini"));
                    strMacAddress = iniFile.iniReadValue("Boss", "Mac");
                }
                catch
                {

                }
            }
            return strMacAddress;
        }


        /// <summary>
        /// 是否允许上传老板助手数据
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool isAllowUpload()
        {
            // Uploading needs a dog id, a session id and a status, and the status must not be "3".
            // For example, status "2" with a session gives true, and status "3" gives false even
            // when a session exists.
            if (string.IsNullOrEmpty(registerDogId))
            {
                return false;
            }

            if (string.IsNullOrEmpty(sessionId))
            {
                return false;
            }

            if (string.IsNullOrEmpty(uploadstatus))
            {
                return false;
            }

            // 关闭的时候不允许上传
            if (uploadstatus != "3")
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 获取老板助手服务器连接状态
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int getBossSisStatus()
        {
            // Returns 0 whenever there is no dog id or no session. Otherwise the stored status
            // string is converted to an int, so "2" gives 2.
            if (string.IsNullOrEmpty(registerDogId) || string.IsNullOrEmpty(sessionId))
            {
                return 0;
            }
            return QuaviNex.Common.ToolsFunction.stringToInt(uploadstatus);
        }

        /// <summary>
        /// 设置账单编号
        /// </summary>
        /// <param name="megId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getMsgId(string megId)
        {
            // Joins the service-assigned message id and the caller's id with an underscore: msgId
            // "B7" and megId "123" give "B7_123". A null msgId concatenates as empty, giving
            // "_123".
            return msgId + "_" + megId;
        }

        /// <summary>
        /// 获取会话ID
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getSessionId()
        {
            // Reads the field through the static singleton rather than the current instance. Both
            // are the same object as long as no other instance is created.
            return BossManager._instance.sessionId;
        }

        /// <summary>
        /// Decrements the stored client count when this client leaves. Nothing happens unless
        /// uploads are currently allowed and a status row exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void logoutSystem()
        {
            if (!isAllowUpload())
            {
                return;
            }

            GarviTro.boss_data_status status =
                GarviTro.BLL.BossManagerment.BossManager.Instance.GetBossStatusModelList().FirstOrDefault();

            if (status == null)
            {
                return;
            }

            // 客户端数量减一
            if (status.i_client > 0)
            {
                // A count that is already 0 is not decremented, but it still falls into the
                // clearing branch below.
                status.i_client = status.i_client - 1;
            }

            // 没有客户端时清除会话信息
            if (status.i_client <= 0)
            {
                // With a count of 2 the result is 1 and the session is kept. With a count of 1 the
                // result is 0, and both the stored ids and the in-memory session are cleared, so
                // isAllowUpload returns false afterwards.
                status.v_business_id = null;
                status.v_ss_id = null;
                sessionId = null;
            }

            GarviTro.BLL.BossManagerment.BossManager.Instance.UpdateBossStatus(status);
        }

        /// <summary>
        /// 添加通用参数
        /// </summary>
        /// <param name="jsonDic"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addCommonParam(Dictionary<string, object> jsonDic)
        {
            if (jsonDic == null)
            {
                return;
            }
            // Dictionary.Add throws if "SessionID" is already present, so the caller's dictionary
            // must not contain that key yet. A null session id is added as a null value.
            jsonDic.Add("SessionID", sessionId);
        }


        /// <summary>
        /// 最后的上传老板助手数据
        /// </summary>
        /// <param name="param">上传的参数，里面含有DB的其他，所以使用成功后需要删除</param>
        /// <param name="isSuccess">是否上传成功</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void fixedUploadBossDataResponse(JalvaRex.API.Common.HttpRequestParam param, bool isSuccess)
        {
            // A null param or a null msgId means nothing is done. A failed upload also leaves the
            // local record in place. Only a successful upload deletes the record, identified by
            // param.jlModel.pk.
            if (param == null || param.msgId == null)
            {
                return;
            }

            if (isSuccess)
            {
                // 如果上传老板数据成功，则删除本地数据
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(param.jlModel.pk);
            }
        }

        /// <summary>
        /// 获取字典里边的值。
        /// </summary>
        /// <param name="indentDic"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getDicValue(Dictionary<string, object> indentDic, string key)
        {
            // Null, empty or missing input and a null value all return null. Any other value is
            // returned through ToString, so a nested object comes back as whatever its ToString
            // produces.
            if (indentDic == null || indentDic.Count == 0 || string.IsNullOrEmpty(key))
            {
                return null;
            }
            if (!indentDic.ContainsKey(key))
            {
                return null;
            }
            if (indentDic[key] == null)
            {
                return null;
            }
            return indentDic[key].ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isHttpResponseSuccess(string code)
        {
            // Only the codes "1" and "101" count as success. Any other code, or an empty code, is
            // a failure.
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }

            if (code == "1")
            {
                return true;
            }

            if (code == "101")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 设置register加密狗的id
        /// </summary>
        /// <param name="strDogId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setRegisterDogId(string strDogId)
        {
            this.registerDogId = strDogId;
        }

        /// <summary>
        /// 设置营业时间
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetBussinessTime(string startTime, string endTime)
        {
            bool result = false;
            string paramJson;
            // The payload carries the current sessionId, so the call is meant to follow a
            // successful session fetch. A null sessionId is serialized as is.
            BusinessTimeParam param = new BusinessTimeParam();
            param.sessionId = sessionId;
            param.startTime = startTime;
            param.endTime = endTime;
            paramJson = QuaviNex.Common.JsonHelper.ToJson(param);

            if (string.IsNullOrEmpty(paramJson))
            {
                return result;
            }

            string apiUrl = BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS
                + BossManager.ZENRAREN_HTTP_API_PATH + APIMethodNameCollection.APIMETHODNAME_SET_BUSINESS;

            LogHelper.WriteDebugLog(typeof(BossManager), "设置营业时间接口:" + apiUrl);

            // The JSON body is posted synchronously, so the caller's thread waits for the reply.
            string resultData = QuaviNex.Core.HttpHelper.PostDataGetHtml(apiUrl, paramJson, true, null);

            LogHelper.WriteDebugLog(typeof(BossManager), "设置营业时间接口:" + apiUrl + ":返回数据:" + resultData);

            if (string.IsNullOrEmpty(resultData))
            {
                return result;
            }

            // The response is lowercased before the check, so "Success" and "SUCCESS" match too;
            // a reply without it gives false.
            if (!resultData.ToLower().Contains("success"))
            {
                return result;
            }

            // 请求成功
            result = true;

            return result;
        }

        /// <summary>
        /// 保存业务ID和加密狗ID到系统参数
        /// </summary>
        /// <param name="businessId"></param>
        /// <param name="dogId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveBusinessParameter(string businessId, string dogId)
        {
            // Upserts the "BossBusinessID" parameter. An existing row is written only when the
            // value changed, and the old and new values are logged. A missing row is created with
            // v_mac "all".
            GarviTro.sys_basic_parameter businessParam =
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel("BossBusinessID");

            if (businessParam != null)
            {
                string oldBusinessId = businessParam.v_value;
                if (oldBusinessId != businessId)
                {
                    businessParam.v_value = businessId;
                    GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsUpdate(businessParam);
                    LogHelper.WriteDebugLog(typeof(BossManager), "老板助手业务ID由" + oldBusinessId + "变更为" + businessId);
                }
            }
            else
            {
                GarviTro.sys_basic_parameter newBusinessParam = new GarviTro.sys_basic_parameter();
                newBusinessParam.v_key = "BossBusinessID";
                newBusinessParam.v_value = businessId;
                newBusinessParam.v_mac = "all";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(newBusinessParam);
            }

            // Same upsert as above, this time for the dog id under "BossDogID".
            GarviTro.sys_basic_parameter dogParam =
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel("BossDogID");

            if (dogParam != null)
            {
                string oldDogId = dogParam.v_value;
                if (oldDogId != dogId)
                {
                    dogParam.v_value = dogId;
                    GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsUpdate(dogParam);
                    LogHelper.WriteDebugLog(typeof(BossManager), "老板助手加密狗ID由" + oldDogId + "变更为" + dogId);
                }
            }
            else
            {
                GarviTro.sys_basic_parameter newDogParam = new GarviTro.sys_basic_parameter();
                newDogParam.v_key = "BossDogID";
                newDogParam.v_value = dogId;
                newDogParam.v_mac = "all";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(newDogParam);
            }
        }


        /// <summary>
        /// 获取老板助手状态
        /// </summary>
        /// <param name="paramDogId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void getBossStatus(string paramDogId)
        {
            // An empty dog id resets the status to "1" (connecting) and sends no request, so the
            // session fields are left untouched.
            if (string.IsNullOrEmpty(paramDogId))
            {
                LogHelper.WriteDebugLog(typeof(BossManager), "BossManager:DogId为空，不进行获取老板助手信息..." + paramDogId);
                uploadstatus = "1";
                return;
            }

            // The background thread reads registerDogId rather than the argument, so the argument
            // must be stored before the thread starts.
            this.registerDogId = paramDogId;

            LogHelper.WriteDebugLog(typeof(BossManager), "BossManager:获取老板助手信息开始...");

            // The empty-string argument is ignored by requestBossStatus. The caller returns at
            // once, and the session fields are updated later on the new thread.
            new Thread(new ParameterizedThreadStart(requestBossStatus)).Start("");

            LogHelper.WriteDebugLog(typeof(BossManager), "BossManager:获取老板助手信息线程已启动");
        }

        /// <summary>
        /// Runs on the thread started by getBossStatus. It posts the dog id and MAC, and on a
        /// success code it stores the status first and then the business and dog parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void requestBossStatus(object o)
        {
            LogHelper.WriteDebugLog(typeof(BossManager), "开始处理getBossStatus");

            if (string.IsNullOrEmpty(registerDogId))
            {
                LogHelper.WriteDebugLog(typeof(BossManager), "加密狗ID为空，不获取会话");
                return;
            }

            // The MAC comes from the ini file. If the file gives no value, an empty MAC is sent.
            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(new Dictionary<String, String>() { { "DogID", registerDogId }, { "Mac", getMacAddress() } });
            string apiUrl = BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + APIMethodNameCollection.APIMETHODNAME_GET_SESSIONID;
            LogHelper.WriteDebugLog(typeof(BossManager), "get接口的参数:" + apiUrl + ":请求参数:" + jsonParam);
            // A null reply stops processing, so the fields keep their previous values.
            string resultData = QuaviNex.Core.HttpHelper.PostDataGetHtml(apiUrl, jsonParam, true, null);
            LogHelper.WriteDebugLog(typeof(BossManager), "get接口的参数:" + apiUrl + ":返回数据长度:" + (resultData == null ? 0 : resultData.Length));
            if (resultData == null)
            {
                return;
            }
            Dictionary<string, object> jsonResultData =
                QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(resultData);

            if (jsonResultData == null || jsonResultData.Count == 0)
            {
                LogHelper.WriteDebugLog(typeof(BossManager), "将json变为字典失败:" + (jsonResultData == null ? null : jsonResultData.ToString()) + ",字典就无法进行操作了");
                return;
            }

            // Any result code other than "1" or "101" skips every save, but the end of processing
            // is still logged.
            if (isHttpResponseSuccess(getDicValue(jsonResultData, "Result")))
            {
                // saveBossStatus receives ResultData as text. Later in the same branch, that text
                // is parsed again separately to extract BusinessID and DogID.
                saveBossStatus(getDicValue(jsonResultData, "ResultData"));

                if (jsonResultData.ContainsKey("ResultData"))
                {
                    Dictionary<string, object> dicBusiness = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(
                        jsonResultData["ResultData"].ToString());

                    string businessId = getDicValue(dicBusiness, "BusinessID");

                    string dogId = getDicValue(dicBusiness, "DogID");

                    // System parameters are written only when the reply carries both ids, so a
                    // partial reply never overwrites one of them.
                    if (!string.IsNullOrEmpty(businessId) && !string.IsNullOrEmpty(dogId))
                    {
                        saveBusinessParameter(businessId, dogId);
                    }
                }
            }

            LogHelper.WriteDebugLog(typeof(BossManager), "处理getBossStatus结束");
        }


        /// <summary>
        /// Merges a status reply into the first local status row, or into a new row, and mirrors
        /// the status, session and business info into the instance fields. On first creation, or
        /// when the stored flag is 0, it also queues a full member and table upload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveBossStatus(string resultData)
        {
            GarviTro.boss_data_status bossStatus;
            // 本地是否已有状态
            bool isExist;
            Dictionary<string, string> jsonResultData;
            bool isNeedUpload;

            // An empty reply changes nothing, neither the local row nor the fields.
            if (String.IsNullOrEmpty(resultData))
            {
                return;
            }

            LogHelper.WriteDebugLog(typeof(BossManager), "开始处理GetBossStatus");

            bossStatus = GarviTro.BLL.BossManagerment.BossManager.Instance.
                    GetBossStatusModelList().FirstOrDefault();

            isExist = true;

            if (bossStatus == null)
            {
                bossStatus = new GarviTro.boss_data_status();
                isExist = false;
            }

            // If the reply does not parse, the row is still saved, but only the dog id, MAC and IP
            // below are refreshed on it.
            jsonResultData = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, string>>(resultData);

            if (jsonResultData != null)
            {
                // 状态
                if (jsonResultData.ContainsKey("Status"))
                {
                    // The stored copy is encoded, while the in-memory copy stays plain.
                    // checkOpenBossAssistant relies on this and decodes the stored copy when it
                    // restores.
                    bossStatus.v_status = QuaviNex.Common.CEncoder.Encode(jsonResultData["Status"].ToString());
                    uploadstatus = jsonResultData["Status"].ToString();
                }

                // 到期日期
                if (jsonResultData.ContainsKey("OutDate"))
                {
                    bossStatus.v_out_date = QuaviNex.Common.CEncoder.Encode(jsonResultData["OutDate"].ToString());
                }

                // A reply without SessionID clears the session both locally and in memory, which
                // makes isAllowUpload return false from then on.
                if (jsonResultData.ContainsKey("SessionID"))
                {
                    bossStatus.v_ss_id = QuaviNex.Common.CEncoder.Encode(jsonResultData["SessionID"].ToString());
                    sessionId = jsonResultData["SessionID"].ToString();
                }
                else
                {
                    bossStatus.v_ss_id = null;
                    sessionId = null;
                }

                if (jsonResultData.ContainsKey("BusinessInfo"))
                {
                    bossStatus.v_business_id = QuaviNex.Common.CEncoder.Encode(jsonResultData["BusinessInfo"].ToString());
                    msgId = jsonResultData["BusinessInfo"].ToString();
                }
            }

            // 加密狗ID赋值
            bossStatus.v_dog_id = QuaviNex.Common.CEncoder.Encode(registerDogId);
            // 得到MAC地址
            bossStatus.v_last_mac_address = QuaviNex.Common.GetSystemInfo.GetMacAddress();
            // 得到IP地址
            bossStatus.v_last_ip_address = QuaviNex.Common.GetSystemInfo.GetIPAddress();

            // i_new_ver marks that the full upload has been queued. A new row is added with 1 and
            // triggers it, an existing row with 0 is switched to 1 and triggers it, and a row that
            // is already at 1 triggers nothing.
            isNeedUpload = false;

            if (!isExist)
            {
                bossStatus.i_new_ver = 1;
                GarviTro.BLL.BossManagerment.BossManager.Instance.AddBossStatus(bossStatus);
                isNeedUpload = true;
            }
            else
            {
                if (bossStatus.i_new_ver == 0)
                {
                    isNeedUpload = true;
                    bossStatus.i_new_ver = 1;
                }
                GarviTro.BLL.BossManagerment.BossManager.Instance.UpdateBossStatus(bossStatus);
            }

            // 上传全部会员和桌台数据
            if (isNeedUpload && isAllowUpload())
            {
                // This check runs after the fields above were set, so it sees the status and
                // session from this reply. A status of "3" or a missing session stops the full
                // upload.
                ShopBaseInfoManager.Instance.addUploadAllMemberData();
                ShopBaseInfoManager.Instance.addUploadAllTableData();
            }

            LogHelper.WriteDebugLog(typeof(BossManager), "处理GetBossStatus结束");
        }



        /// <summary>
        /// 获取当前交班信息。
        /// </summary>
        /// <param name="jlModel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JalvaRex.API.ShiftWork.JBInfoParam getCurrentJBInfo(GarviTro.boss_data_update_records jlModel)
        {
            // A null record gives an empty JBInfoParam rather than null. The same happens when no
            // shift matches, since the fields are then left unset.
            JBInfoParam jbInfo = new JBInfoParam();
            if (jlModel == null)
            {
                return jbInfo;
            }
            // The shift primary key stored on the record is cast to int before the lookup.
            GarviTro.emp_shift shiftModel = GarviTro.BLL.EmployeeManagement.ShiftManager.Instance.GetShiftModelJBPk((int)jlModel.i_jb_pk);
            if (shiftModel != null)
            {
                jbInfo.jbPK = shiftModel.pk.ToString();
                jbInfo.jbNo = shiftModel.v_account;
                jbInfo.jbName = shiftModel.v_jiaoban_name;
            }

            return jbInfo;
        }
        /// <summary>
        /// 获取当前登入系统用户
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getOperatorNo(int operatorPK)
        {
            string userId;
            // 0 maps to "-1" without a lookup. A hit in the cache is returned directly. For
            // example, operator 5 with number "A01" is looked up once and then served from
            // userIdDic.
            if (operatorPK == 0)
            {
                return "-1";
            }
            if (userIdDic.ContainsKey(operatorPK))
            {
                return userIdDic[operatorPK];
            }
            // A missing operator or an empty number gives "-1" and is not cached.
            userId = "-1";
            GarviTro.sys_oper_info oper = GarviTro.BLL.SystemManagement.OperatorManager.Instance.GetOperatorModel(operatorPK);
            if (oper == null)
            {
                return userId;
            }
            if (string.IsNullOrEmpty(oper.v_no))
            {
                return userId;
            }
            userId = oper.v_no;
            // The key is checked again before Add, because Add would throw on a duplicate key.
            if (!userIdDic.ContainsKey(operatorPK))
            {
                userIdDic.Add(operatorPK, userId);
            }

            return userId;
        }

        /// <summary>
        /// 打开或者重新开台
        /// </summary>
        /// <param name="ddNo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void openTable(string ddNo)
        {
            // 发送重新开台的数据到云端。
            JalvaRex.API.OpenTable.APIOpenTable.openTable(ddNo, null);
        }
    }
}
