/*
 * Builds the store revenue report: it gathers shifts, bills, payments and member card records for
 * the chosen date range and turns them into the list of day, month or year periods the report has
 * rows for. GetTimeList pulls seven record sets in the inclusive range between the two date
 * pickers and stores each in a field of the window, so any later step that reads those fields sees
 * the data of the most recent call. LoadData clears the grid panel, builds the data source and
 * shows the grid on the dispatcher. The free-order link and the print button read the same date
 * pickers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Models.DataGrids;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using GarviTro.VersionManager;
using static VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms.ViewMode;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// StoreRevenueStatementWindow.xaml 的交互逻辑
    /// 门店营收报表
    /// </summary>
    public partial class StoreRevenueStatementWindow : WindowBase
    {
        /// <summary>
        /// 判断这个时间段的统计数据有几个时间点数据
        /// </summary>
        /// <returns></returns>
        private List<string> GetTimeList()
        {
            // Period keys collected from every record set, kept unique and sorted before
            // returning.
            List<string> list = new List<string>();

            var startTime = dtpStartDate.SelectedDateTime;
            var endTime = dtpEndDate.SelectedDateTime;

            //获取所有班次
            rhGCwyCv0su = ShiftManager.Instance.GetShiftModelList().Where(p => p.t_time >= startTime && p.t_time <= endTime).ToList();
            //1.0 获取某天的所有结账单信息
            C6ICwJV1GAt = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(startTime, endTime);
            ////2.0 根据结账单号获取统账详情 t_order_status = 10 or (t_order_status = 20 and (t_proj_type = 10 or t_proj_type=-1))
            dRmCwwoPIjW = BillsManager.Instance.GetTimeBillOrderDataModelList(startTime, endTime).Where(p => p.t_proj_type == "10" && p.t_order_status == 10).ToList();
            //3.0 根据结账单号获取 支付信息
            NWpCwVcUiZt = BillsManager.Instance.GetTimeBillPaymentModelList(startTime, endTime);

            //会员办卡消费时长
            yhWCwRK6qZU = MemberProfileManager.Instance.getAllZLList().Where(p => p.t_create_time >= startTime && p.t_create_time <= endTime).ToList();
            //会员卡充值消费 去掉支付方式为聚合支付
            j3pCwqVlYGs = MemberProfileManager.Instance.getTimeHyczModelList(startTime, endTime).Where(p => p.t_pay_type != (decimal)PayMethod.聚合支付).ToList(); ;
            //会员卡充时消费
            sUlCwjuwkm3 = MemberProfileManager.Instance.GetTimeRechargeModelList(startTime, endTime);


            // With nothing selected the grouping falls back to "默认", so a fresh window lists one
            // key per day; any other text leaves the list empty.
            switch (ZenrarenComboBoxStatistics.SelectedItem == null ? "默认" : ZenrarenComboBoxStatistics.SelectedItem.ToString())
            {
                // Per-day keys use the "yyyy-MM-dd" pattern on each record's time field: shift
                // t_time, bill t_create_time, order and recharge t_pay_time, payment t_time and
                // card t_create_time.
                case "默认":
                    foreach (var item in rhGCwyCv0su)
                    {
                        // List.Contains scans the whole list, so uniqueness costs a linear search
                        // per record; two bills on the same day yield one key.
                        if (!list.Contains(item.t_time.Value.ToString("yyyy-MM-dd")))
                        {
                            list.Add(item.t_time.Value.ToString("yyyy-MM-dd"));
                        }
                    }
                    foreach (var item in C6ICwJV1GAt)
                    {
                        if (!list.Contains(item.t_create_time.Value.ToString("yyyy-MM-dd")))
                        {
                            list.Add(item.t_create_time.Value.ToString("yyyy-MM-dd"));
                        }
                    }
                    foreach (var item in dRmCwwoPIjW)
                    {
                        // t_pay_time here is read without .Value, unlike the other sets, so the
                        // format call works on its type directly.
                        if (!list.Contains(item.t_pay_time.ToString("yyyy-MM-dd")))
                        {
                            list.Add(item.t_pay_time.ToString("yyyy-MM-dd"));
                        }
                    }
                    foreach (var item in NWpCwVcUiZt)
                    {
                        if (!list.Contains(item.t_time.ToString("yyyy-MM-dd")))
                        {
                            list.Add(item.t_time.ToString("yyyy-MM-dd"));
                        }
                    }
                    foreach (var item in yhWCwRK6qZU)
                    {
                        // .Value throws InvalidOperationException if a record reaching this loop
                        // has a null time, which would stop the whole list from being built.
                        if (!list.Contains(item.t_create_time.Value.ToString("yyyy-MM-dd")))
                        {
                            list.Add(item.t_create_time.Value.ToString("yyyy-MM-dd"));
                        }
                    }
                    foreach (var item in j3pCwqVlYGs)
                    {
                        if (!list.Contains(item.t_pay_time.Value.ToString("yyyy-MM-dd")))
                        {
                            list.Add(item.t_pay_time.Value.ToString("yyyy-MM-dd"));
                        }
                    }
                    foreach (var item in sUlCwjuwkm3)
                    {
                        if (!list.Contains(item.t_pay_time.Value.ToString("yyyy-MM-dd")))
                        {
                            list.Add(item.t_pay_time.Value.ToString("yyyy-MM-dd"));
                        }
                    }
                    break;
                // Year mode walks the same seven sets with the "yyyy" pattern, so a range crossing
                // a year boundary yields two keys.
                case "年":
                    foreach (var item in rhGCwyCv0su)
                    {
                        if (!list.Contains(item.t_time.Value.ToString("yyyy")))
                        {
                            list.Add(item.t_time.Value.ToString("yyyy"));
                        }
                    }
                    foreach (var item in C6ICwJV1GAt)
                    {
                        if (!list.Contains(item.t_create_time.Value.ToString("yyyy")))
                        {
                            list.Add(item.t_create_time.Value.ToString("yyyy"));
                        }
                    }
                    foreach (var item in dRmCwwoPIjW)
                    {
                        if (!list.Contains(item.t_pay_time.ToString("yyyy")))
                        {
                            list.Add(item.t_pay_time.ToString("yyyy"));
                        }
                    }
                    foreach (var item in NWpCwVcUiZt)
                    {
                        if (!list.Contains(item.t_time.ToString("yyyy")))
                        {
                            list.Add(item.t_time.ToString("yyyy"));
                        }
                    }
                    foreach (var item in yhWCwRK6qZU)
                    {
                        if (!list.Contains(item.t_create_time.Value.ToString("yyyy")))
                        {
                            list.Add(item.t_create_time.Value.ToString("yyyy"));
                        }
                    }
                    foreach (var item in j3pCwqVlYGs)
                    {
                        if (!list.Contains(item.t_pay_time.Value.ToString("yyyy")))
                        {
                            list.Add(item.t_pay_time.Value.ToString("yyyy"));
                        }
                    }
                    foreach (var item in sUlCwjuwkm3)
                    {
                        if (!list.Contains(item.t_pay_time.Value.ToString("yyyy")))
                        {
                            list.Add(item.t_pay_time.Value.ToString("yyyy"));
                        }
                    }
                    break;
                // Month mode uses "yyyy-MM"; records on two days of one month collapse to a single
                // key.
                case "月":
                    foreach (var item in rhGCwyCv0su)
                    {
                        if (!list.Contains(item.t_time.Value.ToString("yyyy-MM")))
                        {
                            list.Add(item.t_time.Value.ToString("yyyy-MM"));
                        }
                    }
                    foreach (var item in C6ICwJV1GAt)
                    {
                        if (!list.Contains(item.t_create_time.Value.ToString("yyyy-MM")))
                        {
                            list.Add(item.t_create_time.Value.ToString("yyyy-MM"));
                        }
                    }
                    foreach (var item in dRmCwwoPIjW)
                    {
                        if (!list.Contains(item.t_pay_time.ToString("yyyy-MM")))
                        {
                            list.Add(item.t_pay_time.ToString("yyyy-MM"));
                        }
                    }
                    foreach (var item in NWpCwVcUiZt)
                    {
                        if (!list.Contains(item.t_time.ToString("yyyy-MM")))
                        {
                            list.Add(item.t_time.ToString("yyyy-MM"));
                        }
                    }
                    foreach (var item in yhWCwRK6qZU)
                    {
                        if (!list.Contains(item.t_create_time.Value.ToString("yyyy-MM")))
                        {
                            list.Add(item.t_create_time.Value.ToString("yyyy-MM"));
                        }
                    }
                    foreach (var item in j3pCwqVlYGs)
                    {
                        if (!list.Contains(item.t_pay_time.Value.ToString("yyyy-MM")))
                        {
                            list.Add(item.t_pay_time.Value.ToString("yyyy-MM"));
                        }
                    }
                    foreach (var item in sUlCwjuwkm3)
                    {
                        if (!list.Contains(item.t_pay_time.Value.ToString("yyyy-MM")))
                        {
                            list.Add(item.t_pay_time.Value.ToString("yyyy-MM"));
                        }
                    }
                    break;
                default:
                    break;
            }
            // Keys are zero-padded and start with the year, so string ordering is also time
            // ordering; for example a key ending "-09" sorts before one ending "-10" within the
            // same year.
            list = list.OrderBy(p => p).ToList();

            return list;
        }

        /// <summary>
        /// 判断版本区分上下版版本
        /// </summary>
        private void SettlementManagerModelList()
        {
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.twoSecond:
                    break;
                case SoftVersionType.twoFirst:
                    break;
                case SoftVersionType.twoThird:
                    break;
                case SoftVersionType.twoFourth:
                    break;
                case SoftVersionType.twoSeenth:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 免单明细链接点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HyperlinkFreeOrder_Click(object sender, RoutedEventArgs e)
        {
            // The free-order report opens as a modal child of the current window and receives the
            // same range as this report plus the free-order amount, m_mianDanMoney.
            OptimalFreeReport airForce = new OptimalFreeReport();
            airForce.Owner = PublicVariables.CurrentWindow;
            airForce.dtpStartDateTime = this.dtpStartDate.SelectedDateTime;
            airForce.dtpEndDateTime = this.dtpEndDate.SelectedDateTime;
            airForce.miandanMoney = this.m_mianDanMoney;
            // ShowDialog blocks this handler until the report window closes.
            airForce.ShowDialog();
        }

        /// <summary>
        /// 打印表格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            /*
             * 打印范围修改：只打印页面中的表格，不打印统计信息
             * */
            string title = base.Title;
            // Printing is refused with a message when DataSource is missing or its default view
            // has no rows.
            if (DataSource == null || DataSource.DefaultView == null || DataSource.DefaultView.Count == 0)
            {
                MessageBoxHelper.Show("数据源为空", "提示");
            }
            else
            {
                string date = "";
                var start = dtpStartDate.SelectedDateTime;
                var end = dtpEndDate.SelectedDateTime;
                // The subtitle takes the form "起:yyyy-MM-dd  止:yyyy-MM-dd", with two spaces
                // between the start and end parts.
                date = "起:" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
                date = date + "  止:" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
                // Only the grid data uj6CwiY5TZn is printed, on A4 with the window title as
                // heading, which leaves out the summary figures shown on the page.
                PrintReportManager.PrintDataTableForA4(uj6CwiY5TZn, title, date, "", false, true);
            }
        }

        private void LoadData()
        {
            // Work is queued at Background priority, so LoadData returns at once and the
            // dispatcher handles pending input and rendering before the rebuild runs.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                // Old grids are removed first; without this each reload would add another grid
                // below the previous one.
                spDataGrid.Children.Clear();

                //第一步 实列化DataSourceModelList对象
                InitDataSourceModelList();
                // 第二步 显示DataGrid
                ShowDataGrid();

                // Both busy indicators are hidden only after the grid has been built, so they stay
                // up while the rebuild is running.
                IsBusyVisibility = Visibility.Collapsed;
                OpYCwZ8IJbF.IsBusyVisibility = Visibility.Collapsed;
            }));
        }
    }
}
