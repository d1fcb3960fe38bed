/*
 * Switches an employee's attendance shift when a server work record arrives, and checks whether an
 * attendance punch is being made in an allowed period. OnWorkReceiverMsg matches the record's
 * third code against the shared m_attendanceShiftList. It loads the employee and the target shift
 * through EntitiesBase and applies the shift's change rule. It then saves the updated employee row
 * and the incoming record together. CheckTtendanceTime reads the configured start time from the
 * WPF application properties and appends status text to the caller's string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using WebSocketSharp;
using GarviTro;
using ObleTra;
using QuaviNex;
using VallaNia;
using System.Data.Entity;
using System.Windows.Forms;
using ZXing;
using BribeRo;
using IxdaVio;
using BelleRa;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ElmeVia.Modules.SchedulingManager
{
    public partial class SchedulingWorkManager
    {
        /// <summary>
        /// Returns without changes at the first missing piece: null record, no configured shift,
        /// unknown employee, unknown target shift, or an employee whose row was already updated
        /// today.
        /// </summary>
        private static void OnWorkReceiverMsg(object e)
        {
            using (EntitiesBase db = new EntitiesBase())
            {
                var revObj = (base_new_server_work)e;
                if (revObj == null) return;

                // The match here is exact equality, unlike the substring match in
                // CheckTtendanceTime.
                var shift = m_attendanceShiftList.FirstOrDefault(o => o.t_attendance_num == revObj.t_third_code);
                if (shift == null) return;

                var attUser = db.base_attendance_shift_user.Find(revObj.i_emp_pk.Value);
                if (attUser == null) return;

                var changeShift = db.base_attendance_shift.Find(shift.i_change_shifts_pk.Value);
                if (changeShift == null) return;

                if (DateTime.Now.Date == attUser.t_create_time.Value.Date) return;

                // When the change type is null, nothing is skipped and the switch happens whenever
                // the earlier checks pass.
                bool skip = false;
                if (shift.i_change_shifts_type.HasValue)
                {
                    switch (shift.i_change_shifts_type.GetValueOrDefault())
                    {
                        case 0:
                            skip = true;
                            break;
                        case 1:
                            if (shift.i_change_shifts_day == 0)
                            {
                                skip = true;
                            }
                            // For example, with i_change_shifts_day = 2, a row created two days
                            // ago gives 2 < 3 and is skipped; a row created three days ago gives 3
                            // < 3, which is false, so the switch goes ahead.
                            var span = DateTime.Now.Date - attUser.t_create_time.Value.Date;
                            if (span.TotalDays < shift.i_change_shifts_day + 1)
                            {
                                skip = true;
                            }
                            break;
                        case 2:
                            // i_change_shifts_day counts from Monday = 0 through Sunday = 6,
                            // unlike the DayOfWeek enum, where Sunday is 0.
                            switch (DateTime.Now.DayOfWeek)
                            {
                                case DayOfWeek.Monday:
                                    if (shift.i_change_shifts_day != 0) skip = true;
                                    break;
                                case DayOfWeek.Tuesday:
                                    if (shift.i_change_shifts_day != 1) skip = true;
                                    break;
                                case DayOfWeek.Wednesday:
                                    if (shift.i_change_shifts_day != 2) skip = true;
                                    break;
                                case DayOfWeek.Thursday:
                                    if (shift.i_change_shifts_day != 3) skip = true;
                                    break;
                                case DayOfWeek.Friday:
                                    if (shift.i_change_shifts_day != 4) skip = true;
                                    break;
                                case DayOfWeek.Saturday:
                                    if (shift.i_change_shifts_day != 5) skip = true;
                                    break;
                                case DayOfWeek.Sunday:
                                    if (shift.i_change_shifts_day != 6) skip = true;
                                    break;
                            }
                            break;
                        case 3:
                            // This compares the day of the month (1 to 31), so a value of 31 never
                            // matches in shorter months.
                            if (DateTime.Now.Day != shift.i_change_shifts_day)
                            {
                                skip = true;
                            }
                            break;
                    }
                }

                if (skip) return;

                // Copies the target shift's attendance key and number onto the employee, moving
                // them to the configured change shift.
                attUser.i_attendance_pk = changeShift.i_attendance_pk;
                attUser.t_attendance_num = changeShift.t_attendance_num;
                attUser.t_create_time = DateTime.Now;
                db.Entry(attUser).State = EntityState.Modified;

                var message = string.Format("Shift changed: {0} {1} {2}", revObj.t_first_code, revObj.t_third_code, attUser.t_num);
                WriteLog("SchedulingWork", message, 0);

                // The incoming record is stored as the change log entry, and the single
                // SaveChanges commits it together with the employee update.
                revObj.i_bc_pk = attUser.i_attendance_pk;
                revObj.t_content = attUser.t_num;
                db.base_new_server_work.Add(revObj);
                db.SaveChanges();
            }
        }

        private static bool CheckTtendanceTime(object e, ref string o)
        {
            var revObj = (base_new_server_work)e;
            bool flag = false;

            // A null setting falls back to midnight, so the time window check always passes.
            var startSetting = (string)System.Windows.Application.Current.Properties["AttendanceStartTime"];
            if (startSetting == null)
            {
                startSetting = "00:00:00";
            }
            var startTime = DateTime.Parse(startSetting);
            // Before the start time, the method returns false and leaves o unchanged.
            if (startTime.TimeOfDay > DateTime.Now.TimeOfDay)
            {
                return flag;
            }

            // This uses a substring match: a shift is chosen when its attendance number appears
            // anywhere in the record's third code.
            base_attendance_shift item = m_attendanceShiftList.FirstOrDefault(s => revObj.t_third_code.Contains(s.t_attendance_num));
            if (item == null)
            {
                o = o + "找不到考勤机配置或考勤机已禁用";
                return flag;
            }
            o = o + "非签到时间段";
            // Once past the start time the result is true when a shift is found; o only
            // collects the message text.
            return true;
        }
    }
}
