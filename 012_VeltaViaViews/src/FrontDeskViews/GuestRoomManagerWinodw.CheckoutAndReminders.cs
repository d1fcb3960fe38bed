/*
 * Handles the front-desk room actions of the room manager window: extending a stay, checking out
 * one room or a group of linked rooms, cleaning a dirty room, and a scrolling reminder ticker.
 * Checkout collects the rooms, their bill orders and prestored items, and adjusts room charges for
 * free time or a misCheck call. It then writes the results into static fields of CheckoutManager,
 * OrderBillManager, CommodityManger and MemberManager before opening GuestRoomCheckOut modally.
 * The ticker rebuilds labels in wpLable from RoomInforClassList and shares _lastTimeScrollOffset
 * with the marquee methods, which slide wpLable leftward on a timer.
 */
namespace VeltaVia.Views.FrontDeskViews
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using FenteTia.Template;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.Common;
    using VeltaVia.Modules.CheckoutManager;
    using VeltaVia.Modules.MemberManager;
    using VeltaVia.Modules.StaticVariables;
    using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
    using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
    using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
    using ElmeVia.Modules.CheckoutManager;
    using ElmeVia.Modules.ParameterSetting;
    using GarviTro.BLL.BillsManagement;
    using GarviTro.BLL.MemberManagement;
    using VeltaVia.Modules.LogManager;
    using VeltaVia.Modules.DoubleScreenView;
    using System.Data.SqlClient;
    using VallaNia.Models.Model;
    using VeltaVia.Views.FrontDeskViews.RoomTableOperation;
    /// <summary>
    /// 客房管理窗口
    /// </summary>
    public partial class GuestRoomManagerWinodw : WindowBase
    {
        /// <summary>
        /// 续住操作
        /// </summary>
        void ReCheckOut()
        {
            //log
            string msg = string.Format("操作员 {0}[编号:{1}]续住",
                PublicVariables.CurrentUser.v_name,
                PublicVariables.CurrentUser.v_no);
            // The log entry is written before the dialog opens, so an extension attempt is logged
            // even when the dialog is closed without choosing an order.
            SystemLogger.InsertLoggerToSystem("前台操作", msg, 0);
            RecheckoutWindow frm = new RecheckoutWindow();
            frm.Owner = PublicVariables.CurrentWindow;
            // The dialog reports the chosen order number through this delegate; the extension
            // itself and the room list reload happen in CheckoutBillHandle, not here.
            frm.delegateReCheckoutBillListForm = CheckoutBillHandle;
            frm.ShowDialog();
        }
        /// <summary>
        /// 载入待续住列表委托响应事件
        /// </summary>
        /// <param name="OrderNO"></param>
        void CheckoutBillHandle(string OrderNO)
        {
            // A null or empty order number does nothing, and the room list is not reloaded.
            if (string.IsNullOrEmpty(OrderNO))
            {
                return;
            }
            // The room list is reloaded only when the operation reports success, so a failed
            // extension leaves the room view as it was.
            bool result = ReCheckoutManager.Instance.fixedReCheckoutOperation(OrderNO, true);
            if (result)
            {
                GetRsRoomList();
            }
        }
        /// <summary>
        /// Returns silently when the model is missing, its pk is 0 or its order number is null.
        /// With misCheck true the multi-table prompt and the free-time rule are skipped, and every
        /// matched room's charge is set to 0 instead.
        /// </summary>
        void ToCheckOut(RoomInforClass RoomModel = null, bool misCheck = false)
        {
            bool m_bMultipleSelect = false;
            if (RoomModel == null || RoomModel.RoomInfoModel == null)
            {
                return;
            }
            else if (RoomModel.RoomInfoModel.pk == 0)
            {
                return;
            }
            base_room_Info m_selectRoomInfo = RoomModel.RoomInfoModel;
            if (m_selectRoomInfo == null || m_selectRoomInfo.v_dd_no == null)
            {
                return;
            }
            // The prompt appears only when misCheck is false, the op status is nonzero and the op
            // type is 3 or 4. Cancelling it aborts checkout; otherwise m_bMultipleSelected decides
            // whether linked rooms are settled together.
            if (misCheck == false
                && m_selectRoomInfo.i_op_status != 0
                && (m_selectRoomInfo.i_op_type == 3
               || m_selectRoomInfo.i_op_type == 4))
            {
                MultipleTableModeSelectWindow form =
                   new MultipleTableModeSelectWindow();
                form.m_eMultipleTableMode = MultipleTableModeSelectWindow.MultipleTableMode
                                      .MultipleTableMode_CheckOut;
                form.m_modeCurrentUseRoom = m_selectRoomInfo;
                form.ShowDialog();
                if (form.m_CancelTable == false)
                {
                    m_bMultipleSelect = form.m_bMultipleSelected;
                }
                else
                {
                    return;
                }
            }
           
            List<base_room_Info> m_roomInfoList = null;
            List<base_room_Info> m_roomInfoQx = new List<base_room_Info>();
            // If the room has a v_gl_no, the rooms are loaded by that group number and the
            // selection switches to the first room with i_op_status 1, which then supplies the
            // order number and becomes m_DataRoomTable. If no room qualifies, the selection stays.
            // Without a v_gl_no, the room's own v_no is used as the group number.
            if (m_bMultipleSelect)
            {   //合并消费结账
                if (!string.IsNullOrEmpty(m_selectRoomInfo.v_gl_no))
                {
                    //主台独占消费
                    m_roomInfoQx = RoomInfoManager.Instance.getCzzlLBListByGLNo(m_selectRoomInfo.v_gl_no);
                    foreach (var item in m_roomInfoQx)
                    {
                        if (item.i_op_status == 1)
                        {
                            m_selectRoomInfo = item;
                            break;
                        }
                    }
                }
                else
                {
                    //主台消费结账
                    m_roomInfoQx = RoomInfoManager.Instance.getCzzlLBListByGLNo(m_selectRoomInfo.v_no);
                }
                m_roomInfoList = m_roomInfoQx;
            }
            else
            {
                m_roomInfoList = new List<base_room_Info>();
                m_roomInfoList.Add(m_selectRoomInfo);
            }
            //获取账单集合
            List<bill_order_data> m_billOrderDataList = new List<bill_order_data>();
            // Rooms whose bill order is not found are skipped, so this list can be shorter than
            // m_roomInfoList.
            foreach (base_room_Info item in m_roomInfoList)
            {
                var dataModel = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                if (dataModel != null)
                {
                    m_billOrderDataList.Add(dataModel);
                }
                
            }
            // The order is looked up again for the possibly switched selected room. If it is
            // missing, checkout stops before any static state below is changed.
            var m_OrderDataModel = BillsManager.Instance.GetBillOrderDataModel(m_selectRoomInfo.v_dd_no);
            if (m_OrderDataModel == null)
            {
                return;
            }
            //获取会员账户,并从全局储存
            MemberManager.MemberData = null;
            if (m_OrderDataModel.i_member_pk != null&& m_OrderDataModel.i_member_pk>0)
            {
               
                MemberManager.MemberData = MemberProfileManager.Instance.getZLModel(m_OrderDataModel.i_member_pk.Value);
            }

            // Prestored items are loaded from the room list before the charges below are adjusted;
            // that adjustment does not affect them.
            List<SellProductInfoModel> ComList = loadPreModel(m_roomInfoList);
            foreach (base_room_Info item in m_roomInfoList)
            {
                // A room absent from RoomInforClassList hits continue. This skips both the
                // free-time rule and the misCheck zeroing, so its charge is left as loaded.
                RoomInforClass Rc = RoomInforClassList.Where(p => p.RoomInfoModel.v_no == item.v_no).FirstOrDefault();
                if (Rc == null)
                {
                    continue;
                }
                // The free-time waiver applies only to rooms whose check-in record has i_in_type
                // 1. Rooms without a type or rule, or with a free time of 0, keep their charge.
                if (!misCheck && Rc.RoomCheckInfo!=null&& Rc.RoomCheckInfo.i_in_type==1 && Rc.RoomTypeInfo != null)
                {

                    guest_room_rule_info ruleModel = GuestRoomManager.Instance.GetGuestRoomRuleModel(Rc.RoomTypeInfo.i_guest_room_rule_pk.Value);
                    if (ruleModel == null) { continue; }
                    if (ruleModel.i_free_billing_time == 0) { continue; }
                    // Free time runs from t_start_time to now and is compared in minutes with
                    // i_free_billing_time. Example: start 10:00, now 10:20, free time 30 gives 20
                    // < 30, so the charge becomes 0. At 10:40, 40 is not below 30 and the charge
                    // stays. A start time in the future skips the rule.
                    if (Rc.RoomCheckInfo.t_start_time != null && Rc.RoomCheckInfo.t_start_time < DateTime.Now)
                    {
                        DateTime dtaa = DateTime.Now;
                        TimeSpan? tuysss = (dtaa - Rc.RoomCheckInfo.t_start_time);
                        double TotalMinute = tuysss.Value.TotalMinutes;
                        
                        if (TotalMinute == 0) { continue; }
                        double minut = TotalMinute;
                        double? minute = ruleModel.i_free_billing_time;
                        if (minut < minute && minute != null)
                        {
                            // The change is made on the base_room_Info object in the list, which
                            // is what the totals below read and what CheckoutManager receives.
                            item.f_guest_room_money = 0;

                        }
                    }
                }
                if (misCheck)
                {
                    item.f_guest_room_money = 0;
                }
            }
            decimal roomMoney2 = new decimal(0.0);
                decimal fwfMoney2 = new decimal(0.0);
          
            // Only rooms with i_op_status 1 count, and a null amount counts as 0. Example:
            // status-1 rooms at 200 and 150 plus a status-0 room at 80 give roomMoney 350.
            roomMoney2 = m_roomInfoList.Where(p => p.i_op_status == 1).Sum(p => p.f_guest_room_money ?? 0);
                fwfMoney2 = m_roomInfoList.Where(p => p.i_op_status == 1).Sum(p => p.f_fwf_money ?? 0);
            CheckoutManager.roomMoney = roomMoney2;
            CheckoutManager.fwfMoney = fwfMoney2;
            //本次操作单号
            OrderBillManager.CurrentBillsNo = m_selectRoomInfo.v_dd_no;
            // These static assignments are made before the checkout window is created. They keep
            // this checkout's state until the next checkout overwrites them.
            CheckoutManager.m_billOrderDataList = m_billOrderDataList;
            CheckoutManager.m_OrderDataModel = m_OrderDataModel;
            CheckoutManager.m_DataRoomTable = m_selectRoomInfo;
            CheckoutManager.m_roomInfoList = m_roomInfoList;
            CommodityManger.CurrentCommodityList = ComList;
            GuestRoomCheckOut frm = new GuestRoomCheckOut();
            frm.Owner = PublicVariables.CurrentWindow;
            frm.CommodityList = ComList;
            frm.roomDataModel = RoomModel;
            frm.RoomInforClassList = RoomInforClassList;
            frm.ShowDialog();
            // Runs after the modal checkout window closes. The manager window is reactivated
            // before DoubleScreenManager.CheckoutStartTime is called.
            this.Activate();
            //打开前台客显服务
            DoubleScreenManager.CheckoutStartTime();
            return;
        }
        /// <summary>
        /// For each room with an order number, it loads the prestored items (second argument
        /// false), keeps those with i_delete 0, converts them with CheckoutManager.loadCheckOutItem
        /// and appends the results. It returns an empty list, never null, for null or empty input.
        /// </summary>
        List<SellProductInfoModel> loadPreModel(List<base_room_Info> SRIF)
        {
            List<SellProductInfoModel> comodit = new List<SellProductInfoModel>();
            if (SRIF == null || SRIF.Count == 0)
            {
                return comodit;
            }
            //查询信息
            List<bill_prestore_item> PoresstorId = null;
            foreach (var item in SRIF)
            {
                if (string.IsNullOrEmpty(item.v_dd_no))
                {
                    continue;
                }
                 // Reassigned for each room, so only the current room's items are converted in
                 // each pass.
                 PoresstorId = BillsManager.Instance.GetPrestoreItemsDDModel(item.v_dd_no, false).Where(p => p.i_delete == 0).ToList(); 
                if (PoresstorId == null || PoresstorId.Count == 0)
                {
                    continue;
                }
                comodit.AddRange( CheckoutManager.loadCheckOutItem(PoresstorId));
            }
            return comodit;
            

        }
        /// <summary>
        /// Cleaning is allowed only in the TableStateTuiKe state and only after the operator
        /// confirms; each refusal shows its own message.
        /// </summary>
        void ClearRoom()
        {
            if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
            {
                MessageBoxHelper.showMessageBox("请先选择房态界面的房间", "提示");
                return;
            }

            if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateTuiKe)
            {
                MessageBoxHelper.showMessageBox("房态必须处于脏房状态才允许清理", "提示");
                return;
            }

            if (!MessageBoxHelper.showMessageBoxForMessage("确定要清理脏房吗", "提示"))
            {
                return;
            }

            // Status 0 is saved before GetRsRoomList runs, so the reloaded room view already shows
            // the new state.
            SelectRoomInfo.RoomInfoModel.i_status = 0;
            RoomInfoManager.Instance.UpdateRoomInfo(SelectRoomInfo.RoomInfoModel);
            GetRsRoomList();


            string Cont = string.Format("操作员[编号:{0}]在界面中中进行清理干净房,房间房号[编号:{1}]",
              PublicVariables.CurrentUser.v_name,

            PublicVariables.CurrentUser.v_no,
            SelectRoomInfo.RoomInfoModel.v_no);
            SystemLogger.InsertLoggerToSystem("前台操作", Cont, 0);

        }
        /// <summary>
        /// 载入房间提醒字幕
        /// </summary>
        void InitRoomRemind()
        {
            //查询是否启动到期提醒
            int isOpenCheckOutRemind = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_check_out_remind));
            if (isOpenCheckOutRemind == 0)
            {
                return;
            }
            DateTime DefCheckOutTime;
            var dateStr = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_default_check_out_time);
            if (!string.IsNullOrEmpty(dateStr))
            {
                DefCheckOutTime = Convert.ToDateTime(dateStr);
            }
            // This minute count is the lead time for the checkout warning and also appears in its
            // label text.
            int remind=DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_check_out_time_insufficient_minute_remind));

            // The ticker is rebuilt from scratch each time, and _lastTimeScrollOffset is reset to 0 so that
            // it only holds the summed label widths of this pass.
            wpLable.Children.Clear();
            _lastTimeScrollOffset = 0;
            if (RoomInforClassList != null && RoomInforClassList.Count > 0)
            {
                foreach (var room in RoomInforClassList)
                {
                    // The branches are tested in order and the first match wins, so each room gets
                    // at most one label; idle rooms get none.
                    if (room.RoomInfoModel.i_status == (int)RoomTableState.TableStateKongXian)
                    {
                        continue;
                    }
                    // Only rooms in the TableStateZaiZhu state with an end time get this label.
                    // Example: end 14:00 and remind 30 show the label from 13:30 onward.
                    if (room.RoomInfoModel.i_status == (int)RoomTableState.TableStateZaiZhu && room.RoomCheckInfo != null && room.RoomCheckInfo.t_end_time != null && room.RoomCheckInfo.t_end_time.Value.AddMinutes(-remind) <= DateTime.Now)
                    {
                        //到期提醒
                        Label label = new Label();
                        string textInfo = string.Format("[房间 {0},距离退房不足{1}分钟]", room.RoomInfoModel.v_no,remind);
                        label.Content = textInfo;
                        label.FontSize = 12;
                        // Measuring with infinite space gives the label's natural width before
                        // layout. Widths are rounded up and summed; example: 120.3 and 95.6 add
                        // 121 + 96 = 217.
                        label.Measure(new Size(System.Double.PositiveInfinity, System.Double.PositiveInfinity));
                        var desireSize = label.DesiredSize;
                        _lastTimeScrollOffset += Math.Ceiling(desireSize.Width);

                        wpLable.Children.Add(label);
                    }
                    else if (room.RoomInfoModel.i_status == (int)RoomTableState.TableStateTuiKe)
                    {
                        //脏房提醒
                        Label label = new Label();
                        string textInfo = string.Format("[房间 {0}-脏房]",
                            room.RoomInfoModel.v_no);
                        label.Content = textInfo;
                        label.FontSize = 12;
                        label.Measure(new Size(System.Double.PositiveInfinity, System.Double.PositiveInfinity));
                        var desireSize = label.DesiredSize;
                        _lastTimeScrollOffset += Math.Ceiling(desireSize.Width);
                        //显示文本
                        wpLable.Children.Add(label);
                    }
                    else if (room.RoomInfoModel.i_status == (int)RoomTableState.TableStateWeiXiu)
                    {
                        //预订提醒
                        Label label = new Label();
                        string textInfo = string.Format("[房间 {0}-预订状态]",
                            room.RoomInfoModel.v_no);
                        label.Content = textInfo;
                        label.FontSize = 12;
                        label.Measure(new Size(System.Double.PositiveInfinity, System.Double.PositiveInfinity));
                        var desireSize = label.DesiredSize;
                        _lastTimeScrollOffset += Math.Ceiling(desireSize.Width);
                        wpLable.Children.Add(label);
                    }
                    else if (room.RoomCheckInfo != null && room.RoomCheckInfo.t_end_time < DateTime.Now)
                    {
                        //已到退房时间
                        Label label = new Label();
                        string textInfo = string.Format("[房间 {0}-待结账]", room.RoomInfoModel.v_no);
                        label.Content = textInfo;
                        label.FontSize = 12;
                        label.Measure(new Size(System.Double.PositiveInfinity, System.Double.PositiveInfinity));
                        var desireSize = label.DesiredSize;
                        _lastTimeScrollOffset += Math.Ceiling(desireSize.Width);

                        wpLable.Children.Add(label);
                    }
                }

            }
        }
        /// <summary>
        /// The timer interval is 10 seconds per child of sp1; example: 3 children give 30 seconds.
        /// </summary>
        void InitTable()
        {
            //查询是否启动到期提醒
            int isOpenCheckOutRemind = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_check_out_remind));
            if (isOpenCheckOutRemind == 0)
            {
                return;
            }
            timerDispatcher = new DispatcherTimer();
            stRoomFirstH = new Storyboard();
            doubleAnimationUsingKeyFramesRoomFirstH = new DoubleAnimationUsingKeyFrames();
            var TestTime = sp1.Children.Count ;
            var TimeSeconds = TestTime * 10;
            timerDispatcher.Interval = new TimeSpan(0, 0, 0, TimeSeconds);

            // Each tick replays an animation of sp1's Canvas.Left, set up by the two calls below.
            timerDispatcher.Tick += MyDispatcherTimer_Tick;
            //SetTarget方法定义动画效果是由谁实现
            Storyboard.SetTarget(doubleAnimationUsingKeyFramesRoomFirstH, sp1);
            //Storyboard.SetTargetProperty指定动画效果向环境属性播放动画
            Storyboard.SetTargetProperty(doubleAnimationUsingKeyFramesRoomFirstH, new PropertyPath("(Canvas.Left)"));
            timerDispatcher.Start();
        }
        //自定义滚动
        void MyDispatcherTimer_Tick(object sender, EventArgs e)
        {
            // The key frames and storyboard children are cleared first so that repeated ticks do
            // not pile up frames. Each run slides Canvas.Left from 0 to -1000 over 40 seconds.
            doubleAnimationUsingKeyFramesRoomFirstH.KeyFrames.Clear();
            stRoomFirstH.Children.Clear();
            LinearDoubleKeyFrame start = new LinearDoubleKeyFrame(0, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0)));
            LinearDoubleKeyFrame step1 = new LinearDoubleKeyFrame(-1000, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 40)));
            doubleAnimationUsingKeyFramesRoomFirstH.KeyFrames.Add(start);
            doubleAnimationUsingKeyFramesRoomFirstH.KeyFrames.Add(step1);
            stRoomFirstH.Children.Add(doubleAnimationUsingKeyFramesRoomFirstH);
            stRoomFirstH.Begin();
        }
        /// <summary>
        /// Places wpLable with its left at the canvas width, just off the visible area, and its
        /// Canvas.Right at that width plus the total label width. A 1 ms timer then drives
        /// HorizontalMarquee.
        /// </summary>
        void RunAdd()
        {
            // With no labels the position is left unset, and HorizontalMarquee rebuilds the labels
            // on each tick until some appear.
            if (wpLable.Children.Count > 0)
            {
                Canvas.SetLeft(wpLable, canvaRoomRemind.ActualWidth);
                Canvas.SetRight(wpLable, canvaRoomRemind.ActualWidth + _lastTimeScrollOffset);
            }
            timerDispatcher = new DispatcherTimer();
            //1毫秒运动一次
            timerDispatcher.Interval = TimeSpan.FromMilliseconds(1);

            timerDispatcher.Tick += new EventHandler(HorizontalMarquee);
            timerDispatcher.Start();
        }
        //自定义滚动
        void HorizontalMarquee(object o, EventArgs e)
        {
            // After an empty rebuild adds labels, Canvas.Right may still be unset (NaN). NaN > 0
            // is false, so the next tick falls to the else branch, which rebuilds again and sets
            // both edges.
            if (wpLable.Children.Count == 0)
            {
                InitRoomRemind();
            }
            else if (Canvas.GetRight(wpLable) > 0)
            {
                // Both edges move one unit per tick. Example: canvas width 800 and offset 217
                // start Right at 1017, so about 1017 ticks pass before the rebuild.
                double left = Canvas.GetLeft(wpLable);
                left--;
                double right = Canvas.GetRight(wpLable);
                right--;
                Canvas.SetLeft(wpLable, left);
                Canvas.SetRight(wpLable, right);
            }
            else
            {
                // The labels are rebuilt before the edges are reset so that the new
                // _lastTimeScrollOffset sets the scroll length for the next pass.
                InitRoomRemind();
                Canvas.SetLeft(wpLable, canvaRoomRemind.ActualWidth);
                Canvas.SetRight(wpLable, canvaRoomRemind.ActualWidth + _lastTimeScrollOffset);
            }
        }

    }
}
