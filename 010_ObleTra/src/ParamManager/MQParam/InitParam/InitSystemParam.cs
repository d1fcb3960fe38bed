/*
 * Pairs a code string with one InitSystemConditionParam.
 */
using System;

namespace ObleTra.ParamManager.MQParam.InitParam
{
    public class InitSystemParam
    {
        public String code;

        public InitSystemConditionParam condition;

        public InitSystemParam()
        {
            code = "";
            // A new condition is built here, so it is not null right after construction.
            condition = new InitSystemConditionParam();
        }
    }
}
