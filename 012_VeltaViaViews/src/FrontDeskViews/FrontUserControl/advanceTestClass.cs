/*
 * Holds one display row for the reservation carousel. Each property stores its value and then
 * raises a change notification through the inherited ViewModelBase, so bound ListBox items refresh
 * in place. ReserveMemBerUCtrl fills the text fields when it builds the row list.
 */
using System;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.FrontUserControl
{

    /// <summary>
    /// 轮播数据实体类
    /// </summary>
    public class advanceTestClass : ViewModelBase
    {
        /// <summary>
        /// 是否选择
        /// </summary>
        private bool _isSeclectChecked = false;

        /// <summary>
        /// 会员名称
        /// </summary>
        private string memberName;

        /// <summary>
        /// 到店时间
        /// </summary>
        private string arriveTime;

        /// <summary>
        /// 电话
        /// </summary>
        private string mobile;

        /// <summary>
        /// 预约项目
        /// </summary>
        private string itemName;

        /// <summary>
        /// 预约人
        /// </summary>
        private string reserveName;

        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime filedDate;

        /// <summary>
        /// 会员名称
        /// </summary>
        public string MemberName
        {
            get { return memberName; }
            // The string passed must match the property name exactly, or bound controls will not
            // refresh. The same holds for each setter here.
            set { memberName = value; base.OnPropertyChanged("MemberName"); }
        }

        /// <summary>
        /// 到店时间
        /// </summary>
        public string ArriveTime
        {
            get { return arriveTime; }
            // Holds already formatted text, not a time value, so a label prefix and date pattern
            // are applied before assignment.
            set { arriveTime = value; base.OnPropertyChanged("ArriveTime"); }
        }

        /// <summary>
        /// 电话
        /// </summary>
        public string Mobile
        {
            get { return mobile; }
            set { mobile = value; base.OnPropertyChanged("Mobile"); }
        }

        /// <summary>
        /// 预约项目
        /// </summary>
        public string ItemName
        {
            get { return itemName; }
            // Holds the possibly shortened text that the loader produces: the first item plus
            // "。。。" when several are listed.
            set { itemName = value; base.OnPropertyChanged("ItemName"); }
        }

        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsSeclectChecked
        {
            get { return _isSeclectChecked; }
            // Unlike the other setters, this calls OnPropertyChanged without the base qualifier.
            set { _isSeclectChecked = value; OnPropertyChanged("IsSeclectChecked"); }
        }

        /// <summary>
        /// 预约人
        /// </summary>
        public string ReserveName
        {
            get { return reserveName; }
            set { reserveName = value; base.OnPropertyChanged("ReserveName"); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime FiledDate
        {
            get { return filedDate; }
            // The notification fires on every assignment, even when the new date equals the old
            // one.
            set { filedDate = value; base.OnPropertyChanged("FiledDate"); }
        }
    }
}
