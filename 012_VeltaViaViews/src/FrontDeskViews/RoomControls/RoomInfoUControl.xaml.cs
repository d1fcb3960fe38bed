/*
 * Shows room counts by status and staff counts by work state, and lets a click on a count label
 * pass that label's status to the host. LoadData runs LoadRoomInfo on a thread-pool task, which
 * keeps enabled rooms, can drop some guest-room types, filters with m_NoSelectList and then posts
 * RoomCountInfo to the UI dispatcher. loadedstaffData runs on the caller's thread and fills the
 * staff labels from either the scheduling work list or the employee list. UserControl_Loaded sets
 * the first highlighted label and m_NoSelectList, so rooms loaded before the control has loaded
 * are filtered with a null list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.SchedulingManager;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    /// <summary>
    /// RoomInfoUControl.xaml 的交互逻辑
    /// </summary>
    public partial class RoomInfoUControl : UserControl
    {
        /// <summary>
        /// Replaced on the background task and read by RoomCountInfo on the UI thread;
        /// RoomCountInfo is posted only after the last assignment, which orders the two.
        /// </summary>
        List<base_room_Info> roomList = new List<base_room_Info>();
        /// <summary>
        /// Remembers the highlighted count label so the next click can clear its border.
        /// </summary>
        private Label currentLabel = null;
        public delegate void LoadRoomsStatusDataHandle(int status);
        /// <summary>
        /// Set by the host; called with the clicked label's Tag parsed as an int.
        /// </summary>
        public LoadRoomsStatusDataHandle LoadRoomsStatusDataDelegate;
        /// <summary>
        /// 不需要查询房间类型
        /// </summary>
        public List<int> m_NoSelectList = null;
        public RoomInfoUControl()
        {
            InitializeComponent();
            // The first three versions keep the label text from the XAML, the next three change it
            // to a customer count, and versions with no case leave it unchanged.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.FootTechHelpVersion:
                case GarviTro.VersionManager.SoftVersionType.LaborHoursVersion:
                case GarviTro.VersionManager.SoftVersionType.TzxImagesDetectionSystem:

                    break;
                case GarviTro.VersionManager.SoftVersionType.BathStaffVersion:
                case GarviTro.VersionManager.SoftVersionType.BasketHandVersion:
                case GarviTro.VersionManager.SoftVersionType.HotelsVersion:
                    LabelEmpStatus.Content = "客户数";
                    break;


            }

        }

        public void LoadData()
        {
            try
            {
                // Task.Run returns at once, so this catch sees only errors in starting the task,
                // not those raised inside LoadRoomInfo.
                Task.Run(new Action(LoadRoomInfo));
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, since it usually
                // holds the cause.
                var msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "房间状态加载失败" + msg, ex);
            }




        }

        /// <summary>
        /// 加载员工状态
        /// </summary>
        public void loadedstaffData()
        {
            try
            {
                // The length of this list is the default total, used by both branches that do not
                // read the scheduling work list.
                List<emp_staff_info> emplist = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0).ToList();
                int allCount = 0;
                allCount = emplist.Count();
                // When this returns true, all four counts come from m_workList, and rest is
                // whatever is neither idle nor busy: 10 workers with 4 idle and 3 waiting gives 3
                // rest.
                if (SchedulingWorkManager.loadOpenClockRoomParament())
                {
                    allCount = SchedulingWorkManager.m_workList.Count();
                    btnAllStaffCount.Content = string.Format("{0}位", allCount);
                    int idle = SchedulingWorkManager.m_workList.Where(e => e.Status == (int)WordStaffInfo.i_work_ststus.IDLE).Count();
                    btnIdleStaffCount.Content = string.Format("{0}位", idle);
                    // Busy counts both the Waiting and the WAITTECH states.
                    int busy = SchedulingWorkManager.m_workList.Where(e => e.Status == (int)WordStaffInfo.i_work_ststus.Waiting || e.Status == (int)WordStaffInfo.i_work_ststus.WAITTECH).Count();
                    btnBusyStaffCount.Content = string.Format("{0}位", busy);
                    int rest = allCount - idle - busy;
                    btnRestStaffCount.Content = string.Format("{0}位", rest);


                }
                else
                {
                    // A null setting, or any value other than 1, takes the else branch; a
                    // non-numeric value makes int.Parse throw, which the catch below logs.
                    string framework = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_automatic_managementopen_state);
                    if (framework != null && int.Parse(framework) == 1)
                    {
                        // The total is written before allCount is reused for each type count, so
                        // moving this line lower would show a type count as the total.
                        btnAllStaffCount.Content = string.Format("{0}位", allCount);
                        allCount = emplist.Where(e => e.i_type == 0).Count();
                        btnIdleStaffCount.Content = string.Format("{0}位", allCount);
                        allCount = emplist.Where(e => e.i_type == 1).Count();
                        btnBusyStaffCount.Content = string.Format("{0}位", allCount);
                        allCount = emplist.Where(e => e.i_type == (int)emp_staff_info.GWLX.Late).Count();
                        btnRestStaffCount.Content = string.Format("{0}位", allCount);
                    }
                    else
                    {
                        // Here idle is the total minus the Late count and busy is always 0: 12
                        // employees with 2 Late show 10 idle and 2 rest.
                        btnAllStaffCount.Content = string.Format("{0}位", allCount);
                        int rest = emplist.Where(e => e.i_type == (int)emp_staff_info.GWLX.Late).Count();
                        btnRestStaffCount.Content = string.Format("{0}位", rest);
                        btnIdleStaffCount.Content = string.Format("{0}位", allCount - rest);
                        btnBusyStaffCount.Content = string.Format("{0}位", 0);
                    }
                }



            }
            catch (Exception ex)
            {
                var msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "员工状态加载失败" + msg, ex);
            }




        }

        #region 获取房间信息

        private void LoadRoomInfo()
        {
            // Disabled rooms are removed only when the list is non-empty.
            roomList = RoomInfoManager.Instance.GetRoomInfoModelList();
            if (roomList != null && roomList.Count > 0)
            {
                roomList = roomList.Where(e => e.i_disable == 0).ToList();
            }

            #region 按房间类型过滤数据
            // Only in the bath-staff version, outside the foot-tech reception pattern, are rooms
            // of any type with a guest-room rule removed.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.BathStaffVersion
                && PublicVariables.CurrentReceptionPattern != PublicVariables.RoomHandPattern.FootTechHelpPattern)
            {
                #region 处理默认不显示客房类型
                List<base_room_type> roomTypeList = RoomInfoManager.Instance.GetGuestRoomTypeModelList();
                if (roomTypeList != null && roomTypeList.Count > 0)
                {
                    foreach (base_room_type item in roomTypeList)
                    {
                        if (item.i_guest_room_rule_pk > 0)
                        {
                            List<base_room_Info> roomInfoList = roomList.Where(e => e.i_czlx_pk == item.pk).ToList();
                            if (roomInfoList != null && roomInfoList.Count > 0)
                            {
                                roomList.RemoveAll(e => e.i_czlx_pk == item.pk);
                            }
                        }
                    }
                }
                #endregion
            }
            #endregion

            // A null result becomes an empty list so RoomCountInfo can always count it.
            roomList = TableInfoManager.getShowDeleteRoomInfo(m_NoSelectList,roomList);
            if (roomList == null)
            {
                roomList = new List<base_room_Info>();
            }
            // The labels belong to the UI thread, so the update is queued there and this method
            // returns without waiting.
            Application.Current.Dispatcher.BeginInvoke(new Action(RoomCountInfo));
        }

        /// <summary>
        /// 在ui线程中设置数据信息
        /// </summary>
        private void RoomCountInfo()
        {
            // Rooms whose status is none of the five below count only toward the total, so the
            // status counts need not add up to it.
            btnAllRoomCount.Content = string.Format("{0}间", roomList.Count);

            List<base_room_Info> list = roomList.Where(e => e.i_status == (int)TableStatus.TableStatusKongXian).ToList();
            btnIdleRoomCount.Content = string.Format("{0}间", list.Count);
            list = roomList.Where(e => e.i_status == (int)TableStatus.TableStatusYuDing).ToList();
            btnReserveRoomCount.Content = string.Format("{0}间", list.Count);
            list = roomList.Where(e => e.i_status == (int)TableStatus.TableStatusYuDa).ToList();
            btnPlayHitCount.Content = string.Format("{0}间", list.Count);
            list = roomList.Where(e => e.i_status == (int)TableStatus.TableStatusZhanYong).ToList();
            btnOccupyRoomCount.Content = string.Format("{0}间", list.Count);
            list = roomList.Where(e => e.i_status == (int)TableStatus.TableStatusWeiXiu).ToList();
            btnQingSaoCount.Content = string.Format("{0}间", list.Count);
        }

        #endregion

        /// <summary>
        /// 点击统计样式控件
        /// </summary>
        private void RoomCountLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // 若当前不为null,进行背景和边框重置操作,
            Label curBorder = sender as Label;
            // Only one label is highlighted at a time; the previous one loses its border before
            // the new one gets it.
            if (currentLabel != null)
            {
                currentLabel.BorderBrush = Brushes.Transparent;
                currentLabel.BorderThickness = new Thickness(0);
            }
            // 给边框控件添加边框
            curBorder.BorderBrush = Brushes.DarkRed;
            curBorder.BorderThickness = new Thickness(1);

            // 赋值给当前控件
            currentLabel = curBorder;

            if (curBorder != null && curBorder.Tag != null)
            {
                int parSet;
                // A Tag that does not parse leaves parSet at 0, and 0 is still passed on.
                int.TryParse(curBorder.Tag.ToString(), out parSet);
                // With no handler set, a click changes only the highlight.
                if (LoadRoomsStatusDataDelegate != null)
                {
                    LoadRoomsStatusDataDelegate(parSet);
                }
            }
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The default highlight is all rooms, or occupied rooms in the foot-tech pattern; this
            // sets the look only and does not call the delegate.
            currentLabel = btnAllRoomCount;


            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
            {
                currentLabel = btnOccupyRoomCount;
            }
            currentLabel.BorderBrush = Brushes.DarkRed;
            currentLabel.BorderThickness = new Thickness(1);
            // Room types not to show, read here so later calls to LoadRoomInfo can pass them to
            // the filter.
            m_NoSelectList = TableInfoManager.getNotShowSelectRoomType();
        }
    }
}
