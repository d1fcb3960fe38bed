/*
 * Named discount package with its flags, start and end times and a version, holding a list of
 * DiscountDetail rows.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
namespace ObleTra.ParamManager.ResultParam
{
    public class DiscountPackageParam
    {
        public string id = "";

        public string ccode = "";

        public string scode = "";

        public string no = "";

        public string name = "";

        public string discountPropertyFlag = "";

        public string discountServiceCharge = "";

        public string qcDiscount = "";

        public string discountUseFlag = "";

        public string discountRoomCharge = "";

        public string roomMoneyDiscount = "";

        public string agingType = "";

        /// <summary>
        /// The times are plain strings and no format is enforced here, so parsing is left to
        /// consumers.
        /// </summary>
        public string startTime = "";

        public string endTime = "";

        public string version = "";

        /// <summary>
        /// Null until assigned, since it has no initializer.
        /// </summary>
        public List<DiscountDetail> details;
    }
}
