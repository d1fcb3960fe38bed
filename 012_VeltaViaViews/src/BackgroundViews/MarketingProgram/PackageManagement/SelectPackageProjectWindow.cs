/*
 * Lets the user pick services, goods and packages with quantities in a dialog. On load, a tree of
 * goods types is built at idle priority: one root of type 0, one root of type 1, and optionally a
 * synthetic package node of type 2. Selecting a node reloads the grid for that node's type. Ticked
 * rows build up in m_SelectItemList across node changes, and each reload restores their quantities
 * and ticks. Confirming checks the selection, logs each item and closes with DialogResult true,
 * leaving m_SelectItemList for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using VeltaVia.Models;
using System.Collections.ObjectModel;
using FenteTia.Controls.DataGrids;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Models.Model;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.MarketingProgramManagement;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.PackageManagement
{
    /// <summary>
    /// SelectPackageProjectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPackageProjectWindow : WindowBase
    {
        /// <summary>
        /// Backing field for the loading overlay. It is Visible from the constructor until the tree
        /// is built, and again while a node's list loads.
        /// </summary>
        private Visibility _isBusyVisibility;
        /// <summary>
        /// Full row list of the node loaded last. Search filters from this list, and quantity edits
        /// look rows up here.
        /// </summary>
        private ObservableCollection<GoodItemInfo> m_ServerDataLists = new ObservableCollection<GoodItemInfo>();
        /// <summary>
        /// Backing field for the grid's bound list. After a load it is the same collection as
        /// m_ServerDataLists; after a search it holds only the filtered rows.
        /// </summary>
        private ObservableCollection<GoodItemInfo> m_ServerDataLists1 = new ObservableCollection<GoodItemInfo>();
        private GoodItemInfo _SelectModel = null;
        private ObservableCollection<ElmeVia.Models.Model.TreeViewModel> m_GoodsTypeTreeLists;
        /// <summary>
        /// Rows ticked across every node. Entries are matched by v_no and type, or by v_guid, never
        /// by object identity.
        /// </summary>
        public List<GoodItemInfo> m_SelectItemList = new List<GoodItemInfo>();
        /// <summary>
        /// Copied into isModofy on service rows (type 0) only.
        /// </summary>
        public bool IsChargingPackage = false;
        /// <summary>
        /// Read when the tree is built, so it must be set before the window loads.
        /// </summary>
        public bool IsShowPackage = true;
        public SelectPackageProjectWindow()
        {
            InitializeComponent();
            // The XAML binds straight to this window's properties, such as the tree, grid list,
            // overlay and SelectModel.
            this.DataContext = this;
            this.IsBusyVisibility = Visibility.Visible;
            this.CloseStoryBoard = true;
        }
        /// <summary>
        /// 加载事件
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // ApplicationIdle priority defers building the tree until the dispatcher has finished
            // rendering and input work, so the busy overlay set in the constructor can appear
            // first.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new AnonymousDelegate(InitGoodsTypeTreeLists));

        }
        /// <summary>
        /// 初始化商品类型树
        /// </summary>
        private void InitGoodsTypeTreeLists()
        {
            try
            {
                // Only the first top-level type-0 entry (empty parent number) becomes a root; any
                // other top-level type-0 entries are ignored.
                var type = GoodsManagement.Instance.GetGoodsTypeModelList().Where(t => t.v_parent_no == "" && t.i_type == 0).FirstOrDefault();
                // The whole type-0 list is handed to the recursive builder, which picks each
                // node's children from it by parent number.
                var ltype = GoodsManagement.Instance.GetGoodsTypeModelList().Where(t => t.i_type == 0).ToList();
                GoodsTypeTreeLists = new ObservableCollection<ElmeVia.Models.Model.TreeViewModel>();

                if (type != null)
                {
                    ElmeVia.Models.Model.TreeViewModel treeModel = new ElmeVia.Models.Model.TreeViewModel();
                    treeModel.Name = type.v_name;
                    treeModel.No = type.v_no;
                    treeModel.Pk = type.pk;
                    treeModel.TreeMode = type;
                    treeModel.ChildList = new ObservableCollection<ElmeVia.Models.Model.TreeViewModel>();
                    InitGoodsTypeTreeLists(type, ltype, treeModel);
                    GoodsTypeTreeLists.Add(treeModel);
                    // Marks the first root as the selected tree node.
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                    IsBusyVisibility = Visibility.Collapsed;
                }

                // The goods tree (type 1) is built the same way as the service tree and appended
                // as a second root.
                GarviTro.base_goods_type type1 = GoodsManagement.Instance.GetGoodsTypeModelList().Where(t => t.v_parent_no == "" && t.i_type == 1).FirstOrDefault();
                List<base_goods_type> ltype2 = GoodsManagement.Instance.GetGoodsTypeModelList().Where(t => t.i_type == 1).ToList();
                if (type1 != null)
                {
                    ElmeVia.Models.Model.TreeViewModel treeModel = new ElmeVia.Models.Model.TreeViewModel();
                    treeModel.Name = type1.v_name;
                    treeModel.No = type1.v_no;
                    treeModel.Pk = type1.pk;
                    treeModel.TreeMode = type1;
                    treeModel.ChildList = new ObservableCollection<ElmeVia.Models.Model.TreeViewModel>();
                    InitGoodsTypeTreeLists(type1, ltype2, treeModel);
                    GoodsTypeTreeLists.Add(treeModel);

                    IsBusyVisibility = Visibility.Collapsed;
                }

                // The package node is synthetic and not taken from the type list. Its TreeMode
                // carries i_type 2, which is the only thing LoadDataList uses to choose the
                // package query.
                if (IsShowPackage)
                {
                    GarviTro.base_goods_type type3 = new GarviTro.base_goods_type() { i_type = 2};
                    ElmeVia.Models.Model.TreeViewModel treeModel123 = new ElmeVia.Models.Model.TreeViewModel();
                    treeModel123.Name = "套餐方案";
                    // LoadDataList's type-2 branch ignores this number and always asks for package
                    // list 0.
                    treeModel123.No = "1234567890123";
                    treeModel123.Pk = -1;
                    treeModel123.TreeMode = type3;
                    treeModel123.ChildList = new ObservableCollection<ElmeVia.Models.Model.TreeViewModel>();

                    ElmeVia.Models.Model.TreeViewModel treeModel124 = new ElmeVia.Models.Model.TreeViewModel();
                    treeModel124.Name = "避税计划";
                    treeModel124.No = "1234567890123";
                    treeModel124.Pk = -1;
                    treeModel124.ItemType = 2;
                    // The child shares the same type3 object as its parent, so selecting either
                    // node loads the same package list.
                    treeModel124.TreeMode = type3;
                    treeModel124.ChildList = new ObservableCollection<ElmeVia.Models.Model.TreeViewModel>();
                    treeModel123.ChildList.Add(treeModel124);
                    GoodsTypeTreeLists.Add(treeModel123);
                }


                // Also reached when neither root exists, so the overlay is hidden in every case
                // that does not throw.
                IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                IsBusyVisibility = Visibility.Collapsed;
                // Logs the inner exception's message when there is one, because it usually carries
                // the underlying cause.
                string str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "服务商品管理：" + str, ex);
            }
        }
        /// <summary>
        /// 递归初始化
        /// </summary>
        private void InitGoodsTypeTreeLists(GarviTro.base_goods_type type, List<GarviTro.base_goods_type> lType, ElmeVia.Models.Model.TreeViewModel treeModel)
        {
            // Depth-first: each child is attached and then filled with its own children before the
            // next sibling is handled. Nodes whose parent number matches nothing in lType never
            // appear.
            var lSon = lType.Where(t => t.v_parent_no == type.v_no).ToList();
            foreach (var son in lSon)
            {
                ElmeVia.Models.Model.TreeViewModel treeModel123 = new ElmeVia.Models.Model.TreeViewModel();
                treeModel123.Name = son.v_name;
                treeModel123.No = son.v_no;
                treeModel123.Pk = son.pk;
                treeModel123.TreeMode = son;
                treeModel123.ChildList = new ObservableCollection<ElmeVia.Models.Model.TreeViewModel>();
                treeModel.ChildList.Add(treeModel123);
                InitGoodsTypeTreeLists(son, lType, treeModel123);
            }
        }
        public ObservableCollection<ElmeVia.Models.Model.TreeViewModel> GoodsTypeTreeLists
        {
            get { return m_GoodsTypeTreeLists; }
            set { m_GoodsTypeTreeLists = value; this.OnPropertyChanged("GoodsTypeTreeLists"); }
        }
        /// <summary>
        /// 选择节点事件
        /// </summary>
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ElmeVia.Models.Model.TreeViewModel treeModel = treeGoodsType.SelectedItem as ElmeVia.Models.Model.TreeViewModel;
            if (treeModel == null) return;
            // TreeMode holds the base_goods_type; LoadDataList reads its i_type to decide which
            // source to query.
            LoadDataList(treeModel.No, treeModel.TreeMode);
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadDataList(string no, object obj)
        {
            var model = obj as base_goods_type;
            // Tree items without a base_goods_type are ignored and the grid keeps its current
            // rows.
            if (model == null) return;
            IsBusyVisibility = Visibility.Visible;
            // The reload runs at Background priority so the overlay shown just before can render
            // first.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
      new Action(() =>
      {
          // Both lists are cleared because after a search they are separate collections.
          ServerDataLists.Clear();
          m_ServerDataLists.Clear();
          if (model.i_type == 0)
          {
              var list = GoodsManagement.Instance.GetServerItemModelList(no);
              foreach (var item in list)
              {
                  GoodItemInfo modelInfo = new GoodItemInfo()
                  {
                      pk = item.pk,
                      v_guid = item.pk + "_0",
                      i_type_pk = item.i_type_pk,
                      v_no = item.v_no,
                      v_name = item.v_name,
                      v_type_name = item.v_type_name,
                      f_retail_price = item.f_retail_price,
                      v_short_code = item.v_short_code,
                      type = 0,
                      i_count = 1,
                      isModofy = IsChargingPackage,
                  };
                  // Each commission value is copied only when its matching type flag is 0; other
                  // flags leave the row's default.
                  if (item.i_zdktc_type == 0)
                  {
                      modelInfo.zdktc = item.f_zdktc_params.Value;
                  }
                  if (item.i_fzdktc_type == 0)
                  {
                      modelInfo.fzdktc = item.f_fzdktc_params.Value;
                  }
                  if (item.i_overtime_tc_type == 0)
                  {
                      modelInfo.jbtc = item.f_overtime_params.Value;
                  }
                  if (item.i_call_type == 0)
                  {
                      modelInfo.calltc = item.f_call_params.Value;
                  }
                  if (item.i_select_type == 0)
                  {
                      modelInfo.selecttc = item.f_select_params.Value;
                  }
                  if (item.i_addbell_type == 0)
                  {
                      modelInfo.addBelltc = item.f_addbell_params.Value;
                  }
                  // Restores the quantity already entered for this row if it was selected during
                  // an earlier load.
                  var data = m_SelectItemList.Where(e => e.v_guid == modelInfo.v_guid).FirstOrDefault();
                  if (data != null)
                  {
                      modelInfo.i_count = data.i_count;
                  }
                  ServerDataLists.Add(modelInfo);
              }
          }
          else if (model.i_type == 1)
          {
              var list = GoodsManagement.Instance.GetGoodsModelList(no, "");
              foreach (var item in list)
              {
                  GoodItemInfo modelInfo = new GoodItemInfo()
                  {
                      pk = item.pk,
                      v_no = item.v_no,
                      v_guid = item.pk + "_1",
                      v_name = item.v_name,
                      i_type_pk = item.i_type_pk,
                      v_type_name = item.v_type_name,
                      f_retail_price = item.f_retail_price,
                      v_short_code = item.v_short_code,
                      type = 1,
                      i_count = 1,
                  };
                  var data = m_SelectItemList.Where(e => e.v_guid == modelInfo.v_guid).FirstOrDefault();
                  if (data != null)
                  {
                      modelInfo.i_count = data.i_count;
                  }
                  ServerDataLists.Add(modelInfo);
              }
          }
          else if (model.i_type == 2)
          {
              var list = MarketingProgramManager.Instance.GetPackageDataModelList(0);
              foreach (var item in list)
              {
                  GoodItemInfo modelInfo = new GoodItemInfo()
                  {
                      pk = item.pk,
                      v_no = item.v_no,
                      v_guid = item.v_no + "_2",
                      v_name = item.v_name,
                      i_type_pk = 0,
                      v_type_name = "套餐方案",
                      f_retail_price = item.f_price,
                      type = 2,
                      i_count = 1
                  }; var data = m_SelectItemList.Where(e => e.v_guid == modelInfo.v_guid).FirstOrDefault();
                  if (data != null)
                  {
                      modelInfo.i_count = data.i_count;
                  }
                  ServerDataLists.Add(modelInfo);
              }
          }
          // Second pass over the rows: any row whose v_no and type match a selected entry is
          // ticked and takes its count, which covers entries whose v_guid does not match.
          foreach (var item in ServerDataLists)
          {
              foreach (var o_item in m_SelectItemList)
              {
                  if (o_item == null || item == null)
                      continue;
                  if (o_item.v_no == item.v_no && o_item.type == item.type)
                  {
                      item.i_count = o_item.i_count;
                      item.IsSelect = true;
                  }

              }
          }
          // From here search and quantity edits work on this load's rows, even while the grid
          // shows a filtered subset.
          m_ServerDataLists = ServerDataLists;
          this.IsBusyVisibility = Visibility.Collapsed;
      }), System.Windows.Threading.DispatcherPriority.Background);

        }
        public ObservableCollection<GoodItemInfo> ServerDataLists
        {
            get
            {
                return m_ServerDataLists1;
            }
            set
            {
                m_ServerDataLists1 = value;
                this.OnPropertyChanged("ServerDataLists");
            }
        }
        /// <summary>
        /// 查询事件
        /// </summary>
        private void textSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {

            // Filters the last full load, not the currently shown subset, so each search starts
            // fresh. The short code is compared with the text in upper case: "ab" matches short
            // code "AB1". Names and numbers are compared as typed.
            var list = m_ServerDataLists.Where(t => (t.v_name != null && t.v_name.Contains(textSearch.Text)) || t.v_no.Contains(textSearch.Text) || (t.v_short_code != null && t.v_short_code.Contains(textSearch.Text.ToUpper()))).ToList();
            // A new collection goes through the property setter so the grid is notified;
            // m_ServerDataLists is left untouched.
            ServerDataLists = new ObservableCollection<GoodItemInfo>(list);
        }
        /// <summary>
        /// 数量文本值改变事件
        /// </summary>
        private void txtCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            var item = sender as FenteTia.Controls.TextBoxs.ZenrarenDecmalTextBoxEx;
            // The text box's Tag carries the row's v_guid, which links the edit to its row.
            if (item == null || item.Tag == null) return;
            string v_guid = item.Tag.ToString();
            var model = m_ServerDataLists.Where(t => t.v_guid == v_guid).FirstOrDefault();
            // Unticked rows keep their count at 1, so typing a value before ticking is not stored.
            if (model != null && model.IsSelect)
            {
                // The cast drops any fraction, so an input of 2.7 is stored as 2.
                model.i_count = (int)item.InputValue;
                // The selected entry may be a different object from the shown row after a reload,
                // so its count is updated separately.
                var o_model = m_SelectItemList.Where(t => t.v_guid == v_guid).FirstOrDefault();
                if (o_model != null)
                {
                    o_model.i_count = (int)item.InputValue;
                }
            }
        }
        /// <summary>
        /// 选项改变事件
        /// </summary>
        private void CheckBox_Check_Click(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as FenteTia.Controls.CheckBoxs.ZenrarenCheckBox;
            if (checkbox == null) return;
            // Uses the row bound to the check box when there is one; otherwise it uses the grid's
            // SelectModel.
            var row = checkbox.DataContext as GoodItemInfo ?? SelectModel;
            if (row == null)
                return;

            if (checkbox.IsChecked == true)
            {
                // This works on the row that owns the check box, falling back to SelectModel.
                // A re-ticked row shown again is a new object, so it is matched by v_no and type.
                // Clearing SelectModel afterwards stops the next check event from acting on a
                // stale row.
                if (!m_SelectItemList.Any(t => t.v_no == row.v_no && t.type == row.type))
                    m_SelectItemList.Add(row);
            }
            else
            {
                // If nothing matches, model is null and List.Remove finds nothing to remove.
                var model = m_SelectItemList.Where(t => t.v_no == row.v_no && t.type == row.type).FirstOrDefault();
                m_SelectItemList.Remove(model);
            }

            SelectModel = null;
        }
        /// <summary>
        /// 确定事件
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Refuses to confirm an empty selection; a sound plays and an error message is shown.
            if (m_SelectItemList.Count == 0)
            {
                new System.Media.SoundPlayer(VeltaVia.Properties.Resources.MsgSound).Play();
                MessageBoxHelper.ShowError("请选择商品");
                return;
            }
            // Only entries with IsSelect set are checked for a zero count. For example, a ticked
            // row whose quantity box was set to 0 blocks saving.
            if (m_SelectItemList.Where(t => t.IsSelect&&t.i_count==0).ToList().Count > 0)
            {
                new System.Media.SoundPlayer(VeltaVia.Properties.Resources.MsgSound).Play();
                MessageBoxHelper.ShowError("数量不能为0，请重新设置数量");
                return;
            }

            // Writes one system log line per selected item, recording the current operator's name
            // and number with the item name and quantity.
            foreach (var item in m_SelectItemList)
            {
                string content = string.Format("操作员：{0}({1})  添加项目：{2}  数量：{3}", PublicVariables.CurrentUser.v_name,PublicVariables.CurrentUser.v_no, item.v_name, item.i_count);
                SystemLogger.InsertLoggerToSystem("插入快捷收费项目", content, 0);
            }
            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller.
            DialogResult = true; ;
        }
        /// <summary>
        /// 加载中遮罩显示状态
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; this.OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// Bound to the grid's current row. CheckBox_Check_Click falls back to it and clears it
        /// after each tick change.
        /// </summary>
        public GoodItemInfo SelectModel
        {
            get { return _SelectModel; }
            set { _SelectModel = value; this.OnPropertyChanged("SelectModel"); }
        }

        /// <summary>
        /// Wraps the tree builder as a parameterless delegate for Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void AnonymousDelegate();


    }
}
