/*
 * Totals the window's commission records for display: SetValue sums the number, money and
 * actual_commission of every record in CommissionRecordDataLists and writes each sum to a label as
 * two-decimal text. The list must be assigned before SetValue runs; an empty list shows 0.00.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmpStatementReport.xaml 的交互逻辑
    /// </summary>
    public partial class EmpStatementReport : WindowBase
    {
        #region 对 外 公 开 访 问

        /// <summary>
        /// 设置列表
        /// </summary>
        public ObservableCollection<emp_commission_record> CommissionRecordDataLists { get; set; }

        #endregion

        #region 内 部 方 法

        /// <summary>
        /// 设置值
        /// </summary>
        private void SetValue()
        {
            // 合计
            labelNumber.Content = CommissionRecordDataLists.Sum(x => x.number).ToString("f2");
            // Money values of 10.5 and 2.25 display as 12.75.
            labelMoney.Content = CommissionRecordDataLists.Sum(x => x.money).ToString("f2");
            // Each Sum enumerates the collection again.
            labelTotalMoney.Content = CommissionRecordDataLists.Sum(x => x.actual_commission).ToString("f2");
        } 

        #endregion
    }
}
