/*
 * Static forwarding helpers for scheduling work. Each one casts its loosely typed object arguments
 * to concrete types, then passes them to parameter, employee, attendance-shift or logging
 * managers, or to string, date and time operators. The manager accessors return a singleton as
 * object. Callers hand that object back into the matching get or update helper, which casts it to
 * the same manager type, so the right accessor must be called first. Several helpers only relay to
 * other static members of this class. An argument of the wrong runtime type makes its cast throw
 * InvalidCastException before the underlying call runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using ElmeVia.Modules.LogManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.FrontSettingManagement;

using GarviTro.Common;
using ElmeVia.Modules.ParameterSetting;


using GarviTro;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Modules.EmployeeManagerMCB;

namespace ElmeVia.Modules.SchedulingManager
{
    #region SchedulingWorkManager 排班工作管理

    /// <summary>
    /// SchedulingWorkManager 排班工作管理
    /// </summary>
    public partial class SchedulingWorkManager
    {
        #region 参数与数据访问
        /// <summary>
        /// 从数据库读取系统参数
        /// </summary>
        internal static object GetSystemParameterFromDb(object key)
        {
            // The key must be a string or null, and the result comes back as object for the caller
            // to cast or pass on, for example into ConvertToInt.
            return WorkParamenterSetting.GetSystemParameterSettingForKeyFromDB((string)key);
        }

        internal static int ConvertToInt(object value)
        {
            // Unboxes a string and converts it through DataExtensions, so that helper alone
            // decides what an empty or non-numeric string turns into.
            return DataExtensions.ConvertStringToInt((string)value);
        }

        internal static object GetFrontOfficeParameterManager()
        {
            // Returns the shared singleton as object; pass this same value as the manager argument
            // of GetFrontOfficeParameterValue, since any other object fails its cast.
            return FrontOfficeParameterSettingManager.Instance;
        }

        internal static object GetFrontOfficeParameterValue(object manager, object group, object key)
        {
            // Looks a value up by group and key; both must be strings or null.
            return ((FrontOfficeParameterSettingManager)manager).GetParameterValueDataByKey((string)group, (string)key);
        }

        internal static object GetSystemParameterManager()
        {
            // Singleton returned as object, meant to be fed back into GetJccsValue.
            return SystemParameterSettingManager.Instance;
        }

        internal static object GetJccsValue(object manager, object key)
        {
            return ((SystemParameterSettingManager)manager).GetJccsValueByKey((string)key);
        }
        #endregion

        #region 调用转发
        /// <summary>
        /// Starts the delegate through the delegate BeginInvoke pattern and returns the
        /// IAsyncResult as object. The invoker must be a MethodInvoker and the callback an
        /// AsyncCallback or null; state reaches the callback unchanged.
        /// </summary>
        internal static object BeginInvokeMethod(object invoker, object callback, object state)
        {
            return ((MethodInvoker)invoker).BeginInvoke((AsyncCallback)callback, state);
        }

        /// <summary>
        /// Adds no logic of its own and only calls the named member, giving other code an internal
        /// entry point to it; the relays below work the same way.
        /// </summary>
        internal static void RunLoadWorkInfo()
        {
            LoadWorkInfo();
        }

        internal static void CallWorkUpdate()
        {
            wGhPL9ND0x();
        }

        internal static void InvokeWorkHandler(object value)
        {
            // Passes value on as given, without casting, so its type is checked only by
            // RMxPwuTp4K.
            RMxPwuTp4K(value);
        }

        internal static void RunInitParameter()
        {
            InitParameter();
        }

        internal static void RunUpTrueWorkModel()
        {
            UpTrueWorkModel();
        }

        #endregion

        #region 员工
        /// <summary>
        /// Employee manager singleton as object, for GetEmployeeInfo and the two update helpers
        /// below.
        /// </summary>
        internal static object GetEmployeeManager()
        {
            return EmployeeManager.Instance;
        }

        internal static int GetStaffPk(object staff)
        {
            // Staff must be an emp_staff_info; a null staff casts to null and then throws
            // NullReferenceException on the field access.
            return ((emp_staff_info)staff).pk;
        }

        internal static object GetStaffName(object staff)
        {
            return ((emp_staff_info)staff).v_name;
        }

        internal static object GetStaffNo(object staff)
        {
            return ((emp_staff_info)staff).v_no;
        }

        internal static object GetEmployeeInfo(object manager, int pk)
        {
            // Fetches the employee model by primary key, such as one read with GetStaffPk.
            return ((EmployeeManager)manager).GetEmployeeInfoModel(pk);
        }

        internal static bool UpdateEmployeeNoStatus(object manager, object staff)
        {
            // Uses the manager's no-status update and returns its success flag; UpdateEmployeeInfo
            // below calls the manager's full update instead.
            return ((EmployeeManager)manager).UpdateEmployeeInfoNoStatus((emp_staff_info)staff);
        }

        internal static bool UpdateEmployeeInfo(object manager, object staff)
        {
            return ((EmployeeManager)manager).UpdateEmployeeInfo((emp_staff_info)staff);
        }

        /// <summary>
        /// Staff key, name and number are copied into a ServerStaffWorkModel one field per helper,
        /// so callers set all three to fill the model.
        /// </summary>
        internal static void SetWorkStaffPk(object model, int pk)
        {
            ((ServerStaffWorkModel)model).staff_pk = pk;
        }

        internal static void SetWorkStaffName(object model, object name)
        {
            ((ServerStaffWorkModel)model).staff_name = (string)name;
        }

        internal static void SetWorkStaffNo(object model, object no)
        {
            ((ServerStaffWorkModel)model).staff_no = (string)no;
        }

        internal static void AddClockEmpTask(object empNo)
        {
            // Queues a clock task for the employee number; empNo must be a string or null.
            EmpMcbManager.ClockAddEmpTask((string)empNo);
        }

        internal static void LogEmpMessage(object staff, object prestoreItem, object message)
        {
            // Each argument is cast to its concrete type before the log call, so a prestore item
            // of another type fails here.
            EmpMcbManager.EmpSystemLoggerMessage((emp_staff_info)staff, (bill_prestore_item)prestoreItem, (string)message);
        }
        #endregion

        #region 排班
        internal static object GetAttendanceShiftManager()
        {
            // Returned as object and expected as the manager argument of every shift and server
            // work helper in this region.
            return AttendanceShiftManager.Instance;
        }

        internal static object GetStaffServerList(object manager, int first, int status)
        {
            // Both int filters pass through unchanged to the manager.
            return ((AttendanceShiftManager)manager).GetStaffServerList(first, status);
        }

        internal static bool UpdateSendClockNumber(object manager, object work)
        {
            return ((AttendanceShiftManager)manager).UpdateSendColckNumber((base_new_server_work)work);
        }

        internal static int GetServerWorkPk(object work)
        {
            return ((base_new_server_work)work).pk;
        }

        internal static object GetServerWorkModel(object manager, int pk)
        {
            return ((AttendanceShiftManager)manager).GetServerWorkModel(pk);
        }

        internal static bool UpdateNowNumber(object manager, object work)
        {
            return ((AttendanceShiftManager)manager).UpdateNowNumber((base_new_server_work)work);
        }

        internal static int GetWorkListCount(object list)
        {
            // The list must be a List of WordStaffInfo; a list of another element type fails the
            // cast.
            return ((List<WordStaffInfo>)list).Count;
        }

        /// <summary>
        /// Empties the list in place, so every holder of that same list sees it cleared.
        /// </summary>
        internal static void ClearWorkList(object list)
        {
            ((List<WordStaffInfo>)list).Clear();
        }

        internal static int GetServerWorkCount(object list)
        {
            return ((List<base_new_server_work>)list).Count;
        }

        internal static bool DeleteServerWork(object manager, int pk)
        {
            // Deletes by primary key, such as one read with GetServerWorkPk, and returns the
            // manager's result.
            return ((AttendanceShiftManager)manager).DeleteServerWork(pk);
        }

        internal static object GetServerWorkEmpName(object work)
        {
            return ((base_new_server_work)work).v_emp_name;
        }

        internal static int GetShiftUserCount(object list)
        {
            return ((List<base_attendance_shift_user>)list).Count;
        }

        internal static object GetShiftUserAttendanceName(object shiftUser)
        {
            return ((base_attendance_shift_user)shiftUser).v_attendance_name;
        }

        /// <summary>
        /// Sets the name in memory only; UpdateBcName must follow for the change to be saved.
        /// </summary>
        internal static void SetServerWorkBcName(object work, object name)
        {
            ((base_new_server_work)work).v_bc_name = (string)name;
        }

        internal static bool UpdateBcName(object manager, object work)
        {
            return ((AttendanceShiftManager)manager).UpdateBcName((base_new_server_work)work);
        }

        /// <summary>
        /// Also changes memory only; UpdateServerWork is the shown helper that saves a whole server
        /// work row.
        /// </summary>
        internal static void SetServerWorkEmpName(object work, object name)
        {
            ((base_new_server_work)work).v_emp_name = (string)name;
        }

        internal static object GetServerWorkRecord(object manager, int roleId, DateTime date)
        {
            // The returned record is meant for the SetRecord helpers and then AddServerWorkRecord.
            return ((AttendanceShiftManager)manager).GetServerWorkRecordModel(roleId, date);
        }

        internal static object GetServerWorkOperator(object work)
        {
            return ((base_new_server_work)work).v_operater;
        }

        /// <summary>
        /// The record setters cast to base_new_server_work_record, not base_new_server_work, so a
        /// server work row fails here.
        /// </summary>
        internal static void SetRecordOperator(object record, object value)
        {
            ((base_new_server_work_record)record).v_operater = (string)value;
        }

        internal static void SetRecordEmpName(object record, object name)
        {
            ((base_new_server_work_record)record).v_emp_name = (string)name;
        }

        internal static object GetServerWorkBcName(object work)
        {
            return ((base_new_server_work)work).v_bc_name;
        }

        internal static void SetRecordBcName(object record, object name)
        {
            ((base_new_server_work_record)record).v_bc_name = (string)name;
        }

        /// <summary>
        /// Saves a record after its operator, employee name and shift name have been copied from a
        /// server work row with the getters and setters above.
        /// </summary>
        internal static bool AddServerWorkRecord(object manager, object record)
        {
            return ((AttendanceShiftManager)manager).AddServerWorkRecord((base_new_server_work_record)record);
        }

        internal static bool UpdateServerWork(object manager, object work)
        {
            return ((AttendanceShiftManager)manager).UpdateServerWork((base_new_server_work)work);
        }

        internal static object GetEmpShiftModels(object manager, int pk)
        {
            return ((AttendanceShiftManager)manager).GetEmpPkToAttendanceShitModel(pk);
        }

        internal static object GetAllCouponsModel(object manager, int pk)
        {
            return ((AttendanceShiftManager)manager).GetAllCouponsModel(pk);
        }

        internal static int GetShiftPk(object shift)
        {
            return ((base_attendance_shift)shift).pk;
        }

        internal static object GetShiftName(object shift)
        {
            return ((base_attendance_shift)shift).v_name;
        }

        /// <summary>
        /// Changes the attendance name in memory; UpdateAttendanceShiftUser saves it.
        /// </summary>
        internal static void SetShiftUserAttendanceName(object shiftUser, object name)
        {
            ((base_attendance_shift_user)shiftUser).v_attendance_name = (string)name;
        }

        internal static bool UpdateAttendanceShiftUser(object manager, object shiftUser)
        {
            return ((AttendanceShiftManager)manager).UpdateAttendanceShiftUser((base_attendance_shift_user)shiftUser);
        }

        internal static object GetEmpServerWork(object manager, int empPk)
        {
            return ((AttendanceShiftManager)manager).GetEmpPKToServerWorkModel(empPk);
        }
        #endregion

        #region 日志
        /// <summary>
        /// Message and type must be strings or null; bills_no is passed through as given.
        /// </summary>
        internal static void InsertSystemLog(object message, object type, int bills_no)
        {
            SystemLogger.InsertLoggerToSystem((string)message, (string)type, bills_no);
        }
        #endregion

        #region 字符串与时间
        /// <summary>
        /// Ordinal, case-sensitive comparison: two nulls are equal, but "" compared with null gives
        /// false.
        /// </summary>
        internal static bool StringEquals(object first, object second)
        {
            return (string)first == (string)second;
        }

        internal static bool StringNotEquals(object first, object second)
        {
            return (string)first != (string)second;
        }

        /// <summary>
        /// True for null and for "", but false for whitespace such as " ".
        /// </summary>
        internal static bool IsNullOrEmpty(object value)
        {
            return string.IsNullOrEmpty((string)value);
        }

        /// <summary>
        /// String.Concat treats null parts as empty, so ConcatTwo("A", null) gives "A"; the Concat
        /// helpers below behave the same way.
        /// </summary>
        internal static object ConcatTwo(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }

        internal static object ConcatThree(object first, object second, object third)
        {
            return string.Concat((string)first, (string)second, (string)third);
        }

        internal static object ConcatFour(object first, object second, object third, object fourth)
        {
            return string.Concat((string)first, (string)second, (string)third, (string)fourth);
        }

        /// <summary>
        /// The args value must be an object array whose items fill the placeholders in order:
        /// "{0}-{1}" with { 3, 5 } gives "3-5". A placeholder past the end of the array throws
        /// FormatException.
        /// </summary>
        internal static object FormatString(object format, object args)
        {
            return string.Format((string)format, (object[])args);
        }

        /// <summary>
        /// Unlike the Concat helpers, the arguments after format are not cast, so any objects can
        /// fill the placeholders.
        /// </summary>
        internal static object FormatTwo(object format, object first, object second)
        {
            return string.Format((string)format, first, second);
        }

        internal static object FormatThree(object format, object first, object second, object third)
        {
            return string.Format((string)format, first, second, third);
        }

        /// <summary>
        /// Local time, not UTC, so differences taken across a daylight saving change include that
        /// shift.
        /// </summary>
        internal static DateTime GetNow()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Parses with the current culture; a null string gives DateTime.MinValue, while text that
        /// is not a date throws FormatException.
        /// </summary>
        internal static DateTime ToDateTime(object value)
        {
            return Convert.ToDateTime((string)value);
        }

        /// <summary>
        /// Negative when first is earlier: 10:30 minus 09:00 is 01:30, while 09:00 minus 10:30 is
        /// minus 01:30.
        /// </summary>
        internal static TimeSpan SubtractDateTime(DateTime first, DateTime second)
        {
            return first - second;
        }

        /// <summary>
        /// Compares ticks only and ignores DateTimeKind, so a local and a UTC value with the same
        /// clock reading count as equal.
        /// </summary>
        internal static bool DateTimeEquals(DateTime first, DateTime second)
        {
            return first == second;
        }

        internal static bool TimeSpanEquals(TimeSpan first, TimeSpan second)
        {
            return first == second;
        }

        /// <summary>
        /// Compares by ticks, so a negative difference from SubtractDateTime is less than
        /// TimeSpan.Zero: minus 01:30 &lt; 00:00 is true.
        /// </summary>
        internal static bool TimeSpanLess(TimeSpan first, TimeSpan second)
        {
            return first < second;
        }

        internal static bool TimeSpanGreater(TimeSpan first, TimeSpan second)
        {
            return first > second;
        }

        /// <summary>
        /// Inclusive bound: equal spans return true here, while TimeSpanGreater returns false.
        /// </summary>
        internal static bool TimeSpanGreaterOrEqual(TimeSpan first, TimeSpan second)
        {
            return first >= second;
        }
        #endregion
    }

    #endregion
}
