/*
 * Shows a dialog that lists package items in a grid and records in HasConfirmed whether the user
 * pressed OK or Enter, for the caller to read after the window closes. The item list is kept in a
 * static field, so every instance shares it and the most recent constructor call decides what is
 * shown. PackageItemInfo rows notify the grid when the enabled flag or the two counts change.
 * Leaving an edit box caps the remaining count at the use count.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Common;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// InformationWindow.xaml 的互动逻辑
    /// </summary>
    public partial class InformationWindow : WindowBase
    {
        /// <summary>
        /// Static, so every InformationWindow shares it. The constructor assigns it and
        /// Window_Loaded binds it.
        /// </summary>
        public static List<PackageItemInfo> memGoodList;
        private List<VallaNia.Models.Model.SellProductInfoModel> _sellProductList;
        public InformationWindow(List<PackageItemInfo> memList, List<VallaNia.Models.Model.SellProductInfoModel> sellproductList)
        {
            this._sellProductList = null;
            InitializeComponent();
            memGoodList = memList;
            this._sellProductList = sellproductList;
        }
        /// <summary>
        /// Stays false when the window is closed through Cancel or the title bar. Only btnOK_Click
        /// sets it to true.
        /// </summary>
        public bool HasConfirmed = false;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding happens on Loaded rather than in the constructor, so the grid shows whatever
            // list the static field holds at that moment.
            dataGridGiveItem.ItemsSource = memGoodList;
        }

        private void CancleInput_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            HasConfirmed = true;
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // btnOK_Click does not read its arguments, so passing null to it works.
                btnOK_Click(null, null);
            }
        }
        /// <summary>
        /// Works on the grid's selected row, not on the box that lost focus, and does nothing when
        /// no row is selected. For example, SyCount 5 with UseCount 3 becomes 3, and a SyCount
        /// already at or below UseCount is left as it is.
        /// </summary>
        private void Packagebox_LostFocus(object sender, RoutedEventArgs e)
        {
            PackageItemInfo item = this.dataGridGiveItem.SelectedItem as PackageItemInfo;
            if (item == null)
            {
                return;
            }
            if (item.SyCount > item.UseCount)
            {
                item.SyCount = item.UseCount;
            }
        }
    }

    public class PackageItemInfo : ViewModelBase
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private mem_items_time_data _Memtimedata;
        private bool _Isenabled;
        private int _UseCount;
        private int _SyCount;

        /// <summary>
        /// Raises no change notification, so replacing it after binding does not refresh the grid.
        /// </summary>
        public mem_items_time_data Memtimedata
        {
            get
            {
                return _Memtimedata;
            }
            set
            {
                _Memtimedata = value;
            }
        }
        public bool Isenabled
        {
            get
            {
                return _Isenabled;
            }
            set
            {
                _Isenabled = value;
                this.OnPropertyChanged("Isenabled");
            }
        }

        public int UseCount
        {
            get
            {
                return _UseCount;
            }
            set
            {
                _UseCount = value;
                this.OnPropertyChanged("UseCount");
            }
        }
        public int SyCount
        {
            get
            {
                return _SyCount;
            }
            set
            {
                _SyCount = value;
                this.OnPropertyChanged("SyCount");
            }
        }
        public PackageItemInfo()
        {
            // Writes the field directly, so no notification is raised during construction.
            _Isenabled = false;
        }
    }
}
