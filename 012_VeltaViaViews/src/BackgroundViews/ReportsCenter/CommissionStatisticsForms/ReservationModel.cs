/*
 * Holds one row of the reservation detail grid, with each value already turned into the text or
 * time the grid displays. Each setter stores its value and then raises OnPropertyChanged from
 * ViewModelBase with the property name as a string. If a property is renamed, that string must be
 * changed to match, or bindings on that column stop updating.
 */
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    using System;
    using VeltaVia.ViewModel;

    public class ReservationModel : ViewModelBase
    {
        /// <summary>
        /// Holds 预约 or 预付 as chosen by the window. The numeric type code itself is not kept.
        /// </summary>
        private string typeName;

        /// <summary>
        /// 类型
        /// </summary>
        public string TypeName
        {
            get
            {
                return typeName;
            }
            set
            {
                typeName = value;
                this.OnPropertyChanged("TypeName");
            }
        }

        /// <summary>
        /// Holds DateTime's default value when the source reservation has no time, because the
        /// window reads that time with GetValueOrDefault.
        /// </summary>
        private DateTime reservationTime;

        /// <summary>
        ///预定时间 date
        /// </summary>
        public DateTime ReservationTime
        {
            get
            {
                return reservationTime;
            }
            set
            {
                reservationTime = value;
                this.OnPropertyChanged("ReservationTime");
            }
        }

        /// <summary>
        /// Copied as-is from the reservation's mobile field.
        /// </summary>
        private string phone;

        /// <summary>
        ///电话
        /// </summary>
        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                phone = value;
                this.OnPropertyChanged("Phone");
            }
        }

        private string reservationName;

        /// <summary>
        ///名称
        /// </summary>
        public string ReservationName
        {
            get
            {
                return reservationName;
            }
            set
            {
                reservationName = value;
                this.OnPropertyChanged("ReservationName");
            }
        }

        /// <summary>
        /// The room number and room name are kept as two separate strings, both taken from the
        /// reservation record.
        /// </summary>
        private string roomNo;

        /// <summary>
        ///房间编号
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
                this.OnPropertyChanged("RoomNo");
            }
        }

        private string roomName;

        /// <summary>
        /// 房台名称
        /// </summary>
        public string RoomName
        {
            get
            {
                return roomName;
            }
            set
            {
                roomName = value;
                this.OnPropertyChanged("RoomName");
            }
        }

        private string reservationItemName;

        /// <summary>
        ///项目名称
        /// </summary>
        public string ReservationItemName
        {
            get
            {
                return reservationItemName;
            }
            set
            {
                reservationItemName = value;
                this.OnPropertyChanged("ReservationItemName");
            }
        }

        /// <summary>
        /// The salesperson name stored on the reservation itself, not looked up from the staff
        /// list.
        /// </summary>
        private string staffName;

        /// <summary>
        ///业务员
        /// </summary>
        public string StaffName
        {
            get
            {
                return staffName;
            }
            set
            {
                staffName = value;
                this.OnPropertyChanged("StaffName");
            }
        }

        /// <summary>
        /// One of the five labels for status codes 1 to 5, or null when the code is anything else.
        /// </summary>
        private string state;

        /// <summary>
        ///状态
        /// </summary>
        public string State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                this.OnPropertyChanged("State");
            }
        }
    }
}
