/*
 * Holds one purchase order header and its list of detail lines, raising a change notification
 * through the base class whenever either reference is replaced.
 */
using System.Collections.Generic;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Purchase
{
    /***
     * 采购单容器
     * */
    public class PurchasOrderItem : ViewModel.ViewModelBase
    {
        /***
         * 采购订单容器数据
         * */
        inv_purchase_stor _purchaseStorModel;
        public inv_purchase_stor PurchaseStorModel
        {
            get { return _purchaseStorModel; }
            set { 
                _purchaseStorModel = value;
                // Raised on every assignment, even when the same object is set again.
                OnPropertyChanged("PurchaseStorModel");
            }
        }




        /***
         * 采购订单明细数据
         * */
        List<inv_purchase_stor_item> _PurchaseStorItemList;
        public List<inv_purchase_stor_item> PurchaseStorItemList
        {
            get { return _PurchaseStorItemList; }
            set
            {
                // Only replacing the whole list notifies; adding or removing items in the existing
                // List does not.
                _PurchaseStorItemList = value;
                OnPropertyChanged("PurchaseStorItemList");
            }
        }
    }
}
