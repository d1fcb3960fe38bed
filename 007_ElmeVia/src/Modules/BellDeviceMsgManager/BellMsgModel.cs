/*
 * Holds one bell message: device number, IP, room, content, ID and a send flag; strings default
 * empty, time defaults to creation.
 */
using System;

namespace ElmeVia.Modules.BellDeviceMsgManager
{
    public class BellMsgModel
    {
        //铃铛编号
        public string BellNo = "";
        //消息时间
        public DateTime MsgDateTime = DateTime.Now;
        //设备IP地址
        public string BellIP = "";
        //房间号
        public string RoomNo = "";
        //消息内容
        public string MsgContent = "";
        //消息下发标记
        public bool MsgAddState = false;
        //消息ID
        public string MsgId = "";
    }//end
}
