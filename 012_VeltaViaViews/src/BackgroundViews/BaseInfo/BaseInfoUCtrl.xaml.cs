/*
 * Hosts a panel of navigation buttons that each open a modal settings dialog, and adjusts which
 * buttons and groups are visible for the running software version. A single click handler is
 * shared by every button. It picks the dialog by the clicked button's Name string and owns the
 * dialog by the shared current window. When the control finishes loading, the visibility rules run
 * against named elements from the XAML.
 */
using System.Windows;
using System.Windows.Controls;


namespace VeltaVia.Views.BackgroundViews.BaseInfo
{
    /// <summary>
    /// BaseInfoUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class BaseInfoUCtrl : UserControl
    {
        public BaseInfoUCtrl()
        {
            // Builds the XAML element tree, so the named buttons and grids used later in
            // SetVisibility exist from this point on.
            InitializeComponent();
        }

        #region  基础导航
        /// <summary>
        /// 基础导航按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseDirectory_Click(object sender, RoutedEventArgs e)
        {
            // Clicks from any sender that is not this button type are ignored, so the handler can
            // be wired only to such buttons.
            if (!(sender is FenteTia.Controls.Buttons.ZenrarenButtonEx btn)) return;
            var name = btn.Name;
            // Dispatch depends on the exact, case-sensitive Name given in XAML. If a button is
            // renamed without updating its case label, the click falls through to default and
            // silently does nothing.
            switch (name)
            {
                case "CashierWayInfoBtn":
                    // Every branch sets Owner to the shared current window before showing. This
                    // keeps the dialog tied to that window. ShowDialog blocks here until the
                    // dialog closes, so a second click cannot open another dialog at the same
                    // time.
                    var cashierWay = new VeltaVia.Views.BackgroundViews.BaseInfo.CashierWayInfo.CashierWay() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    cashierWay.ShowDialog();
                    break;
                case "UnitInfoBtn":
                    var unit = new VeltaVia.Views.BackgroundViews.BaseInfo.UnitInfo.Unit() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    unit.ShowDialog();
                    break;
                case "DepartmentInfoBtn":
                    var department = new VeltaVia.Views.BackgroundViews.BaseInfo.DepartmentInfo.Department() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    department.ShowDialog();
                    break;
                case "DutyInfoBtn":
                    var duty = new VeltaVia.Views.BackgroundViews.BaseInfo.DutyInfo.Duty() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    duty.ShowDialog();
                    break;
                case "EquipmentBtn":
                    var equipmentManager = new VeltaVia.Views.BackgroundViews.BaseInfo.EquipmentManager.EquipmentManagerWindow() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    equipmentManager.ShowDialog();
                    break;
                case "btnAreaSetting":
                    var areaSetting = new BaseInfo.RoomsAndRules.AreaSetting() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    areaSetting.ShowDialog();
                    break;
                case "ServicesProjectClassifyInfoBtn":
                    var servicesProjectClassify = new BaseInfo.ServicesProjectInfo.ServicesProjectClassify() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    servicesProjectClassify.ShowDialog();
                    break;
                case "ServicesProjectInfoBtn":
                    var servicesProjectInfo = new BaseInfo.ServicesProjectInfo.ServicesProject() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    servicesProjectInfo.ShowDialog();
                    break;
                case "CommodityProjectClassifyBtn":
                    var pl = new BaseInfo.CommodityProjectInfo.CommodityProjectClassify() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    pl.ShowDialog();
                    break;
                case "CommodityProjectBtn":
                    var commodityProjectInfo = new BaseInfo.CommodityProjectInfo.CommodityProject() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    commodityProjectInfo.ShowDialog();
                    break;

                // This case label uses a lowercase name, unlike most others, and it must match the
                // XAML Name exactly as written.
                case "guestRoomSetting":
                    var shop = new GuestRoom.GuestRoomParameter() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    shop.ShowDialog();
                    break;
                case "RoomTypeBtn":
                    var roomType = new VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.RoomType() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    roomType.ShowDialog();
                    break;
                case "TableFormBtn":
                    var roomInfo = new VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.RoomInfo() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    roomInfo.ShowDialog();
                    break;
                case "TimingRulesListFormBtn":
                    var timingRulesInfo = new VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesInfo() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    timingRulesInfo.ShowDialog();
                    break;
                case "TableConsumptionFormBtn":
                    var consumeRule = new BaseInfo.RoomsAndRules.ConsumeRule.RoomConsumptionRules() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    consumeRule.ShowDialog();
                    break;
                case "HandTypeBtn":
                    var handTypeInfo = new BaseInfo.HandManagement.HandTypeInfo() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    handTypeInfo.ShowDialog();
                    break;
                case "HandInfoBtn":
                    var hand = new BaseInfo.HandManagement.HandInfo() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    hand.ShowDialog();
                    break;
                // This button is reachable only in the Sparring version, because SetVisibility
                // collapses it in every other case.
                case "ZenrarenButtonExSparringFunction":
                    // 陪练功能管理
                    var sparringFunctionWindow = new VeltaVia.Views.BackgroundViews.BaseInfo.SparringFunction.SparringFunctionWindow() { Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow };
                    sparringFunctionWindow.ShowDialog();
                    break;
                // Names with no matching case, such as a new button added to XAML but not here,
                // open nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// 页面加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenUserControlBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Visibility is applied on Loaded rather than in the constructor. In WPF, Loaded can
            // fire again when the control is re-added to a visual tree, so these rules are
            // reapplied each time.
            SetVisibility();
        }


        /// <summary>
        /// Sets visibility from PublicVariables.CurrentVersion.CurrentSoftVersion. Only the
        /// Catering and Sparring cases change anything beyond the initial collapse, and every other
        /// value keeps the visibility declared in XAML.
        /// </summary>
        private void SetVisibility()
        {
            // Collapsing first means the Sparring case is the only path that reveals this button.
            // For example, under Catering it stays collapsed even though that case never mentions
            // it.
            ZenrarenButtonExSparringFunction.Visibility = Visibility.Collapsed;
            switch (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.Exam:
                    break;
                case GarviTro.VersionManager.SoftVersionType.FixedPaper:
                    break;
                case GarviTro.VersionManager.SoftVersionType.Catering:
                    // Catering hides both grouped grids, leaving only the controls outside them
                    // visible.
                    elseDataGrid.Visibility = Visibility.Collapsed;
                    roomAndRuleDataGrid.Visibility = Visibility.Collapsed;
                    break;
                case GarviTro.VersionManager.SoftVersionType.SelfPaper:
                    break;
                case GarviTro.VersionManager.SoftVersionType.Sparring:
                    // Sparring hides elseDataGrid but, unlike Catering, keeps roomAndRuleDataGrid,
                    // then hides only TableConsumptionFormBtn inside it.
                    elseDataGrid.Visibility = Visibility.Collapsed;
                    ZenrarenButtonExSparringFunction.Visibility = Visibility.Visible;
                    // Setting this to Visible only matters if XAML declares the button otherwise.
                    // In other versions its visibility is whatever XAML gives.
                    EquipmentBtn.Visibility = Visibility.Visible;
                    TableConsumptionFormBtn.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
