/*
 * Describes one row of a protocol detail report: a detail record held as object, the
 * mem_protocol_info header, and the protocol type, number and user as strings. Each property
 * stores the value and then calls OnPropertyChanged with its own name.
 */
using VallaNia.Models.Model;
using GarviTro;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// 协议明细视图模型
    /// </summary>
    public class ProtocolReportModel :ViewModelBase
    {
        /// <summary>
        /// 明细记录
        /// </summary>
        object protocolObject;
        /// <summary>
        /// 协议主表信息
        /// </summary>
        mem_protocol_info memProtocolInfo;
        /// <summary>
        /// 协议类别
        /// </summary>
        public string protocolType;
        /// <summary>
        /// 协议编号
        /// </summary>
        string protocolNo;
        /// <summary>
        /// 协议使用人
        /// </summary>
        string protocolUser;
        /// <summary>
        /// 明细记录
        /// </summary>
        public object ProtocolObject
        {
            get { return protocolObject; }
            set
            {
                // Typed as object, so any record or null is accepted, and readers must check and
                // cast it before use.
                protocolObject = value;
                OnPropertyChanged("ProtocolObject");
            }
        }
        /// <summary>
        /// 协议主表信息
        /// </summary>
        public mem_protocol_info MemProtocolInfo
        {
            get { return memProtocolInfo; }
            set
            {
                memProtocolInfo = value;
                OnPropertyChanged("MemProtocolInfo");
            }
        }
        /// <summary>
        /// 协议类别
        /// </summary>
        public string ProtocolType
        {
            get { return protocolType; }
            set
            {
                // protocolType is a public field, so assigning it directly bypasses this setter
                // and sends no notification.
                protocolType = value;
                OnPropertyChanged("ProtocolType");
            }
        }
        /// <summary>
        /// 协议编号
        /// </summary>
        public string ProtocolNo
        {
            get { return protocolNo; }
            set
            {
                // ProtocolNo is not read from MemProtocolInfo, so the two can disagree unless the
                // caller keeps them in step.
                protocolNo = value;
                OnPropertyChanged("ProtocolNo");
            }
        }
        /// <summary>
        /// 协议使用人
        /// </summary>
        public string ProtocolUser
        {
            get { return protocolUser; }
            set
            {
                protocolUser = value;
                OnPropertyChanged("ProtocolUser");
            }
        }
    }
}
