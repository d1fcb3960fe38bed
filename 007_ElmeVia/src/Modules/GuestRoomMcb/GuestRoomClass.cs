/*
 * Works out hotel room pricing and stay dates, and fills lookup dictionaries for country names and
 * postal entry codes. RoomType is the central step: it reads weekend and holiday settings from
 * GuestRoomParameterSetting and classes a date as normal, weekend or holiday. The pricing methods
 * use that class to pick the matching price set from the room type's rule, which they get from
 * GuestRoomManager. The date methods apply the configured cross-day cutoff and default check-out
 * time to count billable days or to find when a guest leaves. The country and postal dictionaries
 * are static and stay empty until load or loadPortEntry fills them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using QuaviNex;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;

namespace ElmeVia.Modules.GuestRoomMcb
{
    /// <summary>
    /// 客房类，获取客房的功能实现类
    /// </summary>
    public class GuestRoomClass
    {
        /// <summary>
        /// Maps a region name to its two-letter ISO region code. loadGetCultures fills it, and
        /// getCulturesList reads it.
        /// </summary>
        public static Dictionary<string, string> m_DicCultures;
        /// <summary>
        /// Maps a postal entry code such as "GPO" to its translated display text. Only
        /// loadPortEntry fills it; load does not call it.
        /// </summary>
        public static Dictionary<string, string> m_DicPortEntry;
        /// <summary>
        /// Starts both dictionaries empty, so reads before any load call see no entries rather than
        /// null.
        /// </summary>
        static GuestRoomClass()
        {
            m_DicCultures = new Dictionary<string, string>();
            m_DicPortEntry = new Dictionary<string, string>();
        }

        /// <summary>
        /// Fills only the country dictionary. The postal dictionary needs its own call to
        /// loadPortEntry.
        /// </summary>
        public static void load()
        {
            loadGetCultures();
        }

        #region
        /// <summary>
        /// Replaces the dictionary with a new one rather than adding to the old one, so calling
        /// this again rebuilds it from scratch.
        /// </summary>
        public static void loadGetCultures()
        {
            // Each specific culture is turned into its RegionInfo, and both the display name and
            // the native name become keys for the same code. Several cultures can share one
            // region, so the same (name, code) pair can come up more than once, and Distinct
            // removes those repeats. Keys are matched with the invariant culture and case ignored.
            m_DicCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(ci => new RegionInfo(ci.Name))
                .SelectMany(ri => new[] 
                { 
                    new { Name = ri.DisplayName, Code = ri.TwoLetterISORegionName }, 
                    new { Name = ri.NativeName, Code = ri.TwoLetterISORegionName }
                })
                .Distinct()
                .ToDictionary(ri => ri.Name, ri => ri.Code, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 获取国家列表
        /// </summary>
        public static ObservableCollection<CountryClass> getCulturesList()
        {
            // When the dictionary is empty, this returns an empty collection with no placeholder.
            // Otherwise the first entry is a "请选择" placeholder, using that text as both code and
            // name, and one entry per dictionary pair follows in enumeration order.
            ObservableCollection<CountryClass> G_DicCultures = new ObservableCollection<CountryClass>();
            if (m_DicCultures.Count > 0)
            {
                CountryClass cciModel = new CountryClass();
                cciModel.Code = "请选择";
                cciModel.CountryName = "请选择";
                G_DicCultures.Add(cciModel);
                //遍历输出键值对中的键和值
                foreach (var kvp in m_DicCultures)
                {
                    cciModel = new CountryClass();
                    cciModel.Code = kvp.Value;
                    cciModel.CountryName = kvp.Key;
                    G_DicCultures.Add(cciModel);
                }
            }
            return G_DicCultures;
        }
        #endregion
        #region
        /// <summary>
        /// 加载方法
        /// </summary>
        public static void loadPortEntry()
        {
            // Clearing first matters because Dictionary.Add throws on a key that is already
            // present, so a second call without it would fail. Every value goes through
            // UserControlLanguageFunction.ToLanguage. The "PS", "BP", "LPO" and "BA" entries are
            // built by joining the translated prefix held in portEntry with a translated suffix.
            // Keys are all distinct, but values may repeat: "PO" and "BOX" share the same text.
            m_DicPortEntry.Clear();
            string portEntry = UserControlLanguageFunction.ToLanguage("邮政");
            m_DicPortEntry.Add("GPO", UserControlLanguageFunction.ToLanguage("总邮局"));
            m_DicPortEntry.Add("GME", UserControlLanguageFunction.ToLanguage("火车总站"));
            m_DicPortEntry.Add("BS", UserControlLanguageFunction.ToLanguage("汽车站"));
            m_DicPortEntry.Add("AP", UserControlLanguageFunction.ToLanguage("机场"));
            m_DicPortEntry.Add("PP", UserControlLanguageFunction.ToLanguage("港口"));
            m_DicPortEntry.Add("ZFI", UserControlLanguageFunction.ToLanguage("自由贸易区"));
            m_DicPortEntry.Add("PS", portEntry+UserControlLanguageFunction.ToLanguage("局"));
            m_DicPortEntry.Add("BP", portEntry + UserControlLanguageFunction.ToLanguage("所"));
            m_DicPortEntry.Add("LPO", portEntry + UserControlLanguageFunction.ToLanguage("局(所)"));
            m_DicPortEntry.Add("BA", portEntry + UserControlLanguageFunction.ToLanguage("支局"));
            m_DicPortEntry.Add("QJ", UserControlLanguageFunction.ToLanguage("区局"));
            m_DicPortEntry.Add("TC", UserControlLanguageFunction.ToLanguage("特快专递处理中心"));
            m_DicPortEntry.Add("ETC", UserControlLanguageFunction.ToLanguage("速递物流处理中心"));
            m_DicPortEntry.Add("CP", UserControlLanguageFunction.ToLanguage("乡邮点"));
            m_DicPortEntry.Add("BD", UserControlLanguageFunction.ToLanguage("邮筒"));
            m_DicPortEntry.Add("PO", UserControlLanguageFunction.ToLanguage("邮箱"));
            m_DicPortEntry.Add("MBO", UserControlLanguageFunction.ToLanguage("邮袋（箱）"));
            m_DicPortEntry.Add("H", UserControlLanguageFunction.ToLanguage("中心局"));
            m_DicPortEntry.Add("K", UserControlLanguageFunction.ToLanguage("转运局"));
            m_DicPortEntry.Add("J", UserControlLanguageFunction.ToLanguage("枢纽局"));
            m_DicPortEntry.Add("ST", UserControlLanguageFunction.ToLanguage("储运站"));
            m_DicPortEntry.Add("BOX", UserControlLanguageFunction.ToLanguage("邮箱"));
            m_DicPortEntry.Add("UOS", UserControlLanguageFunction.ToLanguage("邮政终端"));
        }
        #endregion

        /// <summary>
        /// Returns 0, 1 or 2 as in RoomOccupancyType, and the default is normal. The weekend check
        /// only runs when the weekend switch parameter is 1; the date then becomes weekend only if
        /// the flag for its own weekday is also 1. For example, with the switch on and only the
        /// Saturday and Sunday flags at 1, a Saturday gives 1 and a Wednesday gives 0. The holiday
        /// check runs afterwards, so a holiday result replaces a weekend one. Settings are read
        /// again on every call.
        /// </summary>
        public static int RoomType(DateTime dateTime)
        {
            int roomPrice = (int)RoomOccupancyType.normalOccupancy;
            DayOfWeek dayOfWeek = dateTime.DayOfWeek;
            int enabledWeekendRoomPrice = ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.i_enabled_weekend_room_price).ConvertStringToInt();

            int weekendMondayDay = ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.i_weekend_monday).ConvertStringToInt();
            int weekendTuesdayDay = ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.i_weekend_tuesday).ConvertStringToInt();
            int weekendWednesdayDay = ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.i_weekend_wednesday).ConvertStringToInt();
            int weekendThursdayDay = ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.i_weekend_thursday).ConvertStringToInt();
            int weekendFridayDay = ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.i_weekend_friday).ConvertStringToInt();
            int weekendSaturdayDay = ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.i_weekend_saturday).ConvertStringToInt();
            int weekendSundayDay = ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.i_weekend_sunday).ConvertStringToInt();

            int enabledHolidaysRoomPrice = ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.i_enabled_holidays_room_price).ConvertStringToInt();
            if (enabledWeekendRoomPrice == 1)
            {
                if (dayOfWeek == DayOfWeek.Monday)
                {
                    if (weekendMondayDay == 1)
                    {
                        roomPrice = (int)RoomOccupancyType.weekendRoom;
                    }
                }
                else if (dayOfWeek == DayOfWeek.Tuesday)
                {
                    if (weekendTuesdayDay == 1)
                    {
                        roomPrice = (int)RoomOccupancyType.weekendRoom;
                    }
                }
                else if (dayOfWeek == DayOfWeek.Wednesday)
                {
                    if (weekendWednesdayDay == 1)
                    {
                        roomPrice = (int)RoomOccupancyType.weekendRoom;
                    }
                }

                else if (dayOfWeek == DayOfWeek.Thursday)
                {
                    if (weekendThursdayDay == 1)
                    {
                        roomPrice = (int)RoomOccupancyType.weekendRoom;
                    }
                }
                else if (dayOfWeek == DayOfWeek.Friday)
                {
                    if (weekendFridayDay == 1)
                    {
                        roomPrice = (int)RoomOccupancyType.weekendRoom;
                    }
                }
                else if (dayOfWeek == DayOfWeek.Saturday)
                {
                    if (weekendSaturdayDay == 1)
                    {
                        roomPrice = (int)RoomOccupancyType.weekendRoom;
                    }
                }
                else if (dayOfWeek == DayOfWeek.Sunday)
                {
                    if (weekendSundayDay == 1)
                    {
                        roomPrice = (int)RoomOccupancyType.weekendRoom;
                    }
                }
            }
            // Each holiday row must have both a start time and an end time, because .Value on a
            // null nullable throws. The test compares day-of-year numbers only. A row whose start
            // day is after the date is skipped. The first row whose end day is on or after the
            // date sets the holiday type and stops the loop. For example, with start 120, end 125
            // and date 122, the date is a holiday; with date 126 it is not.
            if (enabledHolidaysRoomPrice == 1)
            {
                List<guest_room_holidays_time> holidaysTimeModelList = GuestRoomManager.Instance.GetHolidaysTimeModelList();
                foreach (var item in holidaysTimeModelList)
                {
                    DateTime startTime = item.t_start_time.Value;
                    if (startTime.DayOfYear > dateTime.DayOfYear)
                    {
                        continue;
                    }
                    DateTime endTime = item.t_end_time.Value;
                    if (dateTime.DayOfYear <= endTime.DayOfYear)
                    {
                        roomPrice = (int)RoomOccupancyType.vacationRoom;
                        break;
                    }
                }
            }
            return roomPrice;
        }

        /// <summary>
        /// The numbers are the values RoomType returns and the pricing methods compare against.
        /// Changing them changes what those methods match.
        /// </summary>
        public enum RoomOccupancyType
        {
            normalOccupancy = 0,
            weekendRoom = 1,
            vacationRoom = 2
        }

        /// <summary>
        /// 获取该房间当前价格的显示文本
        /// </summary>
        /// <param name="roomTypeModel">房间类型Model</param>
        /// <param name="roomInforModel">房间信息Model</param>
        public static string roomMoney(base_room_type roomTypeModel, base_room_Info roomInforModel)
        {
            // Returns an empty string if either model is null or no rule is found. The price set
            // (day, hour or wee-hours) follows today's RoomType class. The text defaults to the
            // day price, for example 288 gives "288元/天". The room counts as occupied when v_dd_no
            // is not null. In that case the stored check-in type picks the text: type 1 shows the
            // hour price followed by "UNIT_HOUR", and type 4 shows the wee-hours price. The chosen
            // day price must be non-null, or .Value throws.
            string str = "";
            if (roomTypeModel != null && roomInforModel != null)
            {
                var guestRoomRuleModel = GuestRoomManager.Instance.GetGuestRoomRuleModel(roomTypeModel.i_guest_room_rule_pk.Value);
                if (guestRoomRuleModel != null)
                {
                    decimal decRoomMoney = 0;
                    decimal? dayRoomPrice;
                    decimal? hourRoomPrice;
                    decimal? weeHoursRoomPrice;
                    int roomPrice = RoomType(DateTime.Now);
                    if (roomPrice == (int)RoomOccupancyType.normalOccupancy)
                    {
                        dayRoomPrice = guestRoomRuleModel.f_normal_room_price;
                        hourRoomPrice = guestRoomRuleModel.f_normal_hour_room_price;
                        weeHoursRoomPrice = guestRoomRuleModel.f_normal_wee_hours_room_price;
                    }
                    else if (roomPrice == (int)RoomOccupancyType.weekendRoom)
                    {
                        //如果当前为周末价格
                        dayRoomPrice = guestRoomRuleModel.f_weekend_room_price;
                        hourRoomPrice = guestRoomRuleModel.f_weekend_hour_room_price;
                        weeHoursRoomPrice = guestRoomRuleModel.f_weekend_wee_hours_room_price;
                    }
                    else if (roomPrice == (int)RoomOccupancyType.vacationRoom)
                    {
                        //如果当前为节假日价格
                        dayRoomPrice = guestRoomRuleModel.f_holidays_room_price;
                        hourRoomPrice = guestRoomRuleModel.f_holidays_hour_room_price;
                        weeHoursRoomPrice = guestRoomRuleModel.f_holidays_wee_hours_room_price;
                    }
                    else
                    {
                        return str;
                    }

                    decRoomMoney = dayRoomPrice.Value;
                    str = decRoomMoney.ToString() + "元/天";
                    if (roomInforModel.v_dd_no != null)
                    {
                        guest_room_checking_in_info inModel = (guest_room_checking_in_info)GuestRoomManager.Instance.GetDdNoGuestRoomInfoModel(roomInforModel.v_dd_no);
                        //如果该房间号有人入住，按照入住类型显示对应价格
                        if (inModel != null)
                        {
                            if (inModel.i_in_type == 1)
                            {
                                decRoomMoney = hourRoomPrice.Value;
                                str = decRoomMoney.ToString() + "UNIT_HOUR";
                            }
                            else if (inModel.i_in_type == 4)
                            {
                                str = weeHoursRoomPrice.ToString() + "元/天";
                            }
                        }
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// 获取该房间的当前价格
        /// </summary>
        /// <param name="roomTypeModel">房间类型Model</param>
        /// <param name="roomInforModel">房间信息Model</param>
        /// <param name="inType">入住类型 -1为未指定</param>
        public static decimal decimalRoomMoney(base_room_type roomTypeModel, base_room_Info roomInforModel, int inType = -1)
        {
            // Returns 0 when the rule lookup finds nothing. Like roomMoney, it picks the day, hour
            // and wee-hours prices from the set matching today's RoomType class.
            decimal decRoomMoney = 0;
            var guestRoomRuleModel = GuestRoomManager.Instance.GetGuestRoomRuleModel(roomTypeModel.i_guest_room_rule_pk.Value);
            if (guestRoomRuleModel != null)
            {
                decimal? dayRoomPrice;
                decimal? hourRoomPrice;
                decimal? weeHoursRoomPrice;
                int roomPrice = RoomType(DateTime.Now);
                if (roomPrice == (int)RoomOccupancyType.normalOccupancy)
                {
                    dayRoomPrice = guestRoomRuleModel.f_normal_room_price;
                    hourRoomPrice = guestRoomRuleModel.f_normal_hour_room_price;
                    weeHoursRoomPrice = guestRoomRuleModel.f_normal_wee_hours_room_price;
                }
                else if (roomPrice == (int)RoomOccupancyType.weekendRoom)
                {
                    //如果当前为周末价格
                    dayRoomPrice = guestRoomRuleModel.f_weekend_room_price;
                    hourRoomPrice = guestRoomRuleModel.f_weekend_hour_room_price;
                    weeHoursRoomPrice = guestRoomRuleModel.f_weekend_wee_hours_room_price;
                }
                else if (roomPrice == (int)RoomOccupancyType.vacationRoom)
                {
                    //如果当前为节假日价格
                    dayRoomPrice = guestRoomRuleModel.f_holidays_room_price;
                    hourRoomPrice = guestRoomRuleModel.f_holidays_hour_room_price;
                    weeHoursRoomPrice = guestRoomRuleModel.f_holidays_wee_hours_room_price;
                }
                else
                {
                    return decRoomMoney;
                }

                // An explicit inType of 1 or 4 selects the hour or wee-hours price directly and
                // skips the check-in lookup. Any other inType, including the default -1, falls
                // through to the room's own check-in record.
                decRoomMoney = dayRoomPrice.Value;
                if (inType == 1)
                {
                    decRoomMoney = hourRoomPrice.Value;
                }
                else if (inType == 4)
                {
                    decRoomMoney = weeHoursRoomPrice.Value;
                }
                else
                {
                    // Whether the room counts as occupied is tested with IsNullOrEmpty on normal
                    // days and with a plain null check on weekend and holiday days. On a weekend,
                    // an empty v_dd_no therefore still leads to a check-in lookup.
                    bool hasDdNo = roomPrice == (int)RoomOccupancyType.normalOccupancy
                        ? !string.IsNullOrEmpty(roomInforModel.v_dd_no)
                        : roomInforModel.v_dd_no != null;
                    if (hasDdNo)
                    {
                        guest_room_checking_in_info inModel = (guest_room_checking_in_info)GuestRoomManager.Instance.GetDdNoGuestRoomInfoModel(roomInforModel.v_dd_no);
                        //如果该房间号有人入住，按照入住类型显示对应价格
                        if (inModel != null)
                        {
                            if (inModel.i_in_type == 1)
                            {
                                decRoomMoney = hourRoomPrice.Value;
                            }
                            else if (inModel.i_in_type == 4)
                            {
                                decRoomMoney = weeHoursRoomPrice.Value;
                            }
                        }
                    }
                }
            }
            return decRoomMoney;
        }

        /// <summary>
        /// 获取续租时该房间的默认价格，已入住时按入住开始时间的房价类型计算
        /// </summary>
        /// <param name="roomTypeModel">房间类型Model</param>
        /// <param name="roomInforModel">房间信息Model</param>
        /// <param name="inType">入住类型</param>
        public static decimal decimalDdModifyRoomMoney(base_room_type roomTypeModel, base_room_Info roomInforModel, int inType = -1)
        {
            // Prices a renewal against the day the stay began rather than today. For example, a
            // stay that started on a weekend keeps weekend prices when renewed on a weekday.
            decimal decRoomMoney = 0;
            var guestRoomRuleModel = GuestRoomManager.Instance.GetGuestRoomRuleModel(roomTypeModel.i_guest_room_rule_pk.Value);

            guest_room_checking_in_info inModel = null;
            // The check-in record is only looked up when the room has a non-empty v_dd_no and a
            // rule exists. Otherwise inModel stays null.
            if (!string.IsNullOrEmpty(roomInforModel.v_dd_no) && guestRoomRuleModel != null)
            {
                inModel = (guest_room_checking_in_info)GuestRoomManager.Instance.GetDdNoGuestRoomInfoModel(roomInforModel.v_dd_no);
            }

            // With no check-in record, the result is the normal daily price whatever the date or
            // inType.
            if (inModel == null)
            {
                return guestRoomRuleModel.f_normal_room_price.Value;
            }

            decimal? dayRoomPrice;
            decimal? hourRoomPrice;
            decimal? weeHoursRoomPrice;
            DateTime startTime = inModel.t_start_time.Value;
            // RoomType gets the check-in start time, so holiday and weekend settings are judged
            // for that date. The start time must be set, or .Value throws.
            int type = GuestRoomClass.RoomType(startTime);
            if (type == (int)RoomOccupancyType.normalOccupancy)
            {
                dayRoomPrice = guestRoomRuleModel.f_normal_room_price;
                hourRoomPrice = guestRoomRuleModel.f_normal_hour_room_price;
                weeHoursRoomPrice = guestRoomRuleModel.f_normal_wee_hours_room_price;
            }
            else if (type == (int)RoomOccupancyType.weekendRoom)
            {
                dayRoomPrice = guestRoomRuleModel.f_weekend_room_price;
                hourRoomPrice = guestRoomRuleModel.f_weekend_hour_room_price;
                weeHoursRoomPrice = guestRoomRuleModel.f_weekend_wee_hours_room_price;
            }
            else if (type == (int)RoomOccupancyType.vacationRoom)
            {
                dayRoomPrice = guestRoomRuleModel.f_holidays_room_price;
                hourRoomPrice = guestRoomRuleModel.f_holidays_hour_room_price;
                weeHoursRoomPrice = guestRoomRuleModel.f_holidays_wee_hours_room_price;
            }
            else
            {
                return decRoomMoney;
            }

            // Only the inType argument can switch away from the day price here: 1 gives the hour
            // price and 4 gives the wee-hours price. Unlike decimalRoomMoney, the stored check-in
            // type is not read.
            decRoomMoney = dayRoomPrice.Value;
            if (inType == 1)
            {
                decRoomMoney = hourRoomPrice.Value;
            }
            else if (inType == 4)
            {
                decRoomMoney = weeHoursRoomPrice.Value;
            }
            return decRoomMoney;
        }

        /// <summary>
        /// 获取客房的加床费用信息 通过房间Pk查询房间信息，以及通过查询到房间信息的房间类型查询房型Pk，根据房型查询对应规则，最后查询到当前日期类型的加床费
        /// </summary>
        /// <param name="roomPk">房间信息Pk</param>
        public static decimal decimalAddBedMoney(int roomPk)
        {
            // Follows the chain room pk, room info, room type (via i_czlx_pk), rule. It returns 0
            // as soon as any link is missing.
            decimal decAddBedMoney = 0;
            base_room_Info roomInfoModel = RoomInfoManager.Instance.GetRoomInfoModel(roomPk);
            base_room_type roomTypeModel;
            guest_room_rule_info guestRoomRuleModel;
            if (roomInfoModel != null)
            {
                roomTypeModel = RoomInfoManager.Instance.GetRoomTypeModel(roomInfoModel.i_czlx_pk.Value);
                if (roomTypeModel != null)
                {
                    guestRoomRuleModel = GuestRoomManager.Instance.GetGuestRoomRuleModel(roomTypeModel.i_guest_room_rule_pk.Value);
                    if (guestRoomRuleModel != null)
                    {
                        //普通日
                        decAddBedMoney = guestRoomRuleModel.f_normal_bed_room_price.Value;
                        // Starts from the normal bed price and replaces it only when today is
                        // classed as weekend or holiday. The bed price field for the chosen class
                        // must be non-null.
                        int roomPrice = RoomType(DateTime.Now);
                        if (roomPrice == (int)RoomOccupancyType.weekendRoom)
                        {
                            //周末日
                            decAddBedMoney = guestRoomRuleModel.f_weekend_bed_room_price.Value;
                        }
                        else if (roomPrice == (int)RoomOccupancyType.vacationRoom)
                        {
                            //节假日
                            decAddBedMoney = guestRoomRuleModel.f_holidays_bed_room_price.Value;
                        }
                    }
                }
            }
            return decAddBedMoney;
        }

        /// <summary>
        /// 获取两个时间点中的时间相差跨天数
        /// </summary>
        /// <param name="startDateTime">开始时间</param>
        /// <param name="endDateTime">结束时间</param>
        public static int getGuestRoomTimeDays(DateTime startDateTime, DateTime endDateTime)
        {
            // Counts calendar-date changes between the two times, plus one extra day when the
            // start falls before the cross-day cutoff time held in t_kt_exceed_time_add_day. For
            // example, with cutoff 06:00, start 03:00 on the 1st and end 14:00 on the 3rd, the
            // result is 1 + 2 = 3; a 10:00 start gives 2. With no cutoff set, only the date
            // difference counts. Convert.ToDateTime throws if the setting cannot be parsed.
            int days = 0;
            string totalTimeStr = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_kt_exceed_time_add_day);
            if (!string.IsNullOrEmpty(totalTimeStr))
            {
                if (startDateTime.TimeOfDay < Convert.ToDateTime(totalTimeStr).TimeOfDay)
                {
                    days++;
                }
            }
            days += (endDateTime.Date - startDateTime.Date).Days;
            return days;
        }

        /// <summary>
        /// 获取客户退房时间
        /// </summary>
        /// <param name="startDateTime"></param>
        /// <param name="days"></param>
        public static DateTime getGuestRoomCheckOutTime(DateTime startDateTime, int days)
        {
            // Works the opposite way to getGuestRoomTimeDays: a start before the cutoff already
            // used up one of the days, so one is taken off before adding. For example, with cutoff
            // 06:00, start 03:00 on the 1st and days 3, the result is 03:00 on the 3rd. The
            // start's time of day is kept, not replaced by a check-out hour.
            DateTime outTime;
            string totalTimeStr = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_kt_exceed_time_add_day);
            if (!string.IsNullOrEmpty(totalTimeStr))
            {
                if (startDateTime.TimeOfDay < Convert.ToDateTime(totalTimeStr).TimeOfDay)
                {
                    days--;
                }
            }
            outTime = startDateTime.AddDays((double)days);
            return outTime;
        }

        /// <summary>
        /// 获取客户的退房时间
        /// </summary>
        /// <param name="guestRoomInfoModel"></param>
        public static DateTime getGuestRoomLeaveTime(GuestRoomInfoClass guestRoomInfoModel)
        {
            // Starts from the occupancy time and builds the leave time in steps: first the daily
            // rule using the cutoff and check-out time, then a replacement for the hourly (1) or
            // monthly (3) occupancy types when a rule is found.
            DateTime occupancyTime = guestRoomInfoModel.OccupancyTime;
            DateTime outTime = occupancyTime;
            base_room_type roomType;
            guest_room_rule_info guestRoomRuleModel;
            DateTime outDay;

            //未设置默认退房时间时按12点计算
            DateTime checkOutTime = new DateTime(occupancyTime.Year, occupancyTime.Month, occupancyTime.Day, 12, 0, 0);
            // Only the hour, minute and second of the parsed setting are used later, so its date
            // part does not matter. Without the setting, 12:00:00 is used.
            string checkOutTimeStr = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_default_check_out_time);
            if (!string.IsNullOrEmpty(checkOutTimeStr))
            {
                checkOutTime = Convert.ToDateTime(checkOutTimeStr);
            }

            // Without a cutoff setting, outTime stays equal to the occupancy time for all but the
            // hourly type. With one, a check-in at or after the cutoff leaves the next day. For
            // example, with cutoff 06:00 and check-out 12:00, a 10:00 check-in on the 1st gives
            // 12:00 on the 2nd, and a 03:00 check-in gives 12:00 on the 1st.
            string totalTimeStr = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_kt_exceed_time_add_day);
            if (!string.IsNullOrEmpty(totalTimeStr))
            {
                outDay = occupancyTime;
                if (occupancyTime.TimeOfDay >= Convert.ToDateTime(totalTimeStr).TimeOfDay)
                {
                    //入住时间不早于跨天时间时退房日期顺延一天
                    outDay = outDay.AddDays(1);
                }
                outTime = new DateTime(outDay.Year, outDay.Month, outDay.Day, checkOutTime.Hour, checkOutTime.Minute, checkOutTime.Second);
            }

            // With no room type or no rule, the daily result is returned as it stands.
            roomType = guestRoomInfoModel.RoomTypeModel;
            if (roomType == null)
            {
                return outTime;
            }
            guestRoomRuleModel = GuestRoomManager.Instance.GetGuestRoomRuleModel(roomType.i_guest_room_rule_pk.Value);
            if (guestRoomRuleModel == null)
            {
                return outTime;
            }

            // Type 1 adds i_billing_time minutes to the occupancy time, so 240 gives four hours
            // later, and this ignores the check-out time. Type 3 only changes the result when the
            // cutoff is set. Other type numbers keep the daily result.
            int occupancyTypeNo = guestRoomInfoModel.SelectOccupancyType.No;
            if (occupancyTypeNo == 1)
            {
                //退房时间=房间的入住时间 + 规则里面设置的计费时长
                outTime = guestRoomInfoModel.OccupancyTime.AddMinutes((double)guestRoomRuleModel.i_billing_time.Value);
            }
            else if (occupancyTypeNo == 3)
            {
                // Mirrors the daily rule over 30 days. A check-in before the cutoff adds 29 days
                // and one at or after it adds 30, and the result is set to the check-out time. For
                // example, with cutoff 06:00 and check-out 12:00, a 10:00 check-in on the 1st
                // leaves at 12:00 on the 31st of a 31-day month.
                if (!string.IsNullOrEmpty(totalTimeStr))
                {
                    //按29或30天计算退房日期
                    if (occupancyTime.TimeOfDay < Convert.ToDateTime(totalTimeStr).TimeOfDay)
                    {
                        outDay = guestRoomInfoModel.OccupancyTime.AddDays(29);
                    }
                    else
                    {
                        outDay = guestRoomInfoModel.OccupancyTime.AddDays(30);
                    }
                    outTime = new DateTime(outDay.Year, outDay.Month, outDay.Day, checkOutTime.Hour, checkOutTime.Minute, checkOutTime.Second);
                }
            }
            return outTime;
        }

        public static DateTime getGuestRoomLeaveTimeBy(DateTime startTime, base_room_type roomType, int SelectOccupancyTypeNo)
        {
            // Uses the same steps as getGuestRoomLeaveTime, but takes the start time, room type
            // and occupancy type number as plain arguments instead of a GuestRoomInfoClass. A
            // change to one method's rules has to be made in the other too, or the two results
            // will drift apart.
            DateTime outTime = startTime;
            guest_room_rule_info guestRoomRuleModel;
            DateTime outDay;

            //未设置默认退房时间时按12点计算
            DateTime checkOutTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 12, 0, 0);
            string checkOutTimeStr = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_default_check_out_time);
            if (!string.IsNullOrEmpty(checkOutTimeStr))
            {
                checkOutTime = Convert.ToDateTime(checkOutTimeStr);
            }

            // For example, with cutoff 06:00 and check-out 12:00, a 23:00 start on the 5th leaves
            // at 12:00 on the 6th. A 05:00 start on the 5th leaves at 12:00 the same day.
            string totalTimeStr = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_kt_exceed_time_add_day);
            if (!string.IsNullOrEmpty(totalTimeStr))
            {
                outDay = startTime;
                if (startTime.TimeOfDay >= Convert.ToDateTime(totalTimeStr).TimeOfDay)
                {
                    //入住时间不早于跨天时间时退房日期顺延一天
                    outDay = outDay.AddDays(1);
                }
                outTime = new DateTime(outDay.Year, outDay.Month, outDay.Day, checkOutTime.Hour, checkOutTime.Minute, checkOutTime.Second);
            }

            if (roomType == null)
            {
                return outTime;
            }
            guestRoomRuleModel = GuestRoomManager.Instance.GetGuestRoomRuleModel(roomType.i_guest_room_rule_pk.Value);
            if (guestRoomRuleModel == null)
            {
                return outTime;
            }

            // Type 1 gives start plus i_billing_time minutes. Type 3 adds 29 or 30 days by the
            // cutoff and only when the cutoff is set. Any other number keeps the daily result
            // worked out above.
            if (SelectOccupancyTypeNo == 1)
            {
                //退房时间=房间的入住时间 + 规则里面设置的计费时长
                outTime = startTime.AddMinutes((double)guestRoomRuleModel.i_billing_time.Value);
            }
            else if (SelectOccupancyTypeNo == 3)
            {
                if (!string.IsNullOrEmpty(totalTimeStr))
                {
                    //按29或30天计算退房日期
                    if (startTime.TimeOfDay < Convert.ToDateTime(totalTimeStr).TimeOfDay)
                    {
                        outDay = startTime.AddDays(29);
                    }
                    else
                    {
                        outDay = startTime.AddDays(30);
                    }
                    outTime = new DateTime(outDay.Year, outDay.Month, outDay.Day, checkOutTime.Hour, checkOutTime.Minute, checkOutTime.Second);
                }
            }
            return outTime;
        }
    }
}
