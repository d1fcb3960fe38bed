/*
 * Builds a per-employee salesman commission report for a date range as a DataTable plus two rows
 * of column header descriptors for a grid. EmpSalesmanComInfo keeps only salesman-type commission
 * records and finds each distinct goods id and name pair. It gives each pair a quantity column and
 * a commission column, then adds two total columns. It then writes one row per employee with
 * per-goods sums and row totals. Headers0 and Headers1 must already be assigned before the call
 * because it clears them, and DataSource is replaced by a new table on each call. Only
 * IsBusyVisibility raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Models.DataGrids;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    public partial class ViewMode : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name when any handler is attached. The
        /// IsBusyVisibility setter is the only caller shown.
        /// </summary>
        public void OnPropertyChanged(String propertyName) {
            if (PropertyChanged != null)

                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private Visibility isBusyVisibility;

        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        private List<HeaderTemplate> headers0;

        public List<HeaderTemplate> Headers0
        {
            get { return headers0; }
            set { headers0 = value; }
        }
        private List<HeaderTemplate> headers1;

        public List<HeaderTemplate> Headers1
        {
            get { return headers1; }
            set { headers1 = value; }
        }

        private DataTable dataSource;

        public DataTable DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        /// <summary>
        /// start and end go straight to the record query. All further filtering, grouping and
        /// summing happens in memory here.
        /// </summary>
        public void EmpSalesmanComInfo(DateTime start,DateTime end) {
            Headers0.Clear();
            Headers1.Clear();
            List<emp_staff_info> list = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
            List<emp_commission_record> records = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(
                start,
                end,
                0);
            // v_id_type is compared as text against the numeric value of the Salesman enum member
            // converted to a string.
            records = records.Where(X => X.v_id_type == ((int)enCommissionType.Salesman).ToString()).ToList();
            // Groups yield the distinct goods pairs in order of first appearance. That order fixes
            // the header order and which result entry each column pair reads from later.
            var result = (from o in records group o by new { o.i_goods_pk, o.v_goods_name } into g
                          select new {
                              i_goods_pk = g.Key.i_goods_pk,
                              v_goods_name = g.Key.v_goods_name
                          }).ToList();
            //表头初始化
            Headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 2, HeaderName = "人员信息" });
            foreach (var item in result)
            {
                // Rows are matched on the same id and name pair, so two names sharing one id
                // each receive only their own totals.
                var sample= records.FirstOrDefault(X => X.i_goods_pk == item.i_goods_pk && X.v_goods_name == item.v_goods_name);
                Headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 2, HeaderName = sample.v_goods_name.Replace("按摩技师提成统计之","") });
            }
            Headers0.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 2, HeaderName = "统计数据" });

            DataSource = new DataTable();
            DataSource.Columns.Add("v_no");
            DataSource.Columns.Add("v_name");
            Headers1.Add(new HeaderTemplate { ColmunIndex = 0, ColmunSpan = 0, PropertyName = "v_no", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "编       号" });
            Headers1.Add(new HeaderTemplate { ColmunIndex = 1, ColmunSpan = 0, PropertyName = "v_name".ToString(), ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "姓       名" });
            int count = 1;
            // index advances by two per pass, through the loop increment and the inner index++. So
            // goods k gets quantity column 2+2k and commission column 3+2k; with 2 goods that is
            // 2,3 and 4,5.
            for (int index = 2; index < result.Count * 2 + 2; index++)
            {
                Headers1.Add(new HeaderTemplate { ColmunIndex = index, ColmunSpan = 0, PropertyName = index.ToString(), ColmunUnitType = "Auto", ColmunWidth = 1, HeaderName = "数量" });
                // Each column is named after its own position, because v_no and v_name take
                // positions 0 and 1. That is why dataRow[i] by ordinal later hits the column named
                // i.
                DataSource.Columns.Add(index.ToString());
                index++;
                Headers1.Add(new HeaderTemplate { ColmunIndex = index, ColmunSpan = 0, PropertyName = index.ToString(), ColmunUnitType = "Auto", ColmunWidth = 1, HeaderName = "总提成" });
                DataSource.Columns.Add(index.ToString());
                // count ends on the last per-goods column index. When there are no goods the loop
                // never runs, count stays 1, and the two total headers take indices 2 and 3.
                count = index;
            }
            // The total headers take the indices after count, so with 3 goods the quantity total
            // gets index 8 and the commission total gets 9.
            Headers1.Add(new HeaderTemplate { ColmunIndex = ++count, ColmunSpan = 0, PropertyName ="v_sell_num", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "合计数量" });
            Headers1.Add(new HeaderTemplate { ColmunIndex = ++count, ColmunSpan = 0, PropertyName = "f_money", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "合计提成" });
            DataSource.Columns.Add("v_sell_num");
            DataSource.Columns.Add("f_money");

            List<emp_commission_record> records1 = new List<emp_commission_record>();
            // With no employees the table keeps its columns but gets no rows.
            if (list != null&&list.Count>0) {
                DataRow dataRow = null;
                int number = 0;
                int totalNumber = 0;
                decimal sum = 0;
                decimal sum1 = 0;
                foreach (var item in list) {
                    // Every employee gets a row even with no matching records; their cells then
                    // hold 0.
                    records1 = records.Where(X => X.i_staff_pk == item.pk).ToList();
                    dataRow = DataSource.NewRow();
                    dataRow["v_no"] = item.v_no;
                    dataRow["v_name"] = item.v_name;
                    totalNumber = 0;
                    sum = 0;
                    int goodsIndex = 0;
                    // Same two-step walk as the header loop, with goodsIndex selecting result
                    // entry i/2-1; for example, i=4 reads result[1].
                    for (int i = 2; i < result.Count * 2 + 2; i++) {

                        number = Convert.ToInt32(records1.Where(X => X.i_goods_pk == result[goodsIndex].i_goods_pk && X.v_goods_name == result[goodsIndex].v_goods_name).Sum(X => X.v_sell_num));
                        // A null f_money counts as 0, while the quantity above is the summed
                        // v_sell_num converted to int.
                        sum1 = records1.Where(X => X.i_goods_pk == result[goodsIndex].i_goods_pk && X.v_goods_name == result[goodsIndex].v_goods_name).Sum(X => X.f_money ?? 0);
                        dataRow[i] = number;
                        totalNumber += number;
                        i++;
                        dataRow[i] = sum1;
                        sum += sum1;
                        goodsIndex++;
                    }
                    // Totals across all goods for this employee. totalNumber and sum are reset
                    // before the goods loop, so nothing carries over between employees.
                    dataRow["v_sell_num"] = totalNumber;
                    dataRow["f_money"] = sum;
                    DataSource.Rows.Add(dataRow);
                }
            }

        }
    }
}
