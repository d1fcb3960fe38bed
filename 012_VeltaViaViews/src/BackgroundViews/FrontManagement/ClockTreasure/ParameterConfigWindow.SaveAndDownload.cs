/*
 * Handles the button clicks of the parameter window's settings panel. The save handler turns each
 * checkbox into 0 or 1 and compares it with a matching field of the class. It writes only the
 * values that differ, through ClockTelegraphSetting under their own keys. The three download
 * handlers share roomArray and stop with an error box when it is null or empty. Two of them store
 * a trimmed text setting before that check and push it through the data server; the third stores a
 * checkbox flag after the check. All three then open a modal progress window and write a system
 * log entry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using System.Threading.Tasks;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary>
    /// ParameterConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParameterConfigWindow : WindowBase
    {
        #region 单击事件
        /// <summary>
        /// 保存配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnsaveConfiguration_Click(object sender, RoutedEventArgs e)
        {
            // Only one of the two checkboxes is read, chosen by whether the tab is visible. Both
            // feed the same i_Guests_HaveCards key and are compared against the same requiresCard
            // field, so the hidden tab's box never affects the save.
            if (tabJXDParams.Visibility == Visibility.Visible)
            {
                // GetValueOrDefault maps an indeterminate (null) checkbox to false, so it counts
                // as 0. For example, with requiresCard at 1, an unchecked or null box gives 0,
                // which differs, so "0" is written.
                int i_Guests_HaveCards_New = cbxGuestsHandCard.IsChecked.GetValueOrDefault() ? 1 : 0;
                if (i_Guests_HaveCards_New != requiresCard)
                {
                    // Values go to the setting store as the strings "0" or "1", not as numbers.
                    ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Guests_HaveCards, i_Guests_HaveCards_New.ToString());
                }
            }
            else
            {
                // Same comparison as the visible-tab branch, but reading the checkbox on the other
                // tab.
                int tempGuests_HaveCards = cbxGuestsHaveCards.IsChecked.GetValueOrDefault() ? 1 : 0;

                if (tempGuests_HaveCards != requiresCard)
                {
                    ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Guests_HaveCards, tempGuests_HaveCards.ToString());
                }
            }
            // Each remaining block follows the same pattern: checkbox to 0/1, compare with its
            // field, write only on change. The handler never assigns those fields, so a later
            // press compares against the same baseline and writes again any box that still differs
            // from it.
            int ServiceSecondaryMenuTemp = cbxServiceSecondaryMenu.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (ServiceSecondaryMenuTemp != ServiceSecondaryMenu)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Service_Secondary_Menu, ServiceSecondaryMenuTemp.ToString());
            }

            // The baseline here is GoodSecondaryMenu; unchanged boxes cause no call at all.
            int GoodSecondaryMenuTemp = cbxGoodSecondaryMenu.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (GoodSecondaryMenuTemp != GoodSecondaryMenu)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Good_Secondary_Menu, GoodSecondaryMenuTemp.ToString());
            }

            int ChoiceClockModeTemp = cbxChoiceClockMode.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (ChoiceClockModeTemp != ChoiceClockMode)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Choice_Clock_Mode, ChoiceClockModeTemp.ToString());
            }

            int MuteOrNotTemp = cbxMuteOrNot.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (MuteOrNotTemp != MuteOrNot)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Mute_Or_Not, MuteOrNotTemp.ToString());
            }

            int MemPwdRequiredQueryTemp = cbxMemPwdRequiredQuery.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (MemPwdRequiredQueryTemp != MemPwdRequiredQuery)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Mem_Pwd_Required_Query, MemPwdRequiredQueryTemp.ToString());
            }

            int MemBillPwdRequiredTemp = cbxMemBillPwdRequired.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (MemBillPwdRequiredTemp != MemBillPwdRequired)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Mem_Bill_Pwd_Required, MemBillPwdRequiredTemp.ToString());
            }

            // Cancel_Dispatch_Card and, further down, Cancel_Dispatch are separate keys backed by
            // separate checkboxes and fields.
            int Cancel_Dispatch_Card_Temp = cbxCancelDispatchCard.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Cancel_Dispatch_Card_Temp != CancelDispatchCard)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Cancel_Dispatch_Card, Cancel_Dispatch_Card_Temp.ToString());
            }

            int Default_Standby_Temp = cbxDefaultStandby.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Default_Standby_Temp != DefaultStandby)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Default_Standby, Default_Standby_Temp.ToString());
            }

            int Display_RoomId_Or_Time_Temp = cbxDisplayRoomIdOrTime.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Display_RoomId_Or_Time_Temp != DisplayRoomIdOrTime)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Display_RoomId_Or_Time, Display_RoomId_Or_Time_Temp.ToString());
            }

            int Start_Checkout_Temp = cbxStartCheckout.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Start_Checkout_Temp != StartCheckout)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Start_Checkout, Start_Checkout_Temp.ToString());
            }

            int Start_Free_Drinks_Temp = cbxStartFreeDrinks.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Start_Free_Drinks_Temp != StartFreeDrinks)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Start_Free_Drinks, Start_Free_Drinks_Temp.ToString());
            }


            // Order between blocks does not matter, since each writes its own key independently of
            // the others.
            int Start_Dispatch_Temp = cbxStartDispatch.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Start_Dispatch_Temp != StartDispatch)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Start_Dispatch, Start_Dispatch_Temp.ToString());
            }

            int Start_Technician_Rebound_Temp = cbxStartTechnicianRebound.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Start_Technician_Rebound_Temp != StartTechnicianRebound)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Start_Technician_Rebound, Start_Technician_Rebound_Temp.ToString());
            }

            int Start_Technician_Evaluation_Temp = cbxStartTechnicianEvaluation.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Start_Technician_Evaluation_Temp != StartTechnicianEvaluation)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Start_Technician_Evaluation, Start_Technician_Evaluation_Temp.ToString());
            }

            int Start_Fast_Service_Temp = cbxStartFastService.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Start_Fast_Service_Temp != StartFastService)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Start_Fast_Service, Start_Fast_Service_Temp.ToString());
            }

            int Start_Tips_Temp = cbxStartTips.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Start_Tips_Temp != StartTips)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Start_Tips, Start_Tips_Temp.ToString());
            }

            int Start_Beauty_Pager_Temp = cbxStartBeautyPager.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Start_Beauty_Pager_Temp != StartBeautyPager)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Start_Beauty_Pager, Start_Beauty_Pager_Temp.ToString());
            }

            int Cancel_Dispatch_Temp = cbxCancelDispatch.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Cancel_Dispatch_Temp != CancelDispatch)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Cancel_Dispatch, Cancel_Dispatch_Temp.ToString());
            }

            // Last flag of the save; after it the handler returns with no message, log entry or
            // database call of its own.
            int Start_Check_Work_Attendance_Temp = cbxStartCheckWorkAttendance.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (Start_Check_Work_Attendance_Temp != StartCheckWorkAttendance)
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Start_Check_Work_Attendance, Start_Check_Work_Attendance_Temp.ToString());
            }
        }
        /// <summary>
        /// 查看配置说明
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnConfigurationDescription_Click(object sender, RoutedEventArgs e)
        {
            // The owner is the shared PublicVariables.CurrentWindow rather than this window, and
            // ShowDialog blocks until the description window is closed.
            ConfigurationDescriptionWindow winConfigurationDescription = new ConfigurationDescriptionWindow();
            winConfigurationDescription.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
            winConfigurationDescription.ShowDialog();
        }

        /// <summary>
        /// 下发客播欢迎词
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDovnStanyWelcomeWord_Click(object sender, RoutedEventArgs e)
        {
            // The trimmed text is stored before the room check, so it is kept even when the
            // handler then stops because there are no rooms.
            ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Stany_Welcome_Speech, this.txtStanyWelcomeSpeech.Text.Trim());
            // The null test comes first, so Length is never read on a null array.
            if (roomArray == null || roomArray.Length == 0)
            {
                MessageBoxHelper.ShowOnlyError("当前没有挂牌标展", "温馨提示");
                return;
            }
            // The whole roomArray is passed to DownWelcom. The progress window below is built
            // without rooms, unlike the one in the dispatching handler.
            QuaviNex.Core.DataServerHelper.IServer.DownWelcom(roomArray);
            SynchronizationProgressBarWindow syncWindow = new SynchronizationProgressBarWindow();
            syncWindow.Owner = this;
            // ShowDialog blocks, so the log entry below is written only after the progress window
            // closes.
            syncWindow.ShowDialog();
            // The status word is the fixed literal passed as argument 0. The operator's name and
            // number come from PublicVariables.CurrentUser, which must be set for this line to
            // work.
            string strLoggerDesc = string.Format("下发客播欢迎{0},操作人:{1} {2}", "成功", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            // Uses the same log category and third argument 0 as the other two download handlers.
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("参数配置", strLoggerDesc, 0);
        }
        /// <summary>
        /// 下发推荐项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDovnRecommendProject_Click(object sender, RoutedEventArgs e)
        {
            // Same order as the welcome handler: the trimmed recommendation text is saved before
            // the room check, so it is stored even when nothing is sent.
            ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Recommend_Project, this.txtRecommendProject.Text.Trim());
            if (roomArray == null || roomArray.Length == 0)
            {
                MessageBoxHelper.ShowOnlyError("当前没有挂牌标展", "温馨提示");
                return;
            }
            // DownRecommend receives the same shared roomArray that the check above guarded.
            QuaviNex.Core.DataServerHelper.IServer.DownRecommend(roomArray);
            SynchronizationProgressBarWindow syncWindow = new SynchronizationProgressBarWindow();
            syncWindow.Owner = this;
            // Blocks until the progress window closes; only then is the log written.
            syncWindow.ShowDialog();
            string strLoggerDesc = string.Format("下发项目推荐{0},操作人:{1} {2}", "成功", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("参数配置", strLoggerDesc, 0);
        }
        /// <summary>
        /// 下发抵值规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDovnDispatchingStartNumber_Click(object sender, RoutedEventArgs e)
        {
            // Here the check comes before any write, so with no rooms neither the checkbox flag
            // nor the database is touched.
            if (roomArray == null || roomArray.Length == 0)
            {
                MessageBoxHelper.ShowOnlyError("当前没有挂牌标展", "温馨提示");
                return;
            }
            // Saved before the reload and the download, so the terminals get the value now shown.
            // The checkbox value is compared with the stored flag and written back only if it
            // changed, and the field is updated first so a second press with the same value writes
            // nothing.
            int tempDispatching_Start_Number = cbxDispatchingStartNumber.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (tempDispatching_Start_Number != DispatchingStartNumber)
            {
                DispatchingStartNumber = tempDispatching_Start_Number;

                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_Dispatching_Start_Number, DispatchingStartNumber.ToString());
            }
            // StartNew runs ClockTelegraphSettingToDatabase on a pool thread and is not awaited,
            // so the progress window opens without waiting for that save to finish.
            Task.Factory.StartNew(() =>
            {
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.ClockTelegraphSettingToDatabase();
            });
            // Unlike the other two download handlers, this window receives roomArray in its
            // constructor, and no DataServerHelper call is made here.
            SynchronizationProgressBarWindow syncWindow = new SynchronizationProgressBarWindow(roomArray);
            syncWindow.Owner = this;
            syncWindow.ShowDialog();
            string strLoggerDesc = string.Format("下发计时计值配置{0},操作人：{1} {2}", "成功", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            // Logged under the same category as the other downloads once the modal window has
            // closed.
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("参数配置", strLoggerDesc, 0);
        }

        #endregion
    }
}
