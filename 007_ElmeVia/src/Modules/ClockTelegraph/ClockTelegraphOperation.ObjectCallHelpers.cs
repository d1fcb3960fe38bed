/*
 * Thin static wrappers for the ClockTelegraphOperation class. They read or write single fields on
 * prestore items, service items, employees, orders, hands and rooms; fetch the BillsManager,
 * GoodsManagement, EmployeeManager, ItemsComManager, HandManager, AttendanceShiftManager and
 * front-office parameter singletons; and do small decimal and int math. Many wrappers return
 * object, so callers must cast a result to the typed parameter the next wrapper needs. For
 * example, the result of GetFrontOfficeParameterManager is cast to
 * FrontOfficeParameterSettingManager before it goes into GetParameterValueDataByKey. Each field
 * accessor dereferences its argument directly, so a null item, employee, order, hand or room
 * throws NullReferenceException.
 */
using System;

using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.BaseDataManagement;

using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.EmployeeManagerMCB;

namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        internal static object GetPrestoreItemModel(BillsManager manager, string key)
        {
            // Returns the manager's result unchanged and typed as object; the caller casts it to
            // bill_prestore_item before using the field getters and setters below.
            return manager.GetPrestoreItemModel(key);
        }

        internal static object GetPrestoreItemName(bill_prestore_item item)
        {
            return item.v_item_name;
        }

        /// <summary>
        /// The int-to-decimal widening is implicit and exact for every int, so this never loses
        /// precision or throws.
        /// </summary>
        internal static decimal IntToDecimal(int value)
        {
            return value;
        }

        /// <summary>
        /// Strict comparison: IsGreaterThan(5, 5) is false, while IsGreaterOrEqual(5, 5) further
        /// down is true.
        /// </summary>
        internal static bool IsGreaterThan(decimal left, decimal right)
        {
            return left > right;
        }

        internal static object GetPrestoreBillsNo(bill_prestore_item item)
        {
            return item.v_bills_no;
        }

        internal static object GetFrontOfficeParameterManager()
        {
            // The singleton comes back as object; it has to be cast back to
            // FrontOfficeParameterSettingManager to call GetParameterValueDataByKey or
            // GetParameterModelByKeyMacAddress.
            return FrontOfficeParameterSettingManager.Instance;
        }

        internal static object GetParameterValueDataByKey(FrontOfficeParameterSettingManager manager, string key, string secondKey)
        {
            return manager.GetParameterValueDataByKey(key, secondKey);
        }

        internal static DateTime GetNow()
        {
            // Uses local machine time, not UTC, so the values depend on the clock and time zone of
            // the workstation.
            return DateTime.Now;
        }

        internal static object GetPrestoreItemNo(bill_prestore_item item)
        {
            return item.v_item_no;
        }

        /// <summary>
        /// Returns int directly instead of object, so unlike the object getters it needs no cast
        /// and no unboxing.
        /// </summary>
        internal static int GetServiceItemPk(base_server_item_info serviceItem)
        {
            return serviceItem.pk;
        }

        internal static object GetGoodsManagement()
        {
            return GoodsManagement.Instance;
        }

        internal static object GetServiceItemNoModel(GoodsManagement manager, string itemNo)
        {
            // Looks a service up by its number string; GetServiceItemModel further down looks one
            // up by its int pk instead.
            return manager.GetServiceItemNoModel(itemNo);
        }

        internal static int DecimalToInt(decimal value)
        {
            // The explicit cast truncates toward zero: 2.9m becomes 2 and -2.9m becomes -2. A
            // value outside the int range throws OverflowException. ConvertToInt32 below rounds
            // instead of truncating.
            return (int)value;
        }

        internal static int ModifyPrestoreItemServerDuration(int i_service_duration)
        {
            // Passes the duration to the static ItemsComManager method and returns its int result
            // unchanged.
            return ItemsComManager.modifyPrestoreItemServerDuration(i_service_duration);
        }

        internal static object GetServiceUnitName(base_server_item_info serviceItem)
        {
            return serviceItem.v_unit_name;
        }

        internal static void SetPrestoreUnitName(bill_prestore_item item, string value)
        {
            // The target field is v_danwei_name. It is the prestore-side counterpart of the
            // v_unit_name value returned by GetServiceUnitName.
            item.v_danwei_name = value;
        }

        internal static object GetServiceItemNo(base_server_item_info serviceItem)
        {
            return serviceItem.v_no;
        }

        internal static void SetPrestoreItemNo(bill_prestore_item item, string value)
        {
            // Only assigns the field on the object passed in; UpdatePrestoreItem and
            // AddPrestoreItem are the wrappers here that hand an item to BillsManager.
            item.v_item_no = value;
        }

        internal static object GetServiceItemName(base_server_item_info serviceItem)
        {
            return serviceItem.v_name;
        }

        internal static void SetPrestoreItemName(bill_prestore_item item, string value)
        {
            item.v_item_name = value;
        }

        internal static object GetServiceTypeNo(base_server_item_info serviceItem)
        {
            return serviceItem.v_type_no;
        }

        internal static void SetPrestoreTypeNo(bill_prestore_item item, string value)
        {
            item.v_item_type_no = value;
        }

        internal static object GetServiceTypeName(base_server_item_info serviceItem)
        {
            return serviceItem.v_type_name;
        }

        internal static void SetPrestoreTypeName(bill_prestore_item item, string value)
        {
            item.v_item_type_name = value;
        }

        internal static object GetServiceBarcode(base_server_item_info serviceItem)
        {
            return serviceItem.v_barcode;
        }

        internal static void SetPrestoreAssistantCode(bill_prestore_item item, string value)
        {
            // Writes v_assistant_code. In this file, GetServiceBarcode (v_barcode) is the
            // service-side read listed just before it.
            item.v_assistant_code = value;
        }

        internal static object GetServiceShortCode(base_server_item_info serviceItem)
        {
            return serviceItem.v_short_code;
        }

        internal static void SetPrestorePinyinCode(bill_prestore_item item, string value)
        {
            // Writes v_pinyin_code. GetServiceShortCode (v_short_code) is the service-side read
            // listed just before it.
            item.v_pinyin_code = value;
        }

        internal static bool UpdatePrestoreItem(BillsManager manager, bill_prestore_item item)
        {
            // Returns the manager's bool result as is; this wrapper adds no handling of its own
            // for a false result.
            return manager.UpdatePrestoreItem(item);
        }

        internal static object GetEmployeeManager()
        {
            return EmployeeManager.Instance;
        }

        internal static bool UpdateEmployeeInfoNoStatus(EmployeeManager manager, emp_staff_info employee)
        {
            return manager.UpdateEmployeeInfoNoStatus(employee);
        }

        internal static void LogEmployeeChange(emp_staff_info employee, bill_prestore_item item, string message)
        {
            // Static call on EmpMcbManager with both the employee and the prestore item; the
            // message string is forwarded as given.
            EmpMcbManager.EmpSystemLoggerMessage(employee, item, message);
        }

        internal static void AddEmployeeServeItem(emp_staff_info employee, bill_prestore_item item, int status)
        {
            EmpMcbManager.AddEmpServeItem(employee, item, status);
        }

        internal static object GetItemsComManager()
        {
            return ItemsComManager.Instance;
        }

        internal static void CalculateHandBillMoney(ItemsComManager manager, base_hand_info hand)
        {
            // Runs ItemsComManager's hand calculation on the instance passed in, which is
            // typically the object from GetItemsComManager cast back to ItemsComManager.
            manager.calculateHandBillMoeny(hand);
        }

        internal static void CalculateRoomBillMoney(ItemsComManager manager, base_room_Info room)
        {
            manager.calculateRoomBillMoeny(room);
        }

        internal static int GetEmployeePk(emp_staff_info employee)
        {
            return employee.pk;
        }

        internal static int GetEmployeeCardStatus(EmployeeManager manager, int employeePk)
        {
            // Takes the employee pk (see GetEmployeePk) rather than the employee object, and
            // returns the manager's int status unchanged.
            return manager.GetEmployeeCaedInfoModelStatus(employeePk);
        }

        internal static object GetBillOrderDataModel(BillsManager manager, string billsNo)
        {
            return manager.GetBillOrderDataModel(billsNo);
        }

        internal static object GetOrderRoomNo(bill_order_data order)
        {
            return order.v_room_no;
        }

        internal static bool AreDifferent(string left, string right)
        {
            // Uses the string != operator, which compares ordinally and is case-sensitive. "A" and
            // "a" differ, two nulls are equal, and null differs from "".
            return left != right;
        }

        internal static object GetOrderRoomName(bill_order_data order)
        {
            return order.v_room_name;
        }

        internal static object GetPrestoreHandNo(bill_prestore_item item)
        {
            // The hand number is stored in v_sp_no; SetPrestoreHandNo writes the same field.
            return item.v_sp_no;
        }

        internal static object GetHandDdNo(base_hand_info hand)
        {
            return hand.v_dd_no;
        }

        internal static object GetRoomDdNo(base_room_Info room)
        {
            return room.v_dd_no;
        }

        internal static object GetPrestoreRoomNo(bill_prestore_item item)
        {
            return item.v_room_no;
        }

        internal static object GetSystemParameter(string key)
        {
            // Both this helper and GetSystemParameterFromDb take the same key; each forwards it to
            // a different WorkParamenterSetting method and returns that result as object.
            return WorkParamenterSetting.GetSystemParameterSettingForKey(key);
        }

        internal static object GetServiceItemModel(GoodsManagement manager, int servicePk)
        {
            return manager.GetServiceItemModel(servicePk);
        }

        internal static object GetSystemParameterFromDb(string key)
        {
            return WorkParamenterSetting.GetSystemParameterSettingForKeyFromDB(key);
        }

        internal static bool IsServingClockProject(emp_staff_info employee)
        {
            // i_type 1 is the staff member's "serving" state.
            return employee.i_type == 1;
        }

        internal static object GetEmployeeNo(emp_staff_info employee)
        {
            return employee.v_no;
        }

        internal static object GetPrestoreRoomName(bill_prestore_item item)
        {
            return item.v_room_name;
        }

        internal static int GetPrestoreItemPk(bill_prestore_item item)
        {
            return item.pk;
        }

        internal static bool DeletePrestoreItem(BillsManager manager, int itemPk)
        {
            // Deletion is by the item's int pk, which GetPrestoreItemPk supplies, not by the item
            // object.
            return manager.DeletePrestoreItem(itemPk);
        }

        internal static void SetPrestoreItemKey(emp_staff_info employee, string value)
        {
            // Sets a field on the employee, not on a prestore item, even though its value is a
            // prestore item key.
            employee.v_prestore_item_key = value;
        }

        internal static object GetHandManager()
        {
            return HandManager.Instance;
        }

        internal static object GetNoHandModel(HandManager manager, string handNo)
        {
            return manager.GetNoHandModel(handNo);
        }

        internal static object FormatText(string format, object argument)
        {
            // Fills only placeholder {0}. A format such as "{1}" throws FormatException, a null
            // format throws ArgumentNullException, and a null argument formats as an empty string.
            return string.Format(format, argument);
        }

        internal static bool AreEqual(decimal left, decimal right)
        {
            // Decimal equality ignores scale, so 1.0m and 1.00m compare equal.
            return left == right;
        }

        internal static bool IsGreaterOrEqual(decimal left, decimal right)
        {
            return left >= right;
        }

        internal static decimal ConvertToDecimal(decimal value)
        {
            // The input is already decimal, so Convert.ToDecimal returns the same value; this only
            // gives callers a uniform conversion step.
            return Convert.ToDecimal(value);
        }

        internal static void SetPrestoreHandNo(bill_prestore_item item, string value)
        {
            // Writes v_sp_no, the same field GetPrestoreHandNo reads; SetPrestoreHandName writes
            // the matching v_sp_name.
            item.v_sp_no = value;
        }

        internal static object GetHandName(base_hand_info hand)
        {
            return hand.v_name;
        }

        internal static void SetPrestoreHandName(bill_prestore_item item, string value)
        {
            item.v_sp_name = value;
        }

        internal static void SetPrestoreBillsNo(bill_prestore_item item, string value)
        {
            item.v_bills_no = value;
        }

        internal static void SetPrestoreRoomNo(bill_prestore_item item, string value)
        {
            item.v_room_no = value;
        }

        internal static void SetPrestoreRoomName(bill_prestore_item item, string value)
        {
            item.v_room_name = value;
        }

        internal static object GetEmployeeInfoModel(EmployeeManager manager, int employeePk)
        {
            return manager.GetEmployeeInfoModel(employeePk);
        }

        internal static void SetPrestoreSalesmanNo(bill_prestore_item item, string value)
        {
            item.v_salesman_no = value;
        }

        internal static object GetEmployeeName(emp_staff_info employee)
        {
            return employee.v_name;
        }

        internal static void SetPrestoreSalesmanName(bill_prestore_item item, string value)
        {
            item.v_salesman_name = value;
        }

        internal static object GetParameterModelByKeyMacAddress(FrontOfficeParameterSettingManager manager, string key, string macAddress)
        {
            // Looks up a parameter row by key plus MAC address and returns it as object;
            // GetParameterValue then reads v_value from the cast business_parameter_setting.
            return manager.GetParameterModelByKeyMacAddress(key, macAddress);
        }

        internal static object GetParameterValue(business_parameter_setting setting)
        {
            return setting.v_value;
        }

        internal static int GetEmployeeServeMinuteTime(emp_staff_info employee)
        {
            // Returns the int from the static EmpMcbManager method as is.
            return EmpMcbManager.getEmployeeServeMinuteTime(employee);
        }

        internal static void AddEmployeeClickCount(emp_staff_info employee)
        {
            // Static EmpMcbManager call that takes only the employee; no prestore item is
            // involved.
            EmpMcbManager.modifyAddClickEmp(employee);
        }

        internal static void SetAddBellClockPk(bill_prestore_item item, string value)
        {
            item.v_addbell_clock_pk = value;
        }

        internal static void SetAddBellClockNo(bill_prestore_item item, string value)
        {
            item.v_addbell_clock_no = value;
        }

        internal static void SetAddBellClockName(bill_prestore_item item, string value)
        {
            item.v_addbell_clock_name = value;
        }

        internal static void SetWaiterStatus(bill_prestore_item item, string value)
        {
            item.v_waiter_status = value;
        }

        internal static decimal Multiply(decimal left, decimal right)
        {
            // Decimal multiplication throws OverflowException if the product exceeds the decimal
            // range, instead of wrapping.
            return left * right;
        }

        internal static int ConvertToInt32(decimal value)
        {
            // Rounds to the nearest integer, with ties going to the even one: 2.5m gives 2, 3.5m
            // gives 4 and 2.6m gives 3. Out-of-range values throw OverflowException. DecimalToInt
            // truncates instead, so the two can differ by one for the same input.
            return Convert.ToInt32(value);
        }

        internal static object GetDishesKey(bill_prestore_item item)
        {
            return item.v_dishes_key;
        }

        internal static void SetCallClockPk(bill_prestore_item item, string value)
        {
            // The call, add-bell, specify-guest, no-specify-guest, overtime and select clock
            // setters each come as pk, no and name triples of strings, one field per call.
            item.v_call_clock_pk = value;
        }

        internal static void SetCallClockNo(bill_prestore_item item, string value)
        {
            item.v_call_clock_no = value;
        }

        internal static void SetCallClockName(bill_prestore_item item, string value)
        {
            item.v_call_clock_name = value;
        }

        internal static void SetSpecifyGuestPk(bill_prestore_item item, string value)
        {
            item.v_specify_guest_pk = value;
        }

        internal static void SetSpecifyGuestNo(bill_prestore_item item, string value)
        {
            item.v_specify_guest_no = value;
        }

        internal static void SetSpecifyGuestName(bill_prestore_item item, string value)
        {
            item.v_specify_guest_name = value;
        }

        internal static void SetNoSpecifyGuestPk(bill_prestore_item item, string value)
        {
            item.v_no_specify_guest_pk = value;
        }

        internal static void SetNoSpecifyGuestNo(bill_prestore_item item, string value)
        {
            item.v_no_specify_guest_no = value;
        }

        internal static void SetNoSpecifyGuestName(bill_prestore_item item, string value)
        {
            item.v_no_specify_guest_name = value;
        }

        internal static void SetOvertimePk(bill_prestore_item item, string value)
        {
            item.v_overtime_pk = value;
        }

        internal static void SetOvertimeNo(bill_prestore_item item, string value)
        {
            item.v_overtime_no = value;
        }

        internal static void SetOvertimeName(bill_prestore_item item, string value)
        {
            item.v_overtime_name = value;
        }

        internal static void SetSelectClockPk(bill_prestore_item item, string value)
        {
            item.v_select_clock_pk = value;
        }

        internal static void SetSelectClockNo(bill_prestore_item item, string value)
        {
            item.v_select_clock_no = value;
        }

        internal static void SetSelectClockName(bill_prestore_item item, string value)
        {
            item.v_select_clock_name = value;
        }

        internal static void SetOrderNo(bill_prestore_item item, string value)
        {
            item.v_order_no = value;
        }

        internal static bool AddPrestoreItem(BillsManager manager, bill_prestore_item item)
        {
            // Returns the manager's bool unchanged; the item's fields must already be set by the
            // setters above before this call.
            return manager.AddPrestoreItem(item);
        }

        internal static object GetAttendanceShiftManager()
        {
            // Returns the AttendanceShiftManager singleton as object, like the other manager
            // getters, so callers cast it before use.
            return AttendanceShiftManager.Instance;
        }
    }
}
