namespace ObleTra.API.FourGHardware
{
    using GarviTro.Common;
    using ObleTra.Common;
    using ObleTra.EvsaNo;
    using System.Collections.Generic;
    using QuaviNex.Log;
    using QuaviNex.Common;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro;

    /// <summary>
    /// All fields default to empty strings so a record built without them serialises as "" rather
    /// than null; hardwareRooms is left null until a room list is assigned.
    /// </summary>
    public class UpdateHardwareFourDeviceListParam
    {
        /// <summary>
        /// 厂家编号
        /// </summary>
        public string vendorNo = "";

        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType = "";

        /// <summary>
        /// 设备编号
        /// </summary>
        public string deviceSn = "";

        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName = "";

        /// <summary>
        /// 继电器数量
        /// </summary>
        public string relayNum = "";

        /// <summary>
        /// 设备状态
        /// </summary>
        public string deviceStatus = "";

        /// <summary>
        /// 继电器状态
        /// </summary>
        public string relayStatus = "";

        /// <summary>
        /// 设备所在硬件房间信息
        /// </summary>
        public List<UpdateHardwareFourDeviceListHardwareRoomsParam> hardwareRooms;
    }

    /// <summary>
    /// One hardware room a device sits in, with the relay that serves it; the fields also default
    /// to empty strings rather than null.
    /// </summary>
    public class UpdateHardwareFourDeviceListHardwareRoomsParam
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string no = "";

        /// <summary>
        /// 名称
        /// </summary>
        public string name = "";

        /// <summary>
        /// 继电器编号
        /// </summary>
        public string relayNo = "";

        /// <summary>
        /// 设备所在硬件房间信息ID
        /// </summary>
        public string hardwareRoomId = "";

    }
}
