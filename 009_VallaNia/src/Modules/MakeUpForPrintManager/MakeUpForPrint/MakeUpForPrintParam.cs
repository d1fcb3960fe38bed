/*
 * Groups hand, room, shop, order and deposit data with a print count and reprint flag into one
 * settable object that holds no logic of its own.
 */
using System.Collections.Generic;
using GarviTro;
using VallaNia.Models.Model;

namespace VallaNia.Modules.MakeUpForPrintManager.MakeUpForPrint
{
    public class MakeUpForPrintParam
    {
        public GarviTro.base_hand_info handModel { get; set; }

        public GarviTro.base_room_Info roomInforModel { get; set; }

        public int printNum { get; set; }

        public GarviTro.sys_shop_reg_info complanyInfo { get; set; }

        public GarviTro.bill_order_data orderModel { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<DepositdataModel> depositList { get; set; }

        public int isReprint { get; set; }
    }
}
