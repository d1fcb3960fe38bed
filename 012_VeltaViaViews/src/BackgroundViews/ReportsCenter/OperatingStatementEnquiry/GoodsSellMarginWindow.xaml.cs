/*
 * Drives the goods gross-margin report window. The window binds to itself, sets the date pickers
 * and goods-type list on load, and then turns each bill_order_item in m_billItemLists into a
 * DataGridGoodsSellMargin row with derived cost, margin and margin percentage. Rows live in
 * GoodsSellMarginDataList, which is cleared and rebuilt on load and on every search click.
 * Exporting saves the grid's contents and writes a log entry naming the current user.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// GoodsSellMarginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GoodsSellMarginWindow : WindowBase
    {
        /// <summary>
        /// 商品毛利
        /// </summary>
        public GoodsSellMarginWindow()
        {
            InitializeComponent();
            // Makes bindings in the XAML resolve against this window's own properties, such as
            // GoodsSellMarginDataList and SelectGoodsTypeData.
            this.DataContext = this;
        }
        //商品类型
        public base_goods_type SelectGoodsTypeData
        {
            get { return _SelectGoodsTypeData; }
            set
            {
                _SelectGoodsTypeData = value;
                this.OnPropertyChanged("SelectGoodsTypeData");
            }
        }
        private base_goods_type _SelectGoodsTypeData = new base_goods_type();
        /// <summary>
        /// 要导出的数据
        /// </summary>
        public ObservableCollection<DataGridGoodsSellMargin> GoodsSellMarginDataList
        {
            get { return _GoodsSellMarginDataList; }
            set
            {
                _GoodsSellMarginDataList = value;
                this.OnPropertyChanged("GoodsSellMarginDataList");
            }
        }
        private ObservableCollection<DataGridGoodsSellMargin> _GoodsSellMarginDataList = new ObservableCollection<DataGridGoodsSellMargin>(); 

        #region 加载数据
        /// <summary>
        /// 载入UI数据空间对象
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The range starts at midnight today and ends at the current moment.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;  
    
            LoadCategoryDatas();
            LoadDatas();
        }

        /// <summary>
        /// 获取药品分类显示
        /// </summary>
        void LoadCategoryDatas()
        {
            // The argument 1 is passed unchanged; the returned list becomes the combo box items
            // directly.
            List<base_goods_type> tempList = GoodsManagement.Instance.GetTypeModelList(1);
            ZenrarenComboBoxGoodsType.ItemsSource = tempList;
        }
        #endregion

        #region 数据导出
        /// <summary>
        /// 导出关键字搜索查询得到List
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonExPrint_Click(object sender, RoutedEventArgs e)
        {
            ExportDataHelper.ExportDataGridSaveAs(true, ZenrarenDataGrid, null);

            // 日志记录

            string strLoggerMessage = string.Format("{0}使用工号{1} 导出“商品毛利”一次", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("商品毛利", strLoggerMessage, 0);
        }
        #endregion

        #region 搜索
        /// <summary>
        /// 搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {            
            LoadDatas();
        }       

        #region 加载数据
        /// <summary>
        /// Nothing in this class assigns this list; unless it is filled before Loaded or a search,
        /// the grid stays empty.
        /// </summary>
        public List<bill_order_item> m_billItemLists = null;
        /// <summary>
        /// 加载数据
        /// </summary>
        void LoadDatas()
        {
            // Clears the existing collection in place, so the bound grid sees the removal; even
            // empty input leaves the grid empty.
            GoodsSellMarginDataList.Clear();

            if (m_billItemLists == null ||m_billItemLists.Count == 0)
            {
                return;
            }

            DataGridGoodsSellMargin item = null;
            foreach (var bill in m_billItemLists)
            {
                item = new DataGridGoodsSellMargin();
                item.BillOrderItem = bill;
                // .Value on a null nullable throws InvalidOperationException, so both price and
                // amount must be present.
                item.PurchasePrice = bill.f_purchase_price.Value * bill.f_amount.Value;//进价金额
                item.GrossMargin = (bill.f_total_money - (bill.f_purchase_price * bill.f_amount)).Value;//毛利
                // A null total compares unequal to zero and so reaches the division branch; a zero
                // total takes this branch and avoids dividing by zero.
                if (bill.f_total_money==0)//售价金额
                {
                    item.GrossProfitMargin = 0;
                }
                else
                {
                    item.GrossProfitMargin = item.GrossMargin / bill.f_total_money.Value * 100;//毛利率
                }
                GoodsSellMarginDataList.Add(item);
            }
        }
        #endregion

        #endregion 
    }
}
