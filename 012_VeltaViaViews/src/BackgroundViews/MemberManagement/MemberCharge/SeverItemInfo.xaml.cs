/*
 * Holds one recharge entry as plain get/set properties over private fields: a selection flag, a
 * goods type, a count, a unit price, a text mark and a total. No property validates or computes
 * anything.
 */
using FenteTia.Template;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    public class SeverItemInfo : WindowBase
    {

        private bool isSelect;
        /// <summary>
        /// The setter only stores the value and raises no change notification of its own.
        /// </summary>
        public bool IsSelect
        {
            get { return isSelect; }
            set { isSelect = value; }
        }

        private base_goods_type type;
        public base_goods_type typeModel
        {
            get { return type; }
            set { type = value; }
        }
        private int count;
        public int i_recharge_count
        {
            get { return count; }
            set { count = value; }
        }
        private decimal price;
        public decimal i_type_price
        {
            get { return price; }
            set { price = value; }
        }
        private string mark;
        public string v_mark
        {
            get { return mark; }
            set { mark = value; }
        }
        private decimal total;
        /// <summary>
        /// The total is kept exactly as assigned and is never recomputed from the count and price
        /// here, so callers must set it themselves.
        /// </summary>
        public decimal i_total_recharge
        {
            get { return total; }
            set { total = value; }
        }
    }
}
