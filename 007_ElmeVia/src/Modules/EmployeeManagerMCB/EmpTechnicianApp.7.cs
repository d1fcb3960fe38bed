using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.Common;
using ElmeVia.Models.Model;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.ClockTelegraph;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    // 技师应用
    public partial class EmpTechnicianApp
    {
        public static DispatcherTimer m_CallBellTimer;      /*呼叫计时器*/

        /// <summary>
        /// Runs once before first use of the class: the two lookup dictionaries start empty and the
        /// call-bell timer unset.
        /// </summary>
        static EmpTechnicianApp()
        {
            m_CallBellTimer = null;
            XHL78Dv5kp = new Dictionary<string, string>();
            bGc7SEgAKu = new Dictionary<string, string>();
        }

        /// <summary>
        /// 启动开房操作(异步线程中执行)
        /// </summary>
        /// <param name="e"></param>
        private static void StartOpenTable(object e)
        {    
            // The thread argument must be a base_room_Info; any other type throws here.
            GarviTro.base_room_Info roomInfo = (GarviTro.base_room_Info)e;

            List<base_time_rules> timeRulesModelList = new TimeRulesManager().GetTimeRulesModelList();

            // Room's timing rule is matched by its pk; with no match timeRulesModel stays null and
            // the room still opens.
            var timeRulesModel = timeRulesModelList.FirstOrDefault(v => v.pk == roomInfo.i_jfgz_pk);
            // A new bill number is made for every open, so repeated calls for one room give
            // different bills.
            string strBillNo = System.Convert.ToString(CheckoutManager.OrderBillManager.createOrderNo());
            //技师进入直接开房
            StartOpenTableClass objStartOpenTableClass = new StartOpenTableClass();
            objStartOpenTableClass.strBillNo = strBillNo;
            objStartOpenTableClass.roomInfo = roomInfo;
            objStartOpenTableClass.timeRulesModel = timeRulesModel;
            TableInfoManager.StartOpenTable(objStartOpenTableClass, default(DataInfoTypeSource));
        }

        /// <summary>
        /// 增加技师到开房记录
        /// </summary>
        /// <param name="billItem">开房记录对象</param>
        public static void AddEmpApp(GarviTro.bill_prestore_item billItem)
        {
            // 查询所有技师
            List<emp_staff_info> listEmp = EmployeeManager.Instance.GetEmployeeInfoModelsListByGuid(billItem.v_dishes_key);
            // No technicians found (null or empty) means nothing is queued and the item is left as
            // is.
            if(listEmp == null)
            {
                return;
            }
            if(listEmp.Count == 0)
            {
                return;
            }
            // One start-clock task per technician on the item, each carrying the same bill item.
            foreach(emp_staff_info item in listEmp)
            {
                // 添加开始上钟任务
                EmpMcbManager.AddEmpTask(item.v_no, RCSynEmpTask.UpClock, billItem);
            }
        }
    }
}
