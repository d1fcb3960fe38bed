/*
 * Applies settings and list changes, received as JSON strings, to the member store through the
 * MemberProfileManager and MemberParameterSettingManager singletons. SMS settings arrive either as
 * a single object or as a list; the list's first element is re-serialized and handed to the
 * single-object parser, which upserts three key/value rows. The general parameter path upserts
 * only keys found in a fixed allowed array. Both parameter paths send a
 * "mem_basic_parameter_changed" notification after writing. A separate routine deletes expired
 * black/white list records and exports them to a per-day spreadsheet file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using ObleTra.Common;
using QuaviNex.Common;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL;
using ObleTra.ParamManager;
using GarviTro;
using QuaviNex.Log;

namespace ObleTra.Modules
{
    public partial class MemberDataManager
    {
        /// <summary>
        /// 对过期的黑白名单删除掉
        /// </summary>
        private static void deleteExpiredMemberList(List<mem_data> dataList, List<string> typeList)
        {
            // The passed list only decides whether the routine runs: when it is null or empty
            // nothing happens, and otherwise it is replaced below by the full list from
            // getAllZLList.
            if (dataList == null || dataList.Count == 0)
            {
                return;
            }
            dataList = MemberProfileManager.Instance.getAllZLList();
            // Keeps records whose validity time is set and already earlier than now, so records
            // with no validity time never expire here.
            dataList = dataList.Where(item => (item.t_youxiao_time.HasValue && item.t_youxiao_time.Value < DateTime.Now)).ToList();
            // A null or empty typeList keeps every type; otherwise only records whose v_hy_lx_no
            // appears in it remain.
            if (typeList != null && typeList.Count > 0)
            {
                dataList = dataList.Where(item =>typeList.Contains(item.v_hy_lx_no)).ToList();
            }
            foreach (var item in dataList)
            {
                // Only records with a positive version are deleted and logged, yet the export
                // below still receives every filtered record, including those skipped here.
                if (item.i_version > 0)
                {
                    MemberProfileManager.Instance.zlDelete(item.pk);
                    string message = string.Format("成功删除{0}/{1}：{2}/{3}失效卡信息", "业主", "业主黑白名单",item.v_name, item.v_card_no);
                    SystemLogger.InsertLoggerToSystem("业主", message, (int)OperationTool.OperationResultEnum.SUCCESS_EXECUTE);
                }
            }
            //同时需要将过期的数据导出到execl表格里面，
            try
            {
                // Export failures only reach the debug log, so deletions already made stand even
                // when no file is written. The folder sits under the application base directory
                // and is created on first use.
                string fileFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "工作人员过期的黑白名单");
                if (!Directory.Exists(fileFolder))
                {
                    Directory.CreateDirectory(fileFolder);
                }
                // The file name begins with today's date as yyyyMMdd, so every run on the same day
                // targets the same path.
                string exportTxt = DateTime.Now.ToString("yyyyMMdd") + "过期的黑白名单.xls";
                fileFolder = Path.Combine(fileFolder, exportTxt);
                ExcelDataExportHelper.memberExportToExcel(fileFolder, dataList);
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(MemberDataManager), "导出过期业主的黑白名单表格出现错误："+ex.Message);
            }
        }


        /// <summary>
        /// 修改短信设置数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseUpdateDataResultSmsReminderParam(string dataString)
        {
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }
            // If parsing yields null, all three settings stay untouched and no change notification
            // is sent.
            SmsSettingParam param = JsonHelper.FromJson<SmsSettingParam>(dataString);
            if (param != null)
            {
                // Account, password and sign each go through the same upsert: an existing row gets
                // a new value and version, and a missing row is created with key, creation time,
                // value and version. All three rows receive the same version, converted from
                // param.version.
                mem_basic_parameter userinfo = MemberParameterSettingManager.Instance.jccsGetModel(SmsReminderCommon.SmsAccount);
                //如果为空新建，如果为null新建，赋值
                if (userinfo != null)
                {
                    userinfo.v_value = param.smsAccount;
                    userinfo.i_version = ChangeVersionStringToInt(param.version);
                    MemberParameterSettingManager.Instance.jccsUpdate(userinfo);
                }
                else
                {
                     userinfo = new mem_basic_parameter();
                     userinfo.v_key = SmsReminderCommon.SmsAccount;
                     userinfo.t_create_time = DateTime.Now;
                     userinfo.v_value = param.smsAccount;
                     userinfo.i_version = ChangeVersionStringToInt(param.version);
                     MemberParameterSettingManager.Instance.jccsAdd(userinfo);
                }

                var userinfo1 = MemberParameterSettingManager.Instance.jccsGetModel(SmsReminderCommon.SmsPassword);
                if (userinfo1 != null)
                {
                    // The password is stored as received, like the account and sign.
                    userinfo1.v_value = param.smsPassword;
                    userinfo1.i_version = ChangeVersionStringToInt(param.version);
                    MemberParameterSettingManager.Instance.jccsUpdate(userinfo1);
                }
                else
                {
                    userinfo1 = new mem_basic_parameter();
                    userinfo1.v_key = SmsReminderCommon.SmsPassword;
                    userinfo1.t_create_time = DateTime.Now;
                    userinfo1.v_value = param.smsPassword;
                    userinfo1.i_version = ChangeVersionStringToInt(param.version);
                    MemberParameterSettingManager.Instance.jccsAdd(userinfo1);
                }

                var userinfo2 = MemberParameterSettingManager.Instance.jccsGetModel(SmsReminderCommon.SmsSign);
                if (userinfo2 != null)
                {
                    userinfo2.v_value = param.smsSign;
                    userinfo2.i_version = ChangeVersionStringToInt(param.version);
                    MemberParameterSettingManager.Instance.jccsUpdate(userinfo2);
                }
                else
                {
                    userinfo2 = new mem_basic_parameter();
                    userinfo2.v_key = SmsReminderCommon.SmsSign;
                    userinfo2.t_create_time = DateTime.Now;
                    userinfo2.v_value = param.smsSign;
                    userinfo2.i_version = ChangeVersionStringToInt(param.version);
                    MemberParameterSettingManager.Instance.jccsAdd(userinfo2);
                }
                // Sent once, after all three writes, so listeners reload the basic parameters
                // together.
                notifyParameterChanged("mem_basic_parameter_changed");
            }
        }

        /// <summary>
        /// 修改短信设置数据（集合格式）
        /// </summary>
        /// <param name="msgContent"></param>
        public static void modifyMemberSmsSettings(string msgContent)
        {
            // Any exception from parsing or saving is caught and discarded, so the caller gets no
            // sign of failure.
            try
            {
                //这里做一个兼容  以前是集合、现在调整为SmsSettingParam
                if (string.IsNullOrEmpty(msgContent))
                {
                    return;
                }
                // Only the first element of the list is applied, in the single-object format;
                // any further elements are ignored.
                List<SmsSettingParam> settingParams = JsonHelper.FromJson<List<SmsSettingParam>>(msgContent);
                if (settingParams == null ||settingParams.Count == 0)
                {
                    return;
                }
                // Re-serializing the first element into single-object JSON lets the older list
                // format reuse the parser above unchanged.
                msgContent = JsonHelper.ToJson(settingParams[0]);
                parseUpdateDataResultSmsReminderParam(msgContent);
            }
            catch { }
        }

        /// <summary>
        /// 从数据库读写参数定义表
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseUpdateDataResultMemberParamsParam(string dataString)
        {
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }
            List<ParamManager.ResultParam.SettingParam> settingParams = JsonHelper.FromJson<List<ParamManager.ResultParam.SettingParam>>(dataString);
            if (settingParams == null || settingParams.Count == 0)
            {
                return;
            }

            // Existing rows are read once before the loop and then matched in memory by key.
            var paramList = MemberParameterSettingManager.Instance.jccsGetModelList("mem_basic_parameter");
            if (paramList == null)
            {
                paramList = new List<mem_basic_parameter>();
            }

            foreach (var setting in settingParams)
            {
                // Keys that are not in the allowed array m_strMemBasicParameter are skipped
                // without any log entry.
                if (Array.IndexOf(ObleTra.Common.ParameterSetting.m_strMemBasicParameter, setting.paramKey) < 0)
                {
                    continue;
                }

                // Encoding happens before matching, so the stored value of v_encrypt_param is the
                // encoded form. An empty value is passed through unencoded.
                if (setting.paramKey == "v_encrypt_param" && !string.IsNullOrEmpty(setting.paramValue))
                {
                    // The encrypted parameter is stored encoded the way this program keeps
                    // encoded settings.
                    setting.paramValue = CEncoder.Encode(setting.paramValue);
                }

                var param = paramList.FirstOrDefault(item => item.v_key == setting.paramKey);

                if (param == null)
                {
                    // A new key with an empty value creates no row. An existing key is overwritten
                    // even when the incoming value is empty, which clears it.
                    if (string.IsNullOrEmpty(setting.paramValue))
                    {
                        continue;
                    }
                    param = new mem_basic_parameter();
                    param.v_value = setting.paramValue;
                    param.i_version = ChangeVersionStringToInt(setting.version);
                    param.t_create_time = DateTime.Now;
                    MemberParameterSettingManager.Instance.jccsAdd(param);
                }
                else
                {
                    param.v_value = setting.paramValue;
                    param.i_version = ChangeVersionStringToInt(setting.version);
                    MemberParameterSettingManager.Instance.jccsUpdate(param);
                }
            }
            // Fires whenever the incoming list was non-empty, even if every entry was skipped.
            notifyParameterChanged("mem_basic_parameter_changed");
        }
    }
}
