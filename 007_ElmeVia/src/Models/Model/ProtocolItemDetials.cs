/*
 * Flattens one protocol bill entry for display: the mem_protocol_bill record plus its item name,
 * quantity, money, settle status, type, time and user name. Each property stores its value and
 * then calls OnPropertyChanged with its own name, and nothing is computed from ProtocolBill.
 */
using VallaNia.Models.Model;
using GarviTro;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// 协议简单视图模型
    /// </summary>
    public class ProtocolItemDetials : ViewModelBase
    {
        mem_protocol_bill protocolBill;
        string itemName;
        decimal itemNum;
        decimal itemMoney;
        string settleStatus;
        /// <summary>
        /// protocolType, protocolTime and protocolUname are public fields, so code that writes them
        /// directly skips OnPropertyChanged; only assignments through the matching properties send
        /// a notification.
        /// </summary>
        public string protocolType;
        public string protocolTime;
        public string protocolUname;
        public mem_protocol_bill ProtocolBill
        {
            get { return protocolBill; }
            set
            {
                protocolBill = value;
                OnPropertyChanged("ProtocolBill");
            }
        }
        public string ItemName
        {
            get { return itemName; }
            set
            {
                itemName = value;
                OnPropertyChanged("ItemName");
            }
        }
        public decimal ItemNum
        {
            get { return itemNum; }
            set
            {
                itemNum = value;
                OnPropertyChanged("ItemNum");
            }
        }
        /// <summary>
        /// ItemMoney is stored as given and is not derived from ItemNum, so a caller must set both.
        /// </summary>
        public decimal ItemMoney
        {
            get { return itemMoney; }
            set
            {
                itemMoney = value;
                OnPropertyChanged("ItemMoney");
            }
        }
        /// <summary>
        /// The settle status is free text; no values are checked.
        /// </summary>
        public string SettleStatus
        {
            get { return settleStatus; }
            set
            {
                settleStatus = value;
                OnPropertyChanged("SettleStatus");
            }
        }
        public string ProtocolType
        {
            get { return protocolType; }
            set
            {
                protocolType = value;
                OnPropertyChanged("ProtocolType");
            }
        }
        public string ProtocolTime
        {
            get { return protocolTime; }
            set
            {
                protocolTime = value;
                OnPropertyChanged("ProtocolTime");
            }
        }
        public string ProtocolUname
        {
            get { return protocolUname; }
            set
            {
                protocolUname = value;
                OnPropertyChanged("ProtocolUname");
            }
        }
    }
}
