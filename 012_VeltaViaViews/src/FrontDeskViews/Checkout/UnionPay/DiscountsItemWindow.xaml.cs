/*
 * Lets the cashier set discounts on the current sale, either per line or per category, and returns
 * the edited rows through delegateDiscountsMethod. InitShowItemsDiscounts builds one
 * SelectItemDiscounts row for each eligible line in CommodityManger.CurrentCommodityList. It also
 * groups Type 0 and Type 1 lines into zklx by ItemType. InitShowTypeDiscounts reads only zklx, so
 * the item view must be built first to fill it. The two radio buttons switch views by rebuilding
 * SellProductInfoList from scratch, so row edits are lost on a switch. Edits on the selected row
 * keep Discount and AfterDiscountPrice linked as a percentage of Price.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using FenteTia.Controls;
using FenteTia.Controls.DataGrids;
using FenteTia.Template;
using CalneZa.UI;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using VallaNia.Models.Model;
using VeltaVia.Views.FrontDeskViews.Checkout;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// DiscountsItemWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DiscountsItemWindow : WindowBase
    {
        public ObservableCollection<SelectItemDiscounts> sellProductInfoList;

        public SelectItemDiscounts selectSellProductInfo;

        /// <summary>
        /// Maps ItemType, as a string key, to the eligible sale lines of that type;
        /// InitShowItemsDiscounts fills it and InitShowTypeDiscounts reads it.
        /// </summary>
        private Dictionary<string, List<SellProductInfoModel>> zklx;

        public ObservableCollection<SelectItemDiscounts> SellProductInfoList
        {
            get { return sellProductInfoList; }
            set
            {
                sellProductInfoList = value;
                base.OnPropertyChanged("SellProductInfoList");
            }
        }

        public SelectItemDiscounts SelectSellProductInfo
        {
            get { return selectSellProductInfo; }
            set
            {
                selectSellProductInfo = value;
                base.OnPropertyChanged("SelectSellProductInfo");
            }
        }



        /// <summary>
        /// Callback that receives the rows on confirm; if it is null, confirm only closes the
        /// window.
        /// </summary>
        public Action<List<SelectItemDiscounts>> delegateDiscountsMethod;

        public DiscountsItemWindow()
        {
            this.sellProductInfoList = new ObservableCollection<SelectItemDiscounts>();
            this.zklx = new Dictionary<string, List<SellProductInfoModel>>();
            this.delegateDiscountsMethod = null;

            this.InitializeComponent();

            // Setting the window as its own DataContext makes bindings resolve against
            // SellProductInfoList and SelectSellProductInfo.
            this.DataContext = this;
        }



        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.tzxRadioButtonItemsDis.IsChecked = true;
            this.tzxRadioButtonTypeDic.IsChecked = false;
            this.InitShowItemsDiscounts();
        }




        private void InitShowItemsDiscounts()
        {
            // Both collections are reset so that repeated calls, one per switch back to the item
            // view, do not duplicate rows or group entries.
            this.zklx.Clear();
            this.SellProductInfoList.Clear();
            if (CommodityManger.CurrentCommodityList == null || CommodityManger.CurrentCommodityList.Count == 0)
            {
                return;
            }

            List<SellProductInfoModel> templist = null;


            foreach (SellProductInfoModel item in CommodityManger.CurrentCommodityList)
            {
                // Only lines with Status 0 and no VTradeNo are kept, and a line with
                // I_item_list_type 2 is always skipped.
                if (!(item.Status == 0 && string.IsNullOrEmpty(item.VTradeNo)) || item.I_item_list_type == 2)
                {
                    continue;
                }

                string no = "";
                if (item.SelectAllProductInfo != null)
                {
                    no = item.SelectAllProductInfo.No;

                    // The type value selects the cast for Productinfo. If the cast fails and
                    // yields null, the line stays eligible.
                    if (item.SelectAllProductInfo.type == 0)
                    {
                        GarviTro.base_server_item_info productInfo = item.SelectAllProductInfo.Productinfo as GarviTro.base_server_item_info;
                        if (productInfo != null && productInfo.i_rebate_sale == 0)
                        {
                            continue;   //不允许折扣类型
                        }
                    }
                    else if (item.SelectAllProductInfo.type == 1)
                    {
                        GarviTro.base_goods_info productInfo = item.SelectAllProductInfo.Productinfo as GarviTro.base_goods_info;
                        // Goods are also excluded when their price differs from f_retail_price
                        // while Discount is still 100, for example retail 20 sold at 15.
                        if (productInfo != null && (productInfo.i_rebate_sale == 0 || (item.Price != productInfo.f_retail_price && item.Discount == 100)))
                        {
                            continue;   //不允许折扣类型
                        }
                    }
                    else if (item.SelectAllProductInfo.type == 2)
                    {
                        GarviTro.sale_package_data productInfo = item.SelectAllProductInfo.Productinfo as GarviTro.sale_package_data;
                        if (productInfo != null && productInfo.i_checkout_coupons_flag == 0)
                        {
                            continue;   //不允许折扣类型
                        }
                    }
                }

                // Only Type 0 and Type 1 lines feed the category grouping; lines of other types
                // still get an item row below.
                if (item.Type == 0 || item.Type == 1)
                {
                    if (!this.zklx.ContainsKey(item.ItemType.ToString()))
                    {
                        templist = new List<SellProductInfoModel>();
                        this.zklx.Add(item.ItemType.ToString(), templist);
                    }
                    else
                    {
                        templist = this.zklx[item.ItemType.ToString()];
                    }

                    templist.Add(item);

                }

                SelectItemDiscounts temp = new SelectItemDiscounts();
                temp.Pk = item.Pk;
                temp.No = no;
                temp.Name = item.Name;
                temp.AfterDiscountPrice = item.AfterDiscountPrice;
                temp.Discount = item.Discount;
                temp.DisType = 0;
                temp.Guid = item.Guid;
                // Price holds the line total, for example 3 × 12.50 = 37.50, while
                // AfterDiscountPrice is copied from the line unchanged; DisType 0 marks a per-item
                // row.
                temp.Price = item.Quantity * item.Price;
                temp.Quantity = item.Quantity;
                this.SellProductInfoList.Add(temp);
            }
        }


        private void InitShowTypeDiscounts()
        {
            // zklx is not cleared here, so the categories reflect the last item-view build.
            this.SellProductInfoList.Clear();
            if (this.zklx.Count == 0)
            {
                return;
            }

            GarviTro.base_goods_type gtinfo = null;
            List<SellProductInfoModel> templist = null;
            foreach (string key in this.zklx.Keys)
            {
                // The key is parsed back to an int to look up the goods type; keys with no
                // matching type produce no row.
                gtinfo = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModel(QuaviNex.Common.ToolsFunction.stringToInt(key));
                if (gtinfo == null)
                {
                    continue;
                }

                templist = this.zklx[key];
                SelectItemDiscounts temp = new SelectItemDiscounts();
                temp.Pk = gtinfo.pk;
                temp.No = gtinfo.v_no;
                temp.Name = gtinfo.v_name;
                // Both price fields start at the category total, for example 2 × 10 + 1 × 5 = 25,
                // with Discount 100, so each category row starts undiscounted; DisType 1 and an
                // empty Guid mark it as a category row.
                temp.AfterDiscountPrice = templist.Sum(e => e.Quantity * e.Price);
                temp.Discount = 100;
                temp.DisType = 1;
                temp.Guid = "";
                temp.Price = templist.Sum(e => e.Quantity * e.Price);
                temp.Quantity = templist.Sum(e => e.Quantity);
                this.SellProductInfoList.Add(temp);
            }
        }



        private void TzxRadioButtonItemsDis_Checked(object sender, RoutedEventArgs e)
        {
            this.tzxRadioButtonTypeDic.IsChecked = false;
            this.InitShowItemsDiscounts();
        }



        private void TzxRadioButtonTypeDic_Checked(object sender, RoutedEventArgs e)
        {
            this.tzxRadioButtonItemsDis.IsChecked = false;
            this.InitShowTypeDiscounts();
        }



        private void KeyboardBoard_ConfirmClick(object sender, RoutedEventArgs e)
        {
            // With no rows, confirm does nothing and the window stays open.
            if (this.SellProductInfoList == null || this.SellProductInfoList.Count == 0)
            {
                return;
            }

            if (this.delegateDiscountsMethod != null)
            {
                // ToList gives the callback its own list, though it holds the same row objects
                // shown in the grid.
                List<SelectItemDiscounts> tempSell = this.SellProductInfoList.ToList();
                this.delegateDiscountsMethod(tempSell);
            }

            this.Close();
        }



        private void KeyboardBoard_ClearClick(object sender, RoutedEventArgs e)
        {
            if (this.SelectSellProductInfo == null)
            {
                return;
            }

            //当前清空操作的意义是：
            //当用户打开折扣窗口时输入的折扣值不为100，
            //所以设置为100，使显示能够正常显示。
            //并不真正的清空。
            this.SelectSellProductInfo.Discount = 100;
        }



        private void Discount_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.SelectSellProductInfo == null)
            {
                return;
            }

            // AfterDiscountPrice = Price × Discount / 100, for example 37.50 × 80 / 100 = 30.00;
            // the zero check only skips a division that could not change zero.
            this.SelectSellProductInfo.AfterDiscountPrice = this.SelectSellProductInfo.Price * this.SelectSellProductInfo.Discount;

            if (this.SelectSellProductInfo.AfterDiscountPrice != 0)
            {
                this.SelectSellProductInfo.AfterDiscountPrice = this.SelectSellProductInfo.AfterDiscountPrice / 100;
            }
        }



        private void AfterDiscountPrice_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.SelectSellProductInfo == null)
            {
                return;
            }

            // A zero Price is skipped because the discount below divides by it.
            if (this.SelectSellProductInfo.Price == 0)
            {
                return;
            }

            // This is the inverse of Discount_TextChanged: Discount = AfterDiscountPrice / Price ×
            // 100, for example 30 / 37.50 × 100 = 80.
            this.SelectSellProductInfo.Discount = this.SelectSellProductInfo.AfterDiscountPrice / this.SelectSellProductInfo.Price * 100;
        }
    }
}
