/*
 * Applies the results of a batch upload back to local records. Each method casts its argument to a
 * string, parses it as JSON and returns early if nothing was parsed. It then loads the matching
 * local rows, pairs each incoming entry with a row by id or key, and writes back values such as
 * the version. Each changed row is saved on its own through a fresh manager instance. The methods
 * share no state and can run in any order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using ObleTra.ParamManager;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.ParamManager.ResultParam;
using Newtonsoft.Json.Linq;
using GarviTro.BLL.EmployeeManagement;

namespace ObleTra.API.BatchUploadManager
{
    /// <summary>
    /// 说明 : Api批量上传版本操作
    /// </summary>
    public partial class APIBatchUploadData
    {
        #region private 短信参数设置 +void BatchUpLoadSmsSetData(object result)
        /// <summary>
        /// 批量更新短信参数设置
        /// </summary>
        /// <param name="result"></param>
        private static void BatchUpLoadSmsSetData(object result)
        {
            // The argument must be a string. Any other runtime type fails at this cast before any
            // parsing or saving takes place.
            SmsParam smsParam = QuaviNex.Common.JsonHelper.FromJson<SmsParam>((string)result);
            if (smsParam == null)
            {
                return;
            }

            // The same version value is written to three fixed parameter keys. A key with no
            // stored row is skipped, and the remaining keys are still updated.
            mem_basic_parameter settingInfo = new MemberParameterSettingManager().jccsGetModel("sms_param_key_1");
            if (settingInfo != null)
            {
                settingInfo.i_version = Common.ZenrarenHelper.ToInt(smsParam.version);
                new MemberParameterSettingManager().jccsUpdate(settingInfo);
            }

            settingInfo = new MemberParameterSettingManager().jccsGetModel("sms_param_key_2");
            if (settingInfo != null)
            {
                settingInfo.i_version = Common.ZenrarenHelper.ToInt(smsParam.version);
                new MemberParameterSettingManager().jccsUpdate(settingInfo);
            }

            settingInfo = new MemberParameterSettingManager().jccsGetModel("sms_param_key_3");
            if (settingInfo != null)
            {
                settingInfo.i_version = Common.ZenrarenHelper.ToInt(smsParam.version);
                new MemberParameterSettingManager().jccsUpdate(settingInfo);
            }
        }
        #endregion

        #region private 柜体格口 +void BatchUpLoadMDZInfoData(object result)
        /// <summary>
        /// 批量更新柜体格口
        /// </summary>
        /// <param name="result"></param>
        private static void BatchUpLoadMDZInfoData(object result)
        {
            // An empty list ends the method at once, so no cabinet or door is touched.
            List<BatchMdzParam> mdzParamList = QuaviNex.Common.JsonHelper.FromJson<List<BatchMdzParam>>((string)result);
            if (mdzParamList == null || mdzParamList.Count <= 0)
            {
                return;
            }

            // If no local cabinet rows exist, nothing is updated, including any door lists in the
            // payload.
            List<base_mdz_info> baseMdzInfoList = new AccessGateManager().GetMdzInfoSetModelList();
            if (baseMdzInfoList == null || baseMdzInfoList.Count == 0)
            {
                return;
            }
            foreach (var p in mdzParamList)
            {
                // Entries are paired with local rows by pk against the incoming id. An unmatched
                // entry is skipped whole, so its door list is never looked at.
                base_mdz_info mtBase = baseMdzInfoList.FirstOrDefault(m => m.pk == p.id);
                if (mtBase == null)
                {
                    continue ;
                }
                else
                {
                    // The version and web id from the payload replace the local values before the
                    // cabinet row is saved. The doors are handled after that.
                    mtBase.i_version = Common.ZenrarenHelper.ToInt(p.version);
                    mtBase.i_web_id = Common.ZenrarenHelper.ToInt(p.webId);
                    new AccessGateManager().UpdateAndCheckAndClothesResource(mtBase);
                }
                //添加柜门
                if(p.doorList != null && p.doorList.Count > 0)
                {
                    // Doors are loaded only for this matched cabinet. A door id in the payload can
                    // therefore match only a device that belongs to the same cabinet.
                    List<base_mdz_device_info> mtDeviceInfoList = new AccessGateManager().GetMdzInfoDeviceSetToInfoModel(mtBase.pk);
                    base_mdz_device_info mtDeviceInfo = null;
                    foreach (var d in p.doorList)
                    {
                        // For example, a door with id 5 under cabinet 2 is updated only if cabinet
                        // 2's device list holds a row with pk 5; otherwise it is skipped.
                        mtDeviceInfo = mtDeviceInfoList.FirstOrDefault(m => m.pk == d.id);
                        if (mtDeviceInfo == null)
                        {
                            continue;
                        }
                        // Each matched door gets its own version and web id and is saved
                        // separately from the cabinet.
                        mtDeviceInfo.i_version = Common.ZenrarenHelper.ToInt(d.version);
                        mtDeviceInfo.i_web_id = Common.ZenrarenHelper.ToInt(d.webId);
                        new AccessGateManager().UpdateAndCheckAndClothesResource(mtDeviceInfo);
                    }
                }
            }
        }
        #endregion

        #region private 其他参数设置 +void BatchUpLoadMemberSetData(object result)
        /// <summary>
        /// 批量更新其他参数设置
        /// </summary>
        /// <param name="result"></param>
        private static void BatchUpLoadMemberSetData(object result)
        {
            List<SettingParam> settingDataList = QuaviNex.Common.JsonHelper.FromJson<List<SettingParam>>((string)result);
            if (settingDataList == null || settingDataList.Count <= 0)
            {
                return;
            }

            mem_basic_parameter settingInfo = null;
            // A null result becomes an empty list, so every incoming entry then falls through as
            // unmatched instead of failing the lookup.
            List<mem_basic_parameter> paramList = new MemberParameterSettingManager().jccsGetModelList(LXConfig.DEFAULT_DATA_MEMBER_ZENRAREN);
            if (paramList == null)
            {
                paramList = new List<mem_basic_parameter>();
            }
            foreach (var g in settingDataList)
            {
                // Parameters are matched by name against paramKey rather than by id. If several
                // rows share a name, only the first is updated.
                settingInfo = paramList.FirstOrDefault(m => m.s_name == g.paramKey);
                if (settingInfo == null)
                {
                    continue;
                }
                settingInfo.s_name = g.paramKey;
                // Only the version is taken from the payload; the row is saved even if the version
                // did not change.
                settingInfo.i_version = Common.ZenrarenHelper.ToInt(g.version);
                new MemberParameterSettingManager().jccsUpdate(settingInfo);
            }
        }
        #endregion

        #region private 更新会员基本数据表 +void BatchUpLoadMemberTypeData(object result)
        /// <summary>
        /// 批量更新会员基本数据表
        /// </summary>
        /// <param name="result"></param>
        private static void BatchUpLoadMemberTypeData(object result)
        {
            List<VersionParam> versionList = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>((string)result);
            if (versionList == null || versionList.Count <= 0)
            {
                return;
            }

            // The member type rows are loaded once, and each incoming entry is then looked up in
            // this list in memory.
            List<mem_type> memtypeList = new MemberProfileManager().GetAllAndDeleteLxModelList();

            foreach (var g in versionList)
            {
                mem_type memType = memtypeList.FirstOrDefault(m => m.pk == g.id);
                if (memType == null)
                {
                    continue;
                }
                // Besides the version, the row is marked with i_web_upload = 1 before it is saved.
                memType.i_version = Common.ZenrarenHelper.ToInt(g.version);
                memType.i_web_upload = 1;
                new MemberProfileManager().UpdateAndCheckAndClothesResource(memType);
            }
        }
        #endregion

        #region private 更新会员智丽数据表 +void BatchUpLoadMemberDataType(object result)
        /// <summary>
        /// 批量更新会员智丽数据表
        /// </summary>
        /// <param name="result"></param>
        private static void BatchUpLoadMemberDataType(object result)
        {
            List<VersionParam> versionList = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>((string)result);
            if (versionList == null || versionList.Count <= 0)
            {
                return;
            }

            List<mem_data> memtypeList = new MemberProfileManager().getAllZLZhiWenList();
            foreach (var g in versionList)
            {
                // An entry whose repeat equals this marker value is skipped entirely, and nothing
                // is saved for it.
                if (g.repeat == "repeat_skip_value")
                {
                    continue;
                }
                // Rows are matched by pk against the incoming id, and an entry with no matching
                // row is skipped.
                mem_data memData = memtypeList.FirstOrDefault(m => m.pk == g.id);
                if (memData == null)
                {
                    continue;
                }
                // i_repeat is changed only when i_web_shop is 0. The row is saved either way, and
                // no version is written in this method.
                bool isState = memData.i_web_shop == 0;
                if (isState)
                {
                    memData.i_repeat = Common.ZenrarenHelper.ToInt(g.repeat);
                }
                new MemberProfileManager().UpdateAndCheckAndClothesResource(memData);

            }
        }
        #endregion

        #region private 更新用户表 +void BatchUpLoadEmployeeData(object result)
        /// <summary>
        /// 批量更新用户表
        /// </summary>
        /// <param name="result"></param>
        private static void BatchUpLoadEmployeeData(object result)
        {
            List<VersionParam> versionList = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>((string)result);
            if (versionList == null || versionList.Count <= 0)
            {
                return;
            }

            // A null result is replaced by an empty list, so all entries are skipped rather than
            // failing the lookup.
            List<emp_staff_info> empStaffList = new EmployeeManager().GetAllEmployeeInfoModelLists(0);
            if (empStaffList == null)
            {
                empStaffList = new List<emp_staff_info>();
            }
            foreach (var g in versionList)
            {
                // Employees are matched on i_id rather than pk.
                emp_staff_info empStaffInfo = empStaffList.FirstOrDefault(m => m.i_id == g.id);
                if (empStaffInfo == null)
                {
                    continue;
                }
                // Only the version is copied from the payload before the employee row is saved.
                empStaffInfo.i_version = Common.ZenrarenHelper.ToInt(g.version);
                new EmployeeManager().EditAndCheckAndClothesResource(empStaffInfo);
            }
        }
        #endregion
    }
}
