/*
 * A WPF selection window lets the user pick one service item, goods item or package from a type
 * tree and hands the choice back through m_currentSelectpk. On load it builds the tree: always the
 * service-type root, and, when Isbealone is true, also the goods-type root and a fixed package
 * node. Selecting a tree node dispatches on its ItemType to one of three loaders, each of which
 * clears and refills the bound CommodityDataLists and keeps a reference in m_CommodityDataLists
 * for searching. The search box filters that kept list into a new collection, and the save button
 * copies SelecedGoodsData into m_currentSelectpk before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using FenteTia.Template;
using GarviTro.BLL.GoodsManagement;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using GarviTro;
using System.Windows.Controls;
using System.Windows;
using FenteTia.Controls.TextBoxs;
using System.Threading.Tasks;
using System.Windows.Threading;
using VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo
{
    /// <summary>
    /// ServeCommoditySelect.xaml 的交互逻辑
    /// </summary>
    public partial class ServeCommoditySelect : WindowBase
    {
        private ObservableCollection<CommodityItemInfo> _commodityDataLists;
        /// <summary>
        /// Replacing the whole instance, as the search handler does, raises a change notification
        /// so the list control rebinds; the loaders' in-place Clear and Add rely on the
        /// ObservableCollection's own notifications instead.
        /// </summary>
        public ObservableCollection<CommodityItemInfo> CommodityDataLists
        {
            get { return _commodityDataLists; }
            set
            {
                _commodityDataLists = value;
                OnPropertyChanged("CommodityDataLists");
            }
        }

        private Visibility _isBusyVisibility;
        /// <summary>
        /// Drives the loading mask: each loader sets it visible before starting and collapses it on
        /// success, on an empty result and in its catch block.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        private ObservableCollection<TreeViewModel> _goodsTypeTreeLists;
        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return _goodsTypeTreeLists; }
            set
            {
                _goodsTypeTreeLists = value;
                OnPropertyChanged("GoodsTypeTreeLists");
            }
        }

        private CommodityItemInfo _selecedGoodsData;
        /// <summary>
        /// The row currently chosen in the list; the save button refuses to close while it is null.
        /// </summary>
        public CommodityItemInfo SelecedGoodsData
        {
            get { return _selecedGoodsData; }
            set
            {
                _selecedGoodsData = value;
                OnPropertyChanged("SelecedGoodsData");
            }
        }

        private string _lastselectno = string.Empty;

        /// <summary>
        /// The unfiltered source that searches run against. After a successful load it refers to
        /// the same instance as CommodityDataLists, and it is null when the last load found no
        /// rows, which disables searching.
        /// </summary>
        public ObservableCollection<CommodityItemInfo> m_CommodityDataLists;
        /// <summary>
        /// The window's result: stays null unless the save button runs with a row selected.
        /// </summary>
        public CommodityItemInfo m_currentSelectpk;
        /// <summary>
        /// Read only in the Loaded handler, so it must be set before the window loads to add the
        /// goods and package branches.
        /// </summary>
        public bool Isbealone;

        public ServeCommoditySelect()
        {
            // The bound collections are created before InitializeComponent so they already exist
            // when the XAML is loaded.
            CommodityDataLists = new ObservableCollection<CommodityItemInfo>();
            GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
            m_CommodityDataLists = null;
            m_currentSelectpk = null;
            Isbealone = false;
            InitializeComponent();
        }

        /// <summary>
        /// 查询护理项目出来
        /// </summary>
        /// <param name="typeno"></param>
        private void GetServerItem(string typeno)
        {
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // The outer task waits for this delegate, so the query and the list
                        // filling run on the UI thread and their errors reach the catch below. The
                        // loading mask was set visible before the call and is hidden on every path.
                        CommodityDataLists.Clear();
                        #region
                        List<base_server_item_info> serverItemDatas = null;
                        // An empty or null type number loads every service item; otherwise only
                        // items of that type number are loaded.
                        if (string.IsNullOrEmpty(typeno))
                        {
                            serverItemDatas = GoodsManagement.Instance.GetServiceItemModelList();
                        }
                        else
                        {
                            serverItemDatas = GoodsManagement.Instance.GetServerItemModelList(typeno);
                        }

                        // The list was already cleared above, so an empty result leaves the grid
                        // empty; nulling the search source makes later searches return at once,
                        // and the mask is hidden here because the return skips the code below.
                        if (serverItemDatas == null || serverItemDatas.Count == 0)
                        {
                            this.m_CommodityDataLists = null;
                            IsBusyVisibility = Visibility.Collapsed;
                            return;
                        }

                        CommodityItemInfo commidityInfo = null;
                        foreach (var TempModel in serverItemDatas)
                        {
                            commidityInfo = new CommodityItemInfo();
                            commidityInfo.pk = TempModel.pk;
                            commidityInfo.v_no = TempModel.v_no;
                            commidityInfo.v_name = TempModel.v_name;
                            commidityInfo.v_short_code = TempModel.v_short_code;
                            commidityInfo.v_unit_name = TempModel.v_unit_name;
                            commidityInfo.v_type_name = TempModel.v_type_name;
                            commidityInfo.v_specis = TempModel.v_specis;
                            commidityInfo.v_barcode = TempModel.v_barcode;
                            // The type field tags each row with its origin: 0 for service items
                            // here, 1 for goods and 2 for packages, matching the tree ItemType
                            // that chose the loader.
                            commidityInfo.type = 0;
                            CommodityDataLists.Add(commidityInfo);
                        }

                        // Plain reference assignment, so the search source and the displayed list
                        // are the same collection until a search replaces CommodityDataLists.
                        this.m_CommodityDataLists = CommodityDataLists;
                        IsBusyVisibility = Visibility.Collapsed;

                        #endregion
                    }));
                }
                catch (Exception ex)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    // The inner exception's message is preferred when one exists, since it usually
                    // carries the underlying cause; the full exception is still passed to the log.
                    string sMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "初始化角色数据出现异常。" + sMsg, ex);
                    return;
                }
            });
        }


        /// <summary>
        /// 查询出商品项目
        /// </summary>
        /// <param name="typeno"></param>
        private void GetGoodsInfo(string typeno)
        {
            IsBusyVisibility = Visibility.Visible;
            // Same pattern as GetServerItem: the outer task waits on the UI-thread delegate, so
            // query errors reach the catch below.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        CommodityDataLists.Clear();
                        #region
                        List<base_goods_info> goodData = null;
                        if (string.IsNullOrEmpty(typeno))
                        {
                            goodData = GoodsManagement.Instance.GetGoodsModelList();
                        }
                        else
                        {
                            // Loads goods of the selected type number; an empty or null number
                            // loads all goods instead.
                            goodData = GoodsManagement.Instance.GetGoodsModelList(typeno, "");
                        }

                        if (goodData == null || goodData.Count == 0)
                        {
                            this.m_CommodityDataLists = null;
                            IsBusyVisibility = Visibility.Collapsed;
                            return;
                        }

                        CommodityItemInfo commidityInfo = null;
                        foreach (var TempModel in goodData)
                        {
                            commidityInfo = new CommodityItemInfo();
                            commidityInfo.pk = TempModel.pk;
                            commidityInfo.v_no = TempModel.v_no;
                            commidityInfo.v_name = TempModel.v_name;
                            commidityInfo.v_short_code = TempModel.v_short_code;
                            commidityInfo.v_unit_name = TempModel.v_unit_name;
                            commidityInfo.v_type_name = TempModel.v_type_name;
                            commidityInfo.v_specis = TempModel.v_specis;
                            commidityInfo.v_barcode = TempModel.v_barcode;
                            // Goods rows are tagged 1, matching the goods-type tree nodes.
                            commidityInfo.type = 1;
                            CommodityDataLists.Add(commidityInfo);
                        }

                        this.m_CommodityDataLists = CommodityDataLists;
                        IsBusyVisibility = Visibility.Collapsed;

                        #endregion
                    }));
                }
                catch (Exception ex)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    string sMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "初始化角色数据出现异常。" + sMsg, ex);
                    return;
                }
            });
        }


        /// <summary>
        /// 获取套餐数据
        /// </summary>
        private void GetTaoCan()
        {
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        
                        CommodityDataLists.Clear();
                        #region
                        // No type number is passed, so every package-tree node shows the same
                        // list.
                        List<sale_package_data> bag_datas = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDataModelList(0);
                        if (bag_datas == null || bag_datas.Count == 0)
                        {
                            this.m_CommodityDataLists = null;
                            IsBusyVisibility = Visibility.Collapsed;
                            return;
                        }

                        CommodityItemInfo commidityInfo = null;
                        foreach (var TempModel in bag_datas)
                        {
                            commidityInfo = new CommodityItemInfo();
                            commidityInfo.pk = TempModel.pk;
                            commidityInfo.v_no = TempModel.v_no;
                            commidityInfo.v_name = TempModel.v_name;                            
                            // Packages have no unit, short code or barcode here; the type name is
                            // a fixed label. The null short code and barcode are tolerated by the
                            // search filter's null checks.
                            commidityInfo.v_unit_name = "";
                            commidityInfo.v_type_name = "年卡";
                            commidityInfo.type = 2;
                            CommodityDataLists.Add(commidityInfo);
                        }

                        this.m_CommodityDataLists = CommodityDataLists;
                        IsBusyVisibility = Visibility.Collapsed;

                        #endregion
                    }));
                }
                catch (Exception ex)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    string sMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "初始化角色数据出现异常。" + sMsg, ex);
                    return;
                }
            });
        }


        private void ServeCommoditySelect_Loaded(object sender, RoutedEventArgs e)
        {
            GoodsTypeTreeLists.Clear();
            // The task only queues work through BeginInvoke, so all tree building actually runs on
            // the UI thread, in queued order: service root first, then goods root, then the
            // package node. That order fixes the roots' order in the tree.
            Task.Factory.StartNew(() =>
            {
                //服务
                Init_ServeTypeState();
                if (Isbealone)
                {
                    //商品
                    GetGoodsTypeTreeLists();

                    //套餐
                    Init_TaoCanType();
                }
            });
        }

        /// <summary>
        /// 得到树数据对象
        /// </summary>
        private void GetGoodsTypeTreeLists()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                LogHelper.WriteInfoLog(this.GetType(), "(开始)GetGoodsTypeTreeLists%%%");
                try
                {
                    // The root is the first goods type of kind 1 whose parent number is "0"; all
                    // types of that kind are passed to GetTreeNodes, which links them by parent
                    // number below the root.
                    var pModel = GoodsManagement.Instance.GetGoodsTypeModelList().FirstOrDefault(E => E.v_parent_no == "0" && (E.i_type == 1));
                    var GoodsTypeLists = GoodsManagement.Instance.GetGoodsTypeModelList().Where(E => (E.i_type == 1)).ToList();

                    if (pModel != null)
                    {
                        TreeViewModel pTreeViewModel = new TreeViewModel();
                        pTreeViewModel.Name = pModel.v_name;
                        pTreeViewModel.No = pModel.v_no;
                        pTreeViewModel.Pk = pModel.pk;
                        pTreeViewModel.ItemType = 1;
                        pTreeViewModel.TreeMode = pModel;
                        pTreeViewModel.ChildList = new ObservableCollection<TreeViewModel>();
                        GetTreeNodes(pModel, GoodsTypeLists, pTreeViewModel);
                        GoodsTypeTreeLists.Add(pTreeViewModel);

                        // FirstOrDefault returns the first root in the tree, which is the service
                        // root when it was added earlier, so this marks that node again; the goods
                        // root is marked only when no service root exists.
                        GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                    }
                }
                catch (Exception ex)
                {
                    string sMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "初始化角色数据出现异常。" + sMsg, ex);
                }
                LogHelper.WriteInfoLog(this.GetType(), "(结束)GetGoodsTypeTreeLists%%%");
            }));
        }

        /// <summary>
        /// 初始化服务类型
        /// </summary>
        private void Init_ServeTypeState()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                LogHelper.WriteInfoLog(this.GetType(), "--(开始)Init_ServeTypeState%%%");
                try
                {
                    // Same construction as the goods tree but for type kind 0, giving nodes whose
                    // ItemType routes selection to GetServerItem.
                    var pModel = GoodsManagement.Instance.GetGoodsTypeModelList().FirstOrDefault(E => E.v_parent_no == "0" && (E.i_type == 0));
                    var GoodsTypeLists = GoodsManagement.Instance.GetGoodsTypeModelList().Where(E => (E.i_type == 0)).ToList();

                    if (pModel != null)
                    {
                        TreeViewModel pTreeViewModel = new TreeViewModel();
                        pTreeViewModel.Name = pModel.v_name;
                        pTreeViewModel.No = pModel.v_no;
                        pTreeViewModel.Pk = pModel.pk;
                        pTreeViewModel.ItemType = 0;
                        pTreeViewModel.TreeMode = pModel;
                        pTreeViewModel.ChildList = new ObservableCollection<TreeViewModel>();
                        GetTreeNodes(pModel, GoodsTypeLists, pTreeViewModel);
                        GoodsTypeTreeLists.Add(pTreeViewModel);

                        // Runs first in the queued order, so the service root is normally the node
                        // marked selected when the window opens.
                        GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                    }
                }
                catch (Exception ex)
                {
                    string sMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "Init_ServeTypeState出现异常。" + sMsg, ex);
                }
                LogHelper.WriteInfoLog(this.GetType(), "(结束)Init_ServeTypeState");
            }));
        }

        /// <summary>
        /// 初始化套餐类型
        /// </summary>
        private void Init_TaoCanType()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                LogHelper.WriteInfoLog(this.GetType(), "--(开始)角色权限对象赋值");
                try
                {
                    // The package branch is built from fixed values rather than queried types: a
                    // parent and one child, both with ItemType 2, number "-1" and pk -1, and
                    // neither has a TreeMode. Selecting either calls GetTaoCan, which ignores the
                    // number.
                    TreeViewModel treeViewModel = new TreeViewModel();
                    treeViewModel.Name = "商品";
                    treeViewModel.No = "-1";
                    treeViewModel.Pk = -1;
                    treeViewModel.ItemType = 2;
                    TreeViewModel service = new TreeViewModel();
                    service.Name = "服务";
                    service.No = "-1";
                    service.Pk = -1;
                    service.ItemType = 2;
                    treeViewModel.ChildList = new ObservableCollection<TreeViewModel>();
                    treeViewModel.ChildList.Add(service);
                    GoodsTypeTreeLists.Add(treeViewModel);
                }
                catch (Exception ex)
                {
                    string sMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "初始化角色数据出现异常。" + sMsg, ex);
                }
                LogHelper.WriteInfoLog(this.GetType(), "(结束)角色权限对象赋值");
            }));
        }

        /// <summary>
        /// Recursive depth-first build: each type whose parent number equals the current node's
        /// number becomes a child node, then its own children are built. Example: root "01", types
        /// "0101" (parent "01") and "010101" (parent "0101") give root, then 0101, then 010101.
        /// Types whose parent chain never reaches the root are left out.
        /// </summary>
        private void GetTreeNodes(base_goods_type rootNode, List<base_goods_type> bases, TreeViewModel rootTree)
        {
            var childNodeLists = bases.Where(E => E.v_parent_no == rootNode.v_no).ToList();

            foreach (var childNode in childNodeLists)
            {
                TreeViewModel pTreeViewModel = new TreeViewModel();
                pTreeViewModel.Name = childNode.v_name;
                pTreeViewModel.No = childNode.v_no;
                pTreeViewModel.Pk = childNode.pk;
                // Children take ItemType from their own type kind, which equals the root's kind
                // because the caller filtered the list by kind.
                pTreeViewModel.ItemType = childNode.i_type.Value;
                pTreeViewModel.TreeMode = childNode;
                pTreeViewModel.ChildList = new ObservableCollection<TreeViewModel>();
                rootTree.ChildList.Add(pTreeViewModel);

                GetTreeNodes(childNode, bases, pTreeViewModel);
            }
        }

        /// <summary>
        /// Routes the selected node to a loader by its ItemType: 0 for services, 1 for goods, 2 for
        /// packages. Any other value leaves the current list unchanged.
        /// </summary>
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewModel selectTreeData = treeGoodsType.SelectedItem as TreeViewModel;
            // Null when the selection is cleared or the selected item is not a TreeViewModel;
            // nothing is reloaded then.
            if (selectTreeData == null)
            {
                return;
            }

            _lastselectno = selectTreeData.No;
            if (selectTreeData.ItemType == 0)
            {
                GetServerItem(selectTreeData.No);
            }
            else if (selectTreeData.ItemType == 1)
            {
                GetGoodsInfo(selectTreeData.No);
            }
            else if (selectTreeData.ItemType == 2)
            {
                GetTaoCan();
            }            
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // With no row chosen, an error is shown and the window stays open, so
            // m_currentSelectpk keeps its earlier value.
            if (this.SelecedGoodsData == null)
            {
                MessageBoxHelper.Error("请选择一个商品…");
                return;
            }

            this.m_currentSelectpk = this.SelecedGoodsData;
            this.Close();
        }

        private void zenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // No search when the last load produced nothing, since the source is then null.
            if (m_CommodityDataLists == null || m_CommodityDataLists.Count == 0) return;

            // A row matches if its name, short code, number or barcode contains the typed text,
            // using case-sensitive Contains. An empty text matches every row, so clearing the box
            // restores the full loaded list.
            var currentGoodsInfo = this.m_CommodityDataLists.Where(E => E.v_name.Contains(this.zenrarenTextBoxExSearch.Text)
            || (E.v_short_code ?? string.Empty).Contains(this.zenrarenTextBoxExSearch.Text) || E.v_no.Contains(this.zenrarenTextBoxExSearch.Text)
            || (E.v_barcode ?? string.Empty).Contains(this.zenrarenTextBoxExSearch.Text));

            // Assigning a new collection leaves m_CommodityDataLists on the full loaded list, so
            // each search filters the whole load rather than the previous result. The next tree
            // selection clears and refills this new collection and then makes it the search
            // source.
            this.CommodityDataLists = new ObservableCollection<CommodityItemInfo>(currentGoodsInfo);
        }
    }
}
