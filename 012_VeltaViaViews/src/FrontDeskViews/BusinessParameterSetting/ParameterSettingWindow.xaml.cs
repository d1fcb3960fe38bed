/*
 * A settings hub window whose buttons each open a modal configuration dialog owned by
 * PublicVariables.CurrentWindow. Construction hides or shows some buttons by software version and
 * by whether a guest room manager window exists. One click handler picks the dialog from the
 * button's name, and a few cases do more once the dialog closes. After the room table dialog, the
 * reception pattern and m_InterPattern can rewrite an app setting, start VIPOUT.exe and end this
 * process. An IC card read callback passes from the general settings dialog through
 * ReadICCardAutoCall to whatever handler the owner has put in AutoSettingAutoReadICCradHandle.
 */
namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using GarviTro.VersionManager;
    using VeltaVia.Modules.DoubleScreenView;
    using VeltaVia.Modules.StaticVariables;
    using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
    using VeltaVia.Views.BackgroundViews.SystemManagement.SiteManager;
    using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.CashierShiftSetting;
    using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.GuestRoomSeting;
    using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting;
    using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting;
    using FenteTia.Controls.Buttons;
    using FenteTia.Template;

    public partial class ParameterSettingWindow : WindowBase
    {
        /// <summary>
        /// Read only by the room table case, which compares it with 1 and 2. It is public, so the
        /// code that creates the window can set it before that button is clicked; any other value
        /// matches neither comparison.
        /// </summary>
        public int m_InterPattern;

        public ParameterSettingWindow()
        {
            // With 0, only the SelfHelPattern check can restart the application after the room
            // table dialog, because the other two restart checks need 1 or 2.
            this.m_InterPattern = 0;
            // Starts with no handler, so ReadICCardAutoCall does nothing until the owner assigns
            // one after construction.
            this.AutoSettingAutoReadICCradHandle = null;
            // InitializeComponent must come first, because InitControl sets the Visibility of
            // named buttons that exist only once the XAML is loaded.
            this.InitializeComponent();
            this.InitControl();
        }

        #region SystemEvent

        /// <summary>
        /// The delegate takes no arguments and returns nothing, so a handler gets no card data
        /// through this signature.
        /// </summary>
        public delegate void DelegateSettingAutoReadICCrad();

        /// <summary>
        /// Assigned from outside and invoked through ReadICCardAutoCall. A handler set after the
        /// general settings dialog opens is still used, because the field is read when the callback
        /// runs.
        /// </summary>
        public DelegateSettingAutoReadICCrad AutoSettingAutoReadICCradHandle;

        /// <summary>
        /// Every button in the XAML shares this handler, and the dialog is chosen by the button's
        /// x:Name. Renaming a button in the XAML without changing its case here leaves it doing
        /// nothing. A sender that is not a ZenrarenButtonEx, or a name with no case, is ignored.
        /// </summary>
        private void BtnSettings_OnClick(object sender, RoutedEventArgs e)
        {
            // The handler may be wired to other sender types, so a failed cast returns early
            // instead of throwing on Name.
            var senderBtn = sender as ZenrarenButtonEx;
            if(senderBtn == null)
            {
                return;
            }

            var btnName = senderBtn.Name;
            switch(btnName)
            {
                case "btnPeripheralsSettings":
                    {
                        var peripheralsSettingsWindow = new PeripheralsSettingsWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        // ShowDialog blocks until the dialog closes and its result is ignored, as
                        // in every case here.
                        peripheralsSettingsWindow.ShowDialog();
                    }

                    return;
                case "btnGeneralSettings":
                    {
                        var settingWindow = new ForegroundSettingWindow
                        {
                            Owner = PublicVariables.CurrentWindow,
                            ReadICCardCallback = ReadICCardAutoCall
                        };
                        settingWindow.ShowDialog();
                    }

                    return;
                case "btnPrintSetup":
                    {
                        var settingWindow = new PrintSetupWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        settingWindow.ShowDialog();
                    }

                    return;
                case "btnOrderPrint":
                    {
                        var orderPrintSetup = new OrderPrintWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        orderPrintSetup.ShowDialog();
                    }

                    return;
                case "btnNextBellPrint":
                    {
                        var NextBellPrintSetup = new NextBellPrintWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        NextBellPrintSetup.ShowDialog();
                    }

                    return;
                case "SiteManageBtn":
                    {
                        var settingWindow = new SiteManageWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        settingWindow.ShowDialog();
                    }

                    return;
                case "btnOperationBellPrint":
                    {
                        var NextBellPrintSetup = new OperationBellPrintWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        NextBellPrintSetup.ShowDialog();
                    }

                    return;
                case "btnMemberShipPrint":
                    {
                        var orderPrintSetup = new MemberPrintSettingWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };

                        orderPrintSetup.ShowDialog();
                    }

                    return;
                case "btnPickUpShoesPrint":
                    {
                        var orderPrintSetup = new PickUpShoesWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        orderPrintSetup.ShowDialog();
                    }

                    return;
                case "btnCashierSetting":
                {
                    var orderPrintSetup = new CashierSettingWindow
                    {
                        Owner = PublicVariables.CurrentWindow
                    };
                    orderPrintSetup.ShowDialog();

                    return;
                }

                case "btnRoomTabelSettings":
                {
                    var orderPrintSetup = new RoomTableSettingWindow
                    {
                        Owner = PublicVariables.CurrentWindow
                    };
                    orderPrintSetup.ShowDialog();

                    // Checked only after the dialog has closed. Each of the three restart blocks
                    // ends in Environment.Exit, so a later check runs only if no earlier one
                    // matched.
                    if(PublicVariables.CurrentReceptionPattern ==
                            PublicVariables.RoomHandPattern.SelfHelPattern)
                    {
                        // The setting is written before the new process starts, so that process
                        // finds the value "2" in the app config.
                        QuaviNex.Common.CFConfigHelper.UpdateAppConfig("PalceOneAmountShoesNum", "2");
                        var startPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VIPOUT.exe");
                        // Null or empty StartExeParams starts the executable with no arguments.
                        // Otherwise the same parameter string is passed on.
                        if(string.IsNullOrEmpty(PublicVariables.StartExeParams))
                        {
                            Process.Start(startPath);
                        }
                        else
                        {
                            Process.Start(startPath, PublicVariables.StartExeParams);
                        }

                        // Ends this process at once with exit code 0, so no code after this block
                        // runs, including the refresh of the hand management window.
                        Environment.Exit(0);
                    }

                    // Matches when m_InterPattern and the reception pattern now in force pair up:
                    // 1 with HandPattern or 2 with RooomPattern. For example, m_InterPattern 2
                    // with RooomPattern restarts, while m_InterPattern 2 with HandPattern falls
                    // through to the next check.
                    if((this.m_InterPattern == 1 &&
                            PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandPattern)
                            || (this.m_InterPattern == 2 &&
                                PublicVariables.CurrentReceptionPattern ==
                                PublicVariables.RoomHandPattern.RooomPattern))
                    {
                        QuaviNex.Common.CFConfigHelper.UpdateAppConfig("PalceOneAmountShoesNum", "2");
                        var startPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VIPOUT.exe");
                        if(string.IsNullOrEmpty(PublicVariables.StartExeParams))
                        {
                            Process.Start(startPath);
                        }
                        else
                        {
                            Process.Start(startPath, PublicVariables.StartExeParams);
                        }

                        Environment.Exit(0);
                    }

                    // Reads a field of the closed dialog. Example: in FootTechHelpPattern with
                    // m_InterPattern 1, a nonzero m_i_start_enabled_hand_pattern restarts. With
                    // m_InterPattern 2, only a value of 0 restarts, so the two values of
                    // m_InterPattern need opposite flag values.
                    if(PublicVariables.CurrentReceptionPattern ==
                            PublicVariables.RoomHandPattern.FootTechHelpPattern
                            && ((this.m_InterPattern == 1 && orderPrintSetup.m_i_start_enabled_hand_pattern != 0)
                                    || (this.m_InterPattern == 2
                                            && orderPrintSetup.m_i_start_enabled_hand_pattern == 0)))
                    {
                        QuaviNex.Common.CFConfigHelper.UpdateAppConfig("PalceOneAmountShoesNum", "2");
                        var startPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VIPOUT.exe");
                        if(string.IsNullOrEmpty(PublicVariables.StartExeParams))
                        {
                            Process.Start(startPath);
                        }
                        else
                        {
                            Process.Start(startPath, PublicVariables.StartExeParams);
                        }

                        Environment.Exit(0);
                    }

                    // Reached only when no restart check matched. It re-initialises the hand tools
                    // control of that main window, if the window exists, so it reflects the state
                    // after the dialog.
                    if(App.m_HandManagementFrontMainWindow != null)
                    {
                        App.m_HandManagementFrontMainWindow.handToolsControl.InitControl();
                    }

                    return;
                }

                case "btnStaffStateSetting":
                    {
                        var settingWindow = new StaffStateSettingWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        settingWindow.ShowDialog();
                    }

                    return;
                case "btnShiftCheckSetting":
                    {
                        var orderPrintSetup = new ShiftCheckSettingWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        orderPrintSetup.ShowDialog();
                    }

                    return;
                case "btnFrontSetting":
                    {
                        var baseSetting = new BaseSettingView
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        baseSetting.ShowDialog();
                    }

                    return;
                case "btnBillAccountSetUp":
                    {
                        var counterfoilWindow = new BillAccountSetupWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };

                        counterfoilWindow.ShowDialog();
                    }

                    return;
                case "btnGuestRoomPrint":
                {
                    var settingWindow = new GuestRoomPrint
                    {
                        Owner = PublicVariables.CurrentWindow
                    };
                    settingWindow.ShowDialog();

                    return;
                }

                case "btnGoodTypePrint":
                    {
                        var settingWindow = new GoodTypePrintWindow
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        settingWindow.ShowDialog();
                    }

                    return;
                case "btnDoubleScreenSetting":
                {
                    var doubleScreenSettingWindow = new DoubleScreenSettingWindow
                    {
                        Owner = PublicVariables.CurrentWindow
                    };
                    doubleScreenSettingWindow.ShowDialog();
                    // Called once the dialog has closed, whatever the dialog returned, so it runs
                    // even when the user closes the dialog without changes.
                    DoubleScreenManager.loeadDoubleScreenSetting();

                    return;
                }

                case "btnUIShowSetting":
                {
                    var uiSettingView = new UISettingView
                    {
                        Owner = PublicVariables.CurrentWindow
                    };
                    uiSettingView.ShowDialog();

                    return;
                }
            }
        }

        #endregion

        private void InitControl()
        {
            // Hidden by default here. Only the NetBar, Farm and Hote versions show it again below.
            this.btnNextBellPrint.Visibility = Visibility.Collapsed;
            // Versions with no case, and the FootTechHelpVersion case with its empty body, leave
            // every button other than btnNextBellPrint as the XAML sets it.
            switch(PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.FootTechHelpVersion:
                    {
                        // 足道版本
                    }

                    break;
                case SoftVersionType.NetBarVersion:
                    {
                        this.btnNextBellPrint.Visibility = Visibility.Visible;
                    }

                    break;
                case SoftVersionType.HuiSouVersion:
                    {
                        this.btnNextBellPrint.Visibility = Visibility.Collapsed;
                        // HuiSouVersion also hides the room table button, so the room table
                        // restart logic in the click handler cannot be reached from this window in
                        // that version.
                        this.btnRoomTabelSettings.Visibility = Visibility.Collapsed;
                    }

                    break;
                case SoftVersionType.FarmVersion:
                    {
                        this.btnNextBellPrint.Visibility = Visibility.Visible;
                    }

                    break;
                case SoftVersionType.ShoesVersion:
                    {
                        this.btnPickUpShoesPrint.Visibility = Visibility.Collapsed;
                    }

                    break;
                case SoftVersionType.HoteVersion:
                    {
                        this.btnNextBellPrint.Visibility = Visibility.Visible;
                    }

                    break;
            }

            // Runs after the version switch and so overrides it. With a guest room manager window
            // open, the pick-up shoes print button is hidden and guest room print is shown,
            // whatever the version.
            if(App.m_GuestRoomManagerWinodw != null)
            {
                this.btnPickUpShoesPrint.Visibility = Visibility.Collapsed;
                this.btnPickUpShoesPrint.Visibility = Visibility.Collapsed;
                this.btnGuestRoomPrint.Visibility = Visibility.Visible;
            }
        }

        #region SystemFuncation

        private void ReadICCardAutoCall()
        {
            // The null check makes the callback a no-op when no handler has been assigned, since
            // invoking a null delegate would throw.
            if(this.AutoSettingAutoReadICCradHandle != null)
            {
                this.AutoSettingAutoReadICCradHandle();
            }
        }

        #endregion
    }
}
