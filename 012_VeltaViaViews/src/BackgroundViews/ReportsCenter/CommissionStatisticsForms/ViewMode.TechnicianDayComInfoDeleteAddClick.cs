/*
 * Builds a per-technician commission report for a date range: a two-level column header (group
 * headers in headers0 over leaf columns in headers1) and a DataTable with one row per technician
 * plus a totals row. Technicians are loaded and can be narrowed to one duty. Commission records
 * for the range are split by status into a positive set and a non-positive set, and member
 * recharge records for a slightly widened window supply donated amounts. Each row's cells come
 * from per-technician filters over those lists, and running totals are added up in the same pass
 * before the 合计 row is appended. headers0, headers1 and DataSource are replaced on each call
 * rather than appended to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;

using VeltaVia.Models.DataGrids;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.ResourceManager;
using GarviTro.BLL;
using GarviTro.BLL.MemberManagement;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    public partial class ViewMode : INotifyPropertyChanged
    {
        /// <summary>
        /// start and end bound the commission query and the recharge query, which is widened by an
        /// hour. A null dutyMdoel, or one with pk 0 or less, keeps every technician returned by the
        /// manager.
        /// </summary>
        public void TechnicianDayComInfoDeleteAddClick(DateTime start, DateTime end, base_duty_info dutyMdoel)
        {
            // New lists on each call, so headers from an earlier run never pile up.
            headers0 = new List<HeaderTemplate>();
            headers1 = new List<HeaderTemplate>();
            //员工

            List<emp_staff_info> empList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);

            // Filters only when a real duty is given; for example, duty pk 3 keeps only
            // technicians whose i_duty_pk is 3.
            if (dutyMdoel != null && dutyMdoel.pk > 0)
            {
                empList = empList.Where(c => c.i_duty_pk == dutyMdoel.pk).ToList();
            }

            //提成记录
            List<emp_commission_record> empComList = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(start, end, 0).ToList();
            // Both lists take the same payment type and split it by status. PositiveType records
            // feed the room, goods, recharge, add-clock, performance, sales and service columns.
            // Every other status lands in deleteList and feeds the count, quantity, donated, gift
            // and card columns. No record of that type lands in both lists.
            List<emp_commission_record> buyList = empComList.Where(c => c.pk_type == (int)EnumPaymentType.IndividualEmployeeCommission && c.c_status == (int)EnumEmpCommissionState.PositiveType).ToList();
            List<emp_commission_record> deleteList = empComList.Where(c => c.pk_type == (int)EnumPaymentType.IndividualEmployeeCommission && c.c_status != (int)EnumEmpCommissionState.PositiveType).ToList();
            // The window is widened by one hour on each side, so 09:00–18:00 becomes 08:00–19:00.
            // This lets recharges near the edges still be matched by refer_pid below. A recharge
            // outside this window is never found and adds no donated money.
            List<mem_recharge_record> mems = MemberProfileManager.Instance.getTimeHyczModelList(start.AddHours(-1), end.AddHours(1));
            decimal xmCommissionMode = 0;
            string xmMode = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_performance_staff_or_Duty_commission);

            if (!string.IsNullOrEmpty(xmMode))
            {
                xmCommissionMode = int.Parse(xmMode);
            }

            // All group headers carry ColmunIndex 0. Their spans add up to 2+3+4+5 = 14, which is
            // the number of leaf columns in headers1.
            headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 2, HeaderName = "技师详细" });
            headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 3, HeaderName = LanauageManager.GetStringByKey("商品提成", "美甲提成") });
            headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 4, HeaderName = "充值及购买会员卡提成" });
            headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 5, HeaderName = "技师提成及销量" });

            // Each leaf header names a DataSource column by PropertyName, and ColmunIndex 0–13
            // follows the order in which the columns are added below. Keep both sides in step when
            // renaming or reordering a column.
            headers1.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 0, PropertyName = emp_staff_info.EnumFields.v_no.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = "技师编号" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 1, ColmunSpan = 0, PropertyName = emp_staff_info.EnumFields.v_name.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = "技师名称" });

            headers1.Add(new HeaderTemplate() { ColmunIndex = 2, ColmunSpan = 0, PropertyName = emp_commission_record.EnumFields.f_commission_room.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("房间", "卡座") });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 3, ColmunSpan = 0, PropertyName = emp_commission_record.EnumFields.f_commission_goods.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("商品", "美甲") });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 4, ColmunSpan = 0, PropertyName = emp_commission_record.EnumFields.f_commission_recharge.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("充值", "充值") });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 5, ColmunSpan = 0, PropertyName = emp_commission_record.EnumFields.f_commission_add_clock.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = "加钟" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 6, ColmunSpan = 0, PropertyName = emp_commission_record.EnumFields.f_commission_money.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = "提成业绩" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 7, ColmunSpan = 0, PropertyName = emp_commission_record.EnumFields.f_goods_money.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = "销售业绩" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 8, ColmunSpan = 0, PropertyName = emp_commission_record.EnumFields.f_all_consump_price.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = "服务收入" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 9, ColmunSpan = 0, PropertyName = emp_commission_record.EnumFields.i_commission_service_num.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = "服务数量" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 10, ColmunSpan = 0, PropertyName = emp_commission_record.EnumFields.i_goods_num.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = "商品数量" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 11, ColmunSpan = 0, PropertyName = emp_commission_record.EnumFields.i_service_num.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = "充值赠送金额" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 12, ColmunSpan = 0, PropertyName = emp_commission_record.EnumFields.f_total_commission_money.ToString(), ColmunUnitType = "元", ColmunWidth = 1, HeaderName = "赠送金额" });
            // This column has no EnumFields entry, so the same literal name must be used here, for
            // the DataSource column and for every cell write.
            headers1.Add(new HeaderTemplate() { ColmunIndex = 13, ColmunSpan = 0, PropertyName = "f_member_card_money", ColmunUnitType = "元", ColmunWidth = 1, HeaderName = "销售业绩" });
            // The columns are added without a type, so DataColumn defaults them to string. Every
            // value assigned to a cell, whether int, decimal or already formatted text, is stored
            // as its string form.
            DataSource = new System.Data.DataTable();
            DataSource.Columns.Add(emp_staff_info.EnumFields.v_no.ToString());
            DataSource.Columns.Add(emp_staff_info.EnumFields.v_name.ToString());
            DataSource.Columns.Add(emp_commission_record.EnumFields.f_commission_room.ToString());//包厢提成
            DataSource.Columns.Add(emp_commission_record.EnumFields.f_commission_goods.ToString());//商品提成
            DataSource.Columns.Add(emp_commission_record.EnumFields.f_commission_recharge.ToString());//充值提成
            DataSource.Columns.Add(emp_commission_record.EnumFields.f_commission_add_clock.ToString());//加钟提成
            DataSource.Columns.Add(emp_commission_record.EnumFields.f_commission_money.ToString());//提成业绩
            DataSource.Columns.Add(emp_commission_record.EnumFields.f_goods_money.ToString());//销售业绩
            DataSource.Columns.Add(emp_commission_record.EnumFields.f_all_consump_price.ToString());//服务收入
            DataSource.Columns.Add(emp_commission_record.EnumFields.i_commission_service_num.ToString());//服务数量
            DataSource.Columns.Add(emp_commission_record.EnumFields.i_goods_num.ToString());//商品数量
            DataSource.Columns.Add(emp_commission_record.EnumFields.i_service_num.ToString());//充值赠送
            DataSource.Columns.Add(emp_commission_record.EnumFields.f_total_commission_money.ToString());//赠送金额
            DataSource.Columns.Add("f_member_card_money");

            // Holds the current technician's non-positive records and is reassigned for each
            // technician.
            List<emp_commission_record> vg = new List<emp_commission_record>();
            if (empList != null && empList.Count > 0)
            {
                // Running totals for the twelve value columns, in the order the columns follow the
                // name. They live inside this branch because the totals row is built only when
                // there are technicians.
                decimal iCommission1Total = 0;
                decimal iCommission2Total = 0;
                decimal iCommission3Total = 0;
                decimal iCommission4Total = 0;
                decimal iCommission5Total = 0;
                decimal iCommission6Total = 0;
                decimal iCommission7Total = 0;
                decimal iCommission8Total = 0;
                decimal iCommission9Total = 0;
                decimal iCommission10Total = 0;
                decimal iCommission11Total = 0;
                decimal iCommission12Total = 0;
                foreach (emp_staff_info emMode in empList)
                {
                    vg = deleteList.Where(c => c.f_emp_pid == emMode.pk).ToList();
                    DataRow dr = DataSource.NewRow();
                    dr[emp_staff_info.EnumFields.v_no.ToString()] = emMode.v_no;
                    dr[emp_staff_info.EnumFields.v_name.ToString()] = emMode.v_name;

                    // Each of these four cells sums f_commission_money over the technician's
                    // positive records of one business type. Convert.ToInt32 rounds the sum to a
                    // whole number with midpoints to even: 12.5 becomes 12, 13.5 becomes 14 and
                    // 7.6 becomes 8.
                    dr[emp_commission_record.EnumFields.f_commission_room.ToString()] =
                        Convert.ToInt32(buyList.Where(c => c.f_emp_pid == emMode.pk && c.pk_type == (int)EmComType.GuestRoomCommission && c.i_business_type == (int)EmCommissionType.Room).Sum(c => c.f_commission_money));//包厢提成

                    dr[emp_commission_record.EnumFields.f_commission_goods.ToString()] =
                        Convert.ToInt32(buyList.Where(c => c.f_emp_pid == emMode.pk && c.pk_type == (int)EmComType.GuestRoomCommission && c.i_business_type == (int)EmCommissionType.Commodity).Sum(c => c.f_commission_money));//商品提成

                    dr[emp_commission_record.EnumFields.f_commission_recharge.ToString()] =
                        Convert.ToInt32(buyList.Where(c => c.f_emp_pid == emMode.pk && c.pk_type == (int)EmComType.GuestRoomCommission && c.i_business_type == (int)EmCommissionType.Recharge).Sum(c => c.f_commission_money));//充值提成

                    dr[emp_commission_record.EnumFields.f_commission_add_clock.ToString()] =
                        Convert.ToInt32(buyList.Where(c => c.f_emp_pid == emMode.pk && c.pk_type == (int)EmComType.GuestRoomCommission && c.i_business_type == (int)EmCommissionType.ExtendDurationItems).Sum(c => c.f_commission_money));//加钟提成

                    // Commission performance adds f_total_commission_money, not
                    // f_commission_money, for the Recharge and BuyMenber types together. For
                    // example, 30 from a recharge and 20 from a card purchase give "50.00". The
                    // unformatted decimal is kept for the totals.
                    decimal f_total_commission_money = buyList.Where(c => c.f_emp_pid == emMode.pk && c.pk_type == (int)EmComType.GuestRoomCommission && (c.i_business_type == (int)EmCommissionType.Recharge || c.i_business_type == (int)EmCommissionType.BuyMenber)).
                                                       Sum(c => c.f_total_commission_money) ?? 0;
                    dr[emp_commission_record.EnumFields.f_commission_money.ToString()] = f_total_commission_money.ToString("f2");//提成业绩

                    // Service income and sales take every business type of the technician's
                    // positive records and count a null amount as 0.
                    decimal f_service_money = buyList.Where(c => c.f_emp_pid == emMode.pk && c.pk_type == (int)EmComType.GuestRoomCommission).Sum(c => c.f_all_consump_price ?? 0);
                    decimal f_goods_money = buyList.Where(c => c.f_emp_pid == emMode.pk && c.pk_type == (int)EmComType.GuestRoomCommission).Sum(c => c.f_goods_money ?? 0);
                    dr[emp_commission_record.EnumFields.f_goods_money.ToString()] = f_goods_money.ToString("f2");//销售业绩
                    dr[emp_commission_record.EnumFields.f_all_consump_price.ToString()] = f_service_money.ToString("f2");//服务收入

                    // Count and quantity come from the non-positive records. For example, three
                    // such records with i_commission_service_num 1, 2 and 2 give a count of 3 and
                    // a quantity of 5.
                    dr[emp_commission_record.EnumFields.i_commission_service_num.ToString()] = Convert.ToInt32(vg.Count);//服务数量

                    dr[emp_commission_record.EnumFields.i_goods_num.ToString()] = vg.Sum(c => c.i_commission_service_num);
                    decimal donateTotalMoney = 0;

                    // vg is already limited to this technician; here only Recharge records are
                    // kept, and each is linked to its recharge by refer_pid.
                    List<emp_commission_record> _xtComs = vg.Where(c => c.f_emp_pid == emMode.pk && c.i_business_type == (int)EmCommissionType.Recharge).ToList();
                    if (_xtComs != null && _xtComs.Count > 0)
                    {
                        foreach (var rc in _xtComs)
                        {
                            // FirstOrDefault takes the first recharge with a matching pk. A
                            // missing match is skipped, and a null f_donate_money counts as 0.
                            mem_recharge_record reChargeModel = mems.FirstOrDefault(c => c.pk == rc.refer_pid);
                            if (reChargeModel != null)
                            {
                                donateTotalMoney += reChargeModel.f_donate_money.GetValueOrDefault();
                            }
                        }
                    }
                    // Two recharges donating 20 and 15.5 give "35.50"; the unformatted sum is kept
                    // for the totals.
                    dr[emp_commission_record.EnumFields.i_service_num.ToString()] = donateTotalMoney.ToString("f2");//充值赠送

                    // The gift amount is the donated money plus the goods money of the
                    // non-positive records, so 50 donated and 30 in goods gives 80.
                    dr[emp_commission_record.EnumFields.f_total_commission_money.ToString()] = donateTotalMoney + vg.Sum(c => c.f_goods_money);//赠送金额

                    // The card sales column sums f_commission_money over the same non-positive
                    // records.
                    dr["f_member_card_money"] = vg.Sum(c => c.f_commission_money);

                    this.DataSource.Rows.Add(dr);

                    // Totals for these cells are read back from the row, so they add the rounded
                    // whole numbers. Room cells of 10 and 20, from 10.4 and 20.4, total 30 rather
                    // than 30.8.
                    iCommission1Total += dr[emp_commission_record.EnumFields.f_commission_room.ToString()].ConvertObjectToDecimal();
                    iCommission2Total += dr[emp_commission_record.EnumFields.f_commission_goods.ToString()].ConvertObjectToDecimal();
                    iCommission3Total += dr[emp_commission_record.EnumFields.f_commission_recharge.ToString()].ConvertObjectToDecimal();
                    iCommission4Total += dr[emp_commission_record.EnumFields.f_commission_add_clock.ToString()].ConvertObjectToDecimal();
                    // These four totals use the full-precision locals instead of the f2 text in
                    // the row. A totals cell can therefore differ in the last digit from the sum
                    // of the displayed values.
                    iCommission5Total += f_total_commission_money;
                    iCommission6Total += f_goods_money;
                    iCommission7Total += f_service_money;
                    iCommission8Total += dr[emp_commission_record.EnumFields.i_commission_service_num.ToString()].ConvertObjectToDecimal();
                    iCommission9Total += dr[emp_commission_record.EnumFields.i_goods_num.ToString()].ConvertObjectToDecimal();
                    iCommission10Total += donateTotalMoney;
                    iCommission11Total += dr[emp_commission_record.EnumFields.f_total_commission_money.ToString()].ConvertObjectToDecimal();
                    iCommission12Total += dr["f_member_card_money"].ConvertObjectToDecimal();
                }
                // The loop adds one row per technician, so this holds whenever the list is
                // non-empty. With no technicians, the table keeps its columns but has no rows.
                if (this.DataSource != null && this.DataSource.Rows.Count > 0)
                {
                    // The totals row gets a blank number, 合计 as its name and each total in its
                    // column. Only the commission-performance total is formatted f2; the others go
                    // in as raw decimals.
                    DataRow dr = DataSource.NewRow();
                    dr[emp_staff_info.EnumFields.v_no.ToString()] = "";
                    dr[emp_staff_info.EnumFields.v_name.ToString()] = "合计";
                    dr[emp_commission_record.EnumFields.f_commission_room.ToString()] = iCommission1Total;
                    dr[emp_commission_record.EnumFields.f_commission_goods.ToString()] = iCommission2Total;
                    dr[emp_commission_record.EnumFields.f_commission_recharge.ToString()] = iCommission3Total;
                    dr[emp_commission_record.EnumFields.f_commission_add_clock.ToString()] = iCommission4Total;//加钟提成
                    dr[emp_commission_record.EnumFields.f_commission_money.ToString()] = iCommission5Total.ToString("f2");
                    dr[emp_commission_record.EnumFields.f_goods_money.ToString()] = iCommission6Total;
                    dr[emp_commission_record.EnumFields.f_all_consump_price.ToString()] = iCommission7Total;
                    dr[emp_commission_record.EnumFields.i_commission_service_num.ToString()] = iCommission8Total;
                    dr[emp_commission_record.EnumFields.i_goods_num.ToString()] = iCommission9Total;
                    dr[emp_commission_record.EnumFields.i_service_num.ToString()] = iCommission10Total;//充值赠送
                    dr[emp_commission_record.EnumFields.f_total_commission_money.ToString()] = iCommission11Total;
                    dr["f_member_card_money"] = iCommission12Total;
                    DataSource.Rows.Add(dr);
                }
            }
        }
    }
}
