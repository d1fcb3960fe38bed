/*
 * Acts as a menu of marketing-related setup dialogs. One click handler reads the clicked button's
 * Name, builds the matching window, owns it to PublicVariables.CurrentWindow and shows it modally.
 * The Loaded handler shows or hides some of those buttons according to the running software
 * version, so what appears in the menu depends on PublicVariables.CurrentVersion.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram
{
    /// <summary>
    /// MarketingProgramUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MarketingProgramUCtrl : UserControl
    {
        public MarketingProgramUCtrl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Handles clicks from all of the control's buttons. A Name that matches no case opens
        /// nothing and raises no error.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenButtonEx btn = sender as ZenrarenButtonEx;
            // Only ZenrarenButtonEx senders are handled; anything else wired to this handler is
            // ignored.
            if (btn == null) return;
            string btnName = btn.Name;

            // The case labels must match the x:Name values in the XAML. Renaming a button in
            // markup without renaming its case leaves the button with no effect.
            switch (btnName)
            {
                case "CouponManagementWindowBtn":
                    var CouponManagementWindow = new CouponManagement.CouponManagementWindow();
                    // Each case assigns Owner before calling ShowDialog, which keeps the dialog
                    // tied to the current window. ShowDialog blocks this handler until the dialog
                    // closes.
                    CouponManagementWindow.Owner = PublicVariables.CurrentWindow;
                    CouponManagementWindow.ShowDialog();
                    break;
                case "DiscountPackageBtn":
                    var DiscountPackageWindow = new DiscountPackage.DiscountPackageWindow();
                    DiscountPackageWindow.Owner = PublicVariables.CurrentWindow;
                    DiscountPackageWindow.ShowDialog();
                    break;
                case "CombinationPackageManagementBtn":
                    // One window class serves both package kinds. This case calls the constructor
                    // that takes a string and sets isCombinationPackage to true, while
                    // PackageManagementBtn uses the parameterless constructor and false. The flag
                    // is set after construction, so the constructor itself cannot see it, but it
                    // is already set when the dialog is shown.
                    var CombinationPackageManagementWindow = new PackageManagement.PackageManagementWindow("组合世可");
                    CombinationPackageManagementWindow.Owner = PublicVariables.CurrentWindow;
                    CombinationPackageManagementWindow.isCombinationPackage = true;
                    CombinationPackageManagementWindow.ShowDialog();
                    break;
                case "PackageManagementBtn":
                    var PackageManagementWindow = new PackageManagement.PackageManagementWindow();
                    PackageManagementWindow.Owner = PublicVariables.CurrentWindow;
                    PackageManagementWindow.isCombinationPackage = false;
                    PackageManagementWindow.ShowDialog();
                    break;
                case "ReduceSchemeManagementBtn":
                    var ReduceSchemeWindow = new ReductionPlan.ReduceSchemeWindow();
                    ReduceSchemeWindow.Owner = PublicVariables.CurrentWindow;
                    ReduceSchemeWindow.ShowDialog();
                    break;
                case "PriceSchemeManagementBtn":
                    var PriceSchemeWindow = new PriceScheme.PriceSchemeWindow();
                    PriceSchemeWindow.Owner = PublicVariables.CurrentWindow;
                    PriceSchemeWindow.ShowDialog();
                    break;
                case "HandBathEndowment":
                    var BathEndowmentSetting = new Views.BackgroundViews.BaseInfo.HandManagement.BathEndowmentSetting();
                    BathEndowmentSetting.Owner = PublicVariables.CurrentWindow;
                    BathEndowmentSetting.ShowDialog();
                    break;
                case "TiktokPlatformManagementBtn":
                    var tiktokManagementWindow = new ThirdPartyPlatform.ThirdPartyPlatformWindow();
                    // Tiktok and Meituan share ThirdPartyPlatformWindow, and PlatformType selects
                    // which platform it handles. The type is assigned before ShowDialog so the
                    // dialog has it when it opens.
                    tiktokManagementWindow.PlatformType = ThirdPartyPlatform.ThirdPartyPlatformWindow.ThirdPartyPlatformType.TiktokPlatform;
                    tiktokManagementWindow.Owner = PublicVariables.CurrentWindow;
                    tiktokManagementWindow.ShowDialog();
                    break;
                case "MeituanPlatformManagementBtn":
                    var meituanManagementWindow = new ThirdPartyPlatform.ThirdPartyPlatformWindow();
                    meituanManagementWindow.PlatformType = ThirdPartyPlatform.ThirdPartyPlatformWindow.ThirdPartyPlatformType.MeituanPlatform;
                    meituanManagementWindow.Owner = PublicVariables.CurrentWindow;
                    meituanManagementWindow.ShowDialog();
                    break;
                case "GroupCouponsServerBtn":
                    var tzCouponsServerWindow = new ThirdPartyPlatform.GroupCouponsServeWindow();
                    tzCouponsServerWindow.Owner = PublicVariables.CurrentWindow;
                    tzCouponsServerWindow.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// Runs on Loaded, so the button layout is decided once the control enters the visual tree,
        /// not in the constructor.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // HandBathEndowment is collapsed first. As a result, only HandBathBusiness and
            // HandBathHotel make it visible, and any version not listed keeps it hidden. Other
            // buttons keep their XAML visibility unless a case below collapses them.
            HandBathEndowment.Visibility = Visibility.Collapsed;
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // CFHotel changes nothing beyond the default collapse above.
                case GarviTro.VersionManager.SoftVersionType.CFHotel:
                    break;
                case GarviTro.VersionManager.SoftVersionType.HandBathBusiness:
                    HandBathEndowment.Visibility = Visibility.Visible;
                    break;
                case GarviTro.VersionManager.SoftVersionType.HZSMHotel:
                    // HZSMHotel hides only the combination package entry. Plain package management
                    // stays available.
                    CombinationPackageManagementBtn.Visibility = Visibility.Collapsed;
                    break;
                case GarviTro.VersionManager.SoftVersionType.HandBathHotel:
                    HandBathEndowment.Visibility = Visibility.Visible;
                    break;
                case GarviTro.VersionManager.SoftVersionType.ChainBusiness:
                    // ChainBusiness hides reduction scheme management.
                    ReduceSchemeManagementBtn.Visibility = Visibility.Collapsed;
                    break;
            }
        }
    }
}
