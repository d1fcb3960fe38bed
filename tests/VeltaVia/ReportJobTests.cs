using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Modules.MarketingTimeHelper;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using Zenraren.Tests.Database;
using Xunit;
using Marketing = ElmeVia.Modules.StaticVariables.PublicVariables;

namespace Zenraren.Tests.VeltaVia
{
    /// <summary>
    /// Business reports. The daily business statistics (DailyBusinessStatisticsWindow.LoadData_)
    /// turn the picked date into the business day through 007 MarketingTime, read that day's
    /// checkouts from BillsManager, keep those strictly inside it and total them for the labels.
    /// The reports' Excel export (ExportDataHelper → ExcelDataExportHelper.DataTableToExcel) picks
    /// its workbook by the file's extension, which is a hidden string here, so it writes no file.
    /// </summary>
    public class ReportJobTests : IDisposable
    {
        private readonly string _start = Marketing.CurrentMarketingTimeStart;
        private readonly string _end = Marketing.CurrentMarketingTimeEnd;

        public ReportJobTests()
        {
            TestDatabase.EnsureCreated();
        }

        public void Dispose()
        {
            Marketing.CurrentMarketingTimeStart = _start;
            Marketing.CurrentMarketingTimeEnd = _end;
        }

        private static void Checkout(DateTime time, decimal receivable, decimal income, decimal change, decimal concessions)
        {
            Assert.True(BillsManager.Instance.AddBillCheckoutInfo(new bill_checkout_info { v_bills_no = "RB" + Guid.NewGuid().ToString("N").Substring(0, 8), t_create_time = time,
                f_receivable_money = receivable, f_actual_income_money = income, f_change_money = change, f_concessions_money = concessions }));
        }

        [Fact]
        public void DailyBusinessReportTotalsTheCheckoutsOfTheBusinessDay()
        {
            // SysParameterSettingWindow publishes the stored marketing hours.
            Marketing.CurrentMarketingTimeStart = "08:00";
            Marketing.CurrentMarketingTimeEnd = "23:00";
            DateTime day = new DateTime(2021, 6, 15);
            Checkout(day.AddHours(9.5), 120m, 100m, 0m, 20m);
            Checkout(day.AddHours(14), 80m, 80m, 20m, 0m);
            Checkout(day.AddHours(22.5), 200m, 180m, 0m, 20m);
            Checkout(day.AddHours(7.5), 50m, 50m, 0m, 0m);
            Checkout(day.AddHours(23), 60m, 60m, 0m, 0m);
            Checkout(day.AddHours(23.5), 70m, 70m, 0m, 0m);

            // LoadData_(dtpDate.SelectedDateTime, the same date at midnight).
            DateTime sTime = MarketingTime.GetMarketingTime(day, true);
            DateTime eTime = MarketingTime.GetMarketingTime(Convert.ToDateTime(day.ToString("yyyy-MM-dd")), false);
            List<bill_checkout_info> bills = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(sTime, eTime)
                .Where(x => x.t_create_time > sTime && x.t_create_time < eTime).OrderBy(x => x.t_create_time).ToList();

            Assert.Equal(new DateTime(2021, 6, 15, 8, 0, 0), sTime);
            Assert.Equal(new DateTime(2021, 6, 15, 23, 0, 0), eTime);
            Assert.Equal(3, bills.Count);
            Assert.Equal("400.00", bills.Sum(x => x.f_receivable_money).Value.ToString("f2"));
            Assert.Equal("20.00", bills.Sum(x => x.f_change_money).Value.ToString("f2"));
            Assert.Equal("360.00", bills.Sum(x => x.f_actual_income_money).Value.ToString("f2"));
            Assert.Equal("40.00", bills.Sum(x => x.f_concessions_money).Value.ToString("f2"));
        }

        [Fact]
        public void CashierDailyReportTotalsTheCashiersCheckoutsAndPayments()
        {
            // CashierDailyListWindow.initData: GetCashierDaily(start, end, the picked cashier's pk).
            DateTime day = new DateTime(2021, 7, 20);
            int cashier = new Random().Next(100000, 900000);
            Assert.True(BillsManager.Instance.AddBillCheckoutInfo(new bill_checkout_info { v_bills_no = TestDatabase.NewNo("CD"), t_create_time = day.AddHours(10),
                i_operator_pk = cashier, f_receivable_money = 120m, f_actual_income_money = 100m, f_fixed_discount = 20m }));
            Assert.True(BillsManager.Instance.AddBillCheckoutInfo(new bill_checkout_info { v_bills_no = TestDatabase.NewNo("CD"), t_create_time = day.AddHours(11),
                i_operator_pk = cashier + 1, f_receivable_money = 50m, f_actual_income_money = 50m }));
            Assert.True(BillsManager.Instance.AddBillPayment(new bill_payment { v_bill_no = TestDatabase.NewNo("CD"), t_time = day.AddHours(10),
                i_operator_pk = cashier, v_cashierway_name = "现金付款", f_should_income_money = 100m }));

            CashierDailyModel row = Assert.Single(BillsManager.Instance.GetCashierDaily(day, day.AddHours(23), cashier));
            Assert.Equal(1m, row.OrderCount);
            Assert.Equal(new[] { 120m, 100m, 20m, 100m }, new[] { row.YSMoney, row.OrderAveragePrice, row.YHMoney, row.PaymentModel.XJMoney });
        }

        [Fact]
        public void CashierDailyReportCountsMemberRechargesOnceUnderTheWayTheyWerePaid()
        {
            // MemberChargeNewWindow.ChongZhi: operation 9 (充值), paid with the picked way, named by its v_payment_way.
            DateTime day = new DateTime(2021, 7, 21);
            int cashier = new Random().Next(100000, 900000);
            Assert.True(MemberProfileManager.Instance.hyCzjlAdd(new mem_recharge_record { v_hy_no = TestDatabase.NewNo("CD"), t_pay_time = day.AddHours(12), i_operator_pk = cashier,
                f_benci_money = 200m, f_pay_money = 200m, i_operation_type = 9, i_pay_kind = 13, v_pay_kind_name = "微信付款", i_delete = 0, i_revocation_type = 0 }));
            // MemPackageTimeWindow: a package recharge (i_type 3) paid with the picked way.
            Assert.True(MemberProfileManager.Instance.AddRechargeTimeRecord(new mem_recharge_time_record { t_pay_time = day.AddHours(13), i_operator_pk = cashier,
                f_pay_money = 50m, i_type = 3, v_pay_kind_name = "微信付款", i_revocation_type = 0 }));

            PayModel pay = Assert.Single(BillsManager.Instance.GetCashierDaily(day, day.AddHours(23), cashier)).PaymentModel;
            Assert.Equal(new[] { 0m, 250m, 0m, 0m }, new[] { pay.XJMoney, pay.WXMoney, pay.ZFBMoney, pay.YHKMoney });
        }

        [Fact]
        public void ExcelExportToANameWithoutASpreadsheetExtensionReportsFailure()
        {
            // ExportDataHelper hands the report's table and the chosen file name to DataTableToExcel.
            var table = new System.Data.DataTable();
            table.Columns.Add("单号");
            table.Rows.Add("RB1");
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                Assert.Equal(-1, new global::VeltaVia.Modules.DataOperation.ExcelDataExportHelper(path).DataTableToExcel(table, "导出数据", true));
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }
    }
}
