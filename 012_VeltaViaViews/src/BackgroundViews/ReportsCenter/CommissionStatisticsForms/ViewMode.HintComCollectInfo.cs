/*
 * Builds a commission summary grid for a date range, made of two header rows and a DataTable with
 * one row per employee. Commission records that have a goods name are grouped by staff number and
 * name. Each group gets a spanning top header and three numeric columns, followed by three total
 * columns and a row sum. headers0 and headers1 are cleared and DataSource is replaced on every
 * call. Each headers1 PropertyName equals a DataSource column name, which is how the headers line
 * up with the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using VeltaVia.Models.DataGrids;
using VeltaVia.Modules.ResourceManager;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using System.ComponentModel;


namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    public partial class ViewMode : INotifyPropertyChanged
    {
        /// <summary>
        /// 综合汇总（年/月/日） 数据获取
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void HintComCollectInfo(DateTime start, DateTime end)
        {
            #region   头部月分类
            headers0.Clear();
            headers1.Clear();
            //统计员工数据
            var userlst = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            // Records without a goods name are dropped here, so they appear in no group and in no
            // sum.
            var commissionRecord = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(start, end, 0).Where(t => t.v_goods_name != null).ToList();
            // Each distinct staff number and name pair becomes one group, and its position in this
            // list fixes its block of three columns.
            var groups = commissionRecord.GroupBy(a => new { a.v_staff_no, a.v_staff_name }).Select(a=>a.Key).ToList();
            headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 2, HeaderName = Constants.Hintitems });
            foreach (var item in groups)
            {
                var model = commissionRecord.FirstOrDefault(a => a.v_staff_no == item.v_staff_no && a.v_staff_name == item.v_staff_name);
                // The group's top header spans its three columns and takes the goods name of the
                // group's first record. The lookup cannot miss, because every group key came from
                // commissionRecord.
                headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 3, HeaderName = model.v_goods_name});
            }
            headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 3, HeaderName = Constants.Hintskl });
            //合并结束
            //头部月分类
            //默认列
            DataSource = new DataTable();
            DataSource.Columns.Add("v_no");
            DataSource.Columns.Add("v_name");
            headers1.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 0, PropertyName = "v_no", ColmunUnitType = "*", ColmunWidth = 1, HeaderName = Constants.Hintguid });
            headers1.Add(new HeaderTemplate() { ColmunIndex = 1, ColmunSpan = 0, PropertyName = "v_name".ToString(), ColmunUnitType = "*", ColmunWidth = 1, HeaderName = Constants.Hintemployeeguid });
            int lastIndex = 1;
            for (int s = 0; s < groups.Count; s++)
            {
                // Group s owns the columns named and indexed 2+3s, 3+3s and 4+3s, so with two
                // groups these are 2,3,4 and 5,6,7. Because v_no and v_name are added first, each
                // name also equals the column's ordinal, which the row loop relies on when it
                // writes newrow[i].
                headers1.Add(new HeaderTemplate() { ColmunIndex = (2 + s * 3), ColmunSpan = 0, PropertyName = (2 + (s * 3)).ToString(), ColmunUnitType = "*", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("PaySalaryGridMenu_ClosingaccountAmount", "") });
                DataSource.Columns.Add((2 + (s * 3)).ToString());
                headers1.Add(new HeaderTemplate() { ColmunIndex = (3 + s * 3), ColmunSpan = 0, PropertyName = (3 + (s * 3)).ToString(), ColmunUnitType = "*", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("PaySalaryGridMenu_PaidinAmount", "") });
                DataSource.Columns.Add((3 + (s * 3)).ToString());
                headers1.Add(new HeaderTemplate() { ColmunIndex = (4 + s * 3), ColmunSpan = 0, PropertyName = (4 + (s * 3)).ToString(), ColmunUnitType = "*", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("PaySalaryGridMenu_StaffSallaryRemark", "") });
                DataSource.Columns.Add((4 + (s * 3)).ToString());
                lastIndex = 4 + s * 3;
            }
            headers1.Add(new HeaderTemplate() { ColmunIndex = lastIndex++, ColmunSpan = 0, PropertyName = "v_2", ColmunUnitType = "*", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("PaySalaryGridMenu_ClosingaccountAmount", "") });
            headers1.Add(new HeaderTemplate() { ColmunIndex = lastIndex++, ColmunSpan = 0, PropertyName = "v_3", ColmunUnitType = "*", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("PaySalaryGridMenu_PaidinAmount", "") });
            headers1.Add(new HeaderTemplate() { ColmunIndex = lastIndex++, ColmunSpan = 0, PropertyName = "v_4", ColmunUnitType = "*", ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("PaySalaryGridMenu_StaffSallaryRemark", "") });
            headers1.Add(new HeaderTemplate() { ColmunIndex = lastIndex++, ColmunSpan = 0, PropertyName = "rowsum", ColmunUnitType = "*", ColmunWidth = 1, HeaderName = Constants.HintSum });


            // The total columns are added after all group columns, so with two groups v_2 sits at
            // ordinal 8.
            DataSource.Columns.Add("v_2");
            DataSource.Columns.Add("v_3");
            DataSource.Columns.Add("v_4");
            DataSource.Columns.Add("rowsum");
            var commissionList = new List<emp_commission_record>();
            // With no employees, the table keeps its columns but gets no rows.
            if (userlst != null && userlst.Count > 0)
            {
                DataRow newrow = null;
                int val1;
                int val2;
                int val3;
                int sum2 = 0;
                int sum3 = 0;
                int sum4 = 0;

                foreach (var x in userlst)
                {
                    // Only this employee's own records are kept, so in the loop below every group
                    // with a different staff number sums to zero.
                    commissionList = commissionRecord.Where(a => a.v_staff_no == x.v_no).ToList();
                    newrow = DataSource.NewRow();
                    newrow["v_no"] = x.v_no;
                    newrow["v_name"] = x.v_name;
                    sum2 = 0; sum3 = 0; sum4 = 0;
                    int groupIndex = 0;
                    // i advances by three per pass (twice inside the body and once by the for)
                    // while groupIndex advances by one, so with two groups the passes start at i=2
                    // and i=5.
                    for (int i = 2; i < groups.Count * 3 + 2; i++)
                    {
                        var group = groups[groupIndex];
                        // The three sums are commssionValue, clearedValue and notClearValue, in
                        // that order. Each is converted to int before it is stored and added to
                        // the running totals.
                        val1 = Convert.ToInt32(commissionList.Where(a => a.v_staff_no == group.v_staff_no && a.v_staff_name == group.v_staff_name).Sum(a => a.commssionValue));
                        val2 = Convert.ToInt32(commissionList.Where(a => a.v_staff_no == group.v_staff_no && a.v_staff_name == group.v_staff_name).Sum(a => a.clearedValue));
                        val3 = Convert.ToInt32(commissionList.Where(a => a.v_staff_no == group.v_staff_no && a.v_staff_name == group.v_staff_name).Sum(a => a.notClearValue));
                        newrow[i] = val1;
                        sum2 += val1;
                        i++;
                        newrow[i] = val2;
                        sum3 += val2;
                        i++;
                        newrow[i] = val3;
                        sum4 += val3;
                        groupIndex++;
                    }
                    // v_2, v_3 and v_4 hold each kind of amount summed across all groups, and
                    // rowsum adds those three together.
                    newrow["v_2"] = sum2;
                    newrow["v_3"] = sum3;
                    newrow["v_4"] = sum4;
                    newrow["rowsum"] = sum2 + sum3 + sum4;
                    DataSource.Rows.Add(newrow);
                }
            }
            #endregion
        }
    }
}
