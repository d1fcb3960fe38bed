/*
 * Holds the money figures of one checkout as properties that call OnPropertyChanged with their own
 * name on every set. Only ShouldInMoney and AmountReceivedMoney are linked: each setter recomputes
 * BalanceMoney from both before notifying for itself, so BalanceMoney's call comes first. The
 * other totals, the string totals and the two public fields are independent. Nothing here derives
 * one from another, so callers must fill each one themselves.
 */
using GarviTro;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    public class CheckoutMoneyInfo : ViewModelBase
    {

        private decimal m_ShouldInMoney;
        public decimal ShouldInMoney
        {
            get { return m_ShouldInMoney; }
            set
            {
                m_ShouldInMoney = value;
                // Reads through the getters, which already return the new value. For example,
                // ShouldInMoney 100 with AmountReceivedMoney 80 gives a balance of 20, recomputed
                // on every set even if the value is unchanged.
                BalanceMoney=ShouldInMoney-AmountReceivedMoney;
                OnPropertyChanged("ShouldInMoney");
            }
        }



        private decimal m_AmountReceivedMoney;
        public decimal AmountReceivedMoney
        {
            get { return m_AmountReceivedMoney; }
            set
            {
                m_AmountReceivedMoney = value;
                // There is no clamping: receiving 120 against 100 due yields a balance of -20.
                BalanceMoney=ShouldInMoney-AmountReceivedMoney;
                OnPropertyChanged("AmountReceivedMoney");
            }
        }
        
        private decimal m_CheckOutReceivedMoney;
        /// <summary>
        /// Unlike AmountReceivedMoney, this one leaves BalanceMoney untouched.
        /// </summary>
        public decimal CheckOutReceivedMoney
        {
            get { return m_CheckOutReceivedMoney; }
            set
            {
                m_CheckOutReceivedMoney = value;
                
                OnPropertyChanged("CheckOutReceivedMoney");
            }
        }


        private decimal m_BalanceMoney;
        /// <summary>
        /// Can be set directly, but the next change to ShouldInMoney or AmountReceivedMoney
        /// overwrites it with their difference.
        /// </summary>
        public decimal BalanceMoney
        {
            get { return m_BalanceMoney; }
            set
            {
                m_BalanceMoney = value;
                OnPropertyChanged("BalanceMoney");
            }
        }

        /// <summary>
        /// A public field, so writes to it make no OnPropertyChanged call.
        /// </summary>
        public decimal ChangeMoeny;


        public decimal YouhuiMoney
        {
            get { return youhuiMoney; }
            set{
                youhuiMoney = value; OnPropertyChanged("YouhuiMoney"); }
        }
        /// <summary>
        /// Public backing field of YouhuiMoney; assigning it directly skips the OnPropertyChanged
        /// call the property makes.
        /// </summary>
        public decimal youhuiMoney;


        private decimal m_NumberTotal;
        /// <summary>
        /// Typed decimal rather than integer, so fractional counts are kept.
        /// </summary>
        public decimal NumberTotal {
            get { return m_NumberTotal; }
            set { m_NumberTotal = value; OnPropertyChanged("NumberTotal"); }
        }

        private decimal m_ConsumptionTotal;
        public decimal ConsumptionTotal {
            get { return m_ConsumptionTotal; }
            set { m_ConsumptionTotal = value; OnPropertyChanged("ConsumptionTotal"); }
        }

        private decimal m_AfterDiscountTotal;
        public decimal AfterDiscountTotal {
            get { return m_AfterDiscountTotal; }
            set { m_AfterDiscountTotal = value; OnPropertyChanged("AfterDiscountTotal"); }
        }

        private decimal m_DiscountsTotal;
        public decimal DiscountsTotal {
            get { return m_DiscountsTotal; }
            set { m_DiscountsTotal = value; OnPropertyChanged("DiscountsTotal"); }
        }

        private decimal m_IntegralTotal;
        public decimal IntegralTotal {
            get { return m_IntegralTotal; }
            set { m_IntegralTotal = value; OnPropertyChanged("IntegralTotal"); }
        }

        private decimal m_CommodityMoney;
        public decimal CommodityMoney {
            get { return m_CommodityMoney; }
            set { m_CommodityMoney = value; OnPropertyChanged("CommodityMoney"); }
        }

        private decimal m_RoomMoney;
        public decimal RoomMoney {
            get { return m_RoomMoney; }
            set { m_RoomMoney = value; OnPropertyChanged("RoomMoney"); }
        }

        private decimal m_RoomYouHuiMoney;
        public decimal RoomYouHuiMoney {
            get { return m_RoomYouHuiMoney; }
            set { m_RoomYouHuiMoney = value; OnPropertyChanged("RoomYouHuiMoney");}
        }

        private decimal m_DepositMoney;
        public decimal DepositMoney {
            get { return m_DepositMoney; }
            set { m_DepositMoney = value; OnPropertyChanged("DepositMoney"); }
        }

        private decimal m_MolingMoney;
        public decimal MolingMoney {
            get { return m_MolingMoney; }
            set { m_MolingMoney = value; OnPropertyChanged("MolingMoney"); }
        }
        private decimal m_LastMoney;
        public decimal LastMoney {
            get { return m_LastMoney; }
            set { m_LastMoney = value; OnPropertyChanged("LastMoney"); }
        }

        private decimal m_DiscountsMoney;
        public decimal DiscountsMoney {
            get { return m_DiscountsMoney; }
            set { m_DiscountsMoney = value; OnPropertyChanged("DiscountsMoney"); }
        }

        private decimal m_GiveTotal;
        public decimal GiveTotal {
            get { return m_GiveTotal; }
            set { m_GiveTotal = value; OnPropertyChanged("GiveTotal"); }
        }

        private string m_StrConsumptionTotal;
        /// <summary>
        /// Stored apart from ConsumptionTotal; setting one never updates the other.
        /// </summary>
        public string StrConsumptionTotal {
            get { return m_StrConsumptionTotal; }
            set { m_StrConsumptionTotal = value; OnPropertyChanged("StrConsumptionTotal");}
        }
        private string m_StrDiscountsTotal;
        /// <summary>
        /// Likewise independent of DiscountsTotal.
        /// </summary>
        public string StrDiscountsTotal {
            get { return m_StrDiscountsTotal; }
            set { m_StrDiscountsTotal = value; OnPropertyChanged("StrDiscountsTotal");}
        }
    }
}
