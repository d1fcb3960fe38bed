using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace VallaNia.Models.Model
{
    /// <summary>
    /// Every setter raises a change notification, even when the new value equals the old one, so
    /// bound screens refresh on each assignment. Reference-typed properties start as null and
    /// numeric ones as zero until the checkout code fills them.
    /// </summary>
    public class SellProductInfoModel : ViewModelBase
    {
        private GarviTro.bill_prestore_item _prestoreItem;

        /// <summary>
        /// Holds the prestore entity as given; the same object is kept and not copied, so edits to
        /// its members raise no notification from this model.
        /// </summary>
        public GarviTro.bill_prestore_item PrestoreItem
        {
            // Every accessor in this class is marked NoInlining, so each get and set stays a
            // separate method call; keep the attribute on any accessor added here.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _prestoreItem;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _prestoreItem = value;
                OnPropertyChanged(nameof(PrestoreItem));
            }
        }

        private int _pk;

        public int Pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _pk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _pk = value; OnPropertyChanged(nameof(Pk)); }
        }

        private string _name;

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _name = value; OnPropertyChanged(nameof(Name)); }
        }

        private string _strType;

        public string StrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _strType = value; OnPropertyChanged(nameof(StrType)); }
        }

        private int _type;

        /// <summary>
        /// Backed by _type and separate from the public field Type further down; the two hold
        /// independent values.
        /// </summary>
        public int ItemType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _type; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _type = value; OnPropertyChanged(nameof(ItemType)); }
        }

        private decimal _price;

        public decimal Price
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _price; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _price = value; OnPropertyChanged(nameof(Price)); }
        }

        private decimal _mrPrice;

        public decimal MrPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _mrPrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _mrPrice = value; OnPropertyChanged(nameof(MrPrice)); }
        }

        private bool _isChangePrice;

        public bool IsChangePrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isChangePrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isChangePrice = value; OnPropertyChanged(nameof(IsChangePrice)); }
        }

        private int _status;

        public int Status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _status; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _status = value; OnPropertyChanged(nameof(Status)); }
        }

        private decimal _qty;

        /// <summary>
        /// Decimal, so fractional quantities are allowed; nothing here rejects zero or negative
        /// values.
        /// </summary>
        public decimal Quantity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _qty; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _qty = value; OnPropertyChanged(nameof(Quantity)); }
        }
        
        private decimal _integral;

        public decimal Integral
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _integral; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _integral = value; OnPropertyChanged(nameof(Integral)); }
        }

        private decimal _discount;

        public decimal Discount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _discount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _discount = value; OnPropertyChanged(nameof(Discount)); }
        }

        private bool _isDiscount;

        public bool IsDiscount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isDiscount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isDiscount = value; OnPropertyChanged(nameof(IsDiscount)); }
        }

        private decimal _afterDiscountPrice;

        /// <summary>
        /// Stored as given and never computed from Price and Discount here, so the caller must
        /// update it whenever either of those changes.
        /// </summary>
        public decimal AfterDiscountPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _afterDiscountPrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _afterDiscountPrice = value; OnPropertyChanged(nameof(AfterDiscountPrice)); }
        }

        private string _commissionStaff;

        /// <summary>
        /// Holds display text only; the staff entries themselves are in CommissionStaffList, and
        /// the two are not kept in step here.
        /// </summary>
        public string StrCommissionStaff
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _commissionStaff; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _commissionStaff = value; OnPropertyChanged(nameof(StrCommissionStaff)); }
        }

        private ObservableCollection<AllProductInfoModel> _allProductInfos;

        /// <summary>
        /// Assigning a new collection notifies through this property, while adding or removing
        /// items notifies only through the collection's own events.
        /// </summary>
        public ObservableCollection<AllProductInfoModel> AllProductInfos
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allProductInfos; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _allProductInfos = value;OnPropertyChanged(nameof(AllProductInfos)); }
        }

        private AllProductInfoModel _selectAllProductInfo;

        public AllProductInfoModel SelectAllProductInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectAllProductInfo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _selectAllProductInfo = value; OnPropertyChanged(nameof(SelectAllProductInfo)); }
        }
        /// <summary>
        /// Plain public field, so assigning it raises no change notification and bound screens will
        /// not see a new list.
        /// </summary>
        public List<StaffCommissionModel> CommissionStaffList;

        /// <summary>
        /// Public backing field: writing guid directly skips the notification that the Guid setter
        /// raises.
        /// </summary>
        public string guid;

        public string Guid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return guid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { guid = value; OnPropertyChanged(nameof(Guid)); }
        }

        /// <summary>
        /// Plain field with no notification, and not the same storage as ItemType.
        /// </summary>
        public int Type;

        /// <summary>
        /// Public backing field: writing luoDanTime directly bypasses the LuoDanTime notification.
        /// It is a separate value from LdDateTime.
        /// </summary>
        public DateTime luoDanTime;

        public DateTime LuoDanTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return luoDanTime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { luoDanTime = value; OnPropertyChanged(nameof(LuoDanTime)); }
        }

        private string _strDiscount;

        public string StrDiscount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strDiscount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _strDiscount = value; OnPropertyChanged(nameof(StrDiscount)); }
        }

        private string _remark;

        public string Remark
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _remark; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _remark = value; OnPropertyChanged(nameof(Remark)); }
        }

        private string _sRoomNo;

        public string StrRoomNo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sRoomNo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {_sRoomNo = value; OnPropertyChanged(nameof(StrRoomNo)); }
        }
        
        private string _strRoomName;
        /// <summary>
        /// Same pattern as StrRoomNo: the name and the number are set independently, and nothing
        /// here checks that they match.
        /// </summary>
        public string StrRoomName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strRoomName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _strRoomName = value; OnPropertyChanged(nameof(StrRoomName)); }
        }
        
        private string _strHandName;
        public string StrHandName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strHandName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _strHandName = value; OnPropertyChanged(nameof(StrHandName)); }
        }

        private string _strHandNo;
        public string StrHandNo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strHandNo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _strHandNo = value; OnPropertyChanged(nameof(StrHandNo)); }
        }

        private int _sePk;

        public int SalesmanPk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sePk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _sePk = value; OnPropertyChanged(nameof(SalesmanPk)); }
        }

        private string _seName;

        public string SalesmanName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _seName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _seName = value; OnPropertyChanged(nameof(SalesmanName)); }
        }

        private string _seNo;
        public string SalesmanNo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _seNo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _seNo = value; OnPropertyChanged(nameof(SalesmanNo)); }
        }

        private decimal _seMoney;

        /// <summary>
        /// Independent of HasSalespersonMoney; setting one does not change the other.
        /// </summary>
        public decimal SalesmanMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _seMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _seMoney = value; OnPropertyChanged(nameof(SalesmanMoney)); }
        }

        private string _payRemark;

        public string PayRemark
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _payRemark; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _payRemark = value; OnPropertyChanged(nameof(PayRemark)); }
        }

        private int _tickets;

        public int Tickets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tickets; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _tickets = value; OnPropertyChanged(nameof(Tickets)); }
        }

        private bool _isZdServerItem;

        public bool IsZDServerItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isZdServerItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isZdServerItem = value; OnPropertyChanged(nameof(IsZDServerItem)); }
        }

        private bool _isDerate;

        public bool IsDerate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isDerate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isDerate = value; OnPropertyChanged(nameof(IsDerate)); }
        }

        private bool _isReductionOvertime;

        public bool IsReductionOvertime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isReductionOvertime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isReductionOvertime = value; OnPropertyChanged(nameof(IsReductionOvertime)); }
        }

        private int _isJoinTickets;

        /// <summary>
        /// An int rather than a bool, so values other than 0 and 1 are stored unchanged.
        /// </summary>
        public int IsJoinTickets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isJoinTickets; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isJoinTickets = value; OnPropertyChanged(nameof(IsJoinTickets)); }
        }

        /// <summary>
        /// Public backing field: writing relevanceGuid directly skips the RelevanceGuid
        /// notification.
        /// </summary>
        public string relevanceGuid;

        public string RelevanceGuid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return relevanceGuid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { relevanceGuid = value; OnPropertyChanged(nameof(RelevanceGuid)); }
        }

        /// <summary>
        /// Public backing field: writing i_item_list_type directly skips the I_item_list_type
        /// notification.
        /// </summary>
        public int i_item_list_type;

        public int I_item_list_type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return i_item_list_type; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { i_item_list_type = value; OnPropertyChanged(nameof(I_item_list_type)); }
        }

        /// <summary>
        /// Plain field with no property wrapper, so changes never reach bound screens.
        /// </summary>
        public int ccsumstatic;

        private int _AddClock;

        public int AddClock
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _AddClock; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _AddClock = value; OnPropertyChanged(nameof(AddClock)); }
        }

        private string _handwork;

        public string HandWork
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _handwork; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _handwork = value; OnPropertyChanged(nameof(HandWork)); }
        }

        private string _v_ddNo;

        public string vDdNo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _v_ddNo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _v_ddNo = value; OnPropertyChanged(nameof(vDdNo)); }
        }

        private int _i_place_pk;

        public int i_place_pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _i_place_pk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _i_place_pk = value; OnPropertyChanged(nameof(i_place_pk)); }
        }

        private string _v_place_name;

        public string v_place_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _v_place_name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _v_place_name = value; OnPropertyChanged(nameof(v_place_name)); }
        }

        private DateTime _ldDateTime;

        /// <summary>
        /// A separate value from LuoDanTime; setting one leaves the other unchanged.
        /// </summary>
        public DateTime LdDateTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ldDateTime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ldDateTime = value; OnPropertyChanged(nameof(LdDateTime)); }
        }

        private bool _isChecked;

        public bool IsChecked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isChecked; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isChecked = value; OnPropertyChanged(nameof(IsChecked)); }
        }

        private bool _isZdxf;

        public bool IsZDXF
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isZdxf; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isZdxf = value; OnPropertyChanged(nameof(IsZDXF)); }
        }

        private bool _isMemZsMoney;

        public bool IsMemZsMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isMemZsMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isMemZsMoney = value; OnPropertyChanged(nameof(IsMemZsMoney)); }
        }

        private bool _hasSalespersonMoney;

        public bool HasSalespersonMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _hasSalespersonMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _hasSalespersonMoney = value; OnPropertyChanged(nameof(HasSalespersonMoney)); }
        }

        private bool _hasServiceCommMoney;

        public bool HasServiceCommMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _hasServiceCommMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _hasServiceCommMoney = value; OnPropertyChanged(nameof(HasServiceCommMoney)); }
        }

        private bool _isPassageGate;

        public bool IsPassageGate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isPassageGate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isPassageGate = value; OnPropertyChanged(nameof(IsPassageGate)); }
        }

        private string _vTradeNo;
        public string VTradeNo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _vTradeNo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _vTradeNo = value; OnPropertyChanged(nameof(VTradeNo)); }
        }

        private List<string> _keyList;

        /// <summary>
        /// Replacing the list notifies, but adding or removing keys on the existing List does not,
        /// because List raises no change events.
        /// </summary>
        public List<string> KeyList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _keyList;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _keyList = value; OnPropertyChanged(nameof(KeyList)); }
        }

        /// <summary>
        /// 本次结账中新增或修改、需要保存的行
        /// </summary>
        public bool isChange { get; set; }

        /// <summary>
        /// 集体消费行（不扣次数）
        /// </summary>
        public bool CurrentCommodityIsCollective { get; set; }

        /// <summary>
        /// 项目另外推送的积分
        /// </summary>
        public decimal PushIntegral { get; set; }

        /// <summary>
        /// 套餐内行的套餐明细主键
        /// </summary>
        public int PackageDetailPk { get; set; }

        /// <summary>
        /// 洗浴基金减免按此单据键分组
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// 行合计金额
        /// </summary>
        public decimal TotalMoney { get; set; }

        /// <summary>
        /// 玩法类别（3 且预存项目转台类型 1 为转台的玩法行）
        /// </summary>
        public int i_play_class { get; set; }

        // 结账窗口读写的行信息
        public bool IsBuy { get; set; }
        public bool IsHand { get; set; }
        public bool IsCheckedCheack { get; set; }
        public bool IsPaid { get; set; }
        public bool GiveAItem { get; set; }
        public bool IsGuestRoom { get; set; }
        public bool IsCheckOut { get; set; }
        public bool IsCancel { get; set; }
        public bool IsCalcHandFee { get; set; }
        public bool IsZeroItem { get; set; }
        public bool IsdishBan { get; set; }
        public bool IsHoldDerate { get; set; }
        public bool IsHandProduct { get; set; }
        public bool IsGift { get; set; }
        public bool IsPica { get; set; }
        public int SellProductSourceType { get; set; }
        public int I_list_index { get; set; }
        public int I_Print_State { get; set; }
        public int FromType { get; set; }
        public int SelectedCouponsId { get; set; }
        public int i_discard { get; set; }
        public int n_product_kind { get; set; }
        public int GoodsTypeId { get; set; }
        public int L_id { get; set; }
        public byte m_ItemType { get; set; }
        public string C_IsGiftItem { get; set; }
        public string TmNo { get; set; }
        public string OrderCode { get; set; }
        public string CommodityNo { get; set; }
        public string Scbj { get; set; }
        public string TypeNo { get; set; }
        public string ItemTableName { get; set; }
        public string v_goodscode { get; set; }
        public string HandPK { get; set; }
        public string ProductGuid { get; set; }
        public string RoomID { get; set; }
        public string service_project_category_pk { get; set; }
        public string VTradeName { get; set; }
        public decimal SumLastClacMoney { get; set; }
        public decimal StockNumber { get; set; }
        public decimal MarketTotal { get; set; }
        public decimal ShouldIncomeMoney { get; set; }
        public decimal ConsumptionMoney { get; set; }
        public decimal DiscountMoney { get; set; }
        public decimal ItemNumber { get; set; }
        public decimal ItemIntegral { get; set; }
        public decimal Number { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal AmountTotal { get; set; }
        public decimal IntegralTotal { get; set; }
        public decimal HandFeeTotalMoney { get; set; }
        public decimal TotalVIPPreferentialMoney { get; set; }
        public decimal ProductTotalMoney { get; set; }
        public decimal PerDerate { get; set; }
        public List<string> PaymentList { get; set; }
        public int KeyNo { get; set; }
        public int CommodityType { get; set; }
        public bool IsFree { get; set; }
        public bool IsIntegral { get; set; }
        public decimal TotalActHandMoney { get; set; }
        public decimal TotalActPreferentialMoney { get; set; }
        public decimal TotalHandPassPreferentialMoney { get; set; }
        public decimal TotalPreferentialMoney { get; set; }
        public decimal MarketPriceDiscount { get; set; }

        /// <summary>
        /// 使用会员价：单价取商品或服务项目的第 mode 档会员价（1-3）；其他商品不变
        /// </summary>
        public void SetMemberPrice(int mode)
        {
            object info = SelectAllProductInfo == null ? null : SelectAllProductInfo.Productinfo;
            decimal? price = null;
            if (info is GarviTro.base_goods_info goods)
            {
                price = mode == 1 ? goods.f_mem_price1 : mode == 2 ? goods.f_mem_price2 : goods.f_mem_price3;
            }
            else if (info is GarviTro.base_server_item_info server)
            {
                price = mode == 1 ? server.f_mem_price1 : mode == 2 ? server.f_mem_price2 : server.f_mem_price3;
            }
            if (price.HasValue)
            {
                Price = price.Value;
            }
        }
    }
}
