/*
 * Pairs a mem_protocol_bill record with a decimal QkMoney for binding; each setter stores its
 * value and then calls OnPropertyChanged with the property name.
 */
using VallaNia.Models.Model;
using GarviTro;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// 协议单支付单元
    /// </summary>
    public class ProtocolBillModel : ViewModelBase
    {
        mem_protocol_bill currentObj;
        decimal qkMoney;

        public mem_protocol_bill CurrentObj
        {
            get { return currentObj; }
            set
            {
                currentObj = value;
                OnPropertyChanged("CurrentObj");
            }
        }
        /// <summary>
        /// QkMoney is 0 until set.
        /// </summary>
        public decimal QkMoney
        {
            get { return qkMoney; }
            set
            {
                qkMoney = value;
                OnPropertyChanged("QkMoney");
            }
        }

    }
}
