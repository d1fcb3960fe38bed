/*
 * Plain holder of one message's public fields, with no behavior of its own.
 */
using System;

namespace ObleTra.ParamManager.MQParam
{
    public class DelegateMQMsg
    {
        public String msgId;

        public String funMode;

        public String msgType;

        public String msgContent;

        public long msgTime;

        public int version;

        public DelegateMQMsg()
        {
            // Strings start empty and numbers at zero, so no field starts null.
            msgId = "";
            funMode = "";
            msgType = "";
            msgContent = "";
            msgTime = 0;
            version = 0;
        }
    }
}
