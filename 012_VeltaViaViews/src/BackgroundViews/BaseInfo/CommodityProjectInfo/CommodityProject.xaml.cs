/*
 * Shows the product categories as a tree and the products of the chosen category in a grid, and
 * lets the user add, edit, delete, batch-edit, import and export them to Excel. On load,
 * InitGoodsTypeInfoData builds the tree from the root category through the recursive BindTree. A
 * tree selection stores the category number in v_no and calls LoadDataByTask. LoadDataByTask
 * fetches the products, brings their cached type and unit names in line with the current records,
 * and publishes them. listData keeps the unfiltered load, and the search box filters from it into
 * GoodsDataLists, which the grid and the export use. Every dialog-based action reloads afterwards
 * with the stored v_no.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Printing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using QuaviNex.Log;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using ElmeVia.Models.Model;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo
{
    /// <summary>
    /// CommodityProject.xaml 的交互逻辑
    /// </summary>
    public partial class CommodityProject : WindowBase
    {

        /// <summary>
        /// Backing field for the busy indicator. It is made Visible when a load starts and
        /// Collapsed when the load finishes.
        /// </summary>
        private Visibility _isBusyVisibility;

        /// <summary>
        /// Raises a change notification on each set, so XAML bound through DataContext = this
        /// updates the indicator at once.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get => this._isBusyVisibility;
            set
            {
                this._isBusyVisibility = value;
                this.OnPropertyChanged(nameof(IsBusyVisibility));
            }
        }

        /// <summary>
        /// Tree roots. InitGoodsTypeInfoData replaces this collection on every call and adds at
        /// most one root node.
        /// </summary>
        private ObservableCollection<TreeViewModel> _goodsTypeTreeLists;
        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get => this._goodsTypeTreeLists;
            set
            {
                this._goodsTypeTreeLists = value;
                this.OnPropertyChanged(nameof(this.GoodsTypeTreeLists));
            }
        }

        /// <summary>
        /// What the grid shows. It is either the whole listData after a load or a new filtered list
        /// from the search.
        /// </summary>
        private List<base_goods_info> _goodsDataLists;
        public List<base_goods_info> GoodsDataLists
        {
            get => this._goodsDataLists;
            set
            {
                this._goodsDataLists = value;
                this.OnPropertyChanged(nameof(this.GoodsDataLists));
            }
        }
        /// <summary>
        /// Number of the selected category. It stays null until a tree node is selected, and it is
        /// passed to the add dialog and to every reload.
        /// </summary>
        private string v_no;
        /// <summary>
        /// Unfiltered result of the last load. The search always filters from this list, so
        /// clearing the search text brings every loaded row back.
        /// </summary>
        private List<base_goods_info> listData;
        /// <summary>
        /// Selected product. Edit, double-click and delete all read it, and null means no row is
        /// selected.
        /// </summary>
        private base_goods_info _selecedGoodsData;
        public base_goods_info SelecedGoodsData
        {
            get => this._selecedGoodsData;
            set
            {
                this._selecedGoodsData = value;
                this.OnPropertyChanged(nameof(this.SelecedGoodsData));
            }
        }
        /// <summary>
        /// listData is created before InitializeComponent so the search never sees null. Setting
        /// DataContext to the window makes the properties above bindable. Data is only loaded once
        /// the window has loaded.
        /// </summary>
        public CommodityProject()
        {
            listData = new List<base_goods_info>();
            InitializeComponent();
            this.DataContext = this;
            ShowColumnByVersion();//根据版本显示列
            this.Loaded += CommodityProject_Loaded;
        }




        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommodityProject_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued on the UI dispatcher at Background priority, so the tree is built after the
            // window has finished its first layout and render.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(InitGoodsTypeInfoData), DispatcherPriority.Background);
        }

        /// <summary>
        /// 初始化商品类型数据
        /// </summary>
        private void InitGoodsTypeInfoData()
        {
            // Any failure is only logged, and the tree is left empty or partly built.
            try
            {
                // The root is the first category with parent number "0" and i_type 1. If there is
                // none, the tree stays empty and no products load.
                base_goods_type baseType = GoodsManagement.Instance.GetGoodsTypeModelList().Where(x => x.v_parent_no == "0" && x.i_type == 1).FirstOrDefault();
                // All categories are fetched once and passed down the recursion, so BindTree never
                // queries again.
                List<base_goods_type> allType = GoodsManagement.Instance.GetGoodsTypeModelList();
                // A fresh collection on each call means Refresh drops the old nodes and the
                // previous selection.
                GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (baseType != null)
                {
                    TreeViewModel treeInfo = new TreeViewModel();
                    treeInfo.Name = baseType.v_name;
                    treeInfo.No = baseType.v_no;
                    treeInfo.Pk = baseType.pk;
                    treeInfo.TreeMode = baseType;
                    treeInfo.ChildList = new ObservableCollection<TreeViewModel>();
                    BindTree(baseType, allType, treeInfo);
                    GoodsTypeTreeLists.Add(treeInfo);
                    // Marks the single root node as selected.
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
            }
            catch (Exception e)
            {
                // Prefers the inner exception's message because it is usually the more specific
                // one.
                string Error = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(CommodityProject), "初始化商品类型数据错误：" + Error, e);
            }
        }

        /// <summary>
        /// 绑定树
        /// </summary>
        /// <param name="baseType"></param>
        /// <param name="dbType"></param>
        /// <param name="treeInfo"></param>
        private void BindTree(base_goods_type baseType, List<base_goods_type> dbType, TreeViewModel treeInfo)
        {
            // Depth-first build that attaches each child before descending into it. For root A
            // with children B and C, and D under B, the result is A→B→D and A→C. Only categories
            // with i_type 1 are kept. Each node gets an empty, non-null ChildList. The recursion
            // ends only if the parent numbers form no cycle.
            List<base_goods_type> childType = dbType.Where(x => x.v_parent_no == baseType.v_no && x.i_type == 1).ToList();
            foreach (base_goods_type one in childType)
            {
                TreeViewModel treeInfo2 = new TreeViewModel();
                treeInfo2.Name = one.v_name;
                treeInfo2.No = one.v_no;
                treeInfo2.Pk = one.pk;
                treeInfo2.TreeMode = one;
                treeInfo2.ChildList = new ObservableCollection<TreeViewModel>();
                treeInfo.ChildList.Add(treeInfo2);
                BindTree(one, dbType, treeInfo2);
            }
        }




        /// <summary>
        /// 树选择项选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedItem is null when nothing is selected, for example after the tree collection
            // is replaced.
            TreeViewModel selectedItem = treeGoodsType.SelectedItem as TreeViewModel;
            if (selectedItem == null)
            {
                return;
            }

            // Remembered so that Add, delete and the edit dialogs can reload the same category
            // later.
            v_no = selectedItem.No;
            LoadDataByTask(selectedItem.No);
        }



        /// <summary>
        /// 添加按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // The empty-children check runs only when no category is selected. In that case the
            // root must have at least one child category. If a category is selected, or the tree
            // is empty, the dialog opens directly.
            if (v_no == null || v_no == "")
            {
                //是否有
                if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
                {
                    TreeViewModel treeModel = GoodsTypeTreeLists[0];
                    if (treeModel.ChildList == null || treeModel.ChildList.Count == 0)
                    {
                        MessageBoxHelper.ShowPromptWindow("请先创建需要的商品分类类别", "提示");
                        return;
                    }
                }
            }
            // The modal dialog gets the category number, which may be null. The reload below runs
            // whatever the user did in the dialog.
            CommodityProjectEdit commodityProjectEdit = new CommodityProjectEdit(this.v_no);
            commodityProjectEdit.Owner = this;
            commodityProjectEdit.ShowDialog();

            LoadDataByTask(v_no);

        }

        /// <summary>
        /// 修改按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Update_Click(object sender, RoutedEventArgs e)
        {

            // Editing needs a selected product.
            if (SelecedGoodsData == null)
            {
                MessageBoxHelper.ShowPromptWindow("TrunBackText.CommodityBaseInfo.PleaseSelectGoods01", "提示");
                return;
            }
            CommodityProjectEdit commodityProjectEdit = new CommodityProjectEdit(SelecedGoodsData);
            commodityProjectEdit.Owner = this;
            commodityProjectEdit.ShowDialog();

            LoadDataByTask(v_no);
        }

        /// <summary>
        /// 数据表格的行双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the click point and walks up the visual tree until it reaches a
            // DataGridRow or the top. A double-click on a cell's text therefore counts as a row
            // hit, while a click on a column header or on the empty area below the rows does not.
            Point pt = e.GetPosition(zenrarenDataGrid);
            IInputElement inputElement = zenrarenDataGrid.InputHitTest(pt);
            DependencyObject obj = inputElement as DependencyObject;
            bool hitGridRow = false;
            while (obj != null)
            {
                if (obj is DataGridRow)
                {
                    hitGridRow = true;
                    break;
                }
                obj = VisualTreeHelper.GetParent(obj);
            }
            if (hitGridRow)
            {
                // The same flow as Update_Click once a row was hit.
                if (SelecedGoodsData == null)
                {
                    MessageBoxHelper.ShowPromptWindow("TrunBackText.CommodityBaseInfo.PleaseSelectGoods01", "提示");
                    return;
                }
                CommodityProjectEdit commodityProjectEdit = new CommodityProjectEdit(SelecedGoodsData);
                commodityProjectEdit.Owner = this;
                commodityProjectEdit.ShowDialog();

                LoadDataByTask(v_no);

            }
        }

        /// <summary>
        /// 数据表格的加载行事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The row header shows the 1-based position, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1; // 数据表格的行的标题索引
        }

        /// <summary>
        /// 加载商品数据
        /// </summary>
        private void LoadDataByTask(string v_no)
        {
            // Set on the UI thread before any work is queued, so the indicator appears at once.
            IsBusyVisibility = Visibility.Visible;
            // The task only posts the work back to the UI dispatcher. The queries, updates and
            // list assignment all run on the UI thread at Background priority.
            Task.Factory.StartNew(() =>
            {
                // This catch sees only failures while posting the work. Anything thrown inside the
                // queued action happens later on the UI thread.
                try
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                           new Action(() =>
                           {
                               // The search text is read here, so a reload after add, edit or
                               // delete reapplies the current filter to the loaded rows.
                               string key = zenrarenTextBoxExSearch.Text.Trim();

                               // The second OrderBy replaces the first as the main key. Because
                               // LINQ sorting is stable, rows end up ordered by i_pxxh, with ties
                               // kept in ConvertStringToInt(v_no) order. For example, with v_no
                               // values giving 10 and 2 and both i_pxxh 1, plus one with i_pxxh 0
                               // and value 5, the order is 5, 2, 10.
                               listData = GoodsManagement.Instance.GetGoodsModelList(v_no, "").OrderBy(x => x.v_no.ConvertStringToInt())
                               .OrderBy(x => x.i_pxxh).ToList();
                               if (listData != null)
                               {
                                   bool hasChange = false;
                                   foreach (base_goods_info one in listData)
                                   {
                                       // hasChange is reset for each product. It makes the server
                                       // push below happen once per product even when both the
                                       // type name and the unit name changed, although the local
                                       // save may run twice.
                                       hasChange = false;
                                       // A product whose type record is missing is skipped
                                       // entirely: neither its type name nor its unit name is
                                       // checked.
                                       base_goods_type baseType = GoodsManagement.Instance.GetGoodsTypeModel(one.i_type_pk);
                                       if (baseType == null)
                                       {
                                           continue;
                                       }
                                       // The cached type name is compared with the current type
                                       // record, and any difference is saved locally straight
                                       // away.
                                       if (one.v_type_name != baseType.v_name)
                                       {
                                           hasChange = true;
                                           one.v_type_name = baseType.v_name;
                                           GoodsManagement.Instance.UpdateGoods(one);
                                       }
                                       // A product with no unit is skipped like one whose unit
                                       // record is missing.
                                       base_goods_unit unitModel = one.i_unit_pk.HasValue ? GoodsManagement.Instance.GetGoodsUnitModel(one.i_unit_pk.Value) : null;
                                       // This continue also skips the server push below. A
                                       // type-name change on a product without a unit record is
                                       // therefore saved only locally.
                                       if (unitModel == null)
                                       {
                                           continue;
                                       }
                                       if (one.v_unit_name != unitModel.v_name)
                                       {
                                           hasChange = true;
                                           one.v_unit_name = unitModel.v_name;
                                           GoodsManagement.Instance.UpdateGoods(one);
                                       }
                                       if (hasChange)
                                       {
                                           // The server is told about the product by its number
                                           // only when a cached name actually changed.
                                           WebServiceManager.Instance.UpdateGoodInfo(one.v_no);
                                       }
                                   }
                               }
                               // The full list goes to the grid first. The filter below then
                               // narrows it from listData when search text remains after trimming.
                               GoodsDataLists = listData;
                               if (key != "")
                               {
                                   ZenrarenTextBoxExSearch_OnSearch(zenrarenTextBoxExSearch, null);
                               }
                               IsBusyVisibility = Visibility.Collapsed;
                           }));
                }
                catch (Exception e)
                {
                    // Hides the indicator when posting fails, and logs the inner message when
                    // there is one.
                    IsBusyVisibility = Visibility.Collapsed;
                    string Error = e.InnerException == null ? e.Message : e.InnerException.Message;
                    LogHelper.WriteErrorLog(typeof(CommodityProject), "加载数据异常：" + Error, e);
                }

            });
        }

        /// <summary>
        /// 刷新数据按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds only the tree. Products reload only through the tree selection or the
            // actions that call LoadDataByTask.
            InitGoodsTypeInfoData();
        }

        /// <summary>
        /// 删除按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // Delete checks run in this order: member time, prepaid-card items, coupons, user
            // confirmation, then references. The first one that blocks ends the method.
            if (SelecedGoodsData == null)
            {
                MessageBoxHelper.ShowPromptWindow("TrunBackText.CommodityBaseInfo.PleaseSelectGoods01", "提示");
                return;
            }

            //判断该商品存在会员时长
            List<mem_items_time_data> hyTimeDatas = MemberProfileManager.Instance.GetChagerMemTimeGoodsPkData(1, SelecedGoodsData.pk);
            if (hyTimeDatas != null && hyTimeDatas.Count > 0)
            {
                // Every record is expected to have a total time, because .Value on a null total
                // throws. Totals of 0 and 0 give 0 and the delete continues. Totals of 0 and 30
                // give 30 and the delete is blocked.
                int useNum = hyTimeDatas.Sum(x => x.i_total_time.Value);
                if (useNum > 0)
                {
                    //会员时长中包含此项目，不可删除
                    MessageBoxHelper.ShowPromptWindow("PromptMessage.CommodityBaseInfo.MemberTimeGoods", "提示");
                    return;
                }
            }

            //判断预存卡中是否存在此商品
            List<bill_prestore_item> prestoreItems = BillsManager.Instance.GetPrestoreItemList();
            if (prestoreItems != null && prestoreItems.Count > 0)
            {
                // The delete is blocked only when the product appears in prepaid-card items and
                // the amount from GetNoCheckoutPrestoreItemList (sheng) is above zero. With
                // matching items but sheng 0, the delete continues.
                List<bill_prestore_item> goodsPrestore = prestoreItems.Where(x => x.i_item_pk == SelecedGoodsData.pk).ToList();
                decimal sheng = BillsManager.Instance.GetNoCheckoutPrestoreItemList(SelecedGoodsData.pk, SelecedGoodsData.v_no);
                if (goodsPrestore != null && goodsPrestore.Count > 0 && sheng > 0)
                {
                    MessageBoxHelper.ShowPromptWindow("PromptMessage.CommodityBaseInfo.ExistsPreSavedCard", "提示");
                    return;
                }
            }
            //判断优惠券中是否存在
            List<base_coupons_info> couponGLPXs = ThirdPartyPlatformManager.Instance.GetCouponsGLPXList(1, SelecedGoodsData.v_no);
            // Any coupon linked to this product number blocks the delete.
            if (couponGLPXs != null && couponGLPXs.Count > 0)
            {
                MessageBoxHelper.ShowPromptWindow("PromptMessage.CommodityBaseInfo.ExistCoupon", "提示");
                return;
            }

            bool deleteRt = MessageBoxHelper.ShowConfirmWindow("MessageText.CommodityBaseInfo.isDelete01", "提示");
            if (deleteRt)
            {
                //判断该商品是否被引用
                bool rt = GoodsManagement.Instance.HasUseGoodsInfo(SelecedGoodsData.pk);
                if (rt)
                {
                    bool docontinue = MessageBoxHelper.ShowConfirmWindow("MessageText.CommodityBaseInfo.HaveBeenUsed02", "提示");
                    if (!docontinue)
                    {
                        return;
                    }
                }

                // The server delete, the member-time cleanup, the success message, the system log
                // and the reload follow only a successful local delete. On failure nothing else
                // happens and no message is shown.
                rt = GoodsManagement.Instance.DeleteGoods(SelecedGoodsData.pk);
                if (rt)
                {
                    WebServiceManager.Instance.DeleteGoodInfo(SelecedGoodsData.v_no);
                    MemberProfileManager.Instance.hyTimeDataDeleteByGoodsPk(1, SelecedGoodsData.pk);//删除会员时长中的相关数据结构
                    MessageBoxHelper.ShowPromptWindow("PromptMessage.CommodityBaseInfo.DeleteSuccess", "提示");

                    // Records the current user's name and number with the deleted product's name.
                    string sysContent = string.Format("{0}（{1}）对商品进行删除操作，商品名称：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelecedGoodsData.v_name);
                    SystemLogger.InsertLoggerToSystem("商品管理", sysContent, 0);

                    LoadDataByTask(v_no);
                }

            }
        }

        /// <summary>
        /// 关闭按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 搜索框的搜索处理事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {

            // This filters the rows already loaded, not the database; with nothing loaded the
            // search does nothing. Contains is case-sensitive and throws if the name or number
            // is null on a row.
            if (listData == null || listData.Count == 0)
                return;
            // Uses the raw text, while the reload trims it first. Text made only of spaces
            // therefore filters here, but is treated as empty on reload. An empty string matches
            // every row, because Contains("") is true.
            string searchStr = zenrarenTextBoxExSearch.Text;
            // A row matches on name, short code, number or barcode. A null short code or barcode
            // is simply not matched.
            var newArray = listData.Where(x => x.v_name.Contains(searchStr) || (x.v_short_code != null && x.v_short_code.Contains(searchStr)) || x.v_no.Contains(searchStr) || (x.v_barcode != null && x.v_barcode.Contains(searchStr)));
            // A new list instance is assigned so the property change makes the grid rebind.
            GoodsDataLists = new List<base_goods_info>(newArray);

        }

        /// <summary>
        /// 批量商品导入打开导入窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pwAlteration_Click(object sender, RoutedEventArgs e)
        {
            // The import dialog is modal. Afterwards products reload for the stored category and
            // the tree is rebuilt.
            ExportCommodityWindow export = new ExportCommodityWindow();
            export.ShowDialog();
            LoadDataByTask(v_no);
            InitGoodsTypeInfoData();
        }

        /// <summary>
        /// 导出EXCEL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

            // Exports GoodsDataLists, so an active search exports only the filtered rows.
            if (GoodsDataLists == null || GoodsDataLists.Count == 0)
            {
                MessageBoxHelper.ShowMessageWindow("当前没有符合要求的数据可导出！", "提示");
                return;

            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // Offers only .xls, which is the legacy Excel format that HSSFWorkbook writes.
            saveFileDialog.Filter = "EXCEL文件|*.xls;";

            if (saveFileDialog.ShowDialog() == false)
                return;

            IWorkbook workBook = new HSSFWorkbook();
            ISheet sheet = workBook.CreateSheet("商品数据");

            // Nine headers. The switch below fills one cell per header index, so adding a column
            // needs both a header here and a matching case.
            string[] headText = new string[] { "名称", "类型", "录入码", "计价单位", "采购单价", "零售价", "会员价1", "会员价2", "会员价3" };
            IRow headerRow = sheet.CreateRow(0);
            for (int i = 0; i < headText.Length; i++)
            {
                ICell cell = headerRow.CreateCell(i);
                cell.SetCellValue(headText[i]);
            }

            // Data starts at row 1 because row 0 holds the headers.
            int rowIndex = 1;
            foreach (base_goods_info one in GoodsDataLists)
            {
                IRow dataRow = sheet.CreateRow(rowIndex);
                rowIndex++;
                for (int i = 0; i < headText.Length; i++)
                {
                    ICell cell = dataRow.CreateCell(i);
                    switch (i)
                    {
                        case 0:
                            cell.SetCellValue(one.v_name);
                            break;
                        case 1:
                            cell.SetCellValue(one.v_type_name);
                            break;
                        case 2:
                            // The column headed 录入码 is filled from v_barcode.
                            cell.SetCellValue(one.v_barcode);
                            break;
                        case 3:
                            cell.SetCellValue(one.v_unit_name);
                            break;
                        case 4:
                            // Prices are converted to double so they are stored as numeric cells
                            // rather than text.
                            cell.SetCellValue(Convert.ToDouble(one.f_purchase_price));
                            break;
                        case 5:
                            cell.SetCellValue(Convert.ToDouble(one.f_retail_price));
                            break;
                        case 6:
                            cell.SetCellValue(Convert.ToDouble(one.f_mem_price1));
                            break;
                        case 7:
                            cell.SetCellValue(Convert.ToDouble(one.f_mem_price2));
                            break;
                        case 8:
                            cell.SetCellValue(Convert.ToDouble(one.f_mem_price3));
                            break;
                    }
                }
            }

            // The success message is shown only after the write completes. Any exception is
            // rethrown to the caller.
            try
            {
                // Create truncates an existing file, and the stream is closed even if Write throws.
                using (FileStream sw = System.IO.File.Create(saveFileDialog.FileName))
                {
                    workBook.Write(sw);
                    sw.Close();
                }
                MessageBoxHelper.ShowMessageWindow("导出成功！", "提示");
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// 批量修改按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBatchUpdateModify_Click(object sender, RoutedEventArgs e)
        {
            // Uses the tree's current selection directly instead of v_no, and refuses when nothing
            // is selected.
            TreeViewModel selectedItem = treeGoodsType.SelectedItem as TreeViewModel;
            if (selectedItem == null)
            {
                MessageBoxHelper.ShowPromptWindow("请选择要操作的类型", "提示");
                return;
            }

            // Fetched fresh and unsorted, independent of what the grid shows or the search filter.
            List<base_goods_info> serverItemList = GoodsManagement.Instance.GetGoodsModelList(selectedItem.No, "");
            if (serverItemList == null || serverItemList.Count == 0)
            {
                MessageBoxHelper.ShowPromptWindow("无可操作数据", "提示");
                return;
            }


            // typeNo and serverItemList are set before ShowDialog so the dialog has them when it
            // opens.
            BatchUpdateCommodity batchUpdate = new BatchUpdateCommodity();
            batchUpdate.Owner = this;
            batchUpdate.typeNo = selectedItem.No;
            batchUpdate.serverItemList = serverItemList;
            batchUpdate.ShowDialog();

            // Reloads the category that was batch-edited.
            LoadDataByTask(selectedItem.No);
        }


        /// <summary>
        /// 根据软件版本显示列
        /// </summary>
        private void ShowColumnByVersion()
        {
            // Only BaseSoft keeps the purchase-price column visible. Every other listed version
            // collapses it, and any version not listed keeps the visibility set in XAML.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {

                case SoftVersionType.BaseSoft:
                    break;

                case SoftVersionType.ClusterSoft:
                    colPurchasePrice.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.TheaterSoft:
                case SoftVersionType.SingleSoft:
                case SoftVersionType.TenantSoft:
                    colPurchasePrice.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.ChainSoft:
                    colPurchasePrice.Visibility = Visibility.Collapsed;
                    break;
            }
        }
    }
}
