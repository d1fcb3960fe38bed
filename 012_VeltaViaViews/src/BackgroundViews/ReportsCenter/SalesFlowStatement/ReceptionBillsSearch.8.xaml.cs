/*
 * Recomputes the summary labels from allDataGridItemWater, then rebuilds the grid and item-sales
 * collections from the current data.
 */
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Remoting.Contexts;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls;
using FenteTia.Template;
using GarviTro;
using System.Collections.ObjectModel;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// 前厅账单查询
    /// </summary>
    public partial class ReceptionBillsSearch
    {
        #region 页面事件
        /// <summary>
        /// 更新合计与列表数据
        /// </summary>
        private void QueryClick()
        {
            // Only rows whose IsSingle is false count toward total sales: rows with SalesPrice 10
            // (IsSingle false) and 5 (IsSingle true) give 10, and an empty list gives 0.
            this.labelsTotalSales.Content = this.allDataGridItemWater.Where(e => e.IsSingle == false).Sum(e => e.SalesPrice);
            // A null amount counts as zero, so a row missing RoomMoney leaves the total unchanged.
            this.labelsTotalSalesAmount.Content = this.allDataGridItemWater.Sum(e=>e.RoomMoney ?? 0);
            this.labelsTotalPeople.Content = this.allDataGridItemWater.Sum(e=>e.PeopleNum ?? 0);
            this.labelsTotalRoomMoney.Content = this.allDataGridItemWater.Sum(e => e.RoomMoney ?? 0);
            // Each paid total adds every row, counting a null paid amount as zero.
            this.labelsTotalJsMoney.Content = this.allDataGridItemWater.Sum(e=>e.PaidRoomMoney ?? 0);
            this.labelsTotalFwfMoney.Content = this.allDataGridItemWater.Sum(e=>e.PaidWaterFeeMoney ?? 0);
            this.labelsTotalZjMoney.Content = this.allDataGridItemWater.Sum(e=>e.PaidCtMoney ?? 0);
            this.labelsTotalZjxfMoney.Content = this.allDataGridItemWater.Sum(e=>e.PaidCtConsumeMoney ?? 0);
            this.labelsTotalQcczMoney.Content = this.allDataGridItemWater.Sum(e=>e.PaidChargeConsumeMoney ?? 0);
            // The grid gets a new collection filled from allDataGridItemWater now, so later
            // additions to that list show only after the next call.
            this.CategoryDataLists = new ObservableCollection<DataGridItemWater>(this.allDataGridItemWater);
            // Item sales are copied from ItemSalesTable as it stands when the query runs; later
            // changes to it do not reach this list.
            this.ItemSalesList = new ObservableCollection<ItemSalesModel>(this.ItemSalesTable);
        }
        #endregion
    }
}
