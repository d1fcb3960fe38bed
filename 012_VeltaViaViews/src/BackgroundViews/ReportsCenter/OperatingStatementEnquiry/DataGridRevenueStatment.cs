/*
 * Holds one row of an operating revenue statement for a data grid, as a ViewModelBase subclass.
 * Each value lives in a private field behind a public property. Most setters store the value and
 * then call OnPropertyChanged with the property's name. The seven payment-income properties from
 * XJMoney to YHJMoney only store their value and do not call it. No property is computed from
 * another, so whatever fills the row must set every total, count and per-channel amount itself.
 */
using VeltaVia.Models;
using System.Collections.ObjectModel; //引用此命名空间
using VeltaVia.ViewModel;
using System.Runtime.CompilerServices;
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// 数据表格的内部数据模型
    /// </summary>
    public class DataGridRevenueStatment : ViewModelBase
    {
        /// <summary>
        /// The constructor sets nothing, so a new row has YyData null and every decimal at 0m until
        /// a setter runs. A grid bound to a fresh row shows an empty date and zeros. Later
        /// assignments to the notifying properties can still refresh the bound cells.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataGridRevenueStatment()
        {

        }
        /// <summary>
        /// Backs YyData as a string. The date text is neither parsed nor checked here, so any
        /// format the caller supplies is shown exactly as given, and null is accepted.
        /// </summary>
        private string datatime;
        /// <summary>
        /// 日期
        /// </summary>
        public string YyData
        {
            // NoInlining keeps each accessor a separate call that the JIT does not inline. It has
            // no effect on the values stored or returned, and every accessor in this class carries
            // it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return datatime; }
            // The value is assigned before OnPropertyChanged is called, so a handler that reads
            // YyData during the notification already sees the new text. There is no equality
            // check, so assigning the same value again still triggers the call.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { datatime = value; OnPropertyChanged("YyData"); }
        }
        /// <summary>
        /// Counts are stored as decimal, so fractional and negative values pass through unchecked.
        /// For example, 2.5 is accepted and shown as is.
        /// </summary>
        private decimal jbCount;
        /// <summary>
        /// 接班次数
        /// </summary>
        public decimal JBCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return jbCount; }
            // The string given to OnPropertyChanged must match the property name exactly. If
            // JBCount is renamed and the literal is left unchanged, the notification carries a
            // name that no longer matches the property.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { jbCount = value; OnPropertyChanged("JBCount"); }
        }
        private decimal jyCount;
        /// <summary>
        /// 交接班次数
        /// </summary>
        public decimal JYCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return jyCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { jyCount = value; OnPropertyChanged("JYCount"); }
        }
        /// <summary>
        /// Stored independently of the business amounts below. No property sums or checks it
        /// against the others.
        /// </summary>
        private decimal ticketPrice;
        /// <summary>
        /// 票价
        /// </summary>
        public decimal TicketPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ticketPrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ticketPrice = value; OnPropertyChanged("TicketPrice"); }
        }
        /// <summary>
        /// The business amounts from here down to MianDanBusiness are independent fields. Changing
        /// one never changes another, so any totals shown must be set by the caller.
        /// </summary>
        private decimal businessAccounts;
        /// <summary>
        /// 商品价格
        /// </summary>
        public decimal BusinessAccounts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return businessAccounts; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { businessAccounts = value; OnPropertyChanged("BusinessAccounts"); }
        }
        private decimal youHuiBusiness;
        /// <summary>
        /// 优惠商品价格
        /// </summary>
        public decimal YouHuiBusiness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return youHuiBusiness; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { youHuiBusiness = value; OnPropertyChanged("YouHuiBusiness"); }
        }
        private decimal zheKouBusiness;
        /// <summary>
        /// 折扣商品价格
        /// </summary>
        public decimal ZheKouBusiness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return zheKouBusiness; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { zheKouBusiness = value; OnPropertyChanged("ZheKouBusiness"); }
        }
        private decimal zengSongBusiness;
        /// <summary>
        /// 赠送商品价格
        /// </summary>
        public decimal ZengSongBusiness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return zengSongBusiness; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { zengSongBusiness = value; OnPropertyChanged("ZengSongBusiness"); }
        }

        /// <summary>
        /// Like its neighbours, this field has no rule tying it to ShiShouBusiness or to any other
        /// amount.
        /// </summary>
        private decimal dXCBusiness;
        /// <summary>
        /// 大客充商品价格
        /// </summary>
        public decimal DXCBusiness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return dXCBusiness; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { dXCBusiness = value; OnPropertyChanged("DXCBusiness"); }
        }

        private decimal plBusiness;
        /// <summary>
        /// Unlike the properties around it, PLBusiness has no doc comment, but it behaves the same
        /// way: it stores the value and then notifies under the name PLBusiness.
        /// </summary>
        public decimal PLBusiness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return plBusiness; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { plBusiness = value; OnPropertyChanged("PLBusiness"); }
        }
        private decimal jianMianRoomBusiness;
        /// <summary>
        /// 减免房间营业额
        /// </summary>
        public decimal JianMianRoomBusiness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return jianMianRoomBusiness; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { jianMianRoomBusiness = value; OnPropertyChanged("JianMianRoomBusiness"); }
        }
        /// <summary>
        /// Not derived from the other amounts. With TicketPrice set to 100 and MianDanBusiness set
        /// to 10, ShiShouBusiness stays at whatever was last assigned, 0m on a new row, until set
        /// directly.
        /// </summary>
        private decimal shiShouBusiness;
        /// <summary>
        /// 实收营业额
        /// </summary>
        public decimal ShiShouBusiness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return shiShouBusiness; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { shiShouBusiness = value; OnPropertyChanged("ShiShouBusiness"); }
        }
        private decimal moLingBusiness;
        /// <summary>
        /// 抹零营业额
        /// </summary>
        public decimal MoLingBusiness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return moLingBusiness; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { moLingBusiness = value; OnPropertyChanged("MoLingBusiness"); }
        }
        private decimal mianDanBusiness;
        /// <summary>
        /// 免单营业额
        /// </summary>
        public decimal MianDanBusiness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mianDanBusiness; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mianDanBusiness = value; OnPropertyChanged("MianDanBusiness"); }
        }
        /// <summary>
        /// CashPayment notifies on change, which separates it from XJMoney below. Updates to it
        /// refresh bound views, while updates to XJMoney do not raise a notification.
        /// </summary>
        private decimal cashPayment;

        /// <summary>
        /// 现金收款
        /// </summary>
        public decimal CashPayment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return cashPayment; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { cashPayment = value; OnPropertyChanged("CashPayment"); }
        }
        /// <summary>
        /// This field and the six after it, up to yhjMoney, back properties whose setters skip
        /// OnPropertyChanged.
        /// </summary>
        private decimal xjMoney;
        /// <summary>
        /// 现金(收入)
        /// </summary>
        public decimal XJMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return xjMoney; }
            // The value is only stored. A binding that has already read XJMoney keeps showing the
            // old amount, so set it before the row is bound, or replace the row, for the grid to
            // show the new value.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { xjMoney = value; }
        }
        private decimal hykMoney;
        /// <summary>
        /// 会员卡(收入)
        /// </summary>
        public decimal HYKMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return hykMoney; }
            // Same as XJMoney: the value is stored with no OnPropertyChanged call, so set it
            // before binding.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { hykMoney = value; }
        }
        private decimal yhkMoney;
        /// <summary>
        /// 银行卡(收入)
        /// </summary>
        public decimal YHKMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return yhkMoney; }
            // The value is stored without notification. Later changes stay invisible to a binding
            // that has already read the value.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { yhkMoney = value; }
        }
        private decimal wxMoney;
        /// <summary>
        /// 微信(收入)
        /// </summary>
        public decimal WXMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return wxMoney; }
            // The value is only stored, with no OnPropertyChanged, like the other payment-income
            // setters.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { wxMoney = value; }
        }
        private decimal zfbMoney;
        /// <summary>
        /// 支付宝(收入)
        /// </summary>
        public decimal ZFBMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return zfbMoney; }
            // The value is stored without notification, so a displayed value updates only when the
            // row is read again.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { zfbMoney = value; }
        }
        private decimal xzfMoney;
        /// <summary>
        /// 现支付(收入)
        /// </summary>
        public decimal XZFMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return xzfMoney; }
            // This setter also skips OnPropertyChanged.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { xzfMoney = value; }
        }
        private decimal yhjMoney;
        /// <summary>
        /// 优惠券(收入)
        /// </summary>
        public decimal YHJMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return yhjMoney; }
            // This is the last setter that stores its value without calling OnPropertyChanged.
            // From MemCardCount onward, every setter calls it again.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { yhjMoney = value; }
        }

        /// <summary>
        /// Held as decimal like JBCount, so non-integer counts are not rejected.
        /// </summary>
        private decimal memCardCount;
        /// <summary>
        /// 充值笔数(俱乐部)
        /// </summary>
        public decimal MemCardCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memCardCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memCardCount = value; OnPropertyChanged("MemCardCount"); }
        }
        /// <summary>
        /// MemSCMoney, MemZSMoney and MemCCMoney are separate inputs. None of them is a sum of the
        /// per-channel fields further down.
        /// </summary>
        private decimal memSCMoney;
        /// <summary>
        /// 实充金额
        /// </summary>
        public decimal MemSCMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memSCMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memSCMoney = value; OnPropertyChanged("MemSCMoney"); }
        }
        private decimal memZSMoney;
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal MemZSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memZSMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memZSMoney = value; OnPropertyChanged("MemZSMoney"); }
        }
        private decimal memCCMoney;
        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal MemCCMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memCCMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memCCMoney = value; OnPropertyChanged("MemCCMoney"); }
        }
        /// <summary>
        /// Not computed from the fields above. Setting MemSCMoney to 100 and MemZSMoney to 20
        /// leaves MemBalance at 0m until it is assigned itself, so the caller keeps the figures
        /// consistent.
        /// </summary>
        private decimal memBalance;
        /// <summary>
        /// 充值余额
        /// </summary>
        public decimal MemBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memBalance; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memBalance = value; OnPropertyChanged("MemBalance"); }
        }
        /// <summary>
        /// MemXJSSMoney and MemXJZSMoney have identical doc comments but are different fields. Each
        /// notifies under its own property name, so a binding must use the correct one of the two.
        /// </summary>
        private decimal memXJSSMoney;
        /// <summary>
        /// 现金-充值
        /// </summary>
        public decimal MemXJSSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memXJSSMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memXJSSMoney = value; OnPropertyChanged("MemXJSSMoney"); }
        }
        private decimal memXJZSMoney;
        /// <summary>
        /// 现金-充值
        /// </summary>
        public decimal MemXJZSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memXJZSMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memXJZSMoney = value; OnPropertyChanged("MemXJZSMoney"); }
        }
        /// <summary>
        /// The per-channel pairs from here to MemXZFZSMoney are stored independently. Setting
        /// MemWXSSMoney to 50 and MemXJSSMoney to 30 does not change MemSCMoney, which stays at its
        /// own assigned value.
        /// </summary>
        private decimal memWXSSMoney;
        /// <summary>
        /// 微信-充值(实收金额)
        /// </summary>
        public decimal MemWXSSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memWXSSMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memWXSSMoney = value; OnPropertyChanged("MemWXSSMoney"); }
        }

        private decimal memWXZSMoney;
        /// <summary>
        /// 微信-充值(赠送金额)
        /// </summary>
        public decimal MemWXZSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memWXZSMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memWXZSMoney = value; OnPropertyChanged("MemWXZSMoney"); }
        }
        /// <summary>
        /// As with the other pairs, changing this amount has no effect on its paired field or on
        /// any total.
        /// </summary>
        private decimal memZFBSSMoney;
        /// <summary>
        /// 支付宝-充值(实收)
        /// </summary>
        public decimal MemZFBSSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memZFBSSMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memZFBSSMoney = value; OnPropertyChanged("MemZFBSSMoney"); }
        }
        private decimal memZFBZSMoney;
        /// <summary>
        /// 支付宝-充值(赠送)
        /// </summary>
        public decimal MemZFBZSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memZFBZSMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memZFBZSMoney = value; OnPropertyChanged("MemZFBZSMoney"); }
        }
        /// <summary>
        /// This amount is stored and notified on its own, with no link to YHKMoney above, which is
        /// a separate non-notifying field.
        /// </summary>
        private decimal memYHKSSMoney;
        /// <summary>
        /// 银行卡-充值(实收)
        /// </summary>
        public decimal MemYHKSSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memYHKSSMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memYHKSSMoney = value; OnPropertyChanged("MemYHKSSMoney"); }
        }
        private decimal memYHKZSMoney;
        /// <summary>
        /// 银行卡-充值(赠送)
        /// </summary>
        public decimal MemYHKZSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memYHKZSMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memYHKZSMoney = value; OnPropertyChanged("MemYHKZSMoney"); }
        }
        /// <summary>
        /// The field name's casing, memLkssMoney, differs from the property's. The notification
        /// uses the property name MemLKSSMoney, and that is the name bindings must use.
        /// </summary>
        private decimal memLkssMoney;
        /// <summary>
        /// 连卡-充值(实收)
        /// </summary>
        public decimal MemLKSSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memLkssMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memLkssMoney = value; OnPropertyChanged("MemLKSSMoney"); }
        }
        /// <summary>
        /// The casing of memLKzsMoney also differs from its property. Only MemLKZSMoney, the string
        /// passed to OnPropertyChanged, matters to listeners.
        /// </summary>
        private decimal memLKzsMoney;
        /// <summary>
        /// 连卡-充值(赠送)
        /// </summary>
        public decimal MemLKZSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memLKzsMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memLKzsMoney = value; OnPropertyChanged("MemLKZSMoney"); }
        }

        /// <summary>
        /// This field backs MemXZFSSMoney despite its differently spelled name. The setter notifies
        /// with the property name.
        /// </summary>
        private decimal memXzfsssMoney;
        /// <summary>
        /// 现支付-充值(实收)
        /// </summary>
        public decimal MemXZFSSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memXzfsssMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memXzfsssMoney = value; OnPropertyChanged("MemXZFSSMoney"); }
        }
        /// <summary>
        /// This field pairs with memXzfsssMoney above, but the two are not added together anywhere
        /// in this class.
        /// </summary>
        private decimal memXzfzsMoney;
        /// <summary>
        /// 现支付-充值(赠送)
        /// </summary>
        public decimal MemXZFZSMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memXzfzsMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memXzfzsMoney = value; OnPropertyChanged("MemXZFZSMoney"); }
        }
        /// <summary>
        /// This is the last field. Its setter notifies like the other Mem properties, and its
        /// amount is not included in MemBalance or in any other value.
        /// </summary>
        private decimal memJFDHMoney;
        /// <summary>
        /// 缴费兑换(俱乐部)
        /// </summary>
        public decimal MemJFDHMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memJFDHMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { memJFDHMoney = value; OnPropertyChanged("MemJFDHMoney"); }
        }
    }
}
