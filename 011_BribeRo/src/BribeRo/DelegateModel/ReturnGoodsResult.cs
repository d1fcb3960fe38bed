/*
 * Holds the result of a goods return: the device, the room and bed, the card and staff numbers,
 * and the list of returned goods.
 */
using System.Collections.Generic;
using System.Windows;
using BribeRo.Model;

namespace BribeRo.DelegateModel
{
    public class ReturnGoodsResult
    {

        public BellDeviceInfo bellDeviceInfo = new BellDeviceInfo();

        public string strRoomNumber = "";

        public string strBedNumber = "";

        public string strBuZhangNumber = "";

        public string strKeRenCardID = "";

        public string strJiShiNumber = "";

        /// <summary>
        /// Starts empty rather than null, so callers can iterate it without a null check.
        /// </summary>
        public List<GoodsInfo> listGoods = new List<GoodsInfo>();
    }
}
