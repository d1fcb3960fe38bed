/*
 * Expires and announces reservations on a one-minute process-wide timer, then turns a confirmed
 * reminder into an opened room with a bill order. Each tick first marks reservations whose time
 * plus i_ycfz minutes has passed as status 5. It then reloads the reminder settings and loads the
 * reservations from now to one hour ahead, or to the end of the day. For each one in status 1 that
 * is close enough, the room is linked in DicReserveInfo and moved from status 0 to 4, and a
 * topmost notification window may open on the main window's dispatcher, limited by m_TimeOutHt and
 * m_NotifyTimePair. The window's open-desk action creates the order, copies the reservation items
 * into prestore items, prints, uploads, and sets the room to status 1 and the reservation to
 * status 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.ReserveManagement;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Modules.ItemsManager;
using GarviTro.BLL.BaseDataManagement;
using System.Windows.Threading;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using QuaviNex.Common;
using ElmeVia.Modules.PrintManagerHelper;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.BossManagerment;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules;
using VeltaVia.Views.FrontDeskViews.AppointmentManage;
using GarviTro.Common;
using ElmeVia.Modules.WebManager;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ReserveManager
{
    /// <summary>
    /// All members are static, so the maps, window list and settings below are shared by the timer
    /// thread and the UI callbacks for the life of the process.
    /// </summary>
    class CustomServicePackageManager
    {
        /// <summary>
        /// Timer period in milliseconds: 60 * 1000 = 60000, one minute between ticks.
        /// </summary>
        static int m_MaintainTime = 60 * 1000;

        /// <summary>
        /// Kept as a string in m_MaintainAvailableTime and parsed on each read. It reads 60 until
        /// something is assigned. Assigning 30.5 stores "30.5" and reads back 30.5.
        /// </summary>
        public static decimal MaintainAvailableTime
        {
            get
            {
                if (m_MaintainAvailableTime == null)
                {
                    return 60;
                }
                return decimal.Parse(m_MaintainAvailableTime);
            }
            set
            {
                m_MaintainAvailableTime = value.ToString();
            }
        }

        /// <summary>
        /// A non-null value means maintenance has started, which stops MaintainCustomPackage from
        /// creating a second timer. Holding the reference in a static field also keeps the
        /// System.Threading.Timer from being garbage collected.
        /// </summary>
        static System.Threading.Timer m_Timer = null;

        static String m_MaintainAvailableTime = null;
        /// <summary>
        /// Maps a room number to the reservation shown on that room, one reservation per room.
        /// UpdateRoomInfoModel adds or replaces entries. Expiry, a status other than 1, and opening
        /// the room remove them.
        /// </summary>
        public static Dictionary<string, base_reservation_info> DicReserveInfo = new Dictionary<string, base_reservation_info>();
        /// <summary>
        /// Notification windows currently open, in the order they were shown.
        /// getAppointNotifyTopPos reads their TopFrom values to stack new windows, and the Closed
        /// handler removes each one.
        /// </summary>
        public static List<AppointNotificationWindow> m_NotifyWindows = new List<AppointNotificationWindow>();

        /// <summary>
        /// Keyed by reservation number v_no. While a key is present, ModifyReserveToRoomInfoModel
        /// returns early for that reservation, so a second window is not opened. The key is removed
        /// when its window closes or when a reminder is skipped.
        /// </summary>
        static Dictionary<String, base_reservation_info> m_TimeOutHt = new Dictionary<String, base_reservation_info>();

        /// <summary>
        /// Keyed by reservation pk, holding the time of the last shown reminder for the
        /// repeat-interval check. The shown code only adds or updates entries.
        /// </summary>
        static Dictionary<int, DateTime> m_NotifyTimePair = new Dictionary<int, DateTime>();

        /// <summary>
        /// These four values are defaults used until the first tick, which overwrites them from the
        /// device settings. A value of 1 here allows reminder windows on the timer path.
        /// </summary>
        static int isNativeNotUpload = 1;
        /// <summary>
        /// Minutes before the reservation time from which a timer reminder may first appear.
        /// </summary>
        static int appointment_reminder_advance_minutes = 5;
        /// <summary>
        /// Minimum minutes between repeated timer reminders for the same reservation.
        /// </summary>
        static int appointment_reminder_count = 1;
        /// <summary>
        /// A value of 1 widens each tick's query window from one hour to the end of the current
        /// day.
        /// </summary>
        static int show_next_hour_reminder = 0;

        /// <summary>
        /// 设置维持预约全局方法
        /// </summary>
        public static bool MaintainCustomPackage()
        {
            // Both paths return false, so the result does not show whether a timer was started.
            bool returnValue = false;
            // A second call returns without touching the running timer. The timer is created with
            // a due time of 0, so the first callback runs at once on a thread-pool thread, and
            // then every m_MaintainTime milliseconds.
            if (m_Timer != null)
            {
                return returnValue;
            }

            //每隔一分钟请求一次信息，主要让预约失效
            m_Timer = new System.Threading.Timer(ReserveCallBackMethod, null, 0, m_MaintainTime);

            return returnValue;
        }

        /// <summary>
        /// A reservation expires when t_yd_time plus i_ycfz minutes is earlier than now. For
        /// example, 14:00 plus 30 gives 14:30, so a tick at 14:31 marks it. An expired reservation
        /// is saved with status 5, its room's entry leaves DicReserveInfo, and its number is
        /// uploaded when isBossAllowUpload allows it.
        /// </summary>
        public static void RequestReserveDDResult(object state)
        {
            DateTime requestTime = System.DateTime.Now;
            // The query time is taken once before the fetch; a null or empty result ends the pass.
            List<base_reservation_info> urgentList = GarviTro.BLL.ReserveManagement.ReserveManager.Instance.GetTimeAllKuiGuQiList(requestTime);

            if (urgentList == null || urgentList.Count == 0)
            {
                return;
            }

            // Placeholder only; each loop pass overwrites it with that item's own expiry time.
            DateTime orderBeginTime = System.DateTime.Now;

            foreach (var item in urgentList)
            {
                // Both t_yd_time and i_ycfz are read through .Value, so each returned item must
                // have them set, or an InvalidOperationException stops the rest of the pass.
                orderBeginTime = item.t_yd_time.Value;
                orderBeginTime = orderBeginTime.AddMinutes((double)(item.i_ycfz.Value));
                // Each item is compared with a fresh DateTime.Now rather than requestTime.
                if (orderBeginTime < System.DateTime.Now)
                {
                    item.i_yd_order_status = 5;
                    GarviTro.BLL.ReserveManagement.ReserveManager.Instance.UpdateReservationInfo(item);
                    // Removes whatever reservation is held under that room number, not only this
                    // one.
                    if (DicReserveInfo.ContainsKey(item.v_room_no))
                    {
                        DicReserveInfo.Remove(item.v_room_no);
                    }
                    // The upload carries only the reservation number v_no.
                    if (WebServiceManager.Instance.isBossAllowUpload())
                    {
                        WebServiceManager.Instance.BossReservationInfo(item.v_no);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Expiry runs first, so reservations that have just lapsed
        /// are at status 5 before the reminder pass. The settings are then reloaded, so changes
        /// made in the parameter screens apply from the next tick.
        /// </summary>
        public static void ReserveCallBackMethod(object state)
        {
            RequestReserveDDResult(null);
            //读取参数
            isNativeNotUpload = DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_native_appointment_remind));
            appointment_reminder_advance_minutes = DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_remind_time));
            appointment_reminder_count = DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_remind_time_interval));
            show_next_hour_reminder = DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_appointment_show_home));
            
            
            // With the default window, a tick at 10:15 queries 10:15 to 11:15. With
            // show_next_hour_reminder set to 1 it queries 10:15 to 23:59:59 the same day. At 23:30
            // the default window reaches 00:30 the next day, while the end-of-day option stops at
            // 23:59:59.
            DateTime startTime = DateTime.Now;
            DateTime endTime = DateTime.Now.AddHours(1);
            if(show_next_hour_reminder==1){
                //调整的时间跨度为当天结束
                DateTime dtEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
                endTime = dtEnd;
            }
            // An empty or null result skips the per-item pass for this tick.
            List<base_reservation_info> list = GarviTro.BLL.ReserveManagement.ReserveManager.Instance.getAllDdxxListByCondition(startTime, endTime);
            if (list == null || list.Count == 0)
            {
                return;
            }
            // Every item takes the non-forced path, so the reminder settings and interval throttle
            // apply.
            foreach (base_reservation_info item in list)
            {
                ModifyReserveToRoomInfoModel(item);
            }
        }

        /// <summary>
        /// The checks run in order: null, status, the lead time i_tqylfz, room lookup, and an
        /// already open reminder. Only after these is the room linked and a window considered. With
        /// forceShowNotification true, the window opens without the reminder settings and interval
        /// checks.
        /// </summary>
        public static void ModifyReserveToRoomInfoModel(base_reservation_info model, bool forceShowNotification = false)
        {
            
            if (model == null)
            {
                return;
            }
            // 状态不为预约状态进行移除
            if (model.i_yd_order_status != 1)
            {
                // Any reservation not in status 1 drops its room's entry from DicReserveInfo and
                // is not announced.
                if (DicReserveInfo.ContainsKey(model.v_room_no))
                {
                    DicReserveInfo.Remove(model.v_room_no);
                }
                return;
            }
            // The cutoff is now plus i_tqylfz minutes. For example, at 13:00 with 30 the cutoff is
            // 13:30: a reservation at 13:45 is skipped, while 13:20, or one already past,
            // continues.
            DateTime currentTime = DateTime.Now;
            DateTime orderBeginTime = currentTime.AddMinutes((double)model.i_tqylfz.Value);
            if (model.t_yd_time > orderBeginTime)
            {
                return;
            }
            // The room is looked up by i_room_pk, and an unknown room ends the call.
            base_room_Info _CurrentRoom = RoomInfoManager.Instance.GetRoomInfoModel(model.i_room_pk.Value);
            if (_CurrentRoom == null)
            {
                return;
            }

            // A key already present in m_TimeOutHt means a window for this reservation is open, so
            // nothing is repeated.
            string _DicKey = model.v_no;
            if(m_TimeOutHt.ContainsKey(_DicKey))
            {
                return;
            }

            // The key is added before UpdateRoomInfoModel and before the throttle checks. This
            // means the room is linked and marked on every pass that reaches here, even when the
            // window is later suppressed and the key removed again.
            m_TimeOutHt.Add(_DicKey, model);
            UpdateRoomInfoModel(model);

            // The message shows the reservation number, its time and the room name.
            string msgText = string.Format("预约单号:{0}\t预约时间:{1}\t房台名称:{2}", model.v_no, model.t_yd_time.Value.ToString("yyyy-MM-dd hh:mm:ss"), model.v_room_name);
            msgText += "\n\n请根据实际情况及时确认开台，并引导客人到店消费";
            // Forced path: the m_TimeOutHt key stays until the window closes, and m_NotifyTimePair
            // is neither read nor updated.
            if (forceShowNotification)
            {
                //弹窗
                App.m_RoomTableModelFrontMainWindow?.Dispatcher.Invoke(() =>
                {
                    // Runs on the main window's UI thread through Dispatcher.Invoke, which blocks
                    // the calling thread until the window has been shown. WPF windows must be
                    // created on a dispatcher thread.
                    var appnotificationWindow = new AppointNotificationWindow(model, _CurrentRoom, msgText);
                    // The Tag holds the reservation number so AppnotificationWindow_Closed can
                    // remove the matching m_TimeOutHt key.
                    appnotificationWindow.Tag = model.v_no;
                    appnotificationWindow.Closed += AppnotificationWindow_Closed;
                    // The position is computed before the window joins m_NotifyWindows, so only
                    // the windows already open take part in the stacking.
                    appnotificationWindow.TopFrom = getAppointNotifyTopPos();
                    m_NotifyWindows.Add(appnotificationWindow);

                    // Clicking open-desk in the window calls openDeskHandle with this reservation
                    // and room.
                    appnotificationWindow.OpenDeskClick += openDeskHandle;
                
                    // The window gets an owner only when PublicVariables.CurrentWindow is set.
                    if (PublicVariables.CurrentWindow!=null){
                      appnotificationWindow.Owner=PublicVariables.CurrentWindow;
                    }
                    
                    appnotificationWindow.Topmost = true;
                    appnotificationWindow.Show();
                });
                return;
            }
            else
            {
                // With the setting at any value other than 1, the key is removed and no window
                // opens from the timer.
                if (isNativeNotUpload == 1)
                {
                    //判断预约时间和配置项
                    if (model.t_yd_time > DateTime.Now.AddMinutes((int)appointment_reminder_advance_minutes))
                    {
                        // For example, with 5 advance minutes at 13:00, a reservation at 13:10 is
                        // later than 13:05, so the key is removed and no window opens yet. From a
                        // tick after 13:05 it passes, and it must also have passed the i_tqylfz
                        // cutoff above.
                        m_TimeOutHt.Remove(_DicKey);
                        return;
                    }
                    //判断通知时间
                    if (m_NotifyTimePair.ContainsKey(model.pk))
                    {
                        // A repeat needs the last reminder time plus appointment_reminder_count
                        // minutes to be strictly earlier than now. For example, a reminder at
                        // 13:05 with a value of 1 allows a repeat only after 13:06. The stored
                        // time moves to now before the window opens.
                        if (m_NotifyTimePair[model.pk].AddMinutes((int)appointment_reminder_count) < DateTime.Now)
                        {
                            //可以继续通知
                            m_NotifyTimePair[model.pk] = DateTime.Now;
                        }
                        else
                        {
                            m_TimeOutHt.Remove(_DicKey);
                            return;
                        }
                    }
                    else
                    {
                        // The first reminder for a reservation pk records its time and always
                        // opens a window.
                        m_NotifyTimePair.Add(model.pk, DateTime.Now);
                    }

                    //弹窗
                   
                    App.m_RoomTableModelFrontMainWindow?.Dispatcher.Invoke(() =>
                    {
                        // Same window setup as the forced path: Tag, Closed handler, stacked
                        // position, owner and topmost.
                        var appnotificationWindow = new AppointNotificationWindow(model, _CurrentRoom, msgText);
                        appnotificationWindow.Tag = model.v_no;
                        appnotificationWindow.Closed += AppnotificationWindow_Closed;
                        appnotificationWindow.TopFrom = getAppointNotifyTopPos();
                        m_NotifyWindows.Add(appnotificationWindow);
                        appnotificationWindow.OpenDeskClick += openDeskHandle;
                   
                        if (PublicVariables.CurrentWindow!=null){
                         appnotificationWindow.Owner=PublicVariables.CurrentWindow;
                        }
                        
                        appnotificationWindow.Topmost = true;
                        appnotificationWindow.Show();
                    });

                    
                }
                else
                {
                    // Reminders switched off: the key is released so later passes can check again.
                    m_TimeOutHt.Remove(_DicKey);
                }
            }
        }

        /// <summary>
        /// The order is created first through markDDSuccess. Only when that returns true are the
        /// room set to status 1 and the reservation to status 2 and saved. Any exception is caught
        /// and discarded, so steps already saved before a failure remain.
        /// </summary>
        private static void openDeskHandle(base_reservation_info item, base_room_Info _CurrentRoom)
        {
            try
            {
                if (markDDSuccess(item, _CurrentRoom))
                {
                    // addBillOrderWithReserveInfo already set status 1 on this same room object;
                    // it is set again here and saved.
                    _CurrentRoom.i_status = 1;
                    RoomInfoManager.Instance.UpdateRoomInfo(_CurrentRoom);
                    item.i_yd_order_status = 2;

                    GarviTro.BLL.ReserveManagement.ReserveManager.Instance.UpdateReservationInfo(item);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only rooms in status 0 or 4 are touched. A room in status 0 takes the reservation's
        /// i_people, moves to status 4, is saved, and is reported through BossUpdateRoomInfo when
        /// allowed. The table list on the main window is refreshed on each call that gets past the
        /// first check.
        /// </summary>
        public static void UpdateRoomInfoModel(base_reservation_info baseInfo)
        {
            base_room_Info _CurrentRoom = RoomInfoManager.Instance.GetRoomInfoModel(baseInfo.i_room_pk.Value);
            if (_CurrentRoom == null || (!(_CurrentRoom.i_status == 0 || _CurrentRoom.i_status == 4)))
            {
                return;
            }

            // An entry is added when the room has none. It is replaced only when the held
            // reservation has the same pk. For example, if room A01 holds pk 7 and pk 9 arrives
            // for A01, the map keeps pk 7.
            if (!DicReserveInfo.ContainsKey(_CurrentRoom.v_no))
            {
                DicReserveInfo.Add(_CurrentRoom.v_no, baseInfo);
            }
            else if (DicReserveInfo[_CurrentRoom.v_no].pk == baseInfo.pk)
            {
                DicReserveInfo[_CurrentRoom.v_no] = baseInfo;
            }
            // A room already in status 4 is not saved or uploaded again, so repeated ticks do not
            // repeat this work.
            if (_CurrentRoom.i_status == 0)
            {
                _CurrentRoom.i_people = baseInfo.i_people;
                _CurrentRoom.i_status = 4;
                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(_CurrentRoom);

                //上传boss
                if (WebServiceManager.Instance.isBossAllowUpload())
                {
                    // The entry named v_room_no carries the room's pk, and v_reserve_no carries
                    // the reservation number.
                    Dictionary<string, object> bossRs = new Dictionary<string, object>();
                    bossRs.Add("v_room_no", _CurrentRoom.pk);
                    bossRs.Add("v_reserve_no", baseInfo.v_no);
                    string reserveStr = JsonHelper.ToJson(bossRs);
                    WebServiceManager.Instance.BossUpdateRoomInfo(reserveStr);
                }
            }
            // The refresh must run on the UI thread. When the main window is null, no refresh
            // happens.
            App.m_RoomTableModelFrontMainWindow?.Dispatcher.Invoke(new Action(() =>
            {
                App.m_RoomTableModelFrontMainWindow.UpdateTableInfoListUIControl();
            }));
        }

        /// <summary>
        /// Only rooms in status 0 or 4 can be opened. For these, a new order number is created, the
        /// order and items are built, and the number is stored in v_dd_no and saved with the
        /// reservation. Null arguments or any other status return false with nothing changed.
        /// </summary>
        public static bool markDDSuccess(base_reservation_info baseInfo, base_room_Info _CurrentRoom)
        {
            if (baseInfo == null || _CurrentRoom == null)
            {
                return false;
            }
            // _Id and ddNo end up holding the same new order number.
            string _Id = "";
            string ddNo = null;
            if (_CurrentRoom.i_status == 0 || _CurrentRoom.i_status == 4)
            {
                ddNo = OrderBillManager.createOrderNo();
                _Id = ddNo;
                // 首次开房
                addBillOrderWithReserveInfo(baseInfo, ddNo, _CurrentRoom);
                baseInfo.v_dd_no = _Id;
                GarviTro.BLL.ReserveManagement.ReserveManager.Instance.UpdateReservationInfo(baseInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The steps follow a fixed order. The order is saved with f_money 0, and then the room is
        /// saved with the order number and status 1. Items are added next, which look the room up
        /// by that order number. Finally the prestore items are printed and totalled, the room and
        /// order are saved again with the totals, the opening is uploaded, and the room's entry
        /// leaves DicReserveInfo.
        /// </summary>
        public static void addBillOrderWithReserveInfo(base_reservation_info baseInfo, string _OrderID, base_room_Info openRoomInfoModel)
        {
            //创建订单
            bill_order_data billOrderModel = new bill_order_data();
            // All four order timestamps share the one opening time.
            billOrderModel.t_open_room_time = DateTime.Now;
            billOrderModel.t_pay_time = billOrderModel.t_open_room_time;
            billOrderModel.t_return_back_time = billOrderModel.t_open_room_time;
            billOrderModel.t_start_time = billOrderModel.t_open_room_time;
            billOrderModel.i_status = 0;
            billOrderModel.v_room_name = openRoomInfoModel.v_name;
            billOrderModel.i_room_pk = openRoomInfoModel.pk;
            billOrderModel.v_mark = null;
            billOrderModel.i_yx_pk = baseInfo.i_salesman_pk;
            billOrderModel.v_yx_name = baseInfo.v_salesman_name;
            billOrderModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            billOrderModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            billOrderModel.i_people = baseInfo.i_people;
            billOrderModel.v_reserve_no = baseInfo.v_no;
            billOrderModel.i_wm_type = 0;
            billOrderModel.i_type = 0;
            billOrderModel.v_no = _OrderID;
            billOrderModel.i_room_type_pk = openRoomInfoModel.i_czlx_pk;
            billOrderModel.v_yx_name = baseInfo.v_salesman_name;

            // Starts at 0; the real amount is computed from the prestore items and saved later in
            // this method.
            billOrderModel.f_money = 0;
            billOrderModel.i_status = 0;
            billOrderModel.v_member_name = baseInfo.v_member_name;
            billOrderModel.i_member_pk = baseInfo.i_member_pk;

            List<bill_prestore_item> dds = null;
            decimal totalSheetsItemMoney;

            //开台默认计费规则
            openRoomInfoModel.i_jfgz_pk = openRoomInfoModel.i_mr_jfgz_pk;
            // The room's default billing rule becomes both its current rule and the order's rule.
            openRoomInfoModel.v_jfgz_name = openRoomInfoModel.v_mr_jfgz_name;
            billOrderModel.i_accounting_rules_pk = openRoomInfoModel.i_mr_jfgz_pk;
            billOrderModel.v_accounting_rules_name = openRoomInfoModel.v_mr_jfgz_name;
            // When a member pk is set, the name, number and card come from the member profile. If
            // the profile is missing, the name copied from the reservation stays.
            if (billOrderModel.i_member_pk > 0)
            {
                mem_data _tmpModel = MemberProfileManager.Instance.getZLModel((int)billOrderModel.i_member_pk);
                if (_tmpModel != null)
                {
                    billOrderModel.v_member_name = _tmpModel.v_name;
                    billOrderModel.v_member_no = _tmpModel.v_no;
                    billOrderModel.v_member_card = _tmpModel.v_card_no;
                }
            }
            // The opening user comes from PublicVariables.CurrentUser, which must be set before
            // this runs.
            billOrderModel.i_kt_type = 0;
            billOrderModel.v_kt_no = PublicVariables.CurrentUser.v_no;
            billOrderModel.v_kt_name = PublicVariables.CurrentUser.v_name;

            // Saved first so the order exists before items reference its number.
            GarviTro.BLL.BillsManagement.BillsManager.Instance.AddBillOrderData(billOrderModel);
            // 更新房间状态 
            openRoomInfoModel.v_dd_no = billOrderModel.v_no;
            // The room's running counters and amounts are reset for the new order, and the opening
            // room charge starts from f_mr_kt_room_money.
            openRoomInfoModel.i_status = 1;
            openRoomInfoModel.t_kaitai_time = billOrderModel.t_open_room_time;
            openRoomInfoModel.i_people = billOrderModel.i_people;
            openRoomInfoModel.i_op_status = 0;
            openRoomInfoModel.i_op_type = 0;
            openRoomInfoModel.f_dd_money = billOrderModel.f_money;
            openRoomInfoModel.i_ztjf = 0;
            openRoomInfoModel.i_jfsc = 0;
            openRoomInfoModel.i_ztsc = 0;
            openRoomInfoModel.f_zdxf_money = 0;
            openRoomInfoModel.f_sp_money = 0;
            openRoomInfoModel.i_fwf_ztsc = 0;
            openRoomInfoModel.f_room_money = 0;
            openRoomInfoModel.f_fwf_money = 0;
            openRoomInfoModel.f_kt_room_money = openRoomInfoModel.f_mr_kt_room_money;
            // Saved here so getCzzlLbModelByDDNo in addPrestoreItemWithReserveInfo can find the
            // room by its new order number.
            RoomInfoManager.Instance.UpdateRoomInfo(openRoomInfoModel);


            //添加项目
            addItemsWithReserveInfo(_OrderID, baseInfo, openRoomInfoModel);

            //打印预寄商品
            dds = BillsManager.Instance.GetPrestoreItemsDDModel(_OrderID, false);
            // Items still at i_op_status 0 are printed and then set to 1, so they are not printed
            // again; items built by addPrestoreItemWithReserveInfo start at 1. The print payload
            // carries the full dds list, not only goodItems.
            var goodItems = dds.Where(e => e.i_op_status == 0).ToList();
            if (goodItems != null && goodItems.Count > 0)
            {
                Dictionary<string, Object> dic1 = new Dictionary<string, Object>();
                dic1.Add("v_order_no", _OrderID);
                dic1.Add("prestore_item_list", dds);
                PrintManager.BeAlonePrint(JsonHelper.ToJson(dic1));
                PrintManager.GoodTypePrint(JsonHelper.ToJson(dic1));

                foreach (var item in goodItems)
                {
                    item.i_op_status = 1;
                    BillsManager.Instance.UpdatePrestoreItem(item);
                }
            }
            // The total covers every prestore item on the order. For example, items of 50 and 30
            // give 80, and with an opening room charge of 100 the room's f_dd_money and the
            // order's f_money become 180.
            totalSheetsItemMoney = dds.Sum(_e => _e.f_total_money.Value);

            openRoomInfoModel.f_sp_money = totalSheetsItemMoney;
            openRoomInfoModel.f_dd_money = openRoomInfoModel.f_sp_money + openRoomInfoModel.f_kt_room_money;
            RoomInfoManager.Instance.UpdateRoomInfo(openRoomInfoModel);

            billOrderModel.f_items_money = totalSheetsItemMoney;
            billOrderModel.f_money = openRoomInfoModel.f_dd_money;
            BillsManager.Instance.UpdateBillOrderData(billOrderModel);

            //上传boss
            if (WebServiceManager.Instance.isAllowUpload())
            {
                web_sjscjl zb = new web_sjscjl
                {
                    i_operator_pk = PublicVariables.CurrentUser.i_operator_pk,
                    v_operator_name = PublicVariables.CurrentUser.v_name,
                    i_status = 0
                };
                // Sent only when isAllowUpload allows it, a different check from the
                // isBossAllowUpload used elsewhere. The payload holds a new message id, message
                // type "0" and the order number.
                var dicBoss = new Dictionary<string, Object>();
                dicBoss.Add("message_id", BossManager.Instance.getMessageID());
                dicBoss.Add("message_type", "0");
                dicBoss.Add("v_order_no", billOrderModel.v_no);
                string strbill = JsonHelper.ToJson(dicBoss);

                WebServiceManager.Instance.BossOpenTableInfo(strbill);
            }

            //删除该房间的预约消息
            DicReserveInfo.Remove(openRoomInfoModel.v_no);
        }

        /// <summary>
        /// Nothing is added when the order number or reservation number is empty, or when the
        /// reservation has no items. For the three listed versions, a reservation holding exactly
        /// one service item (i_type 0) goes through the ServerUpdateWindow dialog. Every other case
        /// builds the items in bulk.
        /// </summary>
        public static void addItemsWithReserveInfo(string _OrderID, base_reservation_info baseInfo, base_room_Info openRoomInfoModel)
        {
            if (String.IsNullOrEmpty(_OrderID) || String.IsNullOrEmpty(baseInfo.v_no))
            {
                return;
            }
            List<base_reservation_Item> baseReserveItemList = GarviTro.BLL.ReserveManagement.ReserveManager.Instance.GetNoReservationItemModelList(baseInfo.v_no);
            if (baseReserveItemList == null || baseReserveItemList.Count == 0)
            {
                return;
            }

            // memberModel may be null; later steps only use it when it is set.
            mem_data memberModel = MemberProfileManager.Instance.getZLModel((int)baseInfo.i_member_pk);
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                //默认自动预约
                case GarviTro.VersionManager.SoftVersionType.JinShui:
                case GarviTro.VersionManager.SoftVersionType.PaiPai:
                case GarviTro.VersionManager.SoftVersionType.DaoJiShi:
                    // Only a list of exactly one item whose i_type is 0 takes the dialog path.
                    if (baseReserveItemList.Count == 1 && baseReserveItemList[0].i_type == 0)
                    {
                        //预约自动收费
                        base_reservation_Item tmpBaseReserveItem = baseReserveItemList[0];
                        bill_prestore_item prestoreItem = new bill_prestore_item();
                        // An unknown service item ends the method without adding anything to the
                        // order.
                        var itemModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel((int)tmpBaseReserveItem.i_good_pk);
                        if (itemModel == null) return;
                        // The item is prepared with a quantity of 1 and then given this order's
                        // number and room.
                        ItemsComManager.Instance.AddPrestoreItem(prestoreItem, itemModel, null, null, 1);
                        prestoreItem.v_bills_no = _OrderID;
                        prestoreItem.v_room_no = openRoomInfoModel.v_no;
                        prestoreItem.v_room_name = openRoomInfoModel.v_name;
                        // ShowDialog blocks until the dialog closes; the item and member are
                        // handed over through its fields.
                        ServerUpdateWindow serverWindow = new ServerUpdateWindow();
                        serverWindow.m_IsReserve = true;
                        serverWindow.m_PrestoreItem = prestoreItem;
                        serverWindow.m_CurrentMember = memberModel;
                        serverWindow.ShowDialog();
                       
                        // When m_IsReserveOkSave is false and the item still has no positive pk,
                        // it is added here, so the order keeps the item either way.
                        if (!serverWindow.m_IsReserveOkSave)
                        {
                            if (prestoreItem.pk <= 0)
                            {
                                BillsManager.Instance.AddPrestoreItem(prestoreItem);
                            }
                        }
                    }
                    else
                    {
                        addPrestoreItemWithReserveInfo(_OrderID, baseInfo, baseReserveItemList, memberModel);
                    }
                    break;
                default:
                    addPrestoreItemWithReserveInfo(_OrderID, baseInfo, baseReserveItemList, memberModel);
                    break;
            }
        }

        /// <summary>
        /// The goods, service, staff, staff-assignment and type lists are loaded once and searched
        /// in memory for each reservation item. Each item that resolves becomes one saved prestore
        /// item.
        /// </summary>
        private static void addPrestoreItemWithReserveInfo(string billsNo, base_reservation_info baseInfo, List<base_reservation_Item> baseReserveItemList, mem_data memberModel)
        {
            //处理预寄
            List<base_goods_info> dics = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList();
            List<base_server_item_info> itms = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList();
            List<emp_staff_info> items_salesman = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModelList();
            List<base_reservation_com> baseSEList = GarviTro.BLL.ReserveManagement.ReserveManager.Instance.GetNoReservationComModelList(baseInfo.v_no);
            List<base_goods_type> goodsTypeList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelList();
            base_server_item_info serviceItemInfo = null;
            base_goods_info goodsInfo = null;
            bill_prestore_item prestoreItem = null;
            emp_staff_info guestModel = null;
            base_goods_type typeInfo = null;
            
            // A fresh prestore item for each reservation item, so no values carry over between
            // items.
            foreach (var item in baseReserveItemList)
            {
                prestoreItem = new bill_prestore_item();
                // Items with i_type 0 are priced from the service catalogue, others from the goods
                // catalogue. An item missing from its catalogue is skipped. A matching goods type
                // replaces the type name copied from the catalogue entry.
                if (item.i_type == 0)
                {
                    //项目
                    serviceItemInfo = itms.FirstOrDefault(e => e.pk == item.i_good_pk);
                    if (serviceItemInfo == null) continue;
                    prestoreItem.f_price = serviceItemInfo.f_retail_price;
                    prestoreItem.f_member_price = 0;
                    prestoreItem.v_item_no = serviceItemInfo.v_no;
                    prestoreItem.v_item_name = serviceItemInfo.v_name;
                    prestoreItem.v_item_type_name = serviceItemInfo.v_type_name;
                    typeInfo = goodsTypeList.FirstOrDefault(e => e.pk == serviceItemInfo.i_type_pk);
                    if (typeInfo != null)
                    {
                        prestoreItem.v_item_type_no = typeInfo.v_no;
                        prestoreItem.v_item_type_name = typeInfo.v_name;
                    }
                    prestoreItem.v_assistant_code = serviceItemInfo.v_barcode;
                    prestoreItem.v_pinyin_code = serviceItemInfo.v_short_code;
                }
                else
                {
                    //商品
                    goodsInfo = dics.FirstOrDefault(e => e.pk == item.i_good_pk);
                    if (goodsInfo == null) continue;
                    prestoreItem.f_price = goodsInfo.f_retail_price;
                    prestoreItem.f_member_price = 0;
                    prestoreItem.v_item_no = goodsInfo.v_no;
                    prestoreItem.v_item_name = goodsInfo.v_name;
                    prestoreItem.v_item_type_name = goodsInfo.v_type_name;
                    typeInfo = goodsTypeList.FirstOrDefault(e => e.pk == goodsInfo.i_type_pk);
                    if (typeInfo != null)
                    {
                        prestoreItem.v_item_type_no = typeInfo.v_no;
                        prestoreItem.v_item_type_name = typeInfo.v_name;
                    }
                    prestoreItem.v_assistant_code = goodsInfo.v_barcode;
                    prestoreItem.v_pinyin_code = goodsInfo.v_short_code;
                }
                // The salesman number and name come from the reservation's salesman, when that
                // staff member exists.
                guestModel = items_salesman.FirstOrDefault(e => e.pk == baseInfo.i_salesman_pk);
                if (guestModel!=null){
                    prestoreItem.v_salesman_no=guestModel.v_no;
                    prestoreItem.v_salesman_name=guestModel.v_name;
                }
                
                // The cast truncates: a discount of 95.5 becomes 95.
                prestoreItem.i_discount = (int)item.f_discount.Value;
                prestoreItem.v_dishes_key = item.v_guid;
                prestoreItem.i_item_pk = item.i_good_pk;
                prestoreItem.i_item_classify = item.i_type;
                prestoreItem.f_amount = item.f_quantity;
                prestoreItem.f_modify_price = item.f_price;
                // The total is the reservation's discounted price as stored, not recomputed from
                // quantity and price.
                prestoreItem.f_total_money = item.f_afterDiscountPrice;
                prestoreItem.i_chuda = 0;
                prestoreItem.i_chuda_type = 0;
                prestoreItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                prestoreItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                // Status 1 here means addBillOrderWithReserveInfo does not print these items.
                prestoreItem.i_op_status = 1;
                prestoreItem.i_pay_status = 0;
                prestoreItem.i_status = 0;
                prestoreItem.t_create_time = DateTime.Now;
                prestoreItem.t_dc_time = DateTime.Now;
                prestoreItem.v_bills_no = billsNo;
                prestoreItem.t_place_order_time = DateTime.Now;

                // Staff names, pks and numbers are joined as strings with "|" after each entry,
                // for example "Li|Wang|". Staff of type 0 go to the non-specified fields and other
                // types to the specified fields. Only the staff whose guid matches the item's guid
                // are appended to it; a staff pk missing from the employee list adds an empty number.
                foreach (var bSE in baseSEList.Where(e => e.v_guid == item.v_guid))
                {
                    guestModel = items_salesman.FirstOrDefault(e => e.pk == bSE.i_staff_pk);
                    if (bSE.i_type == 0)
                    {
                        prestoreItem.v_no_specify_guest_name += (bSE.v_staff_name + "|");
                        prestoreItem.v_no_specify_guest_pk += (bSE.i_staff_pk.ToString() + "|");
                        prestoreItem.v_no_specify_guest_no += ((guestModel != null ? guestModel.v_no : "") + "|");
                    }
                    else
                    {
                        prestoreItem.v_specify_guest_name += (bSE.v_staff_name + "|");
                        prestoreItem.v_specify_guest_pk += (bSE.i_staff_pk.ToString() + "|");
                        prestoreItem.v_specify_guest_no += ((guestModel != null ? guestModel.v_no : "") + "|");
                    }
                }
                //转台时跟着修改
                base_room_Info roomInfo = RoomInfoManager.Instance.getCzzlLbModelByDDNo(billsNo);
                // The room is looked up by order number, so the room's v_dd_no must already be
                // saved. When no room is found, the room fields stay empty.
                if (roomInfo != null)
                {
                    prestoreItem.v_room_no = roomInfo.v_no;
                    prestoreItem.v_room_name = roomInfo.v_name;
                    prestoreItem.i_jfjz = roomInfo.i_jfjz;
                }

                // A member discount applies only when a member is known, the price is unmodified
                // and the discount is 100. SetMemberDiscount returns the item that is then saved.
                if (memberModel != null && prestoreItem.f_modify_price == prestoreItem.f_price && prestoreItem.i_discount == 100)
                {
                    prestoreItem = ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetMemberDiscount(memberModel, prestoreItem);
                }

                // Each item is saved on its own, so items that were saved stay on the order if a
                // later item fails.
                BillsManager.Instance.AddPrestoreItem(prestoreItem);
            }
        }

        /// <summary>
        /// Removing the reservation's key lets a later tick announce it again, still subject to the
        /// interval check. Leaving m_NotifyWindows frees the window's stacking slot.
        /// </summary>
        static void AppnotificationWindow_Closed(object sender, EventArgs e)
        {
            var ntWindow = sender as AppointNotificationWindow;
            if (ntWindow != null && ntWindow.Tag != null)
            {
                string key = ntWindow.Tag.ToString();
                if (m_TimeOutHt.ContainsKey(key))
                {
                    m_TimeOutHt.Remove(key);
                }
            }
            m_NotifyWindows.Remove(ntWindow);
        }

        /// <summary>
        /// Windows stack upward from the work area's bottom minus 10 in 150-pixel steps, taking the
        /// first slot no open window uses. For example, with a bottom of 1040 the slots are 1030,
        /// 880, 730 and onward down to 130. The next step, -20, is not above 0, so it falls back to
        /// 1030.
        /// </summary>
        private static double getAppointNotifyTopPos()
        {
            double topPoint = SystemParameters.WorkArea.Bottom - 10;
            bool hasFound = m_NotifyWindows.Any(e => e.TopFrom == topPoint);
            while (hasFound)
            {
                topPoint -= 150;
                hasFound = m_NotifyWindows.Any(e => e.TopFrom == topPoint);
            }
            if (topPoint <= 0) topPoint = SystemParameters.WorkArea.Bottom - 10;
            return topPoint;
        }
    }
}
