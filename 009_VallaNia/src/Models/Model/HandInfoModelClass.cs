/*
 * Holds the charging details for one table session or private room: its numbers, the amount
 * already charged, the time charging started, the operator and the deposit total. Each setter
 * stores the new value first and then calls the inherited OnPropertyChanged with the property's
 * name, so anything notified reads the updated field.
 */
using System;

namespace VallaNia.Models.Model
{
    /// <summary>
    ///桌次/包房入账信息
    /// </summary>
    public class HandInfoModelClass : ViewModelBase
    {
        public HandInfoModelClass() { }

        /// <summary>
        /// 桌次
        /// </summary>
        private string handNo;
        public string HandNo
        {
            get { return handNo; }
            set
            {
                handNo = value;
                // The string passed here must match the property name exactly, and the same holds
                // for every setter below; renaming a property without changing its string sends
                // the notification under a name that no longer exists.
                OnPropertyChanged("HandNo");
            }
        }

        /// <summary>
        /// 房间号
        /// </summary>
        private string roomNo;
        public string RoomNo
        {
            get { return roomNo; }
            set
            {
                roomNo = value;
                OnPropertyChanged("RoomNo");
            }
        }

        /// <summary>
        /// 入账单号
        /// </summary>
        private string ddNo;
        public string DdNo
        {
            get { return ddNo; }
            set
            {
                ddNo = value;
                OnPropertyChanged("DdNo");
            }
        }

        /// <summary>
        /// 已入账金额
        /// </summary>
        private decimal xfMoney;
        public decimal XfMoney
        {
            get { return xfMoney; }
            set
            {
                xfMoney = value;
                // Assigning a new total replaces the old one, so the caller works out the running
                // amount before setting it.
                OnPropertyChanged("XfMoney");
            }
        }

        /// <summary>
        /// 入账时间
        /// </summary>
        private DateTime openHandTime;
        public DateTime OpenHandTime
        {
            get { return openHandTime; }
            set
            {
                openHandTime = value;
                OnPropertyChanged("OpenHandTime");
            }
        }

        /// <summary>
        /// 入账操作员
        /// </summary>
        private string operatorName;
        public string OperatorName
        {
            get { return operatorName; }
            set
            {
                operatorName = value;
                OnPropertyChanged("OperatorName");
            }
        }

        /// <summary>
        /// 房台押金总额  只要在同一个桌次 就都保存到此字段中
        /// </summary>
        private decimal depositMoney;
        /// <summary>
        /// The setter overwrites rather than adds, so combining deposits from the same table is up
        /// to the caller; for example, deposits of 200 and 300 need DepositMoney set to 500.
        /// </summary>
        public decimal DepositMoney
        {
            get { return depositMoney; }
            set
            {
                depositMoney = value;
                OnPropertyChanged("DepositMoney");
            }
        }

    }



}
