/*
 * Builds a deposit report: on load it sets a start and end time, then fetches deposit bills for
 * that range through BillsManager. The list is narrowed by the payment-type combo and by an exact
 * voucher number. Each remaining record is wrapped in DepositDataModelClass with display labels
 * for payment type and deposit type. The finished list replaces DataModelList, whose setter raises
 * change notification for bound controls. The Enter key, the search button and the load handler
 * all run the same query.
 */
using System;
using System.Linq;
using System.Windows.Controls;

using System.Windows;
using System.Windows.Input;

using System.Printing;
using FenteTia.Template;
using VeltaVia.ViewModel;

using CalneZa.UI;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;

using GarviTro;
using GarviTro.BLL.BillsManagement;
using System.Collections.Generic;


namespace VeltaVia.Views.BackgroundViews.ReportsCenter.GuestRoomRecord
{
    /// <summary>
    /// DepositReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DepositReportWindow : WindowBase
    {
        /// <summary>
        /// Backing list for the grid; it is replaced as a whole on each search rather than edited
        /// in place, so the setter's notification is what refreshes the view.
        /// </summary>
        private List<DepositDataModelClass> dataModelList;
        public List<DepositDataModelClass> DataModelList { get => dataModelList; set { dataModelList = value; OnPropertyChanged("DataModelList"); } }

        public DepositReportWindow()
        {
            InitializeComponent();
        }

        #region -- 页面初始化 --
        /// <summary>
        /// 初始化
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Start defaults to midnight today and end to the current moment, before both pass
            // through GetMarketingTime, whose flag differs for start (true) and end (false).
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;

            //// -- 初始化时间 --
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // Runs the query once so the report is filled as soon as the window opens.
            Search_Click(null, null);
        }
        #endregion
        /// <summary>
        /// 键盘事件
        /// </summary>
        private void _UI_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Passing null sender and arguments is enough because Search_Click reads only
                // control state.
                Search_Click(null, null);
            }
        }
        #region -- 查询 --
        /// <summary>
        /// 查询
        /// </summary>
        private void Search_Click(object sender, RoutedEventArgs e)
        {
            DateTime dtStart = this.dtpStartDate.SelectedDateTime;
            DateTime dtEnd = this.dtpEndDate.SelectedDateTime;
            // The date range goes to BillsManager unfiltered; payment type and voucher number are
            // applied afterwards in memory.
            List<GarviTro.bill_deposit_data> lstData = BillsManager.Instance.GetBillDepositList(dtStart, dtEnd);

            // Index 0 of the combo means no filter; any later index n keeps payment type n - 1, so
            // index 3 keeps type 2.
            if (cmbPayType.SelectedIndex > 0)//--查询方式筛选--
            {
                lstData = lstData.Where(x => x.i_deposit_payment_type == cmbPayType.SelectedIndex - 1).ToList();
            }

            // An empty box skips this step; otherwise the voucher number must match exactly, case
            // included.
            if (!string.IsNullOrEmpty(TzxTextBoxExCertificateNo.Text))//按凭证号查询
            {
                lstData = lstData.Where(x => x.v_dd_no == TzxTextBoxExCertificateNo.Text).ToList();
            }


            List<DepositDataModelClass> emIndex = new List<DepositDataModelClass>();
            if (lstData != null && lstData.Count > 0)
            {
                DepositDataModelClass payModel;
                foreach (var item in lstData)
                {
                    payModel = new DepositDataModelClass();
                    payModel.DataModel = item;
                    // Only codes 0 to 4 get a label; any other code leaves PayType null.
                    switch (item.i_deposit_payment_type)
                    {
                        case 0:
                            payModel.PayType = "现金";
                            break;
                        case 1:
                            payModel.PayType = "刷卡";
                            break;
                        case 2:
                            payModel.PayType = "微信";
                            break;
                        case 3:
                            payModel.PayType = "支付宝";
                            break;
                        case 4:
                            payModel.PayType = "其它";
                            break;
                    }

                    // Type 0 is labelled as a deposit and every other value as a reservation.
                    if (item.i_type == 0)
                    {
                        payModel.DepositType = "押金";
                    }
                    else
                    {
                        payModel.DepositType = "预定";
                    }
                    emIndex.Add(payModel);

                }
            }

            // Only DataModel, PayType and DepositType are filled here; GuestRoomInfo, Ddno, DdRoom
            // and DdType keep their constructor defaults.
            DataModelList = emIndex;
        }
        #endregion

    }

    /// <summary>
    /// One display row of the deposit report: the raw bill record plus text labels, each property
    /// raising change notification.
    /// </summary>
    public class DepositDataModelClass : ViewModelBase
    {

        #region  -- 数据库模型 --

        private GarviTro.bill_deposit_data dataModel;
        /// <summary>
        /// 数据库数据模型
        /// </summary>
        public GarviTro.bill_deposit_data DataModel { get => dataModel; set { dataModel = value; OnPropertyChanged("DataModel"); } }

        #endregion


        #region ==================2020-01-04重新添加================

        private string depositType;
        /// <summary>
        /// 参数类型（押金/还是定房）
        /// </summary>
        public string DepositType { get => depositType; set { depositType = value; OnPropertyChanged("DepositType"); } }

        private string payType;
        /// <summary>
        /// 支付类型
        /// </summary>
        public string PayType { get => payType; set { payType = value; OnPropertyChanged("PayType"); } }

        private GarviTro.guest_room_checking_in_info guestRoomInfo;
        /// <summary>
        /// 房间模型
        /// </summary>
        public GarviTro.guest_room_checking_in_info GuestRoomInfo { get => guestRoomInfo; set { guestRoomInfo = value; OnPropertyChanged("GuestRoomInfo"); } }

        private string ddno;
        /// <summary>
        /// 编号
        /// </summary>
        public string Ddno { get => ddno; set { ddno = value; OnPropertyChanged("Ddno"); } }

        private string ddRoom;
        /// <summary>
        /// 房号
        /// </summary>
        public string DdRoom { get => ddRoom; set { ddRoom = value; OnPropertyChanged("DdRoom"); } }

        private string ddType;
        /// <summary>
        /// 房间类型
        /// </summary>
        public string DdType { get => ddType; set { ddType = value; OnPropertyChanged("DdType"); } }

        #endregion

        public DepositDataModelClass()
        {
            // Both nested models start non-null, so bindings to their fields see empty objects
            // rather than null.
            dataModel = new GarviTro.bill_deposit_data();
            guestRoomInfo = new GarviTro.guest_room_checking_in_info();
        }
    }
}
