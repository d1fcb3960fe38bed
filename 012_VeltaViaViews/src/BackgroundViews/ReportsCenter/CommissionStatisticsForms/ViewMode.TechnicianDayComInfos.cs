/*
 * Builds a commission report for a date range as two header lists and a DataTable, with one row
 * per staff member followed by a totals row. TechnicianDayComInfos loads the staff, the commission
 * records dated in the range and the member recharges around it. It then splits the records by
 * whether f_pay_type is the empty Guid. Records with an empty pay type feed the payment-method and
 * gift columns. The other records are counted and matched to recharges by order key for the order
 * and commission columns. headers0, headers1 and DataSource are rebuilt on every call, and each
 * headers1 entry binds to a DataSource column through its PropertyName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using VeltaVia.Models.DataGrids;
using VeltaVia.Modules.ResourceManager;
using GarviTro;


namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms {
    public partial class ViewMode : System.ComponentModel.INotifyPropertyChanged {
        /// <summary>
        /// Passing null, or a duty whose pk is zero or less, reports every staff member the lookup
        /// returns. A positive pk narrows the report to the staff member with that same pk, and a
        /// pk with no match leaves an empty table with no totals row.
        /// </summary>
        public void TechnicianDayComInfos(System.DateTime start, System.DateTime end, GarviTro.base_duty_info dutyMdoel) {

            // The header lists are replaced rather than appended to, so calling this again for
            // another range starts from empty lists instead of stacking a second set of headers.
            headers0 = new List<HeaderTemplate>();
            headers1 = new List<HeaderTemplate>();

            // 加载所有专员
            var allStaffLst = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);

            #region 根据条件加载员工

            //技师编号
            if (dutyMdoel != null && dutyMdoel.pk > 0)
            {
                allStaffLst = allStaffLst.Where(o => o.pk == dutyMdoel.pk).ToList();
            }
            #endregion

            var recordsLst = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(start, end, 0).ToList();

            // The empty Guid separates the two record kinds. Records with no pay type drive the
            // payment-entry and gift-amount columns, and records with any pay type drive the order
            // count, order amount and commission columns.
            var recordPayLst = recordsLst.Where(o => o.f_pay_type.Equals(Guid.Empty)).ToList();
            var recordChargeLst = recordsLst.Where(t => t.f_pay_type != Guid.Empty).ToList();
            // 加载所有充值记录
            var memberAllLst = MemberProfileManager.Instance.getTimeHyczModelList(start.AddHours(-1), end.AddHours(1));

            decimal cashCommission = 0;

            var temp = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_performance_staff_or_Duty_commission);

            // A null or empty setting leaves cashCommission at 0. Text that is not a whole number
            // makes int.Parse throw, which ends the call before any header or table is built.
            if (!string.IsNullOrEmpty(temp))
            {
                cashCommission = (decimal)int.Parse(temp);
            }

            #region 处理表头

            // The four group spans 2, 6, 4 and 5 add up to 17, the number of column headers in
            // headers1. Each group therefore sits over a run of adjacent columns: the two name
            // columns, the six payment entries, the four gift sums, and the five order and
            // commission columns.
            headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 2, HeaderName = "名称" });
            headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 6, HeaderName = LanauageManager.GetStringByKey("i_Payment_method", "支付方式") });
            headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 4, HeaderName = "销售单数" });
            headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 5, HeaderName = "销售提成" });

            // Each PropertyName must match a column added to DataSource below. ColmunIndex runs
            // from 0 to 16 in the same order as those columns.
            headers1.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 0, PropertyName = "f_no", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "工号" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 1, ColmunSpan = 0, PropertyName = "f_name", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "姓名" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 2, ColmunSpan = 0, PropertyName = "commission_entry_cash", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("accounts_cash", "现金") });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 3, ColmunSpan = 0, PropertyName = "commission_entry_bank", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("i_bank_subsidy", "银行卡") });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 4, ColmunSpan = 0, PropertyName = "commission_entry_wechat", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("strWeChatRecharge", "微信") });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 5, ColmunSpan = 0, PropertyName = "commission_entry_alipay", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "支付宝" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 6, ColmunSpan = 0, PropertyName = "commission_entry_pos", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "POS机" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 7, ColmunSpan = 0, PropertyName = "commission_entry_alibabapay", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "阿里巴巴" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 8, ColmunSpan = 0, PropertyName = "total_recharge", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "合计" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 9, ColmunSpan = 0, PropertyName = "commission_cash", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "现金提成" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 10, ColmunSpan = 0, PropertyName = "commission_bank", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "提成金额" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 11, ColmunSpan = 0, PropertyName = "commission_wechat", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "微信提成" });
            // Column names do not follow the labels from here on. commission_alipay carries the
            // order count, commission_pos the commission sum, and commission_alibabapay the gift
            // amount taken from matched recharges.
            headers1.Add(new HeaderTemplate() { ColmunIndex = 12, ColmunSpan = 0, PropertyName = "commission_alipay", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "单数" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 13, ColmunSpan = 0, PropertyName = "commission_pos", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "金额" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 14, ColmunSpan = 0, PropertyName = "commission_alibabapay", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "赠送金额" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 15, ColmunSpan = 0, PropertyName = "total_order_number", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "总单数" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 16, ColmunSpan = 0, PropertyName = "total_commission", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "提成金额" });
            #endregion

            // A column added by name only is a string column, so every number written into a row
            // is stored as text and has to be converted back when the totals are summed.
            DataSource = new DataTable();
            DataSource.Columns.Add("f_no");
            DataSource.Columns.Add("f_name");
            DataSource.Columns.Add("commission_entry_cash");
            DataSource.Columns.Add("commission_entry_bank");
            DataSource.Columns.Add("commission_entry_wechat");
            DataSource.Columns.Add("commission_entry_alipay");
            DataSource.Columns.Add("commission_entry_pos");
            DataSource.Columns.Add("commission_entry_alibabapay");
            DataSource.Columns.Add("total_recharge");
            DataSource.Columns.Add("commission_cash");
            DataSource.Columns.Add("commission_bank");
            DataSource.Columns.Add("commission_wechat");
            DataSource.Columns.Add("commission_alipay");
            DataSource.Columns.Add("commission_pos");
            DataSource.Columns.Add("commission_alibabapay");
            DataSource.Columns.Add("total_order_number");
            DataSource.Columns.Add("total_commission");

            var accountsReceivableModelLst = new List<emp_commission_record>();

            // With a null or empty staff list the table keeps its columns but gets no rows and no
            // totals row.
            if (allStaffLst != null && allStaffLst.Count > 0)
            {
                decimal total_cash_entry_amount = 0;
                decimal total_bank_entry_amount = 0;
                decimal total_wechat_entry_amount = 0;
                decimal total_alipay_entry_amount = 0;
                decimal total_pos_entry_amount = 0;
                decimal total_alibabapay_entry_amount = 0;
                decimal total_total_entry_amount = 0;
                decimal total_cash_commission_amount = 0;
                decimal total_bank_commission_amount = 0;
                decimal total_wechat_commission_amount = 0;
                decimal total_order_num = 0;
                decimal total_order_monery = 0;
                decimal total_donate_amount = 0;
                decimal total_order_amount = 0;
                decimal total_commission_amount = 0;

                // These three are reused across iterations. The bank and WeChat sums are
                // reassigned for each staff member, while donate_money is reset before it
                // accumulates.
                decimal bank_commission = 0;
                decimal wechat_commission = 0;
                decimal donate_money = 0;

                foreach (var item in allStaffLst)
                {
                    // This holds the charge records for this staff member, and it feeds the order
                    // count, the commission sum and the recharge lookups below.
                    accountsReceivableModelLst = recordChargeLst.Where(o => o.f_public_staff == item.pk).ToList();

                    DataRow dr = DataSource.NewRow();
                    dr["f_no"] = item.v_no;
                    dr["f_name"] = item.v_name;

                    #region 统计金额
                    // Each payment entry column sums that type's own entry field over this staff
                    // member's pay records of that account type. It counts only records whose gift
                    // amount is above zero, so a null gift fails the comparison and the record is
                    // left out. Convert.ToInt32 rounds half to even, so 12.5 becomes 12 and 13.5
                    // becomes 14.
                    dr["commission_entry_cash"] = Convert.ToInt32(recordPayLst.Where(t => t.f_public_staff == item.pk && t.f_accounts_type == (int)AccountsTypes.现金 && t.f_donate_money > 0).Sum(m => m.commission_entry_cash));
                    dr["commission_entry_bank"] = Convert.ToInt32(recordPayLst.Where(t => t.f_public_staff == item.pk && t.f_accounts_type == (int)AccountsTypes.银行卡 && t.f_donate_money > 0).Sum(m => m.commission_entry_bank));
                    dr["commission_entry_wechat"] = Convert.ToInt32(recordPayLst.Where(t => t.f_public_staff == item.pk && t.f_accounts_type == (int)AccountsTypes.微信 && t.f_donate_money > 0).Sum(m => m.commission_entry_wechat));
                    dr["commission_entry_alipay"] = Convert.ToInt32(recordPayLst.Where(t => t.f_public_staff == item.pk && t.f_accounts_type == (int)AccountsTypes.支付宝 && t.f_donate_money > 0).Sum(m => m.commission_entry_alipay));
                    dr["commission_entry_pos"] = Convert.ToInt32(recordPayLst.Where(t => t.f_public_staff == item.pk && t.f_accounts_type == (int)AccountsTypes.POS机 && t.f_donate_money > 0).Sum(m => m.commission_entry_pos));
                    dr["commission_entry_alibabapay"] = Convert.ToInt32(recordPayLst.Where(t => t.f_public_staff == item.pk && t.f_accounts_type == (int)AccountsTypes.阿里巴巴 && t.f_donate_money > 0).Sum(m => m.commission_entry_alibabapay));
                    // Unlike the columns above, this total sums the gift amount itself across
                    // every account type rather than the entry fields, and it is rounded the same
                    // way.
                    dr["total_recharge"] = Convert.ToInt32(recordPayLst.Where(t => t.f_public_staff == item.pk && t.f_donate_money > 0).Sum(c => c.f_donate_money));

                    // The cash, bank and WeChat gift sums keep two decimals instead of being
                    // rounded. A single cash gift of 12.5 shows here as 12.50, while the same
                    // amount in total_recharge shows as 12.
                    var commission_cash = recordPayLst.Where(t => t.f_public_staff == item.pk && t.f_accounts_type == (int)AccountsTypes.现金 && t.f_donate_money > 0).Sum(c => c.f_donate_money ?? 0m);
                    dr["commission_cash"] = commission_cash.ToString("f2");

                    wechat_commission = recordPayLst.Where(t => t.f_public_staff == item.pk && t.f_accounts_type == (int)AccountsTypes.微信 && t.f_donate_money > 0).Sum(c => c.f_donate_money ?? 0m);
                    bank_commission = recordPayLst.Where(t => t.f_public_staff == item.pk && t.f_accounts_type == (int)AccountsTypes.银行卡 && t.f_donate_money > 0).Sum(c => c.f_donate_money ?? 0m);

                    dr["commission_bank"] = bank_commission.ToString("f2");
                    dr["commission_wechat"] = wechat_commission.ToString("f2");
                    #endregion

                    // The order count and the order amount come from the charge records, not from
                    // the pay records used above.
                    dr["commission_alipay"] = Convert.ToInt32(accountsReceivableModelLst.Count);
                    dr["commission_pos"] = accountsReceivableModelLst.Sum(o => o.commission_total);

                    // This is reset for every staff member because the loop below adds to it.
                    // Without the reset, one member's gifts would carry into the next row.
                    donate_money = 0m;
                    // The staff filter matches what accountsReceivableModelLst already holds, so
                    // this list contains the same records.
                    var accountsReceivableDetailesModelLst = accountsReceivableModelLst.Where(t => t.f_public_staff == item.pk).ToList();
                    if (accountsReceivableDetailesModelLst != null && accountsReceivableDetailesModelLst.Count > 0)
                    {
                        foreach (var _itemAccountsReceivableDetailesModel in accountsReceivableDetailesModelLst)
                        {
                            // Only the first recharge whose pk equals the record's f_order_pk is
                            // used, and a record with no matching recharge adds nothing. The
                            // recharges were loaded from one hour before start to one hour after
                            // end, so a match can be stamped just outside the report range.
                            var tempPayInfo =
                                memberAllLst.FirstOrDefault(t => t.pk == _itemAccountsReceivableDetailesModel.f_order_pk);

                            if (tempPayInfo != null)
                            {
                                // A null gift amount on the matched recharge counts as zero.
                                donate_money += tempPayInfo.f_donate_money.GetValueOrDefault();
                            }
                        }
                    }

                    dr["commission_alibabapay"] = donate_money.ToString("f2");
                    // This adds the matched recharge gifts to the charge records' own gift
                    // amounts, and Sum skips null gifts. For example, gifts of 30 from recharges
                    // and 20 on the records give 50.
                    dr["total_order_number"] = donate_money + accountsReceivableModelLst.Sum(o => o.f_donate_money);
                    // This holds the same sum as commission_pos, taken from the same charge
                    // records.
                    dr["total_commission"] = accountsReceivableModelLst.Sum(o => o.commission_total);

                    DataSource.Rows.Add(dr);

                    // The totals are read back from the stored row text. The entry totals
                    // therefore add the rounded whole numbers shown in each row rather than the
                    // unrounded sums.
                    total_cash_entry_amount += dr["commission_entry_cash"].ConvertObjectToDecimal();
                    total_bank_entry_amount += dr["commission_entry_bank"].ConvertObjectToDecimal();
                    total_wechat_entry_amount += dr["commission_entry_wechat"].ConvertObjectToDecimal();
                    total_alipay_entry_amount += dr["commission_entry_alipay"].ConvertObjectToDecimal();
                    total_pos_entry_amount += dr["commission_entry_pos"].ConvertObjectToDecimal();
                    total_alibabapay_entry_amount += dr["commission_entry_alibabapay"].ConvertObjectToDecimal();
                    total_total_entry_amount += dr["total_recharge"].ConvertObjectToDecimal();
                    // The cash gift total is recomputed from the pay records instead of being read
                    // from the row. The bank and WeChat totals use the variables set earlier in
                    // this iteration.
                    total_cash_commission_amount += recordPayLst.Where(t => t.f_public_staff == item.pk && t.f_accounts_type == (int)AccountsTypes.现金 && t.f_donate_money > 0).Sum(c => c.f_donate_money ?? 0m);
                    total_bank_commission_amount += bank_commission;
                    total_wechat_commission_amount += wechat_commission;
                    total_order_num += dr["commission_alipay"].ConvertObjectToDecimal();
                    total_order_monery += dr["commission_pos"].ConvertObjectToDecimal();
                    total_donate_amount += donate_money;
                    total_order_amount += dr["total_order_number"].ConvertObjectToDecimal();
                    total_commission_amount += dr["total_commission"].ConvertObjectToDecimal();
                }

                // The totals row is added after the loop, so it always follows every staff row.
                if (DataSource != null && DataSource.Rows.Count > 0)
                {
                    // f_no is left empty and f_name carries the totals label, so the row reads as
                    // a totals line in the name columns.
                    DataRow totalRow = DataSource.NewRow();
                    totalRow["f_no"] = "";
                    totalRow["f_name"] = "合计";
                    totalRow["commission_entry_cash"] = total_cash_entry_amount;
                    totalRow["commission_entry_bank"] = total_bank_entry_amount;
                    totalRow["commission_entry_wechat"] = total_wechat_entry_amount;
                    totalRow["commission_entry_alipay"] = total_alipay_entry_amount;
                    totalRow["commission_entry_pos"] = total_pos_entry_amount;
                    totalRow["commission_entry_alibabapay"] = total_alibabapay_entry_amount;
                    totalRow["total_recharge"] = total_total_entry_amount;
                    // Only the cash gift total is formatted to two decimals. The other totals are
                    // written as the raw decimal sums.
                    totalRow["commission_cash"] = total_cash_commission_amount.ToString("f2");
                    totalRow["commission_bank"] = total_bank_commission_amount;
                    totalRow["commission_wechat"] = total_wechat_commission_amount;
                    totalRow["commission_alipay"] = total_order_num;
                    totalRow["commission_pos"] = total_order_monery;
                    totalRow["commission_alibabapay"] = total_donate_amount;
                    totalRow["total_order_number"] = total_order_amount;
                    totalRow["total_commission"] = total_commission_amount;
                    DataSource.Rows.Add(totalRow);
                }
            }
        }
    }
}
