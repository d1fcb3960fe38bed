/*
 * Shows a member's data and a display string for how long the membership is valid. Setting
 * MemberData recomputes MemberYXDate first, so both bound values change together. The control is
 * its own DataContext, so XAML bindings resolve against these properties.
 */
using GarviTro;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.FastConsumption
{
    /// <summary>
    /// Interaction logic for FastConsumptionUCtrl.xaml
    /// </summary>
    public partial class FastConsumptionUCtrl : UserControl, INotifyPropertyChanged
    {
        #region 属性
        /// <summary>
        /// Setter rules: a null member gives an empty date text. An i_qyyxq of 0 gives "无限制". Any
        /// other value formats t_youxiao_time as a zero-padded year-month-day string.
        /// </summary>
        public mem_data MemberData
        {
            get => _MemberData;
            set
            {
                _MemberData = value;
                if (_MemberData == null)
                {
                    MemberYXDate = "";
                }
                else
                {
                    if (_MemberData.i_qyyxq == 0)
                    {
                        MemberYXDate = "无限制";
                    }
                    else
                    {
                        MemberYXDate = _MemberData.t_youxiao_time.Value.ToString("yyyy-MM-dd");
                    }
                }

                RaisePropertyChanged(nameof(MemberData));
            }
        }
        private mem_data _MemberData = null;


        public string MemberYXDate { get => _MemberYXDate; set { _MemberYXDate = value; RaisePropertyChanged(nameof(MemberYXDate)); } }
        private string _MemberYXDate = "";
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raising with no subscribers is a no-op because of the null check.
        /// </summary>
        private void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        public FastConsumptionUCtrl()
        {
            InitializeComponent();
            this.DataContext = this;
        }
    }
}
