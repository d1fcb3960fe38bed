/*
 * Manages hand records grouped by hand type: a tree lists the types, a grid shows the hands of the
 * chosen type, and buttons open modal dialogs to add, batch add, edit or disable hands and to edit
 * types and areas. The window is its own data context, so setting the bound properties pushes new
 * lists and the busy state to the view. Tree selection and each closed dialog pass the shared
 * TypeID, HandNo and search text into InitDataGeidList, which reloads the grid from HandManager.
 * Typing in the search box takes a separate path that filters a freshly fetched full list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Template;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;


namespace VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement
{
    /// <summary>
    /// HandInfo.xaml 的交互逻辑
    /// </summary>
    public partial class HandInfo : WindowBase
    {
        /// <summary>
        /// Backing field for the busy indicator; the constructor sets it to Visible, and
        /// InitDataGeidList collapses it only after a load finishes without an exception.
        /// </summary>
        private Visibility _IsBusyVisibility;
        /// <summary>
        /// 是否忙
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// Backing field for the grid's source; each assignment replaces the whole list and raises
        /// a notification, so code that filters or sorts must assign a new list rather than change
        /// this one in place.
        /// </summary>
        private List<GarviTro.base_hand_info> _HandInfoDataLists;
        /// <summary>
        /// 手牌信息集合
        /// </summary>
        public List<GarviTro.base_hand_info> HandInfoDataLists
        {
            get { return _HandInfoDataLists; }
            set { _HandInfoDataLists = value; OnPropertyChanged("HandInfoDataLists"); }
        }

        /// <summary>
        /// 选择的手牌编号
        /// </summary>
        private string HandNo = null;

        /// <summary>
        /// 选择的类型ID
        /// </summary>
        private int TypeID = 0;

        /// <summary>
        /// Full hand list, fetched on load and again on every key release in the search box; only
        /// the search handler filters it.
        /// </summary>
        List<GarviTro.base_hand_info> mHandInfoModelList = null;

        public HandInfo()
        {
            InitializeComponent();
            // Binding to itself lets the XAML read IsBusyVisibility and HandInfoDataLists, and the
            // busy indicator stays visible until the first load completes.
            DataContext = this;
            IsBusyVisibility = Visibility.Visible;
        }

        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            mHandInfoModelList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModelList();
            LoadModelList();//加载表数据
        }

        /// <summary>
        /// 加载
        /// </summary>
        private void LoadModelList()
        {
            try
            {
                // When no type list comes back, the method returns early and leaves the tree and
                // grid unchanged.
                List<GarviTro.base_hand_type> dHandTypeModelList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeModelList();//加载手牌类型导航
                if (dHandTypeModelList == null) return;
                else
                {
                    // Clearing first stops repeated calls, such as the one after the type dialog
                    // closes, from adding duplicate nodes.
                    this.handTypeTreeView.Items.Clear(); //清空树型结构
                    TreeViewItem handTypeTreeViewItem = null;
                    //循环添加
                    foreach (var item in dHandTypeModelList)
                    {
                        handTypeTreeViewItem = new TreeViewItem();
                        handTypeTreeViewItem.Header = item.v_name;
                        // The Tag holds the whole type record so that a selection handler can read
                        // its pk and v_no.
                        handTypeTreeViewItem.Tag = item;
                        this.handTypeTreeView.Items.Add(handTypeTreeViewItem);
                    }
                    // TypeID is still 0 on the first load, so the grid first shows whatever
                    // GetHandInfoModelListNoDisable returns for 0.
                    InitDataGeidList(TypeID);
                }
            }
            catch (Exception exc)
            {
                // The inner exception's message is preferred when there is one.
                string ex = exc.InnerException == null ? exc.Message : exc.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "PlayMediaQuotePointSetting LoadClassesModelList发生异常" + ex, exc);
            }
        }

        private void tzxHandTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            IsBusyVisibility = Visibility.Visible;
            // A cleared selection or a node without a Tag resets TypeID to 0 but leaves HandNo at
            // the last selected type's number; a selection that is not a TreeViewItem leaves
            // TypeID as it was.
            if (this.tzxHandTreeView.SelectedItem == null)
                TypeID = 0;
            else
            {
                TreeViewItem treeviewitem = this.tzxHandTreeView.SelectedItem as TreeViewItem;
                if (treeviewitem != null)
                {
                    if (treeviewitem.Tag == null)
                        TypeID = 0;
                    else
                    {
                        // The Tag is cast with as, so this expects every tagged node to carry a
                        // base_hand_type.
                        GarviTro.base_hand_type handtypemodel = treeviewitem.Tag as GarviTro.base_hand_type;
                        TypeID = handtypemodel.pk;
                        HandNo = handtypemodel.v_no;
                    }
                }
            }
            InitDataGeidList(TypeID);
        }

            /// <summary>
            /// 加载手牌
            /// </summary>
        private void InitDataGeidList(int id)
        {
            try
            {
                // Types are fetched again on each call so the type names shown follow the current
                // type records.
                List<GarviTro.base_hand_type> dHandTypeModelList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeModelList();//加载手牌类型导航
                IsBusyVisibility = Visibility.Visible;
                HandInfoDataLists = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandInfoModelListNoDisable(id);
                string search = tzxTextBoxExSearch.Text.Trim();
                // Contains is an ordinal, case-sensitive match; for example, search "A1" keeps a
                // hand numbered "A10" or named "A1 box" but not one numbered "a10".
                if (!string.IsNullOrEmpty(search))
                    HandInfoDataLists = HandInfoDataLists.Where(e => e.v_no.Contains(search) || e.v_name.Contains(search)).ToList();
                if (dHandTypeModelList != null)
                {
                    foreach (var item in HandInfoDataLists)
                    {
                        // Each hand is matched to its type by i_type_pk; when the stored
                        // v_type_name differs from the type's current name, the new name is
                        // written back through UpdateHandType and set on the item, so renaming a
                        // type updates its hand records the next time the grid loads.
                        GarviTro.base_hand_type hand_type = dHandTypeModelList.Where(e => e.pk == item.i_type_pk).FirstOrDefault();
                        if (hand_type != null)
                        {
                            if (item.v_type_name != hand_type.v_name)
                                GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHandType(item.pk, hand_type.v_name);
                            item.v_type_name = hand_type.v_name;
                        }
                    }
                }
                // Sorting comes last so both the searched and unsearched lists appear in
                // i_sort_num order.
                HandInfoDataLists = HandInfoDataLists.OrderBy(e => e.i_sort_num).ToList();
                // Reached only when no exception is thrown; on failure the error is logged and the
                // busy indicator stays visible.
                IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception exc)
            {
                string ex = exc.InnerException == null ? exc.Message : exc.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "PlayMediaQuotePointSetting LoadClassesModelList发生异常" + ex, exc);
            }
        }

        private void tzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header reads 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 手牌类型
        /// </summary>
        private void butAddType_Click(object sender, RoutedEventArgs e)
        {
            HandTypeInfo handTypeInfoWindow = new HandTypeInfo();
            handTypeInfoWindow.ShowDialog();
            // The tree is rebuilt after the dialog closes because types may have been added,
            // renamed or removed there.
            LoadModelList();
        }

        /// <summary>
        /// 添加命令
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            List<GarviTro.base_hand_type> dHandTypeModelList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeModelList();//加载手牌类型导航
            // This checks only that at least one type exists, not that one is selected, so HandNo
            // can still be null when it is passed to the dialog.
            if(dHandTypeModelList==null||dHandTypeModelList.Count<=0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请选择类型！", "提示");
            }
            else
            {
                EditHandInfo editHandInfo = new EditHandInfo(HandNo);
                editHandInfo.Owner = this;
                editHandInfo.ShowDialog();
                // The grid reloads after the modal dialog returns, whatever the dialog did.
                InitDataGeidList(TypeID);
             }
        }

        /// <summary>
        /// 批量添加命令
        /// </summary>
        private void btnBathAdd_Click(object sender, RoutedEventArgs e)
        {
            List<GarviTro.base_hand_type> dHandTypeModelList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeModelList();//加载手牌类型导航
            if (dHandTypeModelList == null || dHandTypeModelList.Count <= 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请选择类型！", "提示");
            }
            else
            {
                // Uses the same type check as single add and passes the batch dialog the same
                // possibly null HandNo.
                HandInfoBatchAdd dHandInfoBatAdd = new HandInfoBatchAdd(HandNo);
                dHandInfoBatAdd.Owner = this;
                dHandInfoBatAdd.ShowDialog();
                InitDataGeidList(TypeID);
            }
        }

        /// <summary>
        /// 修改命令
        /// </summary>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // Editing works on the grid's selected record, which is handed to EditHandInfo itself
            // rather than its key.
            GarviTro.base_hand_info n = this.tzxDataGrid.SelectedItem as GarviTro.base_hand_info;
            if (n == null)
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请选择一行数据！", "提示");
            else
            {
                EditHandInfo C = new EditHandInfo(n);
                C.Owner = this;
                C.ShowDialog();
                InitDataGeidList(TypeID);
            }
        }

        /// <summary>
        /// 双击
        /// </summary>
        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hit-testing and then walking up the visual parents to a DataGridRow means
            // double-clicks on headers or empty grid space do not open the editor; btnModify_Click
            // reads no arguments, so nulls are passed.
            Point pt = e.GetPosition(tzxDataGrid);
            IInputElement isg = tzxDataGrid.InputHitTest(pt);
            DependencyObject o = isg as DependencyObject;
            bool hehas = false;
            while (o != null)
            {
                if (o is DataGridRow)
                {
                    hehas = true;
                    break;
                }
                o = VisualTreeHelper.GetParent(o);
            }
            if (hehas)
                btnModify_Click(null, null);
        }

        /// <summary>
        /// 删除命令
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            GarviTro.base_hand_info n = this.tzxDataGrid.SelectedItem as GarviTro.base_hand_info;
            if (n == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请选择要禁用的行！", "提示");
            }
            else
            {
                // Only records with status 0 can be disabled; any other value is treated as
                // already disabled.
                if (n.i_status != 0)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("已禁用的手牌不能禁用,请选择正常状态手牌！", "提示");
                }
                else
                {
                    bool result = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion("请确认是否禁用选择手牌？", "提示");
                    if (result)
                    {
                        // The web-service call, the success message, the system log entry and the
                        // refresh run only when DeleteHand returns true; the web service call's
                        // result is not checked.
                        result = GarviTro.BLL.BaseDataManagement.HandManager.Instance.DeleteHand(n.pk);
                        if (result)
                        {
                            ElmeVia.Modules.WebManager.WebServiceManager.Instance.DeleteHandInfo(n.v_no);

                            FenteTia.MessageBoxs.ZenrarenMessageBox.Show("禁用成功！", "提示");
                            // The log text names the current user's name and number and the
                            // disabled hand's name.
                            string str = string.Format("{0}({1})管理了{2}信息", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, n.v_name);
                            SystemLogger.InsertLoggerToSystem("手牌信息管理", str, 0);
                            InitDataGeidList(TypeID);//刷新列表
                        }
                        else
                        {
                            FenteTia.MessageBoxs.ZenrarenMessageBox.Show("禁用失败！", "提示");
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 搜索框事件
        /// </summary>
        private void tzxSearchTextBoxEx_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            string search = tzxTextBoxExSearch.Text.Trim();
            // The full list is fetched again with GetHandModelList, a different call from
            // InitDataGeidList's, and the results here are neither sorted nor given updated type
            // names.
            mHandInfoModelList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModelList();
            // When nothing comes back, the handler returns and the grid keeps its previous rows.
            if (mHandInfoModelList == null || !(mHandInfoModelList.Count > 0))
            {
                return;
            }
            else
            {
                if (!string.IsNullOrEmpty(search))
                {
                    // A TypeID above 0 also narrows by type; for example, TypeID 3 with search "B"
                    // keeps hands of type pk 3 whose number or name contains "B".
                    if (TypeID > 0)
                    {
                        HandInfoDataLists = mHandInfoModelList.Where(h => (h.v_no.Contains(search) || h.v_name.Contains(search)) && h.i_type_pk == TypeID).ToList();
                    }
                    else
                    {
                        HandInfoDataLists = mHandInfoModelList.Where(h => h.v_no.Contains(search) || h.v_name.Contains(search)).ToList();
                    }

                }
                else
                {
                    if (TypeID > 0)
                    {
                        HandInfoDataLists = mHandInfoModelList.Where(h => h.i_type_pk == TypeID).ToList();
                    }
                    else
                    {
                        // With an empty search and no type, the fetched list itself becomes the
                        // grid source.
                        HandInfoDataLists = mHandInfoModelList;
                    }
                }
            }
        }

        /// <summary>
        /// 区域设置命令
        /// </summary>
        private void btnAreaSetting_Click(object sender, RoutedEventArgs e)
        {
            // The area settings dialog is modal, and the grid is not reloaded after it closes.
            VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.AreaSetting rulesSetWindow = new VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.AreaSetting();
            rulesSetWindow.Owner = this;
            rulesSetWindow.ShowDialog();
        }
    }
}
