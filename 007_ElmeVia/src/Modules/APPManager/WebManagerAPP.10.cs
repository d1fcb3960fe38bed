/*
 * Handles two web requests that edit a stored prestore bill item: one sets its salesman, amount
 * and serving employees for a given clock type, the other swaps the item's single serving
 * employee. Both load the item by key, validate it through ItemsComManager, and on failure send a
 * fail reply through LocalZenrarenService and return. On success they rebuild the employee list,
 * call AssignmentPrestoreItemEmp and then updateStateEmployees, write the item back with
 * UpdateDefaultFrameListObj, and send a success JSON reply keyed by bizNo with the item's details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using Newtonsoft.Json;
using ElmeVia.Modules.ItemsManager;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Modules.SchedulingManager;
using ElmeVia.Models.Model.APPManagerParameter;
using WebSocketSharp;

namespace ElmeVia.Modules.APPManager
{
    public partial class WebManagerAPP
    {
        /// <summary>
        /// 修改项目服务人员、排钟方式和金额
        /// </summary>
        /// <param name="state"></param>
        private static void WebItemUpdateEmpWork(object state)
        {
            // The state object is cast directly, so anything other than an ItemUpdateModelClass
            // throws InvalidCastException here.
            ItemUpdateModelClass dataInfo = (ItemUpdateModelClass)state;
            // 提示信息
            String tipMsg = "";
            Dictionary<String, Object> sendObj = null;
            bill_prestore_item prestoreItem = (bill_prestore_item)ZenrarenDBEntityFrame.GetDefaultFrameListObj(ZenrarenDBEntityFrame.instance().bill_prestore_item, dataInfo.itemKey);
            // The check decides whether the item may still be modified and fills tipMsg with the
            // reason, which is sent back as the fail message.
            if (!ItemsComManager.IsModifyItemRow(prestoreItem, out tipMsg))
            {
                sendObj = ReturnSendDictionary(dataInfo.bizNo, InfoStatusType.fail, tipMsg);
                LocalZenrarenService.Instance.Send(JsonConvert.SerializeObject(sendObj));
                return;
            }

            // 操作账号
            emp_staff_info stfEmp = (emp_staff_info)ZenrarenDBEntityFrame.GetDefaultFrameObj(ZenrarenDBEntityFrame.instance().emp_staff_info, dataInfo.yxNo);
            // The operator account from yxNo becomes the salesman; an unknown account resets the
            // salesman to pk 0 with empty number and name.
            if (stfEmp != null)
            {
                prestoreItem.i_salesman_pk = stfEmp.i_pk;
                prestoreItem.s_salesman_no = stfEmp.no;
                prestoreItem.s_salesman_name = stfEmp.name;
            }
            else // 默认0操作人
            {
                prestoreItem.i_salesman_pk = 0;
                prestoreItem.s_salesman_no = "";
                prestoreItem.s_salesman_name = "";
            }
            prestoreItem.f_amount = Convert.ToInt32(dataInfo.amount);
            // Total money is the new amount minus the existing modify price, e.g. amount 100 with
            // f_modify_price 20 gives 80.
            prestoreItem.f_total_money = prestoreItem.f_amount - prestoreItem.f_modify_price;

            // 新的服务人员
            List<emp_staff_info> newEmpList = new List<emp_staff_info>();
            // Unknown staff numbers are skipped silently, and a null or empty list leaves
            // newEmpList empty.
            if (dataInfo.empList != null)
            {
                if (dataInfo.empList.Count > 0)
                {
                    foreach (ItemUpdateModelClassEmpList eplistModel in dataInfo.empList)
                    {
                        emp_staff_info emp = (emp_staff_info)ZenrarenDBEntityFrame.GetDefaultFrameObj(ZenrarenDBEntityFrame.instance().emp_staff_info, eplistModel.no);
                        if (emp == null)
                        {
                            continue;
                        }
                        newEmpList.Add(emp);
                    }
                }
            }

            //排钟方式
            int clockType = Convert.ToInt32(dataInfo.clockType);
            // Clock types 4 and 5 are swapped before matching i_serve_state, so a request of 4
            // compares against employees whose serve state is 5 and the reverse; other values pass
            // unchanged.
            if (clockType == 4)
            {
                clockType = 5;
            }
            else if (clockType == 5)
            {
                clockType = 4;
            }

            // The raw request value is tested, not the swapped one; zero or less skips the
            // employee change, so only salesman and amount are updated.
            if (Convert.ToInt32(dataInfo.clockType) > 0)
            {
                List<emp_staff_info> empList = ItemsComManager.tuiPrestoreEmployee(prestoreItem);
                List<emp_staff_info> changeTempEmpList = new List<emp_staff_info>(empList);
                // Only current employees whose serve state equals the clock type are diffed;
                // employees in other states stay in changeTempEmpList untouched.
                List<emp_staff_info> clockEmpList = empList.Where(x => x.i_serve_state == clockType).ToList();
                bool isChanged = false;
                foreach (emp_staff_info newEmp in newEmpList)
                {
                    // Employees are matched by i_employee_pk; a requested employee already serving
                    // is dropped from clockEmpList so it is kept, otherwise it is added with the
                    // clock type as serve state. Example: current A and B, request B and C gives B
                    // kept, C added, A left for removal.
                    emp_staff_info oldEmp = clockEmpList.FirstOrDefault(x => x.i_employee_pk == newEmp.i_employee_pk);
                    if (oldEmp != null)
                    {
                        clockEmpList.Remove(oldEmp);
                        continue;
                    }
                    isChanged = true;
                    newEmp.i_serve_state = clockType;
                    changeTempEmpList.Add(newEmp);
                }
                // Anything still in clockEmpList was not requested, so it is taken out of the new
                // list and counts as a change.
                foreach (emp_staff_info oldEmp in clockEmpList)
                {
                    emp_staff_info removeEmp = changeTempEmpList.FirstOrDefault(x => x.i_employee_pk == oldEmp.i_employee_pk);
                    if (removeEmp != null)
                    {
                        changeTempEmpList.Remove(removeEmp);
                    }
                    isChanged = true;
                }
                // Assignment and state conversion run only when the diff found a difference;
                // updateStateEmployees gets both the old list and the new one, and
                // i_item_emp_serve.Value throws if it has no value.
                if (isChanged)
                {
                    // 替换项目员工档案
                    ItemsComManager.AssignmentPrestoreItemEmp(changeTempEmpList, prestoreItem);
                    // 预结员工转换
                    ItemsComManager.updateStateEmployees(empList, prestoreItem, changeTempEmpList, prestoreItem.i_item_emp_serve.Value);
                }
            }

            ZenrarenDBEntityFrame.UpdateDefaultFrameListObj(ZenrarenDBEntityFrame.instance().bill_prestore_item, prestoreItem);
            tipMsg = "项目修改成功";
            sendObj = ReturnSendDictionary(dataInfo.bizNo, InfoStatusType.success, tipMsg);

            // The item details echo the raw request clockType, not the swapped value.
            Dictionary<string, object> sendItemDict = new Dictionary<string, object>();
            sendItemDict.Add("date", DateTime.Now.ToString());
            sendItemDict.Add("projectNo", prestoreItem.s_project_no);
            sendItemDict.Add("rownum", prestoreItem.i_no);
            sendItemDict.Add("clockType", dataInfo.clockType);
            sendItemDict.Add("roomNo", prestoreItem.s_room_no);
            sendItemDict.Add("projectName", prestoreItem.s_project_name);
            sendItemDict.Add("amount", prestoreItem.f_amount);

            List<Dictionary<string, Object>> itemEmpList = new List<Dictionary<string, object>>();
            foreach (var item in newEmpList)
            {
                Dictionary<string, Object> dicItemEmpInfo = new Dictionary<string, Object>();
                dicItemEmpInfo.Add("no", item.no);
                dicItemEmpInfo.Add("name", item.name);
                itemEmpList.Add(dicItemEmpInfo);
            }
            // itemEmpInfoList is added only when at least one requested employee was found, and it
            // lists those already serving as well as new ones.
            if (itemEmpList.Count > 0)
            {
                sendItemDict.Add("itemEmpInfoList", itemEmpList);
            }
            sendObj.Add("item", sendItemDict);
            LocalZenrarenService.Instance.Send(JsonConvert.SerializeObject(sendObj));
        }

        /// <summary>
        /// 改单 修改项目服务人员
        /// </summary>
        /// <param name="dataInfo"></param>
        public static void MQWebItemChangeEmp(ItemChangeEmpModelClass dataInfo)
        {
            // 提示信息
            String tipMsg = "";
            Dictionary<String, Object> sendObj = null;
            bill_prestore_item prestoreItem = (bill_prestore_item)ZenrarenDBEntityFrame.GetDefaultFrameListObj(ZenrarenDBEntityFrame.instance().bill_prestore_item, dataInfo.itemKey);
            // Passing true to IsItemChangeEmployee selects its change-order check; a refusal
            // returns its tipMsg as the fail reply.
            if (!ItemsComManager.IsItemChangeEmployee(prestoreItem, out tipMsg, true))
            {
                sendObj = ReturnSendDictionary(dataInfo.bizNo, InfoStatusType.fail, tipMsg);
                LocalZenrarenService.Instance.Send(JsonConvert.SerializeObject(sendObj));
                return;
            }

            List<emp_staff_info> empList = ItemsComManager.tuiPrestoreEmployee(prestoreItem);
            // Changing the employee is only allowed when the item has zero or one current
            // employee.
            if ((empList != null) && (empList.Count > 1))
            {
                tipMsg = "该项目有多个服务人员，不能改单";
                sendObj = ReturnSendDictionary(dataInfo.bizNo, InfoStatusType.fail, tipMsg);
                LocalZenrarenService.Instance.Send(JsonConvert.SerializeObject(sendObj));
                return;
            }

            var changeTempEmpList = new List<emp_staff_info>();
            emp_staff_info stfEmp = null;
            if (String.IsNullOrEmpty(dataInfo.empNo))
            {
                // 按排钟取上钟员工
                int empType = Convert.ToInt32(dataInfo.empType);
                // With no employee number given, the scheduler picks the loaded employee for this
                // item pk, project number and empType; i_item_pk.Value throws if the item has no
                // pk.
                ServerStaffWorkModel loadedEmp = SchedulingWorkManager.getEmpLoaded(prestoreItem.i_item_pk.Value, prestoreItem.s_project_no, empType, true);
                if (loadedEmp != null)
                {
                    stfEmp = (emp_staff_info)ZenrarenDBEntityFrame.GetDefaultFrameObj(ZenrarenDBEntityFrame.instance().emp_staff_info, loadedEmp.no);
                }
            }
            else
            {
                stfEmp = (emp_staff_info)ZenrarenDBEntityFrame.GetDefaultFrameObj(ZenrarenDBEntityFrame.instance().emp_staff_info, dataInfo.empNo);
            }
            // 验证员工档案
            if (stfEmp == null)
            {
                // Both lookup paths end here when no staff record is found, including when the
                // scheduler returns nothing.
                tipMsg = "员工档案不存在";
                sendObj = ReturnSendDictionary(dataInfo.bizNo, InfoStatusType.fail, tipMsg);
                LocalZenrarenService.Instance.Send(JsonConvert.SerializeObject(sendObj));
                return;
            }

            if ((empList != null) && (empList.Count > 0))
            {
                // The replacement inherits the serve state of the single existing employee; with
                // no existing employee it keeps its own state.
                stfEmp.i_serve_state = empList[0].i_serve_state;
            }
            // The new list always holds exactly this one employee, replacing whoever served
            // before.
            changeTempEmpList.Add(stfEmp);
            // 替换项目员工档案
            ItemsComManager.AssignmentPrestoreItemEmp(changeTempEmpList, prestoreItem);
            // 预结员工转换
            ItemsComManager.updateStateEmployees(empList, prestoreItem, changeTempEmpList, (int)prestoreItem.i_item_emp_serve);

            ZenrarenDBEntityFrame.UpdateDefaultFrameListObj(ZenrarenDBEntityFrame.instance().bill_prestore_item, prestoreItem);
            tipMsg = "改单成功";
            sendObj = ReturnSendDictionary(dataInfo.bizNo, InfoStatusType.success, tipMsg);
            sendObj.Add("projectNo", prestoreItem.s_project_no);
            sendObj.Add("rownum", prestoreItem.i_no);
            sendObj.Add("empNo", stfEmp.no);
            sendObj.Add("empName", stfEmp.name);
            // The reply's clockType is the employee's serve state as a string, after any
            // inheritance above.
            sendObj.Add("clockType", stfEmp.i_serve_state.ToString());
            LocalZenrarenService.Instance.Send(JsonConvert.SerializeObject(sendObj));
        }
    }
}
