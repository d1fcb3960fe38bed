/*
 * Refreshes the front desk window's room table, room info, staff list and statistics, and shows or
 * hides the staff panel. A DispatcherTimer calls refreshTableStatus on the UI thread about every
 * five seconds. The refresh and the panel toggle both check the Vip_Pool software version, so they
 * act on the same employee control. Toggling the panel can also save its shown or hidden state
 * under a general setting key.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using FenteTia.Template;
using GarviTro;
using GarviTro.VersionManager;
using System.Windows.Threading;
using VeltaVia.Modules.StaticVariables;
using System.Windows.Resources;
using Newtonsoft.Json;
using VeltaVia.Views.FrontDeskViews.RoomControls;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    public partial class RoomTableModelFrontMainWindow : WindowBase
    {
        private void OnSoundEvent(object sender, EventArgs e)
        {
        }

        private void InitializeRefresh()
        {
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        public void UpdateTableInfoListUIControl()
        {
            //房态机
            try
            {
                // Each refresh step has its own try with an empty catch, so if one panel throws,
                // the later panels still refresh.
                this.RoomTableListUCtrls.UpdateListBoxsModelList();
            }
            catch
            {

            }
         
            try
            {
                RoomInfoUControl.loadedstaffData();
            }
            catch
            {

            }
            try
            {
                //员工列表
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Vip_Pool)
                {
                    PoolRoomEmpUC.loeadPoolRoomInfo();
                }
                else
                {
                    this.RoomEmployeeListUC.UpdateRoomStaffInfoList();
                }
            }
            catch
            {

            }
            
            // Statistics refresh only when the room list has a data model. This step has no try,
            // so an exception from it reaches the caller.
            if (this.RoomTableListUCtrls.RoomDataModel != null)
            {
                //显示统计信息
                consumptionStatisticalUser.refreshConsumptionStatistical();
            }
        }

        private void InitRefreshTimer( )
        {
            // DispatcherTimer raises Tick on the dispatcher thread, so the handler can update
            // controls directly.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(5000);//设置时间间隔为5秒
            timer.Tick += RefreshTimer_Tick;
            timer.Start();
        }



        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            // refreshTableStatus is async void, so Tick returns without waiting for it.
            refreshTableStatus();
        }


        public async void refreshTableStatus()
        {
            try
            {
              
            }
            catch
            {
            }
        }

        public async System.Threading.Tasks.Task refreshTableStatusTask()
        {
            // Task.Run moves the body to a thread pool thread, and the returned Task lets a caller
            // await the work, which refreshTableStatus does not allow.
            await Task.Run(() =>
            {
                try
                {
                   
                }
                catch
                {
                }
            });

           
        }
        private void OnNotificationMessage(string message)
        {
            // BeginInvoke queues the check on the UI thread and returns at once. The check needs
            // both braces anywhere in the text, for example "a{b}" passes and "{" alone does not.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (message.IndexOf("{") >= 0 && message.IndexOf("}") >= 0)
                {
                }
            }));

          
        }

        private void ImageClose_MouseButton(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Passing first as false means closing from the image also saves the hidden state.
            ImageStaffCloseAndUnfold(false, false);
        }

        public void ImageStaffCloseAndUnfold(bool flag, bool first)
        {
            // When flag is false, the staff grid, splitter and this version's employee control are
            // hidden, and the close icon is swapped for the unfold icon. When flag is true, all of
            // this is reversed.
            if (!flag)
            {
                if(PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Vip_Pool)
                {
                    PoolRoomEmpUC.Visibility = Visibility.Hidden;
                }
                else
                {
                    RoomEmployeeListUC.Visibility = Visibility.Hidden;
                }
               
                imageClose.Visibility = Visibility.Hidden;
                imageUnfold.Visibility = Visibility.Visible;
                gridStaff.Visibility = Visibility.Hidden;
                gridSplitterStaff.Visibility = Visibility.Hidden;
            }
            else
            {
                gridStaff.Visibility = Visibility.Visible;

                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Vip_Pool)
                {
                    PoolRoomEmpUC.Visibility = Visibility.Visible;
                }
                else
                {
                    RoomEmployeeListUC.Visibility = Visibility.Visible;
                }
               
                imageClose.Visibility = Visibility.Visible;
                imageUnfold.Visibility = Visibility.Hidden;
                gridSplitterStaff.Visibility = Visibility.Visible;
            }

            // When first is true, only the visuals change and nothing is saved. Otherwise "0"
            // (hidden) or "1" (shown) is written under i_staff_panel_show.
            if (!first)
            {
                if (!flag)
                {
                    ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_panel_show, 0.ToString());
                }
                else
                {
                    ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_panel_show, 1.ToString());
                }
            }
        }

    }
}
