/*
 * A window that lists protocol accounts, filters them by card status and search text, and lets the
 * user export the grid, refresh it, or open a settlement dialog for the selected row.
 * LoadMemVipData, a routed-event handler, fills the status combo box, writes an access log entry
 * and calls LoadData. Search, refresh and the return from settlement also call LoadData. Each call
 * fetches the full list again, keeps rows whose i_repeat is zero, builds Searchdatalist from the
 * combo index and the search text, and binds the result to tzxDataGrid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit
{
    /// <summary>
    /// 协议账户管理界面
    /// </summary>
    public partial class ProtocolMemberManager : WindowBase
    {
        public ProtocolMemberManager()
        {
            //执行默认操作
            this._memList = null;
            // Stays null until LoadData runs; LoadData then assigns a new collection on each run
            // instead of changing the existing one.
            this._searchdatalist = null;
            InitializeComponent();
        }
  

        #region 属性
        /// <summary>
        /// 系统状态显示
        /// </summary>
        private System.Windows.Visibility _IsBusyVisibility;
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                this._IsBusyVisibility = value;
                // The string passed must match the property name exactly, or anything bound to
                // IsBusyVisibility will not see the change.
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        private ObservableCollection<mem_data> _searchdatalist;
        public ObservableCollection<mem_data> Searchdatalist
        {
            get { return _searchdatalist; }
            set
            {
                _searchdatalist = value;
                this.OnPropertyChanged("Searchdatalist");
            }
        }
        /// <summary>
        /// 当前选中的数据
        /// </summary>
        private mem_data _selectMemData;
        public mem_data SelectMemData
        {
            get { return _selectMemData; }
            set
            {
                _selectMemData = value;
                this.OnPropertyChanged("SelectMemData");
            }
        }
        #endregion

        #region 搜索
        /// <summary>
        /// 综合搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs args)
        {
            // Searching fetches the list from the source again, the same as a refresh, rather than
            // filtering the rows already shown.
            this.LoadData();
        }
        #endregion

        #region 数据操作
        /// <summary>
        /// 导出当前表格到Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            //导出数据
            ExportDataHelper.ExportDataGridSaveAs(true, this.tzxDataGrid, this.LoadingMask);
            //记录日志
            var logText = string.Format("{0} [{1}]查询会员数据并导出", PublicVariables.CurrentUser.v_name,
                PublicVariables.CurrentUser.v_no);
            //记录日志
            SystemLogger.InsertLoggerToSystem("导出数据", logText, 0);
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }
        #endregion

        #region 退出
        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 结算
        /// <summary>
        /// 打开结算界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSettle_Click(object sender, RoutedEventArgs e)
        {
            if (SelectMemData == null)
            {
                return;
            }
            // If SelectWebMemberInfo returns false for this card number, the method ends here and
            // no settlement dialog opens.
            if (!VeltaVia.Modules.MemberManager.MemberManager.SelectWebMemberInfo(SelectMemData.v_card_no, 1, true))
            {
                return;
            }
            //从数据库拿取最新的数据
            SelectMemData = MemberProfileManager.Instance.getZLModelByCardNoModel(SelectMemData.v_card_no);
            //再次检查数据的获取
            if (SelectMemData != null)
            {
                // The check runs a second time on the freshly reloaded record, and the record is
                // reloaded again after it passes, so the dialog gets data read after both checks.
                // A null from the first reload skips this block.
                if (!VeltaVia.Modules.MemberManager.MemberManager.SelectWebMemberInfo(SelectMemData.v_card_no, 1, true))
                {
                    return;
                }
                SelectMemData = MemberProfileManager.Instance.getZLModelByCardNoModel(SelectMemData.v_card_no);
            }

            // If either reload returned null, SelectMemData is now null, so no dialog opens and
            // the grid keeps its rows.
            if (SelectMemData != null)
            {
                SettlementFrm frm = new SettlementFrm(SelectMemData);
                frm.Owner = PublicVariables.CurrentShowWindow;
                // ShowDialog blocks until the settlement window closes. LoadData then runs so the
                // grid shows the state after settlement.
                frm.ShowDialog();
                this.LoadData();
            }
        }

        #endregion

        #region 数据操作

        /// <summary>
        /// Holds the last fetched list after the i_repeat filter. LoadData filters from it and
        /// replaces it on every run.
        /// </summary>
        private List<mem_data> _memList;

        /// <summary>
        /// The order of the items matters because LoadData maps SelectedIndex - 1 to i_status. "所有"
        /// at index 0 gives -1, meaning no status filter. "正常" gives 0, and "冻结" at index 5 gives
        /// 4.
        /// </summary>
        private void InitComboxState()
        {
            cbxCardStatus.Items.Add("所有");
            cbxCardStatus.Items.Add("正常");
            cbxCardStatus.Items.Add("挂失");
            cbxCardStatus.Items.Add("退卡");
            cbxCardStatus.Items.Add("挂失退卡");
            cbxCardStatus.Items.Add("冻结");
            cbxCardStatus.SelectedIndex = 0;
        }
        /// <summary>
        /// 获取会员数据
        /// </summary>
        private void LoadMemVipData(object sender, RoutedEventArgs e)
        {
            InitComboxState();
            SystemLogger.InsertLoggerToSystem(SystemLogger.OPERATE_TYPE_ACCESS, "协议账户管理浏览记录", 0);
            LoadData();
        }
        /// <summary>
        /// 获取会员列表数据
        /// </summary>
        private void LoadData()
        {
            //获取数据
            this._memList = ProtocolAccountManager.Instance.GetMemberListForHasGuaZhang();
            // A null or empty result skips the i_repeat filter, and the later block leaves the
            // grid empty.
            if (this._memList != null && this._memList.Count > 0)
            {
                this._memList = this._memList.Where(e => e.i_repeat == 0).ToList();
            }

            // The indicator is set back to Collapsed at the end of the method, whether or not the
            // try block caught an exception.
            this.IsBusyVisibility = Visibility.Visible;
            try
            {

                // The grid is cleared first, so an empty list or a search with no matches leaves
                // it blank instead of showing stale rows.
                this.tzxDataGrid.ItemsSource = null;
                // For example, selecting "挂失" at index 2 gives condi 1, so only rows with i_status
                // 1 remain.
                var condi = this.cbxCardStatus.SelectedIndex - 1;

                if (this._memList != null && this._memList.Count > 0)
                {
                    // String.Contains is ordinal and case-sensitive. An empty filter matches every
                    // row, because Contains("") is always true.
                    string filter = this.tzxTextBoxExSearch.Text.Trim();
                    //先为搜索框赋值

                    this.Searchdatalist = new ObservableCollection<mem_data>(this._memList);


                    //如果条件>= 0 需要执行
                    if (condi >= 0)
                    {
                        //如果没有搜索文本，那么急需要进行筛选  否则在筛选的基础上再进行综合排查
                        if (string.IsNullOrEmpty(filter))
                        {
                            // With no search text, rows are filtered by status alone.
                            var s = this._memList.Where(e => e.i_status == condi).ToList();
                            this.Searchdatalist = new ObservableCollection<mem_data>(s);
                        }
                        else
                        {
                            // A null name, number, phone, mobile, ID or card number is treated as
                            // empty text.
                            var s = this._memList.Where(e => e.i_status == condi && ((e.v_name ?? "").Contains(filter) || (e.v_no ?? "").Contains(filter) ||
                                                                                     (e.v_telephone ?? "").Contains(filter) || (e.v_mobile ?? "").Contains(filter) || (e.v_id_card ?? "").Contains(filter) || (e.v_card_no ?? "").Contains(filter)))
                                .ToList();
                            this.Searchdatalist = new ObservableCollection<mem_data>(s);
                        }

                    }
                    //如果条件 < 0 需要执行
                    else
                    {
                        //直接给所有的赋值
                        var s = this._memList.Where(e => (e.v_name ?? "").Contains(filter) || (e.v_no ?? "").Contains(filter) ||
                                                         (e.v_telephone ?? "").Contains(filter) || (e.v_mobile ?? "").Contains(filter) || (e.v_id_card ?? "").Contains(filter) || (e.v_card_no ?? "").Contains(filter))
                            .ToList();
                        // With "所有" selected, only the text filter applies, and empty text keeps
                        // every row.
                        this.Searchdatalist = new ObservableCollection<mem_data>(s);

                    }

                    // The grid is bound only when there are matches. Searchdatalist can still hold
                    // an empty collection.
                    if (this.Searchdatalist != null && this.Searchdatalist.Count > 0)
                    {
                        this.tzxDataGrid.ItemsSource = this.Searchdatalist;
                    }
                }
            }

            catch (Exception ex)
            {
                //获取错误类型
                var errorType = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                // The inner exception's message is logged when there is one, otherwise the outer
                // message. The exception is swallowed, so the window stays open.
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(ProtocolMemberManager), "系统错误--》" + errorType, ex);
            }

            this.IsBusyVisibility = Visibility.Collapsed;
        }

        #endregion
       
    }
}
