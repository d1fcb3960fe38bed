/*
 * Lists the stored price schemes in a grid and lets the user add, edit, delete and export them.
 * The Loaded handler rebuilds the row list from PriceSchemeManager, and each add, edit or
 * successful delete calls it again to refresh the grid. Each row is a PriceSchemeModel that wraps
 * a base_item_price_scheme with text columns for its enable state, auto-payment flag and
 * payment-way name. The same row type holds a selection flag and an amount that the scheme picker
 * window uses.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.ViewModel;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.PriceScheme
{
    /// <summary>
    /// PriceSchemeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PriceSchemeWindow : WindowBase
    {
        /// <summary>
        /// Rows are cleared and refilled in place on reload rather than replaced, so anything bound
        /// to this collection keeps the same instance.
        /// </summary>
        private ObservableCollection<PriceSchemeModel> _priceSchemeModelList;

        public ObservableCollection<PriceSchemeModel> PriceSchemeModelList
        {
            get { return _priceSchemeModelList; }
            set
            {
                _priceSchemeModelList = value;
                OnPropertyChanged("PriceSchemeModelList");
            }
        }

        private PriceSchemeModel _selectPriceSchemeModel;

        /// <summary>
        /// The row that the edit and delete handlers act on; null means no row is chosen.
        /// </summary>
        public PriceSchemeModel SelectPriceSchemeModel
        {
            get { return _selectPriceSchemeModel; }
            set
            {
                _selectPriceSchemeModel = value;
                OnPropertyChanged("SelectPriceSchemeModel");
            }
        }

        public PriceSchemeWindow()
        {
            InitializeComponent();
            // Created before Loaded runs, so the first Clear has a collection to work on.
            PriceSchemeModelList = new ObservableCollection<PriceSchemeModel>();
        }

        #region 加载 双击打开

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PriceSchemeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first stops rows from being duplicated, because this handler runs again
            // after every add, edit and delete.
            this.PriceSchemeModelList.Clear();
            List<base_item_price_scheme> list = PriceSchemeManager.Instance.getPriceSchemeList();
            // A null or empty result leaves the grid with no rows.
            if (list != null && list.Count > 0)
            {
                PriceSchemeModel priceSchemeModel;
                foreach (base_item_price_scheme scheme in list)
                {
                    priceSchemeModel = new PriceSchemeModel();
                    priceSchemeModel.ItemPriceScheme = scheme;
                    // Only i_enable equal to 1 gets the first label; 0 or any other value gets the
                    // second. The auto-payment column follows the same rule.
                    priceSchemeModel.IsTakeEffect = scheme.i_enable == 1 ? "启用" : "禁用";
                    priceSchemeModel.IsAutomaticPayment = scheme.i_pay_auto_mode == 1 ? "是" : "否";
                    // A scheme with no payment type has no cashier way to look up.
                    base_cashier_way cashierWay = scheme.i_pay_type.HasValue ? CashierWayManager.Instance.GetCashierWayModel(scheme.i_pay_type.Value) : null;
                    // When no cashier way is found, PayType stays null and the payment-way column
                    // shows nothing.
                    if (cashierWay != null)
                    {
                        priceSchemeModel.PayType = cashierWay.v_payment_way;
                    }
                    this.PriceSchemeModelList.Add(priceSchemeModel);
                }
            }
        }

        /// <summary>
        /// 双击打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Neither argument is read by btnUpdate_Click, so a double click acts exactly like the
            // edit button, including the warning when no row is selected.
            btnUpdate_Click(null, null);
        }

        #endregion

        #region 按即修改

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The wrapped entity is checked as well, because the dialog and the delete both work
            // on ItemPriceScheme.
            if (this.SelectPriceSchemeModel == null || this.SelectPriceSchemeModel.ItemPriceScheme == null)
            {
                MessageBoxHelper.ShowWaringMsgBox("请选择一条数据!");
                return;
            }
            AddPriceSchemeWindow addWin = new AddPriceSchemeWindow();
            // The selected row is handed to the dialog; the add button leaves this unset.
            addWin.SelectPriceSchemeModel = this.SelectPriceSchemeModel;
            addWin.Owner = this;
            addWin.ShowDialog();
            // ShowDialog blocks until the dialog closes, so the reload runs only after that,
            // whatever the dialog returns.
            PriceSchemeWindow_Loaded(null, null);
        }

        #endregion

        #region 删除

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectPriceSchemeModel == null || this.SelectPriceSchemeModel.ItemPriceScheme == null)
            {
                MessageBoxHelper.ShowWaringMsgBox("请选择一条数据!");
                return;
            }
            // Deletion is by the entity's pk. On success the operator and scheme name are logged
            // and the grid is reloaded; on failure the grid is left as it is.
            bool isdelete = PriceSchemeManager.Instance.DeletePriceScheme(this.SelectPriceSchemeModel.ItemPriceScheme.pk);
            if (isdelete)
            {
                // The log text needs PublicVariables.CurrentUser to be set, because it reads
                // v_name and v_no from it.
                var log = $"操作人：{PublicVariables.CurrentUser.v_name}({PublicVariables.CurrentUser.v_no})删除“{this.SelectPriceSchemeModel.ItemPriceScheme.v_name}”支付方式:";
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ElectronicCashierDeskConfiguration, log, 0);
                MessageBoxHelper.ShowWaringMsgBox("删除成功！");
                PriceSchemeWindow_Loaded(null, null);
            }
            else
            {
                MessageBoxHelper.ShowWaringMsgBox("删除失败！");
            }
        }

        #endregion

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The export works from the dataGrid control itself, so it uses the rows the grid
            // currently holds.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid);
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            AddPriceSchemeWindow addwin = new AddPriceSchemeWindow();
            addwin.Owner = this;
            addwin.ShowDialog();
            PriceSchemeWindow_Loaded(null, null);
        }
    }

    /// <summary>
    /// One grid row: the scheme entity plus display text and input fields, each raising change
    /// notification when it is set.
    /// </summary>
    public class PriceSchemeModel : VeltaVia.ViewModel.ViewModelBase
    {
        private base_item_price_scheme _itemPriceScheme;

        /// <summary>
        /// 明细
        /// </summary>
        public base_item_price_scheme ItemPriceScheme
        {
            get { return _itemPriceScheme; }
            set
            {
                _itemPriceScheme = value;
                OnPropertyChanged("ItemPriceScheme");
            }
        }

        /// <summary>
        /// Read by the picker as the amount entered for a scheme; the constructor starts it at 1.
        /// </summary>
        private int _payNum;

        public int PayNum
        {
            get { return _payNum; }
            set
            {
                _payNum = value;
                OnPropertyChanged("PayNum");
            }
        }

        private string _isTakeEffect;

        /// <summary>
        /// 是否生效
        /// </summary>
        public string IsTakeEffect
        {
            get { return _isTakeEffect; }
            set
            {
                _isTakeEffect = value;
                OnPropertyChanged("IsTakeEffect");
            }
        }
        private string _isAutomaticPayment;

        /// <summary>
        /// 是否自动支付
        /// </summary>
        public string IsAutomaticPayment
        {
            get { return _isAutomaticPayment; }
            set
            {
                _isAutomaticPayment = value;
                OnPropertyChanged("IsAutomaticPayment");
            }
        }
        private string _payType;

        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayType
        {
            get { return _payType; }
            set
            {
                _payType = value;
                OnPropertyChanged("PayType");
            }
        }
        /// <summary>
        /// The picker's confirm handler only takes rows with this flag set.
        /// </summary>
        private bool _isSelect;

        /// <summary>
        /// 选择状态
        /// </summary>
        public bool IsSelect
        {
            get { return _isSelect; }
            set
            {
                _isSelect = value;
                OnPropertyChanged("IsSelect");
            }
        }

        public PriceSchemeModel()
        {
            // The field is set directly, so no change notification is raised for this starting
            // value.
            this._payNum = 1;
        }
    }
}
