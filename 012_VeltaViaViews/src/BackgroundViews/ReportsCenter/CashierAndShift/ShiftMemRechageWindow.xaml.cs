/*
 * Builds a two-row summary of member top-ups for one shift and lets the user export or print it.
 * The Loaded handler reads the shift's recharge records and the member list, groups the records by
 * card number, and puts each group's totals into a members row or an others row held in ModelList.
 * ShiftModel is null after construction, so the caller must assign it before the window loads or
 * is printed, since both handlers read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using VeltaVia.ViewModel;
using GarviTro;
using VeltaVia.Modules.Common;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Log;
using FenteTia.Controls.DataGrids;
using VeltaVia.Modules.PrintHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// ShiftMemRechageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShiftMemRechageWindow : FenteTia.Template.WindowBase
    {
        public ShiftMemRechageWindow()
            : base()
        {
            ShiftModel = null;
            ModelList = new ObservableCollection<ShiftMemRechageModel>();
            InitializeComponent();
        }

        #region 属性

        /// <summary>
        /// Starts as Visible so the busy state shows while loading; the Loaded handler sets it to
        /// Collapsed on success and on failure.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }
        Visibility _isBusyVisibility = Visibility.Visible;

        public ObservableCollection<ShiftMemRechageModel> ModelList
        {
            get { return _modelList; }
            set { _modelList = value; OnPropertyChanged("ModelList"); }
        }
        ObservableCollection<ShiftMemRechageModel> _modelList;

        #endregion 属性

        #region 字段
        public emp_shift ShiftModel;
        #endregion 字段

        #region 事件

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.IsBusyVisibility = Visibility.Visible;
            // Clearing first means a repeated Loaded event replaces the two rows rather than
            // appending another pair.
            this.ModelList.Clear();
            try
            {
                List<mem_recharge_record> _recordList = MemberProfileManager.Instance.GetRechargeModelListByShiftPk(ShiftModel.pk);
                List<mem_data> _memShownList = MemberProfileManager.Instance.getAllZLList();
                ShiftMemRechageModel dtm = new ShiftMemRechageModel() { MemName = "会员" };
                ShiftMemRechageModel dtm2 = new ShiftMemRechageModel() { MemName = "其他" };

                // Records sharing a card number form one group, so each card is matched against
                // the member list once.
                var g = from q in _recordList
                        group q by q.v_card_no into w
                        select new { Item1 = w.Key, Item2 = w.ToList() };
                var ll = g.ToList();
                foreach (var item in ll)
                {
                    // If several members share a card number, the first one in the list decides
                    // the row.
                    var members = _memShownList.FirstOrDefault(q => q.v_card_no == item.Item1);
                    // A card counts as a member only when its member was created strictly between
                    // the shift's start and end times. A card with no member, one created before
                    // the shift, or one created exactly at the start time goes to the others row.
                    // For example, card A with 3 records created mid-shift adds 3 to the members
                    // row, and card B with 2 records created last month adds 2 to the others row.
                    if (members != null && members.t_create_time > ShiftModel.t_start_time && members.t_create_time < ShiftModel.t_end_time)
                    {
                        // Amount counts top-up records, not distinct cards.
                        dtm.Amount += item.Item2.Count();
                        // The top-up and paid amounts are read through Value, so a record with either
                        // one null throws and ends in the catch below; a missing gift amount counts as 0.
                        dtm.MemCzMoney += item.Item2.Sum(q => q.f_benci_money.Value);
                        dtm.MemZsMoney += item.Item2.Sum(q => q.f_donate_money.GetValueOrDefault());
                        dtm.MemScMoney += item.Item2.Sum(q => q.f_pay_money.Value);
                    }
                    else
                    {
                        dtm2.Amount += item.Item2.Count();
                        dtm2.MemCzMoney += item.Item2.Sum(q => q.f_benci_money.Value);
                        dtm2.MemZsMoney += item.Item2.Sum(q => q.f_donate_money.GetValueOrDefault());
                        dtm2.MemScMoney += item.Item2.Sum(q => q.f_pay_money.Value);
                    }
                }
                // Rows are added only after the loop, so an exception above leaves the grid empty.
                // On success both rows are added, even when their totals are zero.
                this.ModelList.Add(dtm);
                this.ModelList.Add(dtm2);

                this.IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // The error is only logged, and the busy state is still collapsed so the window
                // does not stay in its loading state.
                LogHelper.WriteErrorLog(this.GetType(), "获取统计报表失败" + ex.Message, ex);
                this.IsBusyVisibility = Visibility.Collapsed;
            }

        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid's current contents through the shared helper, which is given
            // LoadingMask.
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid, LoadingMask);
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string strTitle = "";
            // The subtitle carries the shift's start and end times in 24-hour form.
            strTitle = "班次开始时间:" + ShiftModel.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");
            strTitle += "班次结束时间:" + ShiftModel.t_end_time.ToString("yyyy-MM-dd HH:mm:ss");

            PrintReportManager.PrintDataTableForA4(this.dataGrid, "班次会员储值统计报表", strTitle, "", false, true);
        }

        #endregion 事件
    }


    /// <summary>
    /// One summary row of the report: a category label, its record count and the summed top-up,
    /// gift and paid amounts. Each setter raises a property change notification.
    /// </summary>
    public class ShiftMemRechageModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// 会员类型
        /// </summary>
        public string MemName
        {
            get { return _memName; }
            set { _memName = value; OnPropertyChanged("MemName"); }
        }
        string _memName;

        /// <summary>
        /// 储值笔数
        /// </summary>
        public int Amount
        {
            get { return _amount; }
            set { _amount = value; OnPropertyChanged("Amount"); }
        }
        int _amount;

        /// <summary>
        /// 会员充值金额
        /// </summary>
        public decimal MemCzMoney
        {
            get { return _memCzMoney; }
            set { _memCzMoney = value; OnPropertyChanged("MemCzMoney"); }
        }
        decimal _memCzMoney;

        /// <summary>
        /// 会员赠送金额
        /// </summary>
        public decimal MemZsMoney
        {
            get { return _memZsMoney; }
            set { _memZsMoney = value; OnPropertyChanged("MemZsMoney"); }
        }
        decimal _memZsMoney;

        /// <summary>
        /// 会员实收金额
        /// </summary>
        public decimal MemScMoney
        {
            get { return _memScMoney; }
            set { _memScMoney = value; OnPropertyChanged("MemScMoney"); }
        }
        decimal _memScMoney;

        #endregion 属性
    }
}
