/*
 * Holds one editable line of a room's stored order for display and editing: a bill_prestore_item
 * entity reference next to flat copies of its item, price, staff, time and bill details. Every
 * public property has the same shape, a private backing field plus a setter that stores the value
 * and then calls OnPropertyChanged from ViewModelBase with the property's own name. No setter
 * compares old and new values, validates input or updates a related property. Paired values, such
 * as a decimal price and its string form, therefore only agree if the caller sets both.
 */
using System.Collections.Generic;
using VallaNia.Models.Model;
using GarviTro;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// 房间暂存点单修改模型
    /// </summary>
    public class PrestoreItemModel : ViewModelBase
    {
        /// <summary>
        /// 点单暂存表实体
        /// </summary>
        bill_prestore_item billPrestoreItem;
        /// <summary>
        /// 项目名称
        /// </summary>
        string itemName;
        /// <summary>
        /// 项目编号
        /// </summary>
        string itemNo;
        /// <summary>
        /// 手牌号
        /// </summary>
        string handNo;
        /// <summary>
        /// 点钟编号
        /// </summary>
        string spNo;
        /// <summary>
        /// 项目类别名称
        /// </summary>
        string itemTypeName;
        /// <summary>
        /// 原价
        /// </summary>
        decimal itemOldPrice;
        /// <summary>
        /// 变动金额
        /// </summary>
        decimal itemModifyPrice;
        /// <summary>
        /// 变动金额#
        /// </summary>
        string itemModifyPriceStr;
        /// <summary>
        /// 项目数量
        /// </summary>
        decimal itemAmount;
        /// <summary>
        /// 项目积分
        /// </summary>
        decimal itemIntegral;
        /// <summary>
        /// 折扣
        /// </summary>
        decimal itemDiscount;
        /// <summary>
        /// Backing field for ItemTotalPrice. The decimal total and ItemTotalPriceStr are stored
        /// independently, and nothing here derives either one from ItemOldPrice, ItemModifyPrice,
        /// ItemAmount or ItemDiscount.
        /// </summary>
        decimal itemTotalPrice;
        /// <summary>
        /// 总额#
        /// </summary>
        string itemTotalPriceStr;
        /// <summary>
        /// 支付状态
        /// </summary>
        string itemPayStatue;
        /// <summary>
        /// 销售人
        /// </summary>
        string itemSalesman;
        /// <summary>
        /// 服务人编号
        /// </summary>
        string itemWaiterNo;
        /// <summary>
        /// 服务员
        /// </summary>
        string itemWaiter;
        /// <summary>
        /// 技师状态
        /// </summary>
        string itemWaiterStatus;
        /// <summary>
        /// 点单备注
        /// </summary>
        string itemRemark;
        /// <summary>
        /// 佣金人员列表
        /// </summary>
        List<emp_staff_info> staffModelList;
        /// <summary>
        /// 点单服务员编号
        /// </summary>
        string itemWaiterPK;
        /// <summary>
        /// Backing field for uServerTime, kept as an int while ServicesDuration is a string; the
        /// class does no conversion between them, so each must be set on its own.
        /// </summary>
        int serverTime;
        /// <summary>
        /// 项目时长
        /// </summary>
        string servicesDuration;
        /// <summary>
        /// 下单时间
        /// </summary>
        string placeOrderTime;
        /// <summary>
        /// 项目时间
        /// </summary>
        string itemTime;
        /// <summary>
        /// 未选中状态
        /// </summary>
        string itemNoWaiterStatus;
        /// <summary>
        /// 账单号
        /// </summary>
        string billNo;
        /// <summary>
        /// 账单来源
        /// </summary>
        string billColor;
        /// <summary>
        /// 操作人
        /// </summary>
        string operatorName;
        /// <summary>
        /// 隐藏房费
        /// </summary>
        string hideRoomMoney;

        /// <summary>
        /// 佣金员工姓名#
        /// </summary>
        string commissionStaffNameStr;
        /// <summary>
        /// 佣金员工姓名
        /// </summary>
        string commissionStaffName;

        /// <summary>
        /// 佣金员工姓名#
        /// </summary>
        public string CommissionStaffNameStr
        {
            // Returns the stored string as is; it stays null until a caller assigns it, since the
            // field has no initializer.
            get { return commissionStaffNameStr; }
            set
            {
                // The value is stored before the notification below, so anything that reacts to
                // the notification reads the new value.
                commissionStaffNameStr = value;
                // This fires on every assignment, even when the same value is assigned again,
                // because the setter has no equality check.
                OnPropertyChanged("CommissionStaffNameStr");
            }
        }
        /// <summary>
        /// 佣金员工姓名
        /// </summary>
        public string CommissionStaffName
        {
            get { return commissionStaffName; }
            set
            {
                commissionStaffName = value;
                // The compiler does not check this literal against the property name, so renaming
                // the property would leave this call reporting the old name.
                OnPropertyChanged("CommissionStaffName");
            }
        }
        /// <summary>
        /// HideRoomMoney is free text; no value is checked or interpreted here, it is only stored
        /// and reported.
        /// </summary>
        public string HideRoomMoney 
        {
            get { return hideRoomMoney; }
            set
            {
                hideRoomMoney = value;
                OnPropertyChanged("HideRoomMoney");
            }
        }
        /// <summary>
        /// 操作人
        /// </summary>
        public string OperatorName
        {
            get { return operatorName; }
            set
            {
                operatorName = value;
                // Any string is accepted, including null or empty; no lookup of the operator takes
                // place.
                OnPropertyChanged("OperatorName");
            }
        }
        /// <summary>
        /// 账单号
        /// </summary>
        public string BillNo
        {
            get { return billNo; }
            set
            {
                billNo = value;
                OnPropertyChanged("BillNo");
            }
        }
        /// <summary>
        /// 账单来源
        /// </summary>
        public string BillColor
        {
            get { return billColor; }
            set
            {
                billColor = value;
                // BillColor is documented as the bill's source but stored as a plain string; no
                // mapping from source to colour happens in this class.
                OnPropertyChanged("BillColor");
            }
        }
        /// <summary>
        /// 点单服务员编号
        /// </summary>
        public string ItemWaiterPK
        {
            get { return itemWaiterPK; }
            set
            {
                itemWaiterPK = value;
                // ItemWaiterPK and ItemWaiterNo are separate fields, so setting one leaves the
                // other unchanged.
                OnPropertyChanged("ItemWaiterPK");
            }
        }
        /// <summary>
        /// The notification name is the exact lower-case-led string uServerTime, matching this
        /// property's declared name.
        /// </summary>
        public int uServerTime
        {
            get { return serverTime; }
            set
            {
                serverTime = value;
                OnPropertyChanged("uServerTime");
            }
        }
        /// <summary>
        /// 项目时长
        /// </summary>
        public string ServicesDuration
        {
            get { return servicesDuration; }
            set
            {
                servicesDuration = value;
                // Stored as text, so the duration's unit and format are whatever the caller
                // supplies.
                OnPropertyChanged("ServicesDuration");
            }
        }
        /// <summary>
        /// 下单时间
        /// </summary>
        public string PlaceOrderTime
        {
            get { return placeOrderTime; }
            set
            {
                placeOrderTime = value;
                // PlaceOrderTime and ItemTime are both strings that are never parsed here, so
                // sorting or comparing them follows string order, not time order.
                OnPropertyChanged("PlaceOrderTime");
            }
        }
        /// <summary>
        /// 项目时间
        /// </summary>
        public string ItemTime
        {
            get { return itemTime; }
            set
            {
                itemTime = value;
                OnPropertyChanged("ItemTime");
            }
        }
        /// <summary>
        /// 点单暂存表实体
        /// </summary>
        public bill_prestore_item BillPrestoreItem
        {
            get { return billPrestoreItem; }
            set
            {
                // Only the reference is stored. Later changes inside the entity raise no
                // notification from this model, and the flat fields in this class are not
                // refreshed from it.
                billPrestoreItem = value;
                OnPropertyChanged("BillPrestoreItem");
            }
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ItemName
        {
            get { return itemName; }
            set
            {
                itemName = value;
                OnPropertyChanged("ItemName");
            }
        }
        /// <summary>
        /// 项目编号
        /// </summary>
        public string ItemNo
        {
            get { return itemNo; }
            set
            {
                itemNo = value;
                OnPropertyChanged("ItemNo");
            }
        }
        /// <summary>
        /// 手牌号
        /// </summary>
        public string HandNo
        {
            get { return handNo; }
            set
            {
                handNo = value;
                OnPropertyChanged("HandNo");
            }
        }
        /// <summary>
        /// 点钟编号
        /// </summary>
        public string SpNo
        {
            get { return spNo; }
            set
            {
                spNo = value;
                OnPropertyChanged("SpNo");
            }
        }
        /// <summary>
        /// 项目类别名称
        /// </summary>
        public string ItemTypeName
        {
            get { return itemTypeName; }
            set
            {
                itemTypeName = value;
                OnPropertyChanged("ItemTypeName");
            }
        }
        /// <summary>
        /// 原价
        /// </summary>
        public decimal ItemOldPrice
        {
            get { return itemOldPrice; }
            set
            {
                // Any decimal is accepted, including zero or negative values, and no total is
                // recalculated when it changes.
                itemOldPrice = value;
                OnPropertyChanged("ItemOldPrice");
            }
        }
        /// <summary>
        /// 变动金额
        /// </summary>
        public decimal ItemModifyPrice
        {
            get { return itemModifyPrice; }
            set
            {
                // ItemModifyPrice and ItemModifyPriceStr are set separately; assigning the decimal
                // leaves the string as it was.
                itemModifyPrice = value;
                OnPropertyChanged("ItemModifyPrice");
            }
        }
        /// <summary>
        /// 变动金额#
        /// </summary>
        public string ItemModifyPriceStr
        {
            get { return itemModifyPriceStr; }
            set
            {
                itemModifyPriceStr = value;
                OnPropertyChanged("ItemModifyPriceStr");
            }
        }
        /// <summary>
        /// 项目数量
        /// </summary>
        public decimal ItemAmount
        {
            get { return itemAmount; }
            set
            {
                // Being a decimal, the quantity may be fractional; nothing here limits it to whole
                // or positive numbers.
                itemAmount = value;
                OnPropertyChanged("ItemAmount");
            }
        }
        /// <summary>
        /// 项目积分
        /// </summary>
        public decimal ItemIntegral
        {
            get { return itemIntegral; }
            set
            {
                itemIntegral = value;
                OnPropertyChanged("ItemIntegral");
            }
        }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal ItemDiscount
        {
            get { return itemDiscount; }
            set
            {
                // No range is enforced on the discount, and it is not applied to any price within
                // this class.
                itemDiscount = value;
                OnPropertyChanged("ItemDiscount");
            }
        }
        /// <summary>
        /// 总价
        /// </summary>
        public decimal ItemTotalPrice
        {
            get { return itemTotalPrice; }
            set
            {
                // Setting the total does not update ItemTotalPriceStr, so a display bound to the
                // string keeps its old text until that is set too.
                itemTotalPrice = value;
                OnPropertyChanged("ItemTotalPrice");
            }
        }
        /// <summary>
        /// 总额#
        /// </summary>
        public string ItemTotalPriceStr
        {
            get { return itemTotalPriceStr; }
            set
            {
                itemTotalPriceStr = value;
                OnPropertyChanged("ItemTotalPriceStr");
            }
        }
        /// <summary>
        /// 支付状态
        /// </summary>
        public string ItemPayStatue
        {
            get { return itemPayStatue; }
            set
            {
                // The pay status is stored verbatim as a string; no set of allowed values is
                // checked here.
                itemPayStatue = value;
                OnPropertyChanged("ItemPayStatue");
            }
        }
        /// <summary>
        /// 销售人
        /// </summary>
        public string ItemSalesman
        {
            get { return itemSalesman; }
            set
            {
                itemSalesman = value;
                OnPropertyChanged("ItemSalesman");
            }
        }
        /// <summary>
        /// 服务人编号
        /// </summary>
        public string ItemWaiterNo
        {
            get { return itemWaiterNo; }
            set
            {
                itemWaiterNo = value;
                OnPropertyChanged("ItemWaiterNo");
            }
        }
        /// <summary>
        /// 服务员
        /// </summary>
        public string ItemWaiter
        {
            get { return itemWaiter; }
            set
            {
                itemWaiter = value;
                OnPropertyChanged("ItemWaiter");
            }
        }
        /// <summary>
        /// 技师状态
        /// </summary>
        public string ItemWaiterStatus
        {
            get { return itemWaiterStatus; }
            set
            {
                // ItemWaiterStatus and ItemNoWaiterStatus are independent strings; setting one
                // neither clears nor changes the other.
                itemWaiterStatus = value;
                OnPropertyChanged("ItemWaiterStatus");
            }
        }
        /// <summary>
        /// 点单备注
        /// </summary>
        public string ItemRemark
        {
            get { return itemRemark; }
            set
            {
                itemRemark = value;
                OnPropertyChanged("ItemRemark");
            }
        }
        /// <summary>
        /// 佣金人员列表
        /// </summary>
        public List<emp_staff_info> StaffModelList
        {
            get { return staffModelList; }
            set
            {
                // Notification fires only when the list reference is replaced; adding or removing
                // entries in the same List raises nothing, because List<T> has no change events.
                staffModelList = value;
                OnPropertyChanged("StaffModelList");
            }
        }
        /// <summary>
        /// 未选中状态
        /// </summary>
        public string ItemNoWaiterStatus
        {
            get { return itemNoWaiterStatus; }
            set
            {
                // Stored as given, with no link to ItemWaiterStatus.
                itemNoWaiterStatus = value;
                OnPropertyChanged("ItemNoWaiterStatus");
            }
        }
        /// <summary>
        /// 是否新的点单暂存项
        /// </summary>
        private bool isNewPreStorItem =false;
        /// <summary>
        /// 是否新的点单暂存项
        /// </summary>
        public bool IsNewPreStorItem 
        {
            get { return isNewPreStorItem; }
            set
            {
                // The field starts false from its initializer, so an item counts as not new until
                // a caller sets this to true.
                isNewPreStorItem = value;
                OnPropertyChanged("IsNewPreStorItem");
            }
        }



    }
}
