/*
 * Holds two strings, no and remove; InitSystemConditionParam keeps these in relationList.
 */
using System;

namespace ObleTra.ParamManager.MQParam.InitParam
{
    public class InitSystemRelationParam
    {
        public String no;

        public String remove;

        public InitSystemRelationParam()
        {
            no = "";
            remove = "";
        }
    }
}
