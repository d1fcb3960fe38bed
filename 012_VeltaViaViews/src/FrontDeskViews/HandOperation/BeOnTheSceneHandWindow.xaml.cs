/*
 * Shows the hand tags currently on site, with their order details, in a grid, and lets the
 * operator export the list, print it, or set up its printer. Loading and the refresh button both
 * rebuild HandInfoList from the hand status list and enrich each row from its bill order.
 * Replacing the property raises a change notification for the bound view. Printing serialises the
 * current rows and the operator name to JSON for the print manager. HandInfoModelClass is the row
 * model, and each of its setters notifies the bound grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.PrintManagerHelper;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.ViewModel;
using FenteTia.Controls.DataGrids;
using VeltaVia.Modules.Common;
using QuaviNex.Common;


namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// BeOnTheSceneHandWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BeOnTheSceneHandWindow:WindowBase
    {
        private List<HandInfoModelClass> _handInfoList = new List<HandInfoModelClass>();
        /// <summary>
        /// Notification is raised only when the whole list is assigned, not when items are added to
        /// it, so each refresh assigns a new list.
        /// </summary>
        public List<HandInfoModelClass> HandInfoList
        {
            set {
                _handInfoList = value;
                OnPropertyChanged("HandInfoList");
            }
            get
            {
                return _handInfoList;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BeOnTheSceneHandWindow()
        {
            this.InitializeComponent();
        }

        private void WindowBeOnTheSceneHand_Loaded(object sender, RoutedEventArgs e)
        {
            UiRefreshAction();
        }

        // 获取手牌信息并刷新界面
        private void UiRefreshAction()
        {
            List<GarviTro.base_hand_info> handInfos = HandManager.Instance.GetHandStatusList();
            if( handInfos == null || handInfos.Count == 0)
            {
                // When no tags are returned the list is emptied so no old rows stay shown.
                HandInfoList = new List<HandInfoModelClass>();
                return ;
            }
            List<HandInfoModelClass> list = new List<HandInfoModelClass>();
            HandInfoModelClass model = null;
            foreach (var item in handInfos)
            {
                model = new HandInfoModelClass();
                model.HandNo = item.v_no;
                model.DdNo = item.v_dd_no;
                model.XfMoney = item.f_dd_money.Value;
                model.RoomNo = item.v_room_no;
                // Each row looks up its bill order by order number. When one is found, the order's
                // room number replaces the tag's own, and deposit, open time and operator are
                // filled in. Otherwise those fields stay at their defaults: zero, DateTime's
                // default value and null.
                bill_order_data bodModel = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                if (bodModel != null)
                {
                    model.RoomNo = bodModel.v_room_no;
                    model.DepositMoney = bodModel.f_deposit_money.Value;
                    model.OpenHandTime = bodModel.t_open_room_time;
                    model.OperatorName = bodModel.v_operator_name;
                }
                list.Add(model);
            }
            HandInfoList = list; 
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            UiRefreshAction();
        }

        // 导出现场手牌数据
        private void btnExport_Click(object sender, RoutedEventArgs e)
        { 
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid);
        }

        // 现场手牌小票打印
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The check uses the rows already loaded rather than a fresh query, so printing
            // reflects the last refresh.
            if (HandInfoList == null || HandInfoList.Count == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("没有现场手牌信息，不能打印！", "提示");
                return;
            }
            // The print manager receives one JSON object with two keys: handInfos, holding the row
            // list, and operatorName, holding the logged-in user's name.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("handInfos", HandInfoList);
            dic.Add("operatorName", PublicVariables.CurrentUser.v_name);
            PrintManager.BeOnTheSceneHandPrint(JsonHelper.ToJson(dic));

        }

        // 现场手牌小票打印机设置
        private void btnPrintSettings_Click(object sender, RoutedEventArgs e)
        {
            BeOnTheSceneHandSettingWindow window = new BeOnTheSceneHandSettingWindow();
            // The dialog is owned by the current window and shown modally, so this method waits
            // until it closes.
            window.Owner = PublicVariables.CurrentWindow;
            window.ShowDialog();
            // Settings are reloaded from the database after the dialog closes, whether it saved or
            // was cancelled.
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.UpdateDeviceSettingFromDatabase();
        }
    }

    /// <summary>
    /// 现场手牌小票打印 - 业务模型
    /// </summary>
    public class HandInfoModelClass : ViewModelBase
    {
        /// <summary>
        /// Every property follows the same pattern: the setter stores the value and raises a change
        /// notification with the property name as a string. That string must match the property
        /// name, or bound cells stop updating.
        /// </summary>
        private string handNo;
        public string HandNo
        {
            set
            {
                handNo = value;
                this.OnPropertyChanged("HandNo");
            }
            get
            {
                return handNo;
            }
        }

        private string roomNo;
        public string RoomNo
        {
            set
            {
                roomNo = value;
                this.OnPropertyChanged("RoomNo");
            }
            get
            {
                return roomNo;
            }
        }

        private string ddNo;
        public string DdNo
        {
            set
            {
                ddNo = value;
                this.OnPropertyChanged("DdNo");
            }
            get
            {
                return ddNo;
            }
        }

        /// <summary>
        /// Money values are decimals taken from nullable order fields in UiRefreshAction.
        /// </summary>
        private decimal xfMoney;
        public  decimal XfMoney
        {
            set
            {
                xfMoney = value;
                this.OnPropertyChanged("XfMoney");
            }
            get
            {
                return xfMoney;
            }
        }

        /// <summary>
        /// This stays at DateTime's default value when no bill order is found for the row.
        /// </summary>
        private DateTime openHandTime;
        public DateTime OpenHandTime
        {
            set
            {
                openHandTime = value;
                this.OnPropertyChanged("OpenHandTime");
            }
            get
            {
                return openHandTime;
            }
        }

        private string operatorName;
        public string OperatorName
        {
            set
            {
                operatorName = value;
                this.OnPropertyChanged("OperatorName");
            }
            get
            {
                return operatorName;
            }
        }

        private decimal depositMoney;
        public  decimal DepositMoney
        {
            set
            {
                depositMoney = value;
                this.OnPropertyChanged("DepositMoney");
            }
            get
            {
                return depositMoney;
            }
        }

    }
}
