/*
 * A WPF window that manages service items grouped under a goods-category tree: the tree is loaded
 * after the window goes idle, and picking a node loads that category's items into the grid on a
 * background task. While loading, it syncs each item's stored type and unit names with the current
 * category and unit records, saving changed items and notifying the web service. Add, edit, batch
 * edit and export open modal dialogs and reload the grid when they close. Delete runs a chain of
 * usage checks before removing the item locally, on the server and from the member time table.
 * Search filters the last fetched list, and the grid can be written to a spreadsheet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.Common;
using GarviTro.VersionManager;
using ElmeVia.Models.Model;
using VeltaVia.Modules.StaticVariables;
namespace VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo
{
    /// <summary>
    /// ServicesProject.xaml
    /// 服务项目档案控件
    /// </summary>
    public partial class ServicesProject : WindowBase
    {
        // 导出用的提示文本和工作表名（原文本不在源码中，提示文本存放它自己的名字）
        private const string NoDataForOutModel = "NoDataForOutModel";
        private const string ByeSuccessOutModel = "ByeSuccessOutModel";
        private const string MsgTitleNormal = "MsgTitleNormal";
        private const string GoodsProListFromExcelNumber = "GoodsProListFromExcelNumber";
        // 保存对话框的文件类型
        private const string Excel2007Filter = "Excel 2007|*.xlsx";

        //正在执行中
        private Visibility _IsBusyVisibility;
        /// <summary>
        /// 正在执行中
        /// </summary>
        public Visibility IsBusyVisibility
        {
            // The page binds to itself (DataContext is set in the constructor), so bound controls
            // follow this value through the change notice the setter raises.
            get
            {
                return _IsBusyVisibility;
            }
            set
            {
                // The setter raises the change notice on every assignment, even when the value is
                // the same; the busy indicator is switched by assigning Visible or Collapsed here.
                this._IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        //商品分类树形数据
        private ObservableCollection<TreeViewModel> _GoodsTypeTreeLists;
        /// <summary>
        /// 商品分类树形数据
        /// </summary>
        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get
            {
                return _GoodsTypeTreeLists;
            }
            set
            {
                // A new collection is assigned on each tree load, so the notice is what makes the
                // tree control rebind instead of keeping the old nodes.
                this._GoodsTypeTreeLists = value;
                OnPropertyChanged("GoodsTypeTreeLists");
            }
        }

        //表格显示数据
        private List<base_server_item_info> _ServerDataLists;
        /// <summary>
        /// 表格显示数据
        /// </summary>
        public List<base_server_item_info> ServerDataLists
        {
            get
            {
                return _ServerDataLists;
            }
            set
            {
                // Holds what the grid shows. This may be a filtered subset of serverDataLists
                // after a search, or the full fetched list after a load.
                this._ServerDataLists = value;
                OnPropertyChanged("ServerDataLists");
            }
        }

        //选择的服务项目信息
        private base_server_item_info _SelecedServerData;
        /// <summary>
        /// 选择的服务项目信息
        /// </summary>
        public base_server_item_info SelecedServerData
        {
            get
            {
                return _SelecedServerData;
            }
            set
            {
                // Edit and delete act on this item, and both check it for null first.
                this._SelecedServerData = value;
                OnPropertyChanged("SelecedServerData");
            }
        }

        /// <summary>
        /// Full item list last fetched for the selected category. Search always filters this list,
        /// not the displayed one, so each new keyword starts again from all items of the category.
        /// </summary>
        private List<GarviTro.base_server_item_info> serverDataLists;
        /// <summary>
        /// Category number of the last node picked in the tree; only the selection handler sets it,
        /// so it stays null until a node is picked.
        /// </summary>
        private string _TypeNo;

        /// <summary>
        /// Signature passed to Dispatcher.BeginInvoke to defer the tree load.
        /// </summary>
        private delegate void LoadDataHandler();

        /// <summary>
        /// 商品基础操作界面
        /// </summary>
        public ServicesProject()
        {
            // Starts empty rather than null, so a search before the first load returns early.
            serverDataLists = new List<base_server_item_info>();
            this.InitializeComponent();
            this.DataContext = this;
            // The busy indicator shows from construction until the first load finishes or fails.
            IsBusyVisibility = Visibility.Visible;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            InitialWindowMode();
            // ApplicationIdle priority delays the tree and grid load until the dispatcher is idle,
            // so the window can render with the busy indicator first.
            Application.Current.Dispatcher.BeginInvoke(new LoadDataHandler(LoadGoodsTypeTree), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
        }

        /// <summary>
        /// 加载商品分类树形数据
        /// </summary>
        private void LoadGoodsTypeTree()
        {
            try
            {
                //查询所有的父节点
                var parent = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList(0).Where(c => c.v_parent_no == "-1").FirstOrDefault();
                //查询出所有的子节点
                var childList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList(0).OrderBy(c=>c.i_sort_num).ToList();
                GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (parent != null)
                {
                    TreeViewModel tree = new TreeViewModel();
                    tree.Name = parent.v_name;
                    tree.No = parent.v_no;
                    tree.Pk = parent.pk;
                    tree.TreeMode = parent;
                    tree.ChildList = new ObservableCollection<TreeViewModel>();
                    // Builds the whole subtree below the root before the root is added to the
                    // bound collection.
                    getTreeNodeChildNode(parent, childList, tree);
                    GoodsTypeTreeLists.Add(tree);
                    //选中根节点
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                    // Loads the root category's items directly; _TypeNo is not set here, only in
                    // the selection handler.
                    GetSourceData(tree.No);
                    IsBusyVisibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                IsBusyVisibility = Visibility.Collapsed;
                string erroReason = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "【初始化商品分类数据】出错。原因:" + erroReason, ex);
            }
        }

        /// <summary>
        /// 获取子节点数据
        /// </summary>
        /// <param name="parentType"></param>
        /// <param name="typeList"></param>
        /// <param name="parentNode"></param>
        private void getTreeNodeChildNode(base_goods_type parentType, List<base_goods_type> typeList, TreeViewModel parentNode)
        {
            // Direct children are matched by parent number; each child then recurses on its own
            // number, giving a depth-first build. The type records must form a tree, because a
            // parent chain that loops would recurse without end.
            var Items = typeList.Where(c => c.v_parent_no == parentType.v_no).ToList();
            foreach (var item in Items)
            {
                var tree = new TreeViewModel();
                tree.Name = item.v_name;
                tree.No = item.v_no;
                tree.Pk = item.pk;
                tree.TreeMode = item;
                tree.ChildList = new ObservableCollection<TreeViewModel>();
                parentNode.ChildList.Add(tree);
                //递归
                getTreeNodeChildNode(item, typeList, tree);
            }
        }

        /// <summary>
        /// 获取某个分类下的所有数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var selecedTreeData = treeGoodsType.SelectedItem as TreeViewModel;
            if (selecedTreeData == null)
            {
                return;
            }
            // Stored so that add, edit, delete and export can reload the same category afterwards.
            _TypeNo = selecedTreeData.No;
            GetSourceData(selecedTreeData.No);

        }

        /// <summary>
        /// 根据分类NO获取数据
        /// </summary>
        /// <param name="v_no"></param>
        void GetSourceData(string v_no)
        {
            IsBusyVisibility = Visibility.Visible;
            // The query and the name sync run off the UI thread; callers return at once and the
            // grid fills when the task finishes.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // OrderBy is stable, so the second sort by i_pxxh is the main order and the
                    // numeric v_no order only breaks ties; e.g. items with i_pxxh 1 and v_no "10",
                    // "2" come out as "2", "10".
                    serverDataLists = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServerItemModelList(v_no).OrderBy(c => c.v_no.ConvertStringToInt()).OrderBy(c => c.i_pxxh).ToList();
                    if (serverDataLists != null)
                    {
                        bool hasChange = false;
                        foreach (var item in serverDataLists)
                        {
                            // Reset per item, so the server notice below only covers changes to
                            // this item.
                            hasChange = false;
                            var goodsTypeModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModel(item.i_type_pk);//查找商品类型是否变更
                            if (goodsTypeModel == null)
                            {
                                // An item whose type record is gone is skipped entirely, including
                                // its unit check and any server notice.
                                continue;
                            }
                            else
                            {
                                if (item.v_type_name != goodsTypeModel.v_name)
                                {
                                    hasChange = true;
                                    // Example: stored type name "Old", current record name "New";
                                    // the item gets "New", is saved at once, and is flagged for
                                    // the server notice.
                                    item.v_type_name = goodsTypeModel.v_name;
                                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateServiceItem(item);
                                }
                            }
                            // i_unit_pk is read with .Value, so a null unit key throws and goes to
                            // the catch, which ends the whole load for this call.
                            var goodUnitModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsUnitModel(item.i_unit_pk.Value);//查找商品单位是否变更
                            if (goodUnitModel == null)
                            {
                                continue;
                            }
                            else
                            {
                                if (item.v_unit_name != goodUnitModel.v_name)
                                {
                                    hasChange = true;
                                    item.v_unit_name = goodUnitModel.v_name;
                                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateServiceItem(item);
                                }
                            }
                            // The server gets one notice per item even when both the type and the
                            // unit name changed and the item was saved twice.
                            if (hasChange)
                            {
                                // 通知服务器更新
                                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateServiceInfo(item.v_no);
                            }
                        }
                    }
                    // Assigns the full sorted list, so any earlier search filter is cleared on
                    // reload.
                    ServerDataLists = serverDataLists;
                    if (ServerDataLists != null)
                    {
                        // Publishes the items keyed by pk for shared use elsewhere; ToDictionary
                        // throws on a duplicate pk, which lands in the catch after the grid list
                        // has already been assigned.
                        VeltaVia.Modules.StaticVariables.PublicVariables.dicServceItem = ServerDataLists.ToDictionary(c => c.pk);
                    }
                    IsBusyVisibility = Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    string erroReason = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "【初始化商品分类数据】出错。原因:" + erroReason, ex);
                }
            });
        }

        /// <summary>
        /// 添加按钮事件
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // With no category picked, or with the root's number, adding is blocked only when the
            // root has no child categories to place the item in.
            if (this._TypeNo == null || this._TypeNo == "-1")
            {
                if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
                {
                    TreeViewModel rootNode = GoodsTypeTreeLists[0];
                    if (rootNode.ChildList == null || rootNode.ChildList.Count == 0)
                    {
                        MessageBoxHelper.ShowMsg("请先创建一个分类", "提示");
                        return;
                    }
                }
            }
            // The constructor taking a category number opens the dialog in add mode; it may get
            // null when no node has been picked.
            AddServicesProject servcieProject = new AddServicesProject(_TypeNo);
            servcieProject.Owner = this;
            servcieProject.ShowDialog();
            // ShowDialog is modal, so this reload runs only after the dialog closes.
            GetSourceData(_TypeNo);
        }

        /// <summary>
        /// 双击表体
        /// </summary>
        private void zenrarenDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the click point and walks up the visual tree; only a click inside a
            // DataGridRow opens editing, so double clicks on headers or empty grid space do
            // nothing.
            Point position = e.GetPosition(zenrarenDataGrid);
            IInputElement hitElement = zenrarenDataGrid.InputHitTest(position);
            DependencyObject element = hitElement as DependencyObject;
            bool isRow = false;
            while (element != null)
            {
                if (element is DataGridRow)
                {
                    isRow = true;
                    break;
                }
                element = VisualTreeHelper.GetParent(element);
            }
            if (isRow)
            {
                // Reuses the edit handler, which acts on SelectedServerData rather than on the hit
                // row.
                btnUpdateModify_Click(null, null);
            }
        }

        /// <summary>
        /// 绑定序列号 设置序列号
        /// </summary>
        private void zenrarenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the tree and then reloads the root category, so the current selection is
            // not kept.
            LoadGoodsTypeTree();
        }

        /// <summary>
        /// 修改服务项目
        /// </summary>
        private void btnUpdateModify_Click(object sender, RoutedEventArgs e)
        {
            if (SelecedServerData == null)
            {
                MessageBoxHelper.ShowMsg("请先选择需要修改的数据", "提示");
                return;
            }
            // The constructor taking an item opens the same dialog in edit mode.
            AddServicesProject project = new AddServicesProject(SelecedServerData);
            project.Owner = this;
            project.ShowDialog();
            GetSourceData(_TypeNo);
        }

        /// <summary>
        /// 删除服务项目
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (SelecedServerData == null)
            {
                MessageBoxHelper.ShowMsg("请先选择需要删除的数据", "提示");
                return;
            }
            //先检查会员项目服务时间表是否已经相同的服务项目的商品使用
            var memItemTimeList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetChagerMemTimeGoodsPkData(0, SelecedServerData.pk);
            if (memItemTimeList != null && memItemTimeList.Count > 0)
            {
                // Blocks only when recorded time sums above zero; e.g. two rows with i_total_time
                // 0 and 0 give 0, and deletion may go on. A null i_total_time throws here.
                var costSumTime = memItemTimeList.Sum(c => c.i_total_time.Value);
                if (costSumTime > 0)
                {
                    MessageBoxHelper.ShowMsg("该项目不能删除!原因：会员消费时间表已经有记录", "提示");
                    return;
                }
            }
            //检查该服务项目是否已经预付款使用
            var billsPrestoreItemList = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModelList();
            if (billsPrestoreItemList != null && billsPrestoreItemList.Count > 0)
            {
                var model = billsPrestoreItemList.Where(c => c.i_item_pk == SelecedServerData.pk).ToList();
                decimal noPic = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetNoCheckoutPrestoreItemList(SelecedServerData.pk, SelecedServerData.v_no);
                // Both conditions must hold: a prestore item referencing this pk exists, and the
                // uncheckedout amount is positive; an amount of 0 lets deletion go on.
                if (model != null && model.Count > 0 && noPic > 0)
                {
                    MessageBoxHelper.ShowMsg(string.Format("该项目不能删除!原因：该商品已经预收款{0}", noPic), "提示");
                    return;
                }
            }
            //检查该服务项目是否是赠送卡计次使用
            var packageDetailModel = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDetailModel(SelecedServerData.pk, 0);
            if (packageDetailModel != null)
            {
                string promt = string.Format("该项目不能删除!原因：该商品已经在赠送卡{0}中被使用", packageDetailModel.v_package_no);
                MessageBoxHelper.ShowMsg(promt, "提示");
                return;
            }
            //检查该服务项目是否是优惠券的营销活动适用项目使用
            var couponsGLPXList = GarviTro.BLL.BaseDataManagement.ThirdPartyPlatformManager.Instance.GetCouponsGLPXList(2, SelecedServerData.v_no); //2 是表示服务项目
            if (couponsGLPXList != null && couponsGLPXList.Count > 0)
            {
                MessageBoxHelper.ShowMsg("该项目不能删除!原因：该商品已经在优惠券营销活动中被使用", "提示");
                return;
            }
            //弹出提醒是否确认删除
            bool pormt = MessageBoxHelper.ShowAsk("确认是否删除该服务项目？", "提示");
            if (pormt)
            {
                pormt = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.DeleteServiceItem(SelecedServerData.pk);
                if (pormt)
                {
                    //通知服务器删除该商品
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.DeleteServiceInfo(SelecedServerData.v_no);
                    //清除时间表中改商品没有消费的记录
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.hyTimeDataDeleteByGoodsPk(0, SelecedServerData.pk);
                    MessageBoxHelper.ShowMsg("删除服务项目成功", "提示");
                    // The audit text records the current user's name and number with the deleted
                    // item's name and code.
                    string promtMessage = string.Format("{0}[{1}]执行删除服务项目档案操作。[服务项目:{2}，编码:{3}]", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, SelecedServerData.v_name, SelecedServerData.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("档案管理", promtMessage, 0);
                    //刷新列表
                    GetSourceData(_TypeNo);

                }

            }
        }

        /// <summary>
        /// 打开服务项目导出窗口，关闭后刷新数据
        /// </summary>
        private void btnPwdReset_Click(object sender, RoutedEventArgs e)
        {
            ExportServicesWindow exportWindow = new ExportServicesWindow();
            exportWindow.ShowDialog();
            // Reloads the remembered category and then rebuilds the tree; the tree load ends by
            // reloading the root category too, so the grid ends up on the root.
            GetSourceData(_TypeNo);
            LoadGoodsTypeTree();
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void zenrarenSearchTextBoxEx_OnSearch(object sender, SearchEventArgs e)
        {
            // With nothing fetched there is nothing to filter.
            if (serverDataLists == null || serverDataLists.Count == 0) return;
            string keywords = zenrarenTextBoxExSearch.Text;
            // Contains is case-sensitive and throws if the name or number is null on an item.
            var list = serverDataLists.Where(c => c.v_name.Contains(keywords) || (c.v_short_code != null && c.v_short_code.Contains(keywords)) || c.v_no.Contains(keywords) || (c.v_barcode != null && c.v_barcode.Contains(keywords)));
            // A new list is assigned so the setter raises the notice and the grid rebinds; an
            // empty keyword matches every item because Contains("") is true.
            ServerDataLists = new List<base_server_item_info>(list);
        }

        /// <summary>
        /// 导出基础模型
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid's current list, so a search filter limits the export to the
            // matching items.
            if (ServerDataLists.Count == 0)
            {
                MessageBoxHelper.ShowMsg(NoDataForOutModel, MsgTitleNormal);
                return;
            }
            Microsoft.Win32.SaveFileDialog saveDialog = new Microsoft.Win32.SaveFileDialog();
            saveDialog.Filter = Excel2007Filter;
            // ShowDialog returns a nullable bool; the cast treats any non-true result as cancel.
            if (!(bool)saveDialog.ShowDialog())
            {
                return;
            }
            NPOI.SS.UserModel.IWorkbook workbook = new NPOI.HSSF.UserModel.HSSFWorkbook();
            // The sheet name comes from the constant above.
            NPOI.SS.UserModel.ISheet sheet = workbook.CreateSheet(GoodsProListFromExcelNumber);
            string[] headers = new string[] { "服务项目名称", "分类名称", "单位", "门市价", "会员价低级", "会员价中级", "会员价高级", "服务时间" };
            // Row 0 holds the headers, and item rows start at 1; e.g. three items fill rows 1 to
            // 3.
            NPOI.SS.UserModel.IRow outRowstu = sheet.CreateRow(0);
            for (int k = 0; k < headers.Length; k++)
            {
                NPOI.SS.UserModel.ICell cell = outRowstu.CreateCell(k);
                cell.SetCellValue(headers[k]);
            }
            int outNum = 1;
            foreach (var item in ServerDataLists)
            {
                outRowstu = sheet.CreateRow(outNum);
                outNum++;
                // The switch maps each header position to one field, so headers and cases must
                // stay in step when a column is added.
                for (int k = 0; k < headers.Length; k++)
                {
                    NPOI.SS.UserModel.ICell cell = outRowstu.CreateCell(k);
                    switch (k)
                    {
                        case 0:
                            cell.SetCellValue(item.v_name);
                            break;
                        case 1:
                            cell.SetCellValue(item.v_type_name);
                            break;
                        case 2:
                            cell.SetCellValue(item.v_unit_name);
                            break;
                        case 3:
                            cell.SetCellValue(Convert.ToDouble(item.f_retail_price));
                            break;
                        case 4:
                            cell.SetCellValue(Convert.ToDouble(item.f_mem_price1));
                            break;
                        case 5:
                            cell.SetCellValue(Convert.ToDouble(item.f_mem_price2));
                            break;
                        case 6:
                            cell.SetCellValue(Convert.ToDouble(item.f_mem_price3));
                            break;
                        case 7:
                            cell.SetCellValue(Convert.ToDouble(item.i_duration));
                            break;
                        default:
                            break;
                    }
                }
            }
            try
            {
                // The file is created or overwritten at the chosen path; the success message
                // follows only if writing completes.
                FileStream fileStreamEsc = System.IO.File.Create(saveDialog.FileName);
                workbook.Write(fileStreamEsc);
                fileStreamEsc.Close();
                MessageBoxHelper.ShowMsg(ByeSuccessOutModel, MsgTitleNormal);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 批量设置服务项目
        /// </summary>
        private void btnBatchUpdateModify_Click(object sender, RoutedEventArgs e)
        {
            // Uses the tree's current selection directly rather than _TypeNo, and fetches that
            // category's items afresh, without search filtering.
            var treeData = treeGoodsType.SelectedItem as TreeViewModel;
            if (treeData == null) { MessageBoxHelper.ShowMsg("请选择左侧分类", "提示"); return; }
            var list = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServerItemModelList(treeData.No);
            if (list == null || list.Count == 0)
            {
                MessageBoxHelper.ShowMsg("该分类下未有服务项目存在，无法操作", "提示");
                return;
            }
            BatchUpdateService batchUpdateService = new BatchUpdateService();
            batchUpdateService.Owner = this;
            batchUpdateService.typeNo = treeData.No;
            // The dialog receives the category number and item list through public fields set
            // before ShowDialog.
            batchUpdateService.serverItemList = list;
            batchUpdateService.ShowDialog();
            GetSourceData(treeData.No);
        }

        /// <summary>
        /// 初始化显示
        /// </summary>
        private void InitialWindowMode()
        {
            // Only column visibility depends on the product version; the product number and
            // barcode columns are hidden for the four listed versions, and every other version
            // keeps the layout from the XAML.
            var modeType = PublicVariables.CurrentVersion.CurrentSoftVersion;
            switch (modeType)
            {
                case SoftVersionType.IxvoLioHui:
                    break;
                case SoftVersionType.IxvoLioLight:
                    break;
                case SoftVersionType.ZaltaVexSBMVIP:
                case SoftVersionType.ZaltaVexSBMLight:
                case SoftVersionType.TeldaRioBMLight:
                    this.zenrarenDataGridTextColumnProNo.Visibility = Visibility.Collapsed;
                    this.zenrarenDataGridTextColumnBarCode.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.BelteNo:
                    this.zenrarenDataGridTextColumnProNo.Visibility = Visibility.Collapsed;
                    this.zenrarenDataGridTextColumnBarCode.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }
    }
}
