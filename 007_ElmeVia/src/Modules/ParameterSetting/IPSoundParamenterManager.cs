/*
 * Keeps a process-wide static cache of IP sound device parameters as key/value strings. The cache
 * is loaded from database rows selected by the site number that is resolved from this machine's
 * MAC address. At startup, default volume and content rows are added when missing, and then the
 * cache is reloaded. Each read reloads the cache from the database before looking up the key. Each
 * write updates or inserts the database row and mirrors the value into the cache. The two public
 * key fields have no initializer, so seeding uses whatever values they currently hold as row keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using QuaviNex.Log;
using GarviTro;
using System.Reflection;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;


namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// IP语音设备参数类
    /// </summary>
    public class IPSoundParamenterManager
    {
        /// <summary>
        /// 参数表
        /// </summary>
        private static Dictionary<string, string> g_dicSoundParameter = new Dictionary<string, string>();
        /// <summary>
        ///  IP语音音量
        /// </summary>
        public static string i_ip_sound_volume;
        /// <summary>
        /// IP语音芯片设置
        /// </summary>
        public static string v_ip_sound_content;

        #region 初始化参数
        /// <summary>
        /// 初始化IP语音设备参数（其他设备上的更进此设备的参数）
        /// </summary>
        public static void IPSoundSettingToDatabase()
        {
            //初始化默认的设备参数.
            InitIPSoundDefaultDevPara();
            //更新设备数据库的值到缓存
            UpdateIPSoundManagerParameterSettingFromDatabase();
        }

        /// <summary>
        /// 从数据库中更新全局参数设置到缓存
        /// </summary>
        public static void UpdateIPSoundManagerParameterSettingFromDatabase()
        {
            // Despite its name, strMac holds the value that getSiteNoByMac returns for this
            // machine's MAC, and it is used to filter the parameter rows.
            string strMac = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            List<base_ip_sound_device_parameter_setting> IPSoundSettingList = null;
            Dictionary<string, string> dicTemp;
            // The cache is reset before querying, so if the query returns no rows the cache stays
            // empty instead of keeping older values.
            if (g_dicSoundParameter == null)
            {
                g_dicSoundParameter = new Dictionary<string, string>();//设备参数设置权限
            }
            else if (g_dicSoundParameter.Count > 0)
            {
                g_dicSoundParameter.Clear();
            }

            IPSoundSettingList = IPSoundManager.Instance.GetParameterModelList(strMac);

            if (null != IPSoundSettingList && IPSoundSettingList.Count > 0)
            {
                dicTemp = new Dictionary<string, string>();

                foreach (var dev in IPSoundSettingList)
                {
                    // Rows with a null key or value are skipped, and for duplicate keys the first
                    // row wins: two rows keyed "A" with values "1" then "2" leave "A" mapped to
                    // "1".
                    if (dev.v_key == null || dev.v_value == null || dicTemp.ContainsKey(dev.v_key))
                    {
                        continue;
                    }
                    dicTemp.Add(dev.v_key, dev.v_value);
                }
                // The filled dictionary replaces the cache in one assignment, so readers never see
                // a partly built map.
                g_dicSoundParameter = dicTemp;
            }
        }

        /// <summary>
        /// 初始化IP语音设备的默认参数
        /// </summary>
        private static void InitIPSoundDefaultDevPara()
        {
            base_ip_sound_device_parameter_setting IPSoundTemp;
            base_ip_sound_device_parameter_setting ipSoundTemp;

            //Insert Volumn.
            if (!IPSoundManager.Instance.IsExistParameterDataByKey(i_ip_sound_volume, null))
            {
                // The volume default of "50" is written only when no row exists for the key; the
                // row is stamped with the raw MAC rather than the site number.
                IPSoundTemp = new base_ip_sound_device_parameter_setting();
                IPSoundTemp.v_key = i_ip_sound_volume;
                IPSoundTemp.v_value = "50";
                IPSoundTemp.v_mac = GetSystemInfo.GetMacAddress();
                IPSoundManager.Instance.AddParameter(IPSoundTemp);
            }

            //Insert Sound's Content.
            if (!IPSoundManager.Instance.IsExistParameterDataByKey(v_ip_sound_content, null))
            {
                // The content default follows the same rule as the volume: it is inserted only
                // when the key check finds nothing.
                ipSoundTemp = new base_ip_sound_device_parameter_setting();
                ipSoundTemp.v_key = v_ip_sound_content;
                ipSoundTemp.v_value = "IP语音测试内容";
                ipSoundTemp.v_mac = GetSystemInfo.GetMacAddress();
                IPSoundManager.Instance.AddParameter(ipSoundTemp);
            }
        }
        #endregion

        

        #region 查询，保存参数
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string GetIPSoundManagerSettingForKey(string strKey)
        {
            string strResult = null;
            try
            {
            	// Every lookup first reloads the whole cache from the database, so a value
            	// reflects the latest stored rows at the cost of a query per call.
            	UpdateIPSoundManagerParameterSettingFromDatabase();
                if (null != g_dicSoundParameter && g_dicSoundParameter.Count > 0 && g_dicSoundParameter.ContainsKey(strKey))
                {
                    strResult = g_dicSoundParameter[strKey];
                }
                else
                {
                    if (null != g_dicSoundParameter && g_dicSoundParameter.Count > 0 && g_dicSoundParameter.ContainsKey(strKey))
                    {
                        strResult = g_dicSoundParameter[strKey];
                    }
                    // On a miss the key is recorded in the cache with a null value; any error from
                    // that add is swallowed, and the next reload replaces the entry anyway.
                    if (strResult == null )
                    {
                        try
                        {
                            if (!g_dicSoundParameter.ContainsKey(strKey))
                            {
                                g_dicSoundParameter.Add(strKey, null);
                            }
                        }
                        catch
                        {
                        }	
                    }
                }
            }
            catch (Exception exp)
            {
                // The failure is logged with the key and then rethrown unchanged to the caller.
                LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().ReflectedType, "GetIPSoundManagerSettingForKey key:" + strKey + "\r\nexp", exp);
                throw;
            }
            return strResult;
        }


        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static bool SetIPSoundManagerSettingForKey(string strKey, string strValue)
        {
            // The result stays false when the site has no parameter rows, because nothing is
            // written in that case.
            bool bResult = false;
            string strMac = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            try
            {
                //数据库操作.
                List<base_ip_sound_device_parameter_setting> IPSoundSettingList = IPSoundManager.Instance.GetParameterModelList(strMac);
                if (null != IPSoundSettingList && IPSoundSettingList.Count > 0)
                {                    
                    // Only the first row whose key matches is updated; any later duplicates are
                    // left as they are.
                    var parameter = IPSoundSettingList.FirstOrDefault(e => e.v_key == strKey);
                    if (null != parameter)
                    {
                        parameter.v_value = strValue;
                        //设置到缓存.
                        g_dicSoundParameter[strKey] = strValue;
                        bResult = IPSoundManager.Instance.UpdateParameter(parameter);
                    }
                    else
                    {
                        //设置数据数据库.
                        parameter = new base_ip_sound_device_parameter_setting();
                        // A new row is stamped with the raw MAC and the current time, unlike the
                        // lookup, which uses the site number.
                        parameter.v_key = strKey;
                        parameter.v_mac = GetSystemInfo.GetMacAddress();
                        parameter.t_create_time = DateTime.Now;
                        parameter.v_value = strValue;
                        bResult = IPSoundManager.Instance.AddParameter(parameter);

                        //设置到缓存.
                        if (!g_dicSoundParameter.ContainsKey(strKey))
                        {
                            g_dicSoundParameter.Add(strKey, strValue);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // The failure is logged with both the key and the value, then rethrown.
                LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().ReflectedType, "SetIPSoundManagerSettingForKey key:" + strKey + " value=" + strValue + "\r\nexp", exp);
                throw;
            }
            return bResult;
        }
        #endregion

    }
}
