/*
 * Opens inventory work dialogs and report windows as modal children of the shared current window.
 * Btn_Click stores the clicked button's FunctionCode in PublicVariables.CurrentFunctionCode, then
 * chooses a dialog by the button's Name. btnReport_Click chooses a report window by Name, and for
 * most reports it first asks AuthorityChecker to approve a permission code. Every window opened
 * here gets PublicVariables.CurrentWindow as its Owner when that value is set. ShowDialog blocks
 * each handler until the window closes. Each case string must match the button's Name in the XAML
 * exactly, or the click does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryCheck;
using VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryReports;
using VeltaVia.Views.BackgroundViews.InventoryManagement.InventorySettings;
using VeltaVia.Views.BackgroundViews.InventoryManagement.Purchase;
using VeltaVia.Views.BackgroundViews.InventoryManagement.Supplier;
using VeltaVia.Views.BackgroundViews.InventoryManagement.Warehouse;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement
{
    /// <summary>
    /// 进销存UI
    /// </summary>
    public partial class InventoryManagementUCtrl : UserControl
    {
        public InventoryManagementUCtrl()
        {
            // Builds the control from its XAML, which creates the named buttons whose Name values
            // both handlers switch on.
            InitializeComponent();
        }

        /// <summary>
        /// Shared handler for the work-dialog buttons. Because ShowDialog is modal, the handler
        /// returns only after the chosen dialog has closed.
        /// </summary>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            // Only ZenrarenButtonEx senders carry FunctionCode, so any other sender is ignored before
            // the shared state is touched.
            var btn = sender as ZenrarenButtonEx;
            if(btn == null)
                return;

            // Written before any dialog is constructed, so it holds this button's code while the
            // dialog runs. The value is still overwritten when the Name matches no case.
            PublicVariables.CurrentFunctionCode = btn.FunctionCode;

            switch (btn.Name)
            {
                case "btnInventoryParamsSettings":
                    var invertorySettings = new InventoryParamsSettings();
                    // Owner is assigned only when a current window exists. An owned dialog stays
                    // above its owner and closes with it. Without an owner the dialog opens
                    // unowned instead of failing.
                    if(PublicVariables.CurrentWindow != null)
                        invertorySettings.Owner = PublicVariables.CurrentWindow;

                    invertorySettings.ShowDialog();
                    break;
                case "btnWarehouseMain":
                    var warehouseMain = new WarehouseMain();
                    if (PublicVariables.CurrentWindow != null)
                        warehouseMain.Owner = PublicVariables.CurrentWindow;

                    warehouseMain.ShowDialog();
                    break;
                case "btnSupplierMain":
                    var supplierMain = new SupplierMain();
                    if (PublicVariables.CurrentWindow != null)
                        supplierMain.Owner = PublicVariables.CurrentWindow;

                    supplierMain.ShowDialog();
                    break;
                case "btnPurchaseInput":
                    // The four purchase-related windows differ by the EPurchaseType passed to
                    // their constructors: InputOrderType here, then ReturnOrderType, UseOrderType
                    // and DamagedOrderType below.
                    var purchase = new PurchaseMain(EPurchaseType.InputOrderType);
                    if (PublicVariables.CurrentWindow != null)
                        purchase.Owner = PublicVariables.CurrentWindow;

                    purchase.ShowDialog();
                    break;
                case "btnPurchaseReturnInput":
                    var purchaseReturn = new PurchaseReturn(EPurchaseType.ReturnOrderType);
                    if (PublicVariables.CurrentWindow != null)
                        purchaseReturn.Owner = PublicVariables.CurrentWindow;

                    purchaseReturn.ShowDialog();
                    break;
                case "btnPurchaseUseInput":
                    var purchaseUse = new PurchaseUseOut(EPurchaseType.UseOrderType);
                    if (PublicVariables.CurrentWindow != null)
                        purchaseUse.Owner = PublicVariables.CurrentWindow;

                    purchaseUse.ShowDialog();
                    break;
                case "btnDamagedOut":
                    var damagedOut = new PurchaseDamagedOut(EPurchaseType.DamagedOrderType);
                    if (PublicVariables.CurrentWindow != null)
                        damagedOut.Owner = PublicVariables.CurrentWindow;

                    damagedOut.ShowDialog();
                    break;
                case "btnInventoryCheck":
                    var invertoryCheck = new InventoryMain();
                    if (PublicVariables.CurrentWindow != null)
                        invertoryCheck.Owner = PublicVariables.CurrentWindow;

                    invertoryCheck.ShowDialog();
                    break;
                case "btnInventoryTransfer":
                    // Uses the same owner-then-ShowDialog sequence as every other case, so adding
                    // a case should keep that order. Owner must be set before ShowDialog to take
                    // effect.
                    var transfe = new TransferPreview();
                    if (PublicVariables.CurrentWindow != null)
                        transfe.Owner = PublicVariables.CurrentWindow;

                    transfe.ShowDialog();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Report buttons are matched as plain Button, so any Button-derived sender passes the null
        /// check. Unlike Btn_Click, this handler records no function code.
        /// </summary>
        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null)
                return;

            switch (btn.Name)
            {
                case "btnInventoryReports":
                    // A failed authority check returns from the whole handler before the report
                    // window is created. Each report passes its own code, from gj0016 through
                    // gj0020.
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("gj0016"))
                        return;

                    var gir = new GoodsInventoryReport();
                    if (PublicVariables.CurrentWindow != null)
                        gir.Owner = PublicVariables.CurrentWindow;

                    gir.ShowDialog();
                    break;
                case "btnInvoicingReport":
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("gj0017"))
                        return;

                    var ir = new InvoicingReport();
                    if (PublicVariables.CurrentWindow != null)
                        ir.Owner = PublicVariables.CurrentWindow;

                    ir.ShowDialog();
                    break;
                case "btnSummaryRport":
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("gj0018"))
                        return;

                    var sir = new SummaryRport();
                    if (PublicVariables.CurrentWindow != null)
                        sir.Owner = PublicVariables.CurrentWindow;

                    sir.ShowDialog();
                    break;
                case "btnProcurementReport":
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("gj0019"))
                        return;

                    var pr = new ProcurementReport();
                    if (PublicVariables.CurrentWindow != null)
                        pr.Owner = PublicVariables.CurrentWindow;

                    pr.ShowDialog();
                    break;
                case "btnInventoryAlarmReport":
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("gj0020"))
                        return;

                    var iar = new InventoryAlarmReport();
                    if (PublicVariables.CurrentWindow != null)
                        iar.Owner = PublicVariables.CurrentWindow;

                    iar.ShowDialog();
                    break;
                case "btnInventoryCheckReport":
                    // InventoryCheckReport is the only report here opened without an authority
                    // check, so any user reaching this button can open it.
                    var icr = new InventoryCheckReport();
                    if (PublicVariables.CurrentWindow != null)
                        icr.Owner = PublicVariables.CurrentWindow;

                    icr.ShowDialog();
                    break;
                // An unknown Name falls through silently, leaving no window open and no shared
                // state changed.
                default:
                    break;
            }
        }
    }
}
