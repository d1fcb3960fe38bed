/*
 * A view-model for one card-reissue payment record. Each property setter stores the value and then
 * raises a change notification with the property's own name, so bound controls refresh. All the
 * string fields start as empty strings except _v_no, which starts as null.
 */
using System;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports

{
    /// <summary>
    /// 补卡的记录 业务Model
    /// </summary>
    public class MemHandleCardPayRecord:ViewModel.ViewModelBase
    {
        /// <summary>
        /// No initializer here, so v_no stays null until it is set.
        /// </summary>
        private string _v_no;
        public string v_no
        {
            get { return _v_no; }
            set
            {
                _v_no = value;
                // The string passed to OnPropertyChanged must match the property name exactly, or
                // bindings on this property will not refresh.
                OnPropertyChanged("v_no");
            }
        }


        private string _v_name = "";
        public string v_name
        {
            get { return _v_name; }
            set
            {
                _v_name = value;
                OnPropertyChanged("v_name");
            }
        }


        private string _v_card_no = "";
        public string v_card_no
        {
            get { return _v_card_no; }
            set
            {
                _v_card_no = value;
                OnPropertyChanged("v_card_no");
            }
        }


        private string _v_hy_lx_name = "";
        public string v_hy_lx_name
        {
            get { return _v_hy_lx_name; }
            set
            {
                _v_hy_lx_name = value;
                OnPropertyChanged("v_hy_lx_name");
            }
        }


        /// <summary>
        /// This backing field is public, so code that assigns _t_create_time directly changes the
        /// value without raising the t_create_time notification. A null value means there is no
        /// creation time.
        /// </summary>
        public DateTime? _t_create_time;
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set
            {
                _t_create_time = value;
                OnPropertyChanged("t_create_time");
            }
        }


        /// <summary>
        /// The money amount is a decimal and defaults to 0 until it is set.
        /// </summary>
        private decimal _f_card_pay_money;
        public decimal f_card_pay_money
        {
            get { return _f_card_pay_money; }
            set
            {
                _f_card_pay_money = value;
                OnPropertyChanged("f_card_pay_money");
            }
        }


        private string _v_card_pay_kind = "";
        public string v_card_pay_kind
        {
            get { return _v_card_pay_kind; }
            set
            {
                _v_card_pay_kind = value;
                OnPropertyChanged("v_card_pay_kind");
            }
        }


        private string _v_operator_name = "";
        public string v_operator_name
        {
            get { return _v_operator_name; }
            set
            {
                _v_operator_name = value;
                OnPropertyChanged("v_operator_name");
            }
        }


        private string _v_remark = "";
        public string v_remark
        {
            get { return _v_remark; }
            set
            {
                _v_remark = value;
                OnPropertyChanged("v_remark");
            }
        }
    }
}
