#pragma warning disable 1591

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.DataRankingList {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using FenteTia.Controls.Buttons;
    using FenteTia.Controls.ComboBoxs;
    using FenteTia.Controls.DataGrids;
    using FenteTia.Controls.Loadings;
    using FenteTia.Template;
    using CalneZa.UI;
    using GarviTro.BLL.EmployeeManagement;
    
    
    /// <summary>
    /// EmpCommissionRankings
    /// </summary>
    public class EmpCommissionRankings : FenteTia.Template.WindowBase, System.Windows.Markup.IComponentConnector {
        private System.Windows.Visibility _IsBusyVisibility;
        private System.Collections.Generic.List<GarviTro.BLL.EmployeeManagement.EmpCommissionRankModel> _EmpCommissionRankModelList;
        internal EmpCommissionRankings winEmpCommissionRankings;
        internal FenteTia.Controls.Loadings.LoadingMask LoadingMask;
        internal FenteTia.Controls.Buttons.ZenrarenButtonEx btnRefresh;
        internal FenteTia.Controls.Buttons.ZenrarenButtonEx btnExport;
        internal FenteTia.Controls.Buttons.ZenrarenButtonEx btnPrint;
        internal FenteTia.Controls.Buttons.ZenrarenButtonEx btnCancle;
        internal FenteTia.Controls.ComboBoxs.ZenrarenComboBox cmbSelectTime;
        internal CalneZa.UI.PUDateTimeSelector dtpStartDate;
        internal CalneZa.UI.PUDateTimeSelector dtpEndDate;
        internal FenteTia.Controls.Buttons.ZenrarenButtonEx BtnSearch;
        internal FenteTia.Controls.DataGrids.ZenrarenDataGrid dataGrid;
        internal System.Windows.Controls.Label lbOperationCount;
        internal System.Windows.Controls.Label lbTotalMoney;
        private bool _contentLoaded;
        
        /// <summary>
        /// IsBusyVisibility
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility {
            get {
                return _IsBusyVisibility;
            }
            set {
                _IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        
        /// <summary>
        /// EmpCommissionRankModelList
        /// </summary>
        public System.Collections.Generic.List<GarviTro.BLL.EmployeeManagement.EmpCommissionRankModel> EmpCommissionRankModelList {
            get {
                return _EmpCommissionRankModelList;
            }
            set {
                _EmpCommissionRankModelList = value;
                this.OnPropertyChanged("EmpCommissionRankModelList");
            }
        }
        
        /// <summary>
        /// EmpCommissionRankings
        /// </summary>
        public EmpCommissionRankings() {
            _EmpCommissionRankModelList = new System.Collections.Generic.List<EmpCommissionRankModel>();
            this.InitializeComponent();
        }
        
        private void winEmpCommissionRankings_Loaded(object e, System.Windows.RoutedEventArgs i) {
            //固定时间
            this.dtpStartDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd 00:00:00"));
            this.dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd 23:59:59"));

            this.dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);

            this.TestDataBinder(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
        }
        
        /// <summary>
        /// 加载员工提成排行数据
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        private void TestDataBinder(DateTime startDate,DateTime endDate) {
			this.IsBusyVisibility = System.Windows.Visibility.Visible;
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                try {
                    this.EmpCommissionRankModelList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmpCommissionRankingsModelList(startDate, endDate);
                    EmpCommissionRankModelList = EmpCommissionRankModelList.OrderByDescending(e => e.EmpCommissionMoney).ToList();
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
                        lbOperationCount.Content = EmpCommissionRankModelList.Count().ToString();
                        lbTotalMoney.Content = EmpCommissionRankModelList.Sum(e => e.EmpCommissionMoney).ToString("f2");
                        this.IsBusyVisibility = System.Windows.Visibility.Collapsed;
                    }));
                } catch (System.Exception exp) {
                    string errorMessage = (exp.InnerException == null) ? exp.Message : exp.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(EmpCommissionRankings), "员工提成排行榜:" + errorMessage, exp);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
                        this.IsBusyVisibility = System.Windows.Visibility.Collapsed;
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("员工提成排行榜:" + errorMessage, "提示");
                    }));
                }
            });
        }
        
        /// <summary>
        /// 导出到EXCEL
        /// </summary>
        private void btnExport_Click(object e, System.Windows.RoutedEventArgs i) {
            VeltaVia.Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid, this.LoadingMask);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("员工提成排行榜", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "导出了员工提成排行榜", 0);
        }
        
        /// <summary>
        /// BtnSearch
        /// </summary>
        private void BtnSearch_Click(object e, System.Windows.RoutedEventArgs i) {
            this.TestDataBinder(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
        }
        
        /// <summary>
        /// dtpStartDate_KeyDown
        /// </summary>
        private void dtpStartDate_KeyDown(object e, System.Windows.Input.KeyEventArgs i) {
            if (i.Key == System.Windows.Input.Key.Return) {
                this.TestDataBinder(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
            }
        }
        
        /// <summary>
        /// cmbSelectTime_SelectionChanged
        /// </summary>
        private void cmbSelectTime_SelectionChanged(object e, System.Windows.Controls.SelectionChangedEventArgs i) {
            if (this.dtpStartDate == null || this.dtpEndDate == null) {
                return;
            }
            switch (this.cmbSelectTime.SelectedIndex) {
                case 0:
                    this.dtpStartDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd 00:00:00"));
                    this.dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case 1:
                    this.dtpStartDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd 00:00:00"));
                    this.dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd 23:59:59")).AddDays(-1);
                    break;
                case 2:
                    this.dtpStartDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-01-01 00:00:00"));
                    this.dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
            }

        }
        
        /// <summary>
        /// btnRefresh_Click
        /// </summary>
        private void btnRefresh_Click(object e, System.Windows.RoutedEventArgs i) {
            this.TestDataBinder(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
        }

        /// <summary>
        /// 打印
        /// </summary>
        private void btnPrint_Click(object e, System.Windows.RoutedEventArgs i) {
            string filterName = this.Title;

            if (this.EmpCommissionRankModelList == null || this.EmpCommissionRankModelList.Count == 0) {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("报表中没有数据", "提示");
                return;
            }
            string searchCondition = "";

            DateTime Stime = this.dtpStartDate.SelectedDateTime;
            DateTime Etime = this.dtpEndDate.SelectedDateTime;

            searchCondition = ("开始时间：" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm"));
            searchCondition = searchCondition + ("    " + "结束时间：" + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm"));

            VeltaVia.Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(this.dataGrid, filterName, searchCondition, "", false, true);
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/赤兔5.0;component/views/backgroundviews/reportscenter/datarankinglist/empcommissionr" +
                    "ankings.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\..\Views\BackgroundViews\ReportsCenter\DataRankingList\EmpCommissionRankings.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.winEmpCommissionRankings = ((VeltaVia.Views.BackgroundViews.ReportsCenter.DataRankingList.EmpCommissionRankings)(target));
            
            #line 89 "..\..\..\..\..\..\Views\BackgroundViews\ReportsCenter\DataRankingList\EmpCommissionRankings.xaml"
            this.winEmpCommissionRankings.Loaded += new System.Windows.RoutedEventHandler(this.winEmpCommissionRankings_Loaded);
            
            #line default
            #line hidden
            return;
            case 2:
            this.LoadingMask = ((FenteTia.Controls.Loadings.LoadingMask)(target));
            return;
            case 3:
            this.btnRefresh = ((FenteTia.Controls.Buttons.ZenrarenButtonEx)(target));
            
            #line 126 "..\..\..\..\..\..\Views\BackgroundViews\ReportsCenter\DataRankingList\EmpCommissionRankings.xaml"
            this.btnRefresh.Click += new System.Windows.RoutedEventHandler(this.btnRefresh_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.btnExport = ((FenteTia.Controls.Buttons.ZenrarenButtonEx)(target));
            
            #line 136 "..\..\..\..\..\..\Views\BackgroundViews\ReportsCenter\DataRankingList\EmpCommissionRankings.xaml"
            this.btnExport.Click += new System.Windows.RoutedEventHandler(this.btnExport_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            this.btnPrint = ((FenteTia.Controls.Buttons.ZenrarenButtonEx)(target));
            
            #line 145 "..\..\..\..\..\..\Views\BackgroundViews\ReportsCenter\DataRankingList\EmpCommissionRankings.xaml"
            this.btnPrint.Click += new System.Windows.RoutedEventHandler(this.btnPrint_Click);
            
            #line default
            #line hidden
            return;
            case 6:
            this.btnCancle = ((FenteTia.Controls.Buttons.ZenrarenButtonEx)(target));
            return;
            case 7:
            this.cmbSelectTime = ((FenteTia.Controls.ComboBoxs.ZenrarenComboBox)(target));
            
            #line 150 "..\..\..\..\..\..\Views\BackgroundViews\ReportsCenter\DataRankingList\EmpCommissionRankings.xaml"
            this.cmbSelectTime.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbSelectTime_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 8:
            this.dtpStartDate = ((CalneZa.UI.PUDateTimeSelector)(target));
            return;
            case 9:
            this.dtpEndDate = ((CalneZa.UI.PUDateTimeSelector)(target));
            return;
            case 10:
            this.BtnSearch = ((FenteTia.Controls.Buttons.ZenrarenButtonEx)(target));
            
            #line 164 "..\..\..\..\..\..\Views\BackgroundViews\ReportsCenter\DataRankingList\EmpCommissionRankings.xaml"
            this.BtnSearch.Click += new System.Windows.RoutedEventHandler(this.BtnSearch_Click);
            
            #line default
            #line hidden
            return;
            case 11:
            this.dataGrid = ((FenteTia.Controls.DataGrids.ZenrarenDataGrid)(target));
            return;
            case 12:
            this.lbOperationCount = ((System.Windows.Controls.Label)(target));
            return;
            case 13:
            this.lbTotalMoney = ((System.Windows.Controls.Label)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
