/*
 * Holds one staff member's speech-announcement state. It does not derive from ViewModelBase, so
 * its setters only store values and send no change notification.
 */
using System;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// 员工语音类
    /// </summary>
    public class EmpStaffSpeakInfo
    {
        private int staffPk;
        /// <summary>
        /// 员工pk
        /// </summary>
        public int StaffPk
        {
            get { return staffPk; }
            set { staffPk = value; }
        }

        private string staffNo;

        public string StaffNo
        {
            get { return staffNo; }
            set { staffNo = value; }
        }

        /// <summary>
        /// Any int is accepted, and no check limits it to the values listed above.
        /// </summary>
        private int playState;
        /// <summary>
        /// 播放状态 0为未播报 1为下钟播报 3为计时完成 4为完成播报
        /// </summary>
        public int PlayState
        {
            get { return playState; }
            set { playState = value; }
        }

        /// <summary>
        /// PlayTime and OrderTime both read as DateTime.MinValue until assigned.
        /// </summary>
        private DateTime playTime;
        /// <summary>
        /// 最后播放时间
        /// </summary>
        public DateTime PlayTime
        {
            get { return playTime; }
            set { playTime = value; }
        }

        private DateTime orderTime;

        public DateTime OrderTime
        {
            get { return orderTime; }
            set { orderTime = value; }
        }

    }
}
