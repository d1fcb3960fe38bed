/*
 * Runs the room renewal dialog. The caller sets roomInfo; Window_Loaded then loads the order, its
 * check-in records and its deposits and fills the form, or closes the window when any of these is
 * missing. The LostFocus and date-change handlers keep room price, day count and leave time in
 * step, each recomputing the receivable as price times days and the balance as deposits minus the
 * receivable. Side buttons open the door-card and deposit dialogs with the current check-in data.
 * Saving checks the room for reservations, adds the receivable to the room and order totals, moves
 * each check-in's leave time, writes check-ins, order and room, and can print a voucher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using VeltaVia.Modules.GuestRoomPrint;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.GuestRoomMcb;
using ElmeVia.Models.Model;
using VeltaVia.Views.FrontDeskViews.GuestRoomWindow;
using FenteTia.Controls;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.TextBoxs;
using CalneZa.UI;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// 续房
    /// </summary>
    public partial class RoomRenewalWindow : WindowBase
    {
        /// <summary>
        /// Must be set by the caller before the window loads; Window_Loaded closes the window when
        /// it or its RoomInfoModel is null.
        /// </summary>
        public RoomInforClass roomInfo;
        /// <summary>
        /// The check-in being renewed, chosen in Window_Loaded; the handlers and
        /// GetGuestRoomInfoClass read its t_start_time and t_end_time.
        /// </summary>
        private guest_room_checking_in_info checkingInInfo;

        /// <summary>
        /// The order for the room's v_dd_no, loaded in Window_Loaded and fetched again by v_no just
        /// before saving.
        /// </summary>
        public bill_order_data m_orderDataInfo;
        /// <summary>
        /// Every check-in record of the order; on save, each one gets the new leave time and the
        /// added days.
        /// </summary>
        public List<guest_room_checking_in_info> m_roomCheckInfoList;
        public RoomRenewalWindow()
        {
            m_orderDataInfo = null;
            m_roomCheckInfoList = null;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each early Close here and below leaves the form unfilled, so the other handlers only
            // run once all these lookups have succeeded.
            if (this.roomInfo == null || this.roomInfo.RoomInfoModel == null)
            {
                this.Close();
                return;
            }

            this.m_orderDataInfo = BillsManager.Instance.GetBillOrderDataModel(this.roomInfo.RoomInfoModel.v_dd_no); //获取账单信息
            if (this.m_orderDataInfo == null)
            {
                this.Close();
                return;
            }

            this.m_roomCheckInfoList = GuestRoomManager.Instance.GetDdNoGuestRoomInfoModelList(this.m_orderDataInfo.v_no);

            // Falls back to the order's first check-in only when roomInfo carries none; otherwise
            // roomInfo.RoomCheckInfo is used, even when the list is empty.
            if (this.roomInfo.RoomCheckInfo == null && m_roomCheckInfoList != null && m_roomCheckInfoList.Count > 0)
            {
                this.checkingInInfo = m_roomCheckInfoList[0];
            }
            else
            {
                this.checkingInInfo = this.roomInfo.RoomCheckInfo;
            }

            if (this.checkingInInfo == null)
            {
                this.Close();
                return;
            }

            // An exception here, for example from .Value on a null time, stops the filling; fields
            // set before it keep their values and the later ones stay blank.
            try
            {
                this.textBoxInvoiceNumber.Text = this.roomInfo.RoomInfoModel.v_dd_no;              //订单编号
                this.textBoxPreparationTime.Text = this.roomInfo.RoomInfoModel.t_kaitai_time.Value.ToString("yyyy-MM-dd HH:mm:ss");    //开台时间
                this.textBoxRoomPrice.Text = GuestRoomClass.decimalRoomMoney(this.roomInfo.RoomTypeInfo, this.roomInfo.RoomInfoModel, -1).ToString("f2");              //房价
                this.textBoxRoomNo.Text = this.roomInfo.RoomInfoModel.v_no;                       //房号
                this.textBoxAdvancesReceived.Text = "0.00";       //预付款
                var depositList = BillsManager.Instance.GetBillDepositModelList(this.roomInfo.RoomInfoModel.v_dd_no);   //获取押金信息
                if (depositList != null && depositList.Count > 0)
                {
                    // The advance shown is the sum of every deposit on the order, e.g. deposits of
                    // 300 and 200 give "500.00".
                    this.textBoxAdvancesReceived.Text = depositList.Sum(a => a.f_deposit_money).Value.ToString("f2");
                }
                this.textBoxOperator.Text = this.checkingInInfo.v_operater;               //操作员
                this.textBoxName.Text = this.checkingInInfo.v_name;                       //姓名
                this.textBoxRoomTypeName.Text = this.checkingInInfo.v_room_type_name;     //房型
                // Codes 0 to 3 map to display labels; any other value leaves textBoxInType
                // unchanged.
                switch (this.checkingInInfo.i_in_type)                 //入住类型
                {
                    case 0:
                        this.textBoxInType.Text = "散客";
                        break;
                    case 1:
                        this.textBoxInType.Text = "协议客人";
                        break;
                    case 2:
                        this.textBoxInType.Text = "团体客人";
                        break;
                    case 3:
                        this.textBoxInType.Text = "关联客人";
                        break;
                }
                this.textBoxArriveTime.Text = this.checkingInInfo.t_start_time.Value.ToString("yyyy-MM-dd HH:mm:ss");       //到店时间
                this.textBoxLeaveTime.Text = this.checkingInInfo.t_end_time.Value.ToString("yyyy-MM-dd HH:mm:ss");           //离店时间
                // Starts with one day, so the default leave time is one day after the current end
                // time, and the receivable is one night's price.
                this.textBoxDayNum.Text = "1";                    //续房天数
                this.dtpLeaveTime.SelectedDateTime = this.checkingInInfo.t_end_time.Value.AddDays(1);   //离店时间
                this.textBoxAccountsReceivable.Text = Math.Round((this.textBoxRoomPrice.InputValue * this.textBoxDayNum.InputValue), 2).ToString("f2");            //应收款
                // Example: deposits 500.00 and receivable 200.00 give a balance of "300.00"; a
                // negative result means the guest still owes money.
                this.textBoxBalance.Text = (this.textBoxAdvancesReceived.Text.ConvertStringToDecimal() - this.textBoxAccountsReceivable.Text.ConvertStringToDecimal()).ToString("f2");  //计算余额
            }
            catch
            {
            }
        }

        /// <summary>
        /// 打印门卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonDoorCard_Click(object sender, RoutedEventArgs e)
        {
            if (this.roomInfo == null || this.roomInfo.RoomInfoModel == null)
            {
                MessageBoxHelper.Show("参数错误", "提示");
                return;
            }

            // Builds a one-item list for this room so DoorCardMaking gets the occupancy start and
            // the leave time currently chosen on the form.
            ObservableCollection<GuestTreeViewModel> guestys = new ObservableCollection<GuestTreeViewModel>();
            GuestTreeViewModel model = null;

            model = new GuestTreeViewModel();
            model.Name = roomInfo.RoomInfoModel.v_name;
            model.Pk = roomInfo.RoomInfoModel.pk;
            model.No = roomInfo.RoomInfoModel.v_no;
            model.GuestRoomInfoClassModel = GetGuestRoomInfoClass();

            guestys.Add(model);

            DoorCardMaking wd = new DoorCardMaking();
            // The owner is the application's current window rather than this dialog.
            wd.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            wd.m_roomInfoTreeLists = new ObservableCollection<GuestTreeViewModel>(guestys);

            wd.ShowDialog();
        }

        /// <summary>
        /// 读取客房入住信息
        /// </summary>
        private ElmeVia.Models.Model.GuestRoomInfoClass GetGuestRoomInfoClass()
        {
            ElmeVia.Models.Model.GuestRoomInfoClass guestRoomInfoClass = new ElmeVia.Models.Model.GuestRoomInfoClass();
            guestRoomInfoClass.LeaveTime = this.dtpLeaveTime.SelectedDateTime;
            // Throws if the check-in has no start time.
            guestRoomInfoClass.OccupancyTime = this.checkingInInfo.t_start_time.Value;
            return guestRoomInfoClass;
        }

        /// <summary>
        /// 设置费用点此，续费交押金
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave1_Click(object sender, RoutedEventArgs e)
        {
            // Fills the check-in with the form's order number, name and the renewal receivable
            // before handing it to DepositWindow.
            this.checkingInInfo.v_dd_no = this.textBoxInvoiceNumber.Text;                                  //订单编号
            this.checkingInInfo.i_room_pk = (this.roomInfo.RoomCheckInfo ?? this.checkingInInfo).i_room_pk;                         //房间编号
            this.checkingInInfo.v_id_no = (this.roomInfo.RoomCheckInfo ?? this.checkingInInfo).v_id_no;                             //身份证号
            this.checkingInInfo.v_name = this.textBoxName.Text;                                            //姓名
            // Holds only the renewal amount from this form, not the room's total spending.
            this.checkingInInfo.f_dd_money = this.textBoxAccountsReceivable.Text.ConvertStringToDecimal(); //消费金额
            // Keeps the original check-in time as the creation time.
            this.checkingInInfo.t_create_time = (this.roomInfo.RoomCheckInfo ?? this.checkingInInfo).t_create_time;                 //开台时间为原入住时间

            DepositWindow depositView = new DepositWindow();
            depositView.Owner = this;
            depositView.roomCheckingInfo = this.checkingInInfo;
            depositView.ShowDialog();

            //如果存在押金，需要将押金值赋予过来
            if (depositView.dialogResult == true)
            {
                this.textBoxAdvancesReceived.Text = depositView.textBoxAdvancesReceived.InputValue.ToString("f2");
                this.textBoxBalance.Text = (depositView.textBoxAdvancesReceived.InputValue - this.textBoxAccountsReceivable.Text.ConvertStringToDecimal()).ToString("f2");
            }
        }

        /// <summary>
        /// 计算应收款
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxRoomPrice_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty price shows a message and puts focus back on the field, so the receivable
            // is not recomputed from a blank price.
            if (string.IsNullOrEmpty(this.textBoxRoomPrice.Text))
            {
                MessageBoxHelper.Show("房价不能为空", "提示");
                textBoxRoomPrice.Focus();
                return;
            }
            // Example: price 200.00 and 3 days give a receivable of "600.00".
            this.textBoxAccountsReceivable.Text = (this.textBoxRoomPrice.InputValue * this.textBoxDayNum.InputValue).ToString("f2");     //应收款
            this.textBoxBalance.Text = (this.textBoxAdvancesReceived.Text.ConvertStringToDecimal() - this.textBoxAccountsReceivable.Text.ConvertStringToDecimal()).ToString("f2");  //计算余额
        }

        /// <summary>
        /// 计算应收款
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxDayNum_LostFocus(object sender, RoutedEventArgs e)
        {
            // Unlike the price check, this one does not put focus back; the save button checks the
            // same two conditions again.
            if (string.IsNullOrEmpty(this.textBoxDayNum.Text))
            {
                MessageBoxHelper.Show("续房天数不能为空", "提示");
                return;
            }

            if (this.textBoxDayNum.InputValue <= 0.0M)
            {
                MessageBoxHelper.Show("续房天数不能小于0", "提示");
                return;
            }

            // The new leave time is the current end time plus the days, which can be fractional:
            // 1.5 days adds 36 hours.
            this.dtpLeaveTime.SelectedDateTime = this.checkingInInfo.t_end_time.Value.AddDays((double)this.textBoxDayNum.InputValue);    //离店时间
            this.textBoxAccountsReceivable.Text = (this.textBoxRoomPrice.InputValue * this.textBoxDayNum.InputValue).ToString("f2");  //应收款
            this.textBoxBalance.Text = (this.textBoxAdvancesReceived.Text.ConvertStringToDecimal() - this.textBoxAccountsReceivable.Text.ConvertStringToDecimal()).ToString("f2");  //计算余额
        }

        /// <summary>
        /// 计算续房天数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dtpLeaveTime_SelectedDateChangedEvent(object sender, DateTime e)
        {
            // Counts days from the current end time, not from arrival. For example, an end time of
            // 12:00 and a new leave time of 18:00 the next day give 1.25 days, shown as "1.25". An
            // earlier date gives a negative count, which tzxButtonSave_Click rejects.
            TimeSpan timeSpan = new TimeSpan(this.dtpLeaveTime.SelectedDateTime.Ticks - this.checkingInInfo.t_end_time.Value.Ticks);      //差时间日期段
            this.textBoxDayNum.Text = timeSpan.TotalDays.ToString("f2"); //续房天数
            this.textBoxAccountsReceivable.Text = (this.textBoxRoomPrice.InputValue * this.textBoxDayNum.InputValue).ToString("f2");  //应收款
            this.textBoxBalance.Text = (this.textBoxAdvancesReceived.Text.ConvertStringToDecimal() - this.textBoxAccountsReceivable.Text.ConvertStringToDecimal()).ToString("f2");  //计算余额
        }

        /// <summary>
        /// 确认续费
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Same checks as textBoxDayNum_LostFocus, run again because the save can be clicked
            // without leaving the day field.
            if (string.IsNullOrEmpty(this.textBoxDayNum.Text))
            {
                MessageBoxHelper.Show("续房天数不能为空", "提示");
                return;
            }

            if (this.textBoxDayNum.InputValue <= 0.0M)
            {
                MessageBoxHelper.Show("续房天数不能小于0", "提示");
                return;
            }
            //续房之前先判断下续房时间段房间是否已经被预定
            var ghInfoModelList = GuestRoomManager.Instance.GetTimeGuestRoomInfoModel(this.checkingInInfo.t_start_time.Value, this.dtpLeaveTime.SelectedDateTime);
            if (ghInfoModelList != null && ghInfoModelList.Count > 0)
            {
                List<base_room_Info> roomReserverList = null;
                foreach (var item in ghInfoModelList)
                {
                    // For each entry, loads the rooms under its v_room_no and looks for this
                    // room's pk among them.
                    roomReserverList = ReserveGuestRoomManager.getRoomInfoListThroughNo(item.v_room_no);
                    if (roomReserverList == null) continue;
                    base_room_Info roomReser = roomReserverList?.FirstOrDefault(l => l.pk == this.roomInfo.RoomInfoModel.pk);
                    if (roomReser != null)
                    {
                        string strInfo = string.Format("{0}已被预定，预定单号是{1}，到店时间是{2}，离店时间是{3}，请先取消预定", this.roomInfo.RoomInfoModel.v_name, item.v_yd_dd_no, item.t_start_time, item.t_end_time);
                        // A false answer ends the save; any other answer goes on to the next entry
                        // and then on with the renewal.
                        var res = strInfo.AskCancel("提示");
                        if (!res) return;
                    }
                }
            }
            //命令后台更新消费信息和订单信息

            this.m_orderDataInfo = BillsManager.Instance.GetBillOrderDataModel(this.m_orderDataInfo.v_no); //获取账单信息
            if (this.m_orderDataInfo == null)
            {
                MessageBoxHelper.Show("续房时消费信息更新错误", "提示");
                return;
            }


            //更新客房消费信息
            roomInfo.RoomInfoModel.f_guest_room_money = roomInfo.RoomInfoModel.f_guest_room_money + this.textBoxAccountsReceivable.Text.ConvertStringToDecimal();
            // The order total is recomputed as the sum of the four money fields after the renewal
            // amount has been added to the room money.
            roomInfo.RoomInfoModel.f_dd_money = roomInfo.RoomInfoModel.f_guest_room_money + roomInfo.RoomInfoModel.f_fwf_money + roomInfo.RoomInfoModel.f_room_money + roomInfo.RoomInfoModel.f_sp_money;
            //更新账单消费金额
            this.m_orderDataInfo.f_guest_room_money = this.roomInfo.RoomInfoModel.f_guest_room_money;
            // The order's totals are copied from the room record, so both hold the same amounts
            // after saving.
            this.m_orderDataInfo.f_money = this.roomInfo.RoomInfoModel.f_dd_money;
            //编辑入住登记时间
            if (m_roomCheckInfoList != null && m_roomCheckInfoList.Count > 0)
            {
                foreach (var item in m_roomCheckInfoList)
                {
                    // Every check-in on the order, not just checkingInInfo, gets the same leave
                    // time and the same number of added days.
                    item.t_end_time = new DateTime?(this.dtpLeaveTime.SelectedDateTime);
                    // The days can be fractional, e.g. 2 existing days plus 1.25 gives 3.25.
                    item.f_In_number_days = item.f_In_number_days + this.textBoxDayNum.InputValue;
                    GuestRoomManager.Instance.UpdateGuestRoomInfo(item);
                }
            }
            // Saves in this order: the check-ins, then the order, then the room.
            BillsManager.Instance.UpdateBillOrderData(this.m_orderDataInfo);
            RoomInfoManager.Instance.UpdateRoomInfo(this.roomInfo.RoomInfoModel);

            //打印凭证
            if (this.tzxCheckBoxPrintVoucher1.IsChecked == true)
            {
                // The voucher lists only this room, using the money fields just updated.
                List<base_room_Info> roomInfoList = new List<base_room_Info>();
                roomInfoList.Add(this.roomInfo.RoomInfoModel);
                GuestRoomPrintManager.CheckInPrint(roomInfoList);
            }


            // The window closes only on this success path; any earlier return leaves it open for
            // correction.
            MessageBoxHelper.Show("续费成功", "提示");
            this.Close();
        }


    }



}
