/*
 * Reads and writes keyed parameter rows through FrontOfficeParameterSettingManager, creating a new
 * manager instance for each lookup, update or insert. Setters find a row by key, change its value
 * and save it, or add a new row when none exists; readers fetch one row by key and an optional
 * machine address and return its trimmed value, or turn it into a boolean by comparing it with a
 * fixed text. Some methods take the address as an argument, empty by default, while others obtain
 * it from ClientSiteManager using the local MAC address. The only state kept across calls is in
 * static dictionaries that are created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro;

namespace ElmeVia.Modules.ParameterSetting
{ 
    public partial class FrontOfficeParameterSetting
    {
        /// <summary>
        /// 用来设置是否成功用于回调，弃用
        /// </summary>

        public static bool SetCheckForSuccessionSettingForKey(string strKey, string strValue)
        {

            bool isSuccess = false;
            // The value returned by getSiteNoByMac for this machine's MAC address is used as the
            // address filter for the row list.
            string loc_macAddres = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            var parameterSettingList = new FrontOfficeParameterSettingManager().GetModelListByMac(loc_macAddres);

            if (parameterSettingList == null || parameterSettingList.Count <= 0)
            {
                return isSuccess;
            }

            foreach (var parameterSetting in parameterSettingList)
            {
                // Keys are trimmed before comparison but strKey is not, so a key passed with
                // surrounding spaces never matches.
                if (parameterSetting.v_key.Trim() != strKey)
                {
                    continue;
                }
                parameterSetting.v_value = strValue;

                // The cache entry is written only when the update reports success; ContainsKey
                // decides between adding and overwriting so a repeated key does not throw.
                if (new FrontOfficeParameterSettingManager().UpdateParameter(parameterSetting))
                {
                    if (m_successionSettingCache == null)
                    {
                        m_successionSettingCache = new Dictionary<string, string>();
                    }
                    if (!m_successionSettingCache.ContainsKey(strKey))
                    {
                        m_successionSettingCache.Add(strKey, strValue);
                    }
                    else
                    {
                        m_successionSettingCache[strKey] = strValue;
                    }
                }

                // Success here means a row with the key was found, whatever UpdateParameter
                // returned; the loop stops at the first match, so later rows with the same key are
                // left unchanged.
                isSuccess = true;
                break;
            }

            return isSuccess;

        }

        /// <summary>
        /// Only a non-empty macAddr sets the row's address; otherwise an updated or new row gets an
        /// empty address. m_paramSettingCache is created here but never read or written afterwards in this
        /// method.
        /// </summary>
        public static bool SetParamSettingForKey(string strKey,string strValue,string macAddr = "")
        {
            bool isSuccess = false;
            // Starts empty so that a null or empty macAddr both lead to the same lookup and the
            // same stored address.
            string loc_macAddres = "";
            if (!string.IsNullOrEmpty(macAddr))
            {
                loc_macAddres = macAddr;
            }

            if (m_paramSettingCache == null)
            {
                m_paramSettingCache = new Dictionary<string, string>();
            }

            // A non-empty address looks up only that machine's row, so rows of other machines
            // and the shared row are left as they are.
            business_parameter_setting parameterSetting = new FrontOfficeParameterSettingManager().GetParameterModelByKey(strKey, loc_macAddres);
            // An existing row is saved through UpdateParameter and a missing one through
            // AddParameter; the result is whatever that call returns.
            if (parameterSetting != null)
            {
                parameterSetting.v_key = strKey;
                parameterSetting.v_value = strValue;
                parameterSetting.v_mac = loc_macAddres;
                isSuccess = new FrontOfficeParameterSettingManager().UpdateParameter(parameterSetting);
            }
            else
            {
                // A new row is built from the key, value and address only, so any other fields
                // keep their defaults.
                parameterSetting = new business_parameter_setting();
                parameterSetting.v_key = strKey;
                parameterSetting.v_value = strValue;
                parameterSetting.v_mac = loc_macAddres;
                isSuccess = new FrontOfficeParameterSettingManager().AddParameter(parameterSetting);
            }
            return isSuccess;

        }

       
  /// <summary>
  /// 获取参数
  /// </summary>
  public static bool GetParamSetting(string strKey,string macAddr = "")
        {
            bool isSuccess = false;
            var parameterSetting =
                new GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager()
                    .GetParameterModelByKey(strKey, macAddr);

            // The result is the inverse of the stored flag: a value of " 1 " trims to "1" and
            // gives false, while "0", any other text or a missing row gives true.
            if (parameterSetting != null && parameterSetting.v_value.Trim() == "1")
            {
                isSuccess = false;
            }
            else
            {
                isSuccess = true;
            }

            return isSuccess;
        }



        public static string GetParamSettingValue(string strKey, string macAddr = "")
        {
            string value = "";
            var parameterSetting =
                new FrontOfficeParameterSettingManager()
                    .GetParameterModelByKey(strKey, macAddr);

            // A missing row and an empty stored value both yield an empty string, so callers
            // cannot tell the two apart.
            if (parameterSetting != null)
            {
                value = parameterSetting.v_value.Trim();
            }
            else
            {
                value = "";
            } 

            return value;
        }

        /// <summary>
        /// 得到默认参数
        /// </summary>
        public static bool GetParamSettingDefault(string strKey, string macAddr = "")
        {
            bool isSuccess = false;
            var parameterSetting =
                new FrontOfficeParameterSettingManager()
                    .GetParameterModelByKey(strKey, macAddr);

            // Only the exact marker text after trimming gives true; a missing row or any other
            // value gives false.
            if (parameterSetting != null && parameterSetting.v_value.Trim() == "默心勿动")
            {
            
                isSuccess = true;
            }
            else
            {
                isSuccess = false;   
            }
            return isSuccess;
        }
        
        /// <summary>
        /// Same lookup and trimming as GetParamSettingValue: a missing row returns an empty string.
        /// </summary>
        public static string GetParamSettingWelcome(string strKey, string macAddr = "")
        {
            string value = "";
            var parameterSetting =
                new FrontOfficeParameterSettingManager()
                    .GetParameterModelByKey(strKey, macAddr);

            if (parameterSetting != null)
            {
                value = parameterSetting.v_value.Trim();
            }
            else
            {
                value = "";
            }

            return value;
        }

        public static string GetLoaclMacParamSetting(string strKey)
        { 
            // The address comes from the local MAC through ClientSiteManager, not from a caller
            // argument, so this only reads this machine's row for the key.
            string macAddr = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

            var parameterSetting =
                new FrontOfficeParameterSettingManager()
                    .GetParameterModelByKey(strKey, macAddr);

            string value = "";

            if (parameterSetting != null)
            {
                value = parameterSetting.v_value.Trim();
            }
            else
            {
                value = "";   
            }
            return value;

        }


        public static bool GetBaseParamSetting(string strKey, string macAddr = "")
        {
            bool isSuccess = false;
            var parameterSetting =
                new FrontOfficeParameterSettingManager()
                    .GetParameterModelByKey(strKey, macAddr);

            // Same check as GetParamSettingDefault: true only when the trimmed value equals the
            // marker text.
            if (parameterSetting != null && parameterSetting.v_value.Trim() == "默心勿动")
            {
                isSuccess = true;
            }
            else
            {
                isSuccess = false;
            }
            return isSuccess;
        }
 




    }
}
