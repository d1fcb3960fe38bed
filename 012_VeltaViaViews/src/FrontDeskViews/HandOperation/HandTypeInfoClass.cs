/*
 * A bindable record holding a hand type's identifier and name, paired count and amount figures for
 * paid bills, unpaid bills, open orders and yesterday's open orders, and one more count,
 * SyHandNumber. Each setter stores the value and then calls the inherited OnPropertyChanged with
 * its own property name, so any bound view refreshes. Setters do not check the value against the
 * current one, so assigning the same value still raises a notification. None of them validate
 * input: null names, negative counts and negative amounts are all stored as given.
 */
using System.Runtime.CompilerServices;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    public class HandTypeInfoClass : ViewModelBase
    {
        /// <summary>
        /// Null until assigned, because the constructor sets nothing; bound text shows empty until
        /// then.
        /// </summary>
        private string handTypeNo;

        private string handTypeName;

        /// <summary>
        /// The count fields are int and each is paired with a decimal amount field below it, for
        /// example PayBillNumber with PayBillMoney. The class never derives one from the other, so
        /// whoever fills it must keep each pair consistent.
        /// </summary>
        private int payBillNumber;

        private decimal payBillMoney;

        private int noPayBillNumber;

        private decimal noPayBillMoney;

        private int openOrderNumber;

        private decimal openOrderMoney;

        private int yesterdayOpenOrderNumber;

        private decimal yesterdayOpenOrderMoney;

        /// <summary>
        /// This is the only count with no matching decimal amount.
        /// </summary>
        private int syHandNumber;

        public string HandTypeNo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return handTypeNo;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The field is written before the notification, so a listener that reads
                // HandTypeNo during the event sees the new value.
                handTypeNo = value;
                // nameof keeps the notified name in step with the property if it is renamed. A
                // mismatched string would leave bindings showing stale data.
                OnPropertyChanged(nameof(HandTypeNo));
            }
        }

        public string HandTypeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return handTypeName;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                handTypeName = value;
                OnPropertyChanged(nameof(HandTypeName));
            }
        }

        public int PayBillNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return payBillNumber;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                payBillNumber = value;
                OnPropertyChanged(nameof(PayBillNumber));
            }
        }

        public decimal PayBillMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return payBillMoney;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                payBillMoney = value;
                // Amounts are decimal, so summing money figures elsewhere avoids binary
                // floating-point rounding.
                OnPropertyChanged(nameof(PayBillMoney));
            }
        }

        public int NoPayBillNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return noPayBillNumber;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                noPayBillNumber = value;
                OnPropertyChanged(nameof(NoPayBillNumber));
            }
        }

        public decimal NoPayBillMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return noPayBillMoney;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                noPayBillMoney = value;
                OnPropertyChanged(nameof(NoPayBillMoney));
            }
        }

        public int OpenOrderNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return openOrderNumber;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                openOrderNumber = value;
                OnPropertyChanged(nameof(OpenOrderNumber));
            }
        }

        public decimal OpenOrderMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return openOrderMoney;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                openOrderMoney = value;
                OnPropertyChanged(nameof(OpenOrderMoney));
            }
        }

        public int YesterdayOpenOrderNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return yesterdayOpenOrderNumber;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                yesterdayOpenOrderNumber = value;
                OnPropertyChanged(nameof(YesterdayOpenOrderNumber));
            }
        }

        public decimal YesterdayOpenOrderMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return yesterdayOpenOrderMoney;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                yesterdayOpenOrderMoney = value;
                OnPropertyChanged(nameof(YesterdayOpenOrderMoney));
            }
        }

        public int SyHandNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return syHandNumber;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                syHandNumber = value;
                // Every property follows this same store-then-notify order.
                OnPropertyChanged(nameof(SyHandNumber));
            }
        }

        /// <summary>
        /// Leaves all fields at their defaults: null strings and zero for every count and amount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandTypeInfoClass()
        {
        }
    }
}
