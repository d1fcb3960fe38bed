/*
 * Holds one set of client switches, menu modes and counts, and display text as a plain mutable
 * object. The constructor fills most members with defaults, and each public property then reads or
 * writes its own private field with no checks. Members are independent: changing one never changes
 * another, and nothing runs when a value changes. The only ordering rule is that the constructor
 * runs first, so its defaults apply until a caller overwrites them.
 */
using BribeRo;

namespace BribeRo
{
    /// <summary>
    /// Every member is an instance field behind a get/set pair, so two instances share no state.
    /// Accepted ranges are whatever the field types allow, because no setter validates, clamps or
    /// rejects input.
    /// </summary>
    public class IF8Config
    {
        /// <summary>
        /// Assigns defaults through the public properties rather than the fields. The effect is the
        /// same, because each setter only stores the value. Three members declared near the end of
        /// the class are not assigned here, so they keep the C# defaults of false, false and null.
        /// </summary>
        public IF8Config()
        {
            // Only seven flags start as true: IsBaoFang, Krsp, Home_screen, Dispatchin,
            // Set_che_zhong_sp, Shang_zhong_sp and Check_order_shang_pin. Every other bool
            // assigned in this constructor starts false.
            IsBaoFang = true;
            Krsp = true;
            Fwkz = false;
            Spkz = false;
            Home_screen = true;
            SFJY = false;
            HYCXXYMM = false;
            HYMDXYMM = false;
            QXPGXYBZK = false;
            MRJM = false;
            Szfs = false;
            Checkout = false;
            Free_shang_pin = false;
            // Dispatchin defaults to true while the neighbouring Checkout and Free_shang_pin flags
            // default to false, so a fresh instance has this feature on and those off.
            Dispatchin = true;
            JI_SHI_FAN_TAN = false;
            Ji_shi_ping_jia = false;
            Shortcur = false;
            Tis = false;
            Xuan_mei = false;
            // Set_che_zhong defaults to false while the separate Set_che_zhong_sp defaults to true
            // further down. These are two unrelated fields, so a fresh instance reports different
            // values for them.
            Set_che_zhong = false;
            Kao_qin = false;
            CXTPJS = false;
            CXJJXZJS = false;
            XRCH = false;
            Kai_fang_sp = false;
            Free_jiu_shui_sp = false;
            Check_yi_pai_ji_shi_sp = false;
            Check_yi_yu_yue_ji_shi_sp = false;
            Dian_zhong_sp = false;
            Xuan_zhong_sp = false;
            Pai_zhong_sp = false;
            Call_zhong_sp = false;
            Set_che_zhong_sp = true;
            Shang_zhong_sp = true;
            Shortcur_sp = false;
            Change_mode_sp = false;
            Change_room_sp = false;
            Cancel_book_ji_shi_sp = false;
            Tui_shang_pin_sp = false;
            Tui_room_sp = false;
            Check_order_shang_pin = true;
            Sale_sp = false;
            Tis_sp = false;
            Jia_zhong_sp = false;
            Notify_checkout_sp = false;
            Check_bill_sp = false;
            Notify_vip_checkout_sp = false;
            // Menumodels and Menuitems both start at 10, and Submenumodels and Submenuitems both
            // start at 20. These are four separate ints, so changing one of a matching pair leaves
            // its partner unchanged.
            Menumodels = 10;
            Submenumodels = 20;
            Menuitems = 10;
            Submenuitems = 20;
            // Free_shang_pin_number starts at 20 and Ji_shi_type_number starts at 10. Negative or
            // zero values are also stored as given, because the setters do not check them.
            Free_shang_pin_number = 20;
            Ji_shi_type_number = 10;
            // Welcome and Recommend start as empty strings rather than null, so reading them on a
            // fresh instance returns a non-null string. Code that later assigns null through the
            // setter will still store null.
            Welcome = "";
            Recommend = "";
        }

        // 以下为客户端通用功能
        // 是否报房
        private bool isBaoFang;
		/// <summary>
		/// Sets the pattern every property below follows: the getter returns the private field and
		/// the setter overwrites it. There is no change notification and no locking, so concurrent
		/// readers and writers get no coordination from this class.
		/// </summary>
		public bool IsBaoFang 
        { 
            get{ return isBaoFang;} 
            set{ isBaoFang = value;} 
        }
			
	    // 可进入快速点菜
	    private bool krsp;
		public bool Krsp 
        { 
            get{ return krsp;} 
            set{ krsp = value;} 
        }
			
	    // 可进入服务快走
	    private bool fwkz;
		public bool Fwkz 
        { 
            get{ return fwkz;} 
            set{ fwkz = value;} 
        }
			
	    // 可进入商品快走
	    private bool spkz;
		public bool Spkz 
        { 
            get{ return spkz;} 
            set{ spkz = value;} 
        }
        
		// 默认进入首页
	    private bool homeScreen;
		public bool Home_screen
		{ 
            get{ return homeScreen;} 
            set{ homeScreen = value;} 
        }
			
	    // 设置免打扰是否进行烟雾屏蔽
	    private bool sfjy;
		public bool SFJY 
        { 
            get{ return sfjy;} 
            set{ sfjy = value;} 
        }
			
	    // 会议场区钥匙密码
	    private bool hycxxymm;
		public bool HYCXXYMM 
        { 
            get{ return hycxxymm;} 
            set{ hycxxymm = value;} 
        }
			
	    // 会议门店钥匙密码
	    private bool hymdxymm;
		public bool HYMDXYMM 
        { 
            get{ return hymdxymm;} 
            set{ hymdxymm = value;} 
        }
			
	    // 桥箱配管钥匙密码
	    private bool qxpgxybzk;
		public bool QXPGXYBZK 
        { 
            get{ return qxpgxybzk;} 
            set{ qxpgxybzk = value;} 
        }
			
	    // 免打扰模式
	    private bool mrjm;
		public bool MRJM 
        { 
            get{ return mrjm;} 
            set{ mrjm = value;} 
        }
			
	    // 显示账单
	    private bool szfs;
		public bool Szfs 
        { 
            get{ return szfs;} 
            set{ szfs = value;} 
        }
			
	    // 退房
	    private bool checkout;
		public bool Checkout 
        { 
            get{ return checkout;} 
            set{ checkout = value;} 
        }
			
	    // 赠送商品
	    private bool freeShangPin;
		public bool Free_shang_pin 
        { 
            get{ return freeShangPin;} 
            set{ freeShangPin = value;} 
        }
			
	    // 已派计时
	    private bool dispatchin;
		public bool Dispatchin 
        { 
            get{ return dispatchin;} 
            set{ dispatchin = value;} 
        }
		
	    // 计时翻番
	    private bool jiShiFanTan;
		public bool JI_SHI_FAN_TAN 
        { 
            get{ return jiShiFanTan;} 
            set{ jiShiFanTan = value;} 
        }
			
	    // 计时评价
	    private bool jiShiPingJia = false;
		/// <summary>
		/// This is the only field with its own initializer. Field initializers run before the
		/// constructor body, so the false assigned in the constructor is the value that actually
		/// applies.
		/// </summary>
		public bool Ji_shi_ping_jia 
        { 
            get{ return jiShiPingJia;} 
            set{ jiShiPingJia = value;} 
        }
			
	    // 快走
	    private bool shortcur;
		/// <summary>
		/// Shortcur and Shortcur_sp, and likewise Tis and Tis_sp, are separate fields. Setting one
		/// never updates the other.
		/// </summary>
		public bool Shortcur 
        { 
            get{ return shortcur;} 
            set{ shortcur = value;} 
        }
			
	    // 提示
	    private bool tis;
		public bool Tis 
        { 
            get{ return tis;} 
            set{ tis = value;} 
        }
			
	    // 选煤
	    private bool xuanMei;
		public bool Xuan_mei 
        { 
            get{ return xuanMei;} 
            set{ xuanMei = value;} 
        }
			
	    // 设置车钟
	    private bool setCheZhong;
		public bool Set_che_zhong 
        { 
            get{ return setCheZhong;} 
            set{ setCheZhong = value;} 
        }
			
	    // 考勤
	    private bool kaoQin;
		public bool Kao_qin 
        { 
            get{ return kaoQin;} 
            set{ kaoQin = value;} 
        }
			
	    // 查询套票计时
	    private bool cxtpjs;
		public bool CXTPJS 
        { 
            get{ return cxtpjs;} 
            set{ cxtpjs = value;} 
        }
			
	    // 查询卷卷小子计时
	    private bool cxjjxzjs;
		public bool CXJJXZJS 
        { 
            get{ return cxjjxzjs;} 
            set{ cxjjxzjs = value;} 
        }
			
	    // 续茶话
	    private bool xrch;
		public bool XRCH 
        { 
            get{ return xrch;} 
            set{ xrch = value;} 
        }
			
	    // 开房商品
	    private bool kaiFangSp;
		public bool Kai_fang_sp 
        { 
            get{ return kaiFangSp;} 
            set{ kaiFangSp = value;} 
        }
			
	    // 赠送酒水
	    private bool freeJiuShuiSp;
		public bool Free_jiu_shui_sp 
        { 
            get{ return freeJiuShuiSp;} 
            set{ freeJiuShuiSp = value;} 
        }
			
	    // 查询已派计时
	    private bool checkYiPaiJiShiSp;
		public bool Check_yi_pai_ji_shi_sp 
        { 
            get{ return checkYiPaiJiShiSp;} 
            set{ checkYiPaiJiShiSp = value;} 
        }
			
	    // 查询预约计时
	    private bool checkYiYuYueJiShiSp;
		public bool Check_yi_yu_yue_ji_shi_sp 
        { 
            get{ return checkYiYuYueJiShiSp;} 
            set{ checkYiYuYueJiShiSp = value;} 
        }
			
	    // 点钟商品
	    private bool dianZhongSp;
	    public bool Dian_zhong_sp 
        { 
            get{ return dianZhongSp;} 
            set{ dianZhongSp = value;} 
        }

	    // 选钟商品
	    private bool xuanZhongSp;
	    public bool Xuan_zhong_sp 
        { 
            get{ return xuanZhongSp;} 
            set{ xuanZhongSp = value;} 
        }

        // 派钟商品
        private bool paiZhongSp;
        public bool Pai_zhong_sp 
        { 
            get{ return paiZhongSp;} 
            set{ paiZhongSp = value;} 
        }

        // 叫钟商品
        private bool callZhongSp;
        public bool Call_zhong_sp 
        { 
            get{ return callZhongSp;} 
            set{ callZhongSp = value;} 
        }

	    // 设置车钟商品
	    private bool setCheZhongSp;
	    /// <summary>
	    /// Set_che_zhong_sp and Shang_zhong_sp are the two entries in the _sp group that default to
	    /// true. Of the flags near the end of the constructor, only Check_order_shang_pin also
	    /// does.
	    /// </summary>
	    public bool Set_che_zhong_sp 
        { 
            get{ return setCheZhongSp;} 
            set{ setCheZhongSp = value;} 
        }

	    // 上钟商品
	    private bool shangZhongSp;
	    public bool Shang_zhong_sp 
        { 
            get{ return shangZhongSp;} 
            set{ shangZhongSp = value;} 
        }
			
	    // 快走
	    private bool shortcurSp;
		public bool Shortcur_sp 
        { 
            get{ return shortcurSp;} 
            set{ shortcurSp = value;} 
        }
			
	    // 换模式
	    private bool changeModeSp;
		public bool Change_mode_sp 
        { 
            get{ return changeModeSp;} 
            set{ changeModeSp = value;} 
        }
			
	    // 换房
	    private bool changeRoomSp;
		public bool Change_room_sp 
        { 
            get{ return changeRoomSp;} 
            set{ changeRoomSp = value;} 
        }
			
	    // 取消预约计时
	    private bool cancelBookJiShiSp;
		public bool Cancel_book_ji_shi_sp 
        { 
            get{ return cancelBookJiShiSp;} 
            set{ cancelBookJiShiSp = value;} 
        }
			
	    // 退商品
	    private bool tuiShangPinSp;
	    public bool Tui_shang_pin_sp 
        { 
            get{ return tuiShangPinSp;} 
            set{ tuiShangPinSp = value;} 
        }
			
	    // 退房
	    private bool tuiRoomSp;
		/// <summary>
		/// Tui_room_sp and Checkout are separate flags even though they are commented alike. Their
		/// values must be set independently.
		/// </summary>
		public bool Tui_room_sp 
        { 
            get{ return tuiRoomSp;} 
            set{ tuiRoomSp = value;} 
        }
			
	    // 查询订单商品
	    private bool checkOrderShangPin;
		/// <summary>
		/// Check_order_shang_pin defaults to true, so a caller that only turns features on will
		/// never see it disabled unless it sets this property to false explicitly.
		/// </summary>
		public bool Check_order_shang_pin 
        { 
            get{ return checkOrderShangPin;} 
            set{ checkOrderShangPin = value;} 
        }
			
	    // 售卖
	    private bool saleSp;
		public bool Sale_sp 
        { 
            get{ return saleSp;} 
            set{ saleSp = value;} 
        }
			
	    // 提示
	    private bool tisSp;
		public bool Tis_sp 
        { 
            get{ return tisSp;} 
            set{ tisSp = value;} 
        }
			
	    // 加钟
	    private bool jiaZhongSp;
		public bool Jia_zhong_sp 
        { 
            get{ return jiaZhongSp;} 
            set{ jiaZhongSp = value;} 
        }
			
	    // 通知结账
	    private bool notifyCheckoutSp;
		public bool Notify_checkout_sp 
        { 
            get{ return notifyCheckoutSp;} 
            set{ notifyCheckoutSp = value;} 
        }
			
	    // 查看账单
	    private bool checkBillSp;
		public bool Check_bill_sp 
        { 
            get{ return checkBillSp;} 
            set{ checkBillSp = value;} 
        }
			
	    // 通知VIP结账
	    private bool notifyVipCheckoutSp;
		public bool Notify_vip_checkout_sp 
        { 
            get{ return notifyVipCheckoutSp;} 
            set{ notifyVipCheckoutSp = value;} 
        }

        // 一级标题的跳转模式
        private int menumodels;
	    /// <summary>
	    /// The four menu values are plain ints whose defaults are 10 and 20. No set of allowed
	    /// values is enforced here, so any int the caller assigns is returned unchanged.
	    /// </summary>
	    public int Menumodels 
        { 
            get{ return menumodels;} 
            set{ menumodels = value;} 
        }
			
	    // 二级标题的跳转模式
	    private int submenumodels;
		public int Submenumodels 
        { 
            get{ return submenumodels;} 
            set{ submenumodels = value;} 
        }
			
	    // 一级标题的列表样式
	    private int menuitems;
		public int Menuitems 
        { 
            get{ return menuitems;} 
            set{ menuitems = value;} 
        }
			
	    // 二级菜单的列表样式
	    private int submenuitems;
		public int Submenuitems 
        { 
            get{ return submenuitems;} 
            set{ submenuitems = value;} 
        }
			
	    // 免费发商品数量
	    private int freeShangPinNumber;
		/// <summary>
		/// Because the backing field is an int, values above int.MaxValue cannot be assigned.
		/// Arithmetic that overflows before assignment is handled wherever the caller computes it.
		/// </summary>
		public int Free_shang_pin_number 
        { 
            get{ return freeShangPinNumber;} 
            set{ freeShangPinNumber = value;} 
        }
			
	    // 计时类型数量
	    private int jiShiTypeNumber;
		public int Ji_shi_type_number 
        { 
            get{ return jiShiTypeNumber;} 
            set{ jiShiTypeNumber = value;} 
        }
			
	    // 欢迎词
	    private string welcome;
		/// <summary>
		/// Returns the stored reference as is. A null assigned after construction replaces the
		/// empty string the constructor set.
		/// </summary>
		public string Welcome 
        { 
            get{ return welcome;} 
            set{ welcome = value;} 
        }
			
	    // 主推语
	    private string recommend;
		public string Recommend 
        { 
            get{ return recommend;} 
            set{ recommend = value;} 
        }
		
	    // 音乐选择
	    private bool selectBellType;
		/// <summary>
		/// The constructor does not assign SelectBellType, so a fresh instance reads false. The
		/// default comes from the bool type, not from an explicit choice in this class.
		/// </summary>
		public bool SelectBellType 
        { 
            get{ return selectBellType;} 
            set{ selectBellType = value;} 
        }

	    // 是否加载广告页
	    private bool selectServertItem;
		/// <summary>
		/// SelectServertItem is also left unassigned by the constructor, so it starts false until a
		/// caller sets it.
		/// </summary>
		public bool SelectServertItem 
        { 
            get{ return selectServertItem;} 
            set{ selectServertItem = value;} 
        }
			
	    // 硬件联系人
	    private string hardWareContact;
		/// <summary>
		/// HardWareContact is the one string the constructor skips. It starts null, unlike Welcome
		/// and Recommend, so readers should handle null here.
		/// </summary>
		public string HardWareContact 
        { 
            get{ return hardWareContact;} 
            set{ hardWareContact = value;} 
        }
    }
}
