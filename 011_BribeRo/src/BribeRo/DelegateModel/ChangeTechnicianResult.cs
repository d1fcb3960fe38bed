/*
 * Holds the result of swapping technicians at a bell device: the device's record and the staff
 * card IDs of the original, outgoing and incoming technicians.
 */
namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 更换技师返回结果信息
    /// </summary>
    public class ChangeTechnicianResult
    {
        /// <summary>
        /// 当前设备信息
        /// </summary>
        public BellDeviceInfo bellDeviceInfo;
        /// <summary>
        /// 原技师工号
        /// </summary>
        public string strTechnicianStaffCardID;
        /// <summary>
        /// 推出技师工号
        /// </summary>
        public string strOutTechnicianStaffCardID;
        /// <summary>
        /// 推入技师工号
        /// </summary>
        public string strInTechnicianStaffCardID;

        /// <summary>
        /// Leaves no field null: each instance gets its own new device record, and every ID starts
        /// as an empty string.
        /// </summary>
        public ChangeTechnicianResult()
        {
            this.bellDeviceInfo = new BellDeviceInfo();
            this.strTechnicianStaffCardID = "";
            this.strOutTechnicianStaffCardID = "";
            this.strInTechnicianStaffCardID = "";
        }
    }
}
