/*
 * Builds a two-row header layout and a DataTable of per-employee commission totals for the month
 * that contains the given date. Two sets of commission records are loaded, both starting on the
 * first of that month but ending on different days, and each set is filtered on a different field.
 * The distinct (v_good_no, v_commiss_sub_type) pairs of each set become one block of dynamic
 * columns. headers0 holds the band headers, whose spans must match each block's width, and
 * headers1 holds the per-column headers bound by PropertyName. Each employee then gets one row
 * with per-product sums, followed by two total columns after each block.
 */
using System;
using System.Data;
using System.Linq;
using System.ComponentModel;
using VeltaVia.Models.DataGrids;
using System.Collections.Generic;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms

{
    public partial class ViewMode : INotifyPropertyChanged
    {
        public void ComCollectInfo(DateTime dateTime)
        {
            // Parsing the "yyyy-MM" text back drops the day and the time, giving midnight on the
            // first of the month. StartTimeNow below reaches the same value another way.
            DateTime DateTimeQutil = Convert.ToDateTime(dateTime.ToString("yyyy-MM"));
            DateTime DateTime牌 = dateTime.AddMonths(1);
            // This is one month ahead minus one day, with the time cut off. A date on the 15th
            // ends this range on the 14th of the next month.
            DateTime EndTimeQueue = Convert.ToDateTime(DateTime牌.AddDays(-1).ToString("yyyy-MM-dd"));

            //本月
            DateTime StartTimeNow = Convert.ToDateTime(dateTime.ToString("yyyy-MM-01"));
            // The second range runs from the first of the month to the given day itself, with the
            // time stripped.
            DateTime EndTimeNow = Convert.ToDateTime(dateTime.ToString("yyyy-MM-dd"));

           // Both header lists are shared state, so they are emptied first; otherwise each call
           // would append to the previous layout.
           headers0.Clear();
           headers1.Clear();

            List<emp_staff_info> JSEmployeeInfoModels = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists();

            // The same fetch is used for both ranges, and the trailing 0 is passed unchanged to
            // each call.
            List<emp_commission_record> lastvCommissionRecord =
               GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(DateTimeQutil, EndTimeQueue, 0);

            List<emp_commission_record> nowvCommissionRecord =
                GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(StartTimeNow, EndTimeNow, 0);


            // The wider-range set keeps one sub type, while the to-date set keeps one commission
            // type.
            lastvCommissionRecord = lastvCommissionRecord.Where(d => d.v_commiss_sub_type == (int)GarviTro.Data.csEnum.CommSubType.固定公式资产分钟设置计算).ToList();
            nowvCommissionRecord = nowvCommissionRecord.Where(d => d.v_commiss_type == (int)GarviTro.Data.csEnum.EmpCommissionOrigType.台钟点钟服务).ToList();
                //按照产品号 分类  然后选择其中一个产品
                var ListcommissComProductGoodsNo = nowvCommissionRecord.GroupBy(d => new { d.v_good_no, d.v_commiss_sub_type }).Select(g => g.Key).ToList();

                // ListcommissComProductGoodsNo comes from the to-date set and drives the first
                // dynamic block. nowGoodsNo comes from the wider-range set and drives the second
                // block.
                var nowGoodsNo = lastvCommissionRecord.GroupBy(d => new { d.v_good_no, d.v_commiss_sub_type }).Select(g => g.Key).ToList();

            // Band headers are laid out in insertion order: two base columns, the first block, two
            // totals, the second block, then two more totals.
            headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 2, HeaderName = "本月工时提成统计" });

            // An empty block still gets a one-column band, matching the single placeholder column
            // added for it below.
            if (ListcommissComProductGoodsNo == null || ListcommissComProductGoodsNo.Count == 0)
            {
                headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 1, HeaderName = "上月工时提成" });
            }
            else
            {
                headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = ListcommissComProductGoodsNo.Count, HeaderName = "上月工时提成" });
            }

            headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 2, HeaderName = "上月小时占比统计" });
            if (nowGoodsNo == null || nowGoodsNo.Count == 0)
            {
                headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 1, HeaderName = "本月点钟项目" });
            }
            else
            {
                headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = nowGoodsNo.Count, HeaderName = "本月点钟项目" });
            }

            headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 2, HeaderName = "本月小时占比统计" });

            // A new table replaces the previous one on every call.
            DataSource = new DataTable();
            #region 添加 基本列
            DataSource.Columns.Add("Numb");
            DataSource.Columns.Add("Name");

            // The base headers bind to the Numb and Name table columns through PropertyName.
            headers1.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 0, PropertyName = "Numb", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "工号" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 1, ColmunSpan = 0, PropertyName = "Name".ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "姓名" });
            #endregion

            #region 添加列项
            int j = 0;
            int k = 2;
            emp_commission_record changeCommissionGoodInfo = null;

            //判断上月是否有任何数据
            //有数据添加相应的列
            for (int i = 2; i < ListcommissComProductGoodsNo.Count + 2; i++)
            {
                // Goods columns are named after their position in the table, starting at 2 after
                // Numb and Name. This lets the rows fill them later with the integer indexer. The
                // lookup cannot miss, because each key came from the same list.
                changeCommissionGoodInfo = nowvCommissionRecord.FirstOrDefault(d => d.v_good_no == ListcommissComProductGoodsNo[j].v_good_no && d.v_commiss_sub_type == ListcommissComProductGoodsNo[j].v_commiss_sub_type);

                headers1.Add(new HeaderTemplate() { ColmunIndex = i, ColmunSpan = 0, PropertyName = i.ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = changeCommissionGoodInfo.v_goods_name });
                DataSource.Columns.Add(i.ToString());
                k = i;
                j++;

            }


            // spanTown is the first block's width, or 1 when the placeholder is used. The second
            // loop's upper bound depends on it.
            decimal spanTown;
            //第一列填写总计列
            if (ListcommissComProductGoodsNo == null || ListcommissComProductGoodsNo.Count == 0)
            {
                headers1.Add(new HeaderTemplate() { ColmunIndex = 2, ColmunSpan = 0, PropertyName = 2.ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "总提成时钟" });
                DataSource.Columns.Add(2.ToString());
                spanTown = 1;
            }
            else
            {
                spanTown = ListcommissComProductGoodsNo.Count;
            }
            // ColmunIndex takes k before the increment, so after these two headers k sits two past
            // its old value.
            headers1.Add(new HeaderTemplate() { ColmunIndex = k++, ColmunSpan = 0, PropertyName = "Total", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "上月总时达" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = k++, ColmunSpan = 0, PropertyName = "TotalAmount", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "上月总费用" });

            DataSource.Columns.Add("Total");
            DataSource.Columns.Add("TotalAmount");
            //继续添加第二个话，本月
            k++;
            j = 0;
            // As an example, with 2 first-block keys and 3 second-block keys the columns run Numb,
            // Name, "2", "3", Total, TotalAmount. The loop then starts at k = 6 and stops before 4
            // + 3 + 2 = 9, adding "6" to "8" at matching positions. With an empty first block the
            // columns run "2", Total, TotalAmount, and k starts at 5.
            for (int i = k; i < 4 + nowGoodsNo.Count + spanTown; i++)
            {
                // The header text comes from the wider-range set, which is where this key was
                // taken from.
                changeCommissionGoodInfo = lastvCommissionRecord.FirstOrDefault(d => d.v_good_no == nowGoodsNo[j].v_good_no && d.v_commiss_sub_type == nowGoodsNo[j].v_commiss_sub_type);

                headers1.Add(new HeaderTemplate() { ColmunIndex = i, ColmunSpan = 0, PropertyName = i.ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = changeCommissionGoodInfo.v_goods_name });
                DataSource.Columns.Add(i.ToString());
                k = i;
                j++;

            }


            // When the second block is empty the loop never runs, and k still holds the first free
            // position. The placeholder column takes that position as both its index and its name.
            if (nowGoodsNo == null || nowGoodsNo.Count == 0)
            {
                //第一列填写总计列
                headers1.Add(new HeaderTemplate() { ColmunIndex = k, ColmunSpan = 0, PropertyName = k.ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "上月总费用" });
                DataSource.Columns.Add(k.ToString());
            }
            // Total2 and TotalAmount2 close the second block as the last two table columns.
            headers1.Add(new HeaderTemplate() { ColmunIndex = k++, ColmunSpan = 0, PropertyName = "Total2", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "工资时数" });
            headers1.Add(new HeaderTemplate() { ColmunIndex = k++, ColmunSpan = 0, PropertyName = "TotalAmount2", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "工资日均" });

            DataSource.Columns.Add("Total2");
            DataSource.Columns.Add("TotalAmount2");
            #endregion

            //每个员工提成明细
            List<emp_commission_record> employeeCommListModels = new List<GarviTro.emp_commission_record>();

            // With no employees the table keeps its columns but gets no rows.
            if (JSEmployeeInfoModels != null && JSEmployeeInfoModels.Count > 0)
            {
                DataRow dr = null;
                int ShnagyueTotal = 0;
                decimal ShangyueA = 0; decimal Shangyueb=0;
                int BenyueTotal = 0;
                decimal ShnagyueTotalA = 0;
                foreach (emp_staff_info staff in JSEmployeeInfoModels)
                {
                    employeeCommListModels = nowvCommissionRecord.Where(d => d.v_staff_no == staff.v_no).ToList();

                    dr = DataSource.NewRow();
                    dr["Numb"] = staff.v_no;
                    dr["Name"] = staff.v_name;
                    // The totals are reset for each employee so that one row's sums do not carry
                    // into the next.
                    ShnagyueTotal = 0;Shangyueb = 0;BenyueTotal = 0;ShnagyueTotalA = 0;
                    j = 0;
                    k = 2;

                    for (int i = 2; i < ListcommissComProductGoodsNo.Count + 2; i++)
                    {
                        // Each cell holds the summed commiss_qty for one product key. Each key's
                        // commiss_min_qty sum is converted to int on its own before it is added to
                        // the minute total.
                        ShangyueA= employeeCommListModels.Where(d => d.v_good_no == ListcommissComProductGoodsNo[j].v_good_no && d.v_commiss_sub_type == ListcommissComProductGoodsNo[j].v_commiss_sub_type).Sum(d => d.commiss_qty);
                        ShnagyueTotal = ShnagyueTotal + Convert.ToInt32(employeeCommListModels.Where(d => d.v_good_no == ListcommissComProductGoodsNo[j].v_good_no && d.v_commiss_sub_type == ListcommissComProductGoodsNo[j].v_commiss_sub_type).Sum(d => d.commiss_min_qty));
                        Shangyueb += ShangyueA;

                        dr[i] = ShangyueA;
                        j++;
                        k = i;
                    }

                    // When the first block is empty, placeholder column 2 gets an empty string
                    // instead of a number.
                    if (ListcommissComProductGoodsNo == null || ListcommissComProductGoodsNo.Count == 0)
                    {
                        dr[2] = "";
                    }
                    dr["Total"] = ShnagyueTotal;
                    dr["TotalAmount"] = Shangyueb;
                    // This skips past Total and TotalAmount. k was the last goods position (or 2
                    // for the placeholder), so adding 3 lands on the first second-block position,
                    // the same start the header loop used.
                    k += 3;

                    j = 0;
                    //继续添加第“本月”相应的列

                    employeeCommListModels = lastvCommissionRecord.Where(d => d.v_staff_no == staff.v_no
                          && d.v_commiss_type == (int)GarviTro.Data.csEnum.EmpCommissionOrigType.台钟点钟服务).ToList();

                    // The second block reads the wider-range records, now also limited to the
                    // commission type used for the to-date set. A column whose key appears only
                    // with other types therefore shows 0.
                    for (int i = k; i < 4 + nowGoodsNo.Count + spanTown; i++)
                    {
                        ShangyueA = employeeCommListModels.Where(d => d.v_good_no == nowGoodsNo[j].v_good_no && d.v_commiss_sub_type == nowGoodsNo[j].v_commiss_sub_type).Sum(d => d.commiss_qty);
                        BenyueTotal = BenyueTotal + Convert.ToInt32(employeeCommListModels.Where(d => d.v_good_no == nowGoodsNo[j].v_good_no && d.v_commiss_sub_type == nowGoodsNo[j].v_commiss_sub_type).Sum(d => d.commiss_min_qty));
                        ShnagyueTotalA += ShangyueA;

                        dr[i] = ShangyueA;
                        j++;
                    }

                    // k is not advanced inside the second loop, so when that block is empty it
                    // still points at the placeholder column.
                    if (nowGoodsNo == null || nowGoodsNo.Count == 0)
                    {
                        dr[k] = "";
                    }
                    dr["Total2"] = BenyueTotal;
                    dr["TotalAmount2"] = ShnagyueTotalA;

                    // Each employee gets a row even with no matching records; in that case the
                    // product cells and totals are 0.
                    DataSource.Rows.Add(dr);
                }
            }
        }
    }
}
