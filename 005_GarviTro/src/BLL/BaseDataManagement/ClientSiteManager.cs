/*
 * Maps each machine's MAC address to a numbered client site in base_client_site_info, and also
 * reads and writes base_serve_station, mostly through Entity Framework with a few raw MySQL
 * updates for bulk renumbering. Each method that uses Entity Framework opens and disposes its own
 * context, so entities handed back are detached and later calls either re-attach or re-query them.
 * Most methods catch every exception and report failure only as false, null or an empty string. A
 * site number comes from one of three sources: the configured client site number, the table's
 * current maximum plus one, or a running counter shared across the settings tables in
 * getDictionaryMacAndNo. ModifyMacTransformationZhanDian links these when the site table is empty:
 * it registers the host's MAC first and then numbers every MAC found in the settings tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.Common;
using System.Linq.Expressions;
using QuaviNex;
using QuaviNex.Log;
using System.Data.Common;

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 客户端站点管理
    /// </summary>
    public class ClientSiteManager
    {
        /// <summary>
        /// Runs the raw update statements issued by getMacAddress and getMac_Address;
        /// modifySiteNameValue creates its own helper instead of using this one.
        /// </summary>
        private MySqlHelper mysqlHelper;
        /// <summary>
        /// 类初始化
        /// </summary>
        public ClientSiteManager()
        {
            mysqlHelper = new MySqlHelper();
        }
        /// <summary>
        /// 类实例属性
        /// </summary>
        private static ClientSiteManager instance = new ClientSiteManager();
        /// <summary>
        /// Shared instance created when the type is first initialised; the constructor stays
        /// public, so separate instances, each with its own MySqlHelper, can also exist.
        /// </summary>
        public static ClientSiteManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 新增客户端站点信息
        /// </summary>
        /// <param name="model">实体类</param>
        /// <returns>成功标识</returns>
        public bool AddSiteInfo(base_client_site_info model)
        {
            // Inserts in a fresh context and returns true when SaveChanges writes at least one
            // row; a null model or any database error is swallowed and gives false, so callers
            // cannot tell a rejected insert from a failed connection.
            bool result = false;

            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    efbll.base_client_site_info.Add(model);
                    result = efbll.SaveChanges() > 0;
                }
            }
            catch (Exception e)
            {

            }

            return result;
        }

        /// <summary>
        /// 更新客户端站点信息
        /// </summary>
        /// <param name="model">实体类</param>
        /// <returns>成功标识</returns>
        public bool UpdateSiteInfo(base_client_site_info model)
        {
            if (model == null) return false;

            bool result = false;

            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    // Attaching and marking the whole entity Modified makes Entity Framework write
                    // every mapped column by key without reading the row first, so any property
                    // left unset on the model overwrites the stored value.
                    efbll.base_client_site_info.Attach(model);
                    efbll.Entry<base_client_site_info>(model).State = System.Data.Entity.EntityState.Modified;
                    result = efbll.SaveChanges() > 0;
                }
            }
            catch (Exception e)
            {

            }

            return result;
        }

        /// <summary>
        /// 删除客户端站点信息
        /// </summary>
        /// <param name="pk">编号</param>
        /// <returns>成功标识</returns>
        public bool DeleteSiteInfo(int pk)
        {
            bool result = false;

            base_client_site_info entity = null;

            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    // Deleting takes two round trips, a load by pk and then the removal; a pk with
                    // no row returns false without calling SaveChanges.
                    entity = efbll.base_client_site_info.FirstOrDefault(t => t.pk == pk);
                    if (entity == null) return false;

                    efbll.base_client_site_info.Remove(entity);
                    result = efbll.SaveChanges() > 0;
                }
            }
            catch (Exception e)
            {

            }

            return result;
        }

        /// <summary>
        /// 获取客户端站点信息
        /// </summary>
        /// <param name="pk">编号</param>
        /// <returns>站点信息</returns>
        public base_client_site_info GetSiteInfoModel(int pk)
        {
            base_client_site_info result = null;
            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    // The entity is returned after its context is disposed, so it is detached;
                    // UpdateSiteInfo is the way to write changes to it back.
                    result = efbll.base_client_site_info.FirstOrDefault(t => t.pk == pk);
                    if (result == null) return null;
                }
            }
            catch (Exception e)
            {

            }

            return result;
        }

        /// <summary>
        /// 获取客户端站点信息
        /// </summary>
        /// <param name="No">站点编号</param>
        /// <returns>站点信息</returns>
        public base_client_site_info GetSiteInfoModelSelectNo(string No)
        {
            base_client_site_info result = null;
            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    // The site number is matched as an exact string, so asking for '5' does not
                    // find a row stored as '05'.
                    result = efbll.base_client_site_info.FirstOrDefault(t => t.v_no == No);
                    if (result == null) return null;
                }
            }
            catch (Exception e)
            {

            }

            return result;
        }

        /// <summary>
        /// 获取客户端站点信息列表
        /// </summary>
        /// <returns>信息列表</returns>
        public List<base_client_site_info> GetSiteInfoModelList()
        {

            List<base_client_site_info> resultList = null;

            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    resultList = efbll.base_client_site_info.ToList();
                    if (resultList == null) return null;
                }
            }
            catch (Exception ex)
            {
                // On failure the message is logged and null is returned, so callers must handle
                // null as well as an empty list.
                LogHelper.WriteDebugLog(typeof(ClientSiteManager), "获取客户端站点信息列表 : " + ex.Message);
            }

            return resultList;
        }
        /// <summary>
        /// 获取客户端站点信息
        /// </summary>
        /// <param name="v_mac">MAC</param>
        /// <returns>客户端信息</returns>
        public base_client_site_info GetSiteInfoModelByMac(string v_mac)
        {
            base_client_site_info result = null;
            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    // When the configured site number does not parse as an integer, the row found
                    // for the MAC is returned as it is, with no insert or overwrite.
                    string siteNo = EfConstantHelper.GetClientSiteNum();
                    //与WCF通讯的站点强制修改为配置的站点
                    int number = 0;
                    // The MAC lookup runs before the configured number is checked, so the early
                    // exit below can still return the row that was found.
                    result = efbll.base_client_site_info.FirstOrDefault(t => t.v_mac == v_mac);
                    if (!int.TryParse(siteNo, out number))
                    {
                        return result;
                    }

                    if (result == null)
                    {

                        //不存在时新增
                        if (!string.IsNullOrEmpty(siteNo))
                        {
                            base_client_site_info addModel = new base_client_site_info();
                            addModel.v_no = siteNo;
                            addModel.v_mac = v_mac;
                            addModel.t_create_time = DateTime.Now;
                            // The insert runs in a separate context through AddSiteInfo and its
                            // result is ignored; if it fails, the re-query below finds nothing and
                            // null is returned, which makes getSiteNoByMac fall back to a
                            // max-plus-one number.
                            AddSiteInfo(addModel);

                            //新增后重新查询一次
                            result = efbll.base_client_site_info.FirstOrDefault(t => t.v_mac == v_mac && t.v_no == siteNo);

                            return result;
                        }

                        return result;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(siteNo) && result.v_no != siteNo)
                        {
                            // The configured number overrides a stored one: a row holding '03' on
                            // a host configured as '05' is changed to '05', and the changed entity
                            // is returned even if UpdateSiteInfo reports false.
                            result.v_no = siteNo;
                            UpdateSiteInfo(result);
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }

            return result;
        }


        /// <summary>
        /// 获取客户端站点信息
        /// </summary>
        /// <param name="macAddress">MAC</param>
        /// <returns>站点编号</returns>
        public string getSiteNoByMac(string macAddress)
        {
            string result = "";
            try
            {
                // GetSiteInfoModelByMac may itself insert a row or renumber an existing one to the
                // configured site number before v_no is read here.
                base_client_site_info siteModel = GetSiteInfoModelByMac(macAddress);
                // A null result means no row exists for this MAC, or the lookup failed. In that
                // case a number is issued from the table's maximum.
                if (siteModel == null)
                {
                    //不存在则新增
                    result = GetZdGLMaxNo(macAddress);
                    return result;
                }
                // An empty string is returned when an exception is caught here, for example from
                // GetSiteInfoModelMaxNo, which catches none of its own, or when the stored v_no is
                // itself empty.
                result = siteModel.v_no;
            }
            catch (Exception ex)
            {

            }
            return result;
        }

        /// <summary>
        /// 获取站点管理表的最大序号
        /// </summary>
        /// <param name="macAddress">MAC</param>
        /// <returns>序号</returns>
        public string GetZdGLMaxNo(string macAddress)
        {
            string result = "";
            string strNo = GetSiteInfoModelMaxNo();
            // An empty table gives '01', which the increment below turns into '02', so the first
            // number issued this way is '02'.
            if (string.IsNullOrEmpty(strNo)) strNo = "01";
            //最大值
            int no = 0;
            if (int.TryParse(strNo, out no))
            {
                // Caps the result so it stays at two digits: a maximum of '42' gives '43', while a
                // maximum of '99' or '150' both give '99'.
                if (no >= 99)
                {
                    no = 98;
                }
                no += 1;
                // Pads single digits with a leading zero, so 7 becomes '07' and 12 stays '12'.
                result = no >= 10 ? no.ToString() : "0" + no.ToString();
            }
            else
            {
                // A maximum that does not parse as an integer restarts the numbering at '01'
                // instead of '02'.
                result = "01";
            }
            //查找如果已存在这个MAC的直接返回
            if (GetSiteInfoModelByMac(macAddress) == null)
            {
                //不存在时新增
                base_client_site_info addModel = new base_client_site_info();
                // The existence check calls GetSiteInfoModelByMac, which inserts a row with the
                // configured number when that number parses, so a row is added here mainly when
                // the configured number does not parse or that earlier insert failed.
                addModel.v_no = result;
                addModel.v_mac = macAddress;
                addModel.t_create_time = DateTime.Now;

                AddSiteInfo(addModel);
            }
            // The computed number is returned even when a row already exists for the MAC and
            // nothing was added, so it can differ from that row's stored v_no.
            return result;
        }

        /// <summary>
        /// 获取站点管理表的最大编号
        /// </summary>
        /// <returns>最大编号</returns>
        public string GetSiteInfoModelMaxNo()
        {
            base_client_site_info result = null;
            using (var efbll = new zenraren_vip_proEntitiesConn())
            {
                // The rows are loaded first and ordered in memory, since Entity Framework cannot
                // translate ConvertStringToInt. This method has no try/catch, so any query failure
                // propagates to the caller.
                result = efbll.base_client_site_info.ToList().OrderByDescending(t => t.v_no.ConvertStringToInt()).FirstOrDefault();
                // An empty table gives an empty string, which GetZdGLMaxNo replaces with '01'.
                if (result == null) return "";
            }
            return result.v_no;
        }

        /// <summary>
        /// 修改MAC地址转站点(服务端在启动webservice服务时进行调用)
        /// </summary>
        public void ModifyMacTransformationZhanDian()
        {
            // A null list from a failed read is treated like an empty table, so registration and
            // numbering still go ahead.
            List<base_client_site_info> resultList = this.GetSiteInfoModelList();
            if (resultList != null && resultList.Count > 0)
            {
                //已存在站点信息则不进行修改
                return;
            }
            //取当前系统的MAC
            String systemMac = QuaviNex.Common.GetSystemInfo.GetMacAddress();
            //取MAC的对应站点
            string siteNo = ClientSiteManager.Instance.getSiteNoByMac(systemMac);
            // Because the host is registered before getDictionaryMacAndNo runs, its site row
            // already exists when the counter reaches its MAC, so that row keeps the number issued
            // here.
            LogHelper.WriteDebugLog(typeof(ClientSiteManager), "试图找主机 '" + QuaviNex.Common.GetSystemInfo.GetMacAddress() + "' 的站点号" + " => " + siteNo);

            //获取站点管理里的所有MAC和对应的站点编号
            Dictionary<string, string> macDictionary = getDictionaryMacAndNo();
        }

        /// <summary>
        /// 获取站点管理里的所有MAC和对应的站点编号
        /// </summary>
        /// <returns>字典 - MAC对应站点编号</returns>
        public Dictionary<string, string> getDictionaryMacAndNo()
        {
            // The dictionary maps each MAC to its assigned number; the dictionary and the counter
            // pass through every table below, so a MAC found in several tables keeps the number
            // from its first appearance.
            Dictionary<string, string> macDictionary = new Dictionary<string, string>();

            //统一自增号
            int no = 1;
            // Numbering starts at 1 and has no cap, unlike GetZdGLMaxNo: the tenth new MAC gets
            // '10' and the hundredth gets '100'. No exception is caught in this method and no
            // transaction is opened around the updates, so a failed query stops the run after the
            // earlier tables were already updated.
            using (var efbll = new zenraren_vip_proEntitiesConn())
            {
                #region 赞赏
                // Each table query drops 'N/A' entries and keeps one row per MAC through GroupBy
                // and FirstOrDefault, and the tables are visited in a fixed order that decides the
                // numbers. For example, MAC A in this table and MAC B found only in
                // base_basic_device_parameter get '01' and '02'.
                List<base_bzq_parameter_setting> base_bzq_parameter_setting = efbll.base_bzq_parameter_setting.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (base_bzq_parameter_setting != null && base_bzq_parameter_setting.Count > 0)
                {
                    foreach (base_bzq_parameter_setting model in base_bzq_parameter_setting)
                    {
                        getMacAddress(model.v_mac, "base_bzq_parameter_setting", ref no, ref macDictionary);
                    }
                }
                #endregion 赞赏

                #region 设备参数设置 - base_basic_device_parameter
                List<base_basic_device_parameter> base_basic_device_parameter = efbll.base_basic_device_parameter.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (base_basic_device_parameter != null && base_basic_device_parameter.Count > 0)
                {
                    foreach (base_basic_device_parameter model in base_basic_device_parameter)
                    {
                        getMacAddress(model.v_mac, "base_basic_device_parameter", ref no, ref macDictionary);
                    }
                }

                #endregion

                #region 基础参数设置 - 员工端基础参数设置 - emp_basic_parameter
                List<emp_basic_parameter> emp_basic_parameter = efbll.emp_basic_parameter.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (emp_basic_parameter != null && emp_basic_parameter.Count > 0)
                {
                    foreach (emp_basic_parameter model in emp_basic_parameter)
                    {
                        getMacAddress(model.v_mac, "emp_basic_parameter", ref no, ref macDictionary);
                    }
                }
                #endregion

                #region 基础参数设置 - 业务端基础参数设置 - business_parameter_setting
                List<business_parameter_setting> business_parameter_setting = efbll.business_parameter_setting.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (business_parameter_setting != null && business_parameter_setting.Count > 0)
                {
                    foreach (business_parameter_setting model in business_parameter_setting)
                    {
                        getMacAddress(model.v_mac, "business_parameter_setting", ref no, ref macDictionary);
                    }
                }
                #endregion

                #region 基础参数设置 - guest_room_basic_parameter
                List<guest_room_basic_parameter> guest_room_basic_parameter = efbll.guest_room_basic_parameter.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (guest_room_basic_parameter != null && guest_room_basic_parameter.Count > 0)
                {
                    foreach (guest_room_basic_parameter model in guest_room_basic_parameter)
                    {
                        getMacAddress(model.v_mac, "guest_room_basic_parameter", ref no, ref macDictionary);
                    }
                }
                #endregion

                #region 硬件调用设置 - base_ip_sound_device_parameter_setting
                List<base_ip_sound_device_parameter_setting> base_ip_sound_device_parameter_setting = efbll.base_ip_sound_device_parameter_setting.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (base_ip_sound_device_parameter_setting != null && base_ip_sound_device_parameter_setting.Count > 0)
                {
                    foreach (base_ip_sound_device_parameter_setting model in base_ip_sound_device_parameter_setting)
                    {
                        getMacAddress(model.v_mac, "base_ip_sound_device_parameter_setting", ref no, ref macDictionary);
                    }
                }
                #endregion

                #region 基础参数设置 - 公共基础参数设置 - 会员端基础参数设置 - mem_basic_parameter
                List<mem_basic_parameter> mem_basic_parameter = efbll.mem_basic_parameter.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (mem_basic_parameter != null && mem_basic_parameter.Count > 0)
                {
                    foreach (mem_basic_parameter model in mem_basic_parameter)
                    {
                        getMacAddress(model.v_mac, "mem_basic_parameter", ref no, ref macDictionary);
                    }
                }
                #endregion

                #region 基础参数设置 - 公共基础参数设置 - 系统基础表 - sys_basic_parameter
                List<sys_basic_parameter> sys_basic_parameter = efbll.sys_basic_parameter.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (sys_basic_parameter != null && sys_basic_parameter.Count > 0)
                {
                    foreach (sys_basic_parameter model in sys_basic_parameter)
                    {
                        getMacAddress(model.v_mac, "sys_basic_parameter", ref no, ref macDictionary);
                    }
                }
                #endregion

                #region 班次管理
                List<base_work_parameter> base_work_parameter = efbll.base_work_parameter.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (base_work_parameter != null && base_work_parameter.Count > 0)
                {
                    foreach (base_work_parameter model in base_work_parameter)
                    {
                        getMacAddress(model.v_mac, "base_work_parameter", ref no, ref macDictionary);
                    }
                }
                //网卡
                List<base_hand_type_parameter> base_hand_type_parameter = efbll.base_hand_type_parameter.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (base_hand_type_parameter != null && base_hand_type_parameter.Count > 0)
                {
                    foreach (base_hand_type_parameter model in base_hand_type_parameter)
                    {
                        getMacAddress(model.v_mac, "base_hand_type_parameter", ref no, ref macDictionary);
                    }
                }
                #endregion

                #region 双屏显示参数
                List<base_double_screen_setting> base_double_screen_setting = efbll.base_double_screen_setting.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (base_double_screen_setting != null && base_double_screen_setting.Count > 0)
                {
                    foreach (base_double_screen_setting model in base_double_screen_setting)
                    {
                        getMacAddress(model.v_mac, "base_double_screen_setting", ref no, ref macDictionary);
                    }
                }
                #endregion

                #region 商品打印机站点
                // This table stores the MAC in v_mac_address, so it goes through getMac_Address,
                // whose update filters on that column.
                List<base_good_type_print> base_good_type_print = efbll.base_good_type_print.Where(t => t.v_mac_address != "N/A").GroupBy(t => new { v_mac_address = t.v_mac_address }).Select(t => t.FirstOrDefault()).ToList();
                if (base_good_type_print != null && base_good_type_print.Count > 0)
                {
                    foreach (base_good_type_print model in base_good_type_print)
                    {
                        getMac_Address(model.v_mac_address, "base_good_type_print", ref no, ref macDictionary);
                    }
                }
                #endregion

                #region 支付参数设置
                List<zenraren_pay_basic_setting> zenraren_pay_basic_setting = efbll.zenraren_pay_basic_setting.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (zenraren_pay_basic_setting != null && zenraren_pay_basic_setting.Count > 0)
                {
                    foreach (zenraren_pay_basic_setting model in zenraren_pay_basic_setting)
                    {
                        getMacAddress(model.v_mac, "zenraren_pay_basic_setting", ref no, ref macDictionary);
                    }
                }
                //pay_other
                List<zenraren_pay_other> zenraren_pay_other = efbll.zenraren_pay_other.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (zenraren_pay_other != null && zenraren_pay_other.Count > 0)
                {
                    foreach (zenraren_pay_other model in zenraren_pay_other)
                    {
                        getMacAddress(model.v_mac, "pay_other", ref no, ref macDictionary);
                    }
                }
                #endregion

                #region 快捷键设置
                // Same as the printer table above: the column is v_mac_address, so getMac_Address
                // is used.
                List<base_shortcut_key_set> base_shortcut_key_set = efbll.base_shortcut_key_set.Where(t => t.v_mac_address != "N/A").GroupBy(t => new { v_mac_address = t.v_mac_address }).Select(t => t.FirstOrDefault()).ToList();
                if (base_shortcut_key_set != null && base_shortcut_key_set.Count > 0)
                {
                    foreach (base_shortcut_key_set model in base_shortcut_key_set)
                    {
                        getMac_Address(model.v_mac_address, "base_shortcut_key_set", ref no, ref macDictionary);
                    }
                }
                #endregion

                #region 赞赏
                // A second pass over base_bzq_parameter_setting: every MAC found in the first pass
                // is already in the dictionary, so those MACs get no new numbers and no site rows,
                // and their rows are updated again with the same numbers.
                base_bzq_parameter_setting = efbll.base_bzq_parameter_setting.Where(t => t.v_mac != "N/A").GroupBy(t => new { v_mac = t.v_mac }).Select(t => t.FirstOrDefault()).ToList();
                if (base_bzq_parameter_setting != null && base_bzq_parameter_setting.Count > 0)
                {
                    foreach (base_bzq_parameter_setting model in base_bzq_parameter_setting)
                    {
                        getMacAddress(model.v_mac, "base_bzq_parameter_setting", ref no, ref macDictionary);
                    }
                }
                #endregion 赞赏
            }

            return macDictionary;
        }

        /// <summary>
        /// 获取MAC地址
        /// </summary>
        /// <param name="v_mac">v_mac</param>
        /// <param name="parameterName">parameterName</param>
        /// <param name="no">no</param>
        /// <param name="macDictionary">macDictionary</param>
        void getMacAddress(string v_mac, string parameterName, ref int no, ref Dictionary<string, string> macDictionary)
        {
            // Null or empty MACs get no number and leave the counter unchanged.
            if (string.IsNullOrEmpty(v_mac)) return;

            int 站点编号 = 0;

            // A value that parses as an integer, such as '3', is treated as not being a MAC: it
            // gets no number, no site row and no update.
            if (int.TryParse(v_mac, out 站点编号)) return;

            //v_mac对应站点编号
            string v_no = "";

            if (!macDictionary.ContainsKey(v_mac))
            {
                //这个操作即所有的非“N/A” MAC地址从1开始依次编码并更新数据库！
                v_no = no.ToString();
                // Numbers below 10 are zero-padded to two digits, so a counter value of 1 becomes
                // '01'; from 10 on, the plain digits are used.
                if (no < 10) v_no = no.ToString("00");
                macDictionary.Add(v_mac, v_no);

                // The counter is passed by ref, so the next new MAC in any later table receives
                // the next value.
                no += 1;

                // A site row is added only when none exists for this MAC. An existing row keeps
                // its own v_no, which can then differ from the number written into the settings
                // tables. The check only reads the table and changes no row.
                if (!SiteInfoExistsByMac(v_mac))
                {
                    //不存在时新增
                    base_client_site_info addModel = new base_client_site_info();
                    addModel.v_no = v_no;
                    addModel.v_mac = v_mac;
                    addModel.t_create_time = DateTime.Now;

                    AddSiteInfo(addModel);
                }
            }
            else
            {
                // A MAC already numbered from an earlier table reuses that number, so every
                // settings table gets the same number for it.
                v_no = macDictionary[v_mac];
            }

            // The MAC is escaped with the MySQL connector's EscapeString; v_no is built from the
            // counter and parameterName from the literal names passed by getDictionaryMacAndNo.
            // The statement sets v_no on every row of that table with this MAC, not only the
            // single row that GroupBy returned.
            string updateSql = "update " + parameterName + " set v_no='" + v_no + "' where v_mac='" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(v_mac) + "';";

            mysqlHelper.ExecUseDataBase(updateSql);
        }

        void getMac_Address(string v_mac, string parameterName, ref int no, ref Dictionary<string, string> macDictionary)
        {
            // Numbers MACs the same way as getMacAddress, sharing its dictionary and counter, but
            // for tables whose MAC column is v_mac_address.
            if (string.IsNullOrEmpty(v_mac)) return;

            int 站点编号 = 0;
            if (int.TryParse(v_mac, out 站点编号)) return;

            //v_mac对应站点编号
            string v_no = "";

            if (!macDictionary.ContainsKey(v_mac))
            {
                //这个操作即所有的非“N/A” MAC地址从1开始依次编码并更新数据库！
                v_no = no.ToString();
                if (no < 10) v_no = no.ToString("00");
                macDictionary.Add(v_mac, v_no);

                no += 1;

                // As in getMacAddress, an existing site row keeps its own v_no and only missing
                // rows are added.
                if (!SiteInfoExistsByMac(v_mac))
                {
                    //不存在时新增
                    base_client_site_info addModel = new base_client_site_info();
                    addModel.v_no = v_no;
                    addModel.v_mac = v_mac;
                    addModel.t_create_time = DateTime.Now;

                    AddSiteInfo(addModel);
                }

            }
            else
            {
                v_no = macDictionary[v_mac];
            }

            // The update filters on v_mac_address, so it fits only tables that have that column.
            string updateSql = "update " + parameterName + " set v_no='" + v_no + "' where v_mac_address='" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(v_mac) + "';";

            mysqlHelper.ExecUseDataBase(updateSql);

        }


        private bool SiteInfoExistsByMac(string v_mac)
        {
            // Any is translated into an existence query, so no row is loaded. A failed query
            // counts as no row, which leads callers to attempt an insert, and AddSiteInfo then
            // swallows any failure of its own.
            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    return efbll.base_client_site_info.Any(t => t.v_mac == v_mac);
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 站点管理页面 - 修改站点名称
        /// </summary>
        /// <param name="no">站点编号</param>
        /// <param name="Name">站点Name</param>
        /// <returns>成功标识</returns>
        public int modifySiteNameValue(string no, string Name)
        {
            int siteNumber = 0;
            // no must parse as an integer before it is placed unquoted in the SQL; otherwise 0 is
            // returned without touching the database.
            if (!int.TryParse(no, out siteNumber)) return 0;
            MySqlHelper mySqlHelper = new MySqlHelper();
            // Because the number is unquoted, MySQL compares v_no numerically, so a no of '5' also
            // updates a row stored as '05'. The name is escaped, and a null name is stored as an
            // empty string.
            string updatesql = "update base_client_site_info set v_name='" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Name ?? "") + "' where v_no=" + no + ";";
            return mySqlHelper.ExecuteSql(updatesql);
        }

        /// <summary>
        /// 新增服务站站点信息
        /// </summary>
        /// <param name="model">实体类</param>
        /// <returns>成功标识</returns>
        public bool AddSiteInfoStation(base_serve_station model)
        {
            // Follows the same pattern as AddSiteInfo: a fresh context per call, true only when a
            // row is written, and false on any caught error.
            bool result = false;

            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    efbll.base_serve_station.Add(model);
                    result = efbll.SaveChanges() > 0;
                }
            }
            catch (Exception e)
            {
            }

            return result;
        }

        /// <summary>
        /// 更新服务站站点信息
        /// </summary>
        /// <param name="model">实体类</param>
        /// <returns>成功标识</returns>
        public bool UpdateSiteInfoStation(base_serve_station model)
        {
            if (model == null) return false;

            bool result = false;

            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    // As in UpdateSiteInfo, every column is written from the model by its key, so
                    // unset properties overwrite the stored values.
                    efbll.base_serve_station.Attach(model);
                    efbll.Entry<base_serve_station>(model).State = System.Data.Entity.EntityState.Modified;
                    result = efbll.SaveChanges() > 0;
                }
            }
            catch (Exception e)
            {

            }

            return result;
        }

        /// <summary>
        /// 删除服务站站点信息
        /// </summary>
        /// <param name="pk">编号</param>
        /// <returns>成功标识</returns>
        public bool DeleteSiteInfoStation(int pk)
        {
            bool result = false;

            base_serve_station entity = null;

            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    // A pk with no station row returns false without calling SaveChanges.
                    entity = efbll.base_serve_station.FirstOrDefault(t => t.pk == pk);
                    if (entity == null) return false;

                    efbll.base_serve_station.Remove(entity);
                    result = efbll.SaveChanges() > 0;
                }
            }
            catch (Exception e)
            {
            }

            return result;
        }
        /// <summary>
        /// 获取服务站站点信息列表
        /// </summary>
        /// <returns>信息列表</returns>
        public List<base_serve_station> GetSiteInfoStationModelList()
        {

            List<base_serve_station> resultList = null;

            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    // Unlike GetSiteInfoModelList, a failure here is not logged; null is returned.
                    resultList = efbll.base_serve_station.ToList();
                    if (resultList == null) return null;
                }
            }
            catch (Exception e)
            {
            }

            return resultList;
        }
        /// <summary>
        /// 获取服务站站点信息
        /// </summary>
        /// <param name="v_mac">MAC</param>
        /// <returns>客户端信息</returns>
        public base_serve_station GetSiteInfoStationModelByMac(string v_mac)
        {
            base_serve_station result = null;
            try
            {
                using (var efbll = new zenraren_vip_proEntitiesConn())
                {
                    // Matches the v_mac_address column exactly; unlike GetSiteInfoModelByMac, no
                    // row is added when none is found.
                    result = efbll.base_serve_station.FirstOrDefault(t => t.v_mac_address == v_mac);
                }
            }
            catch (Exception e)
            {
            }

            return result;
        }
    }
}
