using System.Collections.Generic;
using GarviTro;

namespace VallaNia.Modules.BellSendClockPrintManager.BellUpClockPrint
{
    //总台传递钟点房参数
    public class BellUpClockPrintParam
    {
        //单据号
        public string ddNo { get; set; }

        //预存金额信息
        public List<bill_prestore_item> prestoreList { get; set; }

        //房间
        public base_room_Info roomModel { get; set; }

        //客户信息
        public base_hand_info handModel { get; set; }
    }
}
