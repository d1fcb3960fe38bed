/*
 * Builds a per-employee commission report for a date range as a DataTable with two header rows: a
 * band of group titles and a row of column titles. Records of service classification 2 or 5 are
 * kept only when their s_id matches a product type, and are ordered by the type's sort number,
 * which fixes the product column order. Each product gets six columns named by a running number
 * from 2 up, followed by seven summary columns. The headers1 PropertyName values equal the
 * DataTable column names, so each title lines up with its data. Every call clears and refills the
 * shared headers0, headers1 and DataSource.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Models.DataGrids;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    public partial class ViewMode : System.ComponentModel.INotifyPropertyChanged
    {
        //查询
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void HintComCollectInfos(DateTime start, DateTime end)
        {
            // Both header lists are cleared first so that a repeated query does not add a second
            // set of titles to the previous one.
            headers1.Clear();
            headers0.Clear();
            var Get_EmployeeInfoModelList2 = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            List<emp_commission_record> NowEmployeeCommissionData = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(start, end, 0);
            // Only service classifications 2 and 5 take part. Other records are dropped before
            // product matching.
            NowEmployeeCommissionData = NowEmployeeCommissionData.Where(w1 => w1.v_serviceclassify == 2 || w1.v_serviceclassify == 5).ToList();
            // Collects the kept records type by type. Records whose s_id matches no product type
            // never reach it, so they appear in no column or total. When the type list is null or
            // empty this list stays empty, which leaves no product columns and zero sums for every
            // employee.
            List<emp_commission_record> OccessGoodDatas = new List<emp_commission_record>();
            var Get_GoodTypeModelList = GoodsManagement.Instance.GetGoodTypeModelList(0);
            if (Get_GoodTypeModelList != null && Get_GoodTypeModelList.Count > 0)
            {
                // Sorting product types by i_sort_num sets the left-to-right order of the product
                // column groups. The grouping at line 42 keeps the order in which each s_id first
                // appears, and this loop adds records type by type in sorted order.
                Get_GoodTypeModelList = Get_GoodTypeModelList.OrderBy(w => w.i_sort_num).ToList();
                foreach (var Get_GoodTypeModel in Get_GoodTypeModelList)
                {
                    var OccessGoodType = NowEmployeeCommissionData.Where(f1 => f1.s_id == Get_GoodTypeModel.v_no).ToList();
                    if (OccessGoodType != null && OccessGoodType.Count > 0)
                    {
                        OccessGoodDatas.AddRange(OccessGoodType);
                    }
                }
            }
            NowEmployeeCommissionData = OccessGoodDatas;
            // Distinct s_id values in first-seen order. The position of an s_id in this list is
            // its product slot, used by both the header loop and the row loop.
            var CommissionGoodAll = NowEmployeeCommissionData.GroupBy(x => new { s_id = x.s_id }).Select(n1 => new
                                         {
                                             s_id = n1.First().s_id,
                                         }).ToList();
            // The top header row holds group titles. The employee block spans two columns, each
            // product spans six and the summary block spans seven, matching the column counts
            // added below.
            headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 2, HeaderName = "员工信息" });

            for (int Index = 0; Index < CommissionGoodAll.Count; Index++)
            {
                // Every s_id came from these records, so this lookup finds a record. The product
                // title is the goods name of the first record for that s_id.
                var Get_OneGoodName = NowEmployeeCommissionData.FirstOrDefault(w1 => w1.s_id == CommissionGoodAll[Index].s_id);
                headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 6, HeaderName = Get_OneGoodName.v_goods_name });
            }
            headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 7, HeaderName = "综合" });
            // A new table replaces the previous result. Columns colmun0 and colmun1 hold the staff
            // number and name.
            DataSource = new DataTable();
            DataSource.Columns.Add("colmun0");
            DataSource.Columns.Add("colmun1");
            headers1.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 0, PropertyName = "colmun0", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "工号" });
            headers1.Add(new HeaderTemplate { ColmunIndex = 1, ColmunSpan = 0, PropertyName = "colmun1".ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "姓名" });
            int GoodIndex = 0;
            var i2 = 2;
            // Index2 is advanced five times inside the body plus once by the loop, so each pass
            // adds the six columns of one product. With two products the columns are named 2 to
            // 13, and the bound 2*6+2 = 14 stops the loop after the second pass.
            for (int Index2 = 2; Index2 < CommissionGoodAll.Count * 6 + 2; Index2++)
            {
                headers1.Add(new HeaderTemplate { ColmunIndex = Index2, ColmunSpan = 0, PropertyName = (Index2).ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("BaStr49", "次数") });
                DataSource.Columns.Add((Index2).ToString());
                Index2++;
                headers1.Add(new HeaderTemplate { ColmunIndex = Index2, ColmunSpan = 0, PropertyName = (Index2).ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("BaStr48", "总时长(小时)") });
                DataSource.Columns.Add((Index2).ToString());
                Index2++;
                headers1.Add(new HeaderTemplate { ColmunIndex = Index2, ColmunSpan = 0, PropertyName = (Index2).ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("BasStr1126", "提成比例(%)") });
                DataSource.Columns.Add((Index2).ToString());
                Index2++;
                headers1.Add(new HeaderTemplate { ColmunIndex = Index2, ColmunSpan = 0, PropertyName = (Index2).ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "计算方式" });
                DataSource.Columns.Add((Index2).ToString());
                Index2++;
                headers1.Add(new HeaderTemplate { ColmunIndex = Index2, ColmunSpan = 0, PropertyName = (Index2).ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "金额" });
                DataSource.Columns.Add((Index2).ToString());
                Index2++;
                headers1.Add(new HeaderTemplate { ColmunIndex = Index2, ColmunSpan = 0, PropertyName = (Index2).ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "总金额" });
                DataSource.Columns.Add((Index2).ToString());
                // i2 ends one past the last product column, so the summary titles continue the
                // numbering. With two products they take indices 14 to 20; with no products the
                // loop never runs and i2 stays at 2.
                i2 = Index2 + 1;
                GoodIndex++;
            }
            // Summary columns use fixed names instead of numbers. Their PropertyName values must
            // equal the column names added just after, or the grid will not find the data.
            headers1.Add(new HeaderTemplate { ColmunIndex = i2++, ColmunSpan = 0, PropertyName = "i_m_business", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("BaStr49", "次数") });
            headers1.Add(new HeaderTemplate { ColmunIndex = i2++, ColmunSpan = 0, PropertyName = "f_b_business", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("BaStr48", "总时长(小时)") });
            headers1.Add(new HeaderTemplate { ColmunIndex = i2++, ColmunSpan = 0, PropertyName = "F_commission_percent", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("BasStr1126", "提成比例(%)") });
            headers1.Add(new HeaderTemplate { ColmunIndex = i2++, ColmunSpan = 0, PropertyName = "V_calculation_method", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "计算方式" });
            headers1.Add(new HeaderTemplate { ColmunIndex = i2++, ColmunSpan = 0, PropertyName = "commission_money", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "金额" });
            headers1.Add(new HeaderTemplate { ColmunIndex = i2++, ColmunSpan = 0, PropertyName = "commission_all_money", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "总金额" });
            headers1.Add(new HeaderTemplate { ColmunIndex = i2++, ColmunSpan = 0, PropertyName = "commission_total", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "合计" });
            DataSource.Columns.Add("i_m_business");
            DataSource.Columns.Add("f_b_business");
            DataSource.Columns.Add("F_commission_percent");
            DataSource.Columns.Add("V_calculation_method");
            DataSource.Columns.Add("commission_money");
            DataSource.Columns.Add("commission_all_money");
            DataSource.Columns.Add("commission_total");
            var Classify = new List<emp_commission_record>();
            if (Get_EmployeeInfoModelList2 != null && Get_EmployeeInfoModelList2.Count > 0)
            {
                DataRow dataRow = null;
                // sum1, sum2, sum4, sum8, sum10 and sum12 hold one product's figures and are
                // overwritten for each product. sum3, sum5, sum7, sum13, sum9 and sum11 accumulate
                // across products and are reset for each employee.
                int sum1 = 0;
                int sum2 = 0;
                int sum3 = 0;
                int sum4 = 0;
                int sum5 = 0;
                int sum7 = 0;
                int sum8 = 0;
                int sum9 = 0;
                int sum10 = 0;
                int sum11 = 0;
                int sum12 = 0;
                int sum13 = 0;
                // Every employee in the list gets a row. An employee with no matching records
                // still gets one, and all its figure cells are zero.
                foreach (var Get_EmployeeInfoModel in Get_EmployeeInfoModelList2)
                {
                    Classify = NowEmployeeCommissionData.Where(w1 => w1.i_staff_pk == Get_EmployeeInfoModel.pk).ToList();
                    dataRow = DataSource.NewRow();
                    dataRow[("colmun0")] = Get_EmployeeInfoModel.v_no;
                    dataRow[("colmun1")] = Get_EmployeeInfoModel.v_name;
                    sum3 = 0;
                    sum5 = 0;
                    sum7 = 0;
                    sum9 = 0;
                    sum11 = 0;
                    sum13 = 0;
                    // GoodIndex is reset for each employee so the product slot order matches the
                    // header columns built above.
                    GoodIndex = 0;
                    // Same six-step stride as the header loop: one pass writes one product's six
                    // cells under the same numeric column names.
                    for (int CNClassLIndex33 = 2; CNClassLIndex33 < CommissionGoodAll.Count * 6 + 2; CNClassLIndex33++)
                    {
                        // Each figure is the sum over this employee's records for the current
                        // product. Convert.ToInt32 turns it into a whole number, so fractions such
                        // as part hours are not kept.
                        sum1 = Convert.ToInt32(Classify.Where(w => w.s_id == CommissionGoodAll[GoodIndex].s_id).Sum(w1 => w1.i_m_business));
                        sum2 = Convert.ToInt32(Classify.Where(w => w.s_id == CommissionGoodAll[GoodIndex].s_id).Sum(w1 => w1.f_b_business));
                        sum4 = Convert.ToInt32(Classify.Where(w => w.s_id == CommissionGoodAll[GoodIndex].s_id).Sum(w1 => w1.f_commission_percent));
                        sum12 = Convert.ToInt32(Classify.Where(w => w.s_id == CommissionGoodAll[GoodIndex].s_id).Sum(w1 => w1.v_calculation_method));
                        sum8 = Convert.ToInt32(Classify.Where(w => w.s_id == CommissionGoodAll[GoodIndex].s_id).Sum(w1 => w1.commission_money));
                        sum10 = Convert.ToInt32(Classify.Where(w => w.s_id == CommissionGoodAll[GoodIndex].s_id).Sum(w1 => w1.commission_all_money));
                        dataRow[(CNClassLIndex33).ToString()] = sum1;
                        sum3 += sum1;
                        CNClassLIndex33++;
                        dataRow[(CNClassLIndex33).ToString()] = sum2;
                        sum5 += sum2;
                        CNClassLIndex33++;
                        dataRow[(CNClassLIndex33).ToString()] = sum4;
                        sum7 += sum4;
                        CNClassLIndex33++;
                        dataRow[(CNClassLIndex33).ToString()] = sum12;
                        sum13 += sum12;
                        CNClassLIndex33++;
                        dataRow[(CNClassLIndex33).ToString()] = sum8;
                        sum9 += sum8;
                        CNClassLIndex33++;
                        dataRow[(CNClassLIndex33).ToString()] = sum10;
                        sum11 += sum10;
                        GoodIndex++;
                    }
                    dataRow[("i_m_business")] = sum3;
                    dataRow[("f_b_business")] = sum5;
                    dataRow[("F_commission_percent")] = sum7;
                    dataRow[("V_calculation_method")] = sum13;
                    dataRow[("commission_money")] = sum9;
                    dataRow[("commission_all_money")] = sum11;
                    // The overall total adds all six summary figures, including the percent and
                    // calculation method sums. For example, counts 3, hours 5, percent 10, method
                    // 1, amount 200 and total amount 400 give 619.
                    dataRow[("commission_total")] = sum7 + sum5 + sum3 + sum13 + sum11 + sum9;
                    // Each row is added only after all its cells are filled. With an empty or null
                    // employee list the table keeps its columns but has no rows.
                    DataSource.Rows.Add(dataRow);
                }

            }


        }
    }
}
