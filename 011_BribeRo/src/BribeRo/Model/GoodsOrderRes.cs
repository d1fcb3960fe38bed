using System.Collections.Generic;
using BribeRo.DelegateModel;

namespace BribeRo.Model
{
    /// <summary>
    /// Every reference and string starts non-null, so code building an order can fill fields and
    /// add items without null checks.
    /// </summary>
    public class GoodsOrderRes
    {
        public BellDeviceInfo bellDeviceInfo;

        /// <summary>
        /// 操作员
        /// </summary>
        public string strBzCardID;
        /// <summary>
        /// 客人卡号
        /// </summary>
        public string strKeRenCardID;
        /// <summary>
        /// 技师工号
        /// </summary>
        public string strTechnicianStaffCardID;

        /// <summary>
        /// An order with no goods keeps an empty list, never null.
        /// </summary>
        public List<GoodsInfo> GoodsInfos;

        public GoodsOrderRes()
        {
            bellDeviceInfo = new BellDeviceInfo();
            GoodsInfos = new List<GoodsInfo>();
            strBzCardID = "";
            strKeRenCardID = "";
            strTechnicianStaffCardID = "";
        }
    }

    /// <summary>
    /// 商品信息
    /// </summary>
    public class GoodsInfo
    {
        /// <summary>
        /// 商品编号
        /// </summary>
        public uint nGoodsID;
        /// <summary>
        /// 商品数量
        /// </summary>
        public uint nGoodsCount;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string strGoodsName;

        /// <summary>
        /// Only the name is initialised; ID and count default to zero, so a new item reads as goods
        /// 0 with quantity 0 until both are set.
        /// </summary>
        public GoodsInfo()
        {
            strGoodsName = "";
        }
    }

    /// <summary>
    /// 客人信息
    /// </summary>
    public class GuestInfo
    {
        /// <summary>
        /// 客人手牌号
        /// </summary>
        public string strGuestShouPaiNumber;
        /// <summary>
        /// 房间号
        /// </summary>
        public string strGuestRoomNumber;
        /// <summary>
        /// 床号
        /// </summary>
        public string strGuestBedNumber;

        /// <summary>
        /// All three guest fields start as empty strings, so an unfilled guest never holds null.
        /// </summary>
        public GuestInfo()
        {
            strGuestShouPaiNumber = "";
            strGuestRoomNumber = "";
            strGuestBedNumber = "";
        }
    }

    /// <summary>
    /// 技师信息
    /// </summary>
    public class TechnicianStaff
    {
        /// <summary>
        /// 技师工号
        /// </summary>
        public uint staffNumber;
        /// <summary>
        /// 性别 1女  2男
        /// </summary>
        public uint staffSex;
    }
}
