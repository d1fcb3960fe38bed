/*
 * Groups the records and flags handed to one print job in a mutable holder with no logic of its
 * own.
 */
using GarviTro;

namespace VallaNia.Modules.EmployeeNextBellPrintManager.EmpNextBellPrint
{
    public class FrontNetBellPrintParam
    {
        /// <summary>
        /// 预存单数据
        /// </summary>
        public bill_prestore_item prestoreModel { get; set; }

        public emp_staff_info staffData { get; set; }
        //店铺信息
        public sys_shop_reg_info ComplanyInfo { get; set; }
        //标签打印状态
        public int status { get; set; }
        //补打
        public bool isReprint { get; set; }
        /// <summary>
        /// 服务项目数据
        /// </summary>
        public emp_serve_item serverItem { get; set; }

        /// <summary>
        /// Only three properties are set here, to their defaults anyway; staffData and ComplanyInfo
        /// stay null and status stays 0 until a caller assigns them.
        /// </summary>
        public FrontNetBellPrintParam()
        {
            prestoreModel = null;
            isReprint = false;
            serverItem = null;
        }
    }
}
