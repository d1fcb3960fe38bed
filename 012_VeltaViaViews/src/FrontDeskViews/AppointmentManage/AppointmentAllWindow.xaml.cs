/*
 * Shows today's reservations in a grid that the user can filter by name or mobile, open for
 * editing, void or cancel. The window is its own DataContext: m_ReservationDataList holds the last
 * loaded unfiltered list, and ReservationDataList is the possibly filtered list that is displayed.
 * Editing and voiding act on SelectDataModel, write a user-operation log entry and then reload
 * today's list. Cancelling either writes a status change or, when opened from the room table, only
 * checks for a room. It then hands the reservation and its items to appointmentDalegate, if one is
 * set, and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.ReserveManagement;
using VeltaVia.Modules.OperateShow;
using QuaviNex.Log;
using System.Collections.ObjectModel;
using FenteTia.Controls.TextBoxs;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.AppointmentManage
{
    /// <summary>
    /// 当天所有预约记录
    /// </summary>
    public partial class AppointmentAllWindow : WindowBase
    {
        /// <summary>
        /// Backing field for ReservationDataList, the list the grid displays.
        /// </summary>
        public List<base_reservation_info> reservationDataList = new List<base_reservation_info>();
        public base_reservation_info selectDataModel = new base_reservation_info();
        /// <summary>
        /// The unfiltered list from the last successful load; it stays null until
        /// LoadedALLAppointment succeeds. Searches always filter this list rather than the
        /// displayed one, so filters never stack.
        /// </summary>
        public List<base_reservation_info> m_ReservationDataList = null;
        /// <summary>
        /// Callback that only the cancel action invokes, passing the reservation and its product
        /// items back to whoever opened the window.
        /// </summary>
        public AppointmentDalegate appointmentDalegate = null;
        public bool m_RoomTableAppointment = false; //判断是否从房台过来的预约
        public delegate void AppointmentDalegate(base_reservation_info model,ObservableCollection<SellProductInfoModel> SellProductlist);

        public List<base_reservation_info> ReservationDataList
        {
            get { return reservationDataList; }
            set
            {
                reservationDataList = value;
                // The change notification is what makes the grid redraw when the list is replaced
                // or filtered.
                OnPropertyChanged("ReservationDataList");
            }
        }

        public base_reservation_info SelectDataModel
        {
            get { return selectDataModel; }
            set
            {
                selectDataModel = value;
                OnPropertyChanged("SelectDataModel");
            }
        }

        public AppointmentAllWindow()
        {
            InitializeComponent();
            // Binding the window to itself lets the XAML bind directly to ReservationDataList and
            // SelectDataModel.
            this.DataContext = this;
        }

        #region 事件
        //界面加载完成事件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadedALLAppointment();
        }

        public void LoadedALLAppointment()
        {
            try
            {
                DateTime time = DateTime.Today;
                // DateTime.Today is midnight of the current day and selects which day's
                // reservations are fetched.
                m_ReservationDataList = ReserveManager.Instance.GetTimeAllReservationInfoList(time);
                // Both fields get the same list reference, and the property setter refreshes the
                // grid.
                ReservationDataList = m_ReservationDataList;
            }
            catch (Exception ex)
            {
                // Uses the inner exception's message when there is one. Errors are only logged, so
                // the previously shown list stays in place.
                string strEx = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载所有预约时错误:" + strEx, ex);
            }
        }

        //查询按钮
        private void tbxSearchName_OnSearch(object sender, SearchEventArgs e)
        {
            // The input is trimmed, so a blank or whitespace-only entry restores the full list.
            string searchValue = this.tbxSearchName.Text.Trim();
            if (string.IsNullOrEmpty(searchValue))
            {
                ReservationDataList = m_ReservationDataList;
            }
            else
            {
                // Case-sensitive substring match on either field; for example, "138" keeps every
                // reservation whose mobile contains 138. Only non-empty searches are logged.
                ReservationDataList = m_ReservationDataList.Where(x => x.v_yd_name.Contains(searchValue) || x.v_yd_mobile.Contains(searchValue)).ToList();
                string strLog = string.Format("{0}({1})查询预约列表按状态：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, searchValue);
                SystemLogger.InsertLoggerToSystem("用户操作", strLog);
            }
        }
        /// <summary>
        /// 弹出选中的预约
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridReservationList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The initial selection is a fresh instance, so pk 0 is treated as no real reservation
            // being selected.
            if (SelectDataModel == null || SelectDataModel.pk == 0)
                return;
            OperateShowManager.ShowAppointmentManageWindow(m_RoomTableAppointment, SelectDataModel);
            string logStr = string.Format("{0}({1})修改预约人：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectDataModel.v_yd_name);
            SystemLogger.InsertLoggerToSystem("用户操作", logStr);
            // Reloading after the manage window call returns picks up any edits made there.
            LoadedALLAppointment();
        }
        /// <summary>
        /// 作废按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbDelete_Click(object sender, RoutedEventArgs e)
        {
            if (SelectDataModel == null || SelectDataModel.pk == 0)
            {
                MessageBoxHelper.ShowDialog("请选择预约人信息！");
                return;
            }
            bool ok = MessageBoxHelper.ShowDialogYesOrNo("是否确认作废该预约信息？", "提示", PublicVariables.MessageWindowSize);
            if (ok)
            {
                // Status 4 is the value written when voiding, before the record is saved.
                SelectDataModel.i_yd_order_status = 4;
                ReserveManager.Instance.UpdateReservationInfo(SelectDataModel);
                MessageBoxHelper.ShowDialog("作废成功！","提示", PublicVariables.TipWindowSize);
                //是BOSS账号
                if (WebServiceManager.Instance.isBossAllowUpload())
                {
                    // The voided reservation is uploaded by its number only when isBossAllowUpload
                    // reports true.
                    WebServiceManager.Instance.BossReservationInfo(SelectDataModel.v_no);
                }
                string strLog = string.Format("{0}({1})删除了预约,单号：{2},房间：{3},预约时间：{4}", new object[] { PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, 
                                                                                                            selectDataModel.v_no,selectDataModel.v_room_name, selectDataModel.t_create_time});
                SystemLogger.InsertLoggerToSystem("用户操作", strLog);
                if (m_RoomTableAppointment)
                {
                    // Only when opened from the room table and a room is assigned, the room's
                    // entry is removed from the shared s_reservationKeys map, which is keyed by
                    // room number.
                    if (!string.IsNullOrEmpty(SelectDataModel.v_room_no) && SelectDataModel.i_room_pk > 0)
                    {
                        if (ReserveTableManager.s_reservationKeys.ContainsKey(SelectDataModel.v_room_no))
                        {
                            ReserveTableManager.s_reservationKeys.Remove(SelectDataModel.v_room_no);
                        }
                    }
                }
                LoadedALLAppointment();
            }
        }
        /// <summary>
        /// 取消预约
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelAppointment_Click(object sender, RoutedEventArgs e)
        {
            if (SelectDataModel == null || SelectDataModel.pk == 0)
            {
                MessageBoxHelper.ShowDialog("请选择预约人信息！");
                return;
            }
            bool ok = MessageBoxHelper.ShowDialogYesOrNo("是否确认取消预约？", "提示", PublicVariables.MessageWindowSize);
            if (ok)
            {
                // From the room table, the status is not changed here; the reservation is only
                // passed back through the delegate. If no room is assigned, the action stops and
                // the window stays open.
                if (m_RoomTableAppointment)
                {
                    if (SelectDataModel.i_room_pk < 1)
                    {
                        MessageBoxHelper.ShowDialog("没有预约房间！", "提示", PublicVariables.TipWindowSize);
                        return;
                    }
                }
                else
                {
                    // Status 2 is the value written when cancelling from the plain list.
                    SelectDataModel.i_yd_order_status = 2;
                    ReserveManager.Instance.UpdateReservationInfo(SelectDataModel);
                    MessageBoxHelper.ShowDialog("取消预约成功！", "提示", PublicVariables.TipWindowSize);
                    //操作日志
                    string strLog = string.Format("{0}({1})取消预约单号：{2},房间：{3},预约时间：{4},预约人：{5}", new object[] { PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                                                                                                            selectDataModel.v_no,selectDataModel.v_room_no, selectDataModel.t_yd_time, selectDataModel.v_yd_name});
                    SystemLogger.InsertLoggerToSystem("用户操作", strLog);
                }
                if (appointmentDalegate != null)
                {
                    // editReservationItemModel builds the product item collection that is sent
                    // along with the reservation.
                    appointmentDalegate(SelectDataModel, ReserveTableManager.editReservationItemModel(SelectDataModel));
                } 
                
                // The window closes only after a confirmed cancel that passed the room check.
                this.Close();
            }
        }
        #endregion
    }
}
