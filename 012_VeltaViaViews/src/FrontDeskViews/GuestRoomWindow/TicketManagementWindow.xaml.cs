/*
 * Lists ticket sales from TicketInfoManager in a window, shows the ticket records of the selected
 * sale with payment label and totals, and lets the user sell, reprint, revoke, refresh and search.
 * Every action that changes data reloads TicketInforList, selects its first entry and copies the
 * reference into emptyTicketInfoList, which search filters so that a filtered view never shrinks
 * the source list. TzxDataGrid_SelectionChanged reads SelectTicketInforModel, so that property
 * must already hold the new selection when it runs; it rebuilds TicketRecordList, which
 * BtnRevoke_Click then relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.TicketManagement;
using VeltaVia.ViewModel;
using QuaviNex.Common;
using ElmeVia.Modules.PrintManagerHelper;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// TicketManagementWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TicketManagementWindow : WindowBase
    {
        /// <summary>
        /// Sales shown in the grid; after a search this holds only the filtered subset.
        /// </summary>
        private List<ticket_infor_surface> _TicketInforList;
        public List<ticket_infor_surface> TicketInforList
        {
            get
            {
                return _TicketInforList;
            }
            set
            {
                _TicketInforList = value;
                this.OnPropertyChanged("TicketInforList");
            }
        }
        /// <summary>
        /// Records of the selected sale, wrapped with a display state; rebuilt by
        /// TzxDataGrid_SelectionChanged and read by BtnRevoke_Click.
        /// </summary>
        private List<TicketRecordModelClass> _TicketRecordList;
        public List<TicketRecordModelClass> TicketRecordList
        {
            get
            {
                return _TicketRecordList;
            }
            set
            {
                _TicketRecordList = value;
                this.OnPropertyChanged("TicketRecordList");
            }
        }
        private ticket_infor_surface _SelectTicketInforModel;
        public ticket_infor_surface SelectTicketInforModel
        {
            get
            {
                return _SelectTicketInforModel;
            }
            set
            {
                _SelectTicketInforModel = value;
                this.OnPropertyChanged("SelectTicketInforModel");
            }
        }

        /// <summary>
        /// Unfiltered sale list that search filters from; after each reload it is the same list
        /// object as TicketInforList until a search assigns TicketInforList a new filtered list.
        /// </summary>
        private List<ticket_infor_surface> emptyTicketInfoList = new List<ticket_infor_surface>();
        /// <summary>
        /// 页面初始化
        /// </summary>
        public TicketManagementWindow()
        {
            // Lists are created before InitializeComponent so they are not null when the XAML is
            // built.
            TicketInforList = new List<ticket_infor_surface>();
            TicketRecordList = new List<TicketRecordModelClass>();
            InitializeComponent();
        }

        /// <summary>
        /// 页面已加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the manager returns an empty list, no selection is made here.
            TicketInforList = TicketInfoManager.Instance.GetTicketInforList();
            if (TicketInforList != null && TicketInforList.Count > 0)
            {
                SelectTicketInforModel = TicketInforList.FirstOrDefault();
            }
            // Keeps the full list for BtnSearch_Click.
            emptyTicketInfoList = TicketInforList;
        }
        /// <summary>
        /// 售票
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSellTicket_Click(object sender, RoutedEventArgs e)
        {
            SellTicketWindow window = new SellTicketWindow();
            window.Owner = this;
            // ShowDialog blocks until the sell window closes, so the reload below sees any sale
            // made there.
            window.ShowDialog();

            TicketInforList = TicketInfoManager.Instance.GetTicketInforList();
            if (TicketInforList != null && TicketInforList.Count > 0)
            {
                SelectTicketInforModel = TicketInforList.FirstOrDefault();
            }
            emptyTicketInfoList = TicketInforList;
        }

        /// <summary>
        /// 补印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMakeUp_Click(object sender, RoutedEventArgs e)
        {
            // Reprint needs a chosen sale; records are fetched by its pk.
            if (SelectTicketInforModel == null)
            {
                MessageBoxHelper.ShowMessage("请选择要补印的记录", MessageType.warning);
                return;
            }
            // Records are read before the confirmation prompt, so they are fetched even if the
            // user cancels.
            List<ticket_record_surface> recordList = TicketInfoManager.Instance.GetTicketRecordList(SelectTicketInforModel.pk);
            if (MessageBoxHelper.ShowMessage("确认补印", MessageType.prompt) == true)
            {
                // Builds a keyed payload of sale, its records and a MakeUp flag set to true,
                // serialized to JSON for the print call.
                Dictionary<string, object> printNode = new Dictionary<string, object>();
                printNode.Add("TicketInfoModel", SelectTicketInforModel);
                printNode.Add("RecordList", recordList);
                printNode.Add("MakeUp", true);
                PrintManager.TicketInfoPrint(JsonHelper.ToJson(printNode));
            }
        }

        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRevoke_Click(object sender, RoutedEventArgs e)
        {
            if (SelectTicketInforModel == null)
            {
                MessageBoxHelper.ShowMessage("请选择要撤销的记录", MessageType.warning);
                return;
            }
            // TicketRecordList comes from the last selection change; an empty list blocks
            // revoking.
            if (TicketRecordList == null || TicketRecordList.Count <= 0)
            {
                MessageBoxHelper.ShowMessage("请选择要撤销的记录", MessageType.warning);
                return;
            }

            // Status 1 marks a consumed record; if even one of them is consumed, nothing is
            // deleted, e.g. records with statuses 0, 1, 0 stop the revoke.
            List<TicketRecordModelClass> RevokeLists = TicketRecordList.Where(x => x.TicketRecordModel.i_status == 1).ToList();
            if (RevokeLists != null && RevokeLists.Count > 0)
            {
                MessageBoxHelper.ShowMessage("该已消费，不可撤销", MessageType.warning);
                return;
            }

            // Each record of the sale is deleted before the sale itself.
            foreach (TicketRecordModelClass model in TicketRecordList)
            {
                TicketInfoManager.Instance.DeleteTicketRecord(model.TicketRecordModel.pk);
            }
            TicketInfoManager.Instance.DeleteTicketInfor(SelectTicketInforModel.pk);
            // Cleared first so that, if the reloaded list is empty, no deleted sale stays
            // selected.
            SelectTicketInforModel = null;
            TicketInforList = TicketInfoManager.Instance.GetTicketInforList();
            if (TicketInforList != null && TicketInforList.Count > 0)
            {
                SelectTicketInforModel = TicketInforList.FirstOrDefault();
            }
            emptyTicketInfoList = TicketInforList;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // When the reload is empty, SelectTicketInforModel keeps its previous value.
            TicketInforList = TicketInfoManager.Instance.GetTicketInforList();
            if (TicketInforList != null && TicketInforList.Count > 0)
            {
                SelectTicketInforModel = TicketInforList.FirstOrDefault();
            }
            emptyTicketInfoList = TicketInforList;
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSignOut_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TzxDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No selection blanks the three detail boxes and empties the current record list in
            // place; the total boxes keep their text.
            if (SelectTicketInforModel == null)
            {
                this.textBoxBillNo.Text = "";
                this.textBoxName.Text = "";
                this.textBoxPayType.Text = "";
                this.TicketRecordList.Clear();
                return;
            }
            this.textBoxBillNo.Text = SelectTicketInforModel.v_no;
            this.textBoxName.Text = SelectTicketInforModel.v_goods_name;
            // Maps payment codes 0 through 4 to display labels; any other code leaves the previous
            // label in the box.
            switch (SelectTicketInforModel.i_payment_type)
            {
                case 0:
                    this.textBoxPayType.Text = "现金";
                    break;
                case 1:
                    this.textBoxPayType.Text = "支付宝";
                    break;
                case 2:
                    this.textBoxPayType.Text = "微信";
                    break;
                case 3:
                    this.textBoxPayType.Text = "刷卡";
                    break;
                case 4:
                    this.textBoxPayType.Text = "挂账";
                    break;
                default:
                    break;
            }

            // Records are read fresh from the manager on every selection change.
            List<ticket_record_surface> allRecordList = TicketInfoManager.Instance.GetTicketRecordList(SelectTicketInforModel.pk);
            List<TicketRecordModelClass> modelItems = new List<TicketRecordModelClass>();
            foreach (ticket_record_surface model in allRecordList)
            {
                TicketRecordModelClass modelItem = new TicketRecordModelClass();
                modelItem.TicketRecordModel = model;
                // Status 1 is shown as consumed, every other status as not consumed.
                if (model.i_status == 1)
                {
                    modelItem.State = "已消费";
                }
                else
                {
                    modelItem.State = "未消费";
                }

                modelItems.Add(modelItem);
            }
            this.TicketRecordList = modelItems;

            // With no records the total boxes are not updated and keep the prior sale's figures.
            if (TicketRecordList != null && TicketRecordList.Count > 0)
            {
                this.txtTotalNum.Text = TicketRecordList.Sum(x => x.TicketRecordModel.f_amount).ToString();
                this.txtTotalMoney.Text = TicketRecordList.Sum(x => x.TicketRecordModel.f_money).ToString();
                // Counts only consumed records, e.g. amounts 2 (status 1) and 3 (status 0) give
                // total number 5 and people number 2.
                this.txtTotalPeopleNum.Text = TicketRecordList.Where(x => x.TicketRecordModel.i_status == 1).ToList().Sum(x => x.TicketRecordModel.f_amount).ToString();
            }
        }

        /// <summary>
        /// 搜索框点击搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Search from the box reuses the button handler; its sender and event args are not
            // used there.
            this.BtnSearch_Click(null, null);
        }

        /// <summary>
        /// 输入搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            string goods_name = tzxTextBoxExSearch.Text;
            // Empty keyword warns and leaves the current list unchanged.
            if (string.IsNullOrEmpty(goods_name))
            {
                MessageBoxHelper.ShowMessage("请输入搜索关键字", MessageType.warning);
                return;
            }
            // Matches the keyword as a case-sensitive substring of name or telephone, skipping
            // nulls, e.g. "138" matches telephone "13800001111"; filtering always starts from the
            // full list, not the previous result.
            this.TicketInforList = emptyTicketInfoList.Where(x => (x.v_name != null && x.v_name.Contains(goods_name)) || (x.v_telephone != null && x.v_telephone.Contains(goods_name))).ToList();
            // With no match the grid is empty while SelectTicketInforModel keeps its previous
            // value.
            if (TicketInforList != null && TicketInforList.Count > 0)
            {
                SelectTicketInforModel = TicketInforList.FirstOrDefault();
            }
        }
    }
    /// <summary>
    /// 门票记录列表
    /// </summary>
    public class TicketRecordModelClass : ViewModelBase
    {
        /// <summary>
        /// Pairs one ticket record with the display text for its state, raising change
        /// notifications through ViewModelBase for both properties.
        /// </summary>
        private ticket_record_surface _TicketRecordModel;
        public ticket_record_surface TicketRecordModel
        {
            get
            {
                return _TicketRecordModel;
            }
            set
            {
                _TicketRecordModel = value;
                this.OnPropertyChanged("TicketRecordModel");
            }
        }

        /// <summary>
        /// Display text set by TzxDataGrid_SelectionChanged from the record's i_status.
        /// </summary>
        private string _State;
        public string State
        {
            get
            {
                return _State;
            }
            set
            {
                _State = value;
                this.OnPropertyChanged("State");
            }
        }
    }
}
