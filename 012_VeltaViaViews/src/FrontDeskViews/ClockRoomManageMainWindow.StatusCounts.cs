#define TRACE

using System;
using System.Collections.Concurrent;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.Enums;
using QuaviNex;
using GarviTro.BLL.SystemManagement;
using ElmeVia.Modules.SchedulingManager;
using VeltaVia.Modules.SystemManager;

using System.Speech.Synthesis;
using System.Windows.Media.Effects;

namespace VeltaVia.Views.FrontDeskViews
{
    public partial class ClockRoomManageMainWindow
    {
        /// <summary>
        /// 今日空闲（死钟离钟）
        /// </summary>
        private object UpdateFreeCount()
        {
            // Sums the staff in state "空闲" across every group in m_clockRoomAttendanceList. The match is exact,
            // so a state with extra text is not counted. An empty collection gives "0个".
            string text = $"{m_clockRoomAttendanceList.Sum(r => r.AttendanceStaffInfoList.Where(s => s.State == "空闲").ToList().Count)}个";
            btnFreeCount.Content = text;
            return text;
        }
        /// <summary>
        /// 今日接客（总上钟）
        /// </summary>
        private object UpdateBebusyCount()
        {
            // Unlike the other three counts, this one matches any state containing "上钟", so
            // variants of that state are all counted here. A null State would throw here.
            string text = $"{m_clockRoomAttendanceList.Sum(r => r.AttendanceStaffInfoList.Where(s => s.State.Contains("上钟")).ToList().Count)}个";
            btnBebusyCount.Content = text;
            return text;
        }
        /// <summary>
        /// 今日派钟
        /// </summary>
        private object UpdateDispatchCount()
        {
            // Exact match on "派钟". Counts a snapshot of current states, for example 2 and 1 across
            // two groups shows "3个".
            string text = $"{m_clockRoomAttendanceList.Sum(r => r.AttendanceStaffInfoList.Where(s => s.State == "派钟").ToList().Count)}个";
            btnDispatchCount.Content = text;
            return text;
        }
        /// <summary>
        /// 今日翻钟
        /// </summary>
        private object UpdateGooffworkCount()
        {
            // Exact match on "翻钟". The text is returned as well as shown, so a caller can reuse
            // the same label value.
            string text = $"{m_clockRoomAttendanceList.Sum(r => r.AttendanceStaffInfoList.Where(s => s.State == "翻钟").ToList().Count)}个";
            btnGooffworkCount.Content = text;
            return text;
        }
    }
}
