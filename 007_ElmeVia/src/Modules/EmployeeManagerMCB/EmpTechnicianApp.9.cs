using GarviTro.DAL.CommonHandleDAL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.AppSynchroManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Models.Model;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.DAL;
using ElmeVia.Modules.DMC;
using ElmeVia.Modules.ServerCallMCB;
using GarviTro;
using QuaviNex.CallSocketFn;
using ElmeVia.Modules.CheckoutManager;
using QuaviNex.ServerBaseClassLib;
using BelleRa.TZXWXPayInterface;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class EmpTechnicianApp
    {
    }

    /// <summary>
    /// Data passed when a technician clocks in through the app; it carries only the employee
    /// number.
    /// </summary>
    public class EmpTechnicianAppClockParam
    {
        /// <summary>
        /// Plain public field, so it is set directly with no validation or null check here.
        /// </summary>
        public string empNo;
    }

    /// <summary>
    /// Carries one app message to the store system.
    /// </summary>
    public class AppDKU
    {
        public AppMsgContent msgContent;
    }
}
