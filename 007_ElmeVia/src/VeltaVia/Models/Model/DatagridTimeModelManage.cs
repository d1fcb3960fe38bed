/*
 * Holds one row of timing data for a data grid. Each property setter stores the new value and then
 * raises the base class's change notification, so a bound grid refreshes. The class has no logic
 * across properties: nothing here validates, parses or derives one value from another, so callers
 * fill in each property themselves.
 */
using System;
using VallaNia.Models.Model;

namespace VeltaVia.Models.Model
{
    /// <summary>
    /// 计时数据模型
    /// </summary>
    public class DatagridTimeModelManage : ViewModelBase
    {
        /// <summary>
        /// Backing fields; within this class each is read and written only through its matching
        /// property, so assigning a field directly would skip the change notification.
        /// </summary>
        private int pk;
        /// <summary>
        /// Type is a bare number while TimeWay and StatusName are text; the class does not tie
        /// these values to one another.
        /// </summary>
        private int type;
        private string roomNo;
        private string handNo;
        private string timeWay;
        private string statusName;
        /// <summary>
        /// Start and end times are kept as strings, so their format is whatever the caller
        /// supplies; nothing here parses or compares them.
        /// </summary>
        private string startTime;
        private string endTime;

        /// <summary>
        /// 订单主键
        /// </summary>
        public int Pk
        {
            get
            {
                return pk;
            }
            // The notification is raised on every assignment, even when the new value equals the
            // old one.
            set
            {
                pk = value;
                // nameof keeps the raised name in step with the property if the property is
                // renamed.
                OnPropertyChanged(nameof(Pk));
            }
        }
        /// <summary>
        /// 计时类型
        /// </summary>
        public int Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                OnPropertyChanged(nameof(Type));
            }
        }
        /// <summary>
        /// 房间号
        /// </summary>
        public string RoomNo
        {
            get
            {
                return roomNo;
            }
            set
            {
                roomNo = value;
                OnPropertyChanged(nameof(RoomNo));
            }
        }
        /// <summary>
        /// 手牌号
        /// </summary>
        public string HandNo
        {
            get
            {
                return handNo;
            }
            set
            {
                handNo = value;
                OnPropertyChanged(nameof(HandNo));
            }
        }
        /// <summary>
        /// 计时方式
        /// </summary>
        public string TimeWay
        {
            get
            {
                return timeWay;
            }
            set
            {
                timeWay = value;
                OnPropertyChanged(nameof(TimeWay));
            }
        }
        /// <summary>
        /// 计时状态
        /// </summary>
        public string StatusName
        {
            get
            {
                return statusName;
            }
            set
            {
                statusName = value;
                OnPropertyChanged(nameof(StatusName));
            }
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
                OnPropertyChanged(nameof(StartTime));
            }
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                endTime = value;
                OnPropertyChanged(nameof(EndTime));
            }
        }
    }
}
