/*
 * Opens inventory dialogs in response to clicks in this panel. Two routes lead there:
 * HandleEvent_EnterFunctionModule chooses a report window from the clicked Button's Name, and
 * ModuleClickHandle chooses a management window from a ModuleItem's ModuleName. ModuleClickHandle
 * receives clicks only after HandleEvent_UpdateModule has assigned it to moduleControlPanel. Every
 * branch builds a new window, sets its Owner to PublicVariables.CurrentWindow when that is not
 * null, and shows it modally, so the handler waits until the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia;
using FenteTia.Controls.Buttons;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.GuestRoomControls;
using VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryCheck;
using VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryReports;
using VeltaVia.Views.BackgroundViews.InventoryManagement.InventorySettings;
using VeltaVia.Views.BackgroundViews.InventoryManagement.Purchase;
using VeltaVia.Views.BackgroundViews.InventoryManagement.Supplier;
using VeltaVia.Views.BackgroundViews.InventoryManagement.Warehouse;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement
{
    /// <summary>
    /// InventoryManagementUCtrl_KF.xaml 的交互逻辑
    /// </summary>
    public partial class InventoryManagementUCtrl_KF : UserControl
    {
        public InventoryManagementUCtrl_KF()
        {
            // Must run before any named element such as moduleControlPanel is used, because it
            // loads the XAML and fills those fields.
            InitializeComponent();
        }

        #region HANDLER事件

        //进入函数模块
        void HandleEvent_EnterFunctionModule(object sender, RoutedEventArgs e)
        {
            // Ignores events raised by anything other than a Button, since the choice below
            // depends on the Button's Name.
            if (!(sender is Button)) return;
            string btnName = (sender as Button).Name;
            // Names must match the XAML x:Name values exactly; a name that matches no case falls
            // to default and does nothing.
            switch (btnName)
            {
                case "btnInventoryReports": //库存报表
                    // A false result returns from the handler, so no window is created; the five
                    // report cases before the check report all use the same
                    // "InventoryManagement_Reports" key.
                    if (VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("InventoryManagement_Reports") == false) return;
                    var win1 = new GoodsInventoryReport();
                    // An owned window stays above CurrentWindow; when CurrentWindow is null the
                    // window opens without an owner rather than failing.
                    if (PublicVariables.CurrentWindow != null) win1.Owner = PublicVariables.CurrentWindow;
                    // ShowDialog blocks this handler until the report window closes.
                    win1.ShowDialog();
                    break;
                case "btnInvoicingReport": //进销存报表
                    if (VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("InventoryManagement_Reports") == false) return;
                    var win2 = new InvoicingReport();
                    if (PublicVariables.CurrentWindow != null) win2.Owner = PublicVariables.CurrentWindow;
                    win2.ShowDialog();
                    break;
                case "btnSummaryRport": //汇总报表
                    if (VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("InventoryManagement_Reports") == false) return;
                    var win3 = new SummaryRport();
                    if (PublicVariables.CurrentWindow != null) win3.Owner = PublicVariables.CurrentWindow;
                    win3.ShowDialog();
                    break;
                case "btnProcurementReport": //采购报表
                    if (VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("InventoryManagement_Reports") == false) return;
                    var win4 = new ProcurementReport();
                    if (PublicVariables.CurrentWindow != null) win4.Owner = PublicVariables.CurrentWindow;
                    win4.ShowDialog();
                    break;
                case "btnInventoryAlarmReport": //库存警报
                    if (VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("InventoryManagement_Reports") == false) return;
                    var win5 = new InventoryAlarmReport();
                    if (PublicVariables.CurrentWindow != null) win5.Owner = PublicVariables.CurrentWindow;
                    win5.ShowDialog();
                    break;
                // Unlike the cases above, this case opens its window without calling
                // CheckAuthority.
                case "btnInventoryCheckReport": //库存检查
                    var win6 = new InventoryCheckReport();
                    if (PublicVariables.CurrentWindow != null) win6.Owner = PublicVariables.CurrentWindow;
                    win6.ShowDialog();
                    break;
                default:
                    break;
            } 
        }


        //绑定功能模块的点击处理事件
        private void HandleEvent_UpdateModule(object sender, RoutedEventArgs e)
        {
            // Assigning the delegate replaces any handler set earlier, so running this more than
            // once leaves a single handler rather than stacking several.
            moduleControlPanel.ModuleClickedEvent = new CardPannelControl.ModuleClickHandle(ModuleClickHandle);
        }
        //功能模块，功能处理事件 按钮主入口：
        void ModuleClickHandle(ModuleItem item)
        {
            // A null item is ignored, because ModuleName cannot be read from it.
            if (item == null) return;
            // Matching uses the exact ModuleName text, so any change to a module's label in the
            // card panel must also change the case here, or the click falls to default.
            switch (item.ModuleName)
            {
                case "功能参数":
                    var win1 = new InventoryParamsSettings();
                    if (PublicVariables.CurrentWindow != null) win1.Owner = PublicVariables.CurrentWindow;
                    win1.ShowDialog();
                    break;
                case "仓库管理":
                    var win2 = new WarehouseMain();
                    if (PublicVariables.CurrentWindow != null) win2.Owner = PublicVariables.CurrentWindow;
                    win2.ShowDialog();
                    break;
                case "供应商":
                    var win3 = new SupplierMain();
                    if (PublicVariables.CurrentWindow != null) win3.Owner = PublicVariables.CurrentWindow;
                    win3.ShowDialog();
                    break;
                case "采购入库":
                    // The purchase windows get an EPurchaseType value (input, return, use or
                    // damaged order) chosen by the case, which sets the kind of document each one
                    // handles.
                    var win4 = new PurchaseMain(EPurchaseType.InputOrderType);
                    if (PublicVariables.CurrentWindow != null) win4.Owner = PublicVariables.CurrentWindow;
                    win4.ShowDialog();
                    break;
                case "采购退货": 
                    var win5 = new PurchaseReturn(EPurchaseType.ReturnOrderType);
                    if (PublicVariables.CurrentWindow != null) win5.Owner = PublicVariables.CurrentWindow;
                    win5.ShowDialog();
                    break;
                case "采购出库":
                    var win6 = new PurchaseUseOut(EPurchaseType.UseOrderType);
                    if (PublicVariables.CurrentWindow != null) win6.Owner = PublicVariables.CurrentWindow;
                    win6.ShowDialog();
                    break;
                case "采购出库(报损)":
                    var win7 = new PurchaseDamagedOut(EPurchaseType.DamagedOrderType);
                    if (PublicVariables.CurrentWindow != null) win7.Owner = PublicVariables.CurrentWindow;
                    win7.ShowDialog();
                    break;
                // The stocktake and transfer labels start with the same text as the purchase-input
                // label, but each case must match the whole string, so they do not overlap.
                case "采购入库-盘点":
                    var win8 = new InventoryMain();
                    if (PublicVariables.CurrentWindow != null) win8.Owner = PublicVariables.CurrentWindow;
                    win8.ShowDialog();
                    break;
                case "采购入库-移库":
                    var win9 = new TransferPreview();
                    if (PublicVariables.CurrentWindow != null) win9.Owner = PublicVariables.CurrentWindow;
                    win9.ShowDialog();
                    break;
                // Unmatched module names are silently ignored.
                default:
                    break;
            }
        }

        #endregion

    }
}
