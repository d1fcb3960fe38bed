/*
 * Reads and writes front-desk parameter values that are stored as key/value rows per site. Three
 * static dictionaries sit in front of the rows: device, general and succession. Each Update method
 * runs the same query, using the site number resolved from this machine's MAC address, and swaps
 * in a newly built dictionary. Each Get method answers from its dictionary and, on a miss, reloads
 * once before answering. The Set methods write to the database first and change their own
 * dictionary only after the manager reports success.
 */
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
            bool bResult = false;
            return bResult;
        }
        /// <summary>
        /// 初始化前台参数。程序里没有前台参数的默认值清单（参数键是隐藏字符串），
        /// 所以不写默认值，只把数据库里的设备、通用和交接班参数重新读入缓存。
        /// </summary>
        public static void InitAllSettingToDatabase()
        {
            // The device reload swallows its own exceptions, but the general and succession
            // reloads do not. A database failure in the general reload therefore leaves this
            // method and skips the succession reload.
            UpdateDeviceSettingFromDatabase();
            UpdateGeneralSettingFromDatabase();
            UpdateCheckForSuccessionSettingFromDatabase();
        }

        #region 设备参数
        /// <summary>
        /// 更新设备参数
        /// </summary>
        public static void UpdateDeviceSettingFromDatabase()
        {
            // Any failure here, including the site lookup, is swallowed and the previous cache
            // stays in place. Callers cannot tell a failed reload from a query that returned
            // nothing.
            try
            {
                // Every read and write in this class is scoped by this site number, and each
                // Update and Set call resolves it again.
                string strMac = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager fopsm = new FrontOfficeParameterSettingManager();

                List<business_parameter_setting> lstBPS = fopsm.GetModelListByMac(strMac);
                // A null or empty result leaves the existing cache untouched, so earlier entries
                // survive instead of being cleared.
                if (lstBPS != null && lstBPS.Count > 0)
                {
                    Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();
                    foreach (var n in lstBPS)
                    {
                        // Rows missing a key or a value are dropped, and for duplicate keys the
                        // first row wins. For example, rows (a,1), (a,2) and (b,null) yield
                        // {a:"1"}.
                        if ((n.v_key == null) || (n.v_value == null)) continue;
                        if (tmpDictionary.ContainsKey(n.v_key) == false)
                        {
                            tmpDictionary.Add(n.v_key, n.v_value);
                        }
                    }
                    // The dictionary is assigned only after the loop finishes. A reader holding a
                    // reference sees either the old dictionary or the complete new one.
                    m_deviceSettingCache = tmpDictionary;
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
                // The Count > 0 guard treats an empty dictionary as a miss, which forces a reload.
                if (m_deviceSettingCache != null && m_deviceSettingCache.Count > 0 && m_deviceSettingCache.ContainsKey(strKey))
                {
                    strResult = m_deviceSettingCache[strKey];
                }
                else
                {
                    // On a miss the whole list is reloaded, which replaces the dictionary and
                    // discards any null markers recorded by earlier misses.
                    UpdateDeviceSettingFromDatabase();

                    if (m_deviceSettingCache != null && m_deviceSettingCache.Count > 0 && m_deviceSettingCache.ContainsKey(strKey))
                    {
                        strResult = m_deviceSettingCache[strKey];
                    }

                    // A key still missing after the reload is recorded with a null value, so the
                    // next lookup hits the cache and returns null without another query. For
                    // example, looking up "x" with no row for x reloads once and stores x:null.
                    // Later calls then return null directly until a reload or
                    // SetDeviceSettingForKey replaces the entry.
                    if (strResult == null)
                    {
                        #region try
                        try
                        {
                            // If the reload left the cache null, ContainsKey throws and the empty
                            // catch ignores it, so the result stays null and nothing is recorded.
                            if (m_deviceSettingCache.ContainsKey(strKey) == false)
                            {
                                m_deviceSettingCache.Add(strKey, null);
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
                // The error is logged with the key, and the bare throw passes the original
                // exception and stack trace on to the caller.
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FrontOfficeParameterSetting), "设备参数有问题：Key:" + strKey + " 错误信息:", ex);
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

            string strMac = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager fopsm = new FrontOfficeParameterSettingManager();

            // The stored row objects are needed for the update, so the rows are queried from the
            // database rather than taken from the cache.
            List<business_parameter_setting> lstBPS = fopsm.GetModelListByMac(strMac);

            // When the site has no rows at all, neither an update nor an insert is attempted. The
            // method then returns false and leaves the cache unchanged.
            if (lstBPS != null && lstBPS.Count > 0)
            {
                // Only the first row with a matching key is changed, and any duplicate rows keep
                // their old values.
                business_parameter_setting bpsCurrent = lstBPS.Where(n => n.v_key == strKey).FirstOrDefault();
                if (bpsCurrent != null)
                {
                    #region 特殊处理
                    // These three keys are saved under the shared address "" rather than
                    // this machine's address, so one value serves all devices. The same rule is
                    // applied when a row is created below, so both paths must stay in step.
                    if (strKey == FrontOfficeParameterSetting.i_staff_autosort_staff_state
                        || strKey == FrontOfficeParameterSetting.i_arrival_time_lower_clock
                        || strKey == FrontOfficeParameterSetting.i_voice_item)
                    {
                        bpsCurrent.v_mac = "";
                    }
                    #endregion
                    bpsCurrent.v_value = strValue;
                    // The manager's return value decides whether the cache is changed below, and
                    // exceptions from it are not caught here.
                    bResult = fopsm.UpdateParameter(bpsCurrent);
                }
                else
                {
                    bpsCurrent = new business_parameter_setting();
                    // The new row receives the key in v_key and this machine's address
                    // in v_mac.
                    bpsCurrent.v_key = strKey;
                    bpsCurrent.v_value = strValue;
                    bpsCurrent.v_mac = strMac;
                    #region 特殊处理
                    if (strKey == FrontOfficeParameterSetting.i_staff_autosort_staff_state
                        || strKey == FrontOfficeParameterSetting.i_arrival_time_lower_clock
                        || strKey == FrontOfficeParameterSetting.i_voice_item)
                    {
                        bpsCurrent.v_mac = "";
                    }
                    #endregion
                    bResult = fopsm.AddParameter(bpsCurrent);
                }

                // Only the device cache is written. The general and succession dictionaries, which
                // are loaded from the same rows, keep the old value until their next reload.
                if (bResult == true)
                {
                    if (m_deviceSettingCache == null)
                    {
                        m_deviceSettingCache = new Dictionary<string, string>();
                    }
                    // This branch also overwrites a null marker left by GetDeviceSettingForKey, so
                    // the new value is served at once.
                    if (m_deviceSettingCache.ContainsKey(strKey) == false)
                    {
                        m_deviceSettingCache.Add(strKey, strValue);
                    }
                    else
                    {
                        m_deviceSettingCache[strKey] = strValue;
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
            string strMac = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

            // This uses the same query and the same filtering as the device reload, so this
            // dictionary starts with the same entries. Unlike the device reload, exceptions here
            // are not caught.
            var lstBPS = new FrontOfficeParameterSettingManager().GetModelListByMac(strMac);

            // A null or empty result keeps the previous dictionary, exactly as in the device
            // reload.
            if (lstBPS != null && lstBPS.Count > 0)
            {
                Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();

                foreach (var n in lstBPS)
                {
                    if ((n.v_key == null) || (n.v_value == null)) continue;


                    if (tmpDictionary.ContainsKey(n.v_key) == false)
                    {
                        tmpDictionary.Add(n.v_key, n.v_value);
                    }
                }

                m_generalSettingCache = tmpDictionary;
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
                // A hit returns at once. A null or empty dictionary, or a missing key, falls
                // through to a reload.
                if (m_generalSettingCache != null && m_generalSettingCache.Count > 0)
                {
                    if (m_generalSettingCache.ContainsKey(strKey) == true)
                    {
                        strResult = m_generalSettingCache[strKey];
                        return strResult;
                    }
                }
                // No null marker is stored for keys still absent after this reload, so every
                // lookup of such a key queries the database again.
                UpdateGeneralSettingFromDatabase();

                if (m_generalSettingCache != null && m_generalSettingCache.Count > 0 && m_generalSettingCache.ContainsKey(strKey))
                {
                    strResult = m_generalSettingCache[strKey];
                }
            }
            #endregion
            #region catch and throw
            catch (Exception ex)
            {
                // Failures from the reload, including the site lookup, are logged with the key and
                // rethrown unchanged.
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FrontOfficeParameterSetting), "常规前台参数有问题：Key:" + strKey + " 错误信息:", ex);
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

            string strMac = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

            // The rows are read fresh from the database because the update needs the stored row
            // object.
            List<business_parameter_setting> lstBPS = new FrontOfficeParameterSettingManager().GetModelListByMac(strMac);



            // With no rows for the site nothing is saved, a new key is not inserted, and false is
            // returned.
            if (lstBPS != null && lstBPS.Count > 0)
            {
                // The cache is created before the save, so it exists even when the save later
                // fails. The success branches can then write to it without a null check.
                if (m_generalSettingCache == null)
                {
                    m_generalSettingCache = new Dictionary<string, string>();
                }
                // Only the first row with a matching key is updated.
                business_parameter_setting bpsCurrent = lstBPS.Where(n => n.v_key == strKey).FirstOrDefault();
                if (bpsCurrent != null)
                {
                    bpsCurrent.v_value = strValue;
                    bResult = new FrontOfficeParameterSettingManager().UpdateParameter(bpsCurrent);



                    // The cache changes only after the manager confirms the update. The device and
                    // succession dictionaries are not touched.
                    if (bResult == true)
                    {
                        if (m_generalSettingCache.ContainsKey(strKey) == false)
                        {
                            m_generalSettingCache.Add(strKey, strValue);
                        }
                        m_generalSettingCache[strKey] = strValue;


                    }
                }
                else
                {
                    bpsCurrent = new business_parameter_setting();
                    bpsCurrent.v_key = strKey;
                    bpsCurrent.v_value = strValue;
                    // Unlike the device setter, this path has no keys saved with an empty v_mac,
                    // so every new general row carries the site value.
                    bpsCurrent.v_mac = strMac;

                    bResult = new FrontOfficeParameterSettingManager().AddParameter(bpsCurrent);

                    // The cache is written only when the insert succeeds, so a failed insert
                    // leaves the lookup to go to the database.
                    if (bResult == true)
                    {
                        if (m_generalSettingCache.ContainsKey(strKey) == false)
                        {
                            m_generalSettingCache.Add(strKey, strValue);
                        }
                        m_generalSettingCache[strKey] = strValue;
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
            string strMac = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

            // The same rows are read again into a third dictionary, and any exception propagates
            // to the caller.
            var lstBPS = new FrontOfficeParameterSettingManager().GetModelListByMac(strMac);

            // A null or empty result keeps the previous dictionary.
            if (lstBPS != null && lstBPS.Count > 0)
            {
                Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();

                foreach (var n in lstBPS)
                {
                    // Rows without a key or value are skipped, and the first row wins for a
                    // repeated key.
                    if ((n.v_key == null) || (n.v_value == null)) continue;

                    if (tmpDictionary.ContainsKey(n.v_key) == false)
                    {
                        tmpDictionary.Add(n.v_key, n.v_value);
                    }
                }

                m_successionSettingCache = tmpDictionary;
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
                // On a miss the list is reloaded once. As with general settings, absent keys are
                // not recorded, so repeated misses reach the database each time.
                if (m_successionSettingCache != null && m_successionSettingCache.Count > 0 && m_successionSettingCache.ContainsKey(strKey))
                {
                    strResult = m_successionSettingCache[strKey];
                }
                else
                {
                    UpdateCheckForSuccessionSettingFromDatabase();

                    if (m_successionSettingCache != null && m_successionSettingCache.Count > 0 && m_successionSettingCache.ContainsKey(strKey))
                    {
                        strResult = m_successionSettingCache[strKey];
                    }
                }
            }
            #endregion
            #region catch and throw
            catch (Exception ex)
            {
                // The error is logged with the key and rethrown unchanged, so a reload failure
                // still reaches the caller.
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FrontOfficeParameterSetting), "续住前置检查参数有问题：Key:" + strKey + " 错误信息:", ex);
                throw;
            }
            #endregion
            return strResult;
        }
        #endregion
    }
}
