/*
 * Pairs one staff marketing record with display text for its card type, so a grid row can show
 * both. The window in this document fills CardType from the record's numeric card type.
 */
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    public class MemberMarketStaffModelBase : VeltaVia.ViewModel.ViewModelBase
    {
        private mem_market_staff_record _MemMarketStaffModel;
        /// <summary>
        /// 会员储蓄实体类
        /// </summary>
        public mem_market_staff_record MemMarketStaffModel
        {
            get { return _MemMarketStaffModel; }
            set
            {
                _MemMarketStaffModel = value;
                OnPropertyChanged("MemMarketStaffModel");
            }
        }

        /// <summary>
        /// Stays null when the record's card type matches none of the three codes, because the
        /// switch that fills it has no default branch.
        /// </summary>
        private string _CardType;
        /// <summary>
        /// 卡类型，（0：会员卡，1：计次卡 ，2：、储值卡）
        /// </summary>
        public string CardType
        {
            get { return _CardType; }
            set
            {
                _CardType = value;
                OnPropertyChanged("CardType");
            }
        }

        public MemberMarketStaffModelBase() { }
    }
}
