using System.Collections.Generic;

namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 派工技师返回结果信息
    /// </summary>
    public class DispatchingTechnicianResult
    {
        /// <summary>
        /// 当前设备信息
        /// </summary>
        public BellDeviceInfo bellDeviceInfo;
        /// <summary>
        /// 派工技师操作类型
        /// </summary>
        public ZENRARENDispatchingTechnicianTypeEnum zenraRenDispatchingTechnicianTypeEnum;
        /// <summary>
        /// 当前房间号
        /// </summary>
        public string strRoomNumber;
        /// <summary>
        /// 当前房间床位号
        /// </summary>
        public string strBedNumber;
        /// <summary>
        /// 泊知卡顾客
        /// </summary>
        public string strBzCardID;
        /// <summary>
        /// 技师工号
        /// </summary>
        public string strTechnicianStaffCardID;
        /// <summary>
        /// 客仁工号
        /// </summary>
        public string strKeRenCardID;
        /// <summary>
        /// 技师型号
        /// </summary>
        public string strModelNo;
        /// <summary>
        /// 请技师的男技师数量
        /// </summary>
        public string strMaleJiShiCount;
        /// <summary>
        /// 请技师的女技师数量
        /// </summary>
        public string strFeMaleJiShiCount;
        /// <summary>
        /// 请技师的任意技师数量
        /// </summary>
        public string strAnyJiShiCount;
        /// <summary>
        /// 技师类型
        /// </summary>
        public string strJiShiType;
        /// <summary>
        /// 取消的技师工号列表
        /// </summary>
        public List<string> listCancelTechnicianStaffCardID;

        /// <summary>
        /// The operation type defaults to DISP_TYPE_PAI_ZHONG, so a result whose type is never set
        /// reads as that type rather than an unset value. The counts are strings, starting empty
        /// rather than "0", so parse them before doing arithmetic. The cancel list starts empty,
        /// not null, so callers can add or enumerate at once.
        /// </summary>
        public DispatchingTechnicianResult()
        {
            this.bellDeviceInfo = new BellDeviceInfo();
            this.zenraRenDispatchingTechnicianTypeEnum = ZENRARENDispatchingTechnicianTypeEnum.DISP_TYPE_PAI_ZHONG;
            this.strRoomNumber = "";
            this.strBedNumber = "";
            this.strBzCardID = "";
            this.strTechnicianStaffCardID = "";
            this.strKeRenCardID = "";
            this.strModelNo = "";
            this.strMaleJiShiCount = "";
            this.strFeMaleJiShiCount = "";
            this.strAnyJiShiCount = "";
            this.strJiShiType = "";
            this.listCancelTechnicianStaffCardID = new List<string>();
        }
    }
}
