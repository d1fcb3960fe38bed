/*
 * Updates stored version numbers from uploaded JSON. Each method casts its object argument to a
 * JSON string and deserializes a list of entries. For each entry it looks up a matching record by
 * key and writes the entry's version back; entries with no matching record are skipped. The
 * per-entity methods fetch and update one record per entry through manager accessors. The two
 * parameter methods load whole parameter lists once, match each uploaded key in memory, and route
 * keys by their membership in ParameterSetting key collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObleTra.ParamManager.ResultParam;
using Newtonsoft.Json;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using ObleTra.Common;
using GarviTro;

namespace ObleTra.API.BatchUploadManager
{
    /// <summary>
    /// 数据上传处理
    /// </summary>
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// 保存房间消费规则版本
        /// </summary>
        private static void SaveRoomConsumeRule(object data)
        {
            // The cast throws InvalidCastException if data is not a string, so callers must pass
            // the raw JSON text.
            List<VersionParam> lstVersions = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>((string)data);
            // A null or empty list ends the call before any manager is touched, so nothing is
            // written.
            if (lstVersions == null || lstVersions.Count() == 0)
            {
                return;
            }
            //房间消费规则
            base_room_consume_rule objType = null;
            foreach (VersionParam version in lstVersions)
            {
                // version.no is the record key; a missing record skips only this entry, and the
                // rest of the batch still runs.
                objType = (base_room_consume_rule)GetRoomConsumeRuleManager().GetModel(version.no);
                if (objType == null)
                {
                    continue;
                }
                // A version such as "7" becomes 7. Text that is not an integer throws here and
                // stops the loop, leaving entries updated earlier in the list already saved.
                objType.i_version = Convert.ToInt32(version.version);
                GetRoomConsumeRuleManager().Update(objType);
            }
        }

        /// <summary>
        /// 保存服务手类型版本
        /// </summary>
        private static void SaveHandType(object data)
        {
            List<VersionParam> lstVersions = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>((string)data);
            if (lstVersions == null || lstVersions.Count() == 0)
            {
                return;
            }
            //服务手类型
            base_hand_type objType = null;
            foreach (VersionParam version in lstVersions)
            {
                // Same lookup-then-update pattern as the consume rule method, but through the hand
                // type methods of the same manager.
                objType = (base_hand_type)GetHandManager().GetHandTypeModel(version.no);
                if (objType == null)
                {
                    continue;
                }
                objType.i_version = Convert.ToInt32(version.version);
                GetHandManager().UpdateHandType(objType);
            }
        }

        /// <summary>
        /// 保存服务手信息版本
        /// </summary>
        private static void SaveHandInfo(object data)
        {
            List<VersionParam> lstVersions = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>((string)data);
            if (lstVersions == null || lstVersions.Count() == 0)
            {
                return;
            }
            //服务手信息
            base_hand_info objType = null;
            foreach (VersionParam version in lstVersions)
            {
                // A null model skips the entry, as in the other version savers.
                objType = (base_hand_info)GetHandManager().GetHandInfoModel(version.no);
                if (objType == null)
                {
                    continue;
                }
                objType.i_version = Convert.ToInt32(version.version);
                GetHandManager().UpdateHandInfo(objType);
            }
        }

        /// <summary>
        /// 保存服务手角色版本
        /// </summary>
        private static void SaveHandRole(object data)
        {
            List<VersionParam> lstVersions = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>((string)data);
            if (lstVersions == null || lstVersions.Count() == 0)
            {
                return;
            }
            //服务手
            base_hand_role objType = null;
            foreach (VersionParam version in lstVersions)
            {
                // Role records use GetHandRoleModel and UpdateHandRole, keeping the fetch and save
                // on the same record type.
                objType = (base_hand_role)GetHandManager().GetHandRoleModel(version.no);
                if (objType == null)
                {
                    continue;
                }
                objType.i_version = Convert.ToInt32(version.version);
                GetHandManager().UpdateHandRole(objType);
            }
        }

        /// <summary>
        /// 系统参数设置
        /// </summary>
        private static void SaveSysParamSetting(object data)
        {
            List<SettingParam> lstSettings = QuaviNex.Common.JsonHelper.FromJson<List<SettingParam>>((string)data);
            if (lstSettings == null || lstSettings.Count() == 0)
            {
                return;
            }
            //参数表
            SystemParameterSettingManager mySysParamSettingManager = new SystemParameterSettingManager();
            // The full list is loaded once with an empty filter, so each setting is matched in
            // memory instead of by one query per key.
            List<sys_basic_parameter> objSysBasicParameterList = mySysParamSettingManager.jccsGetModelList("");
            if (objSysBasicParameterList == null)
            {
                // A null result becomes an empty list, so the FirstOrDefault lookup below finds
                // nothing rather than throwing.
                objSysBasicParameterList = new List<sys_basic_parameter>();
            }

            sys_basic_parameter objSysBasicParameter = null;
            foreach (SettingParam setting in lstSettings)
            {
                // Keys in m_strSysFrontParameter are stored as business parameter settings. They
                // are handled and then continue, so they never reach the basic parameter list.
                if (ParameterSetting.m_strSysFrontParameter.Contains(setting.paramKey))
                {
                    business_parameter_setting objBusinessParamSetting = (business_parameter_setting)GetBusinessParamSettingManager().jccsGetModel(setting.paramKey, "");
                    if (objBusinessParamSetting == null)
                    {
                        continue;
                    }
                    objBusinessParamSetting.v_value = setting.paramKey;
                    objBusinessParamSetting.i_version = Convert.ToInt32(setting.version);
                    GetBusinessParamSettingManager().Update(objBusinessParamSetting);
                    continue;
                }
                // System parameters are matched by comparing v_value with the key. If several rows
                // share a value, only the first is changed.
                objSysBasicParameter = objSysBasicParameterList.FirstOrDefault(t => t.v_value == setting.paramKey);
                if (objSysBasicParameter == null)
                {
                    continue;
                }
                objSysBasicParameter.v_value = setting.paramKey;
                objSysBasicParameter.i_version = Convert.ToInt32(setting.version);
                // Only rows with a positive i_num are saved; other matches are changed in memory
                // but not persisted.
                if (objSysBasicParameter.i_num > 0)
                {
                    mySysParamSettingManager.jccsUpdate(objSysBasicParameter);
                }
            }
        }

        /// <summary>
        /// 硬件参数设置
        /// </summary>
        private static void SaveDevParamSetting(object data)
        {
            List<HardwareParam> lstParams = QuaviNex.Common.JsonHelper.FromJson<List<HardwareParam>>((string)data);
            if (lstParams == null || lstParams.Count() == 0)
            {
                return;
            }
            ClockTelegraphManager objClockTelegraphManager = new ClockTelegraphManager();
            // Both device lists are loaded once up front and searched in memory for every uploaded
            // parameter.
            List<base_bzq_parameter_setting> objDevClockParamSetting = objClockTelegraphManager.GetjccsModelList("");
            DeviceParamenterSettingManager objDeviceParamenterSettingManager = new DeviceParamenterSettingManager();
            List<base_basic_device_parameter> objDevBasicParameterList = objDeviceParamenterSettingManager.jccsGetModelList("");

            base_bzq_parameter_setting objDevClockSetting = null;
            foreach (HardwareParam param in lstParams)
            {
                // Routing order: clock keys first, then basic device keys; a key in both
                // collections is handled only as a clock key.
                if (ParameterSetting.m_strBzqParameter.Contains(param.paramKey))
                {
                    objDevClockSetting = objDevClockParamSetting.FirstOrDefault(t => t.v_value == param.paramKey);
                    if (objDevClockSetting == null)
                    {
                        continue;
                    }
                    objDevClockSetting.i_version = Convert.ToInt32(param.version);
                    // A positive i_num decides between update and add. A matched row with i_num 0
                    // is passed to Addjccs with its new version.
                    if (objDevClockSetting.i_num > 0)
                    {
                        objClockTelegraphManager.Updatejccs(objDevClockSetting);
                    }
                    else
                    {
                        objClockTelegraphManager.Addjccs(objDevClockSetting);
                    }
                    continue;
                }
                // Keys that are in neither collection are ignored.
                if (!ParameterSetting.m_strBaseBasicParameter.Contains(param.paramKey))
                {
                    continue;
                }
                // Basic device parameters are matched on s_business_param, not v_value as for
                // clock and system parameters.
                base_basic_device_parameter objDevBasicParameter = objDevBasicParameterList.FirstOrDefault(t => t.s_business_param == param.paramKey);
                if (objDevBasicParameter == null)
                {
                    continue;
                }
                objDevBasicParameter.i_version = Convert.ToInt32(param.version);
                // Here n_num plays the role that i_num plays above: positive means update,
                // otherwise the matched row is added.
                if (objDevBasicParameter.n_num > 0)
                {
                    objDeviceParamenterSettingManager.jccsUpdate(objDevBasicParameter);
                }
                else
                {
                    objDeviceParamenterSettingManager.jccsAdd(objDevBasicParameter);
                }
            }
        }
    }
}
