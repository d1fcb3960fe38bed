/*
 * Declares a single public static entry point, APIAddPerformanceCommissionInfo, whose body is
 * empty, so calling it does nothing and returns at once.
 */
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using ObleTra.EvsaNo;
using ObleTra.Common;
using QuaviNex.Common;
using System.Security.Cryptography;


namespace ObleTra.API.EmpInfoManager.APIPerformanceCommission
{
    public class APIAddPerformanceCommission
    {
        public static void APIAddPerformanceCommissionInfo()
        {
           
        }

    }
}
