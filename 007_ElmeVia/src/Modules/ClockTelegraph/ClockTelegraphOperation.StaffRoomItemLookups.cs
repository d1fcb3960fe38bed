/*
 * Resolves what a clock telegraph terminal reports (a server number, an operator or employee
 * number, and the terminal's IP address) into service item, staff and room records. Each public
 * lookup takes a message string by ref and appends either a failure reason or a summary of the
 * record it found, so one message can build up across several calls. The public lookups return
 * null on failure, and all of them except getServerInfo also catch exceptions. Staff checks reject
 * a record whose i_bz_flag or i_js_flag equals 0. getEmployeeInfo can also consult
 * GetStaffClockStatus and the wait-for-clock flag.
 */
using System;
using GarviTro;
using QuaviNex;
using ElmeVia.Modules.ItemsManager;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.FrontSettingManagement;

namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {

        public GarviTro.base_server_item_info getServerInfo(string serverNo, ref string message)
        {
            base_server_item_info infos = null;
            // A null result is the not-found case. Nothing here catches exceptions from the
            // lookup, so they reach the caller.
            infos = GoodsManagement.Instance.GetServiceItemNoModel(serverNo);
            if (infos != null)
            {
                message = message + "序号：" + infos.pk.ToString() + "钟房定义：" + infos.i_item_in_bells.ToString();
            }
            else
            {
                message = message + "钟房音响配置表中不存在服务器编号" + serverNo;
            }
            return infos;
        }
        public GarviTro.emp_staff_info getBzOperation(string operNo, ref string message, bool isBZ = true)
        {
            emp_staff_info emp = null;
            int dept = 0;
            try
            {
                // A null or empty operator number skips the lookup and yields null with a message.
                if (!string.IsNullOrEmpty(operNo))
                {
                    emp = EmployeeManager.Instance.GetEmployeeInfoModel(operNo);
                    if (emp == null)
                    {
                        message = message + "用户不存在：" + operNo;
                    }
                    else
                    {
                        // The nullable flag is compared with 0, so a null flag is not equal to 0
                        // and the employee passes this check.
                        int? intial = emp.i_bz_flag;
                        if (intial == dept) //不是班长
                        {
                            // With isBZ true, only staff with a nonzero i_bz_flag pass. With isBZ
                            // false, a staff member whose i_bz_flag is 0 is still accepted when
                            // i_js_flag is nonzero.
                            if (isBZ)
                            {
                                message = message + "not off duty ," + emp.v_no + "," + emp.v_name;
                                emp = null;
                            }
                            else
                            {
                                intial = emp.i_js_flag;
                                if (intial == dept) //不是技师
                                {
                                    message = message + "not  on duty ," + emp.v_no + "," + emp.v_name;
                                    emp = null;
                                }
                            }
                        }
                    }
                }
                else
                {
                    message = message + "不存在用户" + operNo + "！";
                }
            }
            catch (Exception e)
            {
                // Any exception from the lookup ends here, leaving null and a failure text.
                message = message + "查询钟房岗位人失败！";
                emp = null;
            }
            if (emp != null)
            {
                message = message + "姓名：" + emp.v_no+",编号：" + emp.v_name ;
            }
            return emp;
        }
        public GarviTro.emp_staff_info getEmployeeInfo(string empNo, ref string message,int type=1,bool isKong=false,bool isJiShi = true)
        {
            emp_staff_info emp = null;
            int dept = 0;
            try
            {
                    // Unlike getBzOperation, no empty check comes before this lookup, so a null or
                    // empty number goes straight to the manager.
                    emp = EmployeeManager.Instance.GetEmployeeInfoModel(empNo);
                if (emp == null)
                {
                    message = message + "员工编号不存在：" + empNo;
                }
                else
                {
                    int? intial = emp.i_js_flag;
                    // When isJiShi is false this check never rejects, and control falls through to
                    // the isKong branch.
                    if (intial == dept && isJiShi) //不是技师
                    {
                        message = message + "记时员工：" + emp.v_no + "," + emp.v_name + "不是技师身份！";
                        emp = null;
                    }
                    else if (isKong)
                    {
                        bool wwi = true;
                        // Casting the converted enum back to int gives the original type value, so
                        // this test is simply 2 <= type <= 4. For example, type 3 with TakeMode
                        // missing or equal to "0" clears wwi, which skips the status check and
                        // accepts the employee.
                        TechnicianType et = (TechnicianType)Enum.ToObject(typeof(TechnicianType), type);
                        if ((int)et >= 2 && (int)et <= 4)
                        {
                            business_parameter_setting sot = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey("TakeMode", "");
                            if (sot == null || sot.v_value == "0")
                            {
                                wwi = false;
                            }
                        }
                        if (wwi)
                        {
                            int nsot = GetStaffClockStatus(emp.pk);//4为结算员判断，2为技师判断，5 为拉牌员联牌判断
                            bool isIC = ItemsComManager.getWaitforClockFlag(emp);//等钟标志
                            // The employee is kept when the status is 5 or the wait-for-clock flag
                            // is set. For example, status 1 with the flag unset is rejected.
                            if (nsot != 5 && !isIC)
                            {
                                message = message + "员工：" + emp.v_no + "," + emp.v_name + "当前不能上钟！";
                                emp = null;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                emp = null;
                message = message + "服务员工中，无效卡！请确认员工身份！";
            }
            if (emp != null)
            {
                message = message + "员工编号：" + emp.v_no + ",工号：" + emp.v_name;
            }
            return emp;
        }
        public GarviTro.base_room_Info getBzqRoomInfo(string ipAdress, ref string message)
        {
            base_room_Info room = null;
            try
            {
                base_bzq_info bzq = ClockTelegraphManager.Instance.GetClockTreasureIpAddressModel(ipAdress);
                if (bzq != null)
                {
                    // A device whose i_room_pk is null makes .Value throw, and the catch below
                    // turns that into the generic failure message.
                    room = RoomInfoManager.Instance.GetRoomInfoModel(bzq.i_room_pk.Value);
                    if (room == null)
                    {
                        message = message + "报钟器" + ipAdress + "，对应的房间不存在！";
                    }
                }
                else
                {
                    message = message + "报钟器" + ipAdress + "，不存在！";
                }
            }
            catch (Exception e)
            {
                room = null;
                message = message + "查询报钟器房间失败！";
            }
            if (room != null)
            {
                message = message + "名称：" + room.v_name + ",编号：" + room.v_no;
            }
            return room;
        }

        /// <summary>
        /// 员工上钟状态：空闲（i_type 0）的员工可以接钟，返回 5；其它返回员工的 i_type（1服务中，2迟到/休息）
        /// </summary>
        private int GetStaffClockStatus(int staffPk)
        {
            emp_staff_info staff = EmployeeManager.Instance.GetEmployeeInfoModel(staffPk);
            if (staff == null)
            {
                // A missing record returns 0, which getEmployeeInfo treats like any other status
                // that is not 5.
                return 0;
            }
            // A null i_type fails the == 0 test and falls through to ?? 0, so it returns 0 rather
            // than 5.
            return staff.i_type == 0 ? 5 : (staff.i_type ?? 0);
        }
    }

}
