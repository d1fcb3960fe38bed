/*
 * Holds the amounts of one front-desk bill, the member record and the list of goods sold, as
 * properties that a WPF view can bind to. Each setter stores the value and then raises
 * OnPropertyChanged with the property's own name, so any bound control refreshes when a field is
 * assigned. No amount is derived from another here. A total such as YsMoney or TotalMoney changes
 * only when code assigns it, not when the parts it might add up from change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using ElmeVia.Modules.CheckoutManager;
using VallaNia.Models.Model;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.DoubleScreen
{
    /// <summary>
    // 账单表格模型类
    /// </summary>
    public class CheckInfoModel : VeltaVia.ViewModel.ViewModelBase
    {
        #region 前台账单数据对象

        #region 账单数据

        /// <summary>
        /// 账单消费
        /// </summary>
        private decimal itemMoney;
        /// <summary>
        /// Bound text updates only through this setter. Writing the field itemMoney directly would
        /// change the value without telling the view.
        /// </summary>
        public decimal ItemMoney
        {
            get
            {
                return itemMoney;
            }
            set
            {
                itemMoney = value;
                // The string passed here must match the property name exactly, or bindings to
                // ItemMoney will not refresh. The same holds for every setter below.
                this.OnPropertyChanged("ItemMoney");
            }
        }

        /// <summary>
        /// 房费
        /// </summary>
        private decimal roomMoney;
        public decimal RoomMoney
        {
            get
            {
                return roomMoney;
            }
            set
            {
                roomMoney = value;
                this.OnPropertyChanged("RoomMoney");
            }
        }

        /// <summary>
        /// 钟点费(续时费用)
        /// </summary>
        private decimal timeMoney;
        public decimal TimeMoney
        {
            get
            {
                return timeMoney;
            }
            set
            {
                timeMoney = value;
                this.OnPropertyChanged("TimeMoney");
            }
        }
        /// <summary>
        /// 丢失物品费
        /// </summary>
        private decimal plMoney;
        public decimal PlMoney
        {
            get
            {
                return plMoney;
            }
            set
            {
                plMoney = value;
                this.OnPropertyChanged("PlMoney");
            }
        }

        /// <summary>
        /// 服务费
        /// </summary>
        private decimal serveMoney;
        public decimal ServeMoney
        {
            get
            {
                return serveMoney;
            }
            set
            {
                serveMoney = value;
                this.OnPropertyChanged("ServeMoney");
            }
        }

        /// <summary>
        /// 其他费用
        /// </summary>
        private decimal leaseMoney;
        public decimal LeaseMoney
        {
            get
            {
                return leaseMoney;
            }
            set
            {
                leaseMoney = value;
                this.OnPropertyChanged("LeaseMoney");
            }
        }

        /// <summary>
        /// 赠送金额
        /// </summary>
        private decimal zsMoney;
        public decimal ZsMoney
        {
            get
            {
                return zsMoney;
            }
            set
            {
                // The setter raises the notification even when the new value equals the old one,
                // so assigning the same amount still makes bound controls re-read it.
                zsMoney = value;
                this.OnPropertyChanged("ZsMoney");
            }
        }
        /// <summary>
        /// 优惠金额
        /// </summary>
        private decimal yhMoney;
        public decimal YhMoney
        {
            get
            {
                return yhMoney;
            }
            set
            {
                yhMoney = value;
                this.OnPropertyChanged("YhMoney");
            }
        }
        /// <summary>
        /// 折扣金额
        /// </summary>
        private decimal zkMoney;
        public decimal ZkMoney
        {
            get
            {
                return zkMoney;
            }
            set
            {
                zkMoney = value;
                this.OnPropertyChanged("ZkMoney");
            }
        }

        /// <summary>
        ///抹零金额
        /// </summary>
        private decimal mlMoney;
        public decimal MlMoney
        {
            get
            {
                return mlMoney;
            }
            set
            {
                mlMoney = value;
                this.OnPropertyChanged("MlMoney");
            }
        }


        /// <summary>
        /// 减免房租
        /// </summary>
        private decimal jmRoomMoney;
        public decimal JmRoomMoney
        {
            get
            {
                return jmRoomMoney;
            }
            set
            {
                jmRoomMoney = value;
                this.OnPropertyChanged("JmRoomMoney");
            }
        }
        /// <summary>
        /// 会员信息
        /// </summary>
        private mem_data memData;
        public mem_data MemData
        {
            get
            {
                return memData;
            }
            set
            {
                // Replacing the whole mem_data object notifies the view. Changing members inside
                // the current object does not raise any notification from this class.
                memData = value;
                this.OnPropertyChanged("MemData");
            }
        }
        /// <summary>
        /// 应收金额
        /// </summary>
        private decimal ysMoney;
        public decimal YsMoney
        {
            get
            {
                return ysMoney;
            }
            set
            {
                // Nothing here keeps YsMoney in step with the charge and reduction fields. The
                // caller that fills this model must assign it after computing it.
                ysMoney = value;
                this.OnPropertyChanged("YsMoney");
            }
        }
        /// <summary>
        // 实收金额
        /// </summary>
        private decimal syMoney;
        public decimal SyMoney
        {
            get
            {
                return syMoney;
            }
            set
            {
                syMoney = value;
                this.OnPropertyChanged("SyMoney");
            }
        }

        /// <summary>
        /// 集中支付
        /// </summary>
        private decimal checkMoney;
        public decimal CheckMoney
        {
            get
            {
                return checkMoney;
            }
            set
            {
                checkMoney = value;
                this.OnPropertyChanged("CheckMoney");
            }
        }

        /// <summary>
        /// 总消费
        /// </summary>
        private decimal totalMoney;
        public decimal TotalMoney
        {
            get
            {
                return totalMoney;
            }
            set
            {
                totalMoney = value;
                this.OnPropertyChanged("TotalMoney");
            }
        }

        /// <summary>
        /// 当前商品列表数据列表
        /// </summary>
        private List<SellProductInfoModel> currentCommodityList;
        public List<SellProductInfoModel> CurrentCommodityList
        {
            get
            {
                return currentCommodityList;
            }
            set
            {
                // Only assigning a new list raises the notification. Adding to or removing from
                // the current List<SellProductInfoModel> raises none, because List<T> has no
                // change events, so a bound list keeps showing the old rows until a new list is
                // assigned.
                currentCommodityList = value;
                this.OnPropertyChanged("CurrentCommodityList");
            }
        }
        #endregion
        #endregion
    }
}
