/*
 * Drives a dialog for picking service items and goods. Once the window loads, it builds a category
 * tree with up to two roots, one per category type. Choosing a node fills the grid with that
 * category's entries, and entries already in m_SelectItemList come back ticked. Check-box events
 * add entries to that list or remove them, matched by number and kind. A text search filters the
 * last loaded category, and Save closes the dialog with a true result only when at least one entry
 * is chosen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Models.Model;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.CouponManagement
{
    /// <summary>
    /// 选择商品项
    /// </summary>
    public partial class SelectGoodsItemsWindow : WindowBase
    {
        /// <summary>
        /// Wraps LoadWindow so it can be queued on the dispatcher.
        /// </summary>
        private delegate void LoadWindowDelegate();

        private Visibility _isBusyVisibility;

        /// <summary>
        /// Holds the full, unfiltered rows of the current category, so a search can always filter
        /// from the whole set and not from an earlier filtered result.
        /// </summary>
        private ObservableCollection<GoodItemInfo> lists = new ObservableCollection<GoodItemInfo>();


        /// <summary>
        /// Backing store for the grid's rows; it is the same object as lists after a category load,
        /// until a search replaces it.
        /// </summary>
        private ObservableCollection<GoodItemInfo> _ServerDataLists = new ObservableCollection<GoodItemInfo>();
        private GoodItemInfo _SelectModel = null;

        private ObservableCollection<TreeViewModel> _GoodsTypeTreeLists;

        /// <summary>
        /// 正在忙提示框的显示或隐藏属性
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


        /// <summary>
        /// The setter raises change notice so the grid follows when a search assigns a new
        /// collection.
        /// </summary>
        public ObservableCollection<GoodItemInfo> ServerDataLists
        {
            get { return _ServerDataLists; }
            set
            {
                _ServerDataLists = value;
                OnPropertyChanged("ServerDataLists");
            }
        }

        public GoodItemInfo SelectModel
        {
            get { return _SelectModel; }
            set
            {
                _SelectModel = value;
                OnPropertyChanged("SelectModel");
            }
        }


        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return _GoodsTypeTreeLists; }
            set
            {
                _GoodsTypeTreeLists = value;
                OnPropertyChanged("GoodsTypeTreeLists");
            }
        }

        /// <summary>
        /// 所选择的
        /// </summary>
        public List<GoodItemInfo> m_SelectItemList = new List<GoodItemInfo>();


        /// <summary>
        /// DataContext is the window itself, so the XAML bindings resolve to these properties; the
        /// busy indicator stays shown until loading ends.
        /// </summary>
        public SelectGoodsItemsWindow()
        {
            InitializeComponent();
            DataContext = this;
            IsBusyVisibility = Visibility.Visible;
            CloseStoryBoard = true;
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {//异步执行
            // ApplicationIdle queues LoadWindow on the UI thread after pending work such as first
            // rendering, so the window appears before the tree is built; the work still runs on
            // the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new LoadWindowDelegate(LoadWindow), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
        }

        /// <summary>
        /// 加载窗口
        /// </summary>
        private void LoadWindow()
        {
            try
            {

                // Only the first type whose parent number is "0" and whose i_type is 0 becomes the
                // root; gameInfo is the flat list of all i_type 0 types that AddTreeChild arranges
                // under it.
                var gameType = GoodsManagement.Instance.GetGoodsTypeModelList().Where(t => t.v_parent_no == "0" && t.i_type == 0).FirstOrDefault();
                var gameInfo = GoodsManagement.Instance.GetGoodsTypeModelList().Where(t => t.i_type == 0).ToList();
                GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (gameType != null)
                {
                    TreeViewModel root = new TreeViewModel();
                    root.Name = gameType.v_name;
                    root.No = gameType.v_no;
                    root.Pk = gameType.pk;
                    root.TreeMode = gameType;
                    root.ChildList = new ObservableCollection<TreeViewModel>();

                    AddTreeChild(gameType, gameInfo, root);

                    GoodsTypeTreeLists.Add(root);
                    // Marks the first root as selected so the tree opens with the i_type 0 root
                    // chosen.
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;

                    // The indicator is hidden only inside each found-root branch, so if neither
                    // root exists and nothing throws, it stays visible.
                    IsBusyVisibility = Visibility.Collapsed;
                }


                // Same steps for i_type 1, added as a second root after the first.
                var type = GoodsManagement.Instance.GetGoodsTypeModelList().Where(t => t.v_parent_no == "0" && t.i_type == 1).FirstOrDefault();

                var typeInfo = GoodsManagement.Instance.GetGoodsTypeModelList().Where(t => t.i_type == 1).ToList();

                if (type != null)
                {
                    TreeViewModel types = new TreeViewModel();
                    types.Name = type.v_name;
                    types.No = type.v_no;
                    types.Pk = type.pk;
                    types.TreeMode = type;
                    types.ChildList = new ObservableCollection<TreeViewModel>();
                    AddTreeChild(type, typeInfo, types);
                    GoodsTypeTreeLists.Add(types);
                    IsBusyVisibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                IsBusyVisibility = Visibility.Collapsed;
                // Logs the inner exception's message where there is one, and the full exception
                // either way.
                var Message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "SelectGoodsItemsWindow.LoadWindow 出现异常：" + Message, ex);
            }
        }

        /// <summary>
        /// 创建树节点
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="list"></param>
        /// <param name="model"></param>
        private void AddTreeChild(GarviTro.base_goods_type tree, List<GarviTro.base_goods_type> list, TreeViewModel model)
        {
            // Builds the subtree depth first. Each call scans the whole flat list for entries
            // whose v_parent_no equals this node's v_no, then recurses into each child. For
            // example, if the root has v_no "A", types with parent "A" become its children, and
            // types whose parent is one of those children go one level deeper.
            var List = list.Where(e => e.v_parent_no == tree.v_no).ToList();

            foreach (GarviTro.base_goods_type item in List)
            {
                TreeViewModel root = new TreeViewModel();
                root.Name = item.v_name;
                root.No = item.v_no;
                root.Pk = item.pk;
                root.TreeMode = item;
                root.ChildList = new ObservableCollection<TreeViewModel>();
                model.ChildList.Add(root);
                AddTreeChild(item, list, root);

            }
        }



        /// <summary>
        /// 分类树选中事件
        /// </summary>
        private void TheEquipmentMan_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Reads the tree's current item, not e.NewValue; a null item, such as when the
            // selection is cleared, does nothing.
            TreeViewModel treeModel = treeGoodsType.SelectedItem as TreeViewModel;

            if (treeModel == null)
            {
                return;
            }
            treeModel_Select(treeModel.No, treeModel.TreeMode);
        }

        /// <summary>
        /// 加载按分类编号的商品或项目
        /// </summary>
        /// <param name="v_no"></param>
        private void treeModel_Select(string v_no, object mode)
        {
            // Only nodes that carry a base_goods_type load rows; its i_type picks the data source.
            GarviTro.base_goods_type goodType = mode as GarviTro.base_goods_type;

            if (goodType == null)
            {
                return;
            }

            IsBusyVisibility = Visibility.Visible;

            // The load is queued at Background priority, so the busy indicator set just above can
            // be drawn first; the lambda clears it when done.
            Action action = () =>
            {
                ServerDataLists.Clear();
                lists.Clear();
                //加载右侧列表
                if (goodType.i_type == 0)
                {//项目

                    // i_type 0 categories list service items; their rows get type 0.
                    var models = GoodsManagement.Instance.GetServerItemModelList(v_no);


                    foreach (var item in models)
                    {
                        GoodItemInfo exchangeItem = new GoodItemInfo();
                        exchangeItem.pk = item.pk;
                        exchangeItem.v_no = item.v_no;
                        exchangeItem.v_name = item.v_name;
                        exchangeItem.v_type_name = item.v_type_name;
                        exchangeItem.f_retail_price = item.f_retail_price;
                        exchangeItem.v_short_code = item.v_short_code;
                        exchangeItem.type = 0;
                        ServerDataLists.Add(exchangeItem);
                    }
                }
                else
                {//商品
                    // Other categories list goods, with an empty second argument; their rows get
                    // type 1.
                    var models = GoodsManagement.Instance.GetGoodsModelList(v_no, "");
                    foreach (var item in models)
                    {
                        GoodItemInfo exchangeItem = new GoodItemInfo();
                        exchangeItem.pk = item.pk;
                        exchangeItem.v_no = item.v_no;
                        exchangeItem.v_name = item.v_name;
                        exchangeItem.v_type_name = item.v_type_name;
                        exchangeItem.f_retail_price = item.f_retail_price;
                        exchangeItem.v_short_code = item.v_short_code;
                        exchangeItem.type = 1;
                        ServerDataLists.Add(exchangeItem);

                    }
                }

                // Rows are fresh objects on each load, so earlier ticks are restored by matching
                // v_no and type against m_SelectItemList; this keeps choices made in other
                // categories visible.
                foreach (var item in ServerDataLists)
                {
                    foreach (var sltem in m_SelectItemList)
                    {
                        if (sltem == null || item == null)
                        {
                            continue;
                        }
                        if (sltem.v_no == item.v_no && sltem.type == item.type)
                        {
                            item.IsSelect = true;

                        }
                    }
                }
                // Keeps the unfiltered rows for textSearch_OnSearch.
                lists = ServerDataLists;

                IsBusyVisibility = Visibility.Collapsed;
            };

            Application.Current.Dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.Background);
        }


        /// <summary>
        /// CheckBox选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox checkBox = sender as ZenrarenCheckBox;
            if (checkBox == null)
            {
                return;
            }
            // The state is read from the row that owns the check box, falling back to the grid's
            // current row (SelectModel).
            GoodItemInfo row = checkBox.DataContext as GoodItemInfo ?? SelectModel;
            if (row == null)
            {
                return;
            }
            if (row.IsSelect)
            {
                // Matching by v_no and type stops the same entry from being added twice when
                // Checked is raised again, also for a re-ticked row shown as a new object.
                if (m_SelectItemList.Any(e1 => e1.v_no == row.v_no && e1.type == row.type) == false)
                {
                    // The row object itself is stored, so later changes to it are seen in the
                    // list.
                    m_SelectItemList.Add(row);
                }
            }
            else
            {
                // Removes by key, so the stored entry may be a different object from row; if
                // nothing matches, model is null and Remove leaves the list as it was.
                var model = m_SelectItemList.FirstOrDefault(e1 => e1.v_no == row.v_no && e1.type == row.type);
                m_SelectItemList.Remove(model);
            }

        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            //保存
            if (m_SelectItemList.Count == 0)
            {
                // An empty choice keeps the dialog open.
                MessageBoxHelper.ShowWarning("请选择项目！");
                return;
            }

            // Setting DialogResult closes a window opened with ShowDialog and returns true.
            DialogResult = true;
        }

        /// <summary>
        /// 项目的搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            // Name and number are compared with the text as typed, but the short code with the
            // text upper-cased; for example, "ab" matches a short code containing "AB". An empty
            // box matches every row.
            var fliterList = (from item in lists.ToList()
                              where (item.v_name != null && item.v_name.Contains(textSearch.Text)) || item.v_no.Contains(textSearch.Text) ||
                                  (item.v_short_code != null && item.v_short_code.Contains(textSearch.Text.ToUpper()))
                              select item).ToList();
            // A new collection is assigned, so lists keeps the full set and the next search starts
            // from all rows again.
            ServerDataLists = new ObservableCollection<GoodItemInfo>(fliterList);
        }

    }

    /// <summary>
    /// Grid row that adds a tick state and a kind flag to the goods data; v_no together with type
    /// identifies an entry, since a service item and a goods entry may share a number.
    /// </summary>
    public class GoodItemInfo : base_goods_info
    {
        /// <summary>
        /// 是否已选中
        /// </summary>
        public bool IsSelect { get; set; }

        /// <summary>
        /// 类别：0：项目。1：商品
        /// </summary>
        public int type { get; set; }
    }
}
