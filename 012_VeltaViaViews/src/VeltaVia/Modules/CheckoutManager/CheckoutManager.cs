using System;
using System.Collections.Generic;
using System.Windows;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using ElmeVia.Models.Model;
using Microsoft.Win32;
using System.Windows.Controls;

namespace VeltaVia.Modules.CheckoutManager
{
	/// <summary>
	/// 结账业务类
	/// </summary>
	public partial class CheckoutManager
	{
		#region 公共属性
		//支付方式集合
		public static List<CheckOutPaymentWayModel> checkOutPaymentWayList;

		#region 会员业务类
		/// <summary>
		/// 使用会员折扣的积分 
		/// </summary>
		public decimal djqYHMoney = 0;
		/// <summary>
		/// 使用的积分优惠信息
		/// </summary>
		public string djqYHInfo = "";
		#endregion
		/// <summary>
		/// 酒店门店编号
		/// </summary>
		public string m_strRestaurantNumber;
		/// <summary>
		/// 桌台号
		/// </summary>
		public string tableNo;
		/// <summary>
		/// 桌台名称
		/// </summary>
		public string tableName;
		/// <summary>
		/// 客人编号
		/// </summary>
		public string handworkNo;
		/// <summary>
		/// 应收金额：等于消费金额加上附加费减去优惠
		/// </summary>
		public decimal needPay = 0;
		/// <summary>
		/// 所有菜品数量
		/// </summary>
		public decimal dishesCount = 0;
		/// <summary>
		/// 优惠
		/// </summary>
		public decimal youhuiMoney = 0;
		/// <summary>
		/// 折扣
		/// </summary>
		public decimal zhekouMoney = 0;
		/// <summary>
		/// 赠送
		/// </summary>
		public decimal zengsongMoney = 0;
		/// <summary>
		/// 抹零
		/// </summary>
		public decimal molingMoney = 0;
		/// <summary>
		/// 消费金额
		/// </summary>
		public decimal xiaoFeiMoney = 0;
		/// <summary>
		/// 输入金额
		/// </summary>
		public decimal inputMoney = 0;
		/// <summary>
		/// 最后金额：等于应收金额加上招待费
		/// </summary>
		public decimal lastMoney = 0;
		/// <summary>
		/// /定义参加满减活动金额
		/// </summary>
		public decimal joinMjhdMoney=0;
		/// <summary>
		/// 会员消费的金额  除去赠送和其他之外的攒下  储值的零钱
		/// </summary>

		public decimal memberConsumeMoney = 0;

		//反结账标识
		public bool isReturnBills = false;
		/// <summary>
		/// Remains null unless a reverse checkout sets it, so readers should treat null as meaning
		/// no earlier bill.
		/// </summary>
		public string returnBeforeBillNo = null;

		public string remark;

		/// <summary>
		/// These lists and models are static and outlive any single checkout, so they still hold
		/// the previous table's data until reassigned.
		/// </summary>
		public static List<GarviTro.base_hand_info> m_handInfoList;
		public static List<GarviTro.bill_order_data> m_billOrderDataList;
		public static List<GarviTro.base_room_Info> m_roomInfoList;
		public static List<GarviTro.bill_order_emp_time_rules> m_empTimeRulesInfoList;
		public static List<VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl.EquipmentInfoModel> m_equipmentInfoList;

		public static GarviTro.bill_order_data m_OrderDataModel;
		public static GarviTro.base_room_Info m_DataRoomTable;
		public static GarviTro.base_hand_info m_DataHandInfo;

		/// <summary>
		/// Static, so every checkout shares this value; set it before each checkout rather than
		/// relying on the value left from the last one.
		/// </summary>
		public static CheckoutType checkoutType;
		//账单编号
		public static string m_handGroupNO;
		//房间费
		public static decimal roomMoney;
		//服务费
		public static decimal fwfMoney;
		/// <summary>
		/// 计费规则金额
		/// </summary>
		public static decimal jfgzjrjfMoney;
		/// <summary>
		/// 补计费规则金额
		/// </summary>
		public static decimal jfgzbjrjfMoney;
		//结账房间费
		public static decimal checkoutRoomMoney;
		//结账服务费
		public static decimal checkoutFwfMoney;
		//自定义房间金额：结账方式计算的不走钟金额
		public static decimal handMoney;
		/// <summary>
		/// Kept beside the room fees above and, like them, shared by all checkouts through the
		/// static field.
		/// </summary>
		public static decimal f_room_zhekou_money;
		//分时包房钟点费
		public static decimal roomKtMoney;
		//分时包房会员折扣钟点费
		public static decimal roomJmKtMoney = 0;
		/// <summary>
		/// Starts at zero like roomJmKtMoney; the other static amounts default to zero only until
		/// the first checkout writes them.
		/// </summary>
		public static decimal cyJmKtRoomMoney = 0;
		//住宿结账金额(考虑到附加费及优惠)
		public static decimal m_guestRoomMoney;
		//住宿优惠金额
		public static decimal m_guestRoomYouHuiMoney;
		//自定义时长优惠金额
		public static decimal m_yhjYouHuiTimeMoney;
		//钟点不支持会员支付方式支付的金额
		public static decimal timeNotsupportMemPayMoney;
		//钟点不支持会员支付方式和赠送支付的金额
		public static decimal timeNotsupportMemZSPayMoney;
		//陪练营收金额
		public static decimal m_peiLianYingShouMoney;
		//陪练费用
		public static decimal m_peiLianMoney;
		//陪练优惠
		public static decimal m_peiLianYouHuiMoney;
		//其他费用
		public static decimal m_elseAllMoney;
		public static decimal dxcMoney;
		public static decimal cyDxcMoney;
		public static decimal qcfMoney;
		#endregion

		#region 本地变量
		//是否打印小票
		public bool IsPrintBill = true;
		//结账是否小票打印
		public bool IsCheckOutPrint = false;
		/// <summary>
		/// 是否发送小票短信
		/// </summary>
		public bool IsSendBillSms = true;

		/// <summary>
		/// Instance fields such as this one and the amounts above persist between checkouts on the
		/// shared instance unless reset.
		/// </summary>
		public bool isSend = false;

		/// <summary>
		/// Per-instance state; because only one instance is ever handed out, concurrent checkouts
		/// would share this step counter and the message below.
		/// </summary>
		private int	m_checkoutStep = 0;

		private string m_checkoutMessage = "";
		#endregion
		#region 协议模式类并发控制
		public static string orderRemark;
		/// <summary>
		/// CheckoutManager 对象实例
		/// </summary>
		private static CheckoutManager m_instance = null;
		/// <summary>
		/// Held on the single instance, so a receipt model from one checkout remains visible to the
		/// next until replaced.
		/// </summary>
		private ElmeVia.Models.Model.BillsReceiptModel m_billsReceiptModel = null;
		private ElmeVia.Models.Model.BillCheckPrintModel m_billCheckPrintModel = null;
		#endregion

		#region 锁

		/// <summary>
		/// 构造函数
		/// </summary>
		private CheckoutManager() { }

		/// <summary>
		/// 单例模式对象的初始化
		/// </summary>
		/// <returns></returns>
		public static CheckoutManager Instance()
		{
			// Double-checked lock: the outer test skips locking once the instance exists, and the
			// inner test stops two threads that both saw null from creating two instances.
			if (m_instance == null)
			{
				lock (m_lockObject)
				{
					if (m_instance == null)
					{
						m_instance = new CheckoutManager();
					}
				}
			}
			return m_instance;
		}
		/// <summary>
		/// 异步委托
		/// </summary>
		/// <returns></returns>
		public bool BeginCheckOut(Action clearMethod, SpecialPayment spPayment = SpecialPayment.SpecialPaymentNormalBills)
		{
			// Cleared before each run so a message left by an earlier checkout on this shared
			// instance is not read as the result of this one.
			m_checkoutMessage = "";
			CheckoutDelegate cd = new CheckoutDelegate(NotRepeatClickAction);
			// The caller's thread blocks in EndInvoke until NotRepeatClickAction returns, so this call
			// is synchronous for its caller even though the work runs on a thread-pool thread; any
			// exception thrown in NotRepeatClickAction is rethrown here.
			IAsyncResult async = cd.BeginInvoke(clearMethod, spPayment, null, null);
			bool asyncCode = cd.EndInvoke(async);

			return asyncCode;
		}
		/// <summary>
		/// Static and initialized with the type, so it already exists when Instance() first locks
		/// on it.
		/// </summary>
		static object m_lockObject = new object();
		#endregion
		#region 多线程异步处理
		/// <summary>
		/// 银联视图清理
		/// </summary>
		public static DelegateUnionPayViewClearMethod delegateUnionPayViewClearMethod;
		/// <summary>
		/// 从银联视图清理返回方法
		/// </summary>
		public static DelegateUnionPayViewClearMethod delegateClearMethod;
		#endregion

		#region 私有方法
		private static string m_checkoutText;
		#endregion

		//定义钟点房内房间人数统计
		public static Dictionary<int,int> m_roomHnadCountDictionary;
		//定义酒水单列表
		public static List<GarviTro.bill_prestore_item> m_itemModelList;
		//套餐单列表
		public static List<GarviTro.sale_package_detail> m_packageDetail;

	}
}
