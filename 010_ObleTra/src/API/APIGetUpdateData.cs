/*
 * Asks a remote service for configuration data that has changed and applies it to local storage,
 * on a background worker thread. A 6-hour window kept in startDate decides whether to contact the
 * service. A contact makes two requests in order. The version request sends the locally stored
 * web_fw version and gets back per-section version lists, which are compared with local rows to
 * build a list of what needs updating. The update request sends that list and gets back the data,
 * which is written section by section through the data managers. startDate and the stored version
 * move forward only when the update request succeeds, and the two requests share that outcome
 * through m_lastUpdateSucceeded.
 */
using System.Collections.Generic;
using System.Linq;
using ObleTra.Modules;
using ObleTra.EvsaNo;
using ObleTra.Common;
using System;
using System.Threading;
using QuaviNex.Log;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.ParamManager.ResultParam;
using ObleTra.ZenrarenMQManager;
using ResultParam = ObleTra.ParamManager.ResultParam;

namespace ObleTra.API
{
    /// <summary>
    /// Every member is static, so the worker thread, the timing window and the success flag are
    /// shared by every caller in the process.
    /// </summary>
    public class APIGetUpdateData
    {
        /// <summary>
        /// 起始时间
        /// </summary>
        public static DateTime startDate = DateTime.Now.AddDays(-1);

        /// <summary>
        /// Handle to the worker thread, kept so that a new worker starts only when no earlier one
        /// exists or the earlier one has stopped.
        /// </summary>
        public static Thread m_updateDataVersionThread;

        /// <summary>
        /// Set by getWebUpdateDataThreadMethod and read by parseUpdateDataVersionResult as soon as
        /// that call returns; it reports whether the update response carried the success code.
        /// </summary>
        private static bool m_lastUpdateSucceeded;
        /// <summary>
        /// Entry point that callers use. It returns at once, and the version check and data update
        /// run on the worker thread started here.
        /// </summary>
        public static void getWebUpdateDataVersion()
        {
            // Runs on the caller's thread on every call, even when a worker is already running and
            // no new one is started; getScode is read later when the request URLs are built.
            WebSystemManager.Instance.getCCodeAndSCode();

            // Guards against two overlapping sync runs: a call made while the worker is still
            // alive only refreshes the codes above.
            if (null == m_updateDataVersionThread || m_updateDataVersionThread.ThreadState == System.Threading.ThreadState.Stopped)
            {
                ParameterizedThreadStart parameterizedThreadStart = new ParameterizedThreadStart(getWebUpdateDataVersionThreadMethod);

                m_updateDataVersionThread = new Thread(parameterizedThreadStart);

                m_updateDataVersionThread.Start("");
            }
        }

        /// <summary>
        /// Worker body. Any exception thrown here, or by the parsing and update calls it makes, is
        /// caught and logged at the end, so the thread always ends quietly.
        /// </summary>
        private static void getWebUpdateDataVersionThreadMethod(object o)
        {
            try
            {
                // startDate starts one day in the past, so the first run always contacts the
                // service. Later it holds the time of the last check that found no new version, or
                // of the last successful update. Example: if startDate is 10:00 and this runs at
                // 14:00, 16:00 > 14:00 and the remote check is skipped; at 16:30 it is not
                // skipped.
                if (startDate.AddHours(6) > DateTime.Now)
                {
                    LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "startDate= " + startDate.ToString());

                    // loadBatchUploadData only runs for a positive ztsc, so zero or a negative
                    // value turns it off.
                    if (WebSystemManager.ztsc > 0)
                    {
                        BatchUploadManager.APIBatchUploadData.loadBatchUploadData(WebSystemManager.ztsc);
                    }

                    BatchUploadManager.APIBatchUploadData.getWebUpgradeRecord();

                    // Inside the window the method still uploads batches, gets upgrade records and
                    // restarts the fixed data thread, but it returns before any version request.
                    EvsaNo.WebSystemServiceTask.startFixedWebSystemDataThread();
                    return;
                }

                ObleTra.Common.HttpRequestParam httpRequestParam = new ObleTra.Common.HttpRequestParam();
                // The request carries a record built by GetWebSjscj with code 4; the update
                // request below uses 5.
                httpRequestParam.jlModel = WebSystemManager.Instance.GetWebSjscj(4, "", 0);

                int version = 0;

                // If no web_fw row exists, version stays 0, which asks the service for all data as
                // of version 0.
                web_fw model = WebUploadRecordManager.Instance.GetWebFwModel();

                if (null != model)
                {
                    // i_ver is read through .Value, so a row whose i_ver has no value throws here;
                    // the catch at the end logs it and the run ends.
                    version = model.i_ver.Value;
                }

                // The body is a single-key JSON object that holds the local version number under
                // RESULT_KEY_FW_VERSION.
                Dictionary<string, object> paramDic = new Dictionary<string, object>();
                paramDic.Add(ResultKeyBase.RESULT_KEY_FW_VERSION, version);
                string param = QuaviNex.Common.JsonHelper.ToJson(paramDic);
                httpRequestParam.jsonParam = param;

                // The URL joins the protocol, the address, the version-check path and the code
                // from getScode, with no separators added.
                string webUrl = string.Concat(WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, WebSystemManager.ZENRAREN_HTTP_API_FW_VERSION, WebSystemManager.Instance.getScode());

                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "webUrl= " + webUrl + " ,param= " + param);

                // Blocks the worker thread until the POST completes; a null result ends the run
                // without touching startDate, so the next call tries again.
                string jsonResult = HttpRequestManager.HttpPostRequest(httpRequestParam, webUrl);

                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "webUrl= " + webUrl + " ,result= " + jsonResult);

                if (null == jsonResult)
                {
                    return;
                }

                Dictionary<string, object> jsonResultDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(jsonResult);
                // An empty or unparsable envelope ends the run with a log entry, and startDate
                // does not change.
                if (null == jsonResultDic || jsonResultDic.Count == 0)
                {
                    LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "解析版本结果失败：" + (null == jsonResultDic ? null : jsonResultDic.ToString()) + "");
                    return;
                }

                // parseResponseData gets the raw response before the code is checked, so it sees
                // failure responses as well as successful ones.
                WebSystemManager.Instance.parseResponseData(jsonResult, httpRequestParam);

                string code = WebSystemManager.getDicValue(jsonResultDic, ResultKeyBase.RESULT_KEY_CODE);
                // The code is compared as a string. Only an exact match with RESULT_CODE_SUCCESS
                // goes on to the data part; any other code is only logged.
                if (code == ResultKeyBase.RESULT_CODE_SUCCESS)
                {
                    parseUpdateDataVersionResult(WebSystemManager.getDicValue(jsonResultDic, ResultKeyBase.RESULT_KEY_DATA));
                }
                else
                {
                    string msg = WebSystemManager.getDicValue(jsonResultDic, ResultKeyBase.RESULT_KEY_MSG);
                    LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "code= " + code + " ,msg= " + msg);
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged, so the stack trace is lost and the thread
                // ends.
                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "ERROR DESSAge " + e.Message);
            }
        }

        /// <summary>
        /// Builds the list of what needs updating from the version response and drives the update
        /// request. startDate and the stored version move forward only after an update that
        /// succeeds.
        /// </summary>
        private static void parseUpdateDataVersionResult(object o)
        {
            // A null input is only logged here; the method then goes on and passes the null string
            // to the JSON parser.
            if (null == o)
            {
                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "解析版本数据结果：" + (string)o);
            }

            // 得到json对象
            Dictionary<string, object> paramJsonDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>((string)o);

            if (null == paramJsonDic || paramJsonDic.Count == 0)
            {
                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), LanguageConstant.PARSE_JSON_FAILED + (null == paramJsonDic ? null : paramJsonDic.ToString()));
                return;
            }

            // The top-level version is the value that ends up in web_fw.i_ver. When it is empty,
            // the service has nothing newer than the version that was sent.
            string version = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_VERSION);

            // With no new version, this does the same batch and restart work as the 6-hour
            // shortcut. It then sets startDate, so further calls skip the remote check for the
            // next six hours.
            if (string.IsNullOrEmpty(version))
            {
                if (WebSystemManager.ztsc > 0)
                {
                    BatchUploadManager.APIBatchUploadData.loadBatchUploadData(WebSystemManager.ztsc);
                }

                BatchUploadManager.APIBatchUploadData.getWebUpgradeRecord();

                EvsaNo.WebSystemServiceTask.startFixedWebSystemDataThread();

                startDate = DateTime.Now;
                return;
            }

            // Each field below holds what one section's parser returns, such as the keys or web
            // ids whose local version differs from the service's. The object is sent back as the
            // data of the update request.
            ResultParam.VersionDataParam versionDataParam = new ResultParam.VersionDataParam();

            // 得到所有的参数
            // 系统参数
            string sysParameterSetting = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SYS_PARAMETER_SETTING);
            // 系统参数 list
            versionDataParam.systemParam = parseUpdateDataVersionSystemParameterSettingResult(sysParameterSetting);

            // 硬件参数
            string hardwareParameterSetting = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_HARDWARE_PARAMETER_SETTING);
            // 硬件参数 list
            versionDataParam.hardwareParam = parseUpdateDataVersionHardwareSettingResult(hardwareParameterSetting);

            // 门禁参数
            string mdzParameterSetting = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_MDZ_PARAMETER_SETTING);
            // 门禁参数 list
            versionDataParam.mdz = parseUpdateDataVersionMdzSettingResult(mdzParameterSetting);

            // Member, SMS and payment sections are requested only when isAllowUpload is true;
            // otherwise those fields keep whatever VersionDataParam has by default.
            if (WebSystemManager.Instance.isAllowUpload())
            {
                string smsSetting = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SMS_SETTING);
                versionDataParam.smsSetting = MemberDataManager.parseUpdateDataVersionSmsSettingResult(smsSetting);

                // 会员参数
                string memberParams = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_MEMBER_PARAMS);
                versionDataParam.memberParams = MemberDataManager.parseUpdateDataVersionMemberParamsResult(memberParams);

                // 会员类型
                string memberType = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_MEMBER_TYPE);
                versionDataParam.memberType = MemberDataManager.parseUpdateDataVersionMemberTypeResult(memberType);

                // 会员信息
                string memberProfile = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_MEMBER_PROFILE);
                versionDataParam.memberProfile = MemberDataManager.parseUpdateDataVersionMemberProfileResult(memberProfile);

                // 结算方式
                string payZenraren = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_PAY_ZENRAREN);
                versionDataParam.payZenraren = ZenrarenPayOtherDataManager.parseUpdateDataVersionPayZenrarenResult(payZenraren);
                //优惠方式
                string payOther = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_PAY_OTHER);
                versionDataParam.payOther = ZenrarenPayOtherDataManager.parseUpdateDataVersionPayOtherResult(payOther);
            }

            // 客房类型
            string roomType = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_ROOM_TYPE);
            versionDataParam.roomType = RoomDataManager.parseUpdateDataVersionRoomTypeResult(roomType);

            // 客房规则
            string roomRule = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_ROOM_RULE);
            versionDataParam.roomRule = RoomDataManager.parseUpdateDataVersionRoomRuleResult(roomRule);

            // 客房信息
            string roomInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_ROOM_INFO);
            versionDataParam.roomInfo = RoomDataManager.parseUpdateDataVersionRoomInfoResult(roomInfo);

            //时间规则
            string timeRule = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_TIME_RULE);
            versionDataParam.timeRule = RoomDataManager.parseUpdateDataVersionTimeRuleResult(timeRule);

            // 用工参数
            string empParams = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_EMP_PARAMS);
            versionDataParam.empParams = EmpDataManager.parseUpdateDataVersionEmpParamsResult(empParams);

            // 货品类型
            string goodsType = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_GOODS_TYPE);
            versionDataParam.goodsType = ServiceGoodsDataManager.parseUpdateDataVersionGoodsTypeResult(goodsType);

            // 货品信息
            string goodsInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_GOODS_INFO);
            versionDataParam.goodsInfo = ServiceGoodsDataManager.parseUpdateDataVersionGoodsInfoResult(goodsInfo);

            // 服务类型
            string serviceType = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SERVICE_TYPE);
            versionDataParam.serviceType = ServiceGoodsDataManager.parseUpdateDataVersionServiceTypeResult(serviceType);

            // 服务信息
            string serviceInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SERVICE_INFO);
            versionDataParam.serviceInfo = ServiceGoodsDataManager.parseUpdateDataVersionServiceInfoResult(serviceInfo);

            // 手牌类型
            string handType = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_HAND_TYPE);
            versionDataParam.handType = HandDataManager.parseUpdateDataVersionHandTypeResult(handType);

            // 手牌规则
            string handRule = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_HAND_RULE);
            versionDataParam.handRule = HandDataManager.parseUpdateDataVersionHandRuleResult(handRule);

            // 手牌信息
            string handInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_HAND_INFO);
            versionDataParam.handInfo = HandDataManager.parseUpdateDataVersionHandInfoResult(handInfo);

            // 优惠方案
            string discountScheme = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_DISCOUNT_SCHEME);
            versionDataParam.discountScheme = BaseDataManager.parseUpdateDataVersionDiscountSchemeResult(discountScheme);

            // 卷类型关系
            string couponRelation = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_COUPON_RELATION);
            versionDataParam.couponRelation = BaseDataManager.parseUpdateDataVersionCouponRelationResult(couponRelation);

            // 套卷类型关系
            string packageCombination = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_PACKAGE_COMBINATION);
            versionDataParam.packageCombination = BaseDataManager.parseUpdateDataVersionPackageCombinationResult(packageCombination);

            // 收银员
            string cashier = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_CASHIER);
            versionDataParam.cashier = BaseDataManager.parseUpdateDataVersionCashierResult(cashier);

            // 区域
            string area = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_AREA);
            versionDataParam.area = BaseDataManager.parseUpdateDataVersionAreaResult(area);

            // 单位
            string unit = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_UNIT);
            versionDataParam.unit = BaseDataManager.parseUpdateDataVersionUnitResult(unit);

            // 部门信息
            string department = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_DEPARTMENT);
            versionDataParam.department = BaseDataManager.parseUpdateDataVersionDepartmentResult(department);

            // 职务信息
            string duty = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_DUTY);
            versionDataParam.duty = BaseDataManager.parseUpdateDataVersionDutyResult(duty);

            // 操作员信息
            string operInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_OPER_INFO);
            versionDataParam.operInfo = BaseDataManager.parseUpdateDataVersionOperResult(operInfo);

            // 硬件串口参数
            string serialPort = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SERIAL_PORT);
            // The serial-port section is handled by the hardware serial API class, not by one of
            // the data managers used for the other sections.
            versionDataParam.serialPort = API.SysParamsHardwareManager.HardwareSerial.APIUpdateDeviceParameter.parseUpdateDataVersionResultSerialPort(serialPort);

            // 用工参数
            string serviceCommission = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SERVICE_COMMISSION);
            versionDataParam.serviceCommission = EmpDataManager.parseUpdateDataVersionServiceCommissionResult(serviceCommission);

            // 用工参数
            string empInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_EMP_INFO);
            versionDataParam.empInfo = EmpDataManager.parseUpdateDataVersionEmpInfoResult(empInfo);

            // 用工参数
            string otherSalary = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_OTHER_SALARY);
            versionDataParam.otherSalary = EmpDataManager.parseUpdateDataVersionOtherSalaryResult(otherSalary);

            // 用工参数
            string goodsCommission = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_GOODS_COMMISSION);
            versionDataParam.goodsCommission = EmpDataManager.parseUpdateDataVersionGoodsCommissionResult(goodsCommission);

            // 用工参数
            string achievementCommission = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_ACHIEVEMENT_COMMISSION);
            versionDataParam.achievementCommission = EmpDataManager.parseUpdateDataVersionAchievementCommissionResult(achievementCommission);

            // 用工参数
            string cardRechargeCommission = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_CARD_RECHARGE_COMMISSION);
            versionDataParam.cardRechargeCommission = EmpDataManager.parseUpdateDataVersionCardRechargeCommissionResult(cardRechargeCommission);

            // 优惠券限制
            string couponAstrict = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_COUPON_ASTRICT);
            versionDataParam.couponAstrict = BaseDataManager.parseUpdateDataVersionCouponAstrictResult(couponAstrict);

            // 部门信息
            string operDepartment = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_OPER_DEPARTMENT);
            versionDataParam.operDepatment = BaseDataManager.parseUpdateDataVersionOperDepartmentResult(operDepartment);

            // 越享时长
            string packageTime = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_PACKAGE_TIME);
            versionDataParam.packageTime = BaseDataManager.parseUpdateDataVersionPackageTimeResult(packageTime);

            // The update request body is an envelope of status, message and the VersionDataParam,
            // serialized as one JSON string.
            System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
            dictionary.Add(ResultKeyBase.RESULT_KEY_STATUS, ResultKeyBase.RESULT_CODE_SUCCESS);
            dictionary.Add(ResultKeyBase.RESULT_KEY_MESSAGE, "获取版本数据");
            dictionary.Add(ResultKeyBase.RESULT_KEY_DATA, versionDataParam);
            string param = QuaviNex.Common.JsonHelper.ToJson(dictionary);

            // Called directly, so the update request runs on this same worker thread and finishes
            // before the flag below is read.
            getWebUpdateDataThreadMethod(param);
            // When the update fails, both startDate and the stored version stay the same, so the
            // next call repeats the check with the old version.
            if (!m_lastUpdateSucceeded)
            {
                return;
            }

            // Moving startDate forward starts a new 6-hour quiet period from the time of this
            // successful update.
            startDate = DateTime.Now;

            // The server's version string is stored as an int, for example "12" becomes i_ver 12,
            // and the next version request sends 12. If there is no web_fw row, nothing is stored
            // and the next request still sends 0.
            web_fw model = WebUploadRecordManager.Instance.GetWebFwModel();
            if (null != model)
            {
                model.i_ver = version.ConvertStringToInt();
                WebUploadRecordManager.Instance.UpdateWebFwModel(model);
            }
        }

        /// <summary>
        /// 解析系统参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static List<string> parseUpdateDataVersionSystemParameterSettingResult(object o)
        {

            // Compares each system parameter the service reports with the local row that has the
            // same key, and returns the keys that are missing locally or whose version differs. An
            // empty or unparsable input gives an empty list.
            List<string> needUpdateKey = new List<string>();

            if (null == o)
            {
                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), LanguageConstant.PARSE_SYS_PARAM_VERSION_NULL + (string)o);
            }

            List<ResultParam.VersionParam> jsonDic = QuaviNex.Common.JsonHelper.FromJson<List<ResultParam.VersionParam>>((string)o);

            // An empty list here means no system parameter keys are sent back in the update
            // request.
            if (jsonDic == null || jsonDic.Count == 0) { return needUpdateKey; }

            foreach (ResultParam.VersionParam versionParam in jsonDic)
            {
                // Entries with no version or no key can't be compared, so they are skipped and
                // never requested.
                if (string.IsNullOrEmpty(versionParam.version) || string.IsNullOrEmpty(versionParam.paramKey))
                {
                    continue;
                }

                // A key is looked up in the basic table only if it is listed in
                // m_strSysBasicParameter, and in the front-office table only if it is listed in
                // m_strSysFrontParameter; any other key is ignored.
                if (ObleTra.Common.ParameterSetting.m_strSysBasicParameter.Contains(versionParam.paramKey))
                {
                    // Each key needs its own lookup here, whereas the hardware check loads its
                    // rows once before its loop.
                    sys_basic_parameter model = SystemParameterSettingManager.Instance.jccsGetModel(versionParam.paramKey);
                    if (null == model)
                    {
                        needUpdateKey.Add(versionParam.paramKey);
                    }
                    else
                    {
                        // Versions are compared as text. A local i_version of 3 against a server
                        // "4" adds the key; against "3" it does not.
                        if (model.i_version.ToString() != versionParam.version)
                        {
                            needUpdateKey.Add(versionParam.paramKey);
                        }
                    }
                }
                else if (ObleTra.Common.ParameterSetting.m_strSysFrontParameter.Contains(versionParam.paramKey))
                {
                    // Front-office rows are looked up by key and by PARAM_KEY_FW_VERSION, the same
                    // value the update path writes into v_mac.
                    business_parameter_setting model = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey(versionParam.paramKey, WebSystemManager.PARAM_KEY_FW_VERSION);
                    if (null == model)
                    {
                        needUpdateKey.Add(versionParam.paramKey);
                    }
                    else
                    {
                        if (model.i_version.ToString() != versionParam.version)
                        {
                            needUpdateKey.Add(versionParam.paramKey);
                        }
                    }
                }
            }

            return needUpdateKey;
        }

        /// <summary>
        /// 解析硬件参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static List<string> parseUpdateDataVersionHardwareSettingResult(object o)
        {
            // Hardware version of the system parameter check. It covers two key groups, each with
            // its own table, and returns the keys that are missing locally or out of date.
            List<string> needUpdateKey = new List<string>();

            if (null == o)
            {
                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), LanguageConstant.PARSE_HARDWARE_PARAM_VERSION_NULL + (string)o);
            }

            List<ResultParam.VersionParam> jsonDic = QuaviNex.Common.JsonHelper.FromJson<List<ResultParam.VersionParam>>((string)o);

            if (jsonDic == null || jsonDic.Count == 0) { return needUpdateKey; }


            // Both tables are read once, filtered by PARAM_KEY_FW_VERSION, and each key is then
            // found in memory with FirstOrDefault.
            List<base_bzq_parameter_setting> bzqPSetListAll = ClockTelegraphManager.Instance.GetjccsModelList(WebSystemManager.PARAM_KEY_FW_VERSION);

            List<base_basic_device_parameter> baseDeviceParamAll = DeviceParamenterSettingManager.Instance.jccsGetModelList(WebSystemManager.PARAM_KEY_FW_VERSION);


            foreach (ResultParam.VersionParam versionParam in jsonDic)
            {
                if (string.IsNullOrEmpty(versionParam.version) || string.IsNullOrEmpty(versionParam.paramKey))
                {
                    continue;
                }

                // The group is chosen by which list contains the key, and m_strBzqParameter is
                // tested first, so a key in both lists is checked against the bzq table only.
                if (ObleTra.Common.ParameterSetting.m_strBzqParameter.Contains(versionParam.paramKey))
                {
                    // FirstOrDefault takes the first row with a matching v_key, so if a key has
                    // several rows, only the first one is compared.
                    base_bzq_parameter_setting model = bzqPSetListAll.FirstOrDefault(x => x.v_key == versionParam.paramKey);
                    if (null == model)
                    {
                        needUpdateKey.Add(versionParam.paramKey);
                    }
                    else
                    {
                        if (model.i_version.ToString() != versionParam.version)
                        {
                            needUpdateKey.Add(versionParam.paramKey);
                        }
                    }
                }
                else if (ObleTra.Common.ParameterSetting.m_strBaseBasicParameter.Contains(versionParam.paramKey))
                {
                    // A missing device row counts as needing an update, the same as a version that
                    // differs.
                    base_basic_device_parameter model = baseDeviceParamAll.FirstOrDefault(x => x.v_key == versionParam.paramKey);
                    if (null == model)
                    {
                        needUpdateKey.Add(versionParam.paramKey);
                    }
                    else
                    {
                        if (model.i_version.ToString() != versionParam.version)
                        {
                            needUpdateKey.Add(versionParam.paramKey);
                        }
                    }
                }

            }

            return needUpdateKey;
        }

        /// <summary>
        /// 解析灯控器
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static List<string> parseUpdateDataVersionDkqSettingResult(object o)
        {
            List<string> needUpdateKey = new List<string>();

            if (null == o)
            {
                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), LanguageConstant.PARSE_BZQ_VERSION_NULL + (string)o);
            }

            return needUpdateKey;
        }

        /// <summary>
        /// 解析大门信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static List<string> parseUpdateDataVersionMdzSettingResult(object o)
        {
            // Door-controller check. It is keyed by the service's webId, not by a parameter key,
            // and it returns the webIds that are new locally or whose version differs.
            List<string> needUpdateKey = new List<string>();

            if (null == o)
            {
                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), LanguageConstant.PARSE_MDZ_VERSION_NULL + (string)o);
            }

            List<ResultParam.VersionParam> jsonDic = QuaviNex.Common.JsonHelper.FromJson<List<ResultParam.VersionParam>>((string)o);

            if (jsonDic == null || jsonDic.Count == 0) { return needUpdateKey; }

            // A null or empty local list is replaced with an empty one, so every reported webId is
            // then returned as new.
            List<base_mdz_info> mdzList = AccessGateManager.Instance.GetMdzInfoSetModelList();
            if (mdzList == null || mdzList.Count == 0)
            {
                mdzList = new List<base_mdz_info>();
            }
            base_mdz_info mdzModel = null;
            foreach (ResultParam.VersionParam versionParam in jsonDic)
            {
                // webId is converted to int before it is compared with i_web_id, so "7" matches a
                // local row whose i_web_id is 7.
                mdzModel = mdzList.FirstOrDefault(x => x.i_web_id == versionParam.webId.ConvertStringToInt());
                if (null == mdzModel)
                {
                    // Entries aren't filtered for an empty webId or version the way the parameter
                    // checks filter theirs.
                    needUpdateKey.Add(versionParam.webId);
                }
                else
                {
                    // Text comparison of versions, as in the parameter checks: local 2 against
                    // server "2" matches, so the webId is not requested.
                    if (mdzModel.i_version.ToString() != versionParam.version)
                    {
                        needUpdateKey.Add(versionParam.webId);
                    }

                    // A matched row is removed from this method's list, so a later entry with the
                    // same webId finds no row and is added. For example, two entries with webId
                    // "5" add "5" once even when the version matches.
                    mdzList.Remove(mdzModel);
                }
            }

            return needUpdateKey;
        }

        /// <summary>
        /// Sends the update request and applies the returned data. It clears m_lastUpdateSucceeded
        /// at the start and sets it only after the data has been applied, so any early return or
        /// thrown exception leaves it false.
        /// </summary>
        public static void getWebUpdateDataThreadMethod(string jsonParam)
        {
            m_lastUpdateSucceeded = false;
            ObleTra.Common.HttpRequestParam httpRequestParam = new ObleTra.Common.HttpRequestParam();
            // The log record for this request is built with code 5, while the version request uses
            // 4.
            httpRequestParam.jlModel = WebSystemManager.Instance.GetWebSjscj(5, "", 0);
            httpRequestParam.jsonParam = jsonParam;

            string param = jsonParam;

            // The URL uses the update path in place of the version path, with the same protocol,
            // address and code from getScode.
            string webUrl = string.Concat(WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, WebSystemManager.ZENRAREN_HTTP_API_FW_UPDATE, WebSystemManager.Instance.getScode());

            LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "webUrl= " + webUrl + " ,param= " + param);

            string jsonResult = HttpRequestManager.HttpPostRequest(httpRequestParam, webUrl);

            LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "webUrl= " + webUrl + " ,result= " + jsonResult);

            Dictionary<string, object> jsonResultDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(jsonResult);
            // An empty or unparsable envelope returns at once: the flag stays false and
            // startFixedWebSystemDataThread at the end is not called.
            if (null == jsonResultDic || jsonResultDic.Count == 0)
            {
                return;
            }

            // The raw response goes to parseResponseData whatever the result code is, as in the
            // version request.
            WebSystemManager.Instance.parseResponseData(jsonResult, httpRequestParam);

            string code = WebSystemManager.getDicValue(jsonResultDic, ResultKeyBase.RESULT_KEY_CODE);
            if (code == ResultKeyBase.RESULT_CODE_SUCCESS)
            {
                string jsonDataStr = WebSystemManager.getDicValue(jsonResultDic, ResultKeyBase.RESULT_KEY_DATA);
                // If applying the data throws, the next line never runs, the flag stays false, and
                // the exception goes back to the caller.
                parseUpdateDataResult(jsonDataStr);
                // Set after parsing and before the batch work, so the caller sees success even if
                // a batch step below fails.
                m_lastUpdateSucceeded = true;

                // The batch upload and upgrade-record fetch run here only after a successful
                // update. The failure branch skips them.
                if (WebSystemManager.ztsc > 0)
                {
                    BatchUploadManager.APIBatchUploadData.loadBatchUploadData(WebSystemManager.ztsc);
                }

                BatchUploadManager.APIBatchUploadData.getWebUpgradeRecord();
            }
            else
            {
                string msg = WebSystemManager.getDicValue(jsonResultDic, ResultKeyBase.RESULT_KEY_MSG);
                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "code= " + code + " ,msg= " + msg);
            }

            // Reached after both successful and failed result codes, so the fixed data thread is
            // started again whenever a response envelope was parsed.
            EvsaNo.WebSystemServiceTask.startFixedWebSystemDataThread();
        }

        /// <summary>
        /// Applies each section of the update data in a fixed order by passing its raw JSON string
        /// to the matching manager. Each manager handles its own section, and the sections here
        /// return nothing to this method.
        /// </summary>
        private static void parseUpdateDataResult(object o)
        {
            // As in the version parser, a null input is only logged and then passed on to the JSON
            // parser.
            if (null == o)
            {
                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "解析更新数据结果：" + (string)o);
            }

            // 得到json对象
            Dictionary<string, object> paramJsonDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>((string)o);

            // Unlike the version step, a failure here returns without an error, so the caller
            // still marks the update as successful.
            if (null == paramJsonDic || paramJsonDic.Count == 0)
            {
                LogHelper.WriteDebugLog(typeof(APIGetUpdateData), "解析更新数据失败：" + (null == paramJsonDic ? null : paramJsonDic.ToString()));
                return;
            }

            // 得到所有的参数
            // 系统参数
            string sysParameterSetting = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SYS_PARAMETER_SETTING);
            // 系统参数 list
            parseUpdateDataResultSystemParam(sysParameterSetting);

            // 硬件参数
            string hardwareParameterSetting = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_HARDWARE_PARAMETER_SETTING);
            // 硬件参数 list
            parseUpdateDataResultHardwareParam(hardwareParameterSetting);

            // 门禁参数
            string mdzParameterSetting = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_MDZ_PARAMETER_SETTING);
            // 门禁参数 list
            parseUpdateDataResultMdzParam(mdzParameterSetting);

            // Member, SMS and payment sections are applied here without the isAllowUpload check
            // used when the version request was built. They are passed on even when that check
            // left them out of the request.
            string smsSetting = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SMS_SETTING);

            MemberDataManager.parseUpdateDataResultSmsReminderParam(smsSetting);

            // 会员参数
            string memberParams = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_MEMBER_PARAMS);

            MemberDataManager.parseUpdateDataResultMemberParamsParam(memberParams);

            // 会员类型
            string memberType = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_MEMBER_TYPE);

            MemberDataManager.parseUpdateDataResultMemberTypeParam(memberType);

            // 会员信息
            string memberProfile = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_MEMBER_PROFILE);

            // The member profile parser takes a second argument, and false is passed here.
            MemberDataManager.parseUpdateDataResultMemberProfileParam(memberProfile, false);



            // 结算方式
            string payZenraren = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_PAY_ZENRAREN);

            ZenrarenPayOtherDataManager.parseUpdateDataResultPayZenraren(payZenraren);

            // 优惠方式
            string payOther = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_PAY_OTHER);

            ZenrarenPayOtherDataManager.parseUpdateDataResultPayOther(payOther);

            // 客房类型
            string roomType = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_ROOM_TYPE);

            RoomDataManager.parseUpdateDataResultRoomType(roomType);

            // 客房规则
            string roomRule = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_ROOM_RULE);

            RoomDataManager.parseUpdateDataResultRoomRule(roomRule);

            // 客房信息
            string roomInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_ROOM_INFO);

            RoomDataManager.parseUpdateDataResultRoomInfo(roomInfo);

            //时间规则
            string timeRule = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_TIME_RULE);

            RoomDataManager.parseUpdateDataResultTimeRule(timeRule);

            // 用工参数
            string empParams = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_EMP_PARAMS);

            EmpDataManager.parseUpdateDataResultEmpParams(empParams);

            // 货品类型
            string goodsType = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_GOODS_TYPE);

            ServiceGoodsDataManager.parseUpdateDataResultGoodsType(goodsType);

            // 货品信息
            string goodsInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_GOODS_INFO);

            ServiceGoodsDataManager.parseUpdateDataResultGoodsInfo(goodsInfo);

            // 服务类型
            string serviceType = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SERVICE_TYPE);

            ServiceGoodsDataManager.parseUpdateDataResultServiceType(serviceType);

            // 服务信息
            string serviceInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SERVICE_INFO);

            ServiceGoodsDataManager.parseUpdateDataResultServiceInfo(serviceInfo);

            // 手牌类型
            string handType = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_HAND_TYPE);

            HandDataManager.parseUpdateDataResultHandType(handType);

            // 手牌规则
            string handRule = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_HAND_RULE);

            HandDataManager.parseUpdateDataResultHandRule(handRule);

            // 手牌信息
            string handInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_HAND_INFO);

            HandDataManager.parseUpdateDataResultHandInfo(handInfo);

            // 优惠方案
            string discountScheme = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_DISCOUNT_SCHEME);

            BaseDataManager.parseUpdateDataResultDiscount(discountScheme);

            // 卷类型关系
            string couponRelation = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_COUPON_RELATION);

            BaseDataManager.parseUpdateDataResultCouponRelation(couponRelation);

            // 套卷类型关系
            string packageCombination = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_PACKAGE_COMBINATION);

            BaseDataManager.parseUpdateDataResultPackageCombination(packageCombination);

            // 收银员
            string cashier = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_CASHIER);

            BaseDataManager.parseUpdateDataResultCashier(cashier);

            // 区域
            string area = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_AREA);

            BaseDataManager.parseUpdateDataResultArea(area);

            // 单位
            string unit = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_UNIT);

            BaseDataManager.parseUpdateDataResultUnit(unit);

            // 部门信息
            string department = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_DEPARTMENT);

            BaseDataManager.parseUpdateDataResultDepartment(department);

            //职务信息
            string duty = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_DUTY);
            BaseDataManager.parseUpdateDataResultDuty(duty);

            // 操作员信息
            string operInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_OPER_INFO);
            BaseDataManager.parseUpdateDataResultOper(operInfo);

            // 硬件串口参数
            string serialPort = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SERIAL_PORT);
            // Serial-port data goes to the hardware serial API class, as in the version step.
            SysParamsHardwareManager.HardwareSerial.APIUpdateDeviceParameter.parseUpdateDataResultSerialPort(serialPort);

            // 用工参数
            string serviceCommission = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_SERVICE_COMMISSION);

            EmpDataManager.parseUpdateDataResultServiceCommission(serviceCommission);

            // 用工参数
            string empInfo = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_EMP_INFO);

            EmpDataManager.parseUpdateDataResultEmpInfo(empInfo);

            // 用工参数
            string otherSalary = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_OTHER_SALARY);

            EmpDataManager.parseUpdateDataResultOtherSalary(otherSalary);

            // 用工参数
            string goodsCommission = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_GOODS_COMMISSION);

            EmpDataManager.parseUpdateDataResultGoodsCommission(goodsCommission);

            // 用工参数
            string achievementCommission = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_ACHIEVEMENT_COMMISSION);

            EmpDataManager.parseUpdateDataResultAchievementCommission(achievementCommission);

            // 用工参数
            string cardRechargeCommission = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_CARD_RECHARGE_COMMISSION);

            EmpDataManager.parseUpdateDataResultCardRechargeCommission(cardRechargeCommission);

            // 优惠券限制
            string couponAstrict = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_COUPON_ASTRICT);

            BaseDataManager.parseUpdateDataResultCouponsAstrict(couponAstrict);

            // 部门信息
            string operDepartment = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_OPER_DEPARTMENT_DATA);
            // This reads the key RESULT_KEY_OPER_DEPARTMENT_DATA, while the version step reads
            // RESULT_KEY_OPER_DEPARTMENT for the same section.
            BaseDataManager.parseUpdateDataResultOperDepartment(operDepartment);

            // 越享时长
            string packageTime = WebSystemManager.getDicValue(paramJsonDic, ResultKeyBase.RESULT_KEY_PACKAGE_TIME);
            BaseDataManager.parseUpdateDataResultPackageTime(packageTime);
        }

        /// <summary>
        /// 解析系统参数
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseUpdateDataResultSystemParam(string dataString)
        {
            // Upserts system parameters sent by the service. Each key goes to the basic table or
            // the front-office table by list membership, and one MQ notice is queued at the end.
            if (string.IsNullOrEmpty(dataString)) { return; }

            List<ResultParam.SettingParam> jsonDic = QuaviNex.Common.JsonHelper.FromJson<List<ResultParam.SettingParam>>(dataString);

            if (jsonDic == null || jsonDic.Count == 0) { return; }

            // Existing basic rows are loaded once, filtered by PARAM_KEY_FW_VERSION, and a null
            // result is treated as no rows.
            List<sys_basic_parameter> listModel = SystemParameterSettingManager.Instance.jccsGetModelList(WebSystemManager.PARAM_KEY_FW_VERSION);
            if (null == listModel)
            {
                listModel = new List<sys_basic_parameter>();
            }

            // Entries aren't filtered for an empty key or version here. A key that is in neither
            // list is skipped without any write.
            foreach (ResultParam.SettingParam settingParam in jsonDic)
            {
                if (ObleTra.Common.ParameterSetting.m_strSysBasicParameter.Contains(settingParam.paramKey))
                {
                    sys_basic_parameter model = listModel.FirstOrDefault(x => x.v_key == settingParam.paramKey);
                    // A new row gets PARAM_KEY_FW_VERSION as v_mac, which is the filter the load
                    // above uses, so the next sync finds it and updates it rather than adding a
                    // second row.
                    if (null == model)
                    {
                        model = new sys_basic_parameter();
                        model.v_mac = WebSystemManager.PARAM_KEY_FW_VERSION;
                        model.t_create_time = DateTime.Now;
                    }
                    model.v_key = settingParam.paramKey;
                    model.v_value = settingParam.paramValue;
                    model.i_version = settingParam.version.ConvertStringToInt();

                    // pk tells a stored row from a new one: a row loaded from the table is
                    // updated, and a row made above is added.
                    if (model.pk > 0)
                    {
                        SystemParameterSettingManager.Instance.jccsUpdate(model);
                    }
                    else
                    {
                        SystemParameterSettingManager.Instance.jccsAdd(model);
                    }
                }
                else if (ObleTra.Common.ParameterSetting.m_strSysFrontParameter.Contains(settingParam.paramKey))
                {
                    // Front-office rows are looked up one key at a time, as in the version check,
                    // and are then upserted the same way as basic rows.
                    business_parameter_setting model2 = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey(settingParam.paramKey, WebSystemManager.PARAM_KEY_FW_VERSION);

                    if (null == model2)
                    {
                        model2 = new business_parameter_setting();
                        model2.v_mac = WebSystemManager.PARAM_KEY_FW_VERSION;
                        model2.t_create_time = DateTime.Now;
                    }
                    model2.v_key = settingParam.paramKey;
                    model2.v_value = settingParam.paramValue;
                    model2.i_version = settingParam.version.ConvertStringToInt();

                    if (model2.pk > 0)
                    {
                        FrontOfficeParameterSettingManager.Instance.UpdateParameter(model2);
                    }
                    else
                    {
                        FrontOfficeParameterSettingManager.Instance.AddParameter(model2);
                    }
                }
            }
            // Queued once per call, even when no entry matched either list, but not when the input
            // was empty or unparsable.
            ZenrarenMQManager.ZenrarenMQManager.setUpdateMQMsgDictionary(ZenrarenMqDataConstant.MQ_SYS_PARAM_UPDATE);
        }

        /// <summary>
        /// 解析硬件
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseUpdateDataResultHardwareParam(string dataString)
        {
            // Hardware version of the upsert. Keys in m_strBzqParameter go to the bzq table, keys
            // in m_strBaseBasicParameter go to the device table, and then one hardware MQ notice
            // is queued.
            if (string.IsNullOrEmpty(dataString)) { return; }

            List<ResultParam.SettingParam> jsonDic = QuaviNex.Common.JsonHelper.FromJson<List<ResultParam.SettingParam>>(dataString);

            if (jsonDic == null || jsonDic.Count == 0) { return; }

            // Both tables are loaded once before the loop. Unlike the system path, the results are
            // not replaced when null.
            List<base_bzq_parameter_setting> listBzqModel = ClockTelegraphManager.Instance.GetjccsModelList(WebSystemManager.PARAM_KEY_FW_VERSION);
            List<base_basic_device_parameter> listModel = DeviceParamenterSettingManager.Instance.jccsGetModelList(WebSystemManager.PARAM_KEY_FW_VERSION);

            foreach (ResultParam.SettingParam settingParam in jsonDic)
            {
                // The bzq list is tested first, so a key in both lists is written to the bzq table
                // only.
                if (ObleTra.Common.ParameterSetting.m_strBzqParameter.Contains(settingParam.paramKey))
                {
                    base_bzq_parameter_setting model = listBzqModel.FirstOrDefault(x => x.v_key == settingParam.paramKey);
                    if (null == model)
                    {
                        model = new base_bzq_parameter_setting();
                        model.v_mac = WebSystemManager.PARAM_KEY_FW_VERSION;
                        model.t_create_time = DateTime.Now;
                    }
                    model.v_key = settingParam.paramKey;
                    model.v_value = settingParam.paramValue;
                    model.i_version = settingParam.version.ConvertStringToInt();

                    if (model.pk > 0)
                    {
                        ClockTelegraphManager.Instance.Updatejccs(model);
                    }
                    else
                    {
                        ClockTelegraphManager.Instance.Addjccs(model);
                    }

                }
                else if (ObleTra.Common.ParameterSetting.m_strBaseBasicParameter.Contains(settingParam.paramKey))
                {
                    base_basic_device_parameter model = listModel.FirstOrDefault(x => x.v_key == settingParam.paramKey);
                    if (null == model)
                    {
                        model = new base_basic_device_parameter();
                        model.v_mac = WebSystemManager.PARAM_KEY_FW_VERSION;
                        model.t_create_time = DateTime.Now;
                    }
                    model.v_key = settingParam.paramKey;
                    model.v_value = settingParam.paramValue;
                    model.i_version = settingParam.version.ConvertStringToInt();

                    if (model.pk > 0)
                    {
                        DeviceParamenterSettingManager.Instance.jccsUpdate(model);
                    }
                    else
                    {
                        DeviceParamenterSettingManager.Instance.jccsAdd(model);
                    }
                }

            }
            // The hardware notice is queued once after the loop, and only when the input was not
            // empty or unparsable.
            ZenrarenMQManager.ZenrarenMQManager.setUpdateMQMsgDictionary(ZenrarenMqDataConstant.MQ_HARDWARE_PARAM_UPDATE);
        }

        /// <summary>
        /// Upserts door controllers matched by webId and then upserts each controller's door list.
        /// No MQ notice is queued for this section.
        /// </summary>
        public static void parseUpdateDataResultMdzParam(string dataString)
        {
            if (string.IsNullOrEmpty(dataString)) { return; }

            List<ResultParam.MdzParam> jsonDic = QuaviNex.Common.JsonHelper.FromJson<List<ResultParam.MdzParam>>(dataString);

            if (jsonDic == null || jsonDic.Count == 0) { return; }

            // Controllers are loaded once. Rows aren't removed after a match here, so repeated
            // webIds in the input update the same row again.
            List<base_mdz_info> listModel = AccessGateManager.Instance.GetMdzInfoSetModelList();
            if (listModel == null || listModel.Count == 0)
            {
                listModel = new List<base_mdz_info>();
            }

            base_mdz_info mdzModel = null;
            foreach (ResultParam.MdzParam mdzParam in jsonDic)
            {
                // Matching uses the int form of webId, the same as the version check, so both
                // paths pick the same local row.
                mdzModel = listModel.FirstOrDefault(x => x.i_web_id == mdzParam.webId.ConvertStringToInt());
                if (null == mdzModel)
                {
                    mdzModel = new base_mdz_info();
                    mdzModel.t_create_time = DateTime.Now;
                }
                // i_web_id is set again even on a matched row, so new and existing rows end up
                // with the same fields from the payload.
                mdzModel.i_web_id = mdzParam.webId.ConvertStringToInt();
                mdzModel.v_id = mdzParam.deviceId;
                mdzModel.v_ip_address = mdzParam.ipAddress;
                mdzModel.i_port = mdzParam.port.ConvertStringToInt();
                mdzModel.v_remark = mdzParam.remark;
                mdzModel.i_version = mdzParam.version.ConvertStringToInt();

                // An existing controller (pk > 0) is updated, and a new one is added.
                if (mdzModel.pk > 0)
                {
                    AccessGateManager.Instance.UpdateMdzInfoSet(mdzModel);
                }
                else
                {
                    AccessGateManager.Instance.AddMdzInfoSet(mdzModel);
                }

                // The door list reads mdzModel.pk, so this call depends on the save above having
                // given a new controller its key.
                parseUpdateDataResultMdzDoorList(mdzParam.doorList, mdzModel);
            }
        }

        //大门详情
        private static void parseUpdateDataResultMdzDoorList(List<ResultParam.MdzDoorListParam> doorListParams, object o)
        {
            // Upserts the doors of one controller. The existing doors are loaded by the
            // controller's pk and matched to the payload by id converted to int.
            List<base_mdz_device_info> listMdinModel = AccessGateManager.Instance.GetMdzInfoDeviceSetToInfoModel(((GarviTro.base_mdz_info)o).pk);
            if (listMdinModel == null || listMdinModel.Count == 0)
            {
                listMdinModel = new List<base_mdz_device_info>();
            }

            base_mdz_device_info mdinModel = null;
            // Every entry in the list is written. Local doors that the payload does not mention
            // stay as they are.
            foreach (ResultParam.MdzDoorListParam listParam in doorListParams)
            {
                // Only this controller's doors are searched, so the same door id under another
                // controller does not match here.
                mdinModel = listMdinModel.FirstOrDefault(x => x.i_web_id == listParam.id.ConvertStringToInt());
                if (null == mdinModel)
                {
                    mdinModel = new base_mdz_device_info();
                    mdinModel.t_create_time = DateTime.Now;
                }
                mdinModel.i_web_id = listParam.id.ConvertStringToInt();
                // Each door row is linked to its controller through i_mdz_info_pk, using the pk of
                // the controller row just saved.
                mdinModel.i_mdz_info_pk = ((GarviTro.base_mdz_info)o).pk;
                mdinModel.v_no = listParam.doorNo;
                mdinModel.i_door_flag = listParam.doorFlag.ConvertStringToInt();
                mdinModel.i_version = listParam.version.ConvertStringToInt();

                // A door already stored (pk > 0) is updated, and a new one is added. Both carry
                // the version from the payload.
                if (mdinModel.pk > 0)
                {
                    AccessGateManager.Instance.UpdateMdzInfoDeviceSet(mdinModel);
                }
                else
                {
                    AccessGateManager.Instance.AddMdzInfoDeviceSet(mdinModel);
                }
            }
        }
    }
}
