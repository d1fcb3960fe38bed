/*
 * Holds a bool flag and a message type string; defaults are false and empty.
 */
using System;

namespace ObleTra.ParamManager.MQParam
{
    public class UpdateMQMsg
    {
        public bool isUpdate;

        public String msgType;

        public UpdateMQMsg()
        {
            isUpdate = false;
            msgType = "";
        }
    }
}
