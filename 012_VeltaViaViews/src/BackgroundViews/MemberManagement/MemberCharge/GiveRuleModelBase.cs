/*
 * Holds one gift rule record for data binding, plus two flags that describe how the gift is
 * applied. Each setter stores the new value and then raises a change notification under the
 * property's own name. There is no equality check, so bound views are notified even when the same
 * value is assigned again.
 */
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    public class GiveRuleModelBase : VeltaVia.ViewModel.ViewModelBase
    {
        private mem_given_rules _GivenRuleModel;
        /// <summary>
        /// 赠送规则
        /// </summary>
        public mem_given_rules GivenRuleModel
        {
            get { return _GivenRuleModel; }
            set
            {
                _GivenRuleModel = value;
                OnPropertyChanged("GivenRuleModel");
            }
        }

        /// <summary>
        /// Starts at 0, the first of the two modes listed in the summary below.
        /// </summary>
        private int _IsMoneyRate = 0;
        /// <summary>
        /// 是否是金额赠送 0：按已支付赠送， 1：按账户金额赠送
        /// </summary>
        public int IsMoneyRate
        {
            get { return _IsMoneyRate; }
            set
            {
                _IsMoneyRate = value;
                OnPropertyChanged("IsMoneyRate");
            }
        }

        private bool _IsShowEndMoney;
        /// <summary>
        /// 是否是充值后才赠送，是：true ,否：false
        /// </summary>
        public bool IsShowEndMoney
        {
            get { return _IsShowEndMoney; }
            set
            {
                _IsShowEndMoney = value;
                OnPropertyChanged("IsShowEndMoney");
            }
        }


        /// <summary>
        /// Assigns through the property rather than the field, so construction itself raises one
        /// notification for IsShowEndMoney.
        /// </summary>
        public GiveRuleModelBase() { IsShowEndMoney = false; }
    }
}
