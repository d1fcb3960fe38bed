/*
 * Plain data holders for door-card handling: one pairs a card identifier with a name, the other
 * carries the fields of a card read or write result, with the text fields defaulting to null and
 * integers to zero.
 */
#region Using


#endregion

namespace VeltaVia.Modules.SmartDoorCardLock
{
    /// <summary>
    /// 门卡信息
    /// </summary>
    public class DoorCardInfo
    {
        public string Id;
        public string Name;
    }

    /// <summary>
    /// 写卡返回结果类
    /// </summary>
    public class DoorCardContentModel
    {
        public string CardNo;
        public string LockNo;
        public string HotelNo;
        public string OutTimeStr;
        public int State;
        public string Message;
        public int StartTime;
        public int TimeUnit;
        public int TimeLength;
        public int ReturnTime;
        public int ReLock;
        public string LockLSH;
        //卡片相关的内容
        public string CardNoTips;

        #region Ctor

        public DoorCardContentModel()
        {
            // Only CardNoTips is given a non-null default, so callers can append to or display it
            // without a null check, while the other string fields stay null until set.
            CardNoTips = "";
        }

        #endregion
    }
}
