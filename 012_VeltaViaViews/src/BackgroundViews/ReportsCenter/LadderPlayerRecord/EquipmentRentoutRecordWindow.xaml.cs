/*
 * Lists equipment rental records for a chosen time range and shows their count and total price. On
 * load the two date pickers are adjusted through MarketingTime and a first query runs. Each query
 * fetches the orders in the range that have i_status 2, then gathers the equipment records for
 * each order number. It narrows them by the search text and writes the totals to two labels.
 * Search, export and print handlers reuse EquipmentRecordsList and the grid it fills.
 */
using NPOI.HSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Labels;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;
using GarviTro.BLL.BillsManagement;
using System.Data;
using ElmeVia.Modules.MarketingTimeHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.LadderPlayerRecord
{
    /// <summary>
    /// EquipmentRentoutRecordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EquipmentRentoutRecordWindow : WindowBase
    {
        #region —— 变量区域 ——

        /// <summary>
        /// 装备信息集合
        /// </summary>
        List<base_equipment_record> _equipmentRecordsList = new List<base_equipment_record>();

        #endregion


        #region —— 属性区域 ——

        /// <summary>
        /// 装备信息集合
        /// </summary>
        public List<base_equipment_record> EquipmentRecordsList
        {
            get { return _equipmentRecordsList; }
            // The setter raises OnPropertyChanged, so bindings see a change only when a new list
            // is assigned, not when the existing list is modified.
            set { _equipmentRecordsList = value; OnPropertyChanged("EquipmentRecordsList"); }
        }

        #endregion


        /// <summary>
        /// 构造函数
        /// </summary>
        public EquipmentRentoutRecordWindow()
        {
            InitializeComponent();
        }


        #region —— 操作方法区域 ——

        /// <summary>
        /// 窗体加载
        /// </summary>
        private void WdiowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The start picker passes true and the end picker passes false to MarketingTime, so
            // the first query uses the adjusted range.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            QueryEquipmentRentoutRecord();
        }

        /// <summary>
        ///  查询记录
        /// </summary>
        private void QueryEquipmentRentoutRecord()
        {
            // The list is cleared before the range check, so an invalid range returns with an
            // empty list.
            EquipmentRecordsList = new List<base_equipment_record>();
            // textQuery is cast to the WPF TextBox to read its Text.
            string assetNo = ((System.Windows.Controls.TextBox)textQuery).Text;
            // 获得所有订单记录信息
            List<base_equipment_record> tempEquipRecordsList = new List<base_equipment_record>();

            DateTime begintime = dtpStartDate.SelectedDateTime;
            DateTime endtime = dtpEndDate.SelectedDateTime;
            // A start later than the end shows a notice and returns without querying.
            if (begintime > endtime) { MessageBoxHelper.NoticeMessage("结束时间不能小于开始时间", "提示"); return; }
            else
            {
                // Only orders in the range with i_status 2 are kept, and each one causes its own
                // GetEquipmentRecordModelList call by v_no.
                List<bill_order_data> returnOrders = BillsManager.Instance.GetTimeBillOrderDataModelList(begintime, endtime).Where(e => e.i_status == 2).ToList();
                if (returnOrders != null && returnOrders.Count > 0)
                {
                    foreach (var ordi in returnOrders)
                    {
                        List<base_equipment_record> list = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(ordi.v_no);
                        if (list != null && list.Count > 0)
                            tempEquipRecordsList.AddRange(list);
                    }
                }
                EquipmentRecordsList = tempEquipRecordsList;
                // The filter is skipped when the box is empty or still shows its hint text.
                // Contains is case-sensitive, so "A1" matches the order number "XA12" but "a1"
                // does not.
                if (!string.IsNullOrEmpty(assetNo) && assetNo != "请输入单号或名称")
                {
                    EquipmentRecordsList = tempEquipRecordsList.Where(e => e.v_dd_no.Contains(assetNo) || e.v_equipment_name.Contains(assetNo)).ToList();
                }

                if (EquipmentRecordsList != null && EquipmentRecordsList.Count > 0)
                {
                    labTotalNum.Content = EquipmentRecordsList.Count();
                    // A null price counts as 0 in the total, so prices 12.5 and null display as
                    // "12.50".
                    labTotalMoney.Content = EquipmentRecordsList.Sum(e => e.f_price.GetValueOrDefault()).ToString("0.00") ;

                }
                else
                {
                    labTotalNum.Content = "0";
                    labTotalMoney.Content = "0.00";
                }
            }
        }

        /// <summary>
        /// 查询记录
        /// </summary>
        private void bt_SearchClick(object sender, RoutedEventArgs e)
        {
            QueryEquipmentRentoutRecord();
        }

        /// <summary>
        /// 导出报表
        /// </summary>
        private void ExportForm(object sender, RoutedEventArgs e)
        {
            // The rows currently shown in dataGrid are exported.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, null);
        }

        /// <summary>
        /// 打印报表
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string strTitle = this.Title;
            // Printing stops with a notice when there are no records; otherwise the window title
            // becomes the report title and the selected range becomes the subtitle.
            if (EquipmentRecordsList == null || EquipmentRecordsList.Count == 0) { MessageBoxHelper.NoticeMessage("没有可打印的记录!", "提示"); return; }
            string strWhereEx = "";
            strWhereEx = "检索时间过滤范围：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            strWhereEx += " 至 " + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            PrintReportManager.PrintDataTableForA4(dataGrid, strTitle, strWhereEx, "", false, true);
        }


        #endregion
    }
}
