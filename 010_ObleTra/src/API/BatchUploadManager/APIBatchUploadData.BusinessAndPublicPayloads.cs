/*
 * Builds the two JSON payloads sent for a batch upload: one with business base data (rooms, hand
 * tags, employees, salary) and one with configuration parameters. Each public method fills a
 * string-keyed dictionary with sections from helper builders and serializes it with Json.NET. The
 * parameter helpers stamp company code, shop code, batch id and operator name from the web_sjscjl
 * record, then gather parameter_code/parameter_value pairs into a parameterList array. Access
 * gates carry their devices as a nested array. Many key strings are Base64-decoded from UTF-8 at
 * run time, so the JSON uses the decoded text as property names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.MemberManagement;
using ObleTra.Common;
using NPOI.HSSF.UserModel;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using ObleTra.API;

namespace ObleTra.API.BatchUploadManager
{
    /// <summary>
    /// 批次提交数据类
    /// </summary>
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// 获取新增批次业务数据
        /// </summary>
        /// <param name="jlModel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getUploeadBusiness(web_sjscjl jlModel)
        {
            // Each key becomes a top-level JSON property; Dictionary.Add throws on a duplicate
            // key, so every section key here must be distinct.
            Dictionary<string, object> data = new Dictionary<string, object>();
            //房间基础模块
            var Room = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();
            var RoomType = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModelList();
            // The area list is fetched once here and passed to both the room and the hand-tag
            // builders.
            var RoomArea = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModelList();
            data.Add("table_jbfjxx", BuildRoomBatch(jlModel, Room, RoomType, RoomArea));
            //手牌系统基础模块
            var Hand = new HandManager().GetHandModelList();
            // HandManager is created twice; each instance serves one list query.
            var HandType = new HandManager().GetHandTypeModelList();
            data.Add("table_jbsphxx", BuildHandBatch(jlModel, Hand, HandType, RoomArea));

            //部门基础模块
            var emp = new EmployeeManager().GetAllEmployeeInfoModelLists(0);
            // The employee list fetched just above is shared by three sections: employee info,
            // salary amounts and the server-skill section, so employees are queried only once per
            // payload.
            var duty = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModelList();
            var department = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetAllDepartmentModelList();
            data.Add("emp_table_employeeinfo", GetEmpInfoData(jlModel, emp, duty, department));
            //工资模块
            var money = new EmployeeManager().GetSalaryMoneyModelList();
            // Salary amounts are built against the same employee list passed to the employee-info
            // section.
            data.Add("ywgz_table_gzje", GetEmpOtherSalaryData(jlModel, money, emp));
            data.Add("key_72468", GetEmpServerSkillData(jlModel, emp));

            // No try/catch here, so an exception from any query or builder leaves this method
            // without a payload; nested dictionaries serialize as JSON objects and arrays as JSON
            // arrays.
            return JsonConvert.SerializeObject(data);
        }
        /// <summary>
        /// 获取新增批次配置参数数据
        /// </summary>
        /// <param name="jlModel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getUploeadPublic(web_sjscjl jlModel)
        {
            // Every section below comes from a helper that receives the same jlModel typed as
            // object; the helpers cast it back to web_sjscjl when they need batch fields.
            Dictionary<string, object> data = new Dictionary<string, object>();

            //后台缓存参数缓存
            data.Add("hanNzMDBCS", getHanNzMDBCS(jlModel));

            //前台配置缓存
            data.Add("qtNzMDBCS", getQtNzMDBCS(jlModel));

            //会员系统参数
            data.Add("qtGetParams_String", getMemberParameterData(jlModel));
            data.Add("key_33638", GetSystemParameterData(jlModel));
            // Access gate data is an array, not a dictionary, so this property serializes as a
            // JSON array of gate objects.
            data.Add("qtSpecialControltableData", getAccessGateData(jlModel));
            //定时导出控制表和账户控制表新增字段 
            data.Add("qtCurrentTableChange", DateSelect(jlModel));
            data.Add("key_33614", getQtExtendParameterData(jlModel));
            // The member-parameter helper swallows its own exceptions, so that section can be
            // partial or only hold the company code while the rest still serializes.
            return JsonConvert.SerializeObject(data);
        }
        /// <summary>
        /// 获取会员参数数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, object> getMemberParameterData(object o)
        {
            // Holds the company code plus three member parameters, each stored under the same key
            // used to look it up.
            Dictionary<string, object> data = new Dictionary<string, object>();
            // If a lookup fails, entries already added stay in data and the later ones are
            // missing; nothing is rethrown.
            try
            {
                data.Add(Encoding.UTF8.GetString(Convert.FromBase64String("T1BFUkFUT1JfQ09NUEFOWV9OTw==")/*OPERATOR_COMPANY_NO*/), ObleTra.EvsaNo.WebSystemManager.Instance.getCcode());
                // v_value is reused for all three lookups; each value is added before the next
                // lookup overwrites it.
                string v_value = MemberParameterSettingManager.Instance.GetJccsValueByKey(Encoding.UTF8.GetString(Convert.FromBase64String("VGVjZW50Q2xvdWRSZXR1cm5NZW1iZXJJbmZvcm1hdGlvbktleQ==")/*VGVjZW50Q2xvdWRSZXR1cm5NZW1iZXJJbmZvcm1hdGlvbktleQ==*/));
                data.Add(Encoding.UTF8.GetString(Convert.FromBase64String("VGVjZW50Q2xvdWRSZXR1cm5NZW1iZXJJbmZvcm1hdGlvbktleQ==")/*VGVjZW50Q2xvdWRSZXR1cm5NZW1iZXJJbmZvcm1hdGlvbktleQ==*/), v_value);
                v_value = MemberParameterSettingManager.Instance.GetJccsValueByKey(Encoding.UTF8.GetString(Convert.FromBase64String("VGVjZW50X2Nsb3VkX3JldHVybl9tZW1iZXJfaW5mb3JtYXRpb25fYWVzX2tleQ==")/*VGVjZW50X2Nsb3VkX3JldHVybl9tZW1iZXJfaW5mb3JtYXRpb25fYWVzX2tleQ==*/));
                // Only this second parameter passes through ParamsSignUtil.RSAEncrypt before it is
                // stored; the first and third go into the payload as read.
                data.Add(Encoding.UTF8.GetString(Convert.FromBase64String("VGVjZW50X2Nsb3VkX3JldHVybl9tZW1iZXJfaW5mb3JtYXRpb25fYWVzX2tleQ==")/*VGVjZW50X2Nsb3VkX3JldHVybl9tZW1iZXJfaW5mb3JtYXRpb25fYWVzX2tleQ==*/), ParamsSignUtil.RSAEncrypt(v_value));
                v_value = MemberParameterSettingManager.Instance.GetJccsValueByKey(Encoding.UTF8.GetString(Convert.FromBase64String("VGVjZW50Q2xvdWRVcGRhdGVNZW1iZXJJbmZvcm1hdGlvbktleQ==")/*VGVjZW50Q2xvdWRVcGRhdGVNZW1iZXJJbmZvcm1hdGlvbktleQ==*/));
                data.Add(Encoding.UTF8.GetString(Convert.FromBase64String("VGVjZW50Q2xvdWRVcGRhdGVNZW1iZXJJbmZvcm1hdGlvbktleQ==")/*VGVjZW50Q2xvdWRVcGRhdGVNZW1iZXJJbmZvcm1hdGlvbktleQ==*/), v_value);
            }
            catch (Exception ex)
            {
                // The logged text is a decoded prefix followed by the exception message; after
                // logging, control falls through to return the partly filled dictionary.
                LogHelper.WriteDebugLog(typeof(APIBatchUploadData), Encoding.UTF8.GetString(Convert.FromBase64String("PT09PT09PT09PT09PT09PT09PT09PT0g5Lya5ZGY6KGo5Y+C5pWw6K6+572u5Y+C5pWw5YeG5aSH5pWw5o2u5byC5bi4Li4=")/*PT09PT09PT09PT09PT09PT09PT09PT0g5Lya5ZGY6KGo5Y+C5pWw6K6+572u5Y+C5pWw5YeG5aSH5pWw5o2u5byC5bi4Li4=*/) + ex.Message);
            }
            return data;
        }
        /// <summary>
        /// 手牌批次数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, object> getHanNzMDBCS(object o)
        {
            // Header fields come first; casting o to web_sjscjl throws InvalidCastException for
            // another type and NullReferenceException for null, and neither is caught here.
            Dictionary<string, object> parentDt = new Dictionary<string, object>();
            parentDt.Add(Encoding.UTF8.GetString(Convert.FromBase64String("T1BFUkFUT1JfQ09NUEFOWV9OTw==")/*OPERATOR_COMPANY_NO*/), ObleTra.EvsaNo.WebSystemManager.Instance.getCcode());
            parentDt.Add(Encoding.UTF8.GetString(Convert.FromBase64String("T1BFUkFUT1JfU0hPUF9OTw==")/*OPERATOR_SHOP_NO*/), ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            parentDt.Add(Encoding.UTF8.GetString(Convert.FromBase64String("YmF0Y2hJZA==")/*batchId*/), ((web_sjscjl)o).i_operator_pk);
            parentDt.Add(Encoding.UTF8.GetString(Convert.FromBase64String("YmF0Y2hVc2Vy")/*batchUser*/), ((web_sjscjl)o).v_operator_name);
            List<Dictionary<string, object>> JccsList = new List<Dictionary<string, object>>();
            // Jcpz is reused as a variable, but each block assigns a new dictionary, so every list
            // entry is a separate object.
            Dictionary<string, object> Jcpz;
            //牌型超时报警
            {
                // Each of the four fixed blocks looks up one system parameter by a fixed code and,
                // when the lookup returns null, stores a fixed default so the entry is still sent.
                Jcpz = new Dictionary<string, object>();
                Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX2NvZGU=")/*parameter_code*/), Encoding.UTF8.GetString(Convert.FromBase64String("MTAxMDE=")/*MTAxMDE=*/));
                var parameter = SystemParameterSettingManager.Instance.jccsGetModel(Encoding.UTF8.GetString(Convert.FromBase64String("MTAxMDE=")/*MTAxMDE=*/));
                if (null != parameter) { Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX3ZhbHVl")/*parameter_value*/), parameter.v_value); } else { Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX3ZhbHVl")/*parameter_value*/), Encoding.UTF8.GetString(Convert.FromBase64String("MQ==")/*MQ==*/)); }
                JccsList.Add(Jcpz);
            }
            //换牌超时报警
            {
                Jcpz = new Dictionary<string, object>();
                Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX2NvZGU=")/*parameter_code*/), Encoding.UTF8.GetString(Convert.FromBase64String("MTAxMDI=")/*MTAxMDI=*/));
                var parameter = SystemParameterSettingManager.Instance.jccsGetModel(Encoding.UTF8.GetString(Convert.FromBase64String("MTAxMDI=")/*MTAxMDI=*/));
                if (null != parameter) { Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX3ZhbHVl")/*parameter_value*/), parameter.v_value); } else { Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX3ZhbHVl")/*parameter_value*/), Encoding.UTF8.GetString(Convert.FromBase64String("Mw==")/*Mw==*/)); }
                JccsList.Add(Jcpz);
            }
            //报警横幅显示次数
            {
                Jcpz = new Dictionary<string, object>();
                Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX2NvZGU=")/*parameter_code*/), Encoding.UTF8.GetString(Convert.FromBase64String("MTAxMDQ=")/*MTAxMDQ=*/));
                var parameter = SystemParameterSettingManager.Instance.jccsGetModel(Encoding.UTF8.GetString(Convert.FromBase64String("MTAxMDQ=")/*MTAxMDQ=*/));
                // The null-lookup fallback means these four codes always appear in the list,
                // whether or not a setting exists.
                if (null != parameter) { Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX3ZhbHVl")/*parameter_value*/), parameter.v_value); } else { Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX3ZhbHVl")/*parameter_value*/), Encoding.UTF8.GetString(Convert.FromBase64String("OQ==")/*OQ==*/)); }
                JccsList.Add(Jcpz);
            }
            //换牌吸顶时间
            {
                Jcpz = new Dictionary<string, object>();
                Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX2NvZGU=")/*parameter_code*/), Encoding.UTF8.GetString(Convert.FromBase64String("MTEwMDE=")/*MTEwMDE=*/));
                var parameter = SystemParameterSettingManager.Instance.jccsGetModel(Encoding.UTF8.GetString(Convert.FromBase64String("MTEwMDE=")/*MTEwMDE=*/));
                // This fourth code falls back to an empty string instead of a decoded default
                // value.
                if (null != parameter) { Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX3ZhbHVl")/*parameter_value*/), parameter.v_value); } else { Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX3ZhbHVl")/*parameter_value*/), ""); }
                JccsList.Add(Jcpz);
            }
            //前台参数模块初始化参数
            foreach (string item in ParameterSetting.m_strSysFrontParameter)
            {
                // Front-office parameters are looked up with a second fixed argument; a code with
                // no stored setting is skipped entirely rather than sent with a default.
                var jccscfg = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey(item, Encoding.UTF8.GetString(Convert.FromBase64String("MQ==")/*MQ==*/));
                if (null == jccscfg)
                {
                    // Skipping shortens the list: for example, with five codes in
                    // m_strSysFrontParameter of which two are missing, parameterList ends up with
                    // 4 + 3 = 7 entries.
                    continue;
                }
                Jcpz = new Dictionary<string, object>();
                Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX2NvZGU=")/*parameter_code*/), item);
                Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX3ZhbHVl")/*parameter_value*/), jccscfg.v_value);
                JccsList.Add(Jcpz);
            }
            // ToArray makes parameterList serialize as a JSON array, ordered as built: the four
            // fixed codes first, then front-office codes in array order.
            parentDt.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyTGlzdA==")/*parameterList*/), JccsList.ToArray());

            return parentDt;
        }
        /// <summary>
        /// 公共模块数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, object> getQtNzMDBCS(object o)
        {
            // Same four header fields as the hand-tag section, with the same cast behaviour on o.
            Dictionary<string, object> parentDt = new Dictionary<string, object>();
            parentDt.Add(Encoding.UTF8.GetString(Convert.FromBase64String("T1BFUkFUT1JfQ09NUEFOWV9OTw==")/*OPERATOR_COMPANY_NO*/), ObleTra.EvsaNo.WebSystemManager.Instance.getCcode());
            parentDt.Add(Encoding.UTF8.GetString(Convert.FromBase64String("T1BFUkFUT1JfU0hPUF9OTw==")/*OPERATOR_SHOP_NO*/), ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            parentDt.Add(Encoding.UTF8.GetString(Convert.FromBase64String("YmF0Y2hJZA==")/*batchId*/), ((web_sjscjl)o).i_operator_pk);
            parentDt.Add(Encoding.UTF8.GetString(Convert.FromBase64String("YmF0Y2hVc2Vy")/*batchUser*/), ((web_sjscjl)o).v_operator_name);

            List<Dictionary<string, object>> JccsList = new List<Dictionary<string, object>>();
            // Jcpz starts as null and is reassigned at the top of each loop pass.
            Dictionary<string, object> Jcpz = null;
            //异常报警配置参数
            foreach (string item in ParameterSetting.m_strBzqParameter)
            {
                // The dictionary gets its code before the lookup; when the lookup returns null,
                // continue drops it, so no entry without a value reaches JccsList.
                Jcpz = new Dictionary<string, object>();
                Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX2NvZGU=")/*parameter_code*/), item);
                // Alarm-configuration codes are read through ClockTelegraphManager; missing codes
                // are omitted, with no default.
                var jccscfg = ClockTelegraphManager.Instance.GetjccsModel(item);
                if (null == jccscfg)
                {
                    continue;
                }
                Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX3ZhbHVl")/*parameter_value*/), jccscfg.v_value);
                JccsList.Add(Jcpz);
            }
            //设备模块基础参数
            foreach (string item in ParameterSetting.m_strBaseBasicParameter)
            {
                // Device parameters follow the alarm parameters in the same list, so the order is
                // all found m_strBzqParameter codes, then all found m_strBaseBasicParameter codes.
                Jcpz = new Dictionary<string, object>();
                Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX2NvZGU=")/*parameter_code*/), item);
                // A code missing from the device parameter store is skipped in the same way as
                // above.
                var jccscfg = DeviceParamenterSettingManager.Instance.jccsGetModel(item);
                if (null == jccscfg)
                {
                    continue;
                }
                Jcpz.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyX3ZhbHVl")/*parameter_value*/), jccscfg.v_value);
                JccsList.Add(Jcpz);
            }
            // One flat parameterList carries both groups; a receiver can only tell them apart by
            // parameter code.
            parentDt.Add(Encoding.UTF8.GetString(Convert.FromBase64String("cGFyYW1ldGVyTGlzdA==")/*parameterList*/), JccsList.ToArray());

            return parentDt;
        }
        /// <summary>
        /// 门禁信息数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Array getAccessGateData(object o)
        {
            // Each gate becomes one dictionary; a null or empty gate list yields an empty array,
            // so the JSON gets [] instead of null.
            List<Dictionary<string, object>> gateList = new List<Dictionary<string, object>>();
            var mdzList = new AccessGateManager().GetMdzInfoSetModelList();
            if (null != mdzList && mdzList.Count > 0)
            {
                foreach (var item in mdzList)
                {
                    Dictionary<string, object> gate = new Dictionary<string, object>();
                    // The gate key is the gate's pk; its devices below carry it again as their
                    // parent link.
                    gate.Add("key_39862", item.pk);
                    gate.Add("key_66", item.v_remark);
                    gate.Add("key_86", item.v_ip_address);
                    gate.Add("key_108", item.i_port);
                    // Devices are queried once per gate, so a gate list of n entries makes n extra
                    // device queries.
                    gate.Add("key_89266", getAccessGateDeviceData(o, item));
                    gateList.Add(gate);
                }
            }
            // Gates are returned in the order the manager listed them.
            return gateList.ToArray();
        }
        /// <summary>
        /// 门禁设备数据
        /// </summary>
        /// <param name="o"></param>
        /// <param name="mdzInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Array getAccessGateDeviceData(object o, object mdzInfo)
        {
            List<Dictionary<string, object>> deviceList = new List<Dictionary<string, object>>();
            // mdzInfo must be a base_mdz_info; its pk selects the devices that belong to this
            // gate.
            var devices = new AccessGateManager().GetMdzInfoDeviceSetToInfoModel(((base_mdz_info)mdzInfo).pk);
            // A null or empty device result gives the gate an empty device array.
            if (null != devices && devices.Count > 0)
            {
                foreach (var item in devices)
                {
                    Dictionary<string, object> device = new Dictionary<string, object>();
                    device.Add("key_39862", item.pk);
                    // i_mdz_info_pk ties each device back to the parent gate whose pk drove the
                    // query.
                    device.Add("key_47670", item.i_mdz_info_pk);
                    device.Add("key_198", item.v_no);
                    device.Add("key_178", item.i_door_flag);
                    // The last two device fields are sent as empty strings, not read from the
                    // device model.
                    device.Add("key_46814", "");
                    device.Add("key_120", "");
                    deviceList.Add(device);
                }
            }
            // The array is returned to getAccessGateData and stored on the gate dictionary as its
            // nested device list.
            return deviceList.ToArray();
        }
    }
}
