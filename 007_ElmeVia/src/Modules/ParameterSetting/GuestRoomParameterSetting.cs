/*
 * Keeps guest-room system parameters as key/value rows in a database table and mirrors them in a
 * static in-memory dictionary. InitAllSystemParameterSettingToDatabase first inserts a default row
 * for each listed key that has none, then loads the current site's rows into the cache, so the
 * defaults are cached too. Reads go through GetSystemParameterSettingForKey, which answers from
 * the cache and reloads everything from the database on a miss. Writes go through
 * SetSystemParameterSettingForKey, which adds or updates the row first and changes the cache only
 * after that call succeeds. Reads use the site number mapped from this machine's MAC address,
 * while new rows carry the resource string with id 5610 in v_mac. All state is static and shared
 * by every caller in the process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Controls.Primitives;
using GarviTro;
using System.Printing;
using System.Net.NetworkInformation;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 参数设置类
    /// 包括客房系统参数
    /// </summary>
    public class GuestRoomParameterSetting
    {
        #region 变量定义

        /// <summary>
        /// 来源类型
        /// </summary>
        public static string[] m_SourceType = new string[] { "网络渠道", "前台接待", "政府接待", "媒体推荐", "老客人引荐", "防疫接待" };
        /// <summary>
        /// 宾客来源
        /// </summary>
        public static string[] m_GuestSource = new string[] { "个人", "团队", "会议" };
        /// <summary>
        /// 证件类型
        /// </summary>
        public static string[] m_CertificateSour = new string[] { "身份证", "户口簿", "护照", "军官证", "外国人证件", "港澳台证件" };
        /// <summary>
        /// 入住类型
        /// </summary>
        public static string[] m_InType = new string[] { "指定入住", "排房入住", "预分房入住", "当日入住", "预入住" };
        /// <summary>
        /// 系统参数缓存
        /// </summary>
        private static Dictionary<string, string> m_SystemParameterDic = null;
        /// <summary>
        /// 初始化系统参数设置
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitAllSystemParameterSettingToDatabase()
        {
            // Seeding must come before the load so that keys missing from the database get their
            // default rows first and then appear in the cache; in the reverse order they would be
            // absent until a later reload.
            InitSettingToDatabase();
            // Replaces the cache with the rows read for this machine's site; if that read returns
            // nothing or throws, the cache keeps its previous content, which is null on a first
            // call.
            UpdateSystemParameterSettingFromDatabase();
        }

        #region  系统参数
        /// <summary>
        /// 客房开启钟点房
        /// </summary>
        public static string i_enabled_hour_room = "i_enabled_hour_room";
        /// <summary>
        /// 客房免费房
        /// </summary>
        public static string i_enabled_free_room = "i_enabled_free_room";
        /// <summary>
        /// 客房开启日租房
        /// </summary>
        public static string i_enabled_long_booking_room = "i_enabled_long_booking_room";
        /// <summary>
        /// 客房早房
        /// </summary>
        public static string i_morning_room = "i_morning_room";
        /// <summary>
        /// 开启周末房价
        /// </summary>
        public static string i_enabled_weekend_room_price = "i_enabled_weekend_room_price";
        /// <summary>
        /// 开启节假日房价
        /// </summary>
        public static string i_enabled_holidays_room_price = "i_enabled_holidays_room_price";
        /// <summary>
        /// 周一
        /// </summary>
        public static string i_weekend_monday = "i_weekend_monday";
        /// <summary>
        /// 周二
        /// </summary>
        public static string i_weekend_tuesday = "i_weekend_tuesday";
        /// <summary>
        /// 周三
        /// </summary>
        public static string i_weekend_wednesday = "i_weekend_wednesday";
        /// <summary>
        /// 周四
        /// </summary>
        public static string i_weekend_thursday = "i_weekend_thursday";
        /// <summary>
        /// 周五
        /// </summary>
        public static string i_weekend_friday = "i_weekend_friday";
        /// <summary>
        /// 周六
        /// </summary>
        public static string i_weekend_saturday = "i_weekend_saturday";
        /// <summary>
        /// 周日
        /// </summary>
        public static string i_weekend_sunday = "i_weekend_sunday";

        /// <summary>
        /// 允许修改房价
        /// </summary>
        public static string i_allow_update_room_price = "i_allow_update_room_price";
        /// <summary>
        /// 开启门锁
        /// </summary>
        public static string i_enabled_door_lock = "i_enabled_door_lock";
        /// <summary>
        /// 保存至本机
        /// </summary>
        public static string i_door_lock_type_save_local = "i_door_lock_type_save_local";
        /// <summary>
        /// 结账退房时开启房卡注销
        /// </summary>
        public static string i_enabled_settle_accounts_cancel_card = "i_enabled_settle_accounts_cancel_card";
        /// <summary>
        /// 入住弹出系统卡
        /// </summary>
        public static string i_enabled_check_in_popup_system_door_card = "i_enabled_check_in_popup_system_door_card";
        /// <summary>
        /// 门锁类型
        /// </summary>
        public static string i_door_lock_type = "i_door_lock_type";
        /// <summary>
        /// 开启防锁死卡
        /// </summary>
        public static string i_open_antilock_card = "i_open_antilock_card";
        /// <summary>
        /// 酒店唯一标识
        /// </summary>
        public static string i_hotel_unique_code = "i_hotel_unique_code";
        /// <summary>
        /// 发卡器端口
        /// </summary>
        public static string i_door_reader_comport = "i_door_reader_comport";
        /// <summary>
        /// 是否开启身份证扫描功能
        /// </summary>
        public static string i_enabled_identity_card_scan_function = "i_enabled_identity_card_scan_function";
        /// <summary>
        /// 身份证阅读器类型
        /// </summary>
        public static string i_identity_card_scanister_type = "i_identity_card_scanister_type";


        /// <summary>
        /// 程序默认退房时间
        /// </summary>
        public static string t_default_check_out_time = "t_default_check_out_time";
        /// <summary>
        /// 开启退房提醒
        /// </summary>
        public static string i_enabled_check_out_remind = "i_enabled_check_out_remind";
        /// <summary>
        /// 客房退房时间剩余分钟数提醒
        /// </summary>
        public static string i_check_out_time_insufficient_minute_remind = "i_check_out_time_insufficient_minute_remind";
        /// <summary>
        /// 客房退房时间超时加一天阈值（客房类型：小时房）
        /// </summary>
        public static string t_kt_exceed_time_add_day = "t_kt_exceed_time_add_day";
        /// <summary>
        /// 客房退房时间超时加半天阈值（客房类型：钟点房）
        /// </summary>
        public static string t_tf_exceed_time_add_half_day = "t_tf_exceed_time_add_half_day";
        /// <summary>
        /// 客房退房时间超时加一天阈值（客房类型：钟点房）
        /// *没有超时加半天阈值就加一天阈值
        /// </summary>
        public static string t_tf_exceed_time_add_day = "t_tf_exceed_time_add_day";
        /// <summary>
        /// 客房退房时间宽限时间
        /// </summary>
        public static string v_grace_time = "v_grace_time";
        /// <summary>
        /// 客房开启返客房提醒
        /// </summary>
        public static string i_enabled_return_room = "i_enabled_return_room";
        /// <summary>
        /// 按时间操作返客房（类别：开始时间,结束时间,增减客房数）
        /// </summary>
        public static string t_return_room_time = "t_return_room_time";

        #endregion

        /// <summary>
        /// 将数据库中缺少的系统参数按默认值写入
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitSettingToDatabase()
        {
            string str_MAC = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            // One model variable is reused by every block, but each block assigns a fresh instance
            // before filling it, so no added row shares an object with the one added before it.
            GarviTro.guest_room_basic_parameter model = null;

            //i_enabled_hour_room
            //开启钟点房
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_enabled_hour_room, GetResourceString(5610)))
            {
                // Every block follows the same pattern: check for a row with this key and the
                // v_mac value from resource id 5610, and only when none exists, build and add one.
                // Running the method again therefore adds nothing for keys already present and
                // never overwrites a stored value.
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_enabled_hour_room;
                // The default value comes from resource id 9648, which most keys in this method
                // receive; the time-threshold keys further down use other ids and
                // t_return_room_time uses an empty string.
                model.v_value = GetResourceString(9648);
                // The same resource id 5610 is used for v_mac here and in the existence check
                // above, which is what lets that check find this row on the next run.
                model.v_mac = GetResourceString(5610);
                // The creation time is the local clock time of this run, wrapped in a nullable
                // DateTime.
                model.t_create_time = new DateTime?(DateTime.Now);
                // If this insert does not succeed, the existence check on the next run still finds
                // no row, so the block tries to add it again.
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_enabled_free_room
            //开启无房费房
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_enabled_free_room, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_enabled_free_room;
                // Each block carries its own copy of the default; to change one key's starting
                // value, edit only that block's v_value line.
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_enabled_long_booking_room
            //开启日租房
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_enabled_long_booking_room, GetResourceString(5610)))
            {
                // The room-type switches here and above all start from the same resource 9648
                // value and are seeded independently of one another.
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_enabled_long_booking_room;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_morning_room
            //客房早房
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_morning_room, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_morning_room;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_enabled_weekend_room_price
            //开启周末房价
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_enabled_weekend_room_price, GetResourceString(5610)))
            {
                // The weekend price switch is seeded separately from the seven per-day keys below,
                // so all day rows exist whatever value this switch holds.
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_enabled_weekend_room_price;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_enabled_holidays_room_price
            //开启节假日房价
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_enabled_holidays_room_price, GetResourceString(5610)))
            {
                // Only the holiday price switch is seeded; this method creates no rows for holiday
                // dates.
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_enabled_holidays_room_price;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_weekend_monday
            //周一
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_weekend_monday, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_weekend_monday;
                // The seven weekday keys are seeded one block per day, Monday to Sunday, each with
                // the same resource 9648 default.
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_weekend_tuesday
            //周二
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_weekend_tuesday, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_weekend_tuesday;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_weekend_wednesday
            //周三
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_weekend_wednesday, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_weekend_wednesday;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_weekend_thursday
            //周四
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_weekend_thursday, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_weekend_thursday;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_weekend_friday
            //周五
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_weekend_friday, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_weekend_friday;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_weekend_saturday
            //周六
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_weekend_saturday, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_weekend_saturday;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_weekend_sunday
            //周日
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_weekend_sunday, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_weekend_sunday;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_allow_update_room_price
            //允许修改房价
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_allow_update_room_price, GetResourceString(5610)))
            {
                // Like the switches above, this key only receives a row when none exists, so a
                // value saved earlier through the setter is kept.
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_allow_update_room_price;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_enabled_door_lock
            //开启门锁
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_enabled_door_lock, GetResourceString(5610)))
            {
                // The door-lock keys from here through i_door_lock_type all get the resource 9648
                // default; i_hotel_unique_code and i_door_reader_comport have no block in this
                // method, so no row is seeded for them here.
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_enabled_door_lock;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_door_lock_type_save_local
            //保存至本机
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_door_lock_type_save_local, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_door_lock_type_save_local;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_enabled_settle_accounts_cancel_card
            //结账退房时开启房卡注销
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_enabled_settle_accounts_cancel_card, GetResourceString(5610)))
            {
                // Card cancellation at settlement is seeded as its own key, separate from the
                // general door-lock switch above.
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_enabled_settle_accounts_cancel_card;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_enabled_check_in_popup_system_door_card
            //入住弹出系统卡
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_enabled_check_in_popup_system_door_card, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_enabled_check_in_popup_system_door_card;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                // new Nullable<DateTime>(...) is the same type as the new DateTime?(...) used in
                // the other blocks; both spellings store the same value.
                model.t_create_time = new Nullable<DateTime>(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_open_antilock_card
            //开启防锁死卡
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_open_antilock_card, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_open_antilock_card;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_door_lock_type
            //门锁类型
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_door_lock_type, GetResourceString(5610)))
            {
                // The lock type is seeded with the same resource 9648 value as the on/off
                // switches, not with a separate id.
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_door_lock_type;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_enabled_identity_card_scan_function
            //是否开启身份证扫描功能
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_enabled_identity_card_scan_function, GetResourceString(5610)))
            {
                // The identity-card scan switch and the reader type below are seeded
                // independently, each with the resource 9648 default.
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_enabled_identity_card_scan_function;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_identity_card_scanister_type
            //身份证阅读器类型
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_identity_card_scanister_type, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_identity_card_scanister_type;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new Nullable<DateTime>(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //t_default_check_out_time
            //程序默认退房时间
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(t_default_check_out_time, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = t_default_check_out_time;
                // The default check-out time uses resource id 51024, the same id given to
                // t_tf_exceed_time_add_half_day below, so both keys start from the same stored
                // string.
                model.v_value = GetResourceString(51024);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new Nullable<DateTime>(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_enabled_check_out_remind
            //开启退房提醒
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_enabled_check_out_remind, GetResourceString(5610)))
            {
                // The check-out reminder switch and the remaining-minutes key below are separate
                // rows; seeding one does not depend on the other.
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_enabled_check_out_remind;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_check_out_time_insufficient_minute_remind
            //客房退房时间剩余分钟数提醒
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_check_out_time_insufficient_minute_remind, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_check_out_time_insufficient_minute_remind;
                // The remaining-minutes key gets the same resource 9648 default as the switches,
                // not one of the time-threshold ids.
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //t_kt_exceed_time_add_day
            //客房退房时间超时加一天阈值（类型：小时房）
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(t_kt_exceed_time_add_day, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = t_kt_exceed_time_add_day;
                // This threshold uses resource id 51066, which no other key in this method uses.
                model.v_value = GetResourceString(51066);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //t_tf_exceed_time_add_half_day
            //客房退房时间超时加半天阈值（类型：钟点房）
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(t_tf_exceed_time_add_half_day, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = t_tf_exceed_time_add_half_day;
                // Shares resource id 51024 with t_default_check_out_time. Changing that resource
                // changes both defaults, but only for rows not yet present, because existing rows
                // are skipped.
                model.v_value = GetResourceString(51024);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //t_tf_exceed_time_add_day
            //客房退房时间超时加一天阈值（类型：钟点房）
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(t_tf_exceed_time_add_day, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = t_tf_exceed_time_add_day;
                // Uses resource id 51108, so the half-day and full-day thresholds start from
                // different resource strings.
                model.v_value = GetResourceString(51108);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //v_grace_time
            //客房退房时间宽限时间
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(v_grace_time, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = v_grace_time;
                // v_grace_time takes the same resource 9648 default as the on/off switches, not
                // one of the time-threshold ids.
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //i_enabled_return_room
            //客房开启返客房提醒
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(i_enabled_return_room, GetResourceString(5610)))
            {
                // The return-room reminder switch is seeded apart from its schedule below, so the
                // switch row exists even while the schedule is empty.
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = i_enabled_return_room;
                model.v_value = GetResourceString(9648);
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }

            //t_return_room_time
            //按时间操作返客房（类别：开始时间,结束时间,增减客房数）
            if (!GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.jccsIsExistDataByKey(t_return_room_time, GetResourceString(5610)))
            {
                model = new GarviTro.guest_room_basic_parameter();
                model.v_key = t_return_room_time;
                // The return-room schedule starts as an empty string rather than a resource value,
                // so after a load, reads of this key return an empty string, not null, until a
                // schedule is saved.
                model.v_value = "";
                model.v_mac = GetResourceString(5610);
                model.t_create_time = new DateTime?(DateTime.Now);
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model);
            }
        }

        /// <summary>
        /// 从数据库中初始化系统配置
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateSystemParameterSettingFromDatabase()
        {
            List<GarviTro.guest_room_basic_parameter> dylist = null;
            // Any exception in the read, grouping or dictionary build is swallowed by the empty
            // catch below, leaving the previous cache in place.
            try
            {
                // Rows are read for the site number that ClientSiteManager maps from this
                // machine's MAC address.
                string str_MAC = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                // The list holds every row for that site; all filtering by key happens in memory
                // below.
                dylist = GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.GetjccsModelList(str_MAC);
                // Returning here keeps the previous cache instead of clearing it. With no rows for
                // the site, an earlier dictionary stays in place, and on a first call the cache
                // stays null.
                if (dylist == null || dylist.Count <= 0) return;
                // Grouping by key keeps only the first row for each key, so duplicate keys in the
                // table cannot make ToDictionary throw. Example: rows (v_grace_time, "10") then
                // (v_grace_time, "20") leave the cache holding "10", so which duplicate wins
                // depends on the order GetjccsModelList returns.
                dylist = dylist.GroupBy(do_ => do_.v_key).Select(do_ => do_.FirstOrDefault()).ToList();
                // ToDictionary throws on a null key, so rows with null keys are removed here; rows
                // with empty keys are removed as well.
                dylist = dylist.Where(do_ => !string.IsNullOrEmpty(do_.v_key)).ToList();
                // The cache is replaced by a new dictionary, so entries that existed only in the
                // old one, such as null placeholders added by GetSystemParameterSettingForKey, are
                // gone after each reload.
                m_SystemParameterDic = dylist.ToDictionary(d1 => d1.v_key, d2 => d2.v_value);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 设置系统参数配置
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        /// <returns>true:更新成功;false:更新失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool SetSystemParameterSettingForKey(string strKey, string strValue)
        {
            // flag receives the success of the Addjccs or Updatejccs call and becomes the returned
            // result.
            bool flag = false;
            bool result;
            string str_MAC = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            // The whole parameter list for this site is read on every call, just to find the row
            // for strKey.
            List<GarviTro.guest_room_basic_parameter> dylist = GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.GetjccsModelList(str_MAC);
            // With no rows at all for the site, the method returns false without attempting an
            // add, so it can only write for a site that already has at least one row.
            if (dylist == null || dylist.Count <= 0)
            {
                result = false;
            }
            else
            {
                // Key matching uses exact, case-sensitive string equality; if duplicate rows
                // exist, the first in list order is the one updated.
                GarviTro.guest_room_basic_parameter model = dylist.Where(d => d.v_key == strKey).FirstOrDefault();
                if (model == null)
                {
                    // The key is missing while the site has other rows, so a new row is built with
                    // only key, value and v_mac set.
                    GarviTro.guest_room_basic_parameter model1 = new GarviTro.guest_room_basic_parameter();
                    model1.v_key = strKey;
                    model1.v_value = strValue;
                    // v_mac is the resource string with id 5610, matching the rows seeded by
                    // InitSettingToDatabase rather than the site number used for the read above.
                    model1.v_mac = GetResourceString(5610);
                    // Addjccs returns a bool here, and that value decides both the result and
                    // whether the cache is changed.
                    flag = GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Addjccs(model1);
                }
                else
                {
                    // The row object from the fetched list is changed in place and passed back for
                    // the update.
                    model.v_value = strValue;
                    // Updatejccs's return value, like Addjccs's above, decides both the result and
                    // whether the cache is touched.
                    flag = GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.Updatejccs(model);
                }
                // On a failed add or update the cache is left unchanged, so it never shows a value
                // that the database call reported as unsaved.
                if (!flag)
                {
                    result = flag;
                    return result;
                }
                // The cache can still be null here if no load has succeeded yet; creating it lets
                // this one value be cached without a full reload.
                if (m_SystemParameterDic == null)
                {
                    m_SystemParameterDic = new Dictionary<string, string>();
                }
                // A key already in the cache, including one holding a null placeholder from a read
                // miss, is overwritten. Example: Set("v_grace_time", "30") after a successful
                // update leaves cache["v_grace_time"] = "30".
                if (m_SystemParameterDic.ContainsKey(strKey))
                {
                    m_SystemParameterDic[strKey] = strValue;
                }
                else
                {
                    m_SystemParameterDic.Add(strKey, strValue);
                }
                // flag is true at this point, because every failure returned above.
                result = flag;
            }
            return result;
        }
        /// <summary>
        /// 获取系统参数配置
        /// </summary>
        /// <param name="strKey">参数名</param>
        /// <returns>返回参数的值</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetSystemParameterSettingForKey(string strKey)
        {
            // Null is returned when the key is found neither in the cache nor after a reload, or
            // when the stored value is itself null.
            string str = null;
            try
            {
                // A hit needs a non-null, non-empty cache that holds the key; a key holding a null
                // placeholder counts as a hit and returns null without touching the database.
                if (m_SystemParameterDic != null && m_SystemParameterDic.Count > 0 && m_SystemParameterDic.ContainsKey(strKey))
                {
                    str = m_SystemParameterDic[strKey];
                }
                else
                {
                    // On a miss the whole cache is reloaded from the database, which may replace
                    // the dictionary object checked above.
                    UpdateSystemParameterSettingFromDatabase();
                    // The same three checks are repeated because the reload may have left the
                    // cache null, empty or still without the key.
                    if (m_SystemParameterDic != null && m_SystemParameterDic.Count > 0 && m_SystemParameterDic.ContainsKey(strKey))
                    {
                        str = m_SystemParameterDic[strKey];
                    }

                    // str is also null when the key was found but its stored value is null; the
                    // ContainsKey check below keeps that case from adding a duplicate entry.
                    if (str == null)
                    {
                        try
                        {
                            // If the reload left the cache null, this line throws and the empty
                            // catch swallows it, so no placeholder is stored and the next read of
                            // this key reloads again.
                            if (!m_SystemParameterDic.ContainsKey(strKey))
                            {
                                // The null placeholder makes later reads of an unknown key return
                                // null straight from the cache. Example: Get("x") with no "x" row
                                // reloads once and stores x→null, and the next Get("x") returns
                                // null with no database call, until a reload or the setter
                                // replaces it.
                                m_SystemParameterDic.Add(strKey, null);
                            }
                        }
                        catch { }
                    }
                }
            }
            catch
            {

            }
            // Exceptions in the lookup and reload path are swallowed above, so callers always
            // receive a string or null, never an exception from this method.
            return str;
        }

        #endregion

        /// <summary>
        /// Every resource id in this class goes through this helper; the cast passes a null result
        /// through and throws InvalidCastException if the lookup returns any non-string object.
        /// </summary>
        private static string GetResourceString(int id)
        {
            return (string)VxD7baY7Ab3TZhuo4x8.fh9VKdYqUooUTNT3Tmd.fqVfoPEHkE(id);
        }
    }
}
