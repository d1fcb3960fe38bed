/*
 * Turns clicks on the module panel's items into settings windows. Once the control has loaded, the
 * panel's click delegate points at `ModuleControlClicked`. That handler switches on the clicked
 * item's `ModuleName` text and, for most names, opens a modal dialog owned by the shared
 * `PublicVariables.CurrentWindow`. One name launches an external program instead. Several
 * system-setting entries write an entry to the system log, and two of them first check a stored
 * parameter that must equal "1". A name with no matching case does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.BaseInfo
{
    public partial class BaseInfoUCtrl_KF : UserControl
    {
        /// <summary>
        /// Builds the control; the XAML-defined `moduleControlPanel` used by the loaded handler
        /// exists only after this runs.
        /// </summary>
        public BaseInfoUCtrl_KF()
        {
            // Must run first, because the loaded handler sets the click delegate on the
            // XAML-generated `moduleControlPanel` field, which this call creates.
            InitializeComponent();
        }

        #region 基础信息控制面板


        /// <summary>
        /// 加载时绑定模块点击事件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private void ModuleControl_OnLoaded(object obj, RoutedEventArgs e)
        {
            //绑定点击事件
            moduleControlPanel.ModuleClickedEvent = new GuestRoomControls.CardPannelControl.ModuleClickHandle(ModuleControlClicked);
        }


        /// <summary>
        /// 事件响应
        /// </summary>
        /// <param name="moduleItem"></param>
        void ModuleControlClicked(GuestRoomControls.ModuleItem moduleItem)
        {
            // A null item can reach this handler through the panel's delegate, so it is ignored
            // rather than dereferenced for `ModuleName`.
            if (moduleItem == null)
                return;

            // Matching is on the exact display text of the module, so a case label must equal the
            // panel's `ModuleName` character for character. For example, the item must report
            // "服务项目设置", not "服务项目", to open the services window.
            switch (moduleItem.ModuleName)
            {
                #region 基础信息


                // 收银方式
                case "收银方式":
                    // Each dialog case follows the same order: create the window, set `Owner` to
                    // the current main window so the dialog stays above it, then call
                    // `ShowDialog`. `ShowDialog` blocks this handler until the user closes the
                    // dialog, so `Owner` must be set before it.
                    var cashierWayWin = new VeltaVia.Views.BackgroundViews.BaseInfo.CashierWayInfo.CashierWay();
                    cashierWayWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    cashierWayWin.ShowDialog();
                    break;

                // 单位设置
                case "单位设置":
                    // Same create, own, show pattern for the unit window, with no logging.
                    var unitWin = new VeltaVia.Views.BackgroundViews.BaseInfo.UnitInfo.Unit();
                    unitWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    unitWin.ShowDialog();
                    break;

               // 部门设置
                case "部门设置":
                    // The department window is reached through a namespace relative to this
                    // class's namespace instead of the full `VeltaVia` path.
                    var departmentWin = new BackgroundViews.BaseInfo.DepartmentInfo.Department();
                    departmentWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    departmentWin.ShowDialog();
                    break;

                // 岗位设置
                case "岗位设置":
                    var dutyWin = new VeltaVia.Views.BackgroundViews.BaseInfo.DutyInfo.Duty();
                    dutyWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    dutyWin.ShowDialog();
                    break;

                // 区域设置
                case "区域设置":
                    // Area settings are listed in the base-information group, but the window class
                    // lives in the `RoomsAndRules` namespace.
                    VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.AreaSetting areaSetting = new VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.AreaSetting();
                    areaSetting.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    areaSetting.ShowDialog();
                    break;

                // 服务项目分类
                case "服务项目分类":
                    // The classification window and the services window below are separate types
                    // in the same `ServicesProjectInfo` namespace.
                    BackgroundViews.BaseInfo.ServicesProjectInfo.ServicesProjectClassify serRoomClass = new VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo.ServicesProjectClassify();
                    serRoomClass.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    serRoomClass.ShowDialog();
                    break;

                // 服务项目
                case "服务项目设置":
                    VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo.ServicesProject serRoom = new VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo.ServicesProject();
                    serRoom.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    serRoom.ShowDialog();
                    break;

                // 商品项目分类设置
                case "商品项目分类":
                    // The commodity classification and commodity item windows follow the same
                    // pattern as the services pair above.
                    VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo.CommodityProjectClassify commodityClass = new VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo.CommodityProjectClassify();
                    commodityClass.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    commodityClass.ShowDialog();
                    break;

                // 商品项目
                case "商品项目":
                    VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo.CommodityProject commodityProject = new VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo.CommodityProject();
                    commodityProject.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    commodityProject.ShowDialog();
                    break;
                #endregion

                #region 客房设置


                // 客房参数设置
                case "客房参数":
                    // Start of the guest-room group; these four cases only open dialogs and write
                    // no log.
                    VeltaVia.Views.BackgroundViews.BaseInfo.GuestRoom.GuestRoomParameter guestRoomParameterwin = new VeltaVia.Views.BackgroundViews.BaseInfo.GuestRoom.GuestRoomParameter();
                    guestRoomParameterwin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    guestRoomParameterwin.ShowDialog();
                    break;

                // 房型设置
                case "房型设置":
                    VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.RoomType roomTypewin = new VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.RoomType();
                    roomTypewin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    roomTypewin.ShowDialog();
                    break;

                // 房间设置
                case "房间设置":
                    VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.RoomInfo RoomInfowin = new VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.RoomInfo();
                    RoomInfowin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    RoomInfowin.ShowDialog();
                    break;

                // 钟点设置
                case "钟点设置":
                    // The hourly-rule window lives in `RoomsAndRules`, alongside room types and
                    // rooms.
                    VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesInfo timingRuleswin = new VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesInfo();
                    timingRuleswin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    timingRuleswin.ShowDialog();
                    break;
                #endregion

                #region 手牌管理

                // 手牌类型设置
                case "手牌类型":
                    // Start of the hand-tag group; like the room group, it opens dialogs without
                    // logging.
                    VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement.HandTypeInfo handTypewin = new VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement.HandTypeInfo();
                    handTypewin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    handTypewin.ShowDialog();
                    break;

                // 手牌设置
                case "手牌信息":
                    VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement.HandInfo handInfowin = new VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement.HandInfo();
                    handInfowin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    handInfowin.ShowDialog();
                    break;

                // 浴资赠送设置
                case "浴资赠送设置":
                    // The bath-fee gift settings window is in the `HandManagement` namespace, with
                    // the hand-tag windows.
                    VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement.BathEndowmentSetting endowmentSettingWin = new VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement.BathEndowmentSetting();
                    endowmentSettingWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    endowmentSettingWin.ShowDialog();
                    break;
                #endregion

                #region 系统设置

                // 视频投放
                case "视频投放设置":
                    // The path is the application's base directory plus
                    // "Applications\VideoPlayerSetting.exe". `Process.Start` runs it as a separate
                    // process with the argument "autorun" and returns without waiting. Unlike the
                    // other cases, no dialog is shown and no owner is set.
                    string basePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Applications", "VideoPlayerSetting.exe");
                    System.Diagnostics.Process.Start(basePath, "autorun");
                    string logContent = string.Format("员工【{0}-{1}】在【系统设置】下打开了【视频投放设置】", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                    // The log is written only after `Process.Start` returns, so a launch that
                    // throws (for example, when the executable is missing) leaves no log entry.
                    ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("系统设置", logContent);
                    break;

               // 系统参数设置
                case "系统参数设置":
                    // Here the log entry is written before `ShowDialog`, so opening the window is
                    // recorded even if the user changes nothing. The first argument to
                    // `InsertLoggerToSystem` is the module name, not the group name used in the
                    // video case.
                    var Frontparamswin = new VeltaVia.Views.BackgroundViews.FrontManagement.FrontSettings.FrontParamsSettings();
                    Frontparamswin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    // The message places the current user's name and number inside the first
                    // brackets. A user named N with number 12 produces
                    // "员工【N-12】在【系统设置】下打开了【系统参数设置】".
                    string params_log_content = string.Format("员工【{0}-{1}】在【系统设置】下打开了【系统参数设置】", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                    ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("系统参数设置", params_log_content);
                    Frontparamswin.ShowDialog();
                    break;

                // 小票打印模板
                case "小票打印模板":
                    // The print template window comes from the `FrontManagement` namespace even
                    // though it is listed under system settings. It is logged before it is shown,
                    // in the same way as the parameter window.
                    Views.BackgroundViews.FrontManagement.FrontSettings.PrintSettingWindow printsetwin = new VeltaVia.Views.BackgroundViews.FrontManagement.FrontSettings.PrintSettingWindow();
                    printsetwin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    string print_log_content = string.Format("员工【{0}-{1}】在【系统设置】下打开了【小票打印模板】", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                    ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("小票打印模板", print_log_content);
                    printsetwin.ShowDialog();
                    break;

                // 闹钟管理
                case "闹钟管理":
                    // The alarm feature switch is read as a string; only the exact value "1" opens
                    // the window. Any other value, including an empty or null result, falls to the
                    // message.
                    string startAlarm = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_start_clock_treasure_function);
                    if (startAlarm == "1")
                    {
                        FrontManagement.ClockTreasure.AlarmManagementWindow alarmSet = new BackgroundViews.FrontManagement.ClockTreasure.AlarmManagementWindow();
                        alarmSet.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                        string alarmSet_log_content = string.Format("员工【{0}-{1}】在【系统设置】下打开了【闹钟管理】", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                        ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("闹钟管理", alarmSet_log_content);
                        alarmSet.ShowDialog();
                    }
                    else
                    {
                        // Instead of opening the window, the user is told where to enable the
                        // alarm feature; nothing is logged in this branch.
                        MessageBoxHelper.Show("请在【门店参数-管理抽屉参数】功能中开启【闹钟管理】功能", "提示");
                    }
                    break;

                // 通道闸管理
                case "通道闸管理":
                    // The gate switch comes from the device parameter settings, and the same exact
                    // "1" rule applies.
                    string enalbel_passage_gate = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_enable_passage_gate);
                    if (enalbel_passage_gate != "1")
                    {
                        MessageBoxHelper.Show("请在【门店参数-系统参数】功能中开启【通道闸启用】", "提示");
                        // Uses `return` rather than `break`; because nothing follows the switch,
                        // both end the handler in the same way.
                        return;
                    }
                    // The gate window is created only after the check passes, and its log entry is
                    // written before it is shown.
                    var passageGateManageWin = new FrontManagement.PassageGate.PassageGateManageWindow();
                    passageGateManageWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    string passage_gate_log_content = string.Format("员工【{0}-{1}】在【系统设置】下打开了【通道闸管理】", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                    ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("通道闸管理", passage_gate_log_content);
                    passageGateManageWin.ShowDialog();
                    break;
                #endregion

                #region 营销方案


                // 优惠券管理
                case "优惠券管理":
                    // Start of the marketing group; none of these cases write to the system log.
                    var couponmanagementWin = new MarketingProgram.CouponManagement.CouponManagementWindow();
                    couponmanagementWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    couponmanagementWin.ShowDialog();
                    break;

                //折扣方案
                case "折扣方案":
                    var PackageWin = new MarketingProgram.DiscountPackage.DiscountPackageWindow();
                    PackageWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    PackageWin.ShowDialog();
                    break;

                // 组合套餐管理
                case "组合套餐方案":
                    // This case and "钟点套餐方案" open the same `PackageManagementWindow` type. They
                    // differ only in the flag set next.
                    MarketingProgram.PackageManagement.PackageManagementWindow packageGageManageWin = new MarketingProgram.PackageManagement.PackageManagementWindow();
                    packageGageManageWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    // Set before `ShowDialog` because the call blocks; a value assigned afterwards
                    // would not reach the open window. Only this case sets it to true.
                    packageGageManageWin.isCombinationPackage = true;
                    packageGageManageWin.ShowDialog();
                    break;

                // 包时套餐管理
                case "钟点套餐方案":
                    // The hourly package case leaves `isCombinationPackage` at its default, which
                    // is how the same window serves the second kind of package.
                    VeltaVia.Views.BackgroundViews.MarketingProgram.PackageManagement.PackageManagementWindow packageManageWin = new VeltaVia.Views.BackgroundViews.MarketingProgram.PackageManagement.PackageManagementWindow();
                    packageManageWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    packageManageWin.ShowDialog();
                    break;

                // 钟点制折减方案 增加
                case "钟点制折减方案":
                    // The reduction-plan window is created and shown like the other marketing
                    // dialogs, with an owner and no log.
                    MarketingProgram.ReductionPlan.ReduceSchemeWindow reduceSchemeWindow = new MarketingProgram.ReductionPlan.ReduceSchemeWindow();
                    reduceSchemeWindow.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    reduceSchemeWindow.ShowDialog();
                    break;
                #endregion

                #region 房间专属功能规则

                // 房间专属服务项目
                case "房间专属功能规则":
                    // The room-exclusive rule window is the only entry in its group.
                    VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.GuestRoomRule.GuestRoomRulesWindow guestRoomRuleWin = new VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.GuestRoomRule.GuestRoomRulesWindow();
                    guestRoomRuleWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    guestRoomRuleWin.ShowDialog();
                    // Ends with `return` instead of `break`, which has the same effect because the
                    // switch is the last statement in the handler.
                    return;

                #endregion
            }
        }
        #endregion
    }
}
