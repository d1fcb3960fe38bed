/*
 * Keeps a process-wide, string-keyed cache of work parameters for this terminal, and offers ways
 * to read, write and seed them. Reads go through GetSystemParameterSettingForKey, which serves the
 * static dictionary and rebuilds it with UpdateSystemParameterSettingFromDatabase on a miss. The
 * two FromDB overloads skip the cache and turn an empty result into "0". The setters write the
 * stored row first and copy the new value into the dictionary only after that write succeeds.
 * InitAllSystemParameterSettingToDatabase inserts any missing default rows and then loads the
 * cache, so it should run before the setters, which expect the dictionary to exist already.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.FrontSettingManagement;
using QuaviNex.Common;

namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 参数设置
    /// </summary>
    public class WorkParamenterSetting
    {
        #region   【1】 属性设置

        /// <summary>
        /// Map of parameter key to value, shared by every caller. It stays null until a reload
        /// finds at least one row, and each reload replaces it as a whole rather than merging.
        /// Between reloads it can also hold keys mapped to null, added by
        /// GetSystemParameterSettingForKey after a lookup found no value.
        /// </summary>
        private static Dictionary<string, string> _paramenterSettingDictionary;

        /// <summary>
        /// 参数“是”的取值（参数按 1/0 保存）
        /// </summary>
        public static string DEVICE_IS = "1";

        #region   【1】钟牌显示设置

        /// <summary>
        /// 钟牌同号显示次序方式（0：桌号优先显示;1:级/组数优先显示）
        /// </summary>
        public static string i_clock_identical_sort_mode = "i_clock_identical_sort_mode";

        /// <summary>
        /// 小项目的钟牌不显示（0：按设置显示;1:不显示）
        /// </summary>
        public static string i_small_items_no_click = "i_small_items_no_click";

        /// <summary>
        /// 钟牌号显示格式（0：自动;1:按设置）
        /// </summary>
        public static string i_click_number_type = "i_click_number_type";
        #endregion

        #region   【2】操作设置

        /// <summary>
        /// 技师允许串牌操作（0：不允许;1:允许）
        /// </summary>
        public static string v_card_insertion_allowed = "v_card_insertion_allowed";

        /// <summary>
        /// 排钟显示方式（0：按轮钟;1:按点钟）
        /// </summary>
        public static string v_row_clock_type = "v_row_clock_type";

        /// <summary>
        /// 排钟模式（0：先排先轮;1:按顺序固定排序）
        /// </summary>
        public static string v_row_clock_mode = "v_row_clock_mode";

        /// <summary>
        /// 新上钟的客人，钟牌按照上钟金额显示（0：连续按累加方式显示;1:非连续按只显示当前账单金额）
        /// </summary>
        public static string i_add_Clock_Amount_no_accumulate = "i_add_Clock_Amount_no_accumulate";

        /// <summary>
        /// 点钟时新增一剔数
        /// </summary>
        public static string i_call_select_clock_add_one_wheel = "i_call_select_clock_add_one_wheel";
        /// <summary>
        /// 部长卡号
        /// </summary>
        public static string i_buzhanger_card = "i_buzhanger_card";

        /// <summary>
        /// 技师一号多钟，按上钟单号编号按轮钟排序（0：不编号;1:创建单号编号）
        /// </summary>
        public static string i_accordance_take_turns_clock_number_sort = "i_accordance_take_turns_clock_number_sort";
        #endregion

        #region   【3】超时提配钟记录设置

        /// <summary>
        /// 超时未提醒后等钟时间
        /// </summary>
        public static string i_waitfor_clock = "i_waitfor_clock";

        /// <summary>
        /// 界面提醒后技师待钟排序（0：钟牌号升序排序;1:钟牌号降序排序）
        /// </summary>
        public static string i_back_clock_hint = "i_back_clock_hint";

        /// <summary>
        /// 技师预排下钟技师（0：不予排钟;1:预排下钟）
        /// </summary>
        public static string i_pre_sent_emp = "i_pre_sent_emp";

        /// <summary>
        /// 指定时间钟显示排序（0：不排序;1:按预排下钟钟顺序）
        /// </summary>
        public static string i_arrange_time_clock_no_sort = "i_arrange_time_clock_no_sort";

        /// <summary>
        /// 技师预排下钟技师设置
        /// </summary>
        public static string i_pre_sent_emp_setting = "i_pre_sent_emp_setting";
        #endregion

        #region   【4】技师钟牌下钟规则设置

        /// <summary>
        /// 技师钟牌下钟方式（0：时间顺序下钟;1:最后时间下钟）
        /// </summary>
        public static string i_clock_return_way = "i_clock_return_way";

        /// <summary>
        /// 指定时间修改次序规则（0：按时针计算，顺排+直接修改为轮钟次序;1:轮钟技师钟牌次序不变，只修改大于当前时间后技师钟牌次序）
        /// </summary>
        public static string i_oclock_return_rules = "i_oclock_return_rules";

        /// <summary>
        /// 轮钟钟牌下钟规则设置（0：不允许界面修改下钟标记;1:允许界面修改下钟标记）
        /// </summary>
        public static string i_wheel_clock_return_rules = "i_wheel_clock_return_rules";

        /// <summary>
        /// 点钟钟牌下钟规则设置（0：不允许界面修改下钟标记;1:允许界面修改下钟标记）
        /// </summary>
        public static string i_call_return_rules = "i_call_return_rules";

        /// <summary>
        /// 选钟钟牌下钟规则设置（0：不允许界面修改下钟标记;1:允许界面修改下钟标记）
        /// </summary>
        public static string i_select_clock_return_rules = "i_select_clock_return_rules";

        /// <summary>
        /// 加班钟牌下钟规则设置（0：不允许界面修改下钟标记;1:允许界面修改下钟标记）
        /// </summary>
        public static string i_overtime_return_rules = "i_overtime_return_rules";

        /// <summary>
        /// 加钟钟牌下钟规则设置（0：不允许界面修改下钟标记;1:允许界面修改下钟标记）
        /// </summary>
        public static string i_jia_clock_return_rules = "i_jia_clock_return_rules";

        /// <summary>
        /// 技师钟牌下钟规则设置
        /// </summary>
        public static string i_clock_rules_return_technician = "i_clock_rules_return_technician";

        /// <summary>
        /// 技师钟牌换钟规则设置（0：不允许界面修改技师换钟操作;1:允许界面修改技师换钟操作）
        /// </summary>
        public static string i_clock_rules_change_technician = "i_clock_rules_change_technician";

        /// <summary>
        /// 技师钟牌换钟规则设置
        /// </summary>
        public static string v_shif_overlap = "v_shif_overlap";
        #endregion

        #region   【5】播钟参数设置

        /// <summary>
        /// 播钟项目（0：桌号;1:技师名字;2:钟牌号）
        /// </summary>
        public static string i_play_clock_itme = "i_play_clock_itme";

        /// <summary>
        /// 播钟项目叫号方式（0：按项目;1:按技师）
        /// </summary>
        public static string i_play_clock_itme_way = "i_play_clock_itme_way";

        /// <summary>
        /// 是否按包房排序播报
        /// </summary>
        public static string i_play_room_way = "i_play_room_way";

        /// <summary>
        /// 播钟速度（0秒为不播放，0.5，1，1.5，2）
        /// </summary>
        public static string i_play_voice_speed = "i_play_voice_speed";

        /// <summary>
        /// 播钟时技师（0：播楼层序号 1：播楼层号）
        /// </summary>
        public static string i_play_handno = "i_play_handno";
        #endregion

        #region   【6】技师屏默认显示

        /// <summary>
        /// 技师列表默认显示选项（1:全部;2:空区;3:上钟等待;4:严重超时工号;5:已加时工号;6:可下钟工号;7:已下钟工号;8:申请假钟工号;9:未赶到工号;10:点钟等待;11:加钟等待;12:已排钟技师;13:临时工号;14:加班工号;19:收取预约定金;15:选钟登记等待;17:计时外临时工号;18:加已加时加钟;16:服务中;99:按部门显示）
        /// </summary>
        public static string v_select_department_show = "v_select_department_show";

        /// <summary>
        /// 技师列表默认按部门选项（比如1|2|3|10;）
        /// </summary>
        public static string v_select_department = "v_select_department";

        /// <summary>
        /// 技师区域显示宽度
        /// </summary>
        public static string i_staff_area_size_width = "i_staff_area_size_width";

        /// <summary>
        /// 技师区域显示高度
        /// </summary>
        public static string i_staff_area_size_height = "i_staff_area_size_height";
        #endregion

        #region   【7】技师区域显示设置

        /// <summary>
        /// 是否显示快点
        /// </summary>
        public static string i_show_staff_kx = "i_show_staff_kx";

        /// <summary>
        /// 是否显示轮钟
        /// </summary>
        public static string i_show_staff_pg = "i_show_staff_pg";

        /// <summary>
        /// 是否显示顺子
        /// </summary>
        public static string i_show_staff_sz = "i_show_staff_sz";

        /// <summary>
        /// 是否显示小部
        /// </summary>
        public static string i_show_staff_xb = "i_show_staff_xb";

        /// <summary>
        /// 是否显示夏季
        /// </summary>
        public static string i_show_staff_xj = "i_show_staff_xj";

        /// <summary>
        /// 是否显示小学
        /// </summary>
        public static string i_show_staff_xx = "i_show_staff_xx";
        #endregion

        #region   【8】钟牌呼叫设置

        /// <summary>
        /// 播报次数
        /// </summary>
        public static string i_broadcast_times = "i_broadcast_times";

        /// <summary>
        /// 部门-排钟组显示（0：全显示;1:非组名显示）
        /// </summary>
        public static string v_nameorno_show = "v_nameorno_show";

        /// <summary>
        /// 显示叫钟号
        /// </summary>
        public static string v_emp_callNum_show = "v_emp_callNum_show";
        #endregion

        #region   【9】排钟打印设置

        /// <summary>
        /// 排钟小票打印（0：不打印;1:开锅自动打印;2:手动打印）
        /// </summary>
        public static string i_paiZhong_print = "i_paiZhong_print";

        /// <summary>
        /// 客人小票打印格式（0：后钟打印下次钟;1:不打印下次钟）
        /// </summary>
        public static string i_print_format = "i_print_format";
        /// <summary>
        /// 钟单打印机
        /// </summary>
        public static string v_print_name = "v_print_name";

        /// <summary>
        /// 钟单打印次数
        /// </summary>
        public static string i_print_count = "i_print_count";

        /// <summary>
        /// 客户小票显示包厢号
        /// </summary>
        public static string v_roomname_show = "v_roomname_show";

        /// <summary>
        /// 客户小票项目名称相同的时候按钟编号显示
        /// </summary>
        public static string i_good_type_print = "i_good_type_print";

        /// <summary>
        /// 小票打印隐藏钟单提成员工姓名（0：打印员工姓名;1:不打印员工姓名）
        /// </summary>
        public static string i_salesman_name_no_print = "i_salesman_name_no_print";
        #endregion
        #region   【10】钟牌显示操作设置

        /// <summary>
        /// 钟牌显示：释放技师钟记录后优先显示超时等待时间在“i_first_wait_clock“分钟内的数据（超时未提醒等钟记录或提醒返钟等钟记录，这2类小于设置时间优先显示）
        /// </summary>
        public static string i_first_wait_clock = "i_first_wait_clock";

        /// <summary>
        /// 技师显示轮钟（0：不显示;1:显示）
        /// </summary>
        public static string i_show_lun_clock = "i_show_lun_clock";

        /// <summary>
        /// 技师显示点钟（0：不显示;1:显示）
        /// </summary>
        public static string i_show_dian_clock = "i_show_dian_clock";

        /// <summary>
        /// 技师显示加班（0：不显示;1:显示）
        /// </summary>
        public static string i_show_jia_ban = "i_show_jia_ban";

        /// <summary>
        /// 钟牌上钟操作后：技师显示点钟（0：不提醒排钟点钟;1:有点钟排钟自动弹出）
        /// </summary>
        public static string i_show_call_clock = "i_show_call_clock";

        /// <summary>
        /// 钟牌上钟操作后：技师使用选钟（0：不提醒排钟点钟;1:有选钟排钟自动弹出）
        /// </summary>
        public static string i_show_select_clock = "i_show_select_clock";

        /// <summary>
        /// 钟牌上钟操作后：技师显示加钟（0：不提醒排钟点钟;1:有加钟排钟自动弹出）
        /// </summary>
        public static string i_show_jia_clock = "i_show_jia_clock";
        #endregion
        #endregion

        #region   【2】方法设置

        /// <summary>
        /// 根据Key值获取参数值（先从本地获取，如果没有则从数据库获取，然后添加在本地）
        /// </summary>
        /// <param name="strKey">string:KEY值</param>
        /// <returns>返回：与key值对应的value值；没有返回Null值</returns>
        public static string GetSystemParameterSettingForKey(string strKey)
        {
            // Stays null unless a value is found. The outer catch swallows every exception below,
            // so callers get null both for a missing key and for any failure, including a null
            // strKey.
            string strValue = null;
            try
            {
                #region 【1】如果获取的是上钟金额显示方式，直接从数据库获取
                // strKey.Equals is called on the argument, so a null key throws here and ends up
                // as a null result through the outer catch.
                if (strKey.Equals(i_add_Clock_Amount_no_accumulate))
                {
                    // This key is never stored in or read from the dictionary. Every call asks the
                    // data layer again, so a changed value is seen at once, at the cost of one
                    // query per read.
                    return AttendanceShiftManager.Instance.GetJccsValueByKey(strKey);
                }
                #endregion

                #region 【2】如果是其它的值
                // Cache hit path. Because of the Count > 0 test, an empty dictionary is treated
                // like a missing one and forces a reload even for keys that would miss anyway.
                if (_paramenterSettingDictionary != null && _paramenterSettingDictionary.Count > 0 && _paramenterSettingDictionary.ContainsKey(strKey))
                {
                    // A key stored earlier with a null value counts as a hit here. A key that was
                    // looked up and not found is therefore answered as null from memory until a
                    // later reload replaces the dictionary.
                    strValue = _paramenterSettingDictionary[strKey];
                }
                else
                {
                    // On a miss the whole dictionary is rebuilt, not just this key. When the
                    // reload finds rows, null placeholders added for earlier misses disappear,
                    // because a new dictionary is assigned.
                    UpdateSystemParameterSettingFromDatabase();

                    // Checked again because the reload leaves the field as it was when it finds no
                    // rows or fails, so it may still be null or empty here.
                    if (_paramenterSettingDictionary != null && _paramenterSettingDictionary.Count > 0)
                    {
                        if (_paramenterSettingDictionary.ContainsKey(strKey))
                            strValue = _paramenterSettingDictionary[strKey];
                    }
                    // Records the miss so that later lookups for the same key are answered from
                    // the cache instead of triggering another full reload.
                    if (strValue == null)
                    {
                        // If the dictionary is still null, ContainsKey throws and the empty catch
                        // drops it. No placeholder is kept then, and the next lookup reloads
                        // again.
                        try
                        {
                            if (!_paramenterSettingDictionary.ContainsKey(strKey))
                                _paramenterSettingDictionary.Add(strKey, null);
                        }
                        catch { }
                    }
                }
                #endregion

            }
            catch { }
            // Example: if the cache holds "1" for a key, the call returns "1" with no database
            // access. An unknown key causes one reload, returns null, and afterwards returns null
            // straight from the cache.
            return strValue;
        }

        /// <summary>
        /// 直接从数据库中获取参数值
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string GetSystemParameterSettingForKeyFromDB(string strKey)
        {
            // Unlike the cached getter, this goes to the data layer on every call and never reads
            // or writes the dictionary. Exceptions from that call are not caught here and reach
            // the caller.
            string strValue = null;

            //【1】从数据库读取参数值
            strValue = AttendanceShiftManager.Instance.GetJccsValueByKey(strKey);

            //【2】没有值时使用默认值
            if (string.IsNullOrEmpty(strValue)) strValue = "0";

            // A null or empty stored value has already become "0" above, so callers cannot tell a
            // stored "0" from a missing key.
            return strValue;
        }

        /// <summary>
        /// 直接从数据库中获取参数值【传入参数】
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string GetSystemParameterSettingForKeyFromDB(string strKey,string MAC)
        {
            // Same steps as the one-argument overload, except that the caller's MAC string is
            // passed on to GetJccsValueByKey instead of being derived here. An empty result again
            // becomes "0".
            string strValue = null;
            //【1】按传入的MAC从数据库读取参数值
            strValue = AttendanceShiftManager.Instance.GetJccsValueByKey(strKey, MAC);

            //【2】没有值时使用默认值
            if (string.IsNullOrEmpty(strValue)) strValue = "0";

            return strValue;
        }

        /// <summary>
        /// 根据Key值设置参数值
        /// </summary>
        /// <param name="strKey">string:KEY值</param>
        /// <param name="strValue">string:value值</param>
        /// <returns>返回：true操作成功;false操作失败</returns>
        public static bool SetSystemParameterSettingForKey(string strKey, string strValue)
        {
            // Stays false when no row carries the key, which includes a null or empty list. This
            // method never inserts a new row, so an unseeded key cannot be set through it.
            bool bTag = false;
            // Rows belonging to this terminal's site number and the shared rows are searched; a
            // key held under both is updated in whichever row comes first.
            var list = AttendanceShiftManager.Instance.jccsGetModelList(ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress()));
            if (list != null && list.Count > 0)
            {
                // Linear scan over the returned rows, comparing with ordinal, case-sensitive
                // string equality, so keys that differ only in case are separate.
                foreach (base_work_parameter model in list)
                {
                    #region   【2】该参数已经存在，更新该属性
                    if (model.v_key == strKey)
                    {
                        // The row object taken from the list is changed in place and then written
                        // back whole through jccsUpdate.
                        model.v_value = strValue;
                        // The cache is touched only when jccsUpdate reports success, so after a
                        // failed write the cached value stays as it was.
                        if (AttendanceShiftManager.Instance.jccsUpdate(model))
                        {
                            // Requires the dictionary to be non-null, as it is after
                            // InitAllSystemParameterSettingToDatabase or any reload that found
                            // rows. An existing entry, including a null placeholder, is
                            // overwritten; a missing one is added.
                            if (_paramenterSettingDictionary.ContainsKey(strKey))
                                _paramenterSettingDictionary[strKey] = strValue;
                            else
                                _paramenterSettingDictionary.Add(strKey, strValue);
                        }
                        bTag = true;
                        break;

                    }
                    #endregion
                }
            }
            return bTag;
        }

        /// <summary>
        /// 根据key设置value【是否公共参数】
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        /// <param name="publicParms"></param>
        /// <returns></returns>
        public static bool SetSystemParameterSetForKey(string strKey, string strValue,bool publicParms=false)
        {
            bool bTag = false;
            // With publicParms false this reads the rows for this terminal's site number. With
            // true it reads the rows stored under the fixed MAC string that
            // InitializeClockParameterSettingInfo uses for its non-site rows.
            var list = AttendanceShiftManager.Instance.jccsGetModelList((!publicParms ?
                ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress()) : "00-00-00-00-00-00"));
            // The null-conditional leaves model null when the list is null. FirstOrDefault takes
            // the first row with a matching key, the same choice the loop in
            // SetSystemParameterSettingForKey makes. A missing key returns false and inserts
            // nothing.
            base_work_parameter model = list?.FirstOrDefault(x => x.v_key == strKey);
            if (model!=null)
            {
                model.v_value = strValue;
                // The cache keeps one entry per key, whichever list the row came from. So with
                // publicParms true, the written value replaces the cached one for that key on
                // success.
                if (AttendanceShiftManager.Instance.jccsUpdate(model))
                {
                    if (_paramenterSettingDictionary.ContainsKey(strKey))
                        _paramenterSettingDictionary[strKey] = strValue;
                    else
                        _paramenterSettingDictionary.Add(strKey, strValue);
                }
                bTag = true;
            }
            return bTag;
        }

        /// <summary>
        /// 从数据库更新本地参数设置
        /// </summary>
        public static void UpdateSystemParameterSettingFromDatabase()
        {
            List<base_work_parameter> plist = null;
            // Loading and the front-office sync each have their own try block. A failed load
            // therefore still lets the sync run against whatever dictionary already exists.
            try
            {
                #region   【1】读取工作参数即前台参数
                // The site number is worked out from this machine's MAC address on every reload,
                // not stored between calls.
                var strCondation = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
                plist = AttendanceShiftManager.Instance.jccsGetModelList(strCondation);

                // On a null or empty list the field is left untouched. A previous cache survives a
                // failed or empty read, and a first load that finds nothing leaves it null.
                if (plist != null && plist.Count > 0)
                {
                    // Keeps the first row for each v_key, in list order; without this step
                    // ToDictionary would throw on a duplicate key. Example: rows (k, "1") then (k,
                    // "0") give k → "1".
                    plist = (from item in plist group item by item.v_key into gp select gp.FirstOrDefault()).ToList();

                    // Drops rows whose key is null or empty, because ToDictionary rejects a null
                    // key. Any such rows were already merged into a single group by the step
                    // above.
                    plist = (from item in plist.Where(p => !string.IsNullOrEmpty(p.v_key)) select item).ToList();

                    //【1】属性添加到字典中
                    _paramenterSettingDictionary = plist.ToDictionary(dy => dy.v_key, dy => dy.v_value);
                }
                #endregion
            }
            catch { }
            // This step runs even if loading threw, and its own exceptions are swallowed
            // separately.
            try
            {
                // Despite its name, the variable holds the cached v_row_clock_type value. It is
                // null when either the dictionary or that key is missing.
                string strRoomName = (_paramenterSettingDictionary != null && _paramenterSettingDictionary.ContainsKey(v_row_clock_type)) ? _paramenterSettingDictionary[v_row_clock_type] : null;
                #region   【2】排钟显示方式为轮钟时，同步前台参数

                // Only the exact string "0" starts the sync. Null, "1" or any other text skips it.
                if (strRoomName == "0")
                {
                    // If the returned object is of another type, the cast throws and the
                    // surrounding catch skips the sync without notice.
                    business_parameter_setting model = (business_parameter_setting)FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey("i_front_row_clock_mode", "");

                    // Only a stored "1" is changed, to "0", so the front-office mode follows the
                    // "0" read above. Other values are left as they are, and the result of
                    // UpdateParameter is not checked.
                    if (model != null && model.v_value == "1")
                    {
                        model.v_value = "0";
                        FrontOfficeParameterSettingManager.Instance.UpdateParameter(model);
                    }
                }
                #endregion
            }
            catch { }
        }
        /// <summary>
        /// 初始化钟牌设置信息参数
        /// </summary>
        public static void InitAllSystemParameterSettingToDatabase()
        {
            //初始化钟牌参数值
            InitializeClockParameterSettingInfo();

            //设置参数信息
            UpdateSystemParameterSettingFromDatabase();
        }

        /// <summary>
        /// 初始化钟牌参数值信息
        /// </summary>
        private static void InitializeClockParameterSettingInfo()
        {
            //本机站点编号
            string strSiteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());

            #region    【1】 初始化各种参数

            #region   【1】钟牌显示设置

            // Each block inserts a row only when jccsIsExistDataByKey finds none. Running this
            // again therefore keeps existing values, including ones a user changed. In this region
            // the check takes only the key, and rows are stored under the fixed MAC string rather
            // than strSiteNo.
            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_clock_identical_sort_mode))
            {
                //钟牌同号显示次序方式（0：桌号优先显示;1:级/组数优先显示）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_clock_identical_sort_mode;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", so table numbers are shown first for identical clock numbers.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_small_items_no_click))
            {
                //小项目的钟牌不显示（0：按设置显示;1:不显示）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_small_items_no_click;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "1", so small-item clock cards start hidden rather than following the
                // settings.
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_click_number_type))
            {
                //钟牌号显示格式（0：自动;1:按设置）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_click_number_type;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", the automatic clock-number format.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }
            #endregion

            #region   【2】操作设置

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(v_card_insertion_allowed))
            {
                //技师允许串牌操作（0：不允许;1:允许）
                base_work_parameter model = new base_work_parameter();
                model.v_key = v_card_insertion_allowed;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", so card insertion by technicians starts disallowed.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(v_row_clock_type))
            {
                //排钟显示方式（0：按轮钟;1:按点钟）
                base_work_parameter model = new base_work_parameter();
                model.v_key = v_row_clock_type;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", by rotation. That is also the value that makes
                // UpdateSystemParameterSettingFromDatabase reset the front-office
                // i_front_row_clock_mode from "1" to "0" on each reload.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(v_row_clock_mode))
            {
                //排钟模式（0：先排先轮;1:按顺序固定排序）
                base_work_parameter model = new base_work_parameter();
                model.v_key = v_row_clock_mode;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", first queued first rotated, rather than a fixed order.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_add_Clock_Amount_no_accumulate))
            {
                //新上钟的客人，钟牌按照上钟金额显示（0：连续按累加方式显示;1:非连续按只显示当前账单金额）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_add_Clock_Amount_no_accumulate;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", accumulating amounts. This row is written here like the others,
                // but GetSystemParameterSettingForKey always reads this key from the data layer
                // and never from the cache.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_call_select_clock_add_one_wheel))
            {
                //点钟时新增一剔数
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_call_select_clock_add_one_wheel;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "1", the only flag in this region that starts switched on.
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_accordance_take_turns_clock_number_sort))
            {
                //技师一号多钟，按上钟单号编号按轮钟排序（0：不编号;1:创建单号编号
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_accordance_take_turns_clock_number_sort;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", no numbering by order number.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            #endregion

            #region   【3】超时提配钟记录设置

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_waitfor_clock))
            {
                //超时未提醒后等钟时间
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_waitfor_clock;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded with the text "144", a number rather than a 0/1 flag, so code that reads
                // it has to parse it itself.
                model.v_value = "144";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_back_clock_hint))
            {
                //界面提醒后技师待钟排序（0：钟牌号升序排序;1:钟牌号降序排序）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_back_clock_hint;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", ascending clock-number order after an on-screen reminder.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_pre_sent_emp))
            {
                //技师预排下钟技师（0：不予排钟;1:预排下钟）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_pre_sent_emp;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", so no technicians are pre-arranged by default.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_arrange_time_clock_no_sort))
            {
                //指定时间钟显示排序（0：不排序;1:按预排下钟钟顺序）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_arrange_time_clock_no_sort;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "1", so timed clocks follow the pre-arranged order.
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_pre_sent_emp_setting))
            {
                //技师预排下钟技师设置
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_pre_sent_emp_setting;
                model.v_mac = "00-00-00-00-00-00";
                // Unlike the 0/1 flags around it, this companion setting is seeded with "2".
                model.v_value = "2";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            #endregion

            #region   【4】技师钟牌下钟规则设置

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_clock_return_way))
            {
                //技师钟牌下钟方式（0：时间顺序下钟;1:最后时间下钟）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_clock_return_way;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", clocks are released in time order rather than by the last time.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_oclock_return_rules))
            {
                //指定时间修改次序规则（0：按时针计算，顺排+直接修改为轮钟次序;1:轮钟技师钟牌次序不变，只修改大于当前时间后技师钟牌次序）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_oclock_return_rules;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", the first of the two order-change rules in the key's description.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            // This key and the next four return-rule keys are all seeded as "1", so editing the
            // return mark on screen starts allowed for every clock type.
            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_wheel_clock_return_rules))
            {
                //轮钟钟牌下钟规则设置（0：不允许界面修改下钟标记;1:允许界面修改下钟标记）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_wheel_clock_return_rules;
                model.v_mac = "00-00-00-00-00-00";
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_call_return_rules))
            {
                //点钟钟牌下钟规则设置（0：不允许界面修改下钟标记;1:允许界面修改下钟标记）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_call_return_rules;
                model.v_mac = "00-00-00-00-00-00";
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_select_clock_return_rules))
            {
                //选钟钟牌下钟规则设置（0：不允许界面修改下钟标记;1:允许界面修改下钟标记）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_select_clock_return_rules;
                model.v_mac = "00-00-00-00-00-00";
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }


            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_overtime_return_rules))
            {
                //加班钟牌下钟规则设置（0：不允许界面修改下钟标记;1:允许界面修改下钟标记）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_overtime_return_rules;
                model.v_mac = "00-00-00-00-00-00";
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_jia_clock_return_rules))
            {
                //加钟钟牌下钟规则设置（0：不允许界面修改下钟标记;1:允许界面修改下钟标记）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_jia_clock_return_rules;
                model.v_mac = "00-00-00-00-00-00";
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_clock_rules_return_technician))
            {
                //技师钟牌下钟规则设置
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_clock_rules_return_technician;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "1", like the per-type return rules above.
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_clock_rules_change_technician))
            {
                //技师钟牌换钟规则设置（0：不允许界面修改技师换钟操作;1:允许界面修改技师换钟操作）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_clock_rules_change_technician;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "1", so on-screen clock changes by technicians start allowed.
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(v_shif_overlap))
            {
                //技师钟牌换钟规则设置
                base_work_parameter model = new base_work_parameter();
                model.v_key = v_shif_overlap;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0".
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            #endregion

            #region   【5】播钟参数设置

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_play_clock_itme))
            {
                //播钟项目（0：桌号;1:技师名字;2:钟牌号）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_play_clock_itme;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", so the table number is announced.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_play_clock_itme_way))
            {
                //播钟项目叫号方式（0：按项目;1:按技师）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_play_clock_itme_way;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", calls are made by item.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_play_room_way))
            {
                //是否按包房排序播报
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_play_room_way;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0".
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }


            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_play_voice_speed))
            {
                //播钟速度（0秒为不播放，0.5，1，1.5，2）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_play_voice_speed;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded with "0.5", a decimal rather than a flag, so readers must parse a number
                // instead of comparing with "1".
                model.v_value = "0.5";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_play_handno))
            {
                //播钟时技师（0：播楼层序号 1：播楼层号）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_play_handno;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "0", so the floor sequence number is announced.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            #endregion

            #region   【6】技师屏默认显示

            // From here on most checks also pass strSiteNo, and the rows are stored under the site
            // number rather than the fixed MAC string. These values are kept per site number.
            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(v_select_department_show, strSiteNo))
            {
                //技师列表默认显示选项（1:全部;2:空区;3:上钟等待;4:严重超时工号;5:已加时工号;6:可下钟工号;7:已下钟工号;8:申请假钟工号;9:未赶到工号;10:点钟等待;11:加钟等待;12:已排钟技师;13:临时工号;14:加班工号;19:收取预约定金;15:选钟登记等待;17:计时外临时工号;18:加已加时加钟;16:服务中;99:按部门显示）
                base_work_parameter model = new base_work_parameter();
                model.v_key = v_select_department_show;
                model.v_mac = strSiteNo;
                // Seeded as "99", show by department. It is paired with the department list seeded
                // next, which starts empty.
                model.v_value = "99";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(v_select_department, strSiteNo))
            {
                //技师列表默认按部门选项（比如1|2|3|10;）
                base_work_parameter model = new base_work_parameter();
                model.v_key = v_select_department;
                model.v_mac = strSiteNo;
                // Seeded as an empty string, not null, so readers see "" until departments are
                // chosen.
                model.v_value = "";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_staff_area_size_width, strSiteNo))
            {
                //技师区域显示宽度
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_staff_area_size_width;
                model.v_mac = strSiteNo;
                // Width and height start as empty strings, so code that parses them must handle
                // "".
                model.v_value = "";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_staff_area_size_height, strSiteNo))
            {
                //技师区域显示高度
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_staff_area_size_height;
                model.v_mac = strSiteNo;
                model.v_value = "";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            #endregion

            #region   【7】技师区域显示设置

            // All six staff-area flags in this region are seeded as "1", so every category starts
            // visible.
            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_staff_kx, strSiteNo))
            {
                //是否显示快点
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_show_staff_kx;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_staff_pg, strSiteNo))
            {
                //是否显示轮钟
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_show_staff_pg;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_staff_sz, strSiteNo))
            {
                //是否显示顺子
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_show_staff_sz;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_staff_xb, strSiteNo))
            {
                //是否显示小部
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_show_staff_xb;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_staff_xj, strSiteNo))
            {
                //是否显示夏季
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_show_staff_xj;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_staff_xx, strSiteNo))
            {
                //是否显示小学
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_show_staff_xx;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            #endregion

            #region   【8】钟牌呼叫设置

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_broadcast_times, strSiteNo))
            {
                //播报次数
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_broadcast_times;
                model.v_mac = strSiteNo;
                // Seeded as "2" announcements.
                model.v_value = "2";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            // Unlike its neighbours, this key is checked without strSiteNo and stored under the
            // fixed MAC string.
            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(v_nameorno_show))
            {
                //部门-排钟组显示（0：全显示;1:非组名显示）
                base_work_parameter model = new base_work_parameter();
                model.v_key = v_nameorno_show;
                model.v_mac = "00-00-00-00-00-00";
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(v_emp_callNum_show, strSiteNo))
            {
                //显示叫钟号
                base_work_parameter model = new base_work_parameter();
                model.v_key = v_emp_callNum_show;
                model.v_mac = strSiteNo;
                // Seeded as "1", so call numbers start visible.
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            #endregion

            #region   【9】排钟打印设置

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_paiZhong_print, strSiteNo))
            {
                //排钟小票打印（0：不打印;1:开锅自动打印;2:手动打印）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_paiZhong_print;
                model.v_mac = strSiteNo;
                // Seeded as "0", so arrangement slips are not printed.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_print_format, strSiteNo))
            {
                //客人小票打印格式（0：后钟打印下次钟;1:不打印下次钟）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_print_format;
                model.v_mac = strSiteNo;
                // Seeded as "0", so the next clock is printed on the guest slip.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }


            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(v_print_name, strSiteNo))
            {
                //钟单打印机
                base_work_parameter model = new base_work_parameter();
                model.v_key = v_print_name;
                model.v_mac = strSiteNo;
                // Stored as null rather than the empty string used for the other blank defaults,
                // so readers of this key may get null back.
                model.v_value = null;
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_print_count, strSiteNo))
            {
                //钟单打印次数
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_print_count;
                model.v_mac = strSiteNo;
                // Seeded as "1" copy.
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            // Like v_nameorno_show, this key is checked without strSiteNo and stored under the
            // fixed MAC string; it is seeded as "1".
            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(v_roomname_show))
            {
                //客户小票显示包厢号
                base_work_parameter model = new base_work_parameter();
                model.v_key = v_roomname_show;
                model.v_mac = "00-00-00-00-00-00";
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_good_type_print, strSiteNo))
            {
                //客户小票项目名称相同的时候按钟编号显示
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_good_type_print;
                model.v_mac = strSiteNo;
                // Seeded as "0".
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_salesman_name_no_print, strSiteNo))
            {
                //小票打印隐藏钟单提成员工姓名（0：打印员工姓名;1:不打印员工姓名）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_salesman_name_no_print;
                model.v_mac = strSiteNo;
                // Seeded as "0", so staff names are printed.
                model.v_value = "0";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            #endregion

            #region   【10】钟牌显示操作设置

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_first_wait_clock))
            {
                //钟牌显示：释放技师钟记录后优先显示超时等待时间在“i_first_wait_clock“分钟内的数据
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_first_wait_clock;
                model.v_mac = "00-00-00-00-00-00";
                // Seeded as "5", the minute threshold named in the key's description, and stored
                // under the fixed MAC string.
                model.v_value = "5";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            // This key and the five per-site display and pop-up flags after it are all seeded as
            // "1", so the round, called and overtime clocks start visible and the pop-ups start
            // enabled.
            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_lun_clock, strSiteNo))
            {
                //技师显示轮钟（0：不显示;1:显示）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_show_lun_clock;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_dian_clock, strSiteNo))
            {
                //技师显示点钟（0：不显示;1:显示）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_show_dian_clock;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_jia_ban, strSiteNo))
            {
                //技师显示加班（0：不显示;1:显示）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_show_jia_ban;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_call_clock, strSiteNo))
            {
                //钟牌上钟操作后：技师显示点钟（0：不提醒排钟点钟;1:有点钟排钟自动弹出）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_show_call_clock;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_select_clock, strSiteNo))
            {
                //钟牌上钟操作后：技师使用选钟（0：不提醒排钟点钟;1:有选钟排钟自动弹出）
                base_work_parameter model = new base_work_parameter();
                model.v_key = i_show_select_clock;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            if (!AttendanceShiftManager.Instance.jccsIsExistDataByKey(i_show_jia_clock, strSiteNo))
            {
                //钟牌上钟操作后：技师显示加钟（0：不提醒排钟点钟;1:有加钟排钟自动弹出）
                base_work_parameter model = new base_work_parameter();
                // Last default in the list; once it is added,
                // InitAllSystemParameterSettingToDatabase moves on to load the cache.
                model.v_key = i_show_jia_clock;
                model.v_mac = strSiteNo;
                model.v_value = "1";
                AttendanceShiftManager.Instance.jccsAdd(model);
            }

            #endregion

            #endregion
        }
        #endregion
    }
}
