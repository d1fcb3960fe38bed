/*
 * Describes a combination package: its prices, flags and auto-order settings as strings, plus a
 * combinationList of combinationModel entries, one per included good. Every string starts empty,
 * but combinationList has no initializer and stays null until assigned.
 */
using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    public class PackageCombinationParam
    {
        public string id = "";
        public string scode = "";
        public string ccode = "";
        public string no = "";
        public string name = "";
        public string shortcodes = "";
        /// <summary>
        /// price, memPrice, memPrice2, memPrice3 and costPrice are text, so they must be parsed
        /// before any comparison or arithmetic.
        /// </summary>
        public string price = "";
        public string memPrice = "";
        public string memPrice2 = "";
        public string memPrice3 = "";
        public string costPrice = "";
        public string integralNumber = "";
        public string enableIntegral = "";

        public string checkoutCombinationFlag = "";
        public string checkoutCouponsFlag = "";
        public string zengsongFlag = "";
        public string jmTickets = "";
        public string checkoutModifPriceFlag = "";

        //是否自动下单
        public string enabledItemAutoCombinationComboFlag = "";

        //消费金额
        public string enabledItemAutoCombinationComboAmount = "";

        //下单数量
        public string autoCombinationComboNumber = "";

        public string zdxf = "";
        public string checkoutCombinationType = "";

        public string version = "";
        /// <summary>
        /// Null when not assigned, so check it before iterating.
        /// </summary>
        public List<combinationModel> combinationList;
    }
    /// <summary>
    /// One good in the combination, identified by goodNo and typeNo, with count and price held as
    /// strings.
    /// </summary>
    public class combinationModel
    {
        public string goodNo = "";
        public string goodName = "";
        public string count = "";
        public string goodTypeName = "";
        public string type = "";
        public string typeNo = "";
        public string price = "";
        public string fzdkTc = "";
        public string zdkTc = "";
        public string jbTc = "";
        public string callTc = "";
        public string selectTc = "";
        public string addBellTc = "";
        public string required = "";
    }
}
