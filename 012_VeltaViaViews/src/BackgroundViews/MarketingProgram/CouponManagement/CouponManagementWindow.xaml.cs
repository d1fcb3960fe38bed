/*
 * Lets a user choose, for each cashier way, which goods a coupon may be used on: all goods, chosen
 * goods types (i_category 0 rows in SelectedCpxlData) or chosen goods items (i_category 1 rows in
 * SelectedCpzlData). On load the cashier ways are fetched and the first is selected.
 * cmbCouponType_SelectionChanged copies the selected way's settings into the form and reloads both
 * lists through ClearList. Adding rows only changes the lists in memory, and btnSave_Click writes
 * them to the database. Delete and clear act on the database at once. The shared flag
 * isItemSelectStatusChange, together with CheckModify, lets Window_Closing warn about unsaved
 * edits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElmeVia.Modules.WebManager;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.RadioButtons;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MarketingProgramManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.CouponManagement
{
    /// <summary>
    /// CouponManagementWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CouponManagementWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Starts collapsed; ClearList makes it visible while it reloads the lists and the
        /// dispatcher callback collapses it again.
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Collapsed;
        /// <summary>
        /// 正在加载
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get => _IsBusyVisibility;
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Replaced as a whole by LoadCashierDatas rather than edited in place, which is why the
        /// setter must raise the change notification.
        /// </summary>
        private ObservableCollection<base_cashier_way> _CashierDataLists = new ObservableCollection<base_cashier_way>(); 
        /// <summary>
        /// 收银方式列表
        /// </summary>
        public ObservableCollection<base_cashier_way> CashierDataLists
        {
            get => _CashierDataLists;
            set
            {
                _CashierDataLists = value;
                OnPropertyChanged("CashierDataLists");
            }
        }

        /// <summary>
        /// Nearly every handler below reads this first and returns at once when it is null.
        /// </summary>
        private base_cashier_way _SelectCashierModel;
        /// <summary>
        /// 选中的收银方式
        /// </summary>
        public base_cashier_way SelectCashierModel
        {
            get => _SelectCashierModel;
            set
            {
                _SelectCashierModel = value;
                OnPropertyChanged("SelectCashierModel");
            }
        }

        /// <summary>
        /// Holds the per-item (i_category 1) rows for the selected cashier way, filled by ClearList
        /// from the database and by SaveGoodsItemsWindow with new rows; rows whose pk is not above
        /// zero are inserted when saved.
        /// </summary>
        private ObservableCollection<DataGridCouponModel> _SelectedCpzlData = new ObservableCollection<DataGridCouponModel>(); 
        /// <summary>
        /// 右面查询出来的菜谱的数据
        /// </summary>
        public ObservableCollection<DataGridCouponModel> SelectedCpzlData
        {
            get => _SelectedCpzlData;
            set
            {
                _SelectedCpzlData = value;
                OnPropertyChanged("SelectedCpzlData");
            }
        }
        /// <summary>
        /// Public backing field; MIDeleteCater_Click reads it directly instead of through the
        /// property.
        /// </summary>
        public DataGridCouponModel selectedCpzlModel = null;
        public DataGridCouponModel SelectedCpzlModel
        {
            get => selectedCpzlModel;
            set
            {
                selectedCpzlModel = value;
                OnPropertyChanged("SelectedCpzlModel");
            }
        }

        /// <summary>
        /// Holds the per-type (i_category 0) rows, filled by ClearList and by SaveGoodsTypeWindow.
        /// </summary>
        private ObservableCollection<DataGridCouponModel> _SelectedCpxlData = new ObservableCollection<DataGridCouponModel>();
        /// <summary>
        /// 右面查询出来的菜谱的数据
        /// </summary>
        public ObservableCollection<DataGridCouponModel> SelectedCpxlData
        {
            get => _SelectedCpxlData;
            set
            {
                _SelectedCpxlData = value;
                OnPropertyChanged("SelectedCpxlData");
            }
        }
        public DataGridCouponModel selectedCpxlModel = null;
        public DataGridCouponModel SelectedCpxlModel
        {
            get => selectedCpxlModel;
            set
            {
                selectedCpxlModel = value;
                OnPropertyChanged("SelectedCpxlModel");
            }
        }

        /// <summary>
        /// Scope mode chosen by the radio buttons: 0 all goods, 1 goods types, 2 goods items;
        /// btnSave_Click writes it to i_djq_type and CheckModify compares it with that field.
        /// </summary>
        private int priceMode = 0;
        /// <summary>
        /// Unsaved-edit flag: set by adds and checkbox edits, cleared when another cashier way is
        /// selected and after a save, and possibly set by CheckModify.
        /// </summary>
        private bool isItemSelectStatusChange = false;


        public CouponManagementWindow()
        {
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // At this point SelectCashierModel is still null, so RadioButton_Checked returns early
            // and priceMode keeps its initial 0.
            zenrarenRadioButtonAll.IsChecked = true;
            // Selecting the first entry gives the other handlers a cashier way to work on.
            LoadCashierDatas();
        }

        #region 加载数据
        /// <summary>
        /// 加载收银方式数据
        /// </summary>
        private void LoadCashierDatas()
        {
            try
            {
                List<base_cashier_way> tempBaseCashierWay = CashierWayManager.Instance.GetAllCouponsModelList();
                // A null result leaves the previous list and selection as they were.
                if (tempBaseCashierWay == null) return;
                CashierDataLists = new ObservableCollection<base_cashier_way>(tempBaseCashierWay);
                if (CashierDataLists != null && CashierDataLists.Count > 0)
                {
                    SelectCashierModel = CashierDataLists.FirstOrDefault();
                }
            }
            catch (Exception exp)
            {

                // Logs the inner exception's message when there is one, since it usually names the
                // real cause.
                string errorInfo = (exp.InnerException == null) ? exp.Message : exp.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(CouponManagementWindow), "加载收银方式数据出错：" + errorInfo, exp);
            }
        }
        #endregion

        #region 添加优惠券
        /// <summary>
        /// 添加优惠券
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MIAddCater_Click(object sender, RoutedEventArgs e)
        {
            VeltaVia.Views.BackgroundViews.BaseInfo.CashierWayInfo.EditCashierWay editCashierWay = new VeltaVia.Views.BackgroundViews.BaseInfo.CashierWayInfo.EditCashierWay();
            // Set before ShowDialog so the dialog already has the flag when it opens.
            editCashierWay.m_isAddCoupons = true;
            editCashierWay.Owner = this;
            editCashierWay.ShowDialog();
            // Reloads whatever the dialog result; this rebuilds the collection and selects the
            // first cashier way again, so the earlier selection is not kept.
            LoadCashierDatas();
        }
        #endregion

        #region 增加专属券

        /// <summary>
        /// Only the goods-type and goods-item modes accept rows; the picked rows go into the
        /// in-memory lists and reach the database only on save.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var selectCashier = SelectCashierModel;
            if (selectCashier == null) return;

            if (zenrarenRadioButtonXL.IsChecked == true)
            {
                SelectGoodsTypeWindow selectGoodsTypeWindow = new SelectGoodsTypeWindow();
                selectGoodsTypeWindow.Owner = this;
                selectGoodsTypeWindow.ShowDialog();
                // DialogResult is true only when the dialog was confirmed; any other close adds
                // nothing.
                if (selectGoodsTypeWindow.DialogResult==true)
                {
                    SaveGoodsTypeWindow(selectGoodsTypeWindow.m_SelectItemList);
                }
            }
            else if (zenrarenRadioButtonDishes.IsChecked == true)
            {
                SelectGoodsItemsWindow selectCpzlWindow = new SelectGoodsItemsWindow();
                selectCpzlWindow.Owner = this;
                selectCpzlWindow.ShowDialog();
                if (selectCpzlWindow.DialogResult==true)
                {
                    SaveGoodsItemsWindow(selectCpzlWindow.m_SelectItemList);
                }
            }
            else
            {
                // Reached in the all-goods mode, where there is no range to add to.
                LogHelper.WriteShowLog("请先选择要添加卡券类型", "错误");
            }
        }
        #endregion

        /// <summary>
        /// 切换优惠券使用范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Sets priceMode and shows the one grid that matches the checked button; the lists
            // themselves are not touched here.
            ZenrarenRadioButton radioButton = sender as ZenrarenRadioButton;
            if (radioButton == null)
            {
                return;
            }
            var selectCashier = SelectCashierModel;
            // With no cashier way selected, the mode and grid visibility stay as they were.
            if (selectCashier == null)
            {
                return;
            }
            if (radioButton.Name == nameof(zenrarenRadioButtonAll))
            {
                priceMode = 0;
                dataGridALL.Visibility = Visibility.Visible;
                dataGridType.Visibility = Visibility.Collapsed;
                dataGridGoods.Visibility = Visibility.Collapsed;
            }
            else if (radioButton.Name == nameof(zenrarenRadioButtonXL))
            {
                priceMode = 1;
                dataGridALL.Visibility = Visibility.Collapsed;
                dataGridType.Visibility = Visibility.Visible;
                dataGridGoods.Visibility = Visibility.Collapsed;
            }
            if (radioButton.Name == nameof(zenrarenRadioButtonDishes))
            {
                priceMode = 2;
                dataGridALL.Visibility = Visibility.Collapsed;
                dataGridType.Visibility = Visibility.Collapsed;
                dataGridGoods.Visibility = Visibility.Visible;
            }
        }

        #region 保存专属券菜谱
        /// <summary>
        /// 保存专属券菜谱
        /// </summary>
        /// <param name="e"></param>
        private void SaveGoodsItemsWindow(List<GoodItemInfo> e)
        {
            // Builds one new in-memory row for each picked goods item that the items list does not
            // already hold.
            if (e == null || e.Count == 0)
            {
                return;
            }
            var selectedCashier = SelectCashierModel;
            if (selectedCashier == null)
            {
                return;
            }
            // Set before the loop, so the window counts as modified even if every pick turns out
            // to be a duplicate.
            isItemSelectStatusChange = true;
            foreach (var item in e)
            {
                // A row counts as a duplicate when cashier pk, goods number and goods type all
                // match; picking item number A01 of type 1 twice therefore yields a single row.
                DataGridCouponModel db = SelectedCpzlData.FirstOrDefault(p => p.CouponsAstrictModel.i_syfs_pk == selectedCashier.pk && p.CouponsAstrictModel.v_goods_no == item.v_no
            && p.CouponsAstrictModel.i_good_type == item.type);
                if (db != null)
                {
                    continue;
                }
                sale_coupons_astrict sale_coupons_astrict = new sale_coupons_astrict();
                sale_coupons_astrict.i_good_type = item.type;
                sale_coupons_astrict.i_goods_pk = item.pk;
                sale_coupons_astrict.i_operator_pk = PublicVariables.CurrentUser.pk;
                sale_coupons_astrict.i_syfs_pk = selectedCashier.pk;
                sale_coupons_astrict.t_create_time = DateTime.Now;
                sale_coupons_astrict.v_goods_name = item.v_name;
                sale_coupons_astrict.v_goods_no = item.v_no;
                sale_coupons_astrict.i_category = 1;//0 各分类优惠券使用范围，1 专属券使用范围
                sale_coupons_astrict.v_operator_name = PublicVariables.CurrentUser.v_name;
                // The three flags start at 1, so ConversionModel shows a new row with all three
                // checkboxes ticked.
                sale_coupons_astrict.i_enable_server_comm = 1;
                sale_coupons_astrict.i_enable_mark_comm = 1;
                sale_coupons_astrict.i_enable_mem_discount = 1;
                // Wrapped rather than copied, so the checkbox handlers later edit this same
                // entity.
                SelectedCpzlData.Add(ConversionModel(sale_coupons_astrict));
            }
        }
        /// <summary>
        /// Same as SaveGoodsItemsWindow but for goods types: the duplicate key is cashier pk, type
        /// number and i_type, and rows get i_category 0.
        /// </summary>
        private void SaveGoodsTypeWindow(List<GoodTypeInfo> e)
        {
            
            if (e == null || e.Count == 0)
            {
                return;
            }

            var selectedCashier = SelectCashierModel;
            if (selectedCashier == null)
            {
                return;
            }
            // Marks unsaved changes before any row is checked for duplicates.
            isItemSelectStatusChange = true;
            foreach (var item in e)
            {
                DataGridCouponModel db = SelectedCpxlData.FirstOrDefault(p => p.CouponsAstrictModel.i_syfs_pk == selectedCashier.pk && p.CouponsAstrictModel.v_type_no == item.v_no
            && p.CouponsAstrictModel.i_type == item.i_type);
                if (db != null)
                {
                    continue;
                }
                sale_coupons_astrict sale_coupons_astrict = new sale_coupons_astrict();
                sale_coupons_astrict.v_type_name = item.v_name;
                sale_coupons_astrict.v_type_no = item.v_no;
                sale_coupons_astrict.i_type_pk = item.pk;
                sale_coupons_astrict.i_operator_pk = PublicVariables.CurrentUser.pk;
                sale_coupons_astrict.i_syfs_pk = selectedCashier.pk;
                sale_coupons_astrict.t_create_time = DateTime.Now;
                sale_coupons_astrict.i_type = item.i_type;
                sale_coupons_astrict.v_operator_name = PublicVariables.CurrentUser.v_name;
                sale_coupons_astrict.i_category = 0;//0 各分类优惠券使用范围，1 专属券使用范围
                sale_coupons_astrict.i_enable_server_comm = 1;
                sale_coupons_astrict.i_enable_mark_comm = 1;
                sale_coupons_astrict.i_enable_mem_discount = 1;
                SelectedCpxlData.Add(ConversionModel(sale_coupons_astrict));
            }
        }
        #endregion

        #region 删除优惠券
        /// <summary>
        /// 删除优惠券
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MIDeleteCater_Click(object sender, RoutedEventArgs e)
        {
            // Unlike adding, deleting acts on the database at once and needs no save.
            if (zenrarenRadioButtonAll.IsChecked == true)
            {
                LogHelper.WriteShowLog("优惠券使用范围为全部可用时不可删除范围", "错误");
                return;
            }
            var selectCashier = SelectCashierModel;
            if (selectCashier==null)
            {
                return;
            }
            // The confirmation comes before the check that a row is selected.
            if (!LogHelper.WriteConfirmLog("确定删除选中的优惠券吗？", "确认"))
            {
                return;
            }
            if (zenrarenRadioButtonXL.IsChecked == true)
            {
                // Reads the public field directly; it holds the same value as SelectedCpxlModel.
                var temp = selectedCpxlModel;
                if (temp == null)
                {
                    LogHelper.WriteConfirmLog("请先选择要删除专属券", "错误");
                    return;
                }
                // Deletes by the row's database pk.
                MarketingProgramManager.Instance.DeleteCouponsAstrict(temp.CouponsAstrictModel.pk);

                // Tells the web service about the change using the cashier way's number.
                WebServiceManager.Instance.UpdateCouponsAstrict(SelectCashierModel.v_no);

                string remark = string.Format("员工名[{0}],员工编号[{1}],收银方式[{2}]删除优惠券使用范围的信息",PublicVariables.CurrentUser.v_name,PublicVariables.CurrentUser.v_no,selectCashier.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("优惠券使用范围管理", remark, 0);

                // The row leaves the list only after the delete, web sync and log calls have
                // returned.
                SelectedCpxlData.Remove(temp);
            }
            else if (zenrarenRadioButtonDishes.IsChecked == true)
            {
                // Same steps as the goods-type branch, applied to the goods-item list.
                var temp = selectedCpzlModel;
                if (temp == null)
                {
                    LogHelper.WriteConfirmLog("请先选择要优惠券", "错误");
                    return;
                }
                MarketingProgramManager.Instance.DeleteCouponsAstrict(temp.CouponsAstrictModel.pk);

                WebServiceManager.Instance.UpdateCouponsAstrict(SelectCashierModel.v_no);

                string remark = string.Format("员工名[{0}],员工编号[{1}],收银方式[{2}]删除优惠券使用范围的信息", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, selectCashier.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("优惠券使用范围管理", remark, 0);

                SelectedCpzlData.Remove(temp);
            }
        }

        private void MIClear_Click(object sender, RoutedEventArgs e)
        {
            var selectCashier = SelectCashierModel;
            if (selectCashier == null)
            {
                return;
            }

            // The prompt names the cashier way by its payment-way text.
            if (!LogHelper.WriteConfirmLog("确定清空["+ selectCashier.v_payment_way + "]全部数据吗？", "确认"))
            {
                return;
            }
            // In the all-goods mode neither branch runs, so confirming does nothing.
            if (zenrarenRadioButtonXL.IsChecked==true)
            {
                // Deletes every type-scope row (category 0) of this cashier way, then reloads both
                // lists from the database.
                MarketingProgramManager.Instance.DeleteCouponsAstrictBySyfsPKandCategory(selectCashier.pk,0);
                ClearList(selectCashier.pk, 0);

                WebServiceManager.Instance.UpdateCouponsAstrict(selectCashier.v_no);

                string remark = string.Format("员工名[{0}],员工编号[{1}],收银方式[{2}]清空专属券使用范围信息", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, selectCashier.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("优惠券使用范围管理", remark, 0);
            }
            else if (zenrarenRadioButtonDishes.IsChecked == true)
            {
                // Same for the item-scope rows (category 1).
                MarketingProgramManager.Instance.DeleteCouponsAstrictBySyfsPKandCategory(selectCashier.pk, 1);
                ClearList(selectCashier.pk,1);

                WebServiceManager.Instance.UpdateCouponsAstrict(selectCashier.v_no);

                string remark = string.Format("员工名[{0}],员工编号[{1}],收银方式[{2}]清空专属券使用范围信息", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, selectCashier.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("优惠券使用范围管理", remark, 0);
            }
        }

        /// <summary>
        /// Empties both lists and refills them with every row stored for cashierPK, whatever the
        /// second argument is; any in-memory rows not yet saved are discarded.
        /// </summary>
        private void ClearList(int cashierPK,int i)
        {
            // Clearing first keeps the reload from appending duplicates of rows already shown.
            SelectedCpzlData.Clear();
            SelectedCpxlData.Clear();

            // Made visible before the reload is scheduled; the dispatcher callback collapses it.
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Reads the database and fills both lists on the UI thread; the Task only
                    // schedules this work, so the load still blocks the dispatcher while it runs.
                    // The busy overlay is hidden here, and also by the catch inside this delegate
                    // if the read throws.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        try
                        {
                        var astrictList = MarketingProgramManager.Instance.GetCouponsAstrictModelList(cashierPK);
                        // Rows are split by i_category: 0 goes to the type list and 1 to the item
                        // list.
                        List<sale_coupons_astrict> sale_cpxls = astrictList.Where(p => p.i_category == 0).ToList();
                        foreach (var item in sale_cpxls)
                        {
                            SelectedCpxlData.Add(ConversionModel(item));   
                        }
                        List<sale_coupons_astrict> sale_cpzls = astrictList.Where(p => p.i_category == 1).ToList();
                        foreach (var item in sale_cpzls)
                        {
                        	SelectedCpzlData.Add(ConversionModel(item));   
                        }
                        IsBusyVisibility = Visibility.Collapsed;
                        }
                        catch (Exception exp)
                        {
                            IsBusyVisibility = Visibility.Collapsed;
                            string errorInfo = (exp.InnerException == null) ? exp.Message : exp.InnerException.Message;
                            QuaviNex.Log.LogHelper.WriteErrorLog(typeof(CouponManagementWindow), "加载菜谱类型出错：" + errorInfo, exp);
                        }
                    }));
                }
                catch (Exception exp)
                {

                    string errorInfo = (exp.InnerException == null) ? exp.Message : exp.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(CouponManagementWindow), "加载菜谱类型出错：" + errorInfo, exp);
                }
            });
        }

        /// <summary>
        /// 模板转实体模板
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private DataGridCouponModel ConversionModel(sale_coupons_astrict e)
        {
            // Wraps the entity and turns its three nullable ints into checkbox booleans, where
            // only a value of 1 counts as true; null becomes 0, so null or 2 both give false.
            DataGridCouponModel dataGridCouponModel = new DataGridCouponModel();
            // The wrapper keeps the same entity object, so edits to CouponsAstrictModel are what
            // btnSave_Click later writes.
            dataGridCouponModel.CouponsAstrictModel = e;
            dataGridCouponModel.IsEnableMarkComm = (e.i_enable_mark_comm ?? 0) == 1 ? true : false;
            dataGridCouponModel.IsEnableMemDiscount = (e.i_enable_mem_discount ?? 0) == 1 ? true : false;
            dataGridCouponModel.IsEnableServerComm = (e.i_enable_server_comm ?? 0) == 1 ? true : false;
            return dataGridCouponModel;
        }
        #endregion

        /// <summary>
        /// Opens the quantity dialog for the selected cashier way; nothing on this window is
        /// reloaded afterwards.
        /// </summary>
        private void btnIntegralConvert_Click(object sender, RoutedEventArgs e)
        {
            var selectCashier = SelectCashierModel;

            if (selectCashier == null)
            {
                return;
            }
            CouponQuantityControlWindow couponQuantityControlWindow = new CouponQuantityControlWindow();
            couponQuantityControlWindow.m_cashierWay = selectCashier;
            couponQuantityControlWindow.Owner = this;
            couponQuantityControlWindow.ShowDialog();
        }

        /// <summary>
        /// Copies the selected cashier way's settings into the form and reloads its rows.
        /// </summary>
        private void cmbCouponType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectCashier = SelectCashierModel;
            if (selectCashier == null)
            {
                return;
            }
            // Cleared before the controls are set, so changes from this load do not count as
            // unsaved edits.
            isItemSelectStatusChange = false;
            // A stored value of 1 ticks the box; null or any other value leaves it unticked.
            cbxteIntegralConvert.IsChecked = (selectCashier.i_mem_integral_exchange ?? 0) == 1;
            // Shows an empty box when f_integral_exchange is null on the selected coupon.
            tbxIntegralConvertRatio.Text = selectCashier.f_integral_exchange?.ToString() ?? string.Empty;
            // Checking a button runs RadioButton_Checked, which sets priceMode; WPF raises no
            // Checked event for a button that is already checked, and a value outside 0–2 changes
            // no button, so priceMode may keep its old value.
            switch (selectCashier.i_djq_type)
            {
                case 0:
                    zenrarenRadioButtonAll.IsChecked = true;
                    break;
                case 1:
                    zenrarenRadioButtonXL.IsChecked = true;
                    break;
                case 2:
                    zenrarenRadioButtonDishes.IsChecked = true;
                    break;
            }
            // Reloads both lists for the newly selected cashier way; the existing rows from the
            // previous one are cleared first.
            ClearList(selectCashier.pk,0);
        }

        /// <summary>
        /// Copies the selected item row's isEnableServerComm checkbox into its entity as 1 or 0; it
        /// only affects the row that is currently selected.
        /// </summary>
        private void cbxGoodsItemsCover_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCpzlModel == null)
            {
                return;
            }
            var temp = SelectedCpzlModel.CouponsAstrictModel;
            if (temp != null)
            {
                temp.i_enable_server_comm = SelectedCpzlModel.isEnableServerComm ? 1 : 0;
                isItemSelectStatusChange = true;
            }
        }

        /// <summary>
        /// Same as cbxGoodsItemsCover_Click, for the selected type row.
        /// </summary>
        private void cbxGoodsTypeCover_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCpxlModel==null)
            {
                return;
            }
            var temp = SelectedCpxlModel.CouponsAstrictModel;
            if (temp != null)
            {
                temp.i_enable_server_comm = SelectedCpxlModel.isEnableServerComm ? 1 : 0;
                isItemSelectStatusChange = true;
            }
        }

        /// <summary>
        /// Copies the selected item row's isEnableMarkComm checkbox into i_enable_mark_comm as 1 or
        /// 0.
        /// </summary>
        private void cbxGoodsItemsConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCpzlModel == null)
            {
                return;
            }
            var temp = SelectedCpzlModel.CouponsAstrictModel;
            if (temp != null)
            {
                temp.i_enable_mark_comm = SelectedCpzlModel.isEnableMarkComm ? 1 : 0;
                isItemSelectStatusChange = true;
            }
        }

        /// <summary>
        /// Same as cbxGoodsItemsConfirm_Click, for the selected type row.
        /// </summary>
        private void cbxGoodsTypeConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCpxlModel == null)
            {
                return;
            }
            var temp = SelectedCpxlModel.CouponsAstrictModel;
            if (temp != null)
            {
                temp.i_enable_mark_comm = SelectedCpxlModel.isEnableMarkComm ? 1 : 0;
                isItemSelectStatusChange = true;
            }
        }

        #region 保存设置
        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves the form to the cashier way, then writes the rows of the active mode, syncs
            // the web service and reloads.
            var selectCashier = SelectCashierModel;

            if (selectCashier == null)
            {
                return;
            }
            // The form's mode, exchange flag and ratio are copied into the cashier way before
            // UpdateCashierWay so they are saved together.
            selectCashier.i_djq_type = priceMode;
            selectCashier.i_mem_integral_exchange = ((cbxteIntegralConvert.IsChecked ?? false) == true) ? 1 : 0;
            selectCashier.f_integral_exchange = tbxIntegralConvertRatio.InputValue;
            CashierWayManager.Instance.UpdateCashierWay(selectCashier);

            // Only the list matching the saved mode is written; in mode 0 no rows are written, and
            // edits in the other list are not saved.
            switch (selectCashier.i_djq_type)
            {
                case 1:
                    if (SelectedCpxlData != null && SelectedCpxlData.Count > 0)
                    {
                        foreach (var item in SelectedCpxlData)
                        {
                            // A row with a database pk above zero is updated; any other row is
                            // inserted as new.
                            if (item.CouponsAstrictModel.pk > 0)
                            {
                                MarketingProgramManager.Instance.UpdateCouponsAstrict(item.CouponsAstrictModel);
                            }
                            else
                            {
                                MarketingProgramManager.Instance.AddCouponsAstrict(item.CouponsAstrictModel);
                            }
                        }
                    }
                    break;
                case 2:
                    if (SelectedCpzlData != null && SelectedCpzlData.Count > 0)
                    {
                        foreach (var item in SelectedCpzlData)
                        {
                            if (item.CouponsAstrictModel.pk > 0)
                            {
                                MarketingProgramManager.Instance.UpdateCouponsAstrict(item.CouponsAstrictModel);
                            }
                            else
                            {
                                MarketingProgramManager.Instance.AddCouponsAstrict(item.CouponsAstrictModel);
                            }
                        }
                    }
                    break;
            }

            // Runs after both the cashier way and its rows are written, so the sync sees the saved
            // state.
            WebServiceManager.Instance.UpdateCouponsAstrict(SelectCashierModel.v_no);
            isItemSelectStatusChange = false;
            LogHelper.WriteShowLog("保存成功", "提示");
            // Rebuilds both lists from the database, replacing the in-memory rows with the stored
            // ones.
            ClearList(SelectCashierModel.pk,1);
        }
        #endregion

        /// <summary>
        /// Copies the selected item row's IsEnableMemDiscount checkbox into i_enable_mem_discount
        /// as 1 or 0.
        /// </summary>
        private void cbxGoodsItemsAgio_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCpzlModel == null)
            {
                return;
            }
            var temp = SelectedCpzlModel.CouponsAstrictModel;
            if (temp != null)
            {
                temp.i_enable_mem_discount = SelectedCpzlModel.IsEnableMemDiscount ? 1 : 0;
                isItemSelectStatusChange = true;
            }
        }

        /// <summary>
        /// Same as cbxGoodsItemsAgio_Click, for the selected type row.
        /// </summary>
        private void cbxGoodsTypeAgio_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCpxlModel == null)
            {
                return;
            }
            var temp = SelectedCpxlModel.CouponsAstrictModel;
            if (temp != null)
            {
                temp.i_enable_mem_discount = SelectedCpxlModel.IsEnableMemDiscount ? 1 : 0;
                isItemSelectStatusChange = true;
            }
        }

        /// <summary>
        /// 窗体关闭前检查是否修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Runs first so changes to the mode, exchange flag or ratio also count, not just row
            // edits.
            CheckModify();
            if (isItemSelectStatusChange)
            {
                if (!LogHelper.WriteConfirmLog("尚未保存，是否要关闭窗口？", "确认"))
                {
                    // Cancelling the close keeps the window and its unsaved edits.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Sets the unsaved flag when any of the three form settings differs from the selected
        /// cashier way, for example when i_djq_type is 1 and priceMode is 2.
        /// </summary>
        private void CheckModify()
        {
            // Skipped when the flag is already set or no cashier way is selected.
            if (!isItemSelectStatusChange && SelectCashierModel != null)
            {
                if (SelectCashierModel.i_djq_type != priceMode)
                {
                    isItemSelectStatusChange = true;
                }
                // A null i_mem_integral_exchange is not equal to 0 under nullable comparison, so
                // it counts as changed even when the box is unticked.
                if (SelectCashierModel.i_mem_integral_exchange != ((cbxteIntegralConvert.IsChecked ?? false) == true ? 1 : 0))
                {
                    isItemSelectStatusChange = true;
                }
                // Compares the stored ratio with the text box's current InputValue.
                if (SelectCashierModel.f_integral_exchange != tbxIntegralConvertRatio.InputValue)
                {
                    isItemSelectStatusChange = true;
                }
            }
        }
    }
}
