/*
 * Turns a click on a report tile into the matching report dialog. When the control loads, it hands
 * the module panel a delegate to the dispatch method, and the panel then calls that method with
 * the clicked ModuleItem. The dispatch method compares the item's ModuleName with fixed Chinese
 * report titles. For a match it builds a new window of that type, makes
 * PublicVariables.CurrentWindow its owner and shows it modally. No state is kept between clicks,
 * and a title with no matching case opens nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.GuestRoomControls;
using VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift;
using VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms;
using VeltaVia.Views.BackgroundViews.ReportsCenter.GoodsServeSell;
using VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry;
using VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement;
using VeltaVia.Views.BackgroundViews.ReportsCenter.GuestRoomRecord;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter
{
    /// <summary>
    /// 报表中心界面
    /// </summary>
    public partial class ReportsCenterUCtrl_KF : UserControl
    {
        public ReportsCenterUCtrl_KF()
        {
            // Loads the control's XAML markup. This must finish before the Loaded handler below
            // runs, because that handler reads moduleControlPanel.
            InitializeComponent();
        }

        /// <summary>
        /// Wires the panel's click callback once the control has loaded. Loaded can fire again if
        /// the control is removed from the visual tree and added back. Because the delegate is
        /// assigned rather than added, a repeat load replaces the earlier handler instead of
        /// stacking a second one, so one click still opens only one dialog.
        /// </summary>
        private void BwBusinessSummaryReport_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Wraps the dispatch method in the panel's own delegate type, so the method must keep
            // its shape of one ModuleItem parameter and a void return for this construction to
            // compile.
            var handle =
                new CardPannelControl.ModuleClickHandle(ControlPanelSkinUC_Test_ModuleClickedEvent);
            // This plain assignment overwrites whatever handler the panel held before. If any
            // other code also sets ModuleClickedEvent on the same panel, only the last assignment
            // receives clicks.
            moduleControlPanel.ModuleClickedEvent = handle;
        }

        /// <summary>
        /// 各模块的调用项
        /// </summary>
        /// <param name="module"></param>
        private void ControlPanelSkinUC_Test_ModuleClickedEvent(ModuleItem module)
        {
            // A null item is ignored, so a click that carries no module opens nothing and does not
            // throw when ModuleName is read below.
            if (module == null)
                return;

            // 根据模块名称跳转界面
            switch (module.ModuleName)
            {
                // 销售物品明细
                case "销售物品明细":
                    // Titles are matched by exact ordinal string equality. A null ModuleName, or a
                    // title that differs by a space, a punctuation mark or one character, matches
                    // no case and falls through to default. Each case creates a new window, so
                    // every click opens a fresh dialog that carries nothing over from the previous
                    // one.
                    var w1 = new ReceptionSellWaterWindow();
                    // Owner is set before ShowDialog so the report is tied to the current window:
                    // it stays above that window and is minimized and closed together with it.
                    w1.Owner = PublicVariables.CurrentWindow;
                    // ShowDialog is modal, so this handler, and with it the panel's click
                    // processing, does not return until the user closes the report window. The
                    // bool? result is dropped because no case acts on how the dialog was closed.
                    w1.ShowDialog();
                    break;
                // 大类销售查询
                case "大类销售查询":
                    var w2 = new CategorySellQueryWindow();
                    w2.Owner = PublicVariables.CurrentWindow;
                    w2.ShowDialog();
                    break;
                // 服务项销售统计
                case "服务项销售统计":
                    var w3 = new ServiceSellStatement();
                    w3.Owner = PublicVariables.CurrentWindow;
                    w3.ShowDialog();
                    break;
                // 客服单据查询
                case "客服单据查询":
                    var w4 = new ReceptionBillsSearch();
                    w4.Owner = PublicVariables.CurrentWindow;
                    w4.ShowDialog();
                    break;
                // 退单报表
                case "退单报表":
                    var w5 = new BackItemReportWindow();
                    w5.Owner = PublicVariables.CurrentWindow;
                    w5.ShowDialog();
                    break;
                // 员工提成汇总
                case "员工提成汇总":
                    // From here through the all-technician case, each commission title maps to
                    // exactly one window type. Adding a report means adding a case with its exact
                    // title and the same three steps: create the window, set Owner, then call
                    // ShowDialog.
                    var w6 = new EmployeeComCollectWindow();
                    w6.Owner = PublicVariables.CurrentWindow;
                    w6.ShowDialog();
                    break;
                // 员工商品提成
                case "员工商品提成":
                    var w7 = new EmpGoodsComDetailWindow();
                    w7.Owner = PublicVariables.CurrentWindow;
                    w7.ShowDialog();
                    break;
                // 员工服务项提成
                case "员工服务项提成":
                    var w8 = new EmpServiceComDetailWindow();
                    w8.Owner = PublicVariables.CurrentWindow;
                    w8.ShowDialog();
                    break;
                // 业务卡充值提成
                case "业务卡充值提成":
                    var w9 = new CommissionCardRechargeWindow();
                    w9.Owner = PublicVariables.CurrentWindow;
                    w9.ShowDialog();
                    break;
                // 点钟提成汇总
                case "点钟提成汇总":
                    // Each case declares its own uniquely named local. The whole switch shares one
                    // scope for variables declared directly in case sections, so reusing a name
                    // such as w1 in two cases would not compile.
                    var w10 = new EmpPerformanceCollectWindow();
                    w10.Owner = PublicVariables.CurrentWindow;
                    w10.ShowDialog();
                    break;
                // 点钟管钟薪资提成汇总
                case "点钟管钟薪资提成汇总":
                    var w11 = new EmployeeSalaryComCollectWindow();
                    w11.Owner = PublicVariables.CurrentWindow;
                    w11.ShowDialog();
                    break;
                // 服务类提成统计
                case "服务类提成统计":
                    var w12 = new ServiceEmpComStatement();
                    w12.Owner = PublicVariables.CurrentWindow;
                    w12.ShowDialog();
                    break;
                // 销售类提成统计
                case "销售类提成统计":
                    var w13 = new EmpsalesmanComWindow();
                    w13.Owner = PublicVariables.CurrentWindow;
                    w13.ShowDialog();
                    break;
                // 技师提成统计报表
                case "技师提成统计报表":
                    var w14 = new TechnicianEmpComStatement();
                    w14.Owner = PublicVariables.CurrentWindow;
                    w14.ShowDialog();
                    break;
                // 按客人提成统计
                case "按客人提成统计":
                    var w15 = new CollectEmpComStatement();
                    w15.Owner = PublicVariables.CurrentWindow;
                    w15.ShowDialog();
                    break;
                // 按全部技师提成统计
                case "按全部技师提成统计":
                    var w16 = new AllCollectEmpComStatement();
                    w16.Owner = PublicVariables.CurrentWindow;
                    w16.ShowDialog();
                    break;
                // 技师放钟统计报表
                case "技师放钟统计报表":
                    var w17 = new TecStatEmpComStatement();
                    w17.Owner = PublicVariables.CurrentWindow;
                    w17.ShowDialog();
                    break;
                // 技师出勤统计
                case "技师出勤统计":
                    var w18 = new EmpAttendanceRecordWindow();
                    w18.Owner = PublicVariables.CurrentWindow;
                    w18.ShowDialog();
                    break;
                // 技师状态统计表
                case "技师状态统计表":
                    var w19 = new EmpStatementReport();
                    w19.Owner = PublicVariables.CurrentWindow;
                    w19.ShowDialog();
                    break;
                // 门店营业报表
                case "门店营业报表":
                    // A panel item reaches a case only if its name equals the string in the case
                    // label. The comment above a case plays no part in matching.
                    var w21 = new StoreRevenueStatementWindow();
                    w21.Owner = PublicVariables.CurrentWindow;
                    w21.ShowDialog();
                    break;
                // 综合收银统计报表
                case "综合收银统计报表":
                    var w22 = new SynthesisCashierStatisticsReport();
                    w22.Owner = PublicVariables.CurrentWindow;
                    w22.ShowDialog();
                    break;
                // 日营业统计报表
                case "日营业统计":
                    var w23 = new DailyBusinessStatisticsWindow();
                    w23.Owner = PublicVariables.CurrentWindow;
                    w23.ShowDialog();
                    break;
                // 收银日常表
                case "收银日常表":
                    var w24 = new CashierDailyListWindow();
                    w24.Owner = PublicVariables.CurrentWindow;
                    w24.ShowDialog();
                    break;
                // 商品销售毛利统计
                case "商品销售毛利统计":
                    var w25 = new GoodsSellMarginStatisticsWindow();
                    w25.Owner = PublicVariables.CurrentWindow;
                    w25.ShowDialog();
                    break;
                // 开钟统计明细报表
                case "开钟统计明细报表":
                    var w26 = new OpenStatisticsDetailReport();
                    w26.Owner = PublicVariables.CurrentWindow;
                    w26.ShowDialog();
                    break;

                // 客房状况表 
                case "客房状况表":
                    // The guest-room reports share this switch with the service and commission
                    // reports. A case here takes effect only if the panel actually offers an item
                    // with this exact title.
                    var w27 = new RoomStatusReportsWindow();
                    w27.Owner = PublicVariables.CurrentWindow;
                    w27.ShowDialog();
                    break;
                // 钟数统计明细报表
                case "钟数统计明细报表":
                    var w28 = new TimeRulesCollectDetailRpt();
                    w28.Owner = PublicVariables.CurrentWindow;
                    w28.ShowDialog();
                    break;
                // 操作类统计报表
                case "操作类统计报表":
                    var w29 = new HandStatusReportsWindow();
                    w29.Owner = PublicVariables.CurrentWindow;
                    w29.ShowDialog();
                    break;
                // 操作类型汇总统计表
                case "操作类型汇总统计表":
                    var w30 = new HandTypeCollectReportsWindow();
                    w30.Owner = PublicVariables.CurrentWindow;
                    w30.ShowDialog();
                    break;

                // 收银员 - 明细
                case "收银员-明细":
                    // The four cashier and shift titles must be written with a plain hyphen and no
                    // surrounding spaces, for example 收银员-明细. Any other spacing or dash character
                    // reaches default.
                    var w31 = new CashierDetailsWindow();
                    w31.Owner = PublicVariables.CurrentWindow;
                    w31.ShowDialog();
                    break;
                // 收银员 - 汇总 
                case "收银员-汇总":
                    var w32 = new CashierSummaryWindow();
                    w32.Owner = PublicVariables.CurrentWindow;
                    w32.ShowDialog();
                    break;
                // 班次 - 明细
                case "班次-明细":
                    var w33 = new ShiftDetailsWindow();
                    w33.Owner = PublicVariables.CurrentWindow;
                    w33.ShowDialog();
                    break;
                // 班次 - 汇总 
                case "班次-汇总":
                    var w34 = new ShiftSummaryWindow();
                    w34.Owner = PublicVariables.CurrentWindow;
                    w34.ShowDialog();
                    break;
                // 反结报表
                case "反结报表":
                    // The re-checkout report follows the same create, own, show sequence. Nothing
                    // here checks permissions or passes parameters, so any filtering has to happen
                    // inside the report window itself.
                    var w35 = new ReCheckoutReportWindow();
                    w35.Owner = PublicVariables.CurrentWindow;
                    w35.ShowDialog();
                    break;
                // 卡项引充
                case "卡项引充":
                    var w36 = new MemFillingTimesWindow();
                    w36.Owner = PublicVariables.CurrentWindow;
                    w36.ShowDialog();
                    break;
                // 未交班查询
                case "未交班查询":
                    // Opening this query passes it no shift or cashier context. The window gets
                    // only its owner from this method.
                    var w37 = new BtnNoShiftHandoverDataQueryWindow();
                    w37.Owner = PublicVariables.CurrentWindow;
                    w37.ShowDialog();
                    break;
                // 部长报钟提成明细
                case "部长报钟提成明细":
                    var w38 = new MinisterOpeningRecord();
                    w38.Owner = PublicVariables.CurrentWindow;
                    w38.ShowDialog();
                    break;
                // 部长放钟提成明细
                case "部长放钟提成明细":
                    var w39 = new MinisterDispatchRecord();
                    w39.Owner = PublicVariables.CurrentWindow;
                    w39.ShowDialog();
                    break;
                // 卖劵流水单
                case "卖券流水单":
                    var w40 = new SellTicketReportWindow();
                    w40.Owner = PublicVariables.CurrentWindow;
                    w40.ShowDialog();
                    break;
                // 交班退单查询
                case "交班退单查询":
                    var w41 = new ShiftHandoverBackItemWindow();
                    w41.Owner = PublicVariables.CurrentWindow;
                    w41.ShowDialog();
                    break;

                // 综合入住记录表
                case "综合入住记录表":
                    // The check-in record, reservation, deposit, front-desk and room statistics
                    // titles each map to separate window types. Two different titles never open
                    // the same type.
                    var w42 = new GuestRoomLiveInRecordWindow();
                    w42.Owner = PublicVariables.CurrentWindow;
                    w42.ShowDialog();
                    break;
                // 客房预订表
                case "客房预订表":
                    var w43 = new ReservationDetailsWindow();
                    w43.Owner = PublicVariables.CurrentWindow;
                    w43.ShowDialog();
                    break;
                // 定金报表
                case "定金报表":
                    var w44 = new DepositReportWindow();
                    w44.Owner = PublicVariables.CurrentWindow;
                    w44.ShowDialog();
                    break;
                // 前台日记
                case "前台日记":
                    var w45 = new FrontDeskDepositReportWindow();
                    w45.Owner = PublicVariables.CurrentWindow;
                    w45.ShowDialog();
                    break;
                // 客房统计明细表
                case "客房统计明细表":
                    var w46 = new GuestRoomStatisticsDetailWindow();
                    w46.Owner = PublicVariables.CurrentWindow;
                    w46.ShowDialog();
                    break;

                // 每日商品销售统计
                case "每日商品销售统计":
                    // This daily goods sales title opens a different type from the daily business
                    // statistics case above, even though the two type names are similar. Changing
                    // one case does not affect the other.
                    var w48 = new DailyBusinessStatisticsAllWindow();
                    w48.Owner = PublicVariables.CurrentWindow;
                    w48.ShowDialog();
                    break;
                // 业务月统计
                case "业务月统计":
                    var w51 = new BusinessStatementReport();
                    w51.Owner = PublicVariables.CurrentWindow;
                    w51.ShowDialog();
                    break;
                // 操作报表
                case "操作报表":
                    // 操作报表 is a title separate from 操作类统计报表 and 操作类型汇总统计表 above. Each of the three
                    // opens its own window type.
                    var w53 = new HandOperateReportsWindow();
                    w53.Owner = PublicVariables.CurrentWindow;
                    w53.ShowDialog();
                    break;
                
                
                // Unrecognized titles are dropped silently, with no message, log or exception. A
                // tile whose name no longer matches a case label simply stops opening its report.
                default:
                    break;
            }
        }
    }
}
