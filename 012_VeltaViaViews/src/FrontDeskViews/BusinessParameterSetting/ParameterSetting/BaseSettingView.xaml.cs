/*
 * Lets an operator view and change a set of front-desk switches, each shown as a checkbox and
 * stored as "1" or "0". On load, the window first adjusts which checkboxes and groups are visible
 * for the current software version and reception pattern, then reads each stored value into both a
 * checkbox and a matching int field. On save, each checkbox is compared with its field, and only
 * changed values are written through SetDeviceSettingForKey. The maximize option is always written
 * per site, and the automatic-login flag is always written through EfConstantHelper. The outcome
 * of the maximize write alone decides whether the window logs the change and closes or shows a
 * failure message, and a separate button opens a modal shortcut-key form.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using GarviTro.Common;
using System.Net.NetworkInformation;
using FenteTia.Controls.CheckBoxs;
using System.Diagnostics.Contracts;
using GarviTro.VersionManager;
using static VeltaVia.Modules.StaticVariables.PublicVariables;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// BaseSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class BaseSettingView : FenteTia.Template.WindowBase
    {
        public BaseSettingView()
        {
            InitializeComponent();
        }
        //技师登录需加上工牌号才能登录
        private int cbTechnicianLoginState = 0;
        //回访模式
        private int cbReturnVisitRecord = 0;
        //是否允许单独锁屏
        private int cbIsAloneLockScreen = 0;
        //管理密码登录
        private int cbLoginLockScreen = 0;
        /// <summary>
        /// These int fields, like the commented ones above, hold the last value read from or
        /// written to storage for one checkbox, normally 0 or 1. They start at 0, and the save
        /// handler uses them to skip writes for settings the user did not change.
        /// </summary>
        private int cbAddClockLockScreen = 0;
        private int cbLowerBellLockScreen = 0;
        //单独下单模式开启
        private int cbUclockOrder = 0;
        /// <summary>
        /// Same cache role as the fields above, for the hand-input and off-duty-status checkboxes;
        /// both are loaded in the Loaded handler and written only when they differ.
        /// </summary>
        private int cbOpenShowTechHandInput = 0;
        private int cbShowBottomStatues = 0;

        /// <summary>
        /// Reads every checkbox, writes the changed values, then uses the maximize-window write to
        /// decide whether to close. A checkbox in the indeterminate state (IsChecked null) counts
        /// as unchecked, because only true maps to 1 or "1".
        /// </summary>
        private void btnBaseSave_Click(object e, RoutedEventArgs i)
        {
            // The maximize flag is stored per site, so the site number is looked up from this
            // machine's MAC address before writing; the device settings below take no site
            // argument.
            var cMac = GetSystemInfo.GetMacAddress();
            string siteNo = ClientSiteManager.Instance.getSiteNoByMac(cMac);
            string is_max = cbxMaxWindow.IsChecked == true ? "1" : "0";
            // result1 is the only write whose result is checked; the return values of the
            // SetDeviceSettingForKey calls are not looked at.
            var result1 = FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_front_view_max, is_max, siteNo);
            //允许单独锁屏
            var temp_Cb_IsAlone_State = tzxCheckBoxbeAloneLockScreen.IsChecked == true ? 1 : 0;
            // Write only on change, then update the cache so it matches storage. Example: a stored
            // "1" loads as 1 and checked; unchecking gives 0, which differs, so "0" is written and
            // the field becomes 0, while leaving it checked writes nothing. The same pattern
            // repeats for each setting below.
            if (this.cbIsAloneLockScreen != temp_Cb_IsAlone_State)
            {
                this.cbIsAloneLockScreen = temp_Cb_IsAlone_State;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_alone_lock_screen, this.cbIsAloneLockScreen.ToString());
            }
            //管理密码登录
            var temp_Cb_LockScreenPwdLogin = tzxCheckBoxbeLoginLockScreen.IsChecked == true ? 1 : 0;
            if (this.cbLoginLockScreen != temp_Cb_LockScreenPwdLogin)
            {
                this.cbLoginLockScreen = temp_Cb_LockScreenPwdLogin;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_login_lock_screen, cbLoginLockScreen.ToString());
            }
            //技师登录带工牌
            var temp_Cb_CheckTechLoginCard_State = tzxCheckTechCardLogin.IsChecked == true ? 1 : 0;
            if (this.cbTechnicianLoginState != temp_Cb_CheckTechLoginCard_State)
            {
                this.cbTechnicianLoginState = temp_Cb_CheckTechLoginCard_State;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_technician_login_card, cbTechnicianLoginState.ToString());
            }
            //回访模式
            var temp_Cb_ReturnVisitRecord = tzxCheckBoxbeReturnVisitRecord.IsChecked == true ? 1 : 0;
            if (this.cbReturnVisitRecord != temp_Cb_ReturnVisitRecord)
            {
                this.cbReturnVisitRecord = temp_Cb_ReturnVisitRecord;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_return_visit_record, cbReturnVisitRecord.ToString());
            }
            //加钟解锁
            var temp_Cb_OrderAfterClockUnlock = tzxCheckBoxAddClockLockScreen.IsChecked == true ? 1 : 0;
            if (this.cbAddClockLockScreen != temp_Cb_OrderAfterClockUnlock)
            {
                this.cbAddClockLockScreen = temp_Cb_OrderAfterClockUnlock;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_add_clock_lock_screen, cbAddClockLockScreen.ToString());
            }
            //下钟解锁
            var temp_Cb_LowerBell_State = tzxCheckBoxLowerBellLockScreen.IsChecked == true ? 1 : 0;
            if (this.cbLowerBellLockScreen != temp_Cb_LowerBell_State)
            {
                this.cbLowerBellLockScreen = temp_Cb_LowerBell_State;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_lower_bell_lock_screen, cbLowerBellLockScreen.ToString());
            }
            //下单即开钟
            var temp_Cb_UclockOrder_State = tzxCheckBoxUclockOrder.IsChecked == true ? 1 : 0;
            if (this.cbUclockOrder != temp_Cb_UclockOrder_State)
            {
                this.cbUclockOrder = temp_Cb_UclockOrder_State;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_uclock_order, cbUclockOrder.ToString());
            }
            //下班状态
            var cb_bottom_state = tzxCheckShowBottomStatues.IsChecked == true ? 1 : 0;
            if (this.cbShowBottomStatues != cb_bottom_state)
            {
                this.cbShowBottomStatues = cb_bottom_state;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_bottom_statues, cbShowBottomStatues.ToString());
            }
            // Unlike the settings above, this flag is written on every save as "1" or "0", with no
            // change check.
            EfConstantHelper.SetDtldLoginInfoAutomaticLoead(tzxCheckBoxAutomaticLoead.IsChecked == true ? "1" : "0");

            // Success means only that the per-site maximize write succeeded. On success the change
            // is logged with the current user's name and number and the window closes; otherwise a
            // message asks the user to try again and the window stays open for another attempt.
            if (result1)
            {
                var log_message = string.Format("修改了基本参数设置, 操作员: {0}; 编号: {1};", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                Modules.LogManager.SystemLogger.InsertLoggerToSystem("【基本参数设置】", log_message, 0);
                this.Close();
            }
            else
            {
                MessageBoxHelper.ShowMessage("保存失败，请重新设置", "提示");
            }
            //解锁显示输入框
            var temp_Cb_OpenShowTechHandInput = tzxCheckBoxUnLockShowHandInput.IsChecked == true ? 1 : 0;
            // This last comparison comes after the success or failure branch, so it runs on both
            // outcomes, including after Close has been called; the write and cache update follow
            // the same change-only rule.
            if (this.cbOpenShowTechHandInput != temp_Cb_OpenShowTechHandInput)
            {
                this.cbOpenShowTechHandInput = temp_Cb_OpenShowTechHandInput;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_handInput_view, cbOpenShowTechHandInput.ToString());
            }

        }

        private void btnBaseCancel_Click(object e, RoutedEventArgs i)
        {
            this.Close();
        }

        /// <summary>
        /// Restores the screen state from storage. Visibility is set first, then each checkbox and
        /// its cache field are filled; a setting that comes back null leaves the field at its
        /// current value and the checkbox at its markup state.
        /// </summary>
        private void BaseSettingView_Loaded(object e, RoutedEventArgs i)
        {
            SetCheckBoxVisibilty();
            //前台视图最大化
            string mSetting = FrontOfficeParameterSetting.GetLoaclMacParamSetting(FrontOfficeParameterSetting.i_front_view_max);
            // A missing or empty value counts as enabled, so the window defaults to maximized
            // until "0" or any other value is stored.
            if (mSetting == "1" || string.IsNullOrEmpty(mSetting))
            {
                this.cbxMaxWindow.IsChecked = true;
            }
            else
            {
                this.cbxMaxWindow.IsChecked = false;
            }
            //是否允许单独锁屏
            var sendAlonelockScreen = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_alone_lock_screen);
            if (sendAlonelockScreen != null)
            {
                // The cache takes the numeric value as stored, while the checkbox is checked only
                // for exactly 1. A stored 2, for example, shows unchecked but caches 2, so the
                // next save sees 0 versus 2 and writes "0".
                cbIsAloneLockScreen = Convert.ToInt32(sendAlonelockScreen);
                tzxCheckBoxbeAloneLockScreen.IsChecked = cbIsAloneLockScreen == 1;
            }//管理员密码登录
            var sendLockScreenPwdLogin = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_login_lock_screen);
            if (sendLockScreenPwdLogin != null)
            {
                cbLoginLockScreen = Convert.ToInt32(sendLockScreenPwdLogin);
                tzxCheckBoxbeLoginLockScreen.IsChecked = cbLoginLockScreen == 1;
            }
            //开启技师工牌登录
            var tel_card_login = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_technician_login_card);
            if (tel_card_login != null)
            {
                cbTechnicianLoginState = Convert.ToInt32(tel_card_login);
                tzxCheckTechCardLogin.IsChecked = cbTechnicianLoginState == 1;
            }
            //解锁显示输入框
            var handInput = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_handInput_view);
            if (handInput != null)
            {
                cbOpenShowTechHandInput = Convert.ToInt32(handInput);
                tzxCheckBoxUnLockShowHandInput.IsChecked = cbOpenShowTechHandInput == 1;
            }
            //回访模式
            var returnVisit = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_return_visit_record);
            if (returnVisit != null)
            {
                cbReturnVisitRecord = Convert.ToInt32(returnVisit);
                tzxCheckBoxbeReturnVisitRecord.IsChecked = cbReturnVisitRecord == 1;
            };
            //加钟解锁
            var orderAfterClockUnlock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_add_clock_lock_screen);
            if (orderAfterClockUnlock != null)
            {
                cbAddClockLockScreen = Convert.ToInt32(orderAfterClockUnlock);
                tzxCheckBoxAddClockLockScreen.IsChecked = cbAddClockLockScreen == 1;
            };
            //下钟解锁
            var lowerBell = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_lower_bell_lock_screen);
            if (lowerBell != null)
            {
                cbLowerBellLockScreen = Convert.ToInt32(lowerBell);
                tzxCheckBoxLowerBellLockScreen.IsChecked = cbLowerBellLockScreen == 1;
            };
            //下单即开钟
            var uclockOrder = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_uclock_order);
            if (uclockOrder != null)
            {
                cbUclockOrder = Convert.ToInt32(uclockOrder);
                tzxCheckBoxUclockOrder.IsChecked = cbUclockOrder == 1;
            };
            //允许查看下班状态
            var cb_bottomStatues = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_bottom_statues);
            if (cb_bottomStatues != null)
            {
                cbShowBottomStatues = Convert.ToInt32(cb_bottomStatues);
                tzxCheckShowBottomStatues.IsChecked = cbShowBottomStatues == 1;
            };
            //wifio下线带工牌登录
            var DtldLoginInfoAutomaticLoead = EfConstantHelper.GetDtldLoginInfoAutomaticLoead();
            // Only "1" checks this box; any other value leaves it at its markup state rather than
            // clearing it.
            if (DtldLoginInfoAutomaticLoead == "1")
            {
                tzxCheckBoxAutomaticLoead.IsChecked = true;
            }
        }

        /// <summary>
        /// 设置check是否可见
        /// </summary>
        private void SetCheckBoxVisibilty()
        {
            // Chooses extra controls per software version. This method only sets controls to
            // Visible, hides the shortcut-key button, or relabels it; controls it does not touch
            // keep their markup visibility.
            var version_type = PublicVariables.CurrentVersion.CurrentSoftVersion;
            switch (version_type)
            {
                //KTV
                case SoftVersionType.KTV_OPEN_TABLE:
                    {
                        this.tzxCheckBoxbeReturnVisitRecord.Visibility = Visibility.Visible;
                    }
                    break;
                //足疗机构
                case SoftVersionType.TechHelp_OPEN_TABLE:
                    {
                        // In the foot-therapy version the login, lock-screen and display options
                        // appear only under FootTechHelpPattern; other reception patterns leave
                        // them as they were.
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
                        {
                            this.tzxCheckBoxAutomaticLoead.Visibility = Visibility.Visible;
                            this.lockScreenSetting.Visibility = Visibility.Visible;
                            this.showSetting.Visibility = Visibility.Visible;
                        }
                    }
                    break;
                //夜场
                case SoftVersionType.NIGHTCLUB_OPEN_TABLE:
                    {
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern)
                        {
                            this.tzxCheckBoxAutomaticLoead.Visibility = Visibility.Visible;
                            this.lockScreenSetting.Visibility = Visibility.Visible;
                            this.showSetting.Visibility = Visibility.Visible;
                        }
                    }
                    break;
                //美容院
                case SoftVersionType.BEAUTYSALON_OPEN_TABLE:
                    {
                        // The beauty-salon version accepts either of the two reception patterns
                        // that the foot-therapy and nightclub cases check separately.
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern
                            || PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
                        {
                            this.tzxCheckBoxAutomaticLoead.Visibility = Visibility.Visible;
                            this.lockScreenSetting.Visibility = Visibility.Visible;
                            this.showSetting.Visibility = Visibility.Visible;
                        }
                    }
                    break;
                //包房
                case SoftVersionType.ROOM_OPEN_TABLE:
                    {
                        // The room version relabels the shortcut-key button rather than hiding it.
                        this.TzxButtonExKey.Content = "服务提醒";
                    }
                    break;
                //水疗会所
                case SoftVersionType.WATER_CLUB_OPEN_TABLE:
                    {
                        // Hidden keeps the button's layout space, unlike Collapsed; the
                        // return-visit checkbox is shown as in the KTV case.
                        this.TzxButtonExKey.Visibility = Visibility.Hidden;
                        this.tzxCheckBoxbeReturnVisitRecord.Visibility = Visibility.Visible;
                    }
                    break;
                // Any other version changes nothing here.
                default:
                    break;
            }
        }

        private void TzxButtonExKey_Click(object e, RoutedEventArgs i)
        {
            var form = new CustomShortcutKeyForm();
            // Owner is set to PublicVariables.CurrentWindow so the modal form is tied to that
            // window; ShowDialog blocks until the form closes.
            form.Owner = PublicVariables.CurrentWindow;
            form.ShowDialog();
        }

    }
}
