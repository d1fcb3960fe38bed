/*
 * Describes a time package with its prices and integral settings as strings, plus a timeList of
 * timeModel entries for its goods. timeModel has the same good fields as combinationModel, minus
 * the Tc values.
 */
using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    public class PackageTimeParam
    {
        public string id = "";
        public string scode = "";
        public string ccode = "";
        public string no = "";
        public string name = "";
        public string shortcodes = "";
        public string price = "";
        public string memPrice = "";
        public string costPrice = "";
        public string integralNumber = "";
        public string enableIntegral = "";

        public string version = "";

        /// <summary>
        /// Has no initializer, so it is null until assigned; check it before iterating.
        /// </summary>
        public List<timeModel> timeList;
    }
    public class timeModel
    {
        public string goodNo = "";
        public string goodName = "";
        public string count = "";
        public string goodTypeName = "";
        public string type = "";
        public string typeNo = "";
        public string price = "";
        public string required = "";
    }
}
