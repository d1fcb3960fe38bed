/*
 * Wraps one sale_plan_breaks record for display and adds three text labels, which the
 * reduction-plan window fills from the record's take-effect, type and mode numbers. Each setter
 * stores the value and raises OnPropertyChanged with the property's name as a literal string, so
 * renaming a property also means updating that string.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.ReductionPlan
{
    /// <summary>
    /// 减价实体类
    /// </summary>
    public class SalePlanBreakModelClass : ViewModelBase
    {
        /// <summary>
        /// The window passes this record to the edit dialog and reads its pk and v_name for detail
        /// lookup and deletion.
        /// </summary>
        private sale_plan_breaks planBreakModel;
        /// <summary>
        /// 实体类
        /// </summary>
        public sale_plan_breaks PlanBreakModel
        {
            get
            {
                return planBreakModel;
            }
            set
            {
                planBreakModel = value;
                this.OnPropertyChanged("PlanBreakModel");
            }
        }

        private string isTakeEffect;
        /// <summary>
        /// 是否生效
        /// </summary>
        public string IsTakeEffect
        {
            get
            {
                return isTakeEffect;
            }
            set
            {
                isTakeEffect = value;
                this.OnPropertyChanged("IsTakeEffect");
            }
        }

        /// <summary>
        /// This stays null when the record's type number matches none of the window's labels.
        /// </summary>
        private string breakType;
        /// <summary>
        /// 活动类型
        /// </summary>
        public string BreakType
        {
            get
            {
                return breakType;
            }
            set
            {
                breakType = value;
                this.OnPropertyChanged("BreakType");
            }
        }

        private string breakModel;
        /// <summary>
        /// 减价方式
        /// </summary>
        public string BreakModel
        {
            get
            {
                return breakModel;
            }
            set
            {
                breakModel = value;
                this.OnPropertyChanged("BreakModel");
            }
        }
    }
}
