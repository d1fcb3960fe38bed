/*
 * Serves a menu of financial reports. One shared click handler reads the Name of the clicked
 * custom button and opens the matching report window as a modal dialog owned by the application's
 * current window. A Loaded handler hides, shows or relabels buttons to suit the running software
 * edition. Control passes from a click, through a string switch on the button name, to one
 * window's constructor and ShowDialog, which blocks until that report closes. The only outside
 * state read is the static PublicVariables, which supplies the owner window and the current
 * edition.
 */
using System.Windows;
using System.Windows.Controls;

using FenteTia.Controls.Buttons;

namespace VeltaVia.Views.BackgroundViews.FinancialManagement
{
    /// <summary>
    /// FinancialManagementUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class FinancialManagementUCtrl : UserControl
    {
        public FinancialManagementUCtrl()
        {
            // InitializeComponent builds the XAML tree and assigns the named button fields, such
            // as BtnAllCollectEmpCom and roomHnadGridCenter. InitVersionView later changes those
            // fields, so they must exist before Loaded fires.
            InitializeComponent();
        }

        /// <summary>
        /// Dispatches every report button by its Name. Each case builds a fresh window, so no
        /// report state carries over from an earlier opening. It then sets the owner and shows the
        /// window modally. Names are compared whole and case-sensitively, and there is no default
        /// case, so a name that matches none of the strings does nothing. Example: a button named
        /// "BtnCashierSummary" opens CashierSummaryWindow, while "btnCashierSummary" opens nothing.
        /// </summary>
        private void SelectWindowButton_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as ZenrarenButtonEx;
            // Only ZenrarenButtonEx raises this handler in the XAML. Any other sender is ignored
            // instead of throwing on the cast.
            if (btn == null)
            {
                return;
            }
            // Matching goes by the control's Name, not its Content, so relabelling a button never
            // changes which report it opens. Renaming it in the XAML breaks its case here with no
            // error. The prefixes ZenrarenButtonEx, zenrarenButtonEx, zenrarenButton and Btn are
            // distinct strings and must be copied exactly.
            switch (btn.Name)
            {
                #region MyRegion
                case "ZenrarenButtonExReceptionWater":
                    {
                        // Each case body has its own braces because all sections of a switch share
                        // one scope. The braces let every case declare a local named
                        // windsIndexReport without a duplicate-name conflict.
                        var windsIndexReport = new ReportsCenter.SalesFlowStatement.ReceptionSellWaterWindow();
                        // Owner keeps the report above the current main window and ties it to that
                        // window's minimize and close. WPF rejects an owner window that has not
                        // yet been shown, so PublicVariables.CurrentWindow must point at a
                        // displayed window whenever a button is clicked.
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        // ShowDialog blocks this handler until the report closes and disables the
                        // application's other windows meanwhile, so only one report opened from
                        // here is active at a time. Its bool? result is discarded, and nothing on
                        // this control reacts to how the dialog was closed.
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                /// <summary>
                /// 商品销售
                /// </summary>
                case "CategorySell":
                    {
                        // Same pattern as the first case: new window, owner, modal show. Only the
                        // window type differs from case to case, so adding a report takes one more
                        // case whose string equals the new button's Name.
                        var windsIndexReport = new ReportsCenter.SalesFlowStatement.CategorySellQueryWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                /// <summary>
                /// 服务销售
                /// </summary>
                case "BtnServiceSell":
                    {
                        // ServiceSellStatement lacks the Window suffix that most of the types here
                        // carry. The pattern depends only on the type exposing Owner and
                        // ShowDialog, not on its name.
                        var windsIndexReport = new ReportsCenter.SalesFlowStatement.ServiceSellStatement();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnReceptionBillsSearch":
                    {
                        // BtnReceptionBillsSearch opens ReceptionBillsSearch, from the same
                        // SalesFlowStatement namespace as the three cases above.
                        var windsIndexReport = new ReportsCenter.SalesFlowStatement.ReceptionBillsSearch();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "FrontBtnServiceSell":
                    {
                        // FrontBtnServiceSell is a different button from BtnServiceSell. It opens
                        // FrontItemSellStatementWindow, while BtnServiceSell opens
                        // ServiceSellStatement.
                        var windsIndexReport = new ReportsCenter.SalesFlowStatement.FrontItemSellStatementWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnEquipmentRentoutRecord":
                    {
                        // This case follows the sales cases but opens a window from the
                        // LadderPlayerRecord namespace. The order of cases has no effect, because
                        // exactly one string can match a given name.
                        var windsIndexReport = new ReportsCenter.LadderPlayerRecord.EquipmentRentoutRecordWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnStaffCommissionCollect":
                    {
                        // From here the cases open staff commission and salary windows from the
                        // CommissionStatisticsForms namespace.
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.EmployeeComCollectWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnStaffGoodsComDetail":
                    {
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.EmpGoodsComDetailWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "BtnStaffServiceComDetail":
                    {
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.EmpServiceComDetailWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "BtnCommissionCardRecharge":
                    {
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.CommissionCardRechargeWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "BtnStaffPerforManceComDetail":
                    {
                        // The button name ends in ComDetail, but the window opened is
                        // EmpPerformanceCollectWindow. The mapping is fixed by this line, not by
                        // either name.
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.EmpPerformanceCollectWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }
                #endregion
                #region
                case "BtnStaffSalaryComCollect":
                    {
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.EmployeeSalaryComCollectWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnStaff":
                    {
                        // BtnStaff opens ServiceEmpComStatement. A button whose name merely starts
                        // with BtnStaff, such as BtnStaffCommissionCollect, does not match here,
                        // because the comparison is on the whole string.
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.ServiceEmpComStatement();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnEmpMarketingCom":
                    {
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.EmpsalesmanComWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnTechnicianEmpCom":
                    {
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.TechnicianEmpComStatement();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnEmpStatement":
                    {
                        // InitVersionView relabels and then collapses BtnEmpStatement for ObteTia.
                        // From the UI this case is therefore reached only in editions that leave
                        // the button visible.
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.EmpStatementReport();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnCollectEmpCom":
                    {
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.CollectEmpComStatement();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnAllCollectEmpCom":
                    {
                        // InitVersionView collapses this button for ObteTia, so from the UI the
                        // case is not reached in that edition. BraraLor and LorveRel only change
                        // its text.
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.AllCollectEmpComStatement();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnTecStatEmpCom":
                    {
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.TecStatEmpComStatement();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnEmpAttendance":
                    {
                        var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.EmpAttendanceRecordWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "zenrarenButtonExListOfRevenue":
                    {
                        // The OperatingStatementEnquiry reports start here. Their button names
                        // begin with a lowercase z, which the strings must match exactly.
                        var windsIndexReport = new ReportsCenter.OperatingStatementEnquiry.StoreRevenueStatementWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "zenrarenButtonExSynthesis":
                    {
                        var windsIndexReport = new ReportsCenter.OperatingStatementEnquiry.SynthesisCashierStatisticsReport();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "zenrarenButtonExDailyReport":
                    {
                        // zenrarenButtonExDailyReport opens DailyBusinessStatisticsWindow. The
                        // separate zenrarenButtonExOpenStatistics case below opens
                        // DailyBusinessStatisticsAllWindow.
                        var windsIndexReport = new ReportsCenter.OperatingStatementEnquiry.DailyBusinessStatisticsWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "zenrarenButtonExCashier":
                    {
                        var windsIndexReport = new ReportsCenter.OperatingStatementEnquiry.CashierDailyListWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "zenrarenButtonExGoodsSellMargin":
                    {
                        var windsIndexReport = new ReportsCenter.OperatingStatementEnquiry.GoodsSellMarginStatisticsWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "zenrarenButtonExOpenStatisticsDetail":
                    {
                        var windsIndexReport = new ReportsCenter.OperatingStatementEnquiry.OpenStatisticsDetailReport();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }


                #endregion
                #region
                case "zenrarenButtonExOpenStatistics":
                    {
                        // zenrarenButtonExOpenStatistics opens DailyBusinessStatisticsAllWindow,
                        // not OpenStatisticsDetailReport, which belongs to the case above.
                        var windsIndexReport = new ReportsCenter.OperatingStatementEnquiry.DailyBusinessStatisticsAllWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "zenrarenButtonExBillsStatistics":
                    {
                        // This case sits among the operating reports but opens
                        // BusinessStatementReport from SalesFlowStatement.
                        var windsIndexReport = new ReportsCenter.SalesFlowStatement.BusinessStatementReport();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "zenrarenButtonExRoomStatus":
                    {
                        // The room and hand-tag reports in the next few cases come from the
                        // GoodsServeSell namespace. For some editions InitVersionView collapses
                        // their buttons, or a grid around them.
                        var windsIndexReport = new ReportsCenter.GoodsServeSell.RoomStatusReportsWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "ZenrarenButtonExTimeRules":
                    {
                        var windsIndexReport = new ReportsCenter.GoodsServeSell.TimeRulesCollectDetailRpt();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "ZenrarenButtonExHandStatus":
                    {
                        // ZenrarenButtonExHandStatus is collapsed for ObteTia, so from the UI only
                        // other editions reach this case.
                        var windsIndexReport = new ReportsCenter.GoodsServeSell.HandStatusReportsWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "ZenrarenButtonExHandTypeCollect":
                    {
                        // ZenrarenButtonExHandTypeCollect is also collapsed for ObteTia in
                        // InitVersionView.
                        var windsIndexReport = new ReportsCenter.GoodsServeSell.HandTypeCollectReportsWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "BtnCashierDetails":
                    {
                        // The cashier and shift reports come from the CashierAndShift namespace,
                        // and their buttons use the Btn prefix.
                        var windsIndexReport = new ReportsCenter.CashierAndShift.CashierDetailsWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "BtnCashierSummary":
                    {
                        var windsIndexReport = new ReportsCenter.CashierAndShift.CashierSummaryWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "BtnShiftDetails":
                    {
                        var windsIndexReport = new ReportsCenter.CashierAndShift.ShiftDetailsWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "BtnShiftSummary":
                    {
                        var windsIndexReport = new ReportsCenter.CashierAndShift.ShiftSummaryWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region
                case "BtnReversBillCheckout":
                    {
                        // BtnReversBillCheckout opens ReCheckoutReportWindow. The Name in the XAML
                        // must be spelled exactly as this string for the case to match.
                        var windsIndexReport = new ReportsCenter.CashierAndShift.ReCheckoutReportWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }

                #endregion
                #region
                case "zenrarenButtonMemFillingTimes":
                    {
                        // This case sits among the cashier cases but opens MemFillingTimesWindow
                        // from OperatingStatementEnquiry.
                        var windsIndexReport = new ReportsCenter.OperatingStatementEnquiry.MemFillingTimesWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }

                #endregion
                #region
                case "BtnNoShiftHandoverDataQuery":
                    {
                        // The window type BtnNoShiftHandoverDataQueryWindow carries the Btn prefix
                        // of its button name. It is still built, owned and shown like every other
                        // window here.
                        var windsIndexReport = new ReportsCenter.CashierAndShift.BtnNoShiftHandoverDataQueryWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }

                #endregion
                #region
                case "BtnMinisterOpeningRecord":
                {
                    // This button and the dispatch record below are hidden for the ObteTia
                    // edition in InitVersionView. For that edition this case is reached only if
                    // the visibility is changed elsewhere.
                    var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.MinisterOpeningRecord();
                    windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    windsIndexReport.ShowDialog();
                    break;
                }
                #endregion
                #region
                case "BtnMinisterDispatchRecord":
                { 
                    // Other editions keep this button's XAML visibility, so there this case opens
                    // MinisterDispatchRecord like any other report.
                    var windsIndexReport = new ReportsCenter.CommissionStatisticsForms.MinisterDispatchRecord();
                    windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    windsIndexReport.ShowDialog();
                    break;
                }
                #endregion
                #region
                case "zenrarenButtonSellTicketReport":
                    {
                        // InitVersionView collapses zenrarenButtonSellTicketReport for both
                        // LorveRel and ObteTia, so from the UI only the other editions reach this
                        // case.
                        var windsIndexReport =
                            new ReportsCenter.OperatingStatementEnquiry.SellTicketReportWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }
                #endregion

                #region
                case "ZenrarenButtonExHandOperate":
                    {
                        // ZenrarenButtonExHandOperate is likewise collapsed for LorveRel and
                        // ObteTia.
                        var windsIndexReport =
                            new ReportsCenter.GoodsServeSell.HandOperateReportsWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }
                #endregion


                #region MyRegion
                // The four ladder player buttons are collapsed in the XAML. InitVersionView makes
                // them visible only for ObteTia, so for every other edition these cases are never
                // reached from the UI.
                case "BtnLadderPlayerCollect":
                    {

                        var windsIndexReport =
                            new ReportsCenter.LadderPlayerRecord.LadderPlayerCollectWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }

                #endregion
                #region MyRegion
                case "BtnLadderPlayerDetail":
                    {
                        var windsIndexReport =
                            new ReportsCenter.LadderPlayerRecord.LadderPlayerDetailWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();

                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnLadderPlayerTcSummary":
                    {
                        // The type here is LaddersPlayerTcSummaryWindow, with Ladders in the
                        // plural, unlike its three neighbours. The case string and the type name
                        // are independent, so only the string must match the button.
                        var windsIndexReport =
                            new ReportsCenter.LadderPlayerRecord.LaddersPlayerTcSummaryWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnLadderPlayerTcDetail":
                    {
                        var windsIndexReport =
                            new ReportsCenter.LadderPlayerRecord.LadderPlayerTcDetailWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }
                #endregion

                #region MyRegion
                case "BtnEmpClearSummary":
                    {
                        // The employee clear summary and detail cases, and the reservation details
                        // case below, open windows from CommissionStatisticsForms. InitVersionView
                        // never touches these buttons, so they keep their XAML visibility in every
                        // edition.
                        var windsIndexReport =
                            new ReportsCenter.CommissionStatisticsForms.EmpClearSummaryWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnEmpClearDetail":
                    {
                        var windsIndexReport =
                            new ReportsCenter.CommissionStatisticsForms.EmpClearDetailWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnReservationDetails":
                    {
                        var windsIndexReport =
                            new ReportsCenter.CommissionStatisticsForms.ReservationDetailsWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }
                #endregion
                #region MyRegion
                case "BtnCouponVerification":
                    {
                        // This is the last case. After any matched case breaks, control leaves the
                        // switch and the handler returns with no further work.
                        var windsIndexReport = new ReportsCenter.CashierAndShift.CouponVerificationWindow();
                        windsIndexReport.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        windsIndexReport.ShowDialog();
                        break;
                    }
                #endregion

            }

           
            
        }



        #region 页面加载处理
        /// <summary>
        /// 页面加载处理
        /// </summary>
        private void FinancialManagementUCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, for example when the control is removed from the
            // visual tree and added back. InitVersionView only assigns fixed values for the
            // current edition, so repeating it gives the same result.
            InitVersionView();
        }

        /// <summary>
        /// 按软件版本调整按钮的显示
        /// </summary>
        private void InitVersionView()
        {
            // Adjusts labels and visibility to the licensed edition. Any edition not listed here,
            // as well as TalnoLio and CyriLia, keeps the XAML defaults. That means all buttons
            // are visible except the four ladder player buttons, and every label stays as written
            // in the XAML. The changes only ever hide buttons or relabel them, except for
            // ObteTia, which also shows the ladder player buttons. Nothing here restores a
            // default, so a button hidden for one edition stays hidden until the control is
            // created again.
            switch (Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // CurrentVersion must be set before this control loads, because the switch reads
                // CurrentSoftVersion through it without a null check. An enum value with no case
                // passes through unchanged. BraraLor only relabels BtnAllCollectEmpCom and keeps
                // its visibility.
                case GarviTro.VersionManager.SoftVersionType.BraraLor:
                    BtnAllCollectEmpCom.Content = "全部工资统计";
                    break;
                // The empty case lists this edition explicitly. At run time it behaves the same as
                // an edition missing from the switch.
                case GarviTro.VersionManager.SoftVersionType.TalnoLio:
                    break;
                case GarviTro.VersionManager.SoftVersionType.LorveRel: //工资统计表
                    // Collapsed, not Hidden, so the grid takes no layout space and all of its
                    // content disappears with it. The two buttons below are collapsed by their own
                    // fields, which hides them wherever they sit in the tree.
                    roomHnadGridCenter.Visibility = Visibility.Collapsed;
                    ZenrarenButtonExHandOperate.Visibility = Visibility.Collapsed;
                    zenrarenButtonSellTicketReport.Visibility = Visibility.Collapsed;
                    // Same relabel as BraraLor. The button keeps its name, so the same report
                    // window opens.
                    BtnAllCollectEmpCom.Content = "全部工资统计";
                    break;
                // CyriLia, like TalnoLio, leaves every button and label as set in the XAML.
                case GarviTro.VersionManager.SoftVersionType.CyriLia:
                    break;
                case GarviTro.VersionManager.SoftVersionType.ObteTia:
                    // For ObteTia, the group-wide commission summary and both minister record
                    // buttons are hidden. The rest of the commission group stays as in the XAML.
                    BtnAllCollectEmpCom.Visibility = Visibility.Collapsed;
                    BtnMinisterOpeningRecord.Visibility = Visibility.Collapsed;
                    BtnMinisterDispatchRecord.Visibility = Visibility.Collapsed;
                    // In ObteTia the room and hand-tag grid itself stays visible. Only the hand
                    // type, hand status and hand operate buttons are collapsed one by one, so room
                    // status and timing rules remain available.
                    ZenrarenButtonExHandTypeCollect.Visibility = Visibility.Collapsed;
                    ZenrarenButtonExHandTypeCollect.Visibility = Visibility.Collapsed;
                    ZenrarenButtonExHandOperate.Visibility = Visibility.Collapsed;
                    // The sell ticket button is collapsed here as well, the same as in LorveRel.
                    zenrarenButtonSellTicketReport.Visibility = Visibility.Collapsed;
                    ZenrarenButtonExHandStatus.Visibility = Visibility.Collapsed;
                    // These four assignments are the only ones in this control that set Visible.
                    // They override whatever visibility the XAML gave the ladder buttons.
                    BtnLadderPlayerCollect.Visibility = Visibility.Visible;
                    BtnLadderPlayerDetail.Visibility = Visibility.Visible;
                    BtnLadderPlayerTcSummary.Visibility = Visibility.Visible;
                    BtnLadderPlayerTcDetail.Visibility = Visibility.Visible;
                    BtnAllCollectEmpCom.Content = "全部工资统计";
                    // The new text "金额统计" is assigned to BtnEmpStatement, and the next line then
                    // collapses the button for this edition.
                    BtnEmpStatement.Content = "金额统计";
                    BtnEmpStatement.Visibility = Visibility.Collapsed;

                    break;
            }
        }
        #endregion
    }
}
