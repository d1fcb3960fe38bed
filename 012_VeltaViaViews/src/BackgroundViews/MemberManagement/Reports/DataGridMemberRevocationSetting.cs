/*
 * Holds the values of one data-grid row, each in a private field behind a public property. Every
 * setter stores the value and then calls the inherited OnPropertyChanged with that property's
 * name, so bound cells refresh. No property is computed from another, so whoever fills the row
 * must set every column on its own, including the paired text and typed forms.
 */
using System;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// No constructor is declared, so a new row starts with null strings and records, zero numbers
    /// and DateTime.MinValue dates until the matching setters run.
    /// </summary>
    public class DataGridMemberRevocationSetting : ViewModelBase
    {
        #region 变量
        /// <summary>
        /// Each field is written only through its matching property setter in this class, which
        /// keeps change notification in step with the stored value.
        /// </summary>
        private string no;
        private string name;
        private string cardNo;
        private string lxName;
        private DateTime dateTime;
        private string dateTimeStr;
        private string revocation;
        private string czMoney;
        private decimal ccMoney;
        private string czTotal;
        private decimal czTotalTime;
        private string zsMoney;
        private string operationName;
        private string remark;
        private string staffName;
        private GarviTro.mem_recharge_record memRecord;
        private GarviTro.mem_recharge_time_record memitemRecord;
        private string introducerNo;
        private string introducerName;
        private string cardType;
        private DateTime tcreateTime;
        private int chargeTimes;
        private string payMentStyle;


        #endregion

        #region 数据实体
        public string No
        {
            get { return no; }
            set
            {
                no = value;
                // The string passed must match the property name exactly, or bindings on this
                // column will not refresh. Notification is raised on every assignment, even when
                // the new value equals the old one.
                OnPropertyChanged("No");
            }
        }
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
        public string CardNo
        {
            get { return cardNo; }
            set
            {
                cardNo = value;
                OnPropertyChanged("CardNo");
            }
        }
        public string LxName
        {
            get { return lxName; }
            set
            {
                lxName = value;
                OnPropertyChanged("LxName");
            }
        }
        /// <summary>
        /// This property shares its name and type with System.DateTime, and C# resolves the name by
        /// context. Setting it does not update DateTimeStr.
        /// </summary>
        public DateTime DateTime
        {
            get { return dateTime; }
            set
            {
                dateTime = value;
                OnPropertyChanged("DateTime");
            }
        }
        /// <summary>
        /// This holds its own text and is not formatted from DateTime, so the two can show
        /// different values unless both are set together.
        /// </summary>
        public string DateTimeStr
        {
            get { return dateTimeStr; }
            set
            {
                dateTimeStr = value;
                OnPropertyChanged("DateTimeStr");
            }
        }
        public string Revocation
        {
            get { return revocation; }
            set
            {
                revocation = value;
                OnPropertyChanged("Revocation");
            }
        }
        public string CzMoney
        {
            get { return czMoney; }
            set
            {
                czMoney = value;
                OnPropertyChanged("CzMoney");
            }
        }
        /// <summary>
        /// CcMoney is a decimal, while CzMoney and ZsMoney are strings, so those text amounts get
        /// no numeric checking here.
        /// </summary>
        public decimal CcMoney
        {
            get { return ccMoney; }
            set
            {
                ccMoney = value;
                OnPropertyChanged("CcMoney");
            }
        }
        public string CzTotal
        {
            get { return czTotal; }
            set
            {
                czTotal = value;
                OnPropertyChanged("CzTotal");
            }
        }
        /// <summary>
        /// CzTotalTime is stored apart from the string CzTotal, and assigning one leaves the other
        /// unchanged.
        /// </summary>
        public decimal CzTotalTime
        {
            get { return czTotalTime; }
            set
            {
                czTotalTime = value;
                OnPropertyChanged("CzTotalTime");
            }
        }
        public string ZsMoney
        {
            get { return zsMoney; }
            set
            {
                zsMoney = value;
                OnPropertyChanged("ZsMoney");
            }
        }
        public string OperationName
        {
            get { return operationName; }
            set
            {
                operationName = value;
                OnPropertyChanged("OperationName");
            }
        }
        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                OnPropertyChanged("Remark");
            }
        }
        public string StaffName
        {
            get { return staffName; }
            set
            {
                staffName = value;
                OnPropertyChanged("StaffName");
            }
        }
        /// <summary>
        /// Only the reference to the record object is stored. Changing fields inside the record
        /// raises no notification here; only assigning a new record to this property does.
        /// </summary>
        public GarviTro.mem_recharge_record MemRecord
        {
            get { return memRecord; }
            set
            {
                memRecord = value;
                OnPropertyChanged("MemRecord");
            }
        }
        /// <summary>
        /// The setter writes the field memitemRecord but raises the name "MemItemRecord", which
        /// matches the property and not the field. Like MemRecord, it notifies only when the
        /// reference is replaced.
        /// </summary>
        public GarviTro.mem_recharge_time_record MemItemRecord
        {
            get { return memitemRecord; }
            set
            {
                memitemRecord = value;
                OnPropertyChanged("MemItemRecord");
            }
        }
        public string IntroducerNo
        {
            get { return introducerNo; }
            set
            {
                introducerNo = value;
                OnPropertyChanged("IntroducerNo");
            }
        }
        public string IntroducerName
        {
            get { return introducerName; }
            set
            {
                introducerName = value;
                OnPropertyChanged("IntroducerName");
            }
        }
        public string CardType
        {
            get { return cardType; }
            set
            {
                cardType = value;
                OnPropertyChanged("CardType");
            }
        }
        /// <summary>
        /// TcreateTime is a separate date from DateTime, and neither setter changes the other.
        /// </summary>
        public DateTime TcreateTime
        {
            get { return tcreateTime; }
            set
            {
                tcreateTime = value;
                OnPropertyChanged("TcreateTime");
            }
        }
        /// <summary>
        /// ChargeTimes is an int, so an unset row shows 0 rather than an empty cell.
        /// </summary>
        public int ChargeTimes
        {
            get { return chargeTimes; }
            set
            {
                chargeTimes = value;
                OnPropertyChanged("ChargeTimes");
            }
        }
        /// <summary>
        /// PayMentStyle is free text, and any string, including null or empty, is stored as given.
        /// </summary>
        public string PayMentStyle
        {
            get { return payMentStyle; }
            set
            {
                payMentStyle = value;
                OnPropertyChanged("PayMentStyle");
            }
        }
        #endregion

    }
}
