/*
 * Holds one recharge item's name, time, total time and amount. It has no base class, so its
 * setters only store values and make no change calls.
 */
namespace ElmeVia.Models.Model
{
    public class RechargeTimeItemModel
    {
        private int _TotalTime;
        private int _Time;
        private int _Amount;
        private string _ItemName;

        public string ItemName
        {
            get { return _ItemName; }
            set
            {
                _ItemName = value;
            }
        }

        /// <summary>
        /// ItemTime reads and writes _Time and ItemTotalTime reads and writes _TotalTime; nothing
        /// ties the two values together.
        /// </summary>
        public int ItemTime
        {
            get { return _Time; }
            set { _Time = value; }
        }

        public int ItemTotalTime
        {
            get { return _TotalTime; }
            set { _TotalTime = value; }
        }

        public int Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
    }
}
