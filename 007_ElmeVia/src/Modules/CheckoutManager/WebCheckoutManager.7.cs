/*
 * For a paid order's prestored items of type 2, matches each item to employees by primary key and
 * resyncs every match as an edit; a second helper turns an object into a DateTime, falling back to
 * the current time.
 */
using System;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using ElmeVia.Modules.WebManager;
using QuaviNex.Common;
using QuaviNex.Log;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.RulesManager;
using ElmeVia.Modules.EmployeeManagerMCB;

namespace ElmeVia.Modules.CheckoutManager
{
    public partial class WebCheckoutManager
    {
        /// <summary>
        /// 公众微信编辑小程序的预存项目
        /// </summary>
        /// <param name="DDNO"></param>
        public static void editEmpPrestoreItemsList(string DDNO)
        {
            //务必保证是已支付状态
            //获取预存的员工服务信息
            var baseList = (from bills in BillsManager.Instance.GetPrestoreItemsDDModel(DDNO, false) where bills.i_ctype == 2 select bills).ToList();
            if (baseList == null)
                return;
            // An order with no type-2 items leaves every employee unchanged.
            if (baseList.Count == 0)
                return;
            //已有的员工信息
            List<emp_staff_info> empList = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            // A null employee list becomes empty, so no item finds a match and nothing is reset.
            if (empList == null)
                empList = new List<emp_staff_info>();
            foreach (var b in baseList)
            {
                // Several employees can share one pk; each of them is reset with the edit task.
                List<emp_staff_info> mlist = (from mmm in empList where mmm.pk == b.item_info_pk select mmm).ToList();
                if (mlist != null && mlist.Count > 0)
                {
                    foreach (var mm in mlist)
                        EmpMcbManager.resetEmpInfos(mm, RCSynEmpTask.EDIT_EMP);
                }
            }
        }

        /// <summary>
        /// 获取时间
        /// </summary>
        /// <param name="time"></param>
        private static DateTime GetDateTimes(object time)
        {
            DateTime dt = DateTime.Now; //当前时间		
            try
            {
                // The cast only unboxes a real DateTime; null or a date string throws and yields
                // the current time.
                dt = (DateTime)time;
            }
            catch (Exception) { dt = DateTime.Now; }
            return dt;
        }
    }
}
