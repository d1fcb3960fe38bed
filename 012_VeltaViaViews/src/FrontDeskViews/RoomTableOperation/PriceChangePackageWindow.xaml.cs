/*
 * Lets the user edit the total money of one prestored package item, and saves it through
 * BillsManager when the item's i_op_status is nonzero. The caller must set packageItemInfor before
 * the window loads. Window_Loaded fills the fields from that item and loads the prestored items
 * whose v_relevance_key matches its v_dishes_key into PrestoreItemList.
 */
using System.Linq;
using System.Collections.Generic;
using FenteTia.Template;
using GarviTro.Common;
using GarviTro.BLL.BillsManagement;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation
{
    /// <summary>
    /// PriceChangePackageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PriceChangePackageWindow : WindowBase
    {
        private List<bill_prestore_item> m_prestoreItemList;
        /// <summary>
        /// The setter raises a change notification so that bindings refresh when Window_Loaded
        /// assigns the filtered list.
        /// </summary>
        public List<bill_prestore_item> PrestoreItemList
        {
            get { return m_prestoreItemList; }
            set
            {
                m_prestoreItemList = value;
                this.OnPropertyChanged("PrestoreItemList");
            }
        }

        public PriceChangePackageWindow()
        {
            this.InitializeComponent();
        }
        public bill_prestore_item packageItemInfor { get; set; }


        private void Button_Yes_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Whitespace-only input counts as empty. If the user declines the zero-price prompt,
            // the method returns, the window stays open and the item is left unchanged.
            if (string.IsNullOrEmpty(packageMoney.Text.Trim()))
            {
                if (!MessageBoxHelper.Show("当前设置的打包价格为空，是否将打包价格设置为 0 ", "是否："))
                {
                    return;
                }
                // Both branches convert the untrimmed text.
                packageItemInfor.f_total_money = DataExtensions.ConvertStringToDecimal(this.packageMoney.Text);
            }
            else
            {

                packageItemInfor.f_total_money = DataExtensions.ConvertStringToDecimal(this.packageMoney.Text);
            }
            // With i_op_status 0, the new total is set only on the object the caller passed in and
            // is not written through BillsManager.
            if (packageItemInfor.i_op_status != 0)
            {
                BillsManager.Instance.UpdatePrestoreItem(packageItemInfor);
            }
            this.Close();
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.packageBillNo.Text = packageItemInfor.v_bills_no;
            this.packageNumber.Text = packageItemInfor.f_amount.ToString();
            this.packageName.Text = packageItemInfor.v_item_name;
            this.packageMoney.Text = packageItemInfor.f_total_money.ToString();
            List<bill_prestore_item> priceStoreList = BillsManager.Instance.GetPrestoreItemModelList();

            if (priceStoreList != null)
            {
                this.PrestoreItemList = priceStoreList.Where(item => item.v_relevance_key == packageItemInfor.v_dishes_key).ToList();

            }

            this.packageMoney.Focus();
            // Placing the caret after the existing value lets the user edit the end of the price
            // right away.
            this.packageMoney.SelectionStart = this.packageMoney.Text.Length;
        }
    }
}
