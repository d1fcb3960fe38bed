/*
 * Groups string fields with a string list and a list of InitSystemRelationParam entries; no method
 * here reads or checks them.
 */
using System;
using System.Collections.Generic;

namespace ObleTra.ParamManager.MQParam.InitParam
{
    public class InitSystemConditionParam
    {
        public String modelType;

        public String start;

        public String end;

        public List<String> noList;

        public String commission;

        public String modelNo;

        public String money;

        public String value;

        public List<InitSystemRelationParam> relationList;

        public InitSystemConditionParam()
        {
            modelType = "";
            start = "";
            modelNo = "";
            end = "";
            commission = "";
            money = "";
            // Both lists start empty rather than null, so callers can add to or enumerate them
            // right away without a null check.
            noList = new List<string>();
            relationList = new List<InitSystemRelationParam>();
            value = "";
        }
    }
}
