/*
 * Lists guest-room check-in records for a chosen date range, with totals of people and room money.
 * On load the range runs from today to now, both ends adjusted by GetMarketingTime, and a search
 * runs at once. The search button and Enter in the certificate box run the same query. Each search
 * fetches records from GuestRoomManager, filters them in memory, and pairs each one with its bill
 * order from BillsManager to get a state label and display texts. The result replaces
 * CheckInfoList, and the export button passes the grid to ExportDataHelper and writes a log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;
using VeltaVia.Modules;
using StaticVariables = VeltaVia.Modules.StaticVariables;
using GarviTro;

using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Views.FrontDeskViews.GuestRoomWindow;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.Common;
using NPOI.HPSF;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.GuestRoomRecord
{
    /// <summary>
    /// GuestRoomLiveInRecordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomLiveInRecordWindow : FenteTia.Template.WindowBase
    {
        public GuestRoomLiveInRecordWindow()
        {
            // The list starts empty rather than null, so CheckInfoList can be read before the
            // first search.
            this.checkInfoList = new List<RoomCheckInfoModelClass>();

            InitializeComponent();
        }
        private List<RoomCheckInfoModelClass> checkInfoList;
        public List<RoomCheckInfoModelClass> CheckInfoList
        {
            get 
            {
                return this.checkInfoList;
            }
            set
            {
                this.checkInfoList = value;
                // Replacing the whole list raises the notice, but adding items to the current list
                // does not.
                this.OnPropertyChanged("CheckInfoList");
            }
        }
        private Visibility isBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get
            {
                return isBusyVisibility;
            }
            set
            {
                isBusyVisibility = value;

                // Search sets this to Visible when it starts and to Collapsed when it ends.
                OnPropertyChanged("IsBusyVisibility"); //通知
            }
        }
       
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.IsBusyVisibility = Visibility.Visible;
            // This local list shadows the field. It is assigned to CheckInfoList only after every
            // record is built.
            List<RoomCheckInfoModelClass> checkInfoList = new List<RoomCheckInfoModelClass>();
            var dtStart = this.dtpStartDate.SelectedDateTime;
            // Both totals are reset first so they never show figures from an earlier search.
            this.labelsTotalPeople.Content = 0;
            this.labelsTotalSales.Content = 0;
            var dtEnd = this.dtpEndDate.SelectedDateTime;
            
            // The first argument is passed as 0 for every call.
            List<guest_room_checking_in_info> daCheckInfoList = GuestRoomManager.Instance.GetGuestRoomInfoModelList(0, dtStart, dtEnd);
            if (daCheckInfoList != null && daCheckInfoList.Count > 0)
            {
                var strSearchText = this.ZenrarenTextBoxExCertificateNo.Text.Trim();
                if (!string.IsNullOrEmpty(strSearchText))
                {
                    // The trimmed text must equal the ID number or the mobile phone exactly.
                    // Partial matches are not kept.
                    daCheckInfoList = daCheckInfoList.Where(m => m.v_id_no == strSearchText || m.v_mobile_phone == strSearchText).ToList();
                }
                if (this.cmbTouristSource.SelectedIndex > 0)
                {
                    // Item 0 of each combo box leaves that filter off, and the stored code is the
                    // selected index minus one. For example, index 2 keeps records whose type is
                    // 1.
                    daCheckInfoList = daCheckInfoList.Where(m => m.i_Individual_type == this.cmbTouristSource.SelectedIndex - 1).ToList();
                }

                if (this.cmbOccupancyType.SelectedIndex > 0)
                {
                    daCheckInfoList = daCheckInfoList.Where(m => m.i_in_type == this.cmbOccupancyType.SelectedIndex - 1).ToList();
                }

                if (daCheckInfoList != null && daCheckInfoList.Count > 0)
                {
                    foreach (guest_room_checking_in_info infoModel in daCheckInfoList)
                    {
                        // The order is looked up by v_dd_no for each record in turn, so the number
                        // of lookups grows with the number of records.
                        var orderDataModel = BillsManager.Instance.GetBillOrderDataModel(infoModel.v_dd_no);
                        RoomCheckInfoModelClass checkInfo = new RoomCheckInfoModelClass();

                        checkInfo.CheckModel = infoModel;
                        checkInfo.OrderDataModel = orderDataModel;
                        if (checkInfo.OrderDataModel != null)
                        {
                            // Status 100 gives "notConfirmedwithdrawal", and 0 or 1 gives
                            // "checkIn". Any other status, or a missing order, leaves State unset.
                            if (checkInfo.OrderDataModel.i_status == (int)EnumOldGuestRoomOrderDataState.OD_YuJiJieZhang)
                            {
                                
                                checkInfo.State = "notConfirmedwithdrawal";
                            }
                            else if (checkInfo.OrderDataModel.i_status == (int)EnumOldGuestRoomOrderDataState.OD_ZhengChang || checkInfo.OrderDataModel.i_status == (int)EnumOldGuestRoomOrderDataState.OD_RuZhu)
                            {
                                checkInfo.State = "checkIn";
                            }
                        }

                        // The stored numeric code is used directly as an index into the parameter
                        // table to get the display text.
                        checkInfo.InType = GuestRoomParameterSetting.m_InType[(int)infoModel.i_in_type];

                        checkInfo.CertificatesType = GuestRoomParameterSetting.m_CertificateSour[(int)infoModel.i_id_type];
                        
                        checkInfoList.Add(checkInfo);
                    }
                }
            }

            this.CheckInfoList = checkInfoList;
           
            if (checkInfoList != null)
            {
                this.labelsTotalPeople.Content = checkInfoList.Count;
                // Records with no order add nothing to the total. For example, orders of 200 and
                // 150 plus one record without an order give 350.
                this.labelsTotalSales.Content = checkInfoList.Where(m => m.OrderDataModel != null).Sum(m => m.OrderDataModel.f_guest_room_money);
            }


            IsBusyVisibility = Visibility.Collapsed;


        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
           

            this.dtpStartDate.SelectedDateTime = DateTime.Today;
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            this.dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime,true);
            this.dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime,false);
            // BtnSearch_Click does not read sender or e, so passing nulls is enough.
            this.BtnSearch_Click(null,null );
        }

        private void ZenrarenTextBoxExCertificateNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return triggers a search, and other keys pass through unchanged.
            if (e.Key == Key.Return)
            {
                this.BtnSearch_Click(null, null);
            }
        }
        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            ExportDataHelper.ExportDataGridSaveAs(true, ZenrarenDataGrid,LoadingMask);

            // The log text names the current user, so CurrentUser must be set before an export.
            SystemLogger.InsertLoggerToSystem("导出在住情况数据", StaticVariables.PublicVariables.CurrentUser.v_name + "导出了数据（在住情况）", 0);
        }
    }

    /// <summary>
    /// 客房订单状态（bill_order_data.i_status）：开单写 0（GuestRoomInfoManager），1 为预定开房（bill_order_data 的状态表）；
    /// 预结账本版本不写入，取值在已用编号之外
    /// </summary>
    public enum EnumOldGuestRoomOrderDataState
    {
        OD_ZhengChang = 0,
        OD_RuZhu = 1,
        OD_YuJiJieZhang = 100,
    }
}
