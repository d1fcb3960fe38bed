using GarviTro;

namespace VallaNia.Modules.BellSendClockPrintManager.BellClockNextPrint
{
    /// <summary>
    /// 创建叫钟通知下一位排号单号参数
    /// </summary>
    public class BellClockNextPrintParam
    {

        /// <summary>
        /// 更换的房间信息
        /// </summary>
        public base_room_Info roomModel { get; set; }
        /// <summary>
        /// 当前员工信息
        /// </summary>
        public emp_staff_info empModel { get; set; }
        
        /// <summary>
        /// 当前排号信息
        /// </summary>
        public bill_prestore_item prestoreModel { get; set; }
    }
}
