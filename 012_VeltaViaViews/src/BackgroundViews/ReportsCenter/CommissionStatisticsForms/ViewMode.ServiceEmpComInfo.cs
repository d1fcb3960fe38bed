/*
 * Builds an employee commission report for a date range as two header rows and a DataTable. It
 * reads the service item list and the commission records, keeping only one hand number's records
 * when one is given. It then lays out number and name, three columns per service item and three
 * total columns, in the same order in headers1 and DataSource. Each employee from
 * GetJSEmployeeInfoModelLists becomes one row of per-item sums from that employee's records, with
 * row totals at the end.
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
    /// <summary>
    /// ViewMode 的摘要说明
    /// </summary>
    public partial class ViewMode : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 当前人员提成记录查询
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="handNo"></param>
        public void ServiceEmpComInfo(DateTime start, DateTime end, string handNo)
        {
            // Both header lists and the table are rebuilt on every call, so a new query replaces
            // the previous report instead of adding to it.
            headers1 = new List<HeaderTemplate>();
            headers0 = new List<HeaderTemplate>();


            var serverList = GoodsManagement.Instance.GetServiceItemModelList();//获取项目服务列表

            var quaryResult = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(start, end, 0).ToList();//调用当前提成库查询接口 返回当前次数

            // A null or empty handNo keeps every record in the range.
            if (!string.IsNullOrEmpty(handNo))
            {
                quaryResult = quaryResult.Where(o => o.v_hand_no == handNo).ToList();//如果点击选中某个工程

            }
            // headers0 is the upper header row: a span of 2 over number and name, a span of 3 over
            // each service item's three columns and a span of 3 over the totals, matching the
            // headers1 layout built below.
            this.headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 2, HeaderName = "工号" });
            foreach (var temp in serverList)
            {
                this.headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 3, HeaderName = temp.v_name });
            }
            this.headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 3, HeaderName = "合计" });
            //添加钟数表头

            this.headers1.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 0, PropertyName = "v_no", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "工号" });
            this.headers1.Add(new HeaderTemplate() { ColmunIndex = 1, ColmunSpan = 0, PropertyName = "1", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "姓名" });
            var index = 0;
            var colmunIndex = 2;
            //添加  钟 钟 钟
            //单项目多列
            // Colmun Index 为 0 1 为工号和姓名，
            this.DataSource = new DataTable();
            this.DataSource.Columns.Add("v_no");
            this.DataSource.Columns.Add("1");
            // Each pass uses i, i+1 and i+2, and the loop step adds one more, so i advances by
            // three per item. With two items the bound is 7, so passes start at 2 and 5 and fill
            // columns 2 to 7. With no items the bound is 1 and nothing is added.
            for (int i = 2; i < serverList.Count * 3 + 2 - 1; i++)
            {
                //钟数


                this.headers1.Add(new HeaderTemplate() { ColmunIndex = i, ColmunSpan = 0, PropertyName = i.ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "钟数" });

                // Columns are named by their position as text, so each column's DataTable ordinal
                // equals its name, which lets the row loop below write cells by integer position.
                DataSource.Columns.Add(i.ToString());

                i++;
                //单牌
                this.headers1.Add(new HeaderTemplate() { ColmunIndex = i, ColmunSpan = 0, PropertyName = i.ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "单牌" });

                DataSource.Columns.Add(i.ToString());

                i++;

                //双牌
                this.headers1.Add(new HeaderTemplate() { ColmunIndex = i, ColmunSpan = 0, PropertyName = i.ToString(), ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "双牌" });

                DataSource.Columns.Add(i.ToString());

                colmunIndex = i + 1;
                index++;
            }
            // colmunIndex holds the index after the last per-item column from the loop. If serverList
            // is empty the loop never runs and it stays 2.
            this.headers1.Add(new HeaderTemplate() { ColmunIndex = colmunIndex++, ColmunSpan = 0, PropertyName = "total_mark", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "钟数" });
            this.headers1.Add(new HeaderTemplate() { ColmunIndex = colmunIndex++, ColmunSpan = 0, PropertyName = "total_simple", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "单牌" });
            this.headers1.Add(new HeaderTemplate() { ColmunIndex = colmunIndex++, ColmunSpan = 0, PropertyName = "total_double", ColmunUnitType = "Text", ColmunWidth = 1, HeaderName = "双牌" });

            DataSource.Columns.Add("total_mark");
            DataSource.Columns.Add("total_simple");
            DataSource.Columns.Add("total_double");

            var rlist = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);



            List<emp_commission_record> tempList = new List<emp_commission_record>();
            // With no employees the table keeps its columns but gets no rows.
            if (rlist != null && rlist.Count > 0)
            {
                int tempNum = 0, totalMark = 0;
                decimal tempFMoney = 0m, totalFMoney = 0m, tempFMoney2 = 0m, totalFMoney2 = 0;
                foreach (var temp in rlist)
                {
                    // Narrowing to this employee's records once keeps the per-cell queries below
                    // from scanning the whole result.
                    tempList = quaryResult.Where(o => o.v_staff_no == temp.v_no).ToList();
                    var nRow = this.DataSource.NewRow();
                    nRow["v_no"] = temp.v_no;
                    nRow["1"] = temp.v_name;
                    // These totals are declared outside the employee loop, so they must be reset
                    // here, or each row would carry the sums of earlier employees.
                    totalMark = 0;
                    totalFMoney = 0;
                    totalFMoney2 = 0;
                    index = 0;
                    // Same bound and step as the column loop, so i visits the same ordinals.
                    for (int i = 2; i < serverList.Count * 3 + 2 - 1; i++)
                    {
                        // The three sums share one filter on record type, employee and service
                        // item number; with no matching records all three cells get 0.
                        tempNum = Convert.ToInt32(tempList.Where(o => o.c_type == (index % 3 + 1).ToString() && o.v_staff_no == temp.v_no && o.v_server_no == serverList[index / 3].v_no).Sum(o => o.n_clock_count));
                        tempFMoney = tempList.Where(o => o.c_type == (index % 3 + 1).ToString() && o.v_staff_no == temp.v_no && o.v_server_no == serverList[index / 3].v_no).Sum(o => o.n_single_commission);

                        tempFMoney2 = tempList.Where(o => o.c_type == (index % 3 + 1).ToString() && o.v_staff_no == temp.v_no && o.v_server_no == serverList[index / 3].v_no).Sum(o => o.n_double_commission);

                        // Writing by ordinal matches the column named i.ToString() because number
                        // and name occupy ordinals 0 and 1.
                        nRow[i] = tempNum;
                        totalMark += tempNum;


                        i++;
                        nRow[i] = tempFMoney;
                        totalFMoney += tempFMoney;

                        i++;
                        nRow[i] = tempFMoney2;
                        totalFMoney2 += tempFMoney2;

                        // index moves by three per item, in step with the column position, so
                        // at each pass index / 3 is the current item's place in serverList.
                        index += 3;
                    }

                    nRow["total_mark"] = totalMark;
                    nRow["total_simple"] = totalFMoney;
                    nRow["total_double"] = totalFMoney2;
                    DataSource.Rows.Add(nRow);
                }

            }

        }
    }
}
