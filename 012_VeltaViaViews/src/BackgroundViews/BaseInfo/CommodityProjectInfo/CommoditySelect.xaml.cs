/*
 * Window for ticking which goods get their i_ip_print flag set, browsed by goods type. On load,
 * LoadData builds a type tree from the root type downward, using BuildTree for deeper levels, and
 * selects the root node. A change of tree selection calls LoadGoodsData for that type number.
 * LoadGoodsData refills CommodityDataLists and keeps m_CommodityDataLists as the unfiltered list
 * that OnSearch filters from. SaveChecked writes each listed row's IsChecked back to the stored
 * goods record and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using ElmeVia.Models.Model;
using GarviTro.BLL.GoodsManagement;
using System.Collections.ObjectModel;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo
{
    /// <summary>
    /// CommoditySelect.xaml 的交互逻辑
    /// </summary>
    public partial class CommoditySelect : WindowBase
    {
       /// <summary>
       /// Rows shown in the grid. Loading clears and refills the current collection in place, while
       /// search swaps in a new collection, so the setter's change notification matters only for
       /// search.
       /// </summary>
       public ObservableCollection<CommodityItemInfo> CommodityDataLists
        {
            get
            {
                return _CommodityDataLists;
            }
            set
            {
                _CommodityDataLists = value;

                this.OnPropertyChanged("CommodityDataLists");

            }
        }

        ObservableCollection<CommodityItemInfo> _CommodityDataLists = new ObservableCollection<CommodityItemInfo>();

        public List<CommodityItemInfo> m_SelectItemInfo = new List<CommodityItemInfo>();

        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get
            {
                return _GoodsTypeTreeLists;
            }
            set
            {
                _GoodsTypeTreeLists = value;

                this.OnPropertyChanged("GoodsTypeTreeLists");

            }
        }

        ObservableCollection<TreeViewModel> _GoodsTypeTreeLists;


        public List<GarviTro.base_goods_info> GoodsDataLists
        {
            get
            {
                return _GoodsDataLists;
            }
            set
            {
                _GoodsDataLists = value;

                this.OnPropertyChanged("GoodsDataLists");

            }
        }

        List<GarviTro.base_goods_info> _GoodsDataLists;

        /// <summary>
        /// Shown while goods load; every exit path of the dispatched load work sets it back to
        /// Collapsed.
        /// </summary>
        public Visibility IsBusyVisibility
        {

            get { return _IsBusyVisibility; }

            set
            {

                _IsBusyVisibility = value;

                this.OnPropertyChanged("IsBusyVisibility");
            }

        }


        Visibility _IsBusyVisibility;

        string CurrentGoodsTypeNo { get; set; }

        /// <summary>
        /// Full result of the last goods load, kept apart from the displayed rows so that each
        /// search filters the complete list rather than the previous search result.
        /// </summary>
        public ObservableCollection<CommodityItemInfo> m_CommodityDataLists;

        public CommoditySelect()
        {
            InitializeComponent();

            // Null until the first load finishes, which makes OnSearch return early.
            m_CommodityDataLists = null;

        }

        #region 自定义方法

        private delegate void Delegates();

        /// <summary>
        /// 加载商品数据信息
        /// </summary>
        private void LoadGoodsData(string strType)
        {
            // The background task only queues work on the dispatcher, so the goods query and the
            // row building both run on the UI thread. The outer catch therefore sees only failures
            // to queue that work.
            this.IsBusyVisibility = Visibility.Visible;

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {


                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {



                        try
                        {
                        // After a load and before any search, this is the same collection as
                        // m_CommodityDataLists, so clearing it also empties the saved full list
                        // until the loop refills it.
                        CommodityDataLists.Clear();



                        List<base_goods_info> goodsInfoLists = null;
                        //获取商品数据

                        if (String.IsNullOrEmpty(strType))
                        {

                            // An empty or null type number loads goods of every type.
                            goodsInfoLists = GoodsManagement.Instance.GetGoodsModelList();

                        }
                        else
                        {

                            goodsInfoLists = GoodsManagement.Instance.GetGoodsModelList(strType, "");

                        }



                        // On no goods the grid stays empty and m_CommodityDataLists points at the
                        // empty list, so search finds nothing to filter.
                        if (goodsInfoLists == null || goodsInfoLists.Count == 0)
                        {
                            m_CommodityDataLists = CommodityDataLists;
                            this.IsBusyVisibility = Visibility.Collapsed;

                            return;
                        }

                        CommodityItemInfo item = null;

                        foreach (base_goods_info goodsData in goodsInfoLists)
                        {
                            item = new CommodityItemInfo();
                            item.pk = goodsData.pk;
                            item.v_no = goodsData.v_no;
                            item.v_name = goodsData.v_name;
                            item.v_code = goodsData.v_code;
                            item.v_short_code = goodsData.v_short_code;
                            item.v_unit_name = goodsData.v_unit_name;
                            item.v_type_name = goodsData.v_type_name;
                            item.v_specis = goodsData.v_specis;
                            item.v_barcode = goodsData.v_barcode;
                            item.i_ip_print = goodsData.i_ip_print;
                            // Only a value of exactly 1 pre-ticks the row; 0 or 2, for example,
                            // leave IsChecked at its default of false.
                            if (goodsData.i_ip_print == 1)
                            {
                                item.IsChecked = true;
                            }

                            CommodityDataLists.Add(item);
                        }

                        // Both fields now refer to one collection, until the next search replaces
                        // CommodityDataLists.
                        m_CommodityDataLists = CommodityDataLists;

                        this.IsBusyVisibility = Visibility.Collapsed;
                        }
                        catch (Exception ex)
                        {
                            this.IsBusyVisibility = Visibility.Collapsed;
                            // The inner exception's message is logged when there is one, since it
                            // usually names the underlying cause.
                            string exMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                            LogHelper.WriteErrorLog(this.GetType(), "加载商品数据发生错误，错误信息：" + exMsg, ex);
                        }
                    }));

                }
                catch (Exception ex)
                {
                    this.IsBusyVisibility = Visibility.Collapsed;
                    string exMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "加载商品数据发生错误，错误信息：" + exMsg, ex);
                }
            });
        }

        /// <summary>
        /// 载入商品类型数据
        /// </summary>
        private void LoadData()
        {

            System.Threading.Tasks.Task.Factory.StartNew(new Action(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {


                    LogHelper.WriteInfoLog(this.GetType(), "调用载入方法");
                    try
                    {
                        //商品类型树
                        base_goods_type goodsType = GoodsManagement.Instance
                        .GetGoodsTypeModelList().Where(j => j.v_parent_no == "0" && j.i_type == 1)
                        .FirstOrDefault();


                        List<base_goods_type> goodsTypes = GoodsManagement.Instance.GetGoodsTypeModelList();
                        // Assigned before the root check, so the view is bound to an empty tree
                        // when no root is found.
                        GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                        if (goodsType != null)
                        {

                            var goodsTypeTreeModel = new TreeViewModel();
                            goodsTypeTreeModel.Name = goodsType.v_name;
                            goodsTypeTreeModel.No = goodsType.v_no;
                            goodsTypeTreeModel.Pk = goodsType.pk;
                            goodsTypeTreeModel.TreeMode = goodsType;
                            goodsTypeTreeModel.ChildList = new ObservableCollection<TreeViewModel>();
                            // Only types with i_type 1 become nodes. Children at any depth below
                            // the first level are added by BuildTree, which recurses once for each
                            // child.
                            foreach (var item in goodsTypes.Where(e => e.v_parent_no == goodsType.v_no && e.i_type == 1).ToList())
                            {
                                var childrenNode = new TreeViewModel();
                                childrenNode.Name = item.v_name;
                                childrenNode.No = item.v_no;
                                childrenNode.Pk = item.pk;
                                childrenNode.TreeMode = item;
                                childrenNode.ChildList = new ObservableCollection<TreeViewModel>();
                                goodsTypeTreeModel.ChildList.Add(childrenNode);
                                BuildTree(item, goodsTypes, childrenNode);
                            }
                            GoodsTypeTreeLists.Add(goodsTypeTreeModel);

                            //默认选中第一项
                            GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        string exMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        LogHelper.WriteErrorLog(this.GetType(), "加载商品类别数据发生错误，错误信息：" + exMsg, ex);
                    }


                    LogHelper.WriteInfoLog(this.GetType(), "调用载入方法完成");
                }));

            }));
        }

        /// <summary>
        /// 加载树
        /// </summary>
        private void BuildTree(base_goods_type goodsTypeInfo, List<base_goods_type> goodsTypes, TreeViewModel parentTreeNode)
        {
            // Finds the direct children of goodsTypeInfo in the flat type list. Recursion stops at
            // types that have no matching children.
            var children = goodsTypes.Where(e => e.v_parent_no == goodsTypeInfo.v_no && e.i_type == 1);
            if (children != null)
            {
                foreach (var item in children.ToList())
                {
                    var childrenNode = new TreeViewModel();
                    childrenNode.Name = item.v_name;
                    childrenNode.No = item.v_no;
                    childrenNode.Pk = item.pk;
                    childrenNode.TreeMode = item;
                    childrenNode.ChildList = new ObservableCollection<TreeViewModel>();

                    parentTreeNode.ChildList.Add(childrenNode);

                    BuildTree(item, goodsTypes, childrenNode);
                }
            }
        }
        #endregion

        #region 事件
        //窗口载入事件
        private void CommoditySelect_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            try
            {
                bool chk = false;
                ZenrarenCheckBox cb = sender as ZenrarenCheckBox;
                if (cb != null)
                {
                    chk = cb.IsChecked.Value;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            foreach (CommodityItemInfo item in this.CommodityDataLists)
            {

                    item.IsChecked =false;
            }
            // Items.Refresh is needed because the IsChecked setter raises no change notification,
            // so the grid would not otherwise redraw the checkboxes.
            tzxDataGrid.Items.Refresh();
        }

        //行选中改变事件
        private void TzxDataGridExx_GoodsCheked(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox cb = sender as ZenrarenCheckBox;
            if (cb != null)
            {
                cb.IsChecked = true;
            }

            // Ticks every row in the displayed list, not only the row whose checkbox raised the
            // event.
            foreach (CommodityItemInfo item in this.CommodityDataLists)
                
            {
                 item.IsChecked = true;
            }
            tzxDataGrid.Items.Refresh();
        }

        /// <summary>
        /// 保存商品选中信息
        /// </summary>
        private void SaveChecked(object sender, RoutedEventArgs e)
        {
            base_goods_info goodsInfo = null;
            // Only the rows currently displayed are saved. After a search, goods that the filter
            // hid keep their stored flag.
            foreach (CommodityItemInfo item in this.CommodityDataLists)
            {
                // Each record is fetched fresh by pk so that only i_ip_print changes. A pk that no
                // longer resolves to a record is skipped.
                goodsInfo = GoodsManagement.Instance.GetGoodsModel(item.pk);
                if (goodsInfo != null)
                {
                    goodsInfo.i_ip_print = item.IsChecked == true ? 1 : 0;
                    GoodsManagement.Instance.UpdateGoods(goodsInfo);
                }

            }

            // The window closes after saving, even when the list is empty.
            this.Close();

        }

        //树节点选中改变事件
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewModel goodsTree = this.treeGoodsType.SelectedItem as TreeViewModel;

            if (goodsTree == null)
            {
                return;
            }
            // Selecting a node reloads the goods for that type, which also drops any active search
            // filter.
            this.CurrentGoodsTypeNo = goodsTree.No;

           
                LoadGoodsData(goodsTree.No);
            
        }

        private void OnSearch(object sender, SearchEventArgs e)
        {
            // Search does nothing until a load has produced at least one goods row.
            if(this.m_CommodityDataLists ==null || m_CommodityDataLists.Count ==0) return;
            var searchTxt = this.tzxTextBoxExSearch.Text;
            // Contains is case-sensitive. Empty search text matches every row that has at least
            // one of these four fields non-null, which in practice restores the full list.
            IEnumerable<CommodityItemInfo> query = m_CommodityDataLists.Where(m => (m.v_name != null && m.v_name.Contains(searchTxt))
                || (m.v_short_code != null && m.v_short_code.Contains(searchTxt)) || (m.v_no != null && m.v_no.Contains(searchTxt)) || (m.v_barcode != null && m.v_barcode.Contains(searchTxt)));

            // A new collection is bound here while m_CommodityDataLists stays unchanged. For
            // example, searching "ab" and then "a" filters the full list both times.
            this.CommodityDataLists = new ObservableCollection<CommodityItemInfo>(query);

        }
        #endregion
    }
}
