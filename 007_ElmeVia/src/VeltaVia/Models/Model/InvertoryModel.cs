/*
 * Holds one line of a purchase stock count. It pairs a selected goods record, and a list of goods
 * to choose from, with system and counted quantities and with cost and retail prices and amounts.
 * Every property setter stores the value and then raises the base class's change notification, so
 * bound views refresh. The class does no arithmetic: differences and money totals keep whatever
 * value was last assigned, zero by default, until a caller sets them.
 */
using System;
using System.Collections.ObjectModel;
using VallaNia.Models.Model;
using GarviTro;


namespace VeltaVia.Models.Model
{
    /// <summary>
    /// 采购盘点数据模型
    /// </summary>
    public class InvertoryModel : ViewModelBase
    {

        /// <summary>
        /// Backing fields; profitMone backs ProfitMoney and retailMony backs RetailMoney, so edits
        /// to those properties must use these spellings.
        /// </summary>
        private int pk;
        /// <summary>
        /// currentGoods and goodspk are held separately; setting CurrentGoods does not update
        /// Goodspk, and setting Goodspk does not update CurrentGoods.
        /// </summary>
        private base_goods_info currentGoods;
        private ObservableCollection<base_goods_info> goodsDataSource;
        /// <summary>
        /// Quantities and money use decimal, which keeps amounts free of binary floating-point
        /// rounding.
        /// </summary>
        private decimal sysNumber;
        private decimal invertoryNumber;
        private decimal costPrice;
        private decimal profitNumber;
        private decimal costMoney;
        private decimal profitMone;
        private decimal retailPrice;
        private decimal retailMony;
        private string inventoryNo;
        private string guid;
        private int goodspk;
        /// <summary>
        /// 商品信息
        /// </summary>
        public base_goods_info CurrentGoods
        {
            get
            {
                return currentGoods;
            }
            set
            {
                currentGoods = value;
                OnPropertyChanged(nameof(CurrentGoods));
            }
        }
        /// <summary>
        /// 数据源
        /// </summary>
        public ObservableCollection<base_goods_info> GoodsDataSource
        {
            get
            {
                return goodsDataSource;
            }
            // Replacing the whole collection raises this notification. Adding or removing items in
            // the existing collection raises the collection's own change events instead, not this
            // one.
            set
            {
                goodsDataSource = value;
                // The name is a string literal rather than nameof, so renaming the property means
                // editing this string as well, or bound views will stop seeing updates.
                OnPropertyChanged("GoodsDataSource");
            }
        }
        /// <summary>
        /// 系统数量
        /// </summary>
        public decimal SysNumber
        {
            get
            {
                return sysNumber;
            }
            set
            {
                sysNumber = value;
                OnPropertyChanged(nameof(SysNumber));
            }
        }
        /// <summary>
        /// 盘点数量
        /// </summary>
        public decimal InvertoryNumber
        {
            get
            {
                return invertoryNumber;
            }
            // Setting the counted quantity does not recompute ProfitNumber or any of the money
            // values.
            set
            {
                invertoryNumber = value;
                OnPropertyChanged(nameof(InvertoryNumber));
            }
        }
        /// <summary>
        /// 盘点盈利数量
        /// </summary>
        public decimal ProfitNumber
        {
            get
            {
                return profitNumber;
            }
            set
            {
                profitNumber = value;
                OnPropertyChanged(nameof(ProfitNumber));
            }
        }
        /// <summary>
        /// 进价
        /// </summary>
        public decimal CostPrice
        {
            get
            {
                return costPrice;
            }
            set
            {
                costPrice = value;
                OnPropertyChanged(nameof(CostPrice));
            }
        }
        /// <summary>
        /// 进价金额
        /// </summary>
        public decimal CostMoney
        {
            get
            {
                return costMoney;
            }
            set
            {
                costMoney = value;
                OnPropertyChanged(nameof(CostMoney));
            }
        }
        /// <summary>
        /// 盘点的盈利金额
        /// </summary>
        public decimal ProfitMoney
        {
            get
            {
                return profitMone;
            }
            set
            {
                // The value goes into the profitMone field, but the notification uses the name
                // ProfitMoney, which is the name bindings see.
                profitMone = value;
                OnPropertyChanged(nameof(ProfitMoney));
            }
        }
        /// <summary>
        /// 售价
        /// </summary>
        public decimal RetailPrice
        {
            get
            {
                return retailPrice;
            }
            set
            {
                retailPrice = value;
                OnPropertyChanged(nameof(RetailPrice));
            }
        }
        /// <summary>
        /// 售价金额
        /// </summary>
        public decimal RetailMoney
        {
            get
            {
                return retailMony;
            }
            set
            {
                retailMony = value;
                OnPropertyChanged(nameof(RetailMoney));
            }
        }
        /// <summary>
        /// 盘点编号
        /// </summary>
        public string InventoryNo
        {
            get
            {
                return inventoryNo;
            }
            set
            {
                inventoryNo = value;
                OnPropertyChanged(nameof(InventoryNo));
            }
        }
        /// <summary>
        /// 唯一标记
        /// </summary>
        public string Guid
        {
            get
            {
                return guid;
            }
            set
            {
                guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }
        /// <summary>
        /// 商品主键
        /// </summary>
        public int Goodspk
        {
            get
            {
                return goodspk;
            }
            set
            {
                goodspk = value;
                OnPropertyChanged(nameof(Goodspk));
            }
        }
        /// <summary>
        /// 自增长主键
        /// </summary>
        public int Pk
        {
            // Pk is this row's own key, separate from Goodspk, which identifies the goods.
            get
            {
                return pk;
            }
            set
            {
                pk = value;
                OnPropertyChanged(nameof(Pk));
            }
        }

    }
}
