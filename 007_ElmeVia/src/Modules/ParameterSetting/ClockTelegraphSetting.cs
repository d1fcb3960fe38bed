/*
 * Keeps per-machine settings for the clock, pager and wristband terminals as key/value rows in a
 * database table, reached through the ClockTelegraphManager singleton. A static dictionary cache
 * and a static staging list are shared by every caller. ClockTelegraphSettingToDatabase first
 * inserts a default row for each known key that the existence check reports missing, then rebuilds
 * the cache from the rows returned for this machine's site. Each read reloads the whole cache
 * before its lookup. The setters write one row and patch the cache;
 * SetClockTelegraphManagerSettingForKey also stages the row in BzqParamsList, which
 * UpdateBellDevicesParames sends as one batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro;

namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 时钟传呼电子查询系统参数配置
    /// </summary>
    public class ClockTelegraphSetting
    {
        //查询结果放这个变量里面能大幅度提高系统速度
        private static Dictionary<string, string> parameterCache;
        //内存变量，用于保存参数，然后统一批量保存到数据库，不能在前台当修改一个保存一个，那样效率太低
        public static List<base_bzq_parameter_setting> BzqParamsList = new List<base_bzq_parameter_setting>();

        /// <summary>
        /// 访客是否登记身份证参数键
        /// </summary>
        public static string i_Guests_HaveCards = "BellGuests_HaveCards";
        /// <summary>
        /// 服务呼叫二级菜单
        /// </summary>
        public static string i_Service_Secondary_Menu = "BellService_Secondary_Menu";
        /// <summary>
        /// 商品呼叫二级菜单
        /// </summary>
        public static string i_Good_Secondary_Menu = "BellGood_Secondary_Menu";
        /// <summary>
        /// 选择钟声模式参数键
        /// </summary>
        public static string i_Choice_Clock_Mode = "BellChoice_Clock_Mode";
        /// <summary>
        /// 静音或者非静音
        /// </summary>
        public static string i_Mute_Or_Not = "BellMute_Or_Not";
        /// <summary>
        /// 钟牌联网状态（1：联网模式）
        /// </summary>
        public static string i_networking_status = "Bellnetworking_status";
        /// <summary>
        /// 查询密码是否需要密码参数键
        /// </summary>
        public static string i_Mem_Pwd_Required_Query = "BellMem_Pwd_Required_Query";
        /// <summary>
        /// 会籍账单是否需要密码参数键
        /// </summary>
        public static string i_Mem_Bill_Pwd_Required = "BellMem_Bill_Pwd_Required";
        /// <summary>
        /// 取消派遣需要刷卡参数键
        /// </summary>
        public static string i_Cancel_Dispatch_Card = "BellCancel_Dispatch_Card";
        /// <summary>
        /// 默认待机参数键
        /// </summary>
        public static string i_Default_Standby = "BellDefault_Standby";
        /// <summary>
        /// 显示房间号或者时间参数键
        /// </summary>
        public static string i_Display_RoomId_Or_Time = "BellDisplay_RoomId_Or_Time";
        /// <summary>
        /// 启用结账参数键
        /// </summary>
        public static string i_Start_Checkout = "BellStart_Checkout";
        /// <summary>
        /// 启用免水模式参数键
        /// </summary>
        public static string i_Start_Free_Drinks = "BellStart_Free_Drinks";
        /// <summary>
        /// 启用派遣模式参数键
        /// </summary>
        public static string i_Start_Dispatch = "BellStart_Dispatch";
        /// <summary>
        /// 启用技师回钟模式参数键
        /// </summary>
        public static string i_Start_Technician_Rebound = "BellStart_Technician_Rebound";
        /// <summary>
        /// 启用技师评钟模式参数键
        /// </summary>
        public static string i_Start_Technician_Evaluation = "BellStart_Technician_Evaluation";
        /// <summary>
        /// 启用快速服务模式参数键
        /// </summary>
        public static string i_Start_Fast_Service = "BellStart_Fast_Service";
        /// <summary>
        /// 启动客户打赏模式参数键
        /// </summary>
        public static string i_Start_Tips = "BellStart_Tips";
        /// <summary>
        /// 启用传呼模式参数键
        /// </summary>
        public static string i_Start_Beauty_Pager = "BellStart_Beauty_Pager";
        /// <summary>
        /// 取消派遣参数键
        /// </summary>
        public static string i_Cancel_Dispatch = "BellCancel_Dispatch";
        /// <summary>
        /// 启用考勤模式参数键
        /// </summary>
        public static string i_Start_Check_Work_Attendance = "BellStart_Check_Work_Attendance";
        /// <summary>
        /// 选择钟型号参数键
        /// </summary>
        public static string i_select_bell_type = "BellSelect_bell_type";
        /// <summary>
        /// 选择钟服务类型参数键
        /// </summary>
        public static string i_select_bell_server_item = "BellSelect_bell_server_item";
        /// <summary>
        /// 优先派遣时钟参数键
        /// </summary>
        public static string i_bzq_enabled_serve_arrival_time_the_clock = "Bzq_Enabled_Serve_Arrival_Time_The_Clock";
        /// <summary>
        /// 优先派遣时钟剩余时间参数键
        /// </summary>
        public static string i_bzq_residue_serve_minute_the_clock = "Bzq_Residue_Serve_Minute_The_Clock";
        /// <summary>
        /// 派遣起始号参数键
        /// </summary>
        public static string i_Dispatching_Start_Number = "BellDispatching_Start_Number";
        /// <summary>
        /// 开房刷手环参数键
        /// </summary>
        public static string i_Open_Room_Brush_Hand = "BellOpen_Room_Brush_Hand";
        /// <summary>
        /// 免水刷手环参数键
        /// </summary>
        public static string i_Free_Drinks_Brush_Hand = "BellFree_Drinks_Brush_Hand";
        /// <summary>
        /// 查询技师参数键
        /// </summary>
        public static string i_Query_Technicians_Assigned_Brush_Hand = "BellQuery_Technicians_Assigned_Brush_Hand";
        /// <summary>
        /// 查询指定技师参数键
        /// </summary>
        public static string i_Query_Appointed_Technician_Brush_Hand = "BellQuery_Appointed_Technician_Brush_Hand";
        /// <summary>
        /// 派遣钟号参数键
        /// </summary>
        public static string i_Dispatch_Clock_Brush_Hand = "BellDispatch_Clock_Brush_Hand";
        /// <summary>
        /// 钟选号刷手环参数键
        /// </summary>
        public static string i_Clock_Selection_Brush_Hand = "BellClock_Selection_Brush_Hand";
        /// <summary>
        /// 调度派遣刷手环参数键
        /// </summary>
        public static string i_Scheduling_Dispatching_Brush_Hand = "BellScheduling_Dispatching_Brush_Hand";
        /// <summary>
        /// 取消派遣刷手环参数键
        /// </summary>
        public static string i_Cancel_Dispatch_Brush_Hand = "BellCancel_Dispatch_Brush_Hand";
        /// <summary>
        /// 加钟刷手环参数键
        /// </summary>
        public static string i_Tighten_Clock_Brush_Hand = "BellTighten_Clock_Brush_Hand";
        /// <summary>
        /// 快速服务刷手环参数键
        /// </summary>
        public static string i_Fast_Service_Brush_Hand = "BellFast_Service_Brush_Hand";
        /// <summary>
        /// 换项目刷手环参数键
        /// </summary>
        public static string i_Replacement_Items_Brush_Hand = "BellReplacement_Items_Brush_Hand";
        /// <summary>
        /// 换房刷手环参数键
        /// </summary>
        public static string i_Changing_Rooms_Brush_Hand = "BellChanging_Rooms_Brush_Hand";
        /// <summary>
        /// 取消钟参数键
        /// </summary>
        public static string i_Cancel_Subscribe_Technician_Brush_Hand = "BellCancel_Subscribe_Technician_Brush_Hand";
        /// <summary>
        /// 还物品参数键
        /// </summary>
        public static string i_Return_Goods_Brush_Hand = "BellReturn_Goods_Brush_Hand";
        /// <summary>
        /// 还房参数键
        /// </summary>
        public static string i_Return_Room_Brush_Hand = "BellReturn_Room_Brush_Hand";
        /// <summary>
        /// 查询订物品参数键
        /// </summary>
        public static string i_Query_Ordered_Goods_Brush_Hand = "BellQuery_Ordered_Goods_Brush_Hand";
        /// <summary>
        /// 订物品参数键
        /// </summary>
        public static string i_Commodity_Order_Brush_Hand = "BellCommodity_Order_Brush_Hand";
        /// <summary>
        /// 打赏刷手环参数键
        /// </summary>
        public static string i_Tips_Brush_Hand = "BellTips_Brush_Hand";
        /// <summary>
        /// 增加时钟
        /// </summary>
        public static string i_Add_Clock_Brush_Hand= "BellAdd_Clock_Brush_Hand";
        /// <summary>
        /// 呼叫钟
        /// </summary>
        public static string i_CALL_Clock_Brush_Hand = "BellCALL_Clock_Brush_Hand";
        /// <summary>
        /// 结账提醒刷手环参数键
        /// </summary>
        public static string i_Closing_Notice_Brush_Hand = "BellClosing_Notice_Brush_Hand";
        /// <summary>
        /// 消费信息刷手环参数键
        /// </summary>
        public static string i_Consumption_Info_Brush_Hand = "BellConsumption_Info_Brush_Hand";
        /// <summary>
        /// 会籍账单刷手环参数键
        /// </summary>
        public static string i_Mem_Notice_Pay_Brush_Hand = "BellMem_Notice_Pay_Brush_Hand";
        /// <summary>
        /// 查询技师参数键
        /// </summary>
        public static string i_Query_Technician = "BellQuery_Technician";
        /// <summary>
        /// 查询当钟技师
        /// </summary>
        public static string i_Query_NextBell_Technician = "BellQuery_NextBell_Technician";
        /// <summary>
        /// 传呼参数键
        /// </summary>
        public static string i_Paging = "BellPaging";
        /// <summary>
        /// 批量下载参数参数键
        /// </summary>
        public static string i_Bulk_Download_Parameter = "BellBulk_Download_Parameter";
        /// <summary>
        /// 房号为空时显示参数键
        /// </summary>
        public static string i_Room_Name_Empty = "BellRoom_Name_Empty";
        /// <summary>
        /// 待机欢迎语参数键
        /// </summary>
        public static string i_Stany_Welcome_Speech = "BellStany_Welcome_Speech";
        /// <summary>
        /// 推荐项目参数键
        /// </summary>
        public static string i_Recommend_Project = "BellRecommend_Project";
        /// <summary>
        /// 联系电话参数键
        /// </summary>
        public static string i_bell_contact_value = "BellContact_value";
        /// <summary>
        /// 钟宝管理商参数键
        /// </summary>
        public static string i_start_clock_treasure_manufacturers = "Bellclock_treasure_manufacturers";
        /// <summary>
        /// 钟宝功能类型参数键
        /// </summary>
        public static string i_start_clock_treasure_function = "Bellclock_treasure_function";
        /// <summary>
        /// 钟宝端口号参数键
        /// </summary>
        public static string i_clock_treasure_port_number = "Bellclock_treasure_port_number";
        /// <summary>
        /// 钟宝自动闹钟参数键
        /// </summary>
        public static string i_clock_Automatic_Alarm = "Bellclock_Automatic_Alarm";
        /// <summary>
        /// 钟宝呼叫钟设置（"0" 不使用）
        /// </summary>
        public static string v_clock_treasure_settings = "Bellclock_treasure_settings";
        /// <summary>
        /// 钟宝呼叫钟点范围（分钟）
        /// </summary>
        public static string i_clock_treasure_range = "Bellclock_treasure_range";
        /// <summary>
        /// 启用新三合一钟设置
        /// </summary>
        public static string b_open_new_clock_set_function = "Bellopen_new_clock_set_function";
        /// <summary>
        /// 钟宝设备类型（钟宝/各类呼叫器）
        /// </summary>
        public static string i_clock_type_clock_treasure = "Bellclock_type_clock_treasure";
        /// <summary>
        /// 钟宝催铃提前时间（分钟）
        /// </summary>
        public static string i_alarm_time_cuiling = "Bellalarm_time_cuiling";
        /// <summary>
        /// 是否支持休息提醒
        /// </summary>
        public static string i_is_supp_rest_alert = "Bellis_supp_rest_alert";
        /// <summary>
        /// 默认服务倒计时（秒）
        /// </summary>
        public static string v_default_service_countdown = "Belldefault_service_countdown";
        /// <summary>
        /// 使用语音呼叫钟
        /// </summary>
        public static string v_clock_call_bell = "BellEnable_Speech_Clock_Call_Bell";
        /// <summary>
        /// 计时钟状态
        /// </summary>
        public static string i_bell_clock_type = "BellClock_type";
        /// <summary>
        /// 语音提示
        /// </summary>
        public static string i_clock_voice_remind = "Bellclock_voice_remind";
        /// <summary>
        /// 计时钟音区分服务员和钟
        /// </summary>
        public static string i_call_server_remind = "Bellcall_server_remind";
        /// <summary>
        /// 呼叫钟参数键
        /// </summary>
        public static string i_call_bell_soon = "Bellcall_Bell_Soon";
        /// <summary>
        /// 钟是否有灯参数键
        /// </summary>
        public static string i_bell_has_lightstrip = "Bell_has_lightstrip";
        /// <summary>
        /// 钟开灯颜色参数键
        /// </summary>
        public static string s_bell_lightstrip_on_color = "Bell_lightstrip_on_color";
        /// <summary>
        /// 钟关灯颜色参数键
        /// </summary>
        public static string s_bell_lightstrip_off_color = "Bell_lightstrip_off_color";
        /// <summary>
        /// 钟清除颜色参数键
        /// </summary>
        public static string s_bell_lightstrip_clear_color = "Bell_lightstrip_clear_color";
        /// <summary>
        /// 钟是否有中控参数键
        /// </summary>
        public static string i_bell_has_roomcontrol = "Bell_has_roomcontrol";
        /// <summary>
        /// 钟开房参数键
        /// </summary>
        public static string i_bell_open_room = "Bellopen_room";
        /// <summary>
        /// 钟发送参数键
        /// </summary>
        public static string i_bell_send_hand = "Bell_send_hand";
        /// <summary>
        /// 钟发送参数键
        /// </summary>
        public static string i_bell_brag_hand = "Bell_brag_hand";
        /// <summary>
        /// 钟发派钟参数键
        /// </summary>
        public static string i_bell_dispatch_clock = "Bell_dispatch_clock";
        /// <summary>
        /// 钟自动开房参数键
        /// </summary>
        public static string i_bell_auto_open_room = "Bell_auto_open_room";
        /// <summary>
        /// 传呼打印
        /// </summary>
        public static string i_cbNextBellPrintBill = "cbNextBellPrintBill";
        /// <summary>
        /// 传呼打印份数
        /// </summary>
        public static string i_NextBell_print_count = "NextBell_print_count";
        /// <summary>
        /// 传呼打印机名字参数键
        /// </summary>
        public static string strNextBellPrintName = "strNextBellPrintName";
        /// <summary>
        /// 打印格式
        /// </summary>
        public static string i_PrintformatType = "PrintformatType";
        /// <summary>
        /// 业务员提成类型
        /// </summary>
        public static string i_Minister_Salesman_Com_Type = "Minister_Salesman_Com_Type";
        /// <summary>
        /// 业务员服务提成类型
        /// </summary>
        public static string i_Minister_Salesman_ServiceCom = "Minister_Salesman_ServiceCom";
        /// <summary>
        /// 业务员商品提成类型
        /// </summary>
        public static string i_Minister_Salesman_GoodCom = "Minister_Salesman_GoodCom";

        /// <summary>
        /// 将传呼电子查询系统参数配置到数据库
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ClockTelegraphSettingToDatabase()
        {
            // Seeding runs first so that any default rows it inserts are already in the table when
            // the cache is rebuilt on the next line. With the two calls swapped, keys missing on a
            // new machine would stay out of the cache until some later reload.
            AddDefaultParametersToDatabase();
            // Throws away whatever the cache held and refills it from the database. The reload
            // method describes how a null or empty fetch leaves the cache.
            UpdateClockTelegraphManagerParameterSettingFromDatabase();
        }

        /// <summary>
        /// 更新时钟传呼电子查询系统程序中的系统系数，从数据库中加载  调用着要自己判断这方法是不是运行成功
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateClockTelegraphManagerParameterSettingFromDatabase()
        {
            // Stays null unless the fetch returns a list. A null result ends the method early,
            // after the cache has already been cleared.
            List<base_bzq_parameter_setting> getbase_bzq_parameter_setting = null;
            if (parameterCache == null)
            {
                // Creates the cache on first use. Every later step here, and every lookup in the
                // other methods, works on this dictionary field.
                parameterCache = new Dictionary<string, string>();
            }

            // Old entries are dropped before the fetch. If the fetch returns null or an empty
            // list, or throws, the cache ends up empty rather than holding values from an earlier
            // load.
            if (parameterCache != null && parameterCache.Count > 0)
            {
                parameterCache.Clear();
            }

            // The site number comes from this machine's MAC address. Every public method repeats
            // this lookup instead of keeping the value, so each call uses whatever site the
            // manager maps the address to at that moment.
            string site_no = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());

            // Fetches all parameter rows for the site in one query. The cache is built from this
            // list alone, so only rows this query returns for the site can ever reach it.
            getbase_bzq_parameter_setting = (GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance).GetjccsModelList(site_no);

            // A null list returns here with the cache cleared and empty, and nothing tells the
            // caller that the load produced no data.
            if (getbase_bzq_parameter_setting == null)
                return;

            // An empty list skips the rebuild and leaves the cleared dictionary in place, so every
            // later lookup misses until a reload finds rows.
            if (getbase_bzq_parameter_setting.Count > 0)
            {
                // The entries are gathered in a separate dictionary that replaces the field only
                // after the loop finishes. The field therefore goes from the cleared dictionary to
                // the full set in a single assignment.
                Dictionary<string, string> jccsModelByKey = new Dictionary<string, string>();
                // Worked example: rows (A,"1"), (A,"2"), (B,null) and (null,"x") give a cache
                // holding just A→"1". The first row for a key wins, and rows with a null key or a
                // null value are skipped, so Dictionary.Add never meets a duplicate or null key
                // here.
                foreach (GarviTro.base_bzq_parameter_setting item in getbase_bzq_parameter_setting)
                {
                    //查找id是否已存在
                    if (item.v_key != null && !jccsModelByKey.ContainsKey(item.v_key) && item.v_value != null)
                    {
                        // Null values never enter the cache from this load. A null from the read
                        // method therefore means the key was not among the loaded rows.
                        jccsModelByKey.Add(item.v_key, item.v_value);
                    }
                }

                //赋值
                parameterCache = jccsModelByKey;
            }
        }

        /// <summary>
        /// 获得时钟传呼电子查询系统设置一个参数值
        /// 调用者需要判断返回是否为null
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetClockTelegraphManagerSettingForKey(string strKey)
        {
            // Null is the result for any key the freshly loaded cache lacks, so the caller must
            // test for it before parsing or comparing.
            string strValue = null;
            // The reload runs inside this try as well. A database failure is therefore logged
            // together with the requested key and then rethrown, instead of being turned into a
            // null result.
            try
            {
                //重新读取一次数据
                ClockTelegraphSetting.UpdateClockTelegraphManagerParameterSettingFromDatabase();
                //优先查parameterCache变量里面的key，如果有直接返回，不要再查数据库里面
                if (parameterCache != null && parameterCache.Count > 0 && parameterCache.ContainsKey(strKey))
                {
                    // Hit path. The cache was rebuilt at the start of this call, so this is the
                    // value of the first row for the key in the site's list, for example "0" for a
                    // flag left at its seeded default.
                    strValue = parameterCache[strKey];
                }
                else
                {
                    if (parameterCache != null && parameterCache.Count > 0 && parameterCache.ContainsKey(strKey))
                    {
                        strValue = parameterCache[strKey];
                    }

                    //如果为null就给做值传入
                    if (strValue == null)
                    {
                        // With a null strKey, ContainsKey throws ArgumentNullException. If the
                        // cache is non-empty, that happens in the first test and is logged and
                        // rethrown. If the cache is empty, the Count checks short-circuit, the
                        // throw happens in this inner try, the empty catch absorbs it, and the
                        // method returns null.
                        try
                        {
                            //查询的时候顺带把key加了,如果存在就不在加了
                            if (!parameterCache.ContainsKey(strKey))
                            {
                                // The key is recorded with a null value. This placeholder lasts
                                // only until the next reload, which the next call to this method
                                // performs before anything else; any failure while adding it is
                                // swallowed by the inner catch.
                                parameterCache.Add(strKey, null);
                            }

                        }
                        catch
                        {
                        }

                    }
                }

            }
            catch (Exception e)
            {
                // The log entry carries the declaring type and the method name followed by the
                // key, so it shows which parameter was being read when the load failed.
                QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name + ":Key:" + strKey, e);
                // A bare throw rethrows the same exception with its original stack trace. Callers
                // receive database errors unchanged and must handle them themselves.
                throw;
            }
            // Reached only when no exception escaped. The result is either the cached string or
            // null for a key the site's rows do not contain.
            return strValue;
        }

        /// <summary>
        /// 设置前台参数，保存到把时钟传呼电子查询系统数据库表中一个值  
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool SetClockTelegraphManagerSettingForKey(string strKey, string strValue)
        {
            // Stays false unless the manager's update or insert reports success. A null or empty
            // fetch therefore returns false with nothing written, nothing staged and the cache
            // untouched.
            bool isSave = false;
            // Rows are read for the site resolved from this machine's MAC address, the same scope
            // the cache is loaded from.
            string site_no = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            //查询所有参数
            List<base_bzq_parameter_setting> getparameter_settingList = (GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance).GetjccsModelList(site_no);

            // The guard needs at least one row for the site. When the site has no rows at all, the
            // insert branch below is skipped too, so nothing is created for that site through this
            // method.
            if (getparameter_settingList != null && getparameter_settingList.Count > 0)
            {
                //判断数据里面有没有这个参数
                base_bzq_parameter_setting model = getparameter_settingList.FirstOrDefault(p => p.v_key == strKey);
                // FirstOrDefault picks the first row whose key matches by ordinal string equality.
                // A later row with the same key is neither changed nor saved.
                if (model != null)
                {
                    // The value is set on the fetched row object itself. This is the object passed
                    // to Updatejccs below, and it is also the one staged when the key has not been
                    // staged before.
                    model.v_value = strValue;

                    //直接修改上传数据到数据库内存变量里面的参数值
                    base_bzq_parameter_setting listModel = BzqParamsList.FirstOrDefault(p => p.v_key == strKey);
                    // Staging keeps one entry per key. Two calls for the same key with "1" and
                    // then "0" leave a single staged entry holding "0".
                    if (listModel != null)
                    {
                        // Only the earlier staged object is updated here. The freshly fetched row
                        // is still written on its own by Updatejccs below.
                        listModel.v_value = strValue;
                    }
                    else
                    {
                        // The first change for a key stages the fetched row object itself, so
                        // BzqParamsList holds a reference to it until UpdateBellDevicesParames
                        // sends the batch.
                        BzqParamsList.Add(model);
                    }

                    //更新内存变量parameterCache的值
                    parameterCache[strKey] = strValue;
                    // The cache was patched with the indexer just before this call, which adds or
                    // overwrites the key. It therefore shows the new value even when this update
                    // returns false; the update result becomes the return value.
                    isSave = (GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance).Updatejccs(model);
                }
                else
                {
                    //如果没有数据库里面没有这个参数，插入到数据库里面
                    model = new base_bzq_parameter_setting();
                    // Insert branch. The new row is stamped with this machine's MAC address, not
                    // the site number, in the same way the seeding step stores most keys.
                    model.v_key = strKey;
                    model.v_mac = QuaviNex.Common.GetSystemInfo.GetMacAddress();
                    // The creation time is taken from this machine's local clock.
                    model.t_create_time = DateTime.Now;
                    model.v_value = strValue;
                    // The insert result becomes the return value. The new row is not staged in
                    // BzqParamsList, so a later batch save does not include it.
                    isSave = (GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance).Addjccs(model);

                    // The cache takes the new value only when it lacks the key. A key that is
                    // already cached, for example as a null placeholder left by a read, keeps its
                    // old cached value until the next reload replaces it.
                    if (!parameterCache.ContainsKey(strKey))
                    {
                        parameterCache.Add(strKey, strValue);
                    }
                }
            }
            // True only when the manager's update or insert call reported success.
            return isSave;
        }
        /// <summary>
        /// 直接存在数据库里面
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool SetBellSingleSettingForKey(string strKey, string strValue)
        {
            // Stays false for a null or empty fetch, and for a key with no existing row, because
            // this method only updates rows and never inserts them.
            bool isSave = false;
            string site_no = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            //查询所有参数
            List<base_bzq_parameter_setting> getparameter_settingList = (GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance).GetjccsModelList(site_no);

            //数据里面有这个参数
            if (getparameter_settingList != null && getparameter_settingList.Count > 0)
            {
                // Only the first row with a matching key is considered, found by ordinal string
                // comparison as in the other setter.
                base_bzq_parameter_setting model = getparameter_settingList.FirstOrDefault(p => p.v_key == strKey);

                // A missing key ends here with false. No row is added, the cache is left alone and
                // nothing is staged.
                if (model != null)
                {
                    //不管那种方法都要更新内存变量parameterCache的值
                    if (parameterCache.ContainsKey(strKey))
                    {
                        // The cache is changed before the database call and whatever its outcome.
                        // A failed save still leaves the new value cached until the next reload
                        // replaces it with what the table holds.
                        parameterCache[strKey] = strValue;
                    }
                    else
                    {
                        // Add cannot meet a duplicate here because ContainsKey has just returned
                        // false.
                        parameterCache.Add(strKey, strValue);
                    }
                    model.v_value = strValue;
                    // Writes this single row at once. Unlike
                    // SetClockTelegraphManagerSettingForKey, this method adds nothing to
                    // BzqParamsList, so the batch save does not resend the row.
                    isSave = (GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance).Updatejccs(model);

                }
            }
            // True only when the manager reported that the row was updated.
            return isSave;
        }

        /// <summary>
        /// 将时钟传呼电子查询系统参数写入到数据库表中，已存在的参数不再写入
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void AddDefaultParametersToDatabase()
        {
            //查找本机mac地址来定位分店
            string site_no = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            // One manager reference serves every existence check and insert below, so the
            // singleton is fetched only once per seeding run.
            ClockTelegraphManager manager = GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance;
            // The MAC string is the owner value for most rows. Each existence check pairs a key
            // with it, so every machine gets its own copy of the defaults.
            string mac = QuaviNex.Common.GetSystemInfo.GetMacAddress();
            // Assigned a fresh instance in every block, so no field of one key's row carries over
            // into the next insert.
            base_bzq_parameter_setting model = null;

            //1.访客是否登记身份证
            if (!manager.jccsIsExistDataByKey(i_Guests_HaveCards, mac))
            {
                // Every block below follows this pattern: insert a default only when the existence
                // check for this key and owner fails. Rerunning never overwrites a value already
                // stored, and a machine that lacks only some keys receives just those.
                model = new base_bzq_parameter_setting();
                model.v_key = i_Guests_HaveCards;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                // Most switch-style keys start as "0". The blocks with a different default are
                // noted where they occur.
                model.v_value = "0";
                // The result of Addjccs is not checked. If an insert fails, the key is still
                // missing on the next run of this method and is tried again then.
                manager.Addjccs(model);
            }

            //2.服务类项目二级菜单
            if (!manager.jccsIsExistDataByKey(i_Service_Secondary_Menu, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Service_Secondary_Menu;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //3.商品类项目二级菜单
            if (!manager.jccsIsExistDataByKey(i_Good_Secondary_Menu, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Good_Secondary_Menu;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //4.选择钟声模式
            if (!manager.jccsIsExistDataByKey(i_Choice_Clock_Mode, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Choice_Clock_Mode;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //5.是否静音
            if (!manager.jccsIsExistDataByKey(i_Mute_Or_Not, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Mute_Or_Not;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //6.查询是否需要密码
            if (!manager.jccsIsExistDataByKey(i_Mem_Pwd_Required_Query, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Mem_Pwd_Required_Query;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //7.查询会籍账单消费需要密码
            if (!manager.jccsIsExistDataByKey(i_Mem_Bill_Pwd_Required, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Mem_Bill_Pwd_Required;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //8.取消派遣需要刷卡
            if (!manager.jccsIsExistDataByKey(i_Cancel_Dispatch_Card, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Cancel_Dispatch_Card;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //9.默认待机
            if (!manager.jccsIsExistDataByKey(i_Default_Standby, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Default_Standby;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //10.是否显示房号
            if (!manager.jccsIsExistDataByKey(i_Display_RoomId_Or_Time, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Display_RoomId_Or_Time;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //11.启用结账
            if (!manager.jccsIsExistDataByKey(i_Start_Checkout, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Start_Checkout;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //12.启用免水模式
            if (!manager.jccsIsExistDataByKey(i_Start_Free_Drinks, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Start_Free_Drinks;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //13.启用派遣模式
            if (!manager.jccsIsExistDataByKey(i_Start_Dispatch, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Start_Dispatch;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //14.启用技师回钟模式
            if (!manager.jccsIsExistDataByKey(i_Start_Technician_Rebound, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Start_Technician_Rebound;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //15.启用技师评钟模式
            if (!manager.jccsIsExistDataByKey(i_Start_Technician_Evaluation, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Start_Technician_Evaluation;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //16.启用快速服务模式
            if (!manager.jccsIsExistDataByKey(i_Start_Fast_Service, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Start_Fast_Service;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //17.启动客户打赏模式
            if (!manager.jccsIsExistDataByKey(i_Start_Tips, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Start_Tips;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //18.启用传呼模式
            if (!manager.jccsIsExistDataByKey(i_Start_Beauty_Pager, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Start_Beauty_Pager;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //19.取消派遣
            if (!manager.jccsIsExistDataByKey(i_Cancel_Dispatch, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Cancel_Dispatch;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //20.启用考勤模式
            if (!manager.jccsIsExistDataByKey(i_Start_Check_Work_Attendance, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Start_Check_Work_Attendance;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //21.开房刷手环
            if (!manager.jccsIsExistDataByKey(i_Open_Room_Brush_Hand, mac))
            {
                // The wristband keys, from the block headed 21 through the block headed 43, all
                // default to "0" with the MAC as owner.
                model = new base_bzq_parameter_setting();
                model.v_key = i_Open_Room_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //22.免水刷手环
            if (!manager.jccsIsExistDataByKey(i_Free_Drinks_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Free_Drinks_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //23.查询技师刷手环
            if (!manager.jccsIsExistDataByKey(i_Query_Technicians_Assigned_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Query_Technicians_Assigned_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //24.指定技师查询
            if (!manager.jccsIsExistDataByKey(i_Query_Appointed_Technician_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Query_Appointed_Technician_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //25.派遣钟号刷手环
            if (!manager.jccsIsExistDataByKey(i_Dispatch_Clock_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Dispatch_Clock_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //26.钟选号刷手环
            if (!manager.jccsIsExistDataByKey(i_Clock_Selection_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Clock_Selection_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //27.调度派遣刷手环
            if (!manager.jccsIsExistDataByKey(i_Scheduling_Dispatching_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Scheduling_Dispatching_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //28.取消派遣刷手环
            if (!manager.jccsIsExistDataByKey(i_Cancel_Dispatch_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Cancel_Dispatch_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //29.加钟刷手环
            if (!manager.jccsIsExistDataByKey(i_Tighten_Clock_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Tighten_Clock_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //30.快速服务刷手环
            if (!manager.jccsIsExistDataByKey(i_Fast_Service_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Fast_Service_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //31.换项目刷手环
            if (!manager.jccsIsExistDataByKey(i_Replacement_Items_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Replacement_Items_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //32.换房刷手环
            if (!manager.jccsIsExistDataByKey(i_Changing_Rooms_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Changing_Rooms_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //33.取消钟
            if (!manager.jccsIsExistDataByKey(i_Cancel_Subscribe_Technician_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Cancel_Subscribe_Technician_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //34.还物品刷手环
            if (!manager.jccsIsExistDataByKey(i_Return_Goods_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Return_Goods_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //35.还房刷手环
            if (!manager.jccsIsExistDataByKey(i_Return_Room_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Return_Room_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //36.查询订物品刷手环
            if (!manager.jccsIsExistDataByKey(i_Query_Ordered_Goods_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Query_Ordered_Goods_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //37.订物品刷手环
            if (!manager.jccsIsExistDataByKey(i_Commodity_Order_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Commodity_Order_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //38.打赏刷手环
            if (!manager.jccsIsExistDataByKey(i_Tips_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Tips_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //39.增加时钟
            if (!manager.jccsIsExistDataByKey(i_Add_Clock_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Add_Clock_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //40.呼叫钟
            if (!manager.jccsIsExistDataByKey(i_CALL_Clock_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_CALL_Clock_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //41.结账提醒刷手环
            if (!manager.jccsIsExistDataByKey(i_Closing_Notice_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Closing_Notice_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //42.消费信息刷手环
            if (!manager.jccsIsExistDataByKey(i_Consumption_Info_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Consumption_Info_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //43.会籍账单刷手环
            if (!manager.jccsIsExistDataByKey(i_Mem_Notice_Pay_Brush_Hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Mem_Notice_Pay_Brush_Hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //44.批量下载参数
            if (!manager.jccsIsExistDataByKey(i_Bulk_Download_Parameter, mac))
            {
                // The bulk download switch also starts at "0".
                model = new base_bzq_parameter_setting();
                model.v_key = i_Bulk_Download_Parameter;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //45.房号为空时显示
            if (!manager.jccsIsExistDataByKey(i_Room_Name_Empty, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Room_Name_Empty;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //46.待机欢迎语
            if (!manager.jccsIsExistDataByKey(i_Stany_Welcome_Speech, mac))
            {
                // The welcome speech, recommended item and contact keys that follow are text
                // settings, so they start with an empty text value instead of "0".
                model = new base_bzq_parameter_setting();
                model.v_key = i_Stany_Welcome_Speech;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "";
                manager.Addjccs(model);
            }

            //47.推荐项目
            if (!manager.jccsIsExistDataByKey(i_Recommend_Project, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Recommend_Project;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "";
                manager.Addjccs(model);
            }

            //48.联系电话
            if (!manager.jccsIsExistDataByKey(i_bell_contact_value, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_bell_contact_value;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "";
                manager.Addjccs(model);
            }

            //49.查询技师
            if (!manager.jccsIsExistDataByKey(i_Query_Technician, mac))
            {
                // The switches headed 49 to 53, for technician queries, paging and the treasure
                // function and manufacturer, each default to "0".
                model = new base_bzq_parameter_setting();
                model.v_key = i_Query_Technician;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //50.查技师显示当钟技师
            if (!manager.jccsIsExistDataByKey(i_Query_NextBell_Technician, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Query_NextBell_Technician;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //51.传呼启动
            if (!manager.jccsIsExistDataByKey(i_Paging, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Paging;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //52.钟宝功能类型参数
            if (!manager.jccsIsExistDataByKey(i_start_clock_treasure_function, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_start_clock_treasure_function;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //53.钟宝管理商参数
            if (!manager.jccsIsExistDataByKey(i_start_clock_treasure_manufacturers, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_start_clock_treasure_manufacturers;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //54.钟的类型
            if (!manager.jccsIsExistDataByKey(i_bell_clock_type, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_bell_clock_type;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                // The clock type key is the only key in this method seeded with "2".
                model.v_value = "2";
                manager.Addjccs(model);
            }

            //55.钟宝端口号
            if (!manager.jccsIsExistDataByKey(i_clock_treasure_port_number, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_clock_treasure_port_number;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                // The port number key starts at "1".
                model.v_value = "1";
                manager.Addjccs(model);
            }

            // The next seven blocks have no numbered heading but follow the same insert-if-missing
            // pattern with the MAC as owner.
            if (!manager.jccsIsExistDataByKey(v_clock_treasure_settings, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = v_clock_treasure_settings;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                // Seeded with "1", while the neighbouring treasure keys in these unnumbered blocks
                // start at "0".
                model.v_value = "1";
                manager.Addjccs(model);
            }

            if (!manager.jccsIsExistDataByKey(i_clock_treasure_range, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_clock_treasure_range;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            if (!manager.jccsIsExistDataByKey(b_open_new_clock_set_function, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = b_open_new_clock_set_function;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            if (!manager.jccsIsExistDataByKey(i_clock_type_clock_treasure, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_clock_type_clock_treasure;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            if (!manager.jccsIsExistDataByKey(i_alarm_time_cuiling, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_alarm_time_cuiling;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            if (!manager.jccsIsExistDataByKey(i_is_supp_rest_alert, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_is_supp_rest_alert;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            if (!manager.jccsIsExistDataByKey(v_default_service_countdown, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = v_default_service_countdown;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //56.设置闹钟启动
            if (!manager.jccsIsExistDataByKey(i_clock_Automatic_Alarm, mac))
            {
                // The alarm and voice switches, headed 56 to 59, all default to "0".
                model = new base_bzq_parameter_setting();
                model.v_key = i_clock_Automatic_Alarm;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //57.使用语音呼叫钟
            if (!manager.jccsIsExistDataByKey(v_clock_call_bell, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = v_clock_call_bell;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //58.呼叫钟语音提示
            if (!manager.jccsIsExistDataByKey(i_clock_voice_remind, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_clock_voice_remind;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //59.呼叫钟服务员和钟区分提示
            if (!manager.jccsIsExistDataByKey(i_call_server_remind, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_call_server_remind;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //60.叫钟打印功能，按分店保存
            if (!manager.jccsIsExistDataByKey(i_cbNextBellPrintBill, site_no))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_cbNextBellPrintBill;
                // The four print keys headed 60 to 63 are checked and stored with the site number
                // in v_mac instead of the MAC. Machines that resolve to the same site share one
                // row per key, and only the first machine to run this method inserts them.
                model.v_mac = site_no;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //61.传呼打印份数
            if (!manager.jccsIsExistDataByKey(i_NextBell_print_count, site_no))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_NextBell_print_count;
                model.v_mac = site_no;
                model.t_create_time = DateTime.Now;
                // The print count defaults to "1".
                model.v_value = "1";
                manager.Addjccs(model);
            }

            //62.传呼打印选择打印机
            if (!manager.jccsIsExistDataByKey(strNextBellPrintName, site_no))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = strNextBellPrintName;
                model.v_mac = site_no;
                model.t_create_time = DateTime.Now;
                // The printer name is stored as null until one is chosen. Because the cache loader
                // skips null values, this key reads back as null through
                // GetClockTelegraphManagerSettingForKey.
                model.v_value = null;
                manager.Addjccs(model);
            }

            //63.打印格式
            if (!manager.jccsIsExistDataByKey(i_PrintformatType, site_no))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_PrintformatType;
                model.v_mac = site_no;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //64.派遣起始号
            if (!manager.jccsIsExistDataByKey(i_Dispatching_Start_Number, mac))
            {
                // From here on the keys return to the MAC as owner, except the last two, which go
                // to another table.
                model = new base_bzq_parameter_setting();
                model.v_key = i_Dispatching_Start_Number;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //65.业务员提成类型
            if (!manager.jccsIsExistDataByKey(i_Minister_Salesman_Com_Type, mac))
            {
                // The commission-type keys headed 65 to 67 start at "0".
                model = new base_bzq_parameter_setting();
                model.v_key = i_Minister_Salesman_Com_Type;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //66.业务员服务提成类型
            if (!manager.jccsIsExistDataByKey(i_Minister_Salesman_ServiceCom, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Minister_Salesman_ServiceCom;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //67.业务员商品提成类型
            if (!manager.jccsIsExistDataByKey(i_Minister_Salesman_GoodCom, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_Minister_Salesman_GoodCom;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //68.选择电子钟类型
            if (!manager.jccsIsExistDataByKey(i_select_bell_type, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_select_bell_type;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //69.钟选择项目点菜
            if (!manager.jccsIsExistDataByKey(i_select_bell_server_item, mac))
            {
                // This block must stay above the block headed 78, which reads the value stored
                // here to choose its own default.
                model = new base_bzq_parameter_setting();
                model.v_key = i_select_bell_server_item;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //70.钟是否有灯
            if (!manager.jccsIsExistDataByKey(i_bell_has_lightstrip, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_bell_has_lightstrip;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //71.开灯颜色参数
            if (!manager.jccsIsExistDataByKey(s_bell_lightstrip_on_color, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = s_bell_lightstrip_on_color;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                // The colour keys hold six-character hexadecimal strings rather than "0"/"1"
                // flags.
                model.v_value = "007f7f";
                manager.Addjccs(model);
            }

            //72.关灯颜色参数
            if (!manager.jccsIsExistDataByKey(s_bell_lightstrip_off_color, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = s_bell_lightstrip_off_color;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "330066";
                manager.Addjccs(model);
            }
            else if (!manager.jccsIsExistDataByKey(s_bell_lightstrip_clear_color, mac))
            {
                //已有关灯颜色时，清除颜色沿用关灯颜色
                base_bzq_parameter_setting offColorModel = manager.GetjccsModelByKey(s_bell_lightstrip_off_color, mac);
                // Upgrade path: when the off colour already exists but the clear colour does not,
                // the clear colour copies the stored off colour. For example, an existing off
                // value X gives a clear value X, and the clear colour block below then finds the
                // key and skips its own default.
                if (offColorModel != null)
                {
                    model = new base_bzq_parameter_setting();
                    model.v_key = s_bell_lightstrip_clear_color;
                    model.v_mac = mac;
                    model.t_create_time = DateTime.Now;
                    // Copies the off colour value exactly as stored, with this machine's MAC as
                    // owner.
                    model.v_value = offColorModel.v_value;
                    manager.Addjccs(model);
                }
            }

            //73.清除颜色参数
            if (!manager.jccsIsExistDataByKey(s_bell_lightstrip_clear_color, mac))
            {
                // This fallback is reached on a first run, where the off colour was just inserted
                // and the else-if above was skipped, or when the off-colour lookup returned null.
                // Example first run: off becomes "330066" and clear becomes "000000".
                model = new base_bzq_parameter_setting();
                model.v_key = s_bell_lightstrip_clear_color;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "000000";
                manager.Addjccs(model);
            }

            //74.钟是否有中控
            if (!manager.jccsIsExistDataByKey(i_bell_has_roomcontrol, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_bell_has_roomcontrol;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //75.开房参数
            if (!manager.jccsIsExistDataByKey(i_bell_open_room, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_bell_open_room;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                // The open-room key and the send key below default to "1". The brag key after them
                // defaults to "0".
                model.v_value = "1";
                manager.Addjccs(model);
            }

            //76.钟发送参数
            if (!manager.jccsIsExistDataByKey(i_bell_send_hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_bell_send_hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "1";
                manager.Addjccs(model);
            }

            //77.钟发送参数
            if (!manager.jccsIsExistDataByKey(i_bell_brag_hand, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_bell_brag_hand;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //78.钟派钟参数，跟随钟选择项目点菜的设置
            if (!manager.jccsIsExistDataByKey(i_bell_dispatch_clock, mac))
            {
                // Derived default: "1" when the stored server-item value is exactly "0", otherwise
                // "0". For example, a server item of "1" gives a dispatch value of "0", and any
                // text other than "0" does the same.
                string dispatchClockValue = "0";
                // Reads the row the block headed 69 has just made sure exists, which is why that
                // block must stay above this one.
                base_bzq_parameter_setting serverItemModel = manager.GetjccsModelByKey(i_select_bell_server_item, mac);
                if (serverItemModel.v_value == "0")
                {
                    dispatchClockValue = "1";
                }
                model = new base_bzq_parameter_setting();
                model.v_key = i_bell_dispatch_clock;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = dispatchClockValue;
                manager.Addjccs(model);
            }

            //79.钟自动开房
            if (!manager.jccsIsExistDataByKey(i_bell_auto_open_room, mac))
            {
                // The auto-open-room and call-bell switches that close the clock keys default to
                // "0".
                model = new base_bzq_parameter_setting();
                model.v_key = i_bell_auto_open_room;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //80.呼叫钟
            if (!manager.jccsIsExistDataByKey(i_call_bell_soon, mac))
            {
                model = new base_bzq_parameter_setting();
                model.v_key = i_call_bell_soon;
                model.v_mac = mac;
                model.t_create_time = DateTime.Now;
                model.v_value = "0";
                manager.Addjccs(model);
            }

            //81.优先派遣时钟，保存到业务参数
            if (!FrontOfficeParameterSettingManager.Instance.IsExistParameterDataByKey(i_bzq_enabled_serve_arrival_time_the_clock, null))
            {
                // The last two keys go to the business parameter table through
                // FrontOfficeParameterSettingManager. The existence check passes null instead of
                // the MAC, while the inserted row still carries this machine's MAC.
                business_parameter_setting arrivalTimeParameter = new business_parameter_setting();
                arrivalTimeParameter.v_key = i_bzq_enabled_serve_arrival_time_the_clock;
                // The flag for dispatching by serve arrival time starts at "0".
                arrivalTimeParameter.v_value = "0";
                arrivalTimeParameter.v_mac = mac;
                // Unlike the clock parameter rows above, these rows are added without a creation
                // time being set.
                FrontOfficeParameterSettingManager.Instance.AddParameter(arrivalTimeParameter);
            }

            //82.派遣需要时钟剩余时分，保存到业务参数
            if (!FrontOfficeParameterSettingManager.Instance.IsExistParameterDataByKey(i_bzq_residue_serve_minute_the_clock, null))
            {
                business_parameter_setting residueMinuteParameter = new business_parameter_setting();
                residueMinuteParameter.v_key = i_bzq_residue_serve_minute_the_clock;
                // The remaining-minutes value starts at "1".
                residueMinuteParameter.v_value = "1";
                residueMinuteParameter.v_mac = mac;
                // This add result is ignored as well, so a missing row is tried again on the next
                // seeding run.
                FrontOfficeParameterSettingManager.Instance.AddParameter(residueMinuteParameter);
            }
        }

        /// <summary>
        /// 批量保存参数到数据
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool UpdateBellDevicesParames()
        {
            //调用批量事务保存
            bool result = (GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance).UpdateParamsJccs(BzqParamsList);
            // Returns the manager's result for the batch. The list is not emptied here, so staged
            // rows stay in it and are sent again by later calls together with any new changes. An
            // empty list is passed through as it is.
            return result;
        }
    }
}
