/*
 * A user control that exposes one member record as a bindable property. It raises PropertyChanged
 * whenever the record is replaced and sets itself as its own DataContext, so its XAML bindings
 * resolve against MemberData.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.CommodityExpend
{
    /// <summary>
    /// MemberQueryUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MemberQueryUCtrl : UserControl, INotifyPropertyChanged
    {
        private mem_data m_MemberData;

        public mem_data MemberData
        {
            get { return m_MemberData; }
            // Notifies on every assignment, even when the value is the same, so bound controls
            // refresh.
            set { m_MemberData = value; Notify(nameof(MemberData)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;//数据更改通知
        void Notify(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public MemberQueryUCtrl()
        {
            m_MemberData = null;

            InitializeComponent();

            // Set after InitializeComponent so bindings declared in XAML pick up this control as
            // their source.
            this.DataContext = this;
        }

        private void MemberQueryUCtrl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
