/*
 * Finds member parameter values for the site matched to this machine's MAC address, and returns an
 * empty string when nothing matches. GetMemberParameterValue reads the site's parameter rows into
 * a key-value map. The protection-status helper calls it with two spellings of the key and logs
 * any exception. GetBasicParameterForMember forwards to
 * UpdateMemberManagerParameterSettingFromDatabase.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuaviNex.Log;
using GarviTro;

namespace ElmeVia.Modules.ParameterSetting
{
    public partial class MemberManagerParameterSetting
    {
        public static string GetMemberParameterValue(string v_key)
        {
            // The map is built fresh on each call, so every lookup reads the rows again.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            if (keyValues.Count == 0)
            {
                keyValues.Clear();
                List<mem_basic_parameter> list = GarviTro.BLL.MemberManagement.MemberParameterSettingManager.Instance.jccsGetModelList(GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress()));
                // When two rows share a key, the row with the larger pk is added first and kept;
                // for example, pk 7 wins over pk 3.
                list = list.OrderByDescending(c => c.pk).ToList();
                foreach (mem_basic_parameter item in list)
                {
                    if(!keyValues.ContainsKey(item.v_key))
                    {
                        keyValues.Add(item.v_key, item.v_value);
                    }
                }
            }

            if (keyValues.Count == 0) { return ""; }

            if (!string.IsNullOrEmpty(v_key))
            {
                if (keyValues.ContainsKey(v_key))
                {
                    return keyValues[v_key];
                }
            }
            return "";
        }

        public static string GetMemberIsProdDteetionParaValue()
        {
            string strRet = "";

            try
            {
                // The capitalised key is tried first, and an empty or null result falls back to
                // the lower-case spelling.
                strRet = MemberManagerParameterSetting.GetMemberParameterValue("IsProdectionStatus");
                if (string.IsNullOrEmpty(strRet))
                {
                    strRet = MemberManagerParameterSetting.GetMemberParameterValue("isProdectionStatus");
                }
            }
            catch (Exception exception_0)
            {
                // After an exception, strRet keeps its earlier empty or null value.
                LogHelper.WriteErrorLog(typeof(MemberManagerParameterSetting), "GetMemberIsProdDteetionParaValue", exception_0);
            }

            return strRet;
        }

        public static void GetBasicParameterForMember()
        {
            UpdateMemberManagerParameterSettingFromDatabase();
        }
    }
}
