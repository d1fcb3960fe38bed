/*
 * Lists the reservations for one chosen day, narrowed by a search keyword, and lets the front desk
 * cancel, check in or edit the selected one. Search rebuilds ReserveDataList from the reservation
 * records returned by GuestRoomManager, adding display names, a room count and a deposit total
 * taken from BillsManager. The button and double-click handlers each check the selected row's
 * i_yd_order_status first. They then update the record or open a modal window, and finish by
 * calling Search so the grid shows the new state. Two small bindable model classes are declared
 * alongside the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Printing;
using VeltaVia.ViewModel;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.GuestRoomMcb;
using ElmeVia.Models.Model.GuestRoomMcb;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.BillsManagement;
using Microsoft.Win32;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// Wraps a room name and its room record for binding; each setter stores the value and then
    /// raises a change notification with the property's name, so bound controls refresh.
    /// </summary>
    public class RoomInfoMdoelClass : VeltaVia.ViewModel.ViewModelBase
    {
        private string roomName;
        private GarviTro.base_room_Info roomModel;
        /// <summary>
        /// 房间名称
        /// </summary>
        public string RoomName
        {
            get => roomName;
            set
            {
                roomName = value;
                OnPropertyChanged("RoomName");
            }
        }

        /// <summary>
        /// 房间信息
        /// </summary>
        public GarviTro.base_room_Info RoomModel
        {
            get => roomModel;
            set
            {
                roomModel = value;
                OnPropertyChanged("RoomModel");
            }
        }
    }
    /// <summary>
    /// Holds a room charge and a deposit amount as plain auto-properties, so assigning them does
    /// not call OnPropertyChanged the way the setters above do.
    /// </summary>
    public class RoomMoney:VeltaVia.ViewModel.ViewModelBase
    {

        #region 属性
        /// <summary>
        ///房费
        /// </summary>
        public decimal roomMoney { get; set; }

        /// <summary>
        ///押金
        /// </summary>
        public decimal xxMoney { get; set; }

        #endregion
    }
    /// <summary>
    /// GoustRoomReserveManagement.xaml 的交互逻辑
    /// </summary>
    public partial class GoustRoomReserveManagement : FenteTia.Template.WindowBase
    {
        private ObservableCollection<ElmeVia.Models.Model.GuestRoomMcb.CheckGuestInfoClass> baseInfo;
        private ElmeVia.Models.Model.GuestRoomMcb.CheckGuestInfoClass reserveDataSelect;

        public ObservableCollection<ElmeVia.Models.Model.GuestRoomMcb.CheckGuestInfoClass> ReserveDataList
        {
            get=> baseInfo;
            set
            {
                baseInfo = value;
                OnPropertyChanged("ReserveDataList");
            }
        }

        /// <summary>
        /// The grid's current row; each action handler returns without doing anything when it is
        /// null.
        /// </summary>
        public ElmeVia.Models.Model.GuestRoomMcb.CheckGuestInfoClass ReserveDataSelect
        {
            get => reserveDataSelect;
            set
            {
                reserveDataSelect = value;
                OnPropertyChanged("ReserveDataSelect");
            }
        }

        public GoustRoomReserveManagement()
        {
            // The collection is created once, before InitializeComponent, and Search clears and
            // refills this same instance rather than assigning a new one.
            ReserveDataList = new ObservableCollection<CheckGuestInfoClass>();
           InitializeComponent();
        }

        private void ZenrarenTextBoxExSearch_OnSearch(object sender,FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            Search();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Search();
        }

        /// <summary>
        /// Reloads the grid for the whole day chosen in dtpDateBirth: a selection of 10:30 on some
        /// day gives st at 00:00 that day and endtM at 00:00 the next day, and both are passed with
        /// the trimmed keyword to the reservation query.
        /// </summary>
        private void Search()
        {
            string keyworld = zenrarenTextBoxExSearch.Text.Trim();
            DateTime st = dtpDateBirth.SelectedDateTime.Date;
            DateTime endtM = dtpDateBirth.SelectedDateTime.Date.AddDays(1);

            //执行查询操作
            List<guest_room_checking_in_info> guestRooms = GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.GetReserveGuestRoomInfoModelList(st, endtM, keyworld);
            // The list is cleared before the result is checked, so a null or empty result leaves
            // the grid empty.
            ReserveDataList.Clear();
            //如果为空
            if (guestRooms == null || guestRooms.Count == 0)
            {
            }
            else
            {
                // Any exception while building rows stops the loop and is shown to the user, so the
                // grid keeps only the rows added before the failure.
                try
                {
                    List<bill_deposit_data> dataList = null;
                    CheckGuestInfoClass temp = null;
                    foreach (var item in guestRooms)
                    {
                        temp = new CheckGuestInfoClass();
                        temp.GuestRoomCheckingInInfo = item;
                        // Reading .Value on a nullable field that holds no value throws
                        // InvalidOperationException; any such throw here, or from the lookups,
                        // lands in the catch below.
                        temp.IndividualGuestName = GuestRoomParameterSetting.m_SourceType[item.i_Individual_type.Value];
                        temp.IsBreakfastName =item.i_breakfast_flag.GetValueOrDefault()==1?"含早":"无早"; //是否含早餐
                        temp.GuestSourceName = GuestRoomParameterSetting.m_GuestSource[item.i_guest_source_type.Value];
                        temp.StatusName = GarviTro.BLL.BaseDataManagement.GuestRoomManager.getReserveStatusName(item.i_yd_order_status.Value);
                        temp.Amount = 0;//房数
                        temp.ReserveCollectMoney = 0;                      //押金
                        // The room count is the number of non-blank comma-separated entries, so
                        // "101, ,102," splits into four parts and counts 2.
                        if (!string.IsNullOrEmpty(item.v_room_no))
                        {
                            string[] roomNos = item.v_room_no.Split(',');
                            foreach (var room in roomNos)
                            {
                                if (string.IsNullOrEmpty(room.Trim()))
                                {
                                    continue;
                                }
                                temp.Amount += 1;
                            }
                        }
                        // Deposits are fetched per reservation by its order number and summed;
                        // with none found, ReserveCollectMoney stays 0.
                        dataList = BillsManager.Instance.GetBillDepositModelList(item.v_yd_dd_no);
                        if (dataList != null && dataList.Count > 0)
                        {
                            temp.ReserveCollectMoney = dataList.Sum(e => e.f_deposit_money.Value);
                        }
                        ReserveDataList.Add(temp);
                    }
                }
                catch (Exception ex)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show(ex.Message, Constants.MessageTitle);
                }

            }
        }

        /// <summary>
        /// Cancels only a reservation whose status is 1. It sets the status to 4, saves the record
        /// and calls CheckCurrentReserveTableInfo before Search reloads the grid.
        /// </summary>
        private void BtnCancelReserve_Click(object sender, RoutedEventArgs e)
        {
            if(ReserveDataSelect == null)
            {
                return;
            }
            if(ReserveDataSelect.GuestRoomCheckingInInfo.i_yd_order_status != 1)//不是预约
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("只有预约才能取消预约",Constants.MessageTitle);
                return;
            }
            ReserveDataSelect.GuestRoomCheckingInInfo.i_yd_order_status = 4;//设置取消状态
            GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.UpdateGuestRoomInfo(ReserveDataSelect.GuestRoomCheckingInInfo);
            ElmeVia.Modules.GuestRoomMcb.ReserveGuestRoomManager.CheckCurrentReserveTableInfo(null);//刷新当前的状态
            Search();
        }

        /// <summary>
        /// Check-in is allowed only from status 1. The selected reservation record is handed to
        /// GuestCheckInWindow.
        /// </summary>
        private void BtnCarryOut_Click(object sender, RoutedEventArgs e)
        {
            if (ReserveDataSelect == null)
            {
                return;
            }
            if (ReserveDataSelect.GuestRoomCheckingInInfo.i_yd_order_status != 1)//不是预约
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("只有预约才能签到", Constants.MessageTitle);
                return;
            }
            //获取预约时间内的房间
            List<base_room_Info> rooms = new List<base_room_Info>();
            base_room_Info roomInfo = null;

            if (!string.IsNullOrEmpty(ReserveDataSelect.GuestRoomCheckingInInfo.v_room_no))
            {
                string[] roomNos = ReserveDataSelect.GuestRoomCheckingInInfo.v_room_no.Split(',');
                foreach (var item in roomNos)
                {
                    if (string.IsNullOrEmpty(item.Trim()))
                    {
                        continue;
                    }
                    roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(item.Trim());
                    if(roomInfo != null)
                    {
                        rooms.Add(roomInfo);
                    }
                }
            }

            //判断预约时间是否已过
            if (ReserveDataSelect.GuestRoomCheckingInInfo.t_start_time< DateTime.Now&& ReserveDataSelect.GuestRoomCheckingInInfo.t_end_time < DateTime.Now)
            {
                ReserveDataSelect.GuestRoomCheckingInInfo.i_yd_order_status = 5;//设置过期
                GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.UpdateGuestRoomInfo(ReserveDataSelect.GuestRoomCheckingInInfo);
                return;
            }
            // The reservation record itself goes into RoomCheckInfo, so changes the check-in
            // window makes to it act on the same object the grid row holds.
            RoomInforClass m_RoomInfClass = new RoomInforClass();
            m_RoomInfClass.RoomCheckInfo = ReserveDataSelect.GuestRoomCheckingInInfo;
            //创建入住窗体
            GuestCheckInWindow guestCheckInWindow = new GuestCheckInWindow();
            guestCheckInWindow.SelectRoomInfo = m_RoomInfClass;
            guestCheckInWindow.Owner = this;
            // ShowDialog blocks until the check-in window closes, so the Search that follows
            // reloads after any check-in is done.
            guestCheckInWindow.ShowDialog();
            Search();
        }

        /// <summary>
        /// Editing is allowed for status 1 or 5. The selected record is passed to
        /// GuestRoomReserveWindow, and the grid reloads after that modal window closes.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ReserveDataSelect == null)
            {
                return;
            }
            if (ReserveDataSelect.GuestRoomCheckingInInfo.i_yd_order_status != 1&& ReserveDataSelect.GuestRoomCheckingInInfo.i_yd_order_status != 5)//预约过期
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("只有预约和过期才能修改预约", Constants.MessageTitle);
                return;
            }
            GuestRoomReserveWindow guestRoomReserveWindow = new GuestRoomReserveWindow();
            guestRoomReserveWindow.Owner = PublicVariables.CurrentWindow;
            guestRoomReserveWindow.m_reserveInfo = ReserveDataSelect.GuestRoomCheckingInInfo;
            guestRoomReserveWindow.ShowDialog();
            Search();
        }

        /// <summary>
        /// Changing the date reloads the grid immediately, using the keyword already typed in the
        /// search box.
        /// </summary>
        private void DtpDateBirth_SelectedDateChanged(object sender, DateTime e)
        {
            Search();
        }
    }
}
