/*
 * Two bindable view models back a purchase stock-in form. PurchaseStorModelClass holds the order
 * header, a red-reversal flag and the list of detail records. DurchaseDetialItem holds one display
 * row. Every setter stores the new value and then calls OnPropertyChanged with the property name
 * as a literal, even when the value is unchanged. Both constructors call InitViewModel first.
 */
using System.Collections.Generic;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryReports
{
    /// <summary>
    /// 进货单
    /// </summary>
    public class PurchaseStorModelClass : ViewModelBase
    {
        /// <summary>
        /// 进货单
        /// </summary>
        private inv_purchase_stor _purchaseStorModel;

        public inv_purchase_stor PurchaseStorModel
        {
            get { return _purchaseStorModel; }
            set
            {
                _purchaseStorModel = value;
                // The string must match the property name exactly, or anything listening for
                // PurchaseStorModel gets no notice.
                this.OnPropertyChanged("PurchaseStorModel");
            }
        }

        public PurchaseStorModelClass()
        {
            this.InitViewModel();
            // Writing the field instead of IsFlag raises no notification during construction, and
            // every new order starts flagged true.
            this.is_flag = true;
        }

        private bool is_flag;

        /// <summary>
        /// 是否是红冲单
        /// </summary>
        public bool IsFlag
        {
            get { return is_flag; }
            set
            {
                is_flag = value;
                this.OnPropertyChanged("IsFlag");
            }
        }

        /// <summary>
        /// Starts null until assigned, and holds inv_purchase_stor_item records, not
        /// DurchaseDetialItem rows. Only replacing the list notifies; adding or removing items
        /// raises nothing, because List has no change events.
        /// </summary>
        private List<inv_purchase_stor_item> _deailItemModelList;

        /// <summary>
        /// 进货详细清单
        /// </summary>
        public List<inv_purchase_stor_item> DeailItemModelList
        {
            get { return _deailItemModelList; }
            set
            {
                _deailItemModelList = value;
                this.OnPropertyChanged("DeailItemModelList");
            }
        }
    }


    /// <summary>
    /// 进货单详细项
    /// </summary>
    public class DurchaseDetialItem : ViewModelBase
    {
        public DurchaseDetialItem()
        {
            // Runs before any property is set, so nothing is notified during construction.
            this.InitViewModel();
        }

        private int _index;

        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get { return _index; }
            set
            {
                // Nothing here assigns row numbers, so the code filling the rows must set each
                // Index.
                _index = value;
                this.OnPropertyChanged("Index");
            }
        }

        private string v_goods_no;

        /// <summary>
        /// 商品编码
        /// </summary>
        public string V_goods_no
        {
            get { return v_goods_no; }
            set
            {
                v_goods_no = value;
                this.OnPropertyChanged("V_goods_no");
            }
        }

        private string v_goods_info;

        /// <summary>
        /// 商品名称
        /// </summary>
        public string V_goods_info
        {
            get { return v_goods_info; }
            set
            {
                v_goods_info = value;
                this.OnPropertyChanged("V_goods_info");
            }
        }

        private string v_input_unit;

        /// <summary>
        /// 入库单位
        /// </summary>
        public string V_input_unit
        {
            get { return v_input_unit; }
            set
            {
                v_input_unit = value;
                this.OnPropertyChanged("V_input_unit");
            }
        }

        /// <summary>
        /// The quantity is kept as text, so nothing here parses or checks it.
        /// </summary>
        private string f_purchas_num;

        /// <summary>
        /// 采购数量
        /// </summary>
        public string F_purchas_num
        {
            get { return f_purchas_num; }
            set
            {
                f_purchas_num = value;
                this.OnPropertyChanged("F_purchas_num");
            }
        }


    }
}
