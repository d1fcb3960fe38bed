/*
 * Keeps member parameters in the shared static dictionary m_memberSettingCache, keyed by v_key,
 * filled from the parameter rows fetched for the site number found from this machine's MAC
 * address. Reads try the cache first; on a miss they reload the whole cache from the database and
 * then record a null entry for a key that is still absent. Writes change or add the database row
 * first and copy the value into the cache only after the database call succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using QuaviNex;
namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 会员管理参数设置类
    /// </summary>
    public partial class MemberManagerParameterSetting
    {
        #region 会员管理参数设置
        /// <summary>
        /// 从数据库重新初始化会员参数数据
        /// </summary>
        public static void UpdateMemberManagerParameterSettingFromDatabase()
        {
            string strCmdText = string.Empty;
            List<mem_basic_parameter> bmsParameterList;
            MemberParameterSettingManager bmsParameterSetMgr = new MemberParameterSettingManager();
            // The cache is created if needed and otherwise emptied, so a reload replaces its
            // contents instead of merging into them, and any null entries left by earlier misses
            // are dropped.
            if (m_memberSettingCache == null)
            {
                m_memberSettingCache = new Dictionary<string, string>();
            }
            else if (m_memberSettingCache.Count > 0)
            {
                m_memberSettingCache.Clear();
            }
            //获取会员的基础参数
            strCmdText = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            // The site number from the MAC lookup picks which rows are read; the setter uses the
            // same lookup, so both work on the same row set.
            bmsParameterList = bmsParameterSetMgr.jccsGetModelList(strCmdText);
            if (bmsParameterList != null && bmsParameterList.Count > 0)
            {
                try
                {
                    // Sorting by pk descending and adding only the first row seen for each key
                    // means the row with the highest pk wins: for rows with pk 3 and pk 7 under
                    // one key, the value from pk 7 is cached.
                    var orderedParameterList = bmsParameterList.OrderByDescending(m => m.pk).ToList();
                    foreach (mem_basic_parameter basicpara in orderedParameterList)
                    {
                        // Rows with a null or empty key are skipped, since the dictionary cannot
                        // take a null key.
                        if (string.IsNullOrEmpty(basicpara.v_key))
                        {
                            continue;
                        }
                        if (!m_memberSettingCache.ContainsKey(basicpara.v_key))
                        {
                            m_memberSettingCache.Add(basicpara.v_key, basicpara.v_value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 查询获取会员管理参数设置
        /// </summary>
        /// <param name="strKey">strKey</param>
        /// <returns>会员管理参数设置</returns>
        public static string GetMemberManagerSettingForKey(string strKey)
        {
            string retValue = null;
            try
            {
                // An empty cache counts as a miss even if the key was never stored, which forces a
                // reload.
                if (m_memberSettingCache != null
                    && m_memberSettingCache.Count > 0
                    && m_memberSettingCache.ContainsKey(strKey))
                {
                    retValue = m_memberSettingCache[strKey];
                }
                else
                {
                    // On a miss the whole cache is rebuilt, not just the one key.
                    UpdateMemberManagerParameterSettingFromDatabase();
                    if (m_memberSettingCache != null
                    && m_memberSettingCache.Count > 0
                    && m_memberSettingCache.ContainsKey(strKey))
                    {
                        retValue = m_memberSettingCache[strKey];
                    }
                    //如果不存在就设置为NULL
                    if (retValue == null)
                    {
                        try
                        {
                            // The null entry makes the next lookup of this key a cache hit that
                            // returns null without touching the database, until a reload for
                            // another key clears it.
                            if (!m_memberSettingCache.ContainsKey(strKey))
                            {
                                m_memberSettingCache.Add(strKey, null);
                            }
                        }
                        catch
                        { //忽略任何异常
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The key is logged for context and the original exception is rethrown to the
                // caller.
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(MemberManagerParameterSetting), string.Concat("GetMemberManagerSettingForKey,key=", strKey, ",Exception:"), ex);
                throw;
            }
            
            return retValue;
        }

        /// <summary>
        /// 保存会员管理参数设置
        /// </summary>
        /// <param name="strKey">strKey</param>
        /// <param name="strValue">strValue</param>
        /// <returns>true成功，false失败</returns>
        public static bool SetMemberManagerSettingForKey(string strKey, string strValue)
        {
            bool bResult = false;
            MemberParameterSettingManager bmsParameterSetMgr = new MemberParameterSettingManager();
            string strCmdText = string.Empty;
            List<mem_basic_parameter> bmsParameterList;
            mem_basic_parameter bmsModel = null;

            //更改数据库
            strCmdText = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            bmsParameterList = bmsParameterSetMgr.jccsGetModelList(strCmdText);
            // If the site has no rows at all, nothing is written and false is returned, even for a
            // new key.
            if (bmsParameterList == null || bmsParameterList.Count <= 0)
            {
                return bResult;
            }
            //试图获取数据库中已经存在的对应key的数值
            bmsModel = bmsParameterList.Where(m => m.v_key == strKey).FirstOrDefault();
            if (bmsModel != null)
            {
                //赋值新值
                bmsModel.v_value = strValue;

                // The cache is changed only when the database update reports success.
                if (bmsParameterSetMgr.jccsUpdate(bmsModel))
                {
                    //更改字典数据
                    if (m_memberSettingCache.ContainsKey(strKey))
                    {
                        m_memberSettingCache[strKey] = strValue;
                    }
                    else
                    {
                        m_memberSettingCache.Add(strKey, strValue);
                    }
                }
                bResult = true;
            }
            else
            {
                // A new row gets the key, the value and the all-machines address "ALL", which
                // the reload reads back; every other field keeps its default.
                bmsModel = new mem_basic_parameter();

                bmsModel.v_key = strKey;
                bmsModel.v_value = strValue;
                bmsModel.v_mac = "ALL";

                // A failed insert returns false and leaves the cache unchanged.
                if (!bmsParameterSetMgr.jccsAdd(bmsModel))
                {
                    return bResult;
                }
                //更改字典数据
                if (m_memberSettingCache.ContainsKey(strKey))
                {
                    m_memberSettingCache[strKey] = strValue;
                }
                else
                {
                    m_memberSettingCache.Add(strKey, strValue);
                }
                bResult = true;
            }
            return bResult;
        }
        #endregion
    }
}
