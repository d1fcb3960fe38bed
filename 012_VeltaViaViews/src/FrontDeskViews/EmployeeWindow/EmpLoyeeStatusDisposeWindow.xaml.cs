/*
 * Hosts the employee status user control employeeStatusUCtl and forwards toolbar actions to it, so
 * almost all work happens inside that control. The window is its own DataContext so the XAML can
 * bind to CornerRadius. Loading the window fills the control's table-type list, and closing it
 * stops the control's timer. Most buttons share one click handler that picks the action by the
 * button's Name. The all-employee print packs the current shift time, the current time and the
 * current member data into a dictionary and sends it to the print manager as JSON.
 */
using System;
using System.Windows.Threading;
using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.ViewModel;
using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting;
using VeltaVia.Views.FrontDeskViews.EmployeeWindow.EmpUserControl;

namespace VeltaVia.Views.FrontDeskViews.EmployeeWindow {
    /// <summary>
    /// 用户正在办理业务
    /// </summary>
    public partial class EmpLoyeeStatusDisposeWindow : WindowBase {
        public System.Windows.Controls.TabItem TabItemStaffType { get; set; }
        public int DutyPk = 0;
        /// <summary>
        /// 提示框标题
        /// </summary>
        private string caption = "提示";
       
        /// <summary>
        /// The setter raises a change notification so XAML bindings to this window pick up the new
        /// radius.
        /// </summary>
        public int CornerRadius { get { return cornerRadius; } set { cornerRadius = value; OnPropertyChanged(); } }
        int cornerRadius = 5;
        public EmpLoyeeStatusDisposeWindow() {
            InitializeComponent();
            // The DataContext is set before CornerRadius is assigned, so the window's own bindings
            // are in place when its change notification fires.
            this.DataContext = this;
            this.CornerRadius = 5;
        }

        private void EmpLoyeeStatusDisposeWindow_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            // Runs on each Loaded event, after InitializeComponent has created the child control.
            employeeStatusUCtl.LoadTableTypeList();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e) {
            var btn = (sender as FenteTia.Controls.Buttons.ZenrarenButtonEx);
            if(btn == null) return;
            // Matching is by the XAML Name string, and there is no default case, so a renamed
            // button silently does nothing.
            switch(btn.Name) {
                case "btnDownClock":
                employeeStatusUCtl.EmpBtnDownClock();
                break;
                case "btnUpClock":
                employeeStatusUCtl.EmpUpClock();
                break;
                case "btnAddClock":
                 employeeStatusUCtl.addClick();
                break;
                case "btnCing":
                employeeStatusUCtl.getEmpPrestoreItemList();
                break;
                case "btnEmpRemport":
                // Both checks are needed because a selected row can exist without a StaffModel,
                // and the report needs the staff pk.
                if(employeeStatusUCtl.SelectStaffData != null && employeeStatusUCtl.SelectStaffData.StaffModel != null) {
                    int pk = employeeStatusUCtl.SelectStaffData.StaffModel.pk;
                    VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms.EmpStatementReport empReport = new Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms.EmpStatementReport(pk);
                    //报表
                    empReport.Owner = this;
                    // ShowDialog blocks here until the report window closes.
                    empReport.ShowDialog();
                }
                else {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("请先选中员工。", caption);
                }
                break;
            }
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }
        // 手牌设置
        private void btnPrintSeting_Click(object sender, System.Windows.RoutedEventArgs e) {
            NextBellPrintWindow p = new NextBellPrintWindow();
            // The owner is the application's current window rather than this window.
            p.Owner = PublicVariables.CurrentWindow;
            p.ShowDialog();
        }
        // 关闭窗口时停止计时
        private void EmpLoyeeStatusDisposeWindow_Closed(object sender, EventArgs e) {
            // Stops the control's timer once the window is gone, so it does not keep ticking after
            // close.
            employeeStatusUCtl.StopTime();
        }
      
        /// <summary>
        /// 所有钟家
        /// </summary>
        private void btnAllWork_Click(object sender, System.Windows.RoutedEventArgs e) {
            employeeStatusUCtl.AllWorkBillsClock();
        }
        private void btnAllEmpWork_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Fetches the marketing time for now (second argument true), which the dictionary
            // passes on as the current shift.
            var allWorkTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(DateTime.Now, true);
            // These keys become the JSON property names, so renaming one changes what the print
            // manager receives.
            var dic = new System.Collections.Generic.Dictionary<string, object> {
                { "MemberShiftTime",allWorkTime },//当前班次
                {"CurrnentTime", DateTime.Now},//当前时间
                {"CurrentMemberData", Modules.MemberManager.MemberManager.MemberData}//当前添加的会员
            };
            ElmeVia.Modules.PrintManagerHelper.PrintManager.FrontAllWorkBillsClockPrint(QuaviNex.Common.JsonHelper.ToJson(dic));
        }
    }
}
