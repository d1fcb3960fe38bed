/*
 * A WPF dialog that lets the user pick service items from a category tree and give each picked
 * item a count. On load it builds a tree of service categories (type 0) from the goods-type list.
 * Choosing a tree node fills the item grid with that category's service items. The grid marks rows
 * already in m_SelectItemList and replaces those entries with the row objects now shown, so the
 * selection survives switching categories and searching. Checkboxes add rows to that list or
 * remove them, and Save closes the dialog with DialogResult true once no selected row has a zero
 * count; the caller then reads m_SelectItemList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using QuaviNex.Log;
using ElmeVia.Models.Model;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// Interaction logic for SelectCommodityProjectWindow.xaml
    /// </summary>
    public partial class SelectCommodityProjectWindow
    {
        /// <summary>
        /// Drives the busy indicator. Each load sets it Visible first and sets it Collapsed on both
        /// the success path and the error path.
        /// </summary>
        private Visibility _IsBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get
            {
                return this._IsBusyVisibility;
            }
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// _itemDataLists is what the grid shows and search may replace it with a filtered copy.
        /// _itemDataListTmps keeps the full list of the current category as the source for search.
        /// </summary>
        private ObservableCollection<ItemInformation> _itemDataLists = new ObservableCollection<ItemInformation>();
        private ObservableCollection<ItemInformation> _itemDataListTmps = new ObservableCollection<ItemInformation>();
        public ObservableCollection<ItemInformation> ItemDataLists
        {
            get
            {
                return this._itemDataLists;
            }
            set
            {
                _itemDataLists = value;
                OnPropertyChanged("ItemDataLists");
            }
        }
        private ItemInformation _selectModel = null;
        public ItemInformation SelectModel
        {
            get
            {
                return this._selectModel;
            }
            set
            {
                _selectModel = value;
                OnPropertyChanged("SelectModel");
            }
        }

        /// <summary>
        /// Replaced with a new collection on every load, so the bound tree never shows nodes from
        /// an earlier load.
        /// </summary>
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


        /// <summary>
        /// 选择的商品项目列表
        /// </summary>
        public List<ItemInformation> m_SelectItemList = new List<ItemInformation>();
        ///当前规则
        public mem_gift_item_rule m_giftItemRuleModel=new mem_gift_item_rule();
        /// <summary>
        /// 是否编辑
        /// </summary>
        public bool isEdit = false;

        public string m_strMemTypeNo = "";
        public SelectCommodityProjectWindow()
        {
            InitializeComponent();
            // XAML bindings resolve against this window's own properties, such as ItemDataLists,
            // GoodsTypeTreeLists and IsBusyVisibility.
            this.DataContext = this;
            IsBusyVisibility = Visibility.Visible;
            this.CloseStoryBoard = true;
        }
        private void SelectCommodityProjectWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // ApplicationIdle runs the load after the window has rendered, so the busy indicator
            // set in the constructor is visible while the tree is built.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Only the service category whose parent is the root marker becomes the tree
                    // root; if none is found the tree stays empty.
                    var itemDataList = GoodsManagement.Instance.GetGoodsTypeModelList().Where(s => s.v_parent_no == "ROOT_PARENT_NO" && s.i_type == 0).FirstOrDefault();
                    // Only service categories go into the pool that the recursive build searches
                    // for children.
                    var goodsTypeList = GoodsManagement.Instance.GetGoodsTypeModelList().Where(s => s.i_type == 0).ToList();

                    GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                    if (itemDataList != null)
                    {
                        TreeViewModel itemTypeModel = new TreeViewModel();
                        {
                            itemTypeModel.Name = itemDataList.v_name;
                            itemTypeModel.No = itemDataList.v_no;
                            itemTypeModel.Pk = itemDataList.pk;
                            itemTypeModel.TreeMode = itemDataList;
                            itemTypeModel.ChildList = new ObservableCollection<TreeViewModel>();
                        }
                        // Fills the whole tree under the root before the root is added to the
                        // bound collection.
                        GetTypeTree(itemDataList, goodsTypeList, itemTypeModel);
                        GoodsTypeTreeLists.Add(itemTypeModel);

                        // The only element is the root just added, so the tree opens with the root
                        // chosen.
                        GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                    }
                    IsBusyVisibility = Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    // The inner exception's message is preferred when there is one.
                    string strEr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "获取会员类型列表失败：" + strEr, ex);
                }
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
        }
        /// <summary>
        /// Depth-first build. For each type in typeLists whose v_parent_no equals the parent's
        /// v_no, it adds a node and then recurses into that type. The recursion stops only where a
        /// type has no children, so the parent links must not form a loop.
        /// </summary>
        private void GetTypeTree(base_goods_type parentType, List<base_goods_type> typeLists, TreeViewModel parentNode)
        {
            var childList = typeLists.Where(s => s.v_parent_no == parentType.v_no).ToList();
            foreach (var item in childList)
            {
                TreeViewModel childNode = new TreeViewModel();
                {
                    childNode.Name = item.v_name;
                    childNode.No = item.v_no;
                    childNode.Pk = item.pk;
                    childNode.TreeMode = item;
                    childNode.ChildList = new ObservableCollection<TreeViewModel>();
                }
                parentNode.ChildList.Add(childNode);
                GetTypeTree(item, typeLists, childNode);
            }
        }
        /// <summary>
        /// Reads the tree's SelectedItem instead of the event arguments and ignores a null
        /// selection.
        /// </summary>
        private void treeMemType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var node = treeGoodsType.SelectedItem as TreeViewModel;
            if (node == null) return;

            GetGoodsListByTypeNo(node.No, node.TreeMode);
        }
        /// <summary>
        /// Loads the grid for one category. nodeModel is the base_goods_type stored in the node's
        /// TreeMode, and any other object is ignored. Only service categories (i_type 0) produce
        /// rows, so any other type leaves the grid empty.
        /// </summary>
        private void GetGoodsListByTypeNo(string goodsTypeNo, object nodeModel)
        {
            var typeModel = nodeModel as base_goods_type;
            if (typeModel == null) return;

            IsBusyVisibility = Visibility.Visible;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Clearing in place keeps the bound collection instance, so the grid empties
                    // before the new rows arrive.
                    ItemDataLists.Clear();
                    _itemDataListTmps.Clear();
                    // 服务类型时加载服务子项
                    if (typeModel.i_type == 0)
                    {
                        var serverItemDataList = GoodsManagement.Instance.GetServerItemModelList(goodsTypeNo);
                        foreach (var serverItem in serverItemDataList)
                        {
                            ItemInformation itemInformation = new ItemInformation();
                            {
                                itemInformation.pk = serverItem.pk;
                                itemInformation.v_no = serverItem.v_no;
                                itemInformation.v_name = serverItem.v_name;
                                itemInformation.v_type_name = serverItem.v_type_name;
                                itemInformation.f_retail_price = serverItem.f_retail_price;
                                itemInformation.v_short_code = serverItem.v_short_code;
                                // Marks the row as a service. Selection matching uses v_no
                                // together with type.
                                itemInformation.type = 0;
                            }
                            ItemDataLists.Add(itemInformation);
                        }
                    }

                    //初始化选择数量
                    foreach (var itemInfor in ItemDataLists)
                    {
                        // Iterating a copy lets the loop assign into m_SelectItemList by index
                        // without enumerating the list it writes to.
                        foreach (var selectItemInfor in m_SelectItemList.ToList())
                        {
                            if (selectItemInfor == null || itemInfor == null)
                            {
                                continue;
                            }
                            // Example: if m_SelectItemList holds an entry with v_no "A", type 0
                            // and count 3, the newly built row "A" gets count 3, is marked
                            // selected and takes that entry's place in the list.
                            if (selectItemInfor.v_no == itemInfor.v_no && selectItemInfor.type == itemInfor.type)
                            {
                                itemInfor.i_count = selectItemInfor.i_count;
                                itemInfor.IsSelect = true;
                                m_SelectItemList[m_SelectItemList.IndexOf(selectItemInfor)] = itemInfor;
                            }
                        }
                    }
                    // The full list is kept as the search source. Search later assigns a new
                    // collection to ItemDataLists, so this reference still holds every row.
                    _itemDataListTmps = ItemDataLists;
                    IsBusyVisibility = Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    string strEr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "获取耗材列表失败：" + strEr, ex);
                }
            }), System.Windows.Threading.DispatcherPriority.Background, null);
        }

        /// <summary>
        /// Handles both checking and unchecking.
        /// </summary>
        private void ckSelect_Checked(object sender, RoutedEventArgs e)
        {
            var ckSelectTmp = sender as ZenrarenCheckBox;
            if (ckSelectTmp == null) return;

            // The handler acts on the row that owns the checkbox, not the grid's current row.
            var rowModel = ckSelectTmp.DataContext as ItemInformation;
            if (rowModel == null) return; 
            if (ckSelectTmp.IsChecked == true)
            {
                // Contains compares by reference; a category load puts each reloaded row in place
                // of its earlier entry, so the stored object is the row shown.
                if (!m_SelectItemList.Contains(rowModel))
                {
                    m_SelectItemList.Add(rowModel);
                }
            }
            else
            {
                // Unchecking matches by number and type rather than by reference, so it finds an
                // entry even when the stored object is not the row clicked.
                var selectModel = m_SelectItemList.FirstOrDefault(s => s.v_no == rowModel.v_no && s.type == rowModel.type);
                m_SelectItemList.Remove(selectModel);
            }
        }

        /// <summary>
        /// Blocks saving while any entry flagged IsSelect has a count of exactly 0. For example,
        /// counts 2 and 0 show the prompt and keep the dialog open. Setting DialogResult to true
        /// closes a dialog opened with ShowDialog.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            var selectList = m_SelectItemList.Where(s => s.IsSelect && s.i_count == 0).ToList();
            if(selectList.Count>0)
            {
                MessageBoxHelper.ShowMessageBox("请填写预警数量！", "提示");
                return;
            }
            this.DialogResult = true;
        }

        private void textSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // The short-code test upper-cases the search text but compares case-sensitively, while
            // name and number are matched as typed. A row whose name or number is null throws here.
            var dataSource = _itemDataListTmps.Where(s => s.v_name.Contains(textSearch.Text) || s.v_no.Contains(textSearch.Text) || (s.v_short_code != null && s.v_short_code.Contains(textSearch.Text.ToUpper()))).ToList();
            // Search always filters the full category list, not the previous result. An empty
            // search text matches every row, because Contains with an empty string is true.
            ItemDataLists = new ObservableCollection<ItemInformation>(dataSource);
        }
        /// <summary>
        /// Return moves keyboard focus to the next element instead of performing the key's usual
        /// action. Marking the event handled keeps other handlers from acting on it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;

                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
    /// <summary>
    /// A row in the item grid: a goods record plus the selection flag, the entered count and the
    /// item kind used in matching.
    /// </summary>
    public class ItemInformation : base_goods_info
    {
        private bool _isSelect = false;
        private int _i_count = 0;

        /// <summary>
        /// Neither this setter nor the i_count setter raises a change notification, so values
        /// changed in code reach the grid only when it reads the row again.
        /// </summary>
        public bool IsSelect
        {
            get
            {
                return this._isSelect;
            }
            set
            {
                _isSelect = value;
            }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public int i_count
        {
            get
            {
                return this._i_count;
            }
            set
            {
                _i_count = value;
            }
        }
        /// <summary>
        /// 类型：0服务
        /// </summary>
        public int type { get; set; }
    }
}
