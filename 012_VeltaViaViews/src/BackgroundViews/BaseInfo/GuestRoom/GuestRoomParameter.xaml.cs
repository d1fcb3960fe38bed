/*
 * A WPF settings window for guest-room parameters: room-price switches, the weekdays that carry a
 * surcharge, holiday date ranges, smart door lock and ID-card scanner options, and check-out
 * times. WindowInitOver reads each setting by key through GuestRoomParameterSetting into the m_
 * fields, then pushes those values into the controls. After that, the m_ fields are the baseline.
 * windowSave validates the form, runs the three save methods and then closes. Each save method
 * compares a control's value with its baseline and writes only the keys that changed. Holiday
 * ranges are edited in memory: new rows wait with pk 0, and removed stored rows wait in
 * delHolidaysDataLists until saveBaseParameter applies both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.BaseDataManagement;
using System.Linq.Expressions;
using System.Data;
using System.Xml.Linq;
using GarviTro.Common;
using ElmeVia.Modules.CloudServerHelper;
using VeltaVia.Modules.SmartDoorCardLock;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.GuestRoom
{
    /// <summary>
    /// GuestRoomParameter.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomParameter : WindowBase
    {
        /// <summary>
        /// 房价设置：启用钟点房
        /// </summary>
        public int m_i_enabled_hour_room = 0;
        /// <summary>
        /// 房价设置：启用免费房
        /// </summary>
        public int m_i_enabled_free_room = 0;
        /// <summary>
        /// 房价设置：长日租房
        /// </summary>
        public int m_i_enabled_long_booking_room = 0;
        /// <summary>
        /// 房价设置：早餐
        /// </summary>
        public int m_i_morning_room = 0;
        /// <summary>
        /// 房价设置：周末涨价
        /// </summary>
        public int m_i_enabled_weekend_room_price = 0;
        /// <summary>
        /// 房价设置：节假日（含周末）房价上涨
        /// </summary>
        public int m_i_enabled_holidays_room_price = 0;
        /// <summary>
        /// 房价设置：周末涨价 星期一
        /// </summary>
        public int m_i_weekend_monday = 0;
        /// <summary>
        /// 房价设置：周末涨价 星期二
        /// </summary>
        public int m_i_weekend_tuesday = 0;
        /// <summary>
        /// 房价设置：周末涨价 星期三
        /// </summary>
        public int m_i_weekend_wednesday = 0;
        /// <summary>
        /// 房价设置：周末涨价 星期四
        /// </summary>
        public int m_i_weekend_thursday = 0;
        /// <summary>
        /// 房价设置：周末涨价 星期五
        /// </summary>
        public int m_i_weekend_friday = 0;
        /// <summary>
        /// 房价设置：周末涨价 星期六
        /// </summary>
        public int m_i_weekend_saturday = 0;
        /// <summary>
        /// 房价设置：周末涨价 星期日
        /// </summary>
        public int m_i_weekend_sunday = 0;

        /// <summary>
        /// 节假日次数（周末除外）
        /// </summary>
        private ObservableCollection<guest_room_holidays_time> _HolidaysDataLists = new ObservableCollection<guest_room_holidays_time>();
        /// <summary>
        /// 节假日次数（周末除外）
        /// </summary>
        public ObservableCollection<guest_room_holidays_time> HolidaysDataLists
        {
            get { return _HolidaysDataLists; }
            set
            {
                // loadedBaseParameter replaces the whole collection instead of refilling it, so
                // the setter raises OnPropertyChanged so that anything bound to the property picks
                // up the new instance; the name string must match the property name.
                _HolidaysDataLists = value;
                OnPropertyChanged("HolidaysDataLists");
            }
        }

        private guest_room_holidays_time _SelectHolidaysItem = new guest_room_holidays_time();
        public guest_room_holidays_time SelectHolidaysItem
        {
            get { return _SelectHolidaysItem; }
            set
            {
                // DeleteHolidaysTime acts on whatever instance is held here and returns early when
                // it is null.
                _SelectHolidaysItem = value;
                OnPropertyChanged("SelectHolidaysItem");
            }
        }

        /// <summary>
        /// 房价设置：设置房价时，允许修改房价
        /// </summary>
        public int m_i_allow_update_room_price = 0;
        //历史节假日列表，主要用于删除设置。
        public List<guest_room_holidays_time> delHolidaysDataLists = new List<guest_room_holidays_time>();


        /// <summary>
        /// 门锁设置：启用智能门锁
        /// </summary>
        public int m_i_enabled_door_lock = 0;
        /// <summary>
        /// 门锁设置：启用门锁厂商记录当前房间门锁密码
        /// </summary>
        public int m_i_door_lock_type_save_local = 0;
        /// <summary>
        /// 门锁设置：退房即使消卡
        /// </summary>
        public int m_i_enabled_settle_accounts_cancel_card = 0;
        /// <summary>
        /// 入住登记是否弹出系统门卡界面
        /// </summary>
        public int m_i_enabled_check_in_popup_system_door_card = 0;

        /// <summary>
        /// 门锁设置：前台门锁厂商类型
        /// </summary>
        public int m_i_door_lock_type = 0;
        /// <summary>
        /// 门锁设置：前台门锁，读卡器通讯端口
        /// </summary>
        public int m_i_door_reader_comport = 0;

        /// <summary>
        /// 开启门锁防锁卡功能
        /// </summary>
        public int m_i_open_antilock_card = 0;
        /// <summary>
        /// 门锁设置：门锁饭店唯一编码
        /// </summary>
        public string m_i_hotel_unique_code = "";

        /// <summary>
        /// 启用身份证门锁设置
        /// </summary>
        public int m_i_enabled_identity_card_scan_function = 0;
        /// <summary>
        /// 门锁模块设置：身份证扫描类型
        /// </summary>
        public int m_i_identity_card_scanister_type = 0;


        /// <summary>
        /// 默认退房时间
        /// </summary>
        public string m_t_default_check_out_time = @"1900-01-01 12:00";
        /// <summary>
        /// 离店提醒
        /// </summary>
        public int m_i_enabled_check_out_remind = 0;
        /// <summary>
        /// 访问当前界面客房最近多少钟点退房提醒
        /// </summary>
        public int m_i_check_out_time_insufficient_minute_remind = 5;
        /// <summary>
        /// 钟点房超时
        /// </summary>
        public string m_t_kt_exceed_time_add_day = @"1900-01-01 14:00";
        /// <summary>
        /// 特服超时(半天房)
        /// </summary>
        public string m_t_tf_exceed_time_add_half_day = @"1900-01-01 12:00";
        /// <summary>
        /// 特服超时(全天房)
        /// </summary>
        public string m_t_tf_exceed_time_add_day = @"1900-01-01 18:00";

        /// <summary>
        /// 宽限时间
        /// </summary>
        public string m_v_grace_time = @"";

        public GuestRoomParameter()
        {
            // Only the XAML is built here; every m_ field keeps its initializer until
            // WindowInitOver runs the loaders.
            this.InitializeComponent();
        }

        /// <summary>
        /// 窗口的加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowInitOver(object sender, RoutedEventArgs e)
        {
            //加载其他基础参数
            loadedBaseParameter();
            //加载门锁信息
            loadedGuestRoomHardware();
            //加载退房信息
            loadedGuestRoomCheckOut();
            //初始化门锁参数
            InitDoorLockComboBoxState();
        }

        /// <summary>
        /// 窗口的保存事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void windowSave(object sender, RoutedEventArgs e)
        {
            //指定节假日房价上浮<1-5 中的一项为保存数据
            if (TzxCheckBoxWeekendRoomPrice.IsChecked == true && (TzxCheckBoxWeekendMonday.IsChecked == false && TzxCheckBoxWeekendTuesday.IsChecked == false
                && TzxCheckBoxWeekendWednesday.IsChecked == false && TzxCheckBoxWeekendThursday.IsChecked == false
                && TzxCheckBoxWeekendFriday.IsChecked == false && TzxCheckBoxWeekendSaturday.IsChecked == false && TzxCheckBoxWeekendSunday.IsChecked == false))
            {
                // When weekend pricing is on but none of the seven day boxes is ticked, the whole
                // save is abandoned: no group is written and the window stays open.
                MessageBoxHelper.Show("请选择指定节假日房价上浮中的至少一项为保存数据！", "信息提示");
                return;
            }
            //指定节假日日期上浮 与 节假日日期不能同时为空
            if (TzxCheckBoxHoildaysRoomPrice.IsChecked == true && (HolidaysDataLists == null || HolidaysDataLists.Count == 0))
            {
                // Holiday pricing switched on with an empty or null range list also abandons the
                // save before anything is written.
                MessageBoxHelper.Show("指定节假日 / 周末上浮选项 与 当前可选节假日不能同时为空！", "信息提示");
                return;
            }
            //保存门锁参数之前需要先选择门锁类型
            if (TzxCheckBoxDoorLock.IsChecked == true && this.TzxComboBoxDoorLockType.SelectedItem == null)
            {
                // With the door lock switched on and no type chosen, the save stops here;
                // saveGuestRoomHardware would otherwise skip the type and port block without
                // saying so, because SelectedValue would be null.
                MessageBoxHelper.Show("请先选择门锁类型", "信息提示");
                return;
            }

            //保存基础参数
            saveBaseParameter();
            //保存客房门锁设置
            saveGuestRoomHardware();
            //保存退房设置设置
            saveGuestRoomCheckOut();
            // Close is reached only after all three save methods return; none of them catches
            // exceptions, so a throw leaves this handler with the groups saved before it already
            // written and the window still open.
            this.Close();
        }

        /// <summary>
        /// 加载其他基础参数
        /// </summary>
        public void loadedBaseParameter()
        {
            // One try covers every read below, so an exception at any step is logged and the later
            // steps are skipped, leaving their fields at their previous values and their controls
            // untouched.
            try
            {
                //房价设置：启用钟点房
                m_i_enabled_hour_room = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_hour_room));
                // Only a stored value of exactly 1 ticks the box; any other integer, including 0,
                // leaves it clear. Every flag checkbox in this window follows the same 1/0
                // convention, which matches what the save methods write.
                this.TzxCheckBoxHourRoom.IsChecked = m_i_enabled_hour_room == 1 ? true : false;

                //启用免费房
                m_i_enabled_free_room = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_free_room));
                this.TzxCheckBoxFreeRoom.IsChecked = m_i_enabled_free_room == 1 ? true : false;

                //启用长期房
                m_i_enabled_long_booking_room = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_long_booking_room));
                this.TzxCheckBoxLongBookingRoom.IsChecked = m_i_enabled_long_booking_room == 1 ? true : false;

                //房价设置：早餐
                m_i_morning_room = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_morning_room));
                this.TzxCheckBoxMorningRoom.IsChecked = m_i_morning_room == 1 ? true : false;
                //房价设置：启用周末涨价
                m_i_enabled_weekend_room_price = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_weekend_room_price));
                // This is the master switch for the weekday surcharge; windowSave refuses to save
                // it ticked unless at least one of the seven day boxes below is also ticked.
                this.TzxCheckBoxWeekendRoomPrice.IsChecked = m_i_enabled_weekend_room_price == 1 ? true : false;
                //节假日（含周末）房价上涨
                m_i_enabled_holidays_room_price = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_holidays_room_price));
                // windowSave refuses to save this switch ticked while HolidaysDataLists is empty.
                this.TzxCheckBoxHoildaysRoomPrice.IsChecked = m_i_enabled_holidays_room_price == 1 ? true : false;

                //房价设置：涨价时间段 星期一
                m_i_weekend_monday = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_monday));
                // Each weekday is stored under its own key and read regardless of the master
                // switch, so the day selections survive when weekend pricing is off.
                this.TzxCheckBoxWeekendMonday.IsChecked = m_i_weekend_monday == 1 ? true : false;

                //房价设置：涨价时间段 星期二
                m_i_weekend_tuesday = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_tuesday));
                this.TzxCheckBoxWeekendTuesday.IsChecked = m_i_weekend_tuesday == 1 ? true : false;

                //房价设置：涨价时间段 星期三
                m_i_weekend_wednesday = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_wednesday));
                this.TzxCheckBoxWeekendWednesday.IsChecked = m_i_weekend_wednesday == 1 ? true : false;

                //房价设置：涨价时间段 星期四
                m_i_weekend_thursday = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_thursday));
                this.TzxCheckBoxWeekendThursday.IsChecked = m_i_weekend_thursday == 1 ? true : false;

                //房价设置：涨价时间段 星期五
                m_i_weekend_friday = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_friday));
                this.TzxCheckBoxWeekendFriday.IsChecked = m_i_weekend_friday == 1 ? true : false;

                //房价设置：涨价时间段 星期六
                m_i_weekend_saturday = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_saturday));
                this.TzxCheckBoxWeekendSaturday.IsChecked = m_i_weekend_saturday == 1 ? true : false;

                //房价设置：涨价时间段 星期日
                m_i_weekend_sunday = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_sunday));
                this.TzxCheckBoxWeekendSunday.IsChecked = m_i_weekend_sunday == 1 ? true : false;

                //初始化节假日列表
                this.HolidaysDataLists.Clear();
                // Rows from GuestRoomManager carry their stored pk; saveBaseParameter relies on
                // that value to tell them apart from rows added in this session, which have pk 0.
                this.HolidaysDataLists = new ObservableCollection<guest_room_holidays_time>(GuestRoomManager.Instance.GetHolidaysTimeModelList());

                //房价设置：设置房价时，允许修改房价
                m_i_allow_update_room_price = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_allow_update_room_price));
                // The room-price edit permission is read after the holiday list, so a failure
                // while loading the list leaves this box in its default state.
                this.TzxCheckBoxAllowUpdateRoomPrice.IsChecked = m_i_allow_update_room_price == 1 ? true : false;
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, because the outer
                // exception may only wrap it; the full exception is still passed on to the log.
                var msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "加载基础信息异常！异常信息：" + msg, ex);
            }
        }

        /// <summary>
        /// 保存其他基础参数
        /// </summary>
        public void saveBaseParameter()
        {
            //房价设置：启用钟点房
            var n_i_enabled_hour_room = this.TzxCheckBoxHourRoom.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            // IsChecked is a nullable bool, and GetValueOrDefault turns the indeterminate state
            // into false, so every box becomes 1 or 0. Example: loaded 1, user clears the box, n
            // is 0, the values differ, so "0" is written and the baseline becomes 0. A later save
            // in the same window then sees no change.
            if (n_i_enabled_hour_room != m_i_enabled_hour_room)
            {
                m_i_enabled_hour_room = n_i_enabled_hour_room;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_hour_room, n_i_enabled_hour_room.ToString());
            }
            //房价设置：启用免费房
            var n_i_enabled_free_room = this.TzxCheckBoxFreeRoom.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            // Same compare-then-write rule as above; a key whose box was not touched is never
            // written.
            if (n_i_enabled_free_room != m_i_enabled_free_room)
            {
                m_i_enabled_free_room = n_i_enabled_free_room;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_free_room, n_i_enabled_free_room.ToString());
            }
            //房价设置：长期房
            var n_i_enabled_long_booking_room = this.TzxCheckBoxLongBookingRoom.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_enabled_long_booking_room != m_i_enabled_long_booking_room)
            {
                m_i_enabled_long_booking_room = n_i_enabled_long_booking_room;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_long_booking_room, n_i_enabled_long_booking_room.ToString());
            }


            //房价设置：早餐
            var n_i_morning_room = this.TzxCheckBoxMorningRoom.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_morning_room != m_i_morning_room)
            {
                m_i_morning_room = n_i_morning_room;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_morning_room, n_i_morning_room.ToString());
            }
            //房价设置：启用周末涨价
            var n_i_enabled_weekend_room_price = this.TzxCheckBoxWeekendRoomPrice.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            // Keys are written one at a time in this order; if a write throws, the keys above it
            // are already stored and the exception goes on to windowSave.
            if (n_i_enabled_weekend_room_price != m_i_enabled_weekend_room_price)
            {
                m_i_enabled_weekend_room_price = n_i_enabled_weekend_room_price;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_weekend_room_price, n_i_enabled_weekend_room_price.ToString());
            }
            //房价设置：涨价时间段 星期一
            var n_i_weekend_monday = this.TzxCheckBoxWeekendMonday.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            // Each weekday flag follows the same rule and is written even when the master switch
            // is off, which keeps the seven keys independent of it.
            if (n_i_weekend_monday != m_i_weekend_monday)
            {
                m_i_weekend_monday = n_i_weekend_monday;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_monday, n_i_weekend_monday.ToString());
            }
            //房价设置：涨价时间段 星期二
            var n_i_weekend_tuesday = this.TzxCheckBoxWeekendTuesday.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_weekend_tuesday != m_i_weekend_tuesday)
            {
                m_i_weekend_tuesday = n_i_weekend_tuesday;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_tuesday, n_i_weekend_tuesday.ToString());
            }
            //房价设置：涨价时间段 星期三
            var n_i_weekend_wednesday = this.TzxCheckBoxWeekendWednesday.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_weekend_wednesday != m_i_weekend_wednesday)
            {
                m_i_weekend_wednesday = n_i_weekend_wednesday;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_wednesday, n_i_weekend_wednesday.ToString());
            }
            //房价设置：涨价时间段 星期四
            var n_i_weekend_thursday = this.TzxCheckBoxWeekendThursday.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_weekend_thursday != m_i_weekend_thursday)
            {
                m_i_weekend_thursday = n_i_weekend_thursday;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_thursday, n_i_weekend_thursday.ToString());
            }
            //房价设置：涨价时间段 星期五
            var n_i_weekend_friday = this.TzxCheckBoxWeekendFriday.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_weekend_friday != m_i_weekend_friday)
            {
                m_i_weekend_friday = n_i_weekend_friday;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_friday, n_i_weekend_friday.ToString());
            }
            //房价设置：涨价时间段 星期六
            var n_i_weekend_saturday = this.TzxCheckBoxWeekendSaturday.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_weekend_saturday != m_i_weekend_saturday)
            {
                m_i_weekend_saturday = n_i_weekend_saturday;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_saturday, n_i_weekend_saturday.ToString());
            }
            //房价设置：涨价时间段 星期日
            var n_i_weekend_sunday = this.TzxCheckBoxWeekendSunday.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_weekend_sunday != m_i_weekend_sunday)
            {
                m_i_weekend_sunday = n_i_weekend_sunday;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_sunday, n_i_weekend_sunday.ToString());
            }


            //房价设置：设置房价时，允许修改房价
            var n_i_allow_update_room_price = this.TzxCheckBoxAllowUpdateRoomPrice.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            // This flag does not depend on the surcharge settings; its place in the sequence only
            // affects which keys are already written if an earlier write fails.
            if (n_i_allow_update_room_price != m_i_allow_update_room_price)
            {
                m_i_allow_update_room_price = n_i_allow_update_room_price;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_allow_update_room_price, n_i_allow_update_room_price.ToString());
            }
            //节假日（含周末）房价上浮
            var n_i_enabled_holidays_room_price = this.TzxCheckBoxHoildaysRoomPrice.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            // The holiday flag is saved before the range list, so the flag can be stored even if
            // adding or deleting ranges then fails.
            if (n_i_enabled_holidays_room_price != m_i_enabled_holidays_room_price)
            {
                m_i_enabled_holidays_room_price = n_i_enabled_holidays_room_price;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_holidays_room_price, n_i_enabled_holidays_room_price.ToString());
            }


            //新增：节假日记录数据
            if (this.HolidaysDataLists != null && this.HolidaysDataLists.Count > 0)
            {
                // Every row with pk 0 is treated as new and inserted; rows with a pk come from
                // storage and are not written again here.
                foreach (var item in this.HolidaysDataLists)
                {
                    if (item.pk == 0)
                    {
                        GuestRoomManager.Instance.AddHolidaysTime(item);
                    }
                }
            }

            //删除：节假日记录数据
            if (this.delHolidaysDataLists != null && this.delHolidaysDataLists.Count > 0)
            {
                // DeleteHolidaysTime queues only rows that already have a pk, and this loop checks
                // pk > 0 again before deleting by key.
                foreach (var item in this.delHolidaysDataLists)
                {
                    if (item.pk > 0)
                    {
                        // Deletion uses only the pk; the other fields of the queued row are not
                        // used.
                        GuestRoomManager.Instance.DeleteHolidaysTime(item.pk);
                    }
                }
            }
        }

        /// <summary>
        /// 添加节假日
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddHolidaysTime(object sender, RoutedEventArgs e)
        {
            //开始区间必须小于等于 结束区间
            if (dtpStartDate.SelectedDateTime.Date > dtpEndDate.SelectedDateTime.Date)
            {
                // Only the date parts are compared, so the time of day is ignored, and a start
                // equal to the end is accepted as a single-day range.
                MessageBoxHelper.Show("开始区间必须小于等于 结束区间！", "信息提示");
                return;
            }
            else
            {
                //开始日期最小不能跟已有的结束日期有交集；结束日期最大不能跟已有的开始日期有交集
                foreach (var item in HolidaysDataLists)
                {
                    // An existing range is passed over only when it lies wholly after the new end
                    // or wholly before the new start; anything else shares at least one day.
                    // Example: existing days 1–3, new days 3–5; 1 > 5 is false and 3 < 3 is false,
                    // so the new range is rejected, because a shared boundary day counts as
                    // overlap.
                    if (item.t_start_time.Value.Date > dtpEndDate.SelectedDateTime.Date ||
                        item.t_end_time.Value.Date < dtpStartDate.SelectedDateTime.Date)
                    {
                        continue;
                    }
                    // The first overlapping range stops the loop, and the new range is not added.
                    MessageBoxHelper.Show("开始 / 结束日期已经设置过，不能设置交集！", "信息提示");
                    return;
                }
            }
            //保存新加的记录
            guest_room_holidays_time newTime = new guest_room_holidays_time();
            // The signed-in user's pk and name are stored on the new row as its operator.
            newTime.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            newTime.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            // The full picker values are stored, including the time of day, even though the checks
            // above looked only at the dates.
            newTime.t_start_time = dtpStartDate.SelectedDateTime;
            newTime.t_end_time = dtpEndDate.SelectedDateTime;
            // The row exists only in memory with no pk yet; nothing reaches storage until
            // windowSave calls saveBaseParameter.
            HolidaysDataLists.Add(newTime);

        }

        /// <summary>
        /// 删除当前选中的节假日
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteHolidaysTime(object sender, RoutedEventArgs e)
        {
            if (SelectHolidaysItem == null)
            {
                return;
            }
            // A stored row is queued for deletion on save. A row added in this session has no pk
            // and is simply dropped, so it is never inserted.
            if (SelectHolidaysItem.pk > 0)
            {
                delHolidaysDataLists.Add(SelectHolidaysItem);
            }
            // Only the in-memory list changes here; storage is untouched until saveBaseParameter
            // processes the queue.
            HolidaysDataLists.Remove(SelectHolidaysItem);
        }

        #region 门锁设置
        
        /// <summary>
        /// 加载客房门锁设置
        /// </summary>
        public void loadedGuestRoomHardware()
        {
            // As with the base loader, the first exception skips every later setting in this group
            // and is logged.
            try
            {
                //门锁设置：启用智能门锁
                m_i_enabled_door_lock = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_door_lock));
                this.TzxCheckBoxDoorLock.IsChecked = m_i_enabled_door_lock == 1 ? true : false;

                //门锁设置：智能门锁类型
                m_i_door_lock_type = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_lock_type));

                //门锁设置：前台门锁，读卡器通讯端口
                m_i_door_reader_comport = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_reader_comport));
                // A stored port of 0 leaves the combo as it is here; the port loaders called from
                // InitDoorLockComboBoxState read this key again and select it once they have
                // filled the list.
                if (m_i_door_reader_comport != 0)
                {
                    this.TzxComboComPort.SelectedIndex = m_i_door_reader_comport;
                }
                //门锁设置：启用门锁厂商记录当前房间门锁密码
                m_i_door_lock_type_save_local = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_lock_type_save_local));
                this.TzxCheckBoxDoorLockTypeSaveLocal.IsChecked = m_i_door_lock_type_save_local == 1 ? true : false;

                //门锁设置：退房即使消卡
                m_i_enabled_settle_accounts_cancel_card = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_settle_accounts_cancel_card));
                this.TzxCheckBoxSettleAccountsCancelCard.IsChecked = m_i_enabled_settle_accounts_cancel_card == 1 ? true : false;

                //门锁设置：开启门锁防锁卡功能
                m_i_open_antilock_card = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_open_antilock_card));
                this.TzxCheckBoxAntiLockCard.IsChecked = m_i_open_antilock_card == 1 ? true : false;
                //门锁设置：入住登记是否弹出系统门卡界面
                m_i_enabled_check_in_popup_system_door_card = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_check_in_popup_system_door_card));
                this.TzxCheckBoxCheckInPopupSystemDoorCard.IsChecked = m_i_enabled_check_in_popup_system_door_card == 1 ? true : false;
                //门锁设置：门锁饭店唯一编码
                m_i_hotel_unique_code = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code);
                this.TextBoxHotelCode.Text = m_i_hotel_unique_code;


                //门锁设置：启用身份证门锁设置
                m_i_enabled_identity_card_scan_function = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_identity_card_scan_function));
                this.TzxCheckBoxIdentityCardScanFunction.IsChecked = m_i_enabled_identity_card_scan_function == 1 ? true : false;
                // Adds the scanner option to the combo, and the stored scanner type below is used
                // directly as the combo index.
                this.TzxComboBoxIdentityCardScanisterType.Items.Add("启用自动扫描功能");

                //门锁设置：身份证门锁类型
                m_i_identity_card_scanister_type = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_identity_card_scanister_type));
                // The stored integer is applied as a position, not a value, so it stays meaningful
                // only while the order of the combo entries stays the same.
                this.TzxComboBoxIdentityCardScanisterType.SelectedIndex = m_i_identity_card_scanister_type;
            }
            catch (Exception ex)
            {
                // Logged in the same way as the base loader; the error is not shown to the user.
                var msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "加载客房门锁设置异常！异常信息：" + msg, ex);
            }
        }

        /// <summary>
        /// 保存客房门锁设置
        /// </summary>
        public void saveGuestRoomHardware()
        {
            //门锁设置：启用智能门锁
            var n_i_enabled_door_lock = this.TzxCheckBoxDoorLock.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            // Switching the lock off here only stores the flag; the stored lock type and port
            // below are left alone when no type is selected.
            if (n_i_enabled_door_lock != m_i_enabled_door_lock)
            {
                m_i_enabled_door_lock = n_i_enabled_door_lock;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_door_lock, n_i_enabled_door_lock.ToString());
            }

            //门锁设置：智能门锁类型
            if (this.TzxComboBoxDoorLockType.SelectedValue != null)
            {
                // This block runs only when a type is selected. After CloseDoorLock clears
                // ItemsSource, SelectedValue is null, so the stored type and port keep their
                // previous values.
                var n_i_door_lock_type = 0;
                // SelectedValue comes from the iLockType column of the selected row; if it does
                // not parse, TryParse leaves 0, which is then compared and possibly stored.
                int.TryParse(this.TzxComboBoxDoorLockType.SelectedValue.ToString(), out n_i_door_lock_type);
                if (n_i_door_lock_type != m_i_door_lock_type)
                {
                    m_i_door_lock_type = n_i_door_lock_type;
                    GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_lock_type, n_i_door_lock_type.ToString());
                }

                // Only these two lock types use the reader port, so for any other type the stored
                // port key is not touched.
                if (n_i_door_lock_type == (int)DoorCardLockType.TemicRFLock || n_i_door_lock_type == (int)DoorCardLockType.VKYMRFLock)
                {
                    //前台门锁，读卡器通讯端口
                    var n_i_door_reader_comport = this.TzxComboComPort.SelectedIndex;
                    // The port is stored as the list position: COM3 or USdisk3 is index 2. With
                    // nothing selected the index is -1, which the loaders' >= 0 check ignores on
                    // the next load.
                    if (n_i_door_reader_comport != m_i_door_reader_comport)
                    {
                        m_i_door_reader_comport = n_i_door_reader_comport;
                        GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_reader_comport, n_i_door_reader_comport.ToString());
                    }
                }
            }
            //门锁设置：启用门锁厂商记录当前房间门锁密码
            var n_i_door_lock_type_save_local = this.TzxCheckBoxDoorLockTypeSaveLocal.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            // The remaining door lock flags use the same 1/0 compare-then-write rule.
            if (n_i_door_lock_type_save_local != m_i_door_lock_type_save_local)
            {
                m_i_door_lock_type_save_local = n_i_door_lock_type_save_local;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_lock_type_save_local, n_i_door_lock_type_save_local.ToString());
            }
            //门锁设置：退房即使消卡
            var n_i_enabled_settle_accounts_cancel_card = this.TzxCheckBoxSettleAccountsCancelCard.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_enabled_settle_accounts_cancel_card != m_i_enabled_settle_accounts_cancel_card)
            {
                m_i_enabled_settle_accounts_cancel_card = n_i_enabled_settle_accounts_cancel_card;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_settle_accounts_cancel_card, n_i_enabled_settle_accounts_cancel_card.ToString());
            }
            //开启门锁防锁卡功能
            var n_i_open_antilock_card = this.TzxCheckBoxAntiLockCard.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_open_antilock_card != m_i_open_antilock_card)
            {
                m_i_open_antilock_card = n_i_open_antilock_card;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_open_antilock_card, n_i_open_antilock_card.ToString());
            }
            //门锁设置：入住登记是否弹出系统门卡界面
            var n_i_enabled_check_in_popup_system_door_card = this.TzxCheckBoxCheckInPopupSystemDoorCard.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_enabled_check_in_popup_system_door_card != m_i_enabled_check_in_popup_system_door_card)
            {
                m_i_enabled_check_in_popup_system_door_card = n_i_enabled_check_in_popup_system_door_card;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_check_in_popup_system_door_card, n_i_enabled_check_in_popup_system_door_card.ToString());
            }
            //门锁设置：门锁饭店唯一编码
            var n_i_hotel_unique_code = this.TextBoxHotelCode.Text;
            // A plain string comparison, so any text change, including added whitespace, counts as
            // a change and is written as typed.
            if (m_i_hotel_unique_code != n_i_hotel_unique_code)
            {
                m_i_hotel_unique_code = n_i_hotel_unique_code;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code, n_i_hotel_unique_code);
            }

            //启用身份证门锁设置
            var n_i_enabled_identity_card_scan_function = this.TzxCheckBoxIdentityCardScanFunction.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_enabled_identity_card_scan_function != m_i_enabled_identity_card_scan_function)
            {
                m_i_enabled_identity_card_scan_function = n_i_enabled_identity_card_scan_function;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_identity_card_scan_function, n_i_enabled_identity_card_scan_function.ToString());
            }
            //身份证扫描类型
            var n_i_identity_card_scanister_type = this.TzxComboBoxIdentityCardScanisterType.SelectedIndex;
            // Stored as the combo position, matching how loadedGuestRoomHardware applies it.
            if (n_i_identity_card_scanister_type != m_i_identity_card_scanister_type)
            {
                m_i_identity_card_scanister_type = n_i_identity_card_scanister_type;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_identity_card_scanister_type, n_i_identity_card_scanister_type.ToString());
            }
        }

        /// <summary>
        /// 房间与门锁生产厂商的关联关系设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoorLockSetting(object sender, RoutedEventArgs e)
        {
            // Opens the room-to-lock mapping window modally, owned by
            // PublicVariables.CurrentWindow; this handler waits until it closes and reads nothing
            // back.
            RoomRelevanceDoorLockWindow roomRelevanceDoorLockWindow = new RoomRelevanceDoorLockWindow();
            roomRelevanceDoorLockWindow.Owner = PublicVariables.CurrentWindow;
            roomRelevanceDoorLockWindow.ShowDialog();
        }

        /// <summary>
        /// 读卡器通讯串口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PortSetting(object sender, RoutedEventArgs e)
        {
            // Testing the port needs a selected lock type to know which driver to set up.
            if (this.TzxComboBoxDoorLockType.SelectedValue == null)
            {
                return;
            }
            // The combo position becomes the port number passed to InitPort; COM1 is index 0.
            var n_i_door_reader_comport = this.TzxComboComPort.SelectedIndex;
            var n_i_door_lock_type = 0;
            int.TryParse(this.TzxComboBoxDoorLockType.SelectedValue.ToString(), out n_i_door_lock_type);
            if (n_i_door_lock_type == (int)DoorCardLockType.TemicRFLock)
            {
                // CurrentDoorCardLockType is set through the class name, so the choice is static
                // and applies outside this window. For any type other than these two, it keeps its
                // previous value.
                SmartDoorCardLockManagment.CurrentDoorCardLockType = DoorCardLockType.TemicRFLock;
            }
            else if (n_i_door_lock_type == (int)DoorCardLockType.VKYMRFLock)
            {
                SmartDoorCardLockManagment.CurrentDoorCardLockType = DoorCardLockType.VKYMRFLock;
            }
            SmartDoorCardLockManagment.InitPort(n_i_door_reader_comport);
            // Only the result of InitUSPort decides which message is shown.
            bool bResult = SmartDoorCardLockManagment.InitUSPort();
            if (bResult)
            {
                if (n_i_door_lock_type == (int)DoorCardLockType.TemicRFLock)
                {
                    // After a successful test, the Temic port is closed again, while the VKYM port
                    // is left as InitUSPort left it.
                    SmartDoorCardLockManagment.CloseUSPort();
                }
                MessageBoxHelper.Show("门锁读卡器通讯端口配置成功！", "信息提示");
            }
            else
            {
                MessageBoxHelper.Show("门锁读卡器通讯端口配置失败！", "信息提示");
            }
        }

        /// <summary>
        /// 初始化门锁Combobox列表
        /// </summary>
        private void InitDoorLockComboBoxState()
        {
            try
            {
                // The lock types come first from a cloud-side DataTable; only when it is null or
                // has no rows does the code build rows from the DoorCardLockType enum, filtered by
                // a list of supported type ids.
                DataTable dtSmartDoorCardLockType = CloudServerHelper.GetSmartDoorCarkLockListDataTable();
                if (dtSmartDoorCardLockType == null || dtSmartDoorCardLockType.Rows.Count == 0)
                {
                    // The list holds integer lock type values, which are matched against the enum
                    // below.
                    var list = CloudServerHelper.GetSmartDoorCardLockList();
                    Array myLockTypes = Enum.GetValues(typeof(DoorCardLockType));
                    // An empty or null list returns before the combo is set up, so the type combo
                    // keeps whatever source it had.
                    if (list == null || list.Count == 0) { return; }
                    // Walks every enum value in declaration order and keeps those whose integer
                    // value is in the list, so the combo order follows the enum, not the list.
                    foreach (var item in myLockTypes)
                    {
                        var _v = (int)item;
                        bool isContain = list.Contains(_v);
                        if (!isContain) { continue; }
                        var strDesc = VeltaVia.Modules.Enums.EnumsHelper.NetEnumHelper.DescriptionAttr((DoorCardLockType)item);
                        DataRow newRow = dtSmartDoorCardLockType.NewRow();
                        // Column 0 takes the description and column 1 the integer value; the paths
                        // set below name them strLockType and iLockType, so the table's columns
                        // must carry those names for the display text and SelectedValue to work.
                        newRow[0] = strDesc;
                        newRow[1] = (int)item;
                        dtSmartDoorCardLockType.Rows.Add(newRow);
                    }
                }
                TzxComboBoxDoorLockType.SelectedValuePath = "iLockType";
                TzxComboBoxDoorLockType.DisplayMemberPath = "strLockType";
                if (dtSmartDoorCardLockType != null && dtSmartDoorCardLockType.Rows.Count > 0)
                {
                    TzxComboBoxDoorLockType.ItemsSource = dtSmartDoorCardLockType.AsDataView();
                    // Selects the loaded type by value; if no row has that value, the combo shows
                    // no selection and windowSave will block saving while the door lock is on.
                    TzxComboBoxDoorLockType.SelectedValue = m_i_door_lock_type;
                    // The port combo and test button are shown and filled only for the two RF
                    // types; for other types their visibility is not changed here.
                    if (m_i_door_lock_type == (int)DoorCardLockType.TemicRFLock)
                    {
                        this.TzxComboComPort.Visibility = Visibility.Visible;
                        this.buttonPortSetting.Visibility = Visibility.Visible;
                        LoadDoorLockComPort();
                    }
                    else if (m_i_door_lock_type == (int)DoorCardLockType.VKYMRFLock)
                    {
                        this.TzxComboComPort.Visibility = Visibility.Visible;
                        this.buttonPortSetting.Visibility = Visibility.Visible;
                        LoadYMUSComPort();
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                // Logged in the same way as the other loaders.
                LogHelper.WriteErrorLog(GetType(), "加载客房基础参数设置异常！异常信息：" + msg, ex);
            }
        }
        #endregion

        #region 退房设置
        /// <summary>
        /// 加载退房设置
        /// </summary>
        public void loadedGuestRoomCheckOut()
        {
            try
            {
                // Each check-out time is stored as text. An empty value keeps the field's
                // initializer and leaves the picker alone, and a non-empty value is parsed with
                // Convert.ToDateTime.
                var t_default_check_out_time = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_default_check_out_time);
                if (!string.IsNullOrEmpty(t_default_check_out_time))
                {
                    m_t_default_check_out_time = t_default_check_out_time;
                    // A value Convert.ToDateTime cannot parse throws, and the catch then skips
                    // every check-out setting after it.
                    this.dtpCheckOutDate.SelectedDateTime = Convert.ToDateTime(m_t_default_check_out_time);
                }

                m_i_enabled_check_out_remind = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_check_out_remind));
                this.TzxCheckBoxCheckOutRemind.IsChecked = m_i_enabled_check_out_remind == 1 ? true : false;

                // The field's initializer of 5 is replaced by whatever the conversion returns, and
                // the text box shows that number.
                m_i_check_out_time_insufficient_minute_remind = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_check_out_time_insufficient_minute_remind));
                this.TextBoxCheckOutRemindTime.Text = m_i_check_out_time_insufficient_minute_remind.ToString();

                var t_kt_exceed_time_add_day = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_kt_exceed_time_add_day);
                if (!string.IsNullOrEmpty(t_kt_exceed_time_add_day))
                {
                    m_t_kt_exceed_time_add_day = t_kt_exceed_time_add_day;
                    // The KT and both TF times follow the same empty-check and parse rule as the
                    // default check-out time.
                    this.dtpKFDate.SelectedDateTime = Convert.ToDateTime(m_t_kt_exceed_time_add_day);
                }
                var t_tf_exceed_time_add_half_day = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_tf_exceed_time_add_half_day);
                if (!string.IsNullOrEmpty(t_tf_exceed_time_add_half_day))
                {
                    m_t_tf_exceed_time_add_half_day = t_tf_exceed_time_add_half_day;
                    this.dtpTFHalfDaysDate.SelectedDateTime = Convert.ToDateTime(m_t_tf_exceed_time_add_half_day);
                }
                var t_tf_exceed_time_add_day = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_tf_exceed_time_add_day);
                if (!string.IsNullOrEmpty(t_tf_exceed_time_add_day))
                {
                    m_t_tf_exceed_time_add_day = t_tf_exceed_time_add_day;
                    this.dtpTFDaysDate.SelectedDateTime = Convert.ToDateTime(m_t_tf_exceed_time_add_day);
                }

                var v_grace_time = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.v_grace_time);
                if (!string.IsNullOrEmpty(v_grace_time))
                {
                    m_v_grace_time = v_grace_time;
                    // The grace time is kept and shown as raw text, with no parsing.
                    this.TextBoxCheckGraceTime.Text = m_v_grace_time;
                }
            }
            catch (Exception ex)
            {
                var msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "加载退房设置异常！异常信息：" + msg, ex);
            }
        }

        /// <summary>
        /// 保存退房设置
        /// </summary>
        public void saveGuestRoomCheckOut()
        {
            // DateTime.ToString uses the current culture's format, so the text can differ from the
            // stored string even for the same time; in that case it is written, and later compares
            // use the new text.
            var n_t_default_check_out_time = this.dtpCheckOutDate.SelectedDateTime.ToString();
            if (n_t_default_check_out_time != m_t_default_check_out_time)
            {
                m_t_default_check_out_time = n_t_default_check_out_time;
                // The value is already a string, so ToString returns it unchanged.
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.t_default_check_out_time, n_t_default_check_out_time.ToString());
            }


            var n_i_enabled_check_out_remind = this.TzxCheckBoxCheckOutRemind.IsChecked.GetValueOrDefault() == true ? 1 : 0;
            if (n_i_enabled_check_out_remind != m_i_enabled_check_out_remind)
            {
                m_i_enabled_check_out_remind = n_i_enabled_check_out_remind;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_check_out_remind, n_i_enabled_check_out_remind.ToString());
            }

            // The minute value is read from InputValue, while the loader writes to Text.
            var n_i_check_out_time_insufficient_minute_remind = Convert.ToInt32(TextBoxCheckOutRemindTime.InputValue);
            if (n_i_check_out_time_insufficient_minute_remind != m_i_check_out_time_insufficient_minute_remind)
            {
                m_i_check_out_time_insufficient_minute_remind = n_i_check_out_time_insufficient_minute_remind;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_check_out_time_insufficient_minute_remind, n_i_check_out_time_insufficient_minute_remind.ToString());
            }

            // The KT and TF times use the same culture-formatted string compare as the default
            // check-out time.
            var n_t_kt_exceed_time_add_day = this.dtpKFDate.SelectedDateTime.ToString();
            if (n_t_kt_exceed_time_add_day != m_t_kt_exceed_time_add_day)
            {
                m_t_kt_exceed_time_add_day = n_t_kt_exceed_time_add_day;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.t_kt_exceed_time_add_day, n_t_kt_exceed_time_add_day.ToString());
            }

            var n_t_tf_exceed_time_add_half_day = this.dtpTFHalfDaysDate.SelectedDateTime.ToString();
            if (n_t_tf_exceed_time_add_half_day != m_t_tf_exceed_time_add_half_day)
            {
                m_t_tf_exceed_time_add_half_day = n_t_tf_exceed_time_add_half_day;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.t_tf_exceed_time_add_half_day, n_t_tf_exceed_time_add_half_day.ToString());
            }

            var n_t_tf_exceed_time_add_day = this.dtpTFDaysDate.SelectedDateTime.ToString();
            if (n_t_tf_exceed_time_add_day != m_t_tf_exceed_time_add_day)
            {
                m_t_tf_exceed_time_add_day = n_t_tf_exceed_time_add_day;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.t_tf_exceed_time_add_day, n_t_tf_exceed_time_add_day.ToString());
            }

            // The grace time is compared and stored as raw text, in the same way it was loaded.
            var n_v_grace_time = TextBoxCheckGraceTime.Text;
            if (m_v_grace_time != n_v_grace_time)
            {
                m_v_grace_time = n_v_grace_time;
                GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.v_grace_time, n_v_grace_time);
            }
        }

        #endregion



        /// <summary>
        /// 启用门锁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EnabelDoorLock(object sender, RoutedEventArgs e)
        {
            // The combo is rebuilt from the cloud source and reselected using m_i_door_lock_type,
            // which is the loaded or last saved type, not any unsaved pick.
            InitDoorLockComboBoxState();

        }

        /// <summary>
        /// 停用智能门锁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseDoorLock(object sender, RoutedEventArgs e)
        {
            // With the source cleared, SelectedValue becomes null, so a later save leaves the
            // stored type and port unchanged, and the SelectionChanged handler returns early.
            TzxComboBoxDoorLockType.ItemsSource = null;
        }

        /// <summary>
        /// 加载旧门锁com端口列表
        /// </summary>
        void LoadDoorLockComPort()
        {
            // The list is cleared and refilled with nine entries, where position i-1 is COM i; a
            // stored 2 selects COM3.
            this.TzxComboComPort.Items.Clear();
            for (int i = 1; i <= 9; i++)
            {
                this.TzxComboComPort.Items.Add("COM" + i.ToString());
            }
            //选中适配的COM口
            m_i_door_reader_comport = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_reader_comport));
            // A stored 0 selects the first entry, COM1, after this list is filled.
            if (m_i_door_reader_comport >= 0)
            {
                // The key is read again just above, so an unsaved port choice is replaced by the
                // stored one each time this list reloads.
                this.TzxComboComPort.SelectedIndex = m_i_door_reader_comport;
            }

        }

        /// <summary>
        /// 加载新门锁USdisk端口列表
        /// </summary>
        void LoadYMUSComPort()
        {
            // The same nine positions are labelled USdisk here. Both lock types share one stored
            // port key, so switching types keeps the index but changes its label.
            this.TzxComboComPort.Items.Clear();
            for (int i = 1; i <= 9; i++)
            {
                this.TzxComboComPort.Items.Add("USdisk" + i.ToString());
            }

            //选中适配的COM口
            m_i_door_reader_comport = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_reader_comport));
            if (m_i_door_reader_comport >= 0)
            {
                // The value is re-read from storage as in LoadDoorLockComPort, so a pending port
                // pick is lost when the type changes.
                this.TzxComboComPort.SelectedIndex = m_i_door_reader_comport;
            }

        }

        /// <summary>
        /// 门锁类型选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxComboBoxDoorLockType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before this named field
            // is assigned, hence the null guard.
            if (this.TzxComboBoxDoorLockType == null)
            {
                return;
            }
            // SelectedValue is null when nothing is selected or the source was cleared by
            // CloseDoorLock; nothing is shown or hidden in that case.
            if (this.TzxComboBoxDoorLockType.SelectedValue == null)
            {
                return;
            }

            var n_i_door_lock_type = 0;
            int.TryParse(this.TzxComboBoxDoorLockType.SelectedValue.ToString(), out n_i_door_lock_type);
            // For the two RF types the port list is refilled, with the stored index reselected,
            // and then shown. Every other type hides the port combo and test button; Hidden keeps
            // their layout space.
            if (n_i_door_lock_type == (int)DoorCardLockType.TemicRFLock || n_i_door_lock_type == (int)DoorCardLockType.VKYMRFLock)
            {
                if (n_i_door_lock_type == (int)DoorCardLockType.TemicRFLock)
                {
                     //列出门锁通讯端口
                    LoadDoorLockComPort();
                }
                else
                {
                    //列出门锁通讯端口
                    LoadYMUSComPort();
                }
                
                this.TzxComboComPort.Visibility = Visibility.Visible;
                this.buttonPortSetting.Visibility = Visibility.Visible;
            }
            else
            {
                this.TzxComboComPort.Visibility = Visibility.Hidden;
                this.buttonPortSetting.Visibility = Visibility.Hidden;
            }
        }
    }
}
