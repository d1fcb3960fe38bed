/*
 * Rebuilds the staff assignment fields of a prestore item from a staff list, and recomputes a
 * room's consumption totals from its prestore items. The first method turns each staff member's
 * serve state into comma-separated pk, number and name lists plus a dash-separated status string.
 * The second method works in four steps. It sums the room order's items and reloads the room
 * record. It then writes the new item and order totals to the room and to the bill order. Last, it
 * records an upload entry that names the room and the operator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElmeVia.Modules.StaticVariables;
using GarviTro.BLL.BillsManagement;
using GarviTro;
using System.Runtime.CompilerServices;
namespace ElmeVia.Modules.ItemsManager
{
public partial class ItemsComManager
{
    /// <summary>
    /// Does nothing when the item is null, but m_oldStaffList must not be null, because
    /// GetEnumerator is called on it directly.
    /// </summary>
    public static void AssignmentPrestoreItemEmp(List<emp_staff_info> m_oldStaffList, bill_prestore_item SelectedItemsData)
    {
        if (SelectedItemsData == null)
        {
            return;
        }

        // Every field is emptied first so that the loop replaces any earlier assignment instead of
        // appending to it.
        SelectedItemsData.v_addbell_clock_no = "";
        SelectedItemsData.v_addbell_clock_name = "";
        SelectedItemsData.v_addbell_clock_pk = "";
        SelectedItemsData.v_call_clock_pk = "";
        SelectedItemsData.v_call_clock_no = "";
        SelectedItemsData.v_call_clock_name = "";
        SelectedItemsData.v_select_clock_pk = "";
        SelectedItemsData.v_select_clock_no = "";
        SelectedItemsData.v_select_clock_name = "";
        SelectedItemsData.v_no_specify_guest_pk = "";
        SelectedItemsData.v_no_specify_guest_no = "";
        SelectedItemsData.v_no_specify_guest_name = "";
        SelectedItemsData.v_specify_guest_pk = "";
        SelectedItemsData.v_specify_guest_no = "";
        SelectedItemsData.v_specify_guest_name = "";
        SelectedItemsData.v_overtime_no = "";
        SelectedItemsData.v_overtime_name = "";
        SelectedItemsData.v_overtime_pk = "";
        SelectedItemsData.v_waiter_status = "";
        using (List<GarviTro.emp_staff_info>.Enumerator enumerator = m_oldStaffList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                // Staff with a null serve state, or a state outside 1 to 6, add nothing. Each
                // handled state appends to one pk/no/name group and adds a status code one lower
                // than the state. For example, staff with pk 7 in state 1 and pk 9 in state 2 give
                // v_no_specify_guest_pk "7,", v_specify_guest_pk "9," and v_waiter_status "0-1-".
                // Every list keeps its trailing separator.
                emp_staff_info current = enumerator.Current;
                if (current.i_serve_state.HasValue)
                {
                    switch (current.i_serve_state.Value)
                    {
                        default:
                            continue;
                        case 1:
                            SelectedItemsData.v_no_specify_guest_pk += current.pk + ",";
                            SelectedItemsData.v_no_specify_guest_no += current.v_no + ",";
                            SelectedItemsData.v_no_specify_guest_name += current.v_name + ",";
                            SelectedItemsData.v_waiter_status += "0-";
                            continue;
                        case 2:
                            SelectedItemsData.v_specify_guest_pk += current.pk + ",";
                            SelectedItemsData.v_specify_guest_no += current.v_no + ",";
                            SelectedItemsData.v_specify_guest_name += current.v_name + ",";
                            SelectedItemsData.v_waiter_status += "1-";
                            continue;
                        case 3:
                            SelectedItemsData.v_overtime_pk += current.pk + ",";
                            SelectedItemsData.v_overtime_no += current.v_no + ",";
                            SelectedItemsData.v_overtime_name += current.v_name + ",";
                            SelectedItemsData.v_waiter_status += "2-";
                            continue;
                        case 4:
                            SelectedItemsData.v_call_clock_pk += current.pk + ",";
                            SelectedItemsData.v_call_clock_no += current.v_no + ",";
                            SelectedItemsData.v_call_clock_name += current.v_name + ",";
                            SelectedItemsData.v_waiter_status += "3-";
                            continue;
                        case 5:
                            SelectedItemsData.v_select_clock_pk += current.pk + ",";
                            SelectedItemsData.v_select_clock_no += current.v_no + ",";
                            SelectedItemsData.v_select_clock_name += current.v_name + ",";
                            SelectedItemsData.v_waiter_status += "4-";
                            continue;
                        case 6:
                            SelectedItemsData.v_addbell_clock_pk += current.pk + ",";
                            SelectedItemsData.v_addbell_clock_no += current.v_no + ",";
                            SelectedItemsData.v_addbell_clock_name += current.v_name + ",";
                            SelectedItemsData.v_waiter_status += "5-";
                            continue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null room does nothing. Otherwise the items are read by the passed room's v_dd_no, but the
    /// room itself is reloaded by pk, and the totals are written to that stored copy.
    /// </summary>
    public void calculateRoomBillMoeny(GarviTro.base_room_Info roomModel)
    {
        if (roomModel == null)
        {
            return;
        }

        decimal itemsMoney = 0m;
        List<GarviTro.bill_prestore_item> prestoreItems = new GarviTro.BLL.BillsManagement.BillsManager().GetPrestoreItemsDDModel(roomModel.v_dd_no, false);
        if (prestoreItems != null && prestoreItems.Count > 0)
        {
            // Cancelled or returned lines (i_status 1) are left out of the total; a null status is
            // included. f_total_money must have a value on every counted item or Value throws.
            itemsMoney = (from m in prestoreItems
            where m.i_status != new int?(1)
            select m).Sum((GarviTro.bill_prestore_item m) => m.f_total_money.Value);
        }

        // The reload means unsaved changes on the caller's room object are not used; a room that
        // can no longer be found stops the method before anything is saved.
        roomModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(roomModel.pk);
        if (roomModel == null)
        {
            return;
        }

        roomModel.f_sp_money = new decimal?(itemsMoney);
        // The lifted decimal? additions give null if any component is null. With item money 100,
        // fwf 20, room 50 and both other room amounts 0, f_dd_money is 170.
        roomModel.f_dd_money = roomModel.f_sp_money + roomModel.f_fwf_money + roomModel.f_room_money + roomModel.f_kt_room_money + roomModel.f_guest_room_money;
        // The room update sits outside the try, so a failure here reaches the caller. Later
        // failures are only logged, after the room is already saved.
        GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(roomModel);

        try
        {
            GarviTro.bill_order_data billOrderData = new GarviTro.BLL.BillsManagement.BillsManager().GetBillOrderDataModel(roomModel.v_dd_no);
            if (billOrderData == null)
            {
                return;
            }

            // The bill order is kept in step with the room by copying the same two totals,
            // f_dd_money and f_sp_money.
            billOrderData.f_money = roomModel.f_dd_money;
            billOrderData.f_items_money = roomModel.f_sp_money;
            new GarviTro.BLL.BillsManagement.BillsManager().UpdateBillOrderData(billOrderData);

            // The upload record takes its operator from CurrentUser. If no user is set, the
            // resulting exception is caught and logged below.
            GarviTro.web_sjscjl webOrderDataModel = new GarviTro.web_sjscjl();
            webOrderDataModel.i_type = new int?(118);
            webOrderDataModel.i_status = new int?(0);
            webOrderDataModel.i_operator_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_operator_pk;
            webOrderDataModel.v_operator_name = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            webOrderDataModel.t_create_time = new DateTime?(DateTime.Now);
            Dictionary<string, object> dictionaryData = new Dictionary<string, object>();
            dictionaryData.Add("room_pk", roomModel.pk);
            dictionaryData.Add("room_no", roomModel.v_no);
            dictionaryData.Add("bill_type", "116");
            // shift_pk is written only when a shift is open, so consumers of v_info must treat it
            // as optional.
            if (ElmeVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel != null)
            {
                dictionaryData.Add("shift_pk", ElmeVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel.pk);
            }
            // The dictionary is serialized with Json.NET, so its keys become the property names
            // inside v_info.
            webOrderDataModel.v_info = Newtonsoft.Json.JsonConvert.SerializeObject(dictionaryData);
            GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.AddWebSjscjl(webOrderDataModel);
        } catch (Exception ex)
        {
            // The log file is resolved against the process's current working directory, not the
            // application folder, and File.AppendAllText creates it if it is missing.
            File.AppendAllText(Path.Combine(Directory.GetCurrentDirectory(), "print.txt"), "统计房间单账单消费--异常：" + ex.ToString());
        }
    }
}
}
