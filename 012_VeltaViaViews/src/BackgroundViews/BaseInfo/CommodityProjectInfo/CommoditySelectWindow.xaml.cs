/*
 * Lets the user pick stock-managed goods from a category tree and collects the picks into
 * GoodsDic. When the window loads, the category tree is built from the goods types, and its first
 * node is selected. Each selection change reloads the grid rows for that category through
 * AlsLoading. The search box filters those loaded rows. Goods whose pk is in the list passed to
 * the constructor appear as locked base rows, and confirming adds only the other checked rows
 * before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using QuaviNex.Log;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Models.Model;
using VeltaVia.ViewModel;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo
{
    /// <summary>
    /// CommoditySelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CommoditySelectWindow : WindowBase
    {
        #region Properties
        /// <summary>
        /// Rows currently shown in the grid; the search handler replaces this with a new
        /// collection, so the setter's change notice is what rebinds the view.
        /// </summary>
        private ObservableCollection<DataGridSelectModel> commodityDataLists = new ObservableCollection<DataGridSelectModel>();

        public ObservableCollection<DataGridSelectModel> CommodityDataLists
        {
            get { return commodityDataLists; }
            set
            {
                commodityDataLists = value;
                this.OnPropertyChanged("CommodityDataLists");
            }
        }
        
        private ObservableCollection<TreeViewModel> goodsTypeTreeLists;

        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return goodsTypeTreeLists; }
            set
            {
                goodsTypeTreeLists = value;
                this.OnPropertyChanged("GoodsTypeTreeLists");
            }
        }
        


        /// <summary>
        /// Full row set of the selected category; search filters from this, so it must hold the
        /// same row objects the grid shows for check states to carry across searches.
        /// </summary>
        public ObservableCollection<DataGridSelectModel> mItemInfoList = new ObservableCollection<DataGridSelectModel>();

        private List<base_goods_info> goodsDataLists;

        public List<base_goods_info> GoodsDataLists
        {
            get { return goodsDataLists; }
            set
            {
                goodsDataLists = value;
                this.OnPropertyChanged("GoodsDataLists");
            }
        }

        private Visibility isBusyVisibility;

        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set { isBusyVisibility = value; this.OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// Pks of goods already chosen elsewhere; rows with these pks are shown checked and marked
        /// IsBase so the bulk buttons and confirm skip them.
        /// </summary>
        private List<int> readOlySItmesList = new List<int>();

        /// <summary>
        /// Result of the window, keyed by goods pk so a row added twice is stored once; it is only
        /// ever added to, never cleared here.
        /// </summary>
        public Dictionary<int,base_goods_info> GoodsDic = new Dictionary<int,base_goods_info>();
        #endregion
        public CommoditySelectWindow()
        {
            InitializeComponent();
        }

        public CommoditySelectWindow(List<int> sList)
            : this()
        {
            // The caller's list is held by reference, so clearing it on confirm also empties the
            // caller's own list.
            readOlySItmesList = sList;
        }

        #region Methods

        /// <summary>
        /// 加载显示商品列表
        /// </summary>
        /// <param name="goodstype"></param>
        private void AlsLoading(string goodstype)
        {
            // Every exit path inside the dispatched body sets this back to Collapsed, including
            // the empty-result and exception paths.
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The whole body, including the goods queries, is queued onto the UI thread,
                    // so the outer catch only sees failures in queuing it.
                    base.Dispatcher.BeginInvoke((Action)delegate
                    {
                        try
                        {
                        CommodityDataLists.Clear();
                        mItemInfoList.Clear();


                        List<base_goods_info> gslist = null;
                        // An empty category number loads all goods; otherwise the query is
                        // narrowed to that category.
                        if (string.IsNullOrEmpty(goodstype))
                        {
                            gslist = GoodsManagement.Instance.GetGoodsModelList();
                        }
                        else
                        { 
                             gslist = GoodsManagement.Instance.GetGoodsModelList(goodstype, "");
                        }
                         

                        if (gslist != null && gslist.Count > 0)
                        {
                            // Only goods with i_manage_inv equal to 1 are offered, so a category
                            // whose goods all have another value shows an empty grid.
                            gslist = gslist.Where(e => e.i_manage_inv == 1).ToList();
                        }

                        // The grids were already cleared above, so this early return leaves both
                        // lists empty.
                        if (gslist == null || gslist.Count == 0)
                        {
                            IsBusyVisibility = Visibility.Collapsed;
                            return;
                        }

                        DataGridSelectModel temp = null;
                        foreach (var item in gslist)
                        {
                            temp = new DataGridSelectModel();
                            // Rows are rebuilt on each load, so checks made in an earlier category
                            // are not kept; only base rows come back checked.
                            if (readOlySItmesList.Contains(item.pk))
                            {
                                temp.IsBase = true;
                                temp.IsChecked = true;
                            }
                            else
                            {
                                temp.IsChecked = false;
                            }
                            
                            temp.GoodsModel = item;
                           
                            CommodityDataLists.Add(temp);
                            // mItemInfoList is refilled on each category change and holds the rows
                            // of the current category for search.
                            mItemInfoList.Add(temp);
                        }

                        IsBusyVisibility = Visibility.Collapsed;
                        }
                        catch (Exception ex)
                        {
                            IsBusyVisibility = Visibility.Collapsed;
                            string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                            LogHelper.WriteErrorLog(this.GetType(), "加载商品管理失败" + errMsg, ex);
                        }
                    });
                }
                catch (Exception ex)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "加载商品管理失败" + errMsg, ex);
                }
            });
        }

        #endregion

        #region EventHandlers
        private void ZenrarenWindowBaseEx_Loaded(object sender, RoutedEventArgs e)
        {
           
            // Focuses the search box so typing can start before the tree has finished loading.
            this.zenrarenTextBoxExSearch.Select();


            // The task only hands the tree build back to the dispatcher through LoadTypeTree, so
            // Loadtree itself runs on the UI thread.
            Task.Factory.StartNew(() => LoadTypeTree());

        }

        private delegate void LoadTree();
        private void LoadTypeTree()
        {
            this.Dispatcher.BeginInvoke(new LoadTree(Loadtree));
        }

        private void Loadtree()
        {
            LogHelper.WriteInfoLog(this.GetType(), "加载商品分类树--开始");
            try
            {
                // The root is the first type with parent number "0" and i_type 1; any further such
                // roots are not added to the tree.
                base_goods_type typeTemp = GoodsManagement.Instance.GetGoodsTypeModelList().Where(e => e.v_parent_no == "0" && e.i_type.GetValueOrDefault() == 1).FirstOrDefault();
                // The flat list of all i_type 1 categories, which CircularRingLoop searches for
                // each node's children.
                List<base_goods_type> tempList = GoodsManagement.Instance.GetGoodsTypeModelList().Where(e => e.i_type.GetValueOrDefault() == 1).ToList();
                GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (null != typeTemp)
                {
                    TreeViewModel tempViewModel = new TreeViewModel();
                    tempViewModel.Name = typeTemp.v_name;
                    tempViewModel.No = typeTemp.v_no;
                    tempViewModel.Pk = typeTemp.pk;
                    tempViewModel.TreeMode = typeTemp;
                    tempViewModel.ChildList = new ObservableCollection<TreeViewModel>();

                    // Fills the root's ChildList recursively before the root is added, so the
                    // bound tree receives a complete hierarchy.
                    CircularRingLoop(typeTemp, tempList, tempViewModel);

                    GoodsTypeTreeLists.Add(tempViewModel);

                    // Marks the only top node as selected so that a category is chosen without a
                    // user click.
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }


            }
            catch (Exception ex)
            {
                string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载商品分类树--报错：" + errMsg, ex);
            }

            LogHelper.WriteInfoLog(this.GetType(), "加载商品分类树--结束");


        }


        /// <summary>
        /// Builds the subtree depth-first: for a parent with v_no "01", each type whose v_parent_no
        /// is "01" becomes a child node, and then the same search runs with that child's v_no.
        /// </summary>
        private void CircularRingLoop(base_goods_type parent, List<base_goods_type> ts, TreeViewModel temp)
        {
            List<base_goods_type> stemp = ts.Where(e => e.v_parent_no == parent.v_no).ToList();
            TreeViewModel tempViewModel1 = null;
            foreach (var item in stemp)
            {
                tempViewModel1 = new TreeViewModel();
                tempViewModel1.Name = item.v_name;
                tempViewModel1.No = item.v_no;
                tempViewModel1.Pk = item.pk;
                tempViewModel1.TreeMode = item;
                tempViewModel1.ChildList = new ObservableCollection<TreeViewModel>();
                temp.ChildList.Add(tempViewModel1);
                CircularRingLoop(item, ts, tempViewModel1);
            }
        }

        private string goodtType = "";
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            TreeViewModel tempModel = treeGoodsType.SelectedItem as TreeViewModel;
            // A null or non-TreeViewModel selection leaves the grid unchanged.
            if (null == tempModel) return;

            goodtType = tempModel.No;
            AlsLoading(tempModel.No);
        }

        /// <summary>
        /// Base rows keep their check; every other visible row is unchecked, and rows hidden by a
        /// search are not touched.
        /// </summary>
        private void btn_Reset_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in CommodityDataLists)
            {
                if (!item.IsBase)
                { 
                    item.IsChecked = false;
                }
            }
        }

        private void btn_Select_Click(object sender, RoutedEventArgs e)
        {
            // Checks only the rows currently visible, so after a search this selects just the
            // matches.
            foreach (var item in CommodityDataLists)
            {
                if (!item.IsBase)
                {
                    item.IsChecked = true;
                }
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // The preselected list is emptied only when the window closes.
            if (CommodityDataLists == null || CommodityDataLists.Count == 0)  return;

            foreach (var item in CommodityDataLists)
            {
                // Only visible rows are read, so a checked row hidden by the current search is not
                // collected.
                if (item.IsChecked && !item.IsBase)
                {
                    if (item.GoodsModel != null)
                    {
                        // Prevents a duplicate key error when confirm is pressed again after the
                        // user declined to exit.
                        if (!GoodsDic.ContainsKey(item.GoodsModel.pk))
                        {
                            GoodsDic.Add(item.GoodsModel.pk, item.GoodsModel);
                        }
                    }
                }
            }

            // Also true when only base rows are checked, since those are never added.
            if (GoodsDic.Count == 0)
            {
                bool isExit = MessageBoxHelper.ShowSelectMsgBox("未选择该商品，是否退出？", "提示");
                // Declining keeps the window open with the current selections intact.
                if (!isExit)
                {
                    return;
                }
            }
            readOlySItmesList.Clear();
            this.Close();
        }

        private void zenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Before any category has loaded rows, searching does nothing.
            if (mItemInfoList == null || mItemInfoList.Count == 0) return;

            string serchParameter = zenrarenTextBoxExSearch.Text;

            
            // Search filters the loaded category list rather than the current grid, so an earlier
            // search does not narrow the next one.
            var tempList = mItemInfoList.ToList();
            CommodityDataLists.Clear();
            // The match is a case-sensitive substring test on name, short code, number or barcode;
            // null short code and barcode count as empty, and an empty search text matches every
            // row, which restores the full category list.
            IEnumerable<DataGridSelectModel> allDataExamples = tempList.Where(e => e.GoodsModel.v_name.Contains(serchParameter) || (e.GoodsModel.v_short_code ?? "").Contains(serchParameter) || e.GoodsModel.v_no.Contains(serchParameter) || (e.GoodsModel.v_barcode ?? "").Contains(serchParameter));
            CommodityDataLists = new ObservableCollection<DataGridSelectModel>(allDataExamples);
            // A single hit is auto-checked, so a scanned barcode matching one item selects it
            // directly, unless it is a base row.
            if (CommodityDataLists != null && CommodityDataLists.Count == 1)
            {
                foreach (var item in CommodityDataLists)
                {
                    if (!item.IsBase)
                    {
                        item.IsChecked = true;
                    }
                }
            }
        }

        #endregion


    }

    /// <summary>
    /// One grid row that pairs a goods record with its check state; every setter raises a change
    /// notice so the grid updates in place.
    /// </summary>
    public class DataGridSelectModel : ViewModelBase
    {
        private bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; this.OnPropertyChanged("IsChecked"); }
        }

        private base_goods_info goodsModel;

        public base_goods_info GoodsModel
        {
            get { return goodsModel; }
            set { goodsModel = value; this.OnPropertyChanged("GoodsModel"); }
        }


        /// <summary>
        /// True for goods preselected through the constructor's list; such rows start checked and
        /// are skipped by reset, select-all and confirm.
        /// </summary>
        private bool _isBase;

        public bool IsBase
        {
            get { return _isBase; }
            set { _isBase = value; this.OnPropertyChanged("IsBase"); }
        }

        public DataGridSelectModel()
        {
            
        }

    }
}
