using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro;

namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 前台参数设置
    /// </summary>
    public partial class FrontOfficeParameterSetting
    {
        /// <summary>
        /// 获取本机属性
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string GetLocalSettingForKey(string strKey)
        {
            // Returns null for every key.
            string strResult = null;
            return strResult;
        }
        /// <summary>
        /// 保存本机属性
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static bool SetLocalSettingForKey(string strKey, string strValue)
        {
            // Returns false for every key, and nothing is stored.
            bool bResult = false;
            return bResult;
        }
        #region 设备参数
        /// <summary>
        /// 更新设备参数
        /// </summary>
        public static void UpdateDeviceSettingFromDatabase()
        {
            try
            {
                // The device's network address chooses which rows are read from the database.
                string strMac = ZENRARENHelper.ZenrarenPlatformParameterHelper.GetEquipmentParameterStr(ZENRARENHelper.ZenrarenPlatformParameterHelper.enumEquipmentParameterStr.DeviceMac);
                GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager fopsm = new FrontOfficeParameterSettingManager();

                List<business_parameter_setting> lstBPS = fopsm.GetModelListByMac(strMac);
                if (lstBPS != null && lstBPS.Count > 0)
                {
                    Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();
                    foreach (var n in lstBPS)
                    {
                        // Rows with a null key or a null value are skipped, since a null key
                        // cannot go into a Dictionary.
                        if ((n.resource_key == null) || (n.resource_value == null)) continue;
                        // When two rows share a key, the first one returned wins and later rows
                        // are ignored, so Add never throws on a duplicate.
                        if (tmpDictionary.ContainsKey(n.resource_key) == false)
                        {
                            tmpDictionary.Add(n.resource_key, n.resource_value);
                        }
                    }
                    // The dictionary is replaced only when the query returned at least one row. An
                    // empty or null result keeps the values already loaded.
                    LXYs2ri6Ee = tmpDictionary;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 获取设备参数设置值
        /// </summary>
        /// <returns></returns>
        public static string GetDeviceSettingForKey(string strKey)
        {
            string strResult = null;
            #region try
            try
            {
                // A cached key is returned without touching the database. A missing key, or an
                // empty or null dictionary, triggers one reload for this call.
                if (LXYs2ri6Ee != null && LXYs2ri6Ee.Count > 0 && LXYs2ri6Ee.ContainsKey(strKey))
                {
                    strResult = LXYs2ri6Ee[strKey];
                }
                else
                {
                    // The reload replaces the whole dictionary, so values saved from other devices
                    // since the last load become visible too.
                    UpdateDeviceSettingFromDatabase();

                    if (LXYs2ri6Ee != null && LXYs2ri6Ee.Count > 0 && LXYs2ri6Ee.ContainsKey(strKey))
                    {
                        strResult = LXYs2ri6Ee[strKey];
                    }

                    if (strResult == null)
                    {
                        #region try
                        try
                        {
                            if (LXYs2ri6Ee.ContainsKey(strKey) == false)
                            {
                                // A key that the database does not hold is stored with a null
                                // value. Later lookups then find the key in the dictionary and
                                // return null straight away, with no new database read.
                                LXYs2ri6Ee.Add(strKey, null);
                            }
                        }
                        catch
                        { }
                        #endregion
                    }
                }
            }
            #endregion
            #region catch and throw
            catch (Exception ex)
            {
                LogCommonHelper.TraceException(typeof(FrontOfficeParameterSetting), "设备参数有问题：Key:" + strKey + " 错误信息:", ex);
                // The exception is logged with the key and then rethrown, so the caller still sees
                // the failure.
                throw;
            }
            #endregion
            return strResult;
        }
        /// <summary>
        /// 保存参数设置
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static bool SetDeviceSettingForKey(string strKey, string strValue)
        {
            bool bResult = false;

            string strMac = ZENRARENHelper.ZenrarenPlatformParameterHelper.GetEquipmentParameterStr(ZENRARENHelper.ZenrarenPlatformParameterHelper.enumEquipmentParameterStr.DeviceMac);
            GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager fopsm = new FrontOfficeParameterSettingManager();

            List<business_parameter_setting> lstBPS = fopsm.GetModelListByMac(strMac);

            // When this address has no rows at all, nothing is saved or cached and the method
            // returns false.
            if (lstBPS != null && lstBPS.Count > 0)
            {
                // Only the first row with a matching key is changed, even if there are more.
                business_parameter_setting bpsCurrent = lstBPS.Where(n => n.resource_key == strKey).FirstOrDefault();
                if (bpsCurrent != null)
                {
                    #region 特殊处理
                    // These three keys are saved under the shared address "SHARED" rather than
                    // this machine's address, so one value serves all devices. The same rule is
                    // applied when a row is created below, so both paths must stay in step.
                    if (strKey == FrontOfficeParameterSetting.i_staff_autosort_staff_state
                        || strKey == FrontOfficeParameterSetting.i_arrival_time_lower_clock
                        || strKey == FrontOfficeParameterSetting.i_voice_item)
                    {
                        bpsCurrent.mac = "SHARED";
                    }
                    #endregion
                    bpsCurrent.resource_value = strValue;
                    bResult = fopsm.Update(bpsCurrent);
                }
                else
                {
                    bpsCurrent = new business_parameter_setting();
                    // The new row receives the key through its id field and this machine's address
                    // in mac.
                    bpsCurrent.id = strKey;
                    bpsCurrent.resource_value = strValue;
                    bpsCurrent.mac = strMac;
                    #region 特殊处理
                    if (strKey == FrontOfficeParameterSetting.i_staff_autosort_staff_state
                        || strKey == FrontOfficeParameterSetting.i_arrival_time_lower_clock
                        || strKey == FrontOfficeParameterSetting.i_voice_item)
                    {
                        bpsCurrent.mac = "SHARED";
                    }
                    #endregion
                    bResult = fopsm.Add(bpsCurrent);
                }

                // The dictionary changes only after the database call reports success, so a failed
                // save leaves the old value in memory.
                if (bResult == true)
                {
                    if (LXYs2ri6Ee.ContainsKey(strKey) == false)
                    {
                        LXYs2ri6Ee.Add(strKey, strValue);
                    }
                    else
                    {
                        LXYs2ri6Ee[strKey] = strValue;
                    }
                }
            }
            return bResult;
        }
        #endregion
        #region 常规前台参数
        /// <summary>
        /// 更新常规前台参数
        /// </summary>
        public static void UpdateGeneralSettingFromDatabase()
        {
            string strMac = ZENRARENHelper.ZenrarenPlatformParameterHelper.GetEquipmentParameterStr(ZENRARENHelper.ZenrarenPlatformParameterHelper.enumEquipmentParameterStr.DeviceMac);

            var lstBPS = new FrontOfficeParameterSettingManager().GetModelListByMac(strMac);

            if (lstBPS != null && lstBPS.Count > 0)
            {
                Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();

                foreach (var n in lstBPS)
                {
                    if ((n.resource_key == null) || (n.resource_value == null)) continue;


                    if (tmpDictionary.ContainsKey(n.resource_key) == false)
                    {
                        tmpDictionary.Add(n.resource_key, n.resource_value);
                    }
                }

                // As with device settings, the dictionary is replaced only when rows came back.
                // Rows with a null key or value are dropped, and the first row wins for duplicate
                // keys.
                lhAsM4vlNd = tmpDictionary;
            }

        }
        /// <summary>
        /// 获取常规前台参数设置值
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string GetGeneralSettingForKey(string strKey)
        {
            string strResult = null;
            #region try
            try
            {
                // A cached key returns at once. Otherwise the general settings are reloaded once
                // and looked up again.
                if (lhAsM4vlNd != null && lhAsM4vlNd.Count > 0)
                {
                    if (lhAsM4vlNd.ContainsKey(strKey) == true)
                    {
                        strResult = lhAsM4vlNd[strKey];
                        return strResult;
                    }
                }
                // A key that is still missing after the reload yields null. Unlike device
                // settings, no null placeholder is stored, so each lookup of a missing key reads
                // the database again.
                UpdateGeneralSettingFromDatabase();

                if (lhAsM4vlNd != null && lhAsM4vlNd.Count > 0 && lhAsM4vlNd.ContainsKey(strKey))
                {
                    strResult = lhAsM4vlNd[strKey];
                }
            }
            #endregion
            #region catch and throw
            catch (Exception ex)
            {
                LogCommonHelper.TraceException(typeof(FrontOfficeParameterSetting), "常规前台参数有问题：Key:" + strKey + " 错误信息:", ex);
                throw;
            }
            #endregion
            return strResult;
        }
        /// <summary>
        /// 保存常规前台参数设置值
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static bool SetGeneralSettingForKey(string strKey, string strValue)
        {
            bool bResult = false;

            string strMac = ZENRARENHelper.ZenrarenPlatformParameterHelper.GetEquipmentParameterStr(ZENRARENHelper.ZenrarenPlatformParameterHelper.enumEquipmentParameterStr.DeviceMac);

            List<business_parameter_setting> lstBPS = new FrontOfficeParameterSettingManager().GetModelListByMac(strMac);



            // With no rows for this address the method returns false and saves nothing.
            if (lstBPS != null && lstBPS.Count > 0)
            {
                business_parameter_setting bpsCurrent = lstBPS.Where(n => n.resource_key == strKey).FirstOrDefault();
                if (bpsCurrent != null)
                {
                    bpsCurrent.resource_value = strValue;
                    bResult = new FrontOfficeParameterSettingManager().Update(bpsCurrent);



                    if (bResult == true)
                    {
                        if (lhAsM4vlNd.ContainsKey(strKey) == false)
                        {
                            lhAsM4vlNd.Add(strKey, strValue);
                        }
                        // After the Add above, this assignment writes the same value again. It
                        // also covers the case where the key was already present.
                        lhAsM4vlNd[strKey] = strValue;


                    }
                }
                else
                {
                    bpsCurrent = new business_parameter_setting();
                    bpsCurrent.id = strKey;
                    bpsCurrent.resource_value = strValue;
                    bpsCurrent.mac = strMac;

                    // New general rows keep this machine's address. No key is redirected to the
                    // shared address here.
                    bResult = new FrontOfficeParameterSettingManager().Add(bpsCurrent);

                    if (bResult == true)
                    {
                        if (lhAsM4vlNd.ContainsKey(strKey) == false)
                        {
                            lhAsM4vlNd.Add(strKey, strValue);
                        }
                        lhAsM4vlNd[strKey] = strValue;
                    }
                }
            }

            return bResult;
        }

        #endregion

        #region 续住参数
        /// <summary>
        /// 更新接待前台参数前参数
        /// </summary>
        public static void UpdateCheckForSuccessionSettingFromDatabase()
        {
            string strMac = ZENRARENHelper.ZenrarenPlatformParameterHelper.GetEquipmentParameterStr(ZENRARENHelper.ZenrarenPlatformParameterHelper.enumEquipmentParameterStr.DeviceMac);

            var lstBPS = new FrontOfficeParameterSettingManager().GetModelListByMac(strMac);

            if (lstBPS != null && lstBPS.Count > 0)
            {
                Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();

                foreach (var n in lstBPS)
                {
                    if ((n.resource_key == null) || (n.resource_value == null)) continue;

                    if (tmpDictionary.ContainsKey(n.resource_key) == false)
                    {
                        tmpDictionary.Add(n.resource_key, n.resource_value);
                    }
                }

                // The stay-extension dictionary is replaced only when rows came back. Nulls are
                // filtered and duplicates resolved just as in the other loaders.
                oMisgSlocn = tmpDictionary;
            }

        }
        /// <summary>
        /// 获取接待前台参数设置值
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string GetCheckForSuccessionSettingForKey(string strKey)
        {
            string strResult = null;
            #region try
            try
            {
                // A cached key is returned without a database read. A missing key reloads the
                // stay-extension settings once, and the result stays null if the key is still
                // absent.
                if (oMisgSlocn != null && oMisgSlocn.Count > 0 && oMisgSlocn.ContainsKey(strKey))
                {
                    strResult = oMisgSlocn[strKey];
                }
                else
                {
                    UpdateCheckForSuccessionSettingFromDatabase();

                    if (oMisgSlocn != null && oMisgSlocn.Count > 0 && oMisgSlocn.ContainsKey(strKey))
                    {
                        strResult = oMisgSlocn[strKey];
                    }
                }
            }
            #endregion
            #region catch and throw
            catch (Exception ex)
            {
                LogCommonHelper.TraceException(typeof(FrontOfficeParameterSetting), "续住前置检查参数有问题：Key:" + strKey + " 错误信息:", ex);
                throw;
            }
            #endregion
            return strResult;
        }
        #endregion
    }
}
