/*
 * Builds the store revenue report: one DataTable row per statistics label, plus a matching header
 * list that describes each column for the report grid. LoadData first lays out the columns. Fixed
 * columns come first, then columns that depend on the current soft version, then one column per
 * cashier-way name found in BillPayments and one per recharge pay kind found in the member
 * recharge tables. For each label it works out a time range, filters the in-memory record
 * collections (ShiftInfoList, BillCheckoutInfos and the others) to that range, and sums them into
 * the row's cells. It then fills the summary controls from the period rows, appends a total row
 * when there are at least two periods, and logs any exception without rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.VersionManager;
using VeltaVia.Models.DataGrids;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// StoreRevenueStatementWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StoreRevenueStatementWindow : WindowBase
    {
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            try
            {
                //获取统计月份
                List<string> labelList = GetStatisticsMethod();
                //获取筛选条件
                DateTime startTime = this.dtpStartDate.SelectedDateTime;
                // These picker values stay the range for every label only when the statistics type
                // matches none of the cases in the loop below; otherwise each label replaces them.
                DateTime endTime = this.dtpEndDate.SelectedDateTime;
                List<base_cashier_way> cashierWayList =
                   CashierWayManager.Instance.GetCashierWayNoStopModelList();
                //获取数据
                List<emp_shift> empShiftLists = null;
                // Each of these lists is reassigned for every label inside the loop, and then
                // holds only that period's records taken from the full collections.
                List<bill_checkout_info> checkoutInfoLists = null;
                List<bill_order_data> billOrderDataLists = null;
                List<bill_payment> billPaymentLists = null;
                List<mem_data> memDataLists = null;
                List<mem_recharge_record> memRechargeRecordAddLists = null;
                List<mem_recharge_record> memRechargeRecordBackLists = null;
                List<mem_recharge_time_record> memRechargeTimeRecordLists = null;
                //企业根据日、月、年统计类型查询不同的参数
                string sectionTypeValue =
                    ZenrarenComboBoxStatistics.SelectedItem == null ? "日" : ZenrarenComboBoxStatistics.SelectedItem.ToString();
                //重新定义数据源
                DataSource = new DataTable();
                //设置报表头部
                lstHeaders = new List<HeaderTemplate>();
                // ColmunIndex starts at 0 for the time column and each later header pre-increments
                // it, so headers are numbered consecutively in the order their columns are added.
                // The nine fixed headers take indexes 0 to 8, so the version switch decides where
                // total_money lands: 9 in 足疗版, 11 in 零售版, 10 in the other versions.
                int colunmIndex = 0;
                lstHeaders.Clear();
                // Each header's PropertyName equals the name of the DataSource column added right
                // after it, so headers and columns are added as pairs sharing one name, and a new
                // column needs both.
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "headTitle",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "时间"
                });
                // The time column keeps the DataTable's default string type; the loop further down
                // switches every other column to double.
                DataSource.Columns.Add("headTitle");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "midAccountCount",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "开档数量"
                });
                DataSource.Columns.Add("midAccountCount");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "billCount",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "消费次数"
                });
                DataSource.Columns.Add("billCount");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "billConsumeAmount_Avg",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "平均单笔消费"
                });
                DataSource.Columns.Add("billConsumeAmount_Avg");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "billConsumeAmount_SUm",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "订单总额"
                });
                DataSource.Columns.Add("billConsumeAmount_SUm");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "payment_money",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "实收金额"
                });
                DataSource.Columns.Add("payment_money");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "change_money",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "赠送金额"
                });
                DataSource.Columns.Add("change_money");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "qingling_money",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "抹零金额"
                });
                DataSource.Columns.Add("qingling_money");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "checkOut_deduction_amount",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "包厢费"
                });
                DataSource.Columns.Add("checkOut_deduction_amount");
                // Which optional columns exist depends on the running soft version. The per-row
                // switch and the total-row switch below must write only the columns created here
                // for that version, since the DataRow indexer throws for a column name the table
                // lacks.
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.酒店版:
                    // 酒店版 falls through to this case, so both versions get the same cz_money
                    // column.
                    case SoftVersionType.KTV版:
                        lstHeaders.Add(new HeaderTemplate()
                        {
                            ColmunIndex = ++colunmIndex,
                            ColmunSpan = 0,
                            PropertyName = "cz_money",
                            ColmunUnitType = "auto",
                            ColmunWidth = 1,
                            HeaderName = "包厢费占比"
                        });
                        DataSource.Columns.Add("cz_money");
                        break;

                    case SoftVersionType.企业版:
                        lstHeaders.Add(new HeaderTemplate()
                        {
                            ColmunIndex = ++colunmIndex,
                            ColmunSpan = 0,
                            PropertyName = "cz_money",
                            ColmunUnitType = "auto",
                            ColmunWidth = 1,
                            HeaderName = "包厢费占比"
                        });
                        DataSource.Columns.Add("cz_money");
                        break;
                    // 足疗版 adds no optional column, so neither cz_money nor overcounter_money
                    // exists in this version.
                    case SoftVersionType.足疗版:
                        break;
                    // 零售版 is the only version with two optional columns; it gets overcounter_money
                    // as well as cz_money.
                    case SoftVersionType.零售版:
                        lstHeaders.Add(new HeaderTemplate()
                        {
                            ColmunIndex = ++colunmIndex,
                            ColmunSpan = 0,
                            PropertyName = "cz_money",
                            ColmunUnitType = "auto",
                            ColmunWidth = 1,
                            HeaderName = "包厢费占比"
                        });
                        DataSource.Columns.Add("cz_money");
                        lstHeaders.Add(new HeaderTemplate()
                        {
                            ColmunIndex = ++colunmIndex,
                            ColmunSpan = 0,
                            PropertyName = "overcounter_money",
                            ColmunUnitType = "auto",
                            ColmunWidth = 1,
                            HeaderName = "收银金额"
                        });
                        DataSource.Columns.Add("overcounter_money");
                        break;
                    case SoftVersionType.连锁版:
                        lstHeaders.Add(new HeaderTemplate()
                        {
                            ColmunIndex = ++colunmIndex,
                            ColmunSpan = 0,
                            PropertyName = "cz_money",
                            ColmunUnitType = "auto",
                            ColmunWidth = 1,
                            HeaderName = "包厢费占比"
                        });
                        DataSource.Columns.Add("cz_money");
                        break;
                }
                // From here on, eight columns are added for every version, after the optional
                // ones.
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "total_money",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "合计"
                });
                DataSource.Columns.Add("total_money");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "checkout_money",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "结账金额"
                });
                DataSource.Columns.Add("checkout_money");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "total_bill_count",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "订单数"
                });
                DataSource.Columns.Add("total_bill_count");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "recharge_money",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "会员充值金额"
                });
                DataSource.Columns.Add("recharge_money");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "total_bill_amount",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "实收"
                });
                DataSource.Columns.Add("total_bill_amount");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "users_Amounts",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "会员赠送金额"
                });
                DataSource.Columns.Add("users_Amounts");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "users_Amount",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "会员余额"
                });
                DataSource.Columns.Add("users_Amount");
                lstHeaders.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++colunmIndex,
                    ColmunSpan = 0,
                    PropertyName = "users_revenue_charge",
                    ColmunUnitType = "auto",
                    ColmunWidth = 1,
                    HeaderName = "会员退款金额"
                });
                DataSource.Columns.Add("users_revenue_charge");
                // Lists each distinct non-null cashier-way name across all of BillPayments, not
                // one period, so every period row has the same payment columns and a period with
                // no payments for a way shows 0. parentID holds the operator id of the first
                // payment in each group and is not read again in this method.
                List<TreeNodeModel<string>> midAccountCashierWayList =
                    BillPayments.Where(s => s.v_cashierway_name != null)
                        .GroupBy(s => s.v_cashierway_name)
                        .Select(s => new
                            TreeNodeModel<string>() { parentID = s.FirstOrDefault().v_operator_id, name = s.FirstOrDefault().v_cashierway_name }).ToList();
                // Adds one PayMidAccount column per cashier way, in the order GroupBy first meets
                // each name in BillPayments.
                foreach (TreeNodeModel<string> o in midAccountCashierWayList)
                {
                    string filedName = o.name.Replace('-', '_');
                    //这儿处理一下，因为支付方式里可能有‘-’字符（水单扫码-生成二维码），‘-’在SQL查询的时候，
                    //会判断为关系表达式，所以分析的时候会不一样
                    filedName = filedName.Replace(@"""", "");
                    // After the '-' to '_' swap and the removal of double quotes, a name such as
                    // A-B"C yields the column PayMidAccountA_BC, while the header still shows the
                    // untouched name. Two names that differ only by '-' versus '_' or by quotes
                    // map to the same column name, and Columns.Add then throws a duplicate-name
                    // exception into the catch at the end.
                    lstHeaders.Add(new HeaderTemplate()
                    {
                        ColmunIndex = ++colunmIndex,
                        ColmunSpan = 0,
                        PropertyName = ("PayMidAccount" + filedName).ToString(),
                        ColmunUnitType = "auto",
                        ColmunWidth = 1,
                        HeaderName = o.name
                    });
                    DataSource.Columns.Add(("PayMidAccount" + filedName).ToString());
                }
                // Collects recharge pay kinds from both recharge tables. MemRechargeRecords is
                // read here without the 充/退 filter, so a kind seen only on refunds still gets a
                // column; that column stays 0, because the row loop sums only 充 records and timed
                // records for these columns.
                List<TreeNodeModel<string>> memRechargeCashierWayList =
                    MemRechargeRecords.Where(s => s.v_pay_kind_name != null)
                        .GroupBy(s => s.v_pay_kind_name).Select(s => new
                            TreeNodeModel<string>() { parentID = s.FirstOrDefault().fk_employee, name = s.FirstOrDefault().v_pay_kind_name }).ToList();
                memRechargeCashierWayList.AddRange(
                      MemRechargeTimeRecords.Where(s => s.v_pay_kind_name != null)
                    .GroupBy(s => s.v_pay_kind_name).Select(s => new
                        TreeNodeModel<string>() { parentID = s.FirstOrDefault().fk_emp_id, name = s.FirstOrDefault().v_pay_kind_name }).ToList());
                // Both sources can name the same kind, so the merged list is grouped by name again
                // to leave one entry per name; the first entry, from MemRechargeRecords when both
                // have it, supplies parentID.
                memRechargeCashierWayList =
                    memRechargeCashierWayList.GroupBy(s => s.name)
                        .Select(s => new
                            TreeNodeModel<string>()
                        { parentID = s.FirstOrDefault().parentID, name = s.FirstOrDefault().name }).ToList();
                // Each recharge kind gets a PaymemRechargeAccount column with the same name
                // transform as the cashier-way columns, and a header made of the kind name
                // followed by 充值.
                foreach (TreeNodeModel<string> o in memRechargeCashierWayList)
                {
                    string filedName = o.name.Replace('-', '_');
                    filedName = filedName.Replace(@"""", "");
                    lstHeaders.Add(new HeaderTemplate()
                    {
                        ColmunIndex = ++colunmIndex,
                        ColmunSpan = 0,
                        PropertyName = ("PaymemRechargeAccount" + filedName).ToString(),
                        ColmunUnitType = "auto",
                        ColmunWidth = 1,
                        HeaderName = o.name + "充值"
                    });
                    DataSource.Columns.Add(("PaymemRechargeAccount" + filedName).ToString());
                }
                // Every column except headTitle holds numbers, so the sums below can read them as double.
                // A cell no version branch fills (cz_money in 零售版) defaults to 0.
                foreach (DataColumn c in DataSource.Columns)
                {
                    // A column's DataType can be changed only while the table holds no data, so
                    // this loop has to run before the first row is added below.
                    if (c.ColumnName != "headTitle") { c.DataType = typeof(double); c.DefaultValue = 0d; }
                }
                // One row variable is reused: a fresh row is created for each period and, later,
                // for the total row.
                DataRow row = null;
                //树立数据源
                foreach (string item in labelList)
                {
                    // A new row starts with 0 in every numeric column from the DefaultValue set
                    // above, so any cell that no statement writes stays 0.
                    row = DataSource.NewRow();
                    //查询各时间段的数据
                    switch (sectionTypeValue)
                    {
                        // "日" is also the value sectionTypeValue takes when the statistics combo
                        // box has no selection; the label is parsed as a date and the range covers
                        // that whole day from 00:00:00 to 23:59:59.
                        case "日":
                            startTime = Convert.ToDateTime(Convert.ToDateTime(item).ToString("yyyy-MM-dd 00:00:00"));
                            endTime = Convert.ToDateTime(Convert.ToDateTime(item).ToString("yyyy-MM-dd 23:59:59"));
                            break;
                        // For "月" the range starts on the first of the label's month at midnight.
                        case "月":
                            startTime = Convert.ToDateTime(Convert.ToDateTime(item).ToString("yyyy-MM-01 00:00:00"));
                            // AddDays(1 - Day) moves to the first of the month, AddMonths(1) to
                            // the first of the next month, and AddSeconds(-1) back to the last day
                            // at 23:59:59. For a label in a 30-day month the end is day 30 at
                            // 23:59:59, and the format string keeps that time.
                            endTime = Convert.ToDateTime(((Convert.ToDateTime(item).AddDays(1 - Convert.ToDateTime(item).Day)).Date.AddMonths(1)).AddSeconds(-1).ToString("yyyy-MM-dd 23:59:59"));
                            break;
                        // For "时" the times are appended to the label text itself, so
                        // Convert.ToDateTime can parse it only if the label is a date with no time
                        // part. A statistics type matching none of these cases leaves the picker
                        // range in place for every label.
                        case "时":
                            startTime = Convert.ToDateTime(item + " 00:00:00");
                            endTime = Convert.ToDateTime(item + " 23:59:59");
                            break;
                    }
                    //查询班次的数据
                    empShiftLists =
                        ShiftInfoList.
                            Where(ci =>
                                ci.t_start_time >= startTime &&
                                ci.t_start_time <= endTime).
                            ToList();
                    //查询结账的数据
                    checkoutInfoLists = BillCheckoutInfos.
                        Where(ci =>
                            ci.t_create_time >= startTime &&
                            ci.t_create_time <= endTime)
                        .ToList();
                    //查询订单的数据
                    billOrderDataLists = BillOrderDatas.
                        Where(ci =>
                            ci.t_pay_time >= startTime &&
                            ci.t_pay_time <= endTime).ToList();
                    //订单付款数据
                    billPaymentLists = BillPayments
                        .Where(ci => ci.t_time >= startTime && ci.t_time <= endTime)
                        .ToList();
                    //查询会员信息
                    memDataLists = MemDatas
                        .Where(ci => ci.t_create_time >= startTime && ci.t_create_time <= endTime)
                        .ToList();
                    //会员充值记录
                    memRechargeRecordAddLists = MemRechargeRecords
                        .Where(ci => ci.t_pay_time >= startTime && ci.t_pay_time <= endTime && ci.type_of == "充")
                        .ToList();
                    //会员退款记录
                    memRechargeRecordBackLists = MemRechargeRecords
                        .Where(ci => ci.t_pay_time >= startTime && ci.t_pay_time <= endTime && ci.type_of == "退")
                        .ToList();
                    //会员计时充值记录
                    memRechargeTimeRecordLists = MemRechargeTimeRecords
                        .Where(ci => ci.t_pay_time >= startTime && ci.t_pay_time <= endTime).ToList();
                    //会员充值记录按支付方式分组
                    List<KeyValueModel<string, List<mem_recharge_record>>> rechargeRecordGroups = memRechargeRecordAddLists
                        .GroupBy(s => s.v_pay_kind_name)
                        .Select(s => new KeyValueModel<string, List<mem_recharge_record>>() { Key = s.Key, Value = s.ToList() })
                        .ToList();
                    //会员计时充值记录按支付方式分组
                    List<KeyValueModel<string, List<mem_recharge_time_record>>> rechargeTimeRecordGroups = memRechargeTimeRecordLists
                        .GroupBy(s => s.v_pay_kind_name)
                        .Select(s => new KeyValueModel<string, List<mem_recharge_time_record>>() { Key = s.Key, Value = s.ToList() })
                        .ToList();
                    // Every filter above includes both ends of the range, and each table is
                    // matched on its own time field: shifts on start time, checkouts and members
                    // on creation time, orders and recharges on pay time, and payments on t_time.
                    row["headTitle"] = item; //时间
                    // Counts the shifts started in the period; billCount below counts the
                    // checkouts created in it.
                    row["midAccountCount"] = empShiftLists.Count;//班次数量
                    row["billCount"] = checkoutInfoLists.Count;//账单数量
                    // The count check avoids dividing by zero for a period with no checkouts.
                    // Otherwise, for example, three checkouts whose f_should_income totals 100
                    // give 100 / 3, rounded to 33.33.
                    row["billConsumeAmount_Avg"] = checkoutInfoLists.Count != 0
                        ? Math.Round(checkoutInfoLists.Sum(b => b.f_should_income) / checkoutInfoLists.Count, 2)
                        : 0.0M;//平均消费

                    row["billConsumeAmount_SUm"] = checkoutInfoLists.Sum(b => b.f_should_income);//消费总额
                    // Only checkouts that carry payment_info count toward payment_money, whereas
                    // checkout_money below sums f_real_income over every checkout in the period.
                    row["payment_money"] = checkoutInfoLists.Where(b => b.payment_info != null).
                        Sum(b => b.f_real_income);//收银额
                    row["change_money"] = checkoutInfoLists.
                        Sum(b => b.f_zengsong_money);//赠送额
                    row["qingling_money"] = checkoutInfoLists.
                        Sum(b => b.f_moling_money);//抹零额
                    row["checkOut_deduction_amount"] = checkoutInfoLists.
                        Sum(b => b.f_checkout_room_money);//包厢费
                    // Fills the optional columns that the header switch created, version by
                    // version.
                    switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                    {
                        case SoftVersionType.酒店版:
                        case SoftVersionType.KTV版:
                            // For 酒店版 and KTV版, cz_money adds the orders' f_room_money to the
                            // checkouts' f_checkout_room_money; 企业版 and 连锁版 below use the orders'
                            // discount_money in place of f_room_money.
                            row["cz_money"] = billOrderDataLists.
                        Sum(b => b.f_room_money) + checkoutInfoLists.
                        Sum(b => b.f_checkout_room_money);//包厢费占比
                            break;
                        case SoftVersionType.企业版:
                            row["cz_money"] = billOrderDataLists.
                        Sum(b => b.discount_money) + checkoutInfoLists.
                        Sum(b => b.f_checkout_room_money);//包厢费占比
                            break;
                        case SoftVersionType.零售版:
                            // overcounter_money sums the checkouts' money_amount_deduction, the
                            // same field total_money sums below, so in 零售版 the two columns hold
                            // equal values.
                            row["overcounter_money"] = checkoutInfoLists.
                        Sum(b => b.money_amount_deduction);//收银金额
                            break;
                        case SoftVersionType.连锁版:
                            row["cz_money"] = billOrderDataLists.
                        Sum(b => b.discount_money) + checkoutInfoLists.
                        Sum(b => b.f_checkout_room_money);//包厢费占比
                            break;
                        case SoftVersionType.足疗版:
                            break;
                    }
                    row["total_money"] =
                        checkoutInfoLists.Sum(b => b.money_amount_deduction);//订单总额
                    row["checkout_money"] =
                        checkoutInfoLists.Sum(b => b.f_real_income);//结账金额
                    // total_bill_count holds the number of members created in the period, and
                    // users_Amount below sums the n_blance of those same members.
                    row["total_bill_count"] = memDataLists.Count;//会员总数
                    row["recharge_money"] = memRechargeRecordAddLists.
                        Sum(b => b.f_recharge_total);//会员充值金额
                    // total_bill_amount adds together the f_recharge_sum of both top-up and refund
                    // records in the period, while recharge_money sums f_recharge_total of top-ups
                    // only and users_revenue_charge sums f_recharge_total of refunds only.
                    row["total_bill_amount"] = memRechargeRecordAddLists.
                        Sum(b => b.f_recharge_sum) +
                                               memRechargeRecordBackLists.Sum(b => b.f_recharge_sum);//会员充值总额（包括现金\支付宝等方式）
                    row["users_Amount"] = memDataLists.Sum(b => b.n_blance);//会员余额
                    // users_Amounts comes from the timed recharge records' give_money, not from
                    // the ordinary recharge records.
                    row["users_Amounts"] = memRechargeTimeRecordLists.Sum(b => b.give_money);//会员赠送金额
                    row["users_revenue_charge"] = memRechargeRecordBackLists.Sum(b => b.f_recharge_total);//会员退款金额
                    // Each cashier-way cell receives the period's f_real_money for payments whose
                    // name equals the untransformed name, with a null amount counted as 0. The
                    // column name is rebuilt with the same transform used when the column was
                    // created.
                    foreach (TreeNodeModel<string> m in midAccountCashierWayList)
                    {
                        string filedName = m.name.Replace('-', '_');
                        filedName = filedName.Replace(@"""", "");
                        decimal payment = billPaymentLists.Where(t => t.v_cashierway_name == m.name).Sum(t => t.f_real_money ?? 0m);
                        row["PayMidAccount" + filedName] = payment;
                    }
                    // A recharge kind's cell adds the f_recharge_total of the period's top-up
                    // records and the f_should_pay of its timed recharge records, and stays 0 when
                    // the kind has neither in this period.
                    foreach (TreeNodeModel<string> m in memRechargeCashierWayList)
                    {
                        string filedName = m.name.Replace('-', '_');
                        filedName = filedName.Replace(@"""", "");
                        decimal payment = 0M;
                        // The grouping keeps records whose pay kind name is null under a null key.
                        // Those records count toward recharge_money but reach no per-kind column,
                        // because the column lists skip null names.
                        var recordAdd = rechargeRecordGroups.FirstOrDefault(g => g.Key == m.name);
                        if (recordAdd != null) payment += recordAdd.Value.Sum(b => b.f_recharge_total);
                        var recordTime = rechargeTimeRecordGroups.FirstOrDefault(g => g.Key == m.name);
                        if (recordTime != null) payment += recordTime.Value.Sum(b => b.f_should_pay);
                        row[("PaymemRechargeAccount" + filedName).ToString()] = payment;
                    }
                    // Period rows are added in the order of labelList, so the grid lists periods
                    // in that order.
                    DataSource.Rows.Add(row);
                }
                //输入合计
                m_mianDanMoney = 0;
                // The summary controls are filled before any total row exists, so their sums cover
                // only period rows. With no labels there are no rows, the controls keep whatever
                // they showed before, and m_mianDanMoney stays 0.
                if (DataSource.Rows.Count > 0)
                {
                    TotalNumberShifts.Content =
                        DataSource.AsEnumerable().Select(d => d.Field<double>("midAccountCount")).Sum();
                    TotalTransactions.Content =
                        DataSource.AsEnumerable().Select(d => d.Field<double>("billCount")).Sum();
                    // The payment_money total is kept in a variable because both
                    // TotalAmountDeduction and TotalMoney use it.
                    double totalRealMoney =
                        DataSource.AsEnumerable().Select(d => d.Field<double>("payment_money")).Sum();
                    TotalAmount.Content = (DataSource.AsEnumerable().Select(d => d.Field<double>("total_money")).Sum()).ToString("F2");

                    // TotalAmountDeduction is the cz_money total minus the payment_money total,
                    // using 0 for cz_money in 足疗版 where that column does not exist; for example,
                    // cz_money 500 and payment_money 1200 give -700.00.
                    TotalAmountDeduction.Text =
                        ((DataSource.Columns.Contains("cz_money") ? DataSource.AsEnumerable().Select(d => d.Field<double>("cz_money")).Sum() : 0) -
                         totalRealMoney).ToString("F2");
                    TotalMoney.Content = totalRealMoney.ToString("F2");
                    // m_mianDanMoney gets the overcounter_money total rounded to two places, by
                    // formatting with F2 and parsing back to decimal; it is 0 in every version
                    // except 零售版, the only one with that column.
                    m_mianDanMoney =
                        decimal.Parse(
                            (DataSource.Columns.Contains("overcounter_money") ? DataSource.AsEnumerable().Select(d => d.Field<double>("overcounter_money")).Sum() : 0).ToString("F2"));
                }

                //添加合计
                if (DataSource.Rows.Count > 1)
                {
                    // A total row is added only with two or more periods, since a single period
                    // row is already its own total. Each sum below reads only period rows, because
                    // this row is not in the table yet.
                    row = DataSource.NewRow();
                    row["headTitle"] = "合    计";
                    var result = DataSource.AsEnumerable().Select(d => d.Field<double>("midAccountCount")).Sum();
                    row["midAccountCount"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("billCount")).Sum();
                    row["billCount"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("billConsumeAmount_Avg")).Sum();
                    row["billConsumeAmount_Avg"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("billConsumeAmount_SUm")).Sum();
                    row["billConsumeAmount_SUm"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("payment_money")).Sum();
                    row["payment_money"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("change_money")).Sum();
                    row["change_money"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("qingling_money")).Sum();
                    row["qingling_money"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("checkOut_deduction_amount")).Sum();
                    row["checkOut_deduction_amount"] = result;
                    // Mirrors the header switch so the total row writes only the optional columns
                    // this version created; 足疗版 has neither of them.
                    switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                    {
                        case SoftVersionType.酒店版:
                        case SoftVersionType.KTV版:
                            result = DataSource.AsEnumerable().Select(d => d.Field<double>("cz_money")).Sum();
                            row["cz_money"] = result;
                            break;
                        case SoftVersionType.企业版:
                            result = DataSource.AsEnumerable().Select(d => d.Field<double>("cz_money")).Sum();
                            row["cz_money"] = result;
                            break;
                        case SoftVersionType.零售版:
                            result = DataSource.AsEnumerable().Select(d => d.Field<double>("overcounter_money")).Sum();
                            row["overcounter_money"] = result;
                            break;
                        case SoftVersionType.连锁版:
                            result = DataSource.AsEnumerable().Select(d => d.Field<double>("cz_money")).Sum();
                            row["cz_money"] = result;
                            break;
                        case SoftVersionType.足疗版:
                            break;
                    }
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("total_money")).Sum();
                    row["total_money"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("checkout_money")).Sum();
                    row["checkout_money"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("total_bill_count")).Sum();
                    row["total_bill_count"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("recharge_money")).Sum();
                    row["recharge_money"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("total_bill_amount")).Sum();
                    row["total_bill_amount"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("users_Amounts")).Sum();
                    row["users_Amounts"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("users_Amount")).Sum();
                    row["users_Amount"] = result;
                    result = DataSource.AsEnumerable().Select(d => d.Field<double>("users_revenue_charge")).Sum();
                    row["users_revenue_charge"] = result;
                    // The cashier-way and recharge totals use the same column lists and name
                    // transform as the period rows.
                    foreach (TreeNodeModel<string> m in midAccountCashierWayList)
                    {
                        string filedName = m.name.Replace('-', '_').Replace(@"""", "");
                        result = DataSource.AsEnumerable().Select(d => d.Field<double>("PayMidAccount" + filedName)).Sum();
                        row["PayMidAccount" + filedName] = result;
                    }
                    foreach (TreeNodeModel<string> m in memRechargeCashierWayList)
                    {
                        string filedName = m.name.Replace('-', '_').Replace(@"""", "");
                        result = DataSource.AsEnumerable().Select(d => d.Field<double>("PaymemRechargeAccount" + filedName)).Sum();
                        row[("PaymemRechargeAccount" + filedName).ToString()] = result;
                    }
                    // The total row goes in after the summary controls have been filled, so when
                    // present it is the bottom row of the grid.
                    DataSource.Rows.Add(row);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when one exists. The exception is
                // only logged, so the window keeps running with DataSource and lstHeaders as far
                // as they were built before the failure.
                string errorMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "【存在异常,异常信息:" + errorMessage, ex);
            }
        }
    }
}
