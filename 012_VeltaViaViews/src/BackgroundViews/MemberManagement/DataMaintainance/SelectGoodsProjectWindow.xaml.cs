/*
 * A dialog that picks service or goods items and a money range for one gift item rule, and
 * validates them. On load it builds a category tree from the types with i_type 0, rooted at the
 * one whose parent number is "0". Choosing a tree node reloads the item grid, and rows already in
 * m_SelectItemList are re-marked with their counts. Checkbox handlers add rows to m_SelectItemList
 * or remove them. Save checks that the range does not overlap the other rules in
 * m_giftItemRuleModelList, writes it into m_giftItemRuleModel and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using ElmeVia.Models.Model;
using QuaviNex.Log;
using GarviTro.BLL.GoodsManagement;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// SelectGoodsProjectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectGoodsProjectWindow : WindowBase
    {
        /// <summary>
        /// 加载进度的显示状态
        /// </summary>
        private Visibility _IsBusyVisibility;
        /// <summary>
        /// Raises change notification so the bound busy indicator shows or hides as loading starts
        /// and ends.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                base.OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// 商品数据集合
        /// </summary>
        private ObservableCollection<GoodItemInfo> _DataLists = new ObservableCollection<GoodItemInfo>();
        /// <summary>
        /// 从数据库中获取的数据列表
        /// </summary>
        private ObservableCollection<GoodItemInfo> _ServerDataLists = new ObservableCollection<GoodItemInfo>();
        /// <summary>
        /// Rows shown in the grid, each filled by ProductDataBinding. A search swaps in a new
        /// filtered collection, so the notification is needed for the grid to rebind.
        /// </summary>
        public ObservableCollection<GoodItemInfo> ServerDataLists
        {
            get { return _ServerDataLists; }
            set
            {
                _ServerDataLists = value;
                base.OnPropertyChanged("ServerDataLists");
            }
        }
        /// <summary>
        /// 选中的货品信息
        /// </summary>
        private GoodItemInfo _SelectModel;
        /// <summary>
        /// The grid's selected row, used by checkbox_Checked when a checkbox has no row of its own
        /// as DataContext.
        /// </summary>
        public GoodItemInfo SelectModel
        {
            get
            {
                return _SelectModel;
            }
            set
            {
                _SelectModel = value;
                base.OnPropertyChanged("SelectModel");
            }
        }
        /// <summary>
        /// 所有商品分类树
        /// </summary>
        private ObservableCollection<TreeViewModel> _GoodsTypeTreeLists;
        /// <summary>
        /// The goods type tree bound to treeGoodsType, rebuilt once in Window_Loaded.
        /// </summary>
        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get
            {
                return _GoodsTypeTreeLists;
            }
            set
            {
                _GoodsTypeTreeLists = value;
                base.OnPropertyChanged("GoodsTypeTreeLists");
            }
        }
        /// <summary>
        /// 选中列表
        /// </summary>
        public List<GoodItemInfo> m_SelectItemList = new List<GoodItemInfo>();
        /// <summary>
        /// 对象信息
        /// </summary>
        public mem_gift_item_rule m_giftItemRuleModel = new mem_gift_item_rule();

        /// <summary>
        /// When true, Window_Loaded shows the rule's existing range and Save drops that rule from
        /// the overlap check.
        /// </summary>
        public bool isEdit = false;

        /// <summary>
        /// The other rules whose ranges a saved range must not overlap.
        /// </summary>
        public List<mem_gift_item_rule> m_giftItemRuleModelList = new List<mem_gift_item_rule>();

        /// <summary>
        /// The decimal box that last got focus through TzxDecmalTextBoxEx_GotFocus, kept so a grid
        /// selection change can select its text again.
        /// </summary>
        private ZenrarenDecmalTextBoxEx currentTextBox = null;

        /// <summary>
        /// The DataContext is the window itself, so the XAML binds straight to these properties.
        /// The busy indicator starts visible and is cleared once the tree is built.
        /// </summary>
        public SelectGoodsProjectWindow()
        {
            this.InitializeComponent();
            this.DataContext = this;
            IsBusyVisibility = Visibility.Visible;
            CloseStoryBoard = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A null rule model skips both the range display and the tree load.
            if (this.m_giftItemRuleModel == null)
                return;
            if (isEdit)
            {
                // Existing bounds are shown with two decimals, for example 12.5 shows as 12.50.
                textBoxMoneyInputStart.Text = (m_giftItemRuleModel.f_ks_money).Value.ToString("f2");
                textBoxMoneyInputEnd.Text = (m_giftItemRuleModel.f_js_money).Value.ToString("f2");
            }
            // The tree build is queued at ApplicationIdle so the window can render first, with the
            // busy indicator showing, before the type lists are read.
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                try
                {
                    // The root is the first type-0 category whose parent number is "0". Every
                    // type-0 category is then passed down so GetChildMenu can attach descendants
                    // under it.
                    var act = GoodsManagement.Instance.GetGoodsTypeModelList().FirstOrDefault(c => c.v_parent_no == "0" && c.i_type == 0);
                    var list = GoodsManagement.Instance.GetGoodsTypeModelList().Where(c => c.i_type == 0).ToList();
                    GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                    if (act != null)
                    {
                        TreeViewModel parentModel = new TreeViewModel();
                        parentModel.Name = act.v_name;
                        parentModel.No = act.v_no;
                        parentModel.Pk = act.pk;
                        parentModel.TreeMode = act;
                        parentModel.ChildList = new ObservableCollection<TreeViewModel>();
                        GetChildMenu(act, list, parentModel);
                        GoodsTypeTreeLists.Add(parentModel);
                        GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                        // The busy indicator is cleared only on this path, so with no root
                        // category it stays visible.
                        IsBusyVisibility = Visibility.Collapsed;
                    }
                }
                catch (Exception ex)
                {
                    string innerExceptionMessage = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                    // The inner exception's message is logged when there is one, because it
                    // usually names the real cause.
                    LogHelper.WriteErrorLog(this.GetType(), "绑定会员列表信息发生异常：" + innerExceptionMessage, ex);
                }
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
        }

        /// <summary>
        /// Attaches to child every category in menuList whose parent number equals value's number,
        /// depth first, recursing into each. A category with no children ends the recursion with an
        /// empty ChildList.
        /// </summary>
        private void GetChildMenu(base_goods_type value, List<base_goods_type> menuList, TreeViewModel child)
        {
            List<base_goods_type> list = menuList.Where(e => e.v_parent_no == value.v_no).ToList();
            foreach (base_goods_type item in list)
            {
                TreeViewModel tempModel = new TreeViewModel();
                tempModel.Name = item.v_name;
                tempModel.No = item.v_no;
                tempModel.Pk = item.pk;
                tempModel.TreeMode = item;
                tempModel.ChildList = new ObservableCollection<TreeViewModel>();
                child.ChildList.Add(tempModel);
                GetChildMenu(item, menuList, tempModel);
            }
        }

        /// <summary>
        /// 商品类型树选中项变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item = treeGoodsType.SelectedItem as TreeViewModel;
            if (item == null)
                return;
            // The node's number selects the items, and its category object decides which kind of
            // items to load.
            ProductDataBinding(item.No, item.TreeMode);
        }

        /// <summary>
        /// 重新加载商品列表
        /// </summary>
        private void ProductDataBinding(string v_no, object treeMode)
        {
            // Only nodes that carry a base_goods_type can load items; any other node is ignored.
            var item = treeMode as base_goods_type;
            if (item == null)
                return;
            IsBusyVisibility = Visibility.Visible;

            //在Dispatcher中刷新List
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                // The work is queued at Background priority so the busy indicator set just above
                // can appear before the lists are refilled.
                ServerDataLists.Clear();
                _DataLists.Clear();
                if (item.i_type == 0)
                {
                    // Categories of type 0 list service items, marked type 0. Any other category
                    // lists goods, marked type 1, and that mark is used with the number to match
                    // selections.
                    List<base_server_item_info> wlist = GoodsManagement.Instance.GetServerItemModelList(v_no);
                    foreach (base_server_item_info serverItem in wlist)
                    {
                        GoodItemInfo model = new GoodItemInfo();
                        model.pk = serverItem.pk;
                        model.v_no = serverItem.v_no;
                        model.v_name = serverItem.v_name;
                        model.v_type_name = serverItem.v_type_name;
                        model.f_retail_price = serverItem.f_retail_price;
                        model.v_short_code = serverItem.v_short_code;
                        model.type = 0;
                        ServerDataLists.Add(model);
                    }
                }
                else
                {
                    List<base_goods_info> goodslist = GoodsManagement.Instance.GetGoodsModelList(v_no, "");
                    foreach (base_goods_info goodsItem in goodslist)
                    {
                        GoodItemInfo model = new GoodItemInfo();
                        model.pk = goodsItem.pk;
                        model.v_no = goodsItem.v_no;
                        model.v_name = goodsItem.v_name;
                        model.v_type_name = goodsItem.v_type_name;
                        model.f_retail_price = goodsItem.f_retail_price;
                        model.v_short_code = goodsItem.v_short_code;
                        model.type = 1;
                        ServerDataLists.Add(model);
                    }
                }
                // Each loaded row is matched against the selection by number and kind. Take a
                // selection entry with number A1, kind 0 and pk 5. If the loaded row A1/0 has pk
                // 5, the row gets that entry's count and is ticked. If it has pk 7, the entry is
                // dropped from the selection and the row stays unticked.
                List<GoodItemInfo> removeList = new List<GoodItemInfo>();
                foreach (GoodItemInfo goodItem in ServerDataLists)
                {
                    // Entries to drop are gathered first and removed after the inner loop, because
                    // removing from m_SelectItemList while enumerating it would throw.
                    removeList.Clear();
                    foreach (GoodItemInfo ob in m_SelectItemList)
                    {
                        if (ob == null || goodItem == null)
                            continue;
                        if (ob.v_no == goodItem.v_no && ob.type == goodItem.type)
                        {
                            if (ob.pk != goodItem.pk)
                            {
                                removeList.Add(ob);
                            }
                            else
                            {
                                goodItem.i_count = ob.i_count;
                                goodItem.IsSelect = true;
                            }
                        }
                    }
                    foreach (GoodItemInfo info in removeList)
                    {
                        m_SelectItemList.Remove(info);
                    }
                }

                // _DataLists now refers to the same collection as the grid. A later search
                // replaces ServerDataLists, so _DataLists keeps the full unfiltered set for the
                // next search.
                _DataLists = ServerDataLists;
                IsBusyVisibility = Visibility.Collapsed;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // An empty start or end box stops the save with its own message.
            if (textBoxMoneyInputStart.Text == "")
            {
                MessageBoxHelper.Show(Constants.MSG0328, Constants.MSG_SYSTEM_NAME);
            }
            else if (textBoxMoneyInputEnd.Text == "")
            {
                MessageBoxHelper.Show(Constants.MSG0329, Constants.MSG_SYSTEM_NAME);
            }
            else if (textBoxMoneyInputStart.InputValue > textBoxMoneyInputEnd.InputValue)
            {
                // A start above the end is rejected; equal bounds pass.
                MessageBoxHelper.Show(Constants.MSG0330, Constants.MSG_SYSTEM_NAME);
            }
            else if (m_SelectItemList.Count == 0)
            {
                // At least one item must be selected, and every ticked item needs a count other
                // than zero.
                MessageBoxHelper.Show(Constants.MSG0331, Constants.MSG_SYSTEM_NAME);
            }
            else if (m_SelectItemList.Where(c => c.IsSelect == true && c.i_count == 0).ToList().Count > 0)
            {
                MessageBoxHelper.ShowError(Constants.MSG0332, Constants.MSG_SYSTEM_NAME);
            }
            else
            {
                if (isEdit == true)
                {
                    // When editing, the rule with the old range is taken out of the list, so the
                    // rule being edited is not compared with itself.
                    m_giftItemRuleModelList.Remove(m_giftItemRuleModelList.FirstOrDefault(c => c.f_ks_money == m_giftItemRuleModel.f_ks_money && c.f_js_money == m_giftItemRuleModel.f_js_money));
                }
                foreach (mem_gift_item_rule item in m_giftItemRuleModelList)
                {
                    // A clash is any overlap, with bounds inclusive: the new start inside an
                    // existing range, an existing range inside the new one, or the new end inside
                    // an existing range. With an existing range of 100–200, a new range of 50–150
                    // clashes on the third test, and 200–300 clashes on the first because 200 >=
                    // 200.
                    if ((item.f_ks_money <= textBoxMoneyInputStart.InputValue && item.f_js_money >= textBoxMoneyInputStart.InputValue)
                        || (item.f_ks_money >= textBoxMoneyInputStart.InputValue && item.f_js_money <= textBoxMoneyInputEnd.InputValue)
                        || (item.f_ks_money <= textBoxMoneyInputEnd.InputValue && item.f_js_money >= textBoxMoneyInputEnd.InputValue))
                    {
                        MessageBoxHelper.Show(Constants.MSG0333, Constants.MSG_SYSTEM_NAME);
                        return;
                    }
                }
                // Only the range is written back. The chosen items stay in m_SelectItemList for
                // whoever opened the dialog.
                m_giftItemRuleModel.f_ks_money = textBoxMoneyInputStart.InputValue;
                m_giftItemRuleModel.f_js_money = textBoxMoneyInputEnd.InputValue;

                this.DialogResult = true;
            }
        }

        /// <summary>
        /// 模糊搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // A search always filters the full list from the last category load, not the current
            // filtered view. Name and number are matched as typed, and the short code against the
            // search text in upper case.
            List<GoodItemInfo> searchList = new List<GoodItemInfo>(_DataLists);
            ServerDataLists =  new ObservableCollection<GoodItemInfo>(searchList.Where(c => c.v_name.Contains(textSearch.Text) || c.v_no.Contains(textSearch.Text) || (c.v_short_code != null && c.v_short_code.Contains(textSearch.Text.ToUpper()))).ToList());
        }

        /// <summary>
        /// 重写键盘事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter moves focus to the next control, so keyboard entry can step through fields,
            // and is marked handled.
            if (e.Key == Key.Return)
            {
                TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
                if (elementWithFocus != null) elementWithFocus.MoveFocus(request);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        private void checkbox_Checked(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox check = sender as ZenrarenCheckBox;
            if (check == null)
            {
                return;
            }
            GoodItemInfo rowModel = check.DataContext as GoodItemInfo ?? SelectModel;
            // Nothing is recorded when no row is found.
            if (rowModel == null)
                return;
            if (check.IsChecked == true)
            {
                // The handler works on the row that owns the checkbox, falling back to the
                // grid's selected row. A re-ticked row shown again is a new object, so it is
                // matched by number and kind, as on untick.
                if (!m_SelectItemList.Any(c => c.v_no == rowModel.v_no && c.type == rowModel.type))
                    m_SelectItemList.Add(rowModel);
            }
            else
            {
                // Unticking looks up the entry by number and kind. If none is found, Remove gets
                // null and leaves the list unchanged.
                GoodItemInfo m_info = m_SelectItemList.FirstOrDefault(c => c.v_no == rowModel.v_no && c.type == rowModel.type);
                m_SelectItemList.Remove(m_info);
            }
        }

        /// <summary>
        /// Selecting all on focus lets a typed value replace the old amount, and the box is
        /// remembered for dataGrid1_SelectionChanged.
        /// </summary>
        private void TzxDecmalTextBoxEx_GotFocus(object sender, RoutedEventArgs e)
        {
            currentTextBox = sender as ZenrarenDecmalTextBoxEx;
            if (currentTextBox != null)
            {
                currentTextBox.SelectAll();
                currentTextBox.Focus();
            }
        }

        /// <summary>
        /// Re-selects the remembered box's text when the grid row changes, so the next typing still
        /// replaces its value.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (currentTextBox != null)
            {
                currentTextBox.SelectAll();
            }
        }

        private void TzxDecmalTextBoxEx_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This local shadows the currentTextBox field, so a mouse click does not update the
            // remembered box.
            ZenrarenDecmalTextBoxEx currentTextBox = sender as ZenrarenDecmalTextBoxEx;
            if(!currentTextBox.IsFocused)
            {
                // The mouse-down is handled so the click does not place a caret and clear the
                // selection. SelectAll is queued to run after focus has settled.
                currentTextBox.Focus();
                e.Handled = true;

                currentTextBox.Dispatcher.BeginInvoke(
                    new Action(delegate ()
                     {
                         currentTextBox.SelectAll();
                     }));
            }
        }

        private void UIElement_OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Selects all text whenever the decimal box gets keyboard focus, such as when Enter
            // moves focus into it.
            ZenrarenDecmalTextBoxEx currentTextBox = sender as ZenrarenDecmalTextBoxEx;
            if (currentTextBox != null)
            {
                currentTextBox.SelectAll();
            }
        }
    }
}
