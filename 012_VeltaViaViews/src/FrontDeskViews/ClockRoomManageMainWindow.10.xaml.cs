using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using FenteTia.Template;
using GarviTro;
using ElmeVia.Modules.SchedulingManager;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews
{
    public partial class ClockRoomManageMainWindow : WindowBase
    {
        /// <summary>
        /// 当前员工筛选类型（0 全部，2 锁定，5/6/7 按状态）
        /// </summary>
        private int type = 0;

        /// <summary>
        /// 为 true 时定时刷新暂停
        /// </summary>
        private bool m_pauseRefresh = false;

        #region 加载时间

        #region 房间及员工
        /// <summary>
        /// 加载房间信息
        /// </summary>
        private async Task LoadRoomAndStaffAsync()
        {
            try
            {
                LoadRoomInfo();
                SchedulingWorkManager.LoadWorkInfo();
                m_trueWorkStaffList = SchedulingWorkManager.m_trueWorkList;
                // A type of 0 keeps every on-duty staff member; any other value keeps only staff
                // that pass IsMatchingStatus.
                if (type != 0)
                {
                    m_trueWorkStaffList = m_trueWorkStaffList.Where(IsMatchingStatus).ToList();
                }
                var attendanceShiftList = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetAllAttendanceModelList();

                #region 加载员工信息
                // The attendance load is skipped when there are no department groups, so an empty
                // or null ClockRoomAttendanceList leaves the staff lists untouched.
                if (ClockRoomAttendanceList != null && ClockRoomAttendanceList.Count > 0)
                {
                    // LoadAttendanceStaffInfo runs on a pool thread so the shift data does not
                    // block the UI; its exceptions are swallowed there, because the outer catch
                    // does not see faults raised inside the task body.
                    await Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            #region 加载员工信息
                            LoadAttendanceStaffInfo(attendanceShiftList);
                            #endregion
                        }
                        catch
                        {
                            //忽略异常
                        }
                    });
                }
                #endregion
            }
            catch
            {
                //忽略异常
            }
        }

        /// <summary>
        /// async void lets this be started without awaiting; an exception thrown from LoadRoomAndStaffAsync
        /// is not caught here.
        /// </summary>
        private async void StartLoadData()
        {
            await LoadRoomAndStaffAsync();
        }
        #endregion

        #region 时间
        /// <summary>
        /// 刷新数量
        /// </summary>
        private async Task RefreshCountsAsync()
        {
            // Dispatcher.Invoke is synchronous, so each count is written on the UI thread before
            // the next one starts, and this method can be called from a background thread.
            btnAllRoomCount.Dispatcher.Invoke(new Func<object>(UpdateAllRoomCount));
            btnFreeCount.Dispatcher.Invoke(new Func<object>(UpdateFreeCount));
            btnBebusyCount.Dispatcher.Invoke(new Func<object>(UpdateBebusyCount));
            btnDispatchCount.Dispatcher.Invoke(new Func<object>(UpdateDispatchCount));
            btnGooffworkCount.Dispatcher.Invoke(new Func<object>(UpdateGooffworkCount));
            await Task.Delay(50);
        }

        private async void StartRefreshTime()
        {
            await RefreshTimeAsync();
        }

        private async Task WaitOneSecondAsync()
        {
            await Task.Delay(1000);
        }

        #endregion
        #endregion
        /// <summary>
        /// Two 5-second waits per pass, so the status is refreshed about every 10 seconds; the loop
        /// never ends, so it runs for the life of the window.
        /// </summary>
        private async Task RefreshStatusLoopAsync()
        {
            while (true)
            {
                await Task.Delay(5000);
                // While m_pauseRefresh is true, passes still run but skip the refresh, so polling
                // resumes without restarting the loop.
                if (m_pauseRefresh == false)
                {
                    //刷新状态
                    SetDeskDatas(type, false);
                }
                await Task.Delay(5000);
            }
        }

        private async void StartRefreshLoop()
        {
            await RefreshStatusLoopAsync();
        }
    }

    public class ClockRoomAttendance : ViewModelBase
    {
        private GarviTro.base_department_info m_departmentModel;
        /// <summary>
        /// 部门
        /// </summary>
        public GarviTro.base_department_info DepartmentModel
        {
            get { return m_departmentModel; }
            set { m_departmentModel = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21778)); }
        }

        private ObservableCollection<AttendanceStaffInfo> m_attendanceStaffInfoList;
        /// <summary>
        /// 部门员工列表
        /// </summary>
        public ObservableCollection<AttendanceStaffInfo> AttendanceStaffInfoList
        {
            get { return m_attendanceStaffInfoList; }
            set { m_attendanceStaffInfoList = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21812)); }
        }

        private int m_cornerRadius;
        /// <summary>
        /// 背景圆角
        /// </summary>
        public int CornerRadius
        {
            get { return m_cornerRadius; }
            set { m_cornerRadius = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(16822)); }
        }

        /// <summary>
        /// Each group starts with an empty staff list rather than null and a corner radius of 5.
        /// </summary>
        public ClockRoomAttendance()
        {
            m_attendanceStaffInfoList = new ObservableCollection<AttendanceStaffInfo>();
            m_cornerRadius = 5;
        }
    }
}
