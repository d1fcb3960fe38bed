using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Models.Model;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class DispatchSequenceManager
    {
        /// <summary>
        /// 项目性别助理类型
        /// </summary>
        /// <param name="i_item_emp_serve_gender"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int getItemServeGender(int i_item_emp_serve_gender)
        {
            // Maps an item's serve-gender code to another code: 0 becomes 2, 1 becomes 0, 2
            // becomes 1, and any other value, including 3, becomes 0.
            switch (i_item_emp_serve_gender)
            {
                case 0:
                    return 2;
                case 1:
                    return 0;
                case 2:
                    return 1;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// 员工负责的项目
        /// </summary>
        /// <param name="empData"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool judjeEmpServeClockProject(emp_staff_info empData)
        { 
          base_attendance_staff_server m_serve = null;
          WaitForClockProject tempModel;
          // An employee with i_error_state 1 is never matched to a waiting item.
          if (empData.i_error_state == 1)
          {
              return false;
          }
          // Works on a copy so the removals made while searching never change
          // m_waitForClockProjectList.
          List<WaitForClockProject> WaitForClocklist = new List<WaitForClockProject>(m_waitForClockProjectList);
          tempModel = null;
          if (empData.i_gender == 0)
          {
              // A gender-0 employee matches items whose serve gender is 0, 3 or unset; any other
              // employee matches only items whose serve gender equals i_gender. The first match in
              // list order wins.
              tempModel = WaitForClocklist.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.pk == empData.pk) && (m.ItemModel.i_item_emp_serve_gender == 0 || m.ItemModel.i_item_emp_serve_gender == null || m.ItemModel.i_item_emp_serve_gender == 3));
          }
          else
          {
              tempModel = WaitForClocklist.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.pk == empData.pk) && m.ItemModel.i_item_emp_serve_gender == (int)empData.i_gender);
          }
          if (tempModel == null)
          {
              return false;
          }
          // An item with a named staff list has already passed the pk check, so it is accepted
          // without asking for the employee's qualification.
          if (tempModel.EmpStaffModels != null)
          {
              return true;
          }
          //验证是否是目标项目
          m_serve = AttendanceShiftManager.Instance.GetStaffServerList(empData.pk, (int)tempModel.ItemModel.i_item_pk);
          if (m_serve != null)
          {
              return true;
          }
          // The item is dropped only from the local copy, and the search repeats on the remaining
          // items; each call removes one item, so the recursion ends when the list is empty.
          WaitForClocklist.Remove(tempModel);
          return UpdataEmpServeClock(empData, WaitForClocklist);
        }
        /// <summary>
        /// 更新点钟添加新的项目
        /// </summary>
        /// <param name="empData"></param>
        /// <param name="WaitForClocklist"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public static bool UpdataEmpServeClock(emp_staff_info empData, List<WaitForClockProject> WaitForClocklist)
      {
          WaitForClockProject tempModel = null;


          if (empData.i_gender == 0)
          {
              tempModel = WaitForClocklist.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.pk == empData.pk) && (m.ItemModel.i_item_emp_serve_gender == 0 || m.ItemModel.i_item_emp_serve_gender == null || m.ItemModel.i_item_emp_serve_gender == 3));
          }
          else
          {
              tempModel = WaitForClocklist.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.pk == empData.pk) && m.ItemModel.i_item_emp_serve_gender == (int)empData.i_gender);
          }
          if (tempModel==null)
          {
             return false;
          }
          // An item open to any employee (EmpStaffModels null) is taken only if the employee has a
          // service record for that item; otherwise it is skipped and the rest are searched.
          if (tempModel.EmpStaffModels==null)
          {
              base_attendance_staff_server m_serve = AttendanceShiftManager.Instance.GetStaffServerList(empData.pk, (int)tempModel.ItemModel.i_item_pk);
              if (m_serve == null)
              {
                // Removes the item from the caller's list itself, not from a copy, so the caller
                // sees the list shrink.
                WaitForClocklist.Remove(tempModel);
                return UpdataEmpServeClock(empData, WaitForClocklist);
              }
          }
          return true;
      }
        /// <summary>
        /// 加载待钟项目：未结账、未退的服务项目中仍需技师的（i_item_emp_serve 不为 0），
        /// 按排钟次序（i_sort_num）再按下单时间排列，同时填入界面列表与派钟列表
        /// </summary>
        public static void loeadWaitForClockProject()
        {
            List<WaitForClockProject> projectList = new List<WaitForClockProject>();
            try
            {
                List<bill_prestore_item> itemList = BillsManager.Instance.GetPrestoreServerItemModelList();
                if (itemList != null)
                {
                    itemList = itemList.Where(t => t.i_item_emp_serve != null && t.i_item_emp_serve != 0 && t.i_status != 1)
                        .OrderBy(t => t.i_sort_num ?? 0).ThenBy(t => t.t_create_time).ToList();
                    Dictionary<string, base_room_Info> roomDic = new Dictionary<string, base_room_Info>();
                    foreach (bill_prestore_item item in itemList)
                    {
                        WaitForClockProject project = new WaitForClockProject();
                        project.ItemModel = item;
                        project.Type = item.v_item_type_name;
                        if (item.t_create_time != null)
                        {
                            project.SendClockTime = item.t_create_time.Value.ToString("HH:mm:ss");
                            project.WaitForTime = ((int)(DateTime.Now - item.t_create_time.Value).TotalMinutes).ToString();
                        }
                        // 项目服务性别：0-不限 1-男 2-女
                        switch (item.i_item_emp_serve_gender ?? 0)
                        {
                            case 1:
                                project.Gender = "男";
                                break;
                            case 2:
                                project.Gender = "女";
                                break;
                            default:
                                project.Gender = "不限";
                                break;
                        }
                        project.ItemGender = getItemServeGender(item.i_item_emp_serve_gender ?? 0);
                        // 点钟、叫钟指定了技师的项目等该技师（waitClock），其余轮派（autoClock）
                        string calledNo = !string.IsNullOrEmpty(item.v_select_clock_no) ? item.v_select_clock_no : item.v_call_clock_no;
                        if (!string.IsNullOrEmpty(calledNo))
                        {
                            project.EmpStaffModels = EmployeeManager.Instance.GetEmployeeInfoVNoModel(calledNo.Split(',')[0]);
                        }
                        project.CurrentClockType = project.EmpStaffModels != null ? DispatchClockType.waitClock : DispatchClockType.autoClock;
                        if (!string.IsNullOrEmpty(item.v_bills_no))
                        {
                            if (!roomDic.ContainsKey(item.v_bills_no))
                            {
                                roomDic[item.v_bills_no] = RoomInfoManager.Instance.GetRoomInfoModelByddno(item.v_bills_no);
                            }
                            project.RoomModel = roomDic[item.v_bills_no];
                        }
                        projectList.Add(project);
                    }
                }
            }
            catch
            {
            }
            WaitForClockProjectList = projectList;
            m_waitForClockProjectList = new List<WaitForClockProject>(projectList);
        }

        /// <summary>
        /// 员工预约服务：把按排钟规则排到的下一位技师预派到员工当前预结项目所在的房间（预派列表 AllClockDataLists），
        /// 同一项目原有的预派记录被替换；没有下一位技师时只清除原有记录
        /// </summary>
        /// <param name="prestoreItemList">员工当前的预结服务项目</param>
        /// <param name="staffModel">当前服务的员工</param>
        /// <param name="empNextPositionInfo">排钟规则排到的下一位技师</param>
        public static void getEmpPrestoreItemList(List<bill_prestore_item> prestoreItemList, emp_staff_info staffModel, emp_staff_info empNextPositionInfo)
        {
            if (prestoreItemList == null || prestoreItemList.Count == 0 || staffModel == null)
            {
                return;
            }
            List<PreDispatchListBoxsModel> list = AllClockDataLists != null ? new List<PreDispatchListBoxsModel>(AllClockDataLists) : new List<PreDispatchListBoxsModel>();
            foreach (bill_prestore_item item in prestoreItemList)
            {
                if (item == null)
                {
                    continue;
                }
                list.RemoveAll(m => m.PrestoreItem != null && m.PrestoreItem.v_dishes_key == item.v_dishes_key);
                if (empNextPositionInfo == null)
                {
                    continue;
                }
                PreDispatchListBoxsModel model = new PreDispatchListBoxsModel();
                // 手牌账单找不到房台时用空房台（pk 0），列表按房台分组时跳过
                model.Room = RoomInfoManager.Instance.GetRoomInfoModelByddno(item.v_bills_no) ?? new base_room_Info();
                model.YpRoom = model.Room;
                model.StaffData = empNextPositionInfo;
                model.PrestoreItem = item;
                // 当前员工剩余服务时间（毫秒）：上钟时间加服务时长减当前时间；未上钟时为整段服务时长
                if (staffModel.t_alone_time.HasValue)
                {
                    model.YpTime = (int)(staffModel.t_alone_time.Value.AddMinutes(staffModel.i_service_time ?? 0) - DateTime.Now).TotalMilliseconds;
                }
                else
                {
                    model.YpTime = (staffModel.i_service_time ?? 0) * 60000;
                }
                model.StatusName = "预约";
                list.Add(model);
            }
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Number = i + 1;
            }
            AllClockDataLists = list;
        }
    }

    /// <summary>
    /// 待钟项目的派钟方式：autoClock 轮派（无指定技师），waitClock 等指定/呼叫的技师
    /// </summary>
    public enum DispatchClockType
    {
        autoClock = 0,
        waitClock = 1
    }
}
