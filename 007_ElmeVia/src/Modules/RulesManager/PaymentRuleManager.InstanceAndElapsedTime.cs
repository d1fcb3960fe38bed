/*
 * Keeps a static shared PaymentRuleManager whose time-rule list starts empty, and measures how
 * long ago a given moment was by subtracting its timestamp from the current time's timestamp.
 */
using System;
using System.Collections.Generic;
using GarviTro;

namespace ElmeVia.Modules.RulesManager
{
    public partial class PaymentRuleManager
    {
        /// <summary>
        /// 规则模式列表
        /// </summary>
        private List<base_time_rules> rulesTimeModelList;

        /// <summary>
        /// Built when the class is first used, and Instance always returns this object, but the
        /// public constructor still allows separate instances.
        /// </summary>
        private static PaymentRuleManager instancePaymentRuleManager = new PaymentRuleManager();

        /// <summary>
        /// 员工计费规则管理类
        /// </summary>
        public static PaymentRuleManager Instance
        {
            get { return instancePaymentRuleManager; }
        }



        public PaymentRuleManager()
        {
            //数据初始化
            rulesTimeModelList = new List<base_time_rules>();
        }

        /// <summary>
        /// 计算自由场时间差
        /// </summary>
        public static int getZtjfsc(DateTime ztDateTime)
        {
            string now_ztsj = "";
            string ivent_ztsj = "";
            long ztsj = 0;


            now_ztsj = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
            ivent_ztsj = QuaviNex.Common.ToolsFunction.timeToTimeStamp(ztDateTime);

            // Both timestamp strings are parsed as long before subtracting: "1000" minus "940"
            // gives 60, and a ztDateTime later than now gives a negative value.
            ztsj = long.Parse(now_ztsj) - long.Parse(ivent_ztsj);

            return (int)ztsj;
        }
    }
}
