/*
 * Carries a staff number, operator details, an item model and a task object, plus a res flag and
 * resMsg for the outcome.
 */
using Newtonsoft.Json;
using System.Collections.Concurrent;
namespace ObleTra.ParamManager.StaffAPPParam
{
    public class StaffAppParam
    {
        /// <summary>
        /// Has no initializer, so it starts null, as do operatorName and both object fields;
        /// operatorPk starts at 0.
        /// </summary>
        public string staffNo;

        public GarviTro.bill_prestore_item itemModel;

        public string operatorName;

        public int operatorPk;

        public GarviTro.Common.RCSynEmpTask rCSynEmp;

        public bool res = false;

        public string resMsg = "";
    }
}
