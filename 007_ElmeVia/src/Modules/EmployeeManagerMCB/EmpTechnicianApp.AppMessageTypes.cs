/*
 * Declares plain data holders with public fields and no logic: one carries an employee number, the
 * other wraps message content.
 */
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Models.Model;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;
using ElmeVia.Modules.CheckoutManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class EmpTechnicianApp
    {
    }

    public class EmpTechnicianAppClockParam
    {
        /// <summary>
        /// No validation here, so the value may be null or empty.
        /// </summary>
        public string empNo;
    }

    public class AppDKU
    {
        public AppMsgContent msgContent;
    }
}
