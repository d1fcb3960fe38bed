/*
 * Builds the checkout product list control in code, holds the discount parameters and reduction
 * flags used elsewhere in the class, and defines small matcher classes. Each matcher keeps one
 * reference object in a field, and its instance methods act as predicates or per-row actions over
 * lists of SellProductInfoModel, ListHandModel or base_hand_info. InitializeComponent must run
 * before anything touches the controls, because it creates them and wires the load, visibility,
 * search, key and button handlers. The list's ItemsSource binds to SellProductInfoList on the
 * DataContext. The constants and enums at the end name the codes for item list types, statuses and
 * tags.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.TextBoxs;
using System.ComponentModel;
using GarviTro;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Models.Model;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
	public partial class Checkout_NewHandProductListUCtrl : UserControl, INotifyPropertyChanged
	{
		#region 界面控件
		/// <summary>
		/// The control has no markup: its controls are created in code by InitializeComponent
		/// below, and every field stays null until that runs.
		/// </summary>
		internal ZenrarenListBoxEx listBoxsGoods;
		internal TzxSearchTextBoxKeyBoard txtCommoditySearch;
		internal Button BtnReadCard;
		internal Button BtnDiscounts;
		internal Label labHnadNo;
		internal TextBlock tbxRoomNo;
		internal Label labRoomMoney;
		internal Label labfwfMoney;

		/// <summary>
		/// The header panel is docked to the top and the toolbar to the bottom, and the list is
		/// added last, so the DockPanel gives the list all the remaining space. Calling this a
		/// second time would rebuild every control and subscribe the Loaded and IsVisibleChanged
		/// handlers again.
		/// </summary>
		public void InitializeComponent()
		{
			Loaded += UserControlHand_Loaded;
			IsVisibleChanged += UserControl_IsVisibleChanged;

			var root = new DockPanel();

			var headPanel = new WrapPanel();
			headPanel.Children.Add(labHnadNo = new Label());
			headPanel.Children.Add(tbxRoomNo = new TextBlock());
			headPanel.Children.Add(labRoomMoney = new Label());
			headPanel.Children.Add(labfwfMoney = new Label());
			DockPanel.SetDock(headPanel, Dock.Top);
			root.Children.Add(headPanel);

			var toolPanel = new WrapPanel();
			txtCommoditySearch = new TzxSearchTextBoxKeyBoard();
			txtCommoditySearch.OnSearch += TxtCommoditySearch_OnSearch;
			txtCommoditySearch.KeyDown += txtCommoditySearch_KeyDown;
			toolPanel.Children.Add(txtCommoditySearch);
			BtnReadCard = new Button { Content = "读卡" };
			BtnReadCard.Click += BtnReadCard_Click;
			toolPanel.Children.Add(BtnReadCard);
			var btnMore = new Button { Content = "更多" };
			btnMore.Click += BtnMore_Click;
			toolPanel.Children.Add(btnMore);
			var btnTypeChecked = new Button { Content = "全选" };
			btnTypeChecked.Click += BtnTypeChecked_Click;
			toolPanel.Children.Add(btnTypeChecked);
			var btnSkipDeduct = new Button { Content = "跳过扣减" };
			btnSkipDeduct.Click += BtnSkipDeduct_Click;
			toolPanel.Children.Add(btnSkipDeduct);
			toolPanel.Children.Add(BtnDiscounts = new Button { Content = "优惠" });
			var btnRoomTableConsumption = new Button { Content = "消费" };
			btnRoomTableConsumption.Click += BtnRoomTableConsumption_Click;
			toolPanel.Children.Add(btnRoomTableConsumption);
			var btnReceipt = new Button { Content = "备注" };
			btnReceipt.Click += BtnReceiptHandlerForLSCKH_Click;
			toolPanel.Children.Add(btnReceipt);
			DockPanel.SetDock(toolPanel, Dock.Bottom);
			root.Children.Add(toolPanel);

			listBoxsGoods = new ZenrarenListBoxEx();
			listBoxsGoods.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("SellProductInfoList"));
			root.Children.Add(listBoxsGoods);

			Content = root;
		}

		/// <summary>
		/// Scrolls the first ScrollViewer inside the element by the wheel delta, so the list
		/// scrolls wherever the pointer is over it.
		/// </summary>
		private void ScrollUseMouseWheel(FrameworkElement fElement, MouseWheelEventArgs e)
		{
			ScrollViewer scrollViewer = FindScrollViewer(fElement);
			if (scrollViewer == null)
			{
				return;
			}
			// A positive Delta means the wheel turned away from the user, so it is subtracted to
			// move the view up. For example, a Delta of 120 at offset 300 asks for offset 180.
			scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
			// Marking the event handled stops it from routing further, so an enclosing scroller
			// does not also scroll.
			e.Handled = true;
		}

		/// <summary>
		/// Searches depth-first in child order and returns the element itself if it is a
		/// ScrollViewer. It returns null when the tree holds none, for example before the list's
		/// template has been applied.
		/// </summary>
		private static ScrollViewer FindScrollViewer(DependencyObject element)
		{
			if (element is ScrollViewer viewer)
			{
				return viewer;
			}
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
			{
				ScrollViewer child = FindScrollViewer(VisualTreeHelper.GetChild(element, i));
				if (child != null)
				{
					return child;
				}
			}
			return null;
		}
		#endregion

		#region 优惠参数
		/// <summary>
		/// 买赠/超时优惠的参数，由 baseManagementInitBathFunPar 与 baseManagementInitOverTimePar 从前台设置读入。
		/// </summary>
		private int m_startReducedTicketsItem;          // i_start_reduced_Tickets_item
		private int m_fullReductionMoney;          // i_FullReductionMoney
		private decimal m_freeEntryConsumptionMoney;      // i_free_entry_consumption_money
		private int m_freeEntryWay;          // i_free_entry_way
		private int m_freeEntryWayType;          // i_free_entry_way_type
		private int m_startReducedOverTimeItem;          // i_start_reduced_Over_Time_item
		private decimal m_freeEntryOverTimeMoney;      // i_free_entry_consumption_Over_Time_money
		private int m_freeEntryOverTimeWay;          // i_free_entry_Over_Time_way
		private int m_freeEntryOverTimeWayType;          // i_free_entry_Over_Time_way_type
		private int m_overnightFeeItem;          // i_overnight_fee_item
		private int m_derateServer;          // i_derate_server
		/// <summary>
		/// Set by ResetReductionState and cleared after one RecalculationReduction: the buy-gift
		/// (m_runBuyGiftReduction) and overtime (m_runOverTimeReduction) passes run only while they are true.
		/// </summary>
		private bool m_runBuyGiftReduction;
		private bool m_runOverTimeReduction;
		private bool m_runServiceFeeReduction;
		private bool m_hasHandWithoutOrder;
		/// <summary>
		/// 服务器时间：登录时本机时钟已与服务器对时，故取数据库当前时间。
		/// </summary>
		private DateTime m_dateTimeServer
		{
			get { return VeltaVia.Common.GlobalConstant.DATABASE_NOW_TIME; }
		}
		#endregion

		private sealed partial class ProductMatcher
		{
			/// <summary>
			/// The predicates below compare against this field, so it must be set before any of its
			/// methods is passed to a list search.
			/// </summary>
			public bill_prestore_item prestoreItem;

			public SellProductInfoModel product;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesDishesKey(SellProductInfoModel e)
			{
				// Links a row to the stored item by comparing the row's dishes key with the stored
				// item's relevance key, not with its own dishes key. This method, like
				// MatchesPrestorePk, reads e.PrestoreItem without a null check, so it should only
				// be applied to rows that have a prestore item.
				return e.PrestoreItem.v_dishes_key == prestoreItem.v_relevance_key;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesPrestorePk(SellProductInfoModel e)
			{
				return e.PrestoreItem.pk == prestoreItem.pk;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool HasMatchingPrestorePk(SellProductInfoModel e)
			{
				// The cast to object makes the null test a plain reference comparison that no
				// overloaded == on the type can change. Rows without a prestore item are skipped
				// instead of dereferenced.
				return (object)e.PrestoreItem != null && e.PrestoreItem.pk == prestoreItem.pk;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesGuid(SellProductInfoModel e)
			{
				return e.Guid == product.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void CopyCheckedState(SellProductInfoModel e)
			{
				e.IsChecked = product.IsChecked;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsRelatedToProduct(SellProductInfoModel e)
			{
				// Selects the rows attached to product, meaning those whose RelevanceGuid points
				// at the product's Guid.
				return e.RelevanceGuid == product.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void CopyCheckedStateToRelated(SellProductInfoModel e)
			{
				e.IsChecked = product.IsChecked;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool SharesRelevance(SellProductInfoModel e)
			{
				// Matches the whole group product belongs to, which is every sibling with the same
				// RelevanceGuid plus the parent row whose Guid equals it. For example, if
				// product.RelevanceGuid is G, the rows with RelevanceGuid G and the row with Guid
				// G all match.
				return e.RelevanceGuid == product.RelevanceGuid || e.Guid == product.RelevanceGuid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void CopyCheckedStateToSharing(SellProductInfoModel e)
			{
				// Paired with SharesRelevance so that checking or unchecking one row spreads that
				// state across its group.
				e.IsChecked = product.IsChecked;
			}
		}

		private sealed class ProductGuidMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesGuid(SellProductInfoModel e)
			{
				return e.Guid == Product.Guid;
			}

			public SellProductInfoModel Product;
		}

		private sealed class ProductLowerGuidMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesGuid(SellProductInfoModel e)
			{
				// Compares against the guid member of Product rather than Guid, which is what sets
				// this class apart from ProductGuidMatcher.
				return e.Guid == Product.guid;
			}

			public SellProductInfoModel Product;
		}

		private sealed class HandRoomMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesRoom(ListHandModel e)
			{
				// The room button's Tag must hold the room id, since it is turned into a string
				// and compared with RoomId.
				return e.RoomId == RoomButton.Tag.ToString();
			}

			public Button RoomButton;
		}

		private sealed class HandInfoMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesPk(base_hand_info e)
			{
				return e.pk == Hand.pk;
			}

			public base_hand_info Hand;
		}

		private sealed class HandInfoPkMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesPk(base_hand_info e)
			{
				return e.pk == Hand.pk;
			}

			public base_hand_info Hand;
		}

		/// <summary>
		/// 初始化扫描枪查询：计时从现在开始，读卡状态就绪，并记下是否启用了智能锁
		/// </summary>
		private void InitScanSearchConfig()
		{
			// Only the returned flag is kept; the value written to lockValue is discarded.
			decimal lockValue = 0;
			_lastScanEnergyTime = DateTime.Now;
			_lastClickTimes = 0;
			_isReadState = true;
			hasEnableSmartLock = VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.HasEnableSmartLock(out lockValue);
		}

		/// <summary>
		/// 数据加载完成后把手牌列表滚回第一项
		/// </summary>
		private void OnLoadDataBegin()
		{
			// The count check avoids indexing an empty list.
			if (listBoxsGoods.Items.Count > 0)
			{
				listBoxsGoods.ScrollIntoView(listBoxsGoods.Items[0]);
			}
		}

		/// <summary>
		/// 核对结账手牌：按主键重新读取每个手牌，已不存在的手牌从结账列表去掉，其余换成最新的记录
		/// </summary>
		private void CheckHandConsumptionExistenceData()
		{
			// The loop walks backwards so that RemoveAt does not shift entries it has not visited
			// yet. For example, in a list of three, removing index 2 leaves indexes 1 and 0 where
			// they were.
			for (int i = m_handInfoList.Count - 1; i >= 0; i--)
			{
				base_hand_info hand = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModel(m_handInfoList[i].pk);
				if (hand == null)
				{
					m_handInfoList.RemoveAt(i);
				}
				else
				{
					// Replacing the entry in place keeps the list order while picking up the
					// latest stored values.
					m_handInfoList[i] = hand;
				}
			}
		}

		/// <summary>
		/// 结账单号取所选的第一张账单
		/// </summary>
		private void CreateBill()
		{
			// Needs m_billDatalist to hold at least one bill, because index 0 is read without a
			// check.
			BillNo = m_billDatalist[0].v_no;
		}

		/// <summary>
		/// 手牌的消费列表为空时补一个空列表，使其可以并入结账商品
		/// </summary>
		private void WindowFoodAdd(ListHandModel item)
		{
			// A list that already exists, whether empty or not, is left untouched.
			if (item.SellProductInfoModelList == null)
			{
				item.SellProductInfoModelList = new System.Collections.ObjectModel.ObservableCollection<SellProductInfoModel>();
			}
		}

		/// <summary>
		/// 刷新手牌列表的显示
		/// </summary>
		private void RefreshSelectHandList()
		{
			// Items.Refresh regenerates the displayed items, so property changes that raised no
			// notification still show up.
			listBoxsGoods.Items.Refresh();
		}

		/// <summary>
		/// 加入手牌后刷新手牌号与列表显示
		/// </summary>
		private void RefreshView()
		{
			labHnadNo.Content = loadHandData();
			listBoxsGoods.Items.Refresh();
		}

		/// <summary>
		/// 重新加载前打开买赠与超时减免的计算，加载后重算一遍
		/// </summary>
		private void MassiveAction()
		{
			// Only the buy-gift and overtime flags are set here; m_runServiceFeeReduction keeps
			// whatever value it had.
			m_runBuyGiftReduction = true;
			m_runOverTimeReduction = true;
		}

		/// <summary>
		/// 手动选择手牌（未启用智能锁时读卡）：选中的手牌号按查询框加入
		/// </summary>
		private void SelectHandManually(object sender, RoutedEventArgs e)
		{
			VeltaVia.Views.FrontDeskViews.HandOperation.HandSelectInput handSelectInput = new VeltaVia.Views.FrontDeskViews.HandOperation.HandSelectInput(VeltaVia.Views.FrontDeskViews.HandOperation.HandInputOperate.SelectHand);
			handSelectInput.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
			handSelectInput.ShowDialog();
			// A null handInfo means the dialog was closed without choosing a hand, so nothing is
			// added.
			if (handSelectInput.handInfo == null)
			{
				return;
			}
			txtCommoditySearch.Text = handSelectInput.handInfo.v_no;
			AddHandInfo();
		}
	}

	/// <summary>
	/// 预存项目列表类型（bill_prestore_item.i_item_list_type）
	/// </summary>
	public static class EnumItemListType
	{
		/// <summary>商品</summary>
		public const string Commodity = "0";
		/// <summary>房费</summary>
		public const string YC_Room = "4";
		/// <summary>超时（加钟）项目，BillsManager.GetPrestoreItemsDDModelForOberTimeItem 按此取数</summary>
		public const string YC_OverTime = "7";
	}

	/// <summary>
	/// 结账商品行的状态（SellProductInfoModel.Status：0 正常，1 退单，2 赠送）
	/// </summary>
	public static class PrestoreStatus
	{
		/// <summary>已试结账</summary>
		public const int TrialCheckout = 3;
	}

	/// <summary>
	/// 消账处理用到的标记
	/// </summary>
	public static class HandlerSetting
	{
		/// <summary>组合中项目名称前的标记</summary>
		public const string PublicTag_For_Item_In_Combins = "【组合】";
		/// <summary>房间超时项目在 v1 中的标记</summary>
		public const string PublicTag_For_Flag_Of_RoomOverTime = "RoomOverTime";
	}

	/// <summary>
	/// 结账商品行的列表类型（SellProductInfoModel.I_item_list_type）；无存量取值，从 100 起
	/// </summary>
	public enum ListCommodityTypeEnum
	{
		commodity = 100,
		addservice = 101,
		pack = 102,
		point = 103
	}

	/// <summary>
	/// 商品种类（SellProductInfoModel.n_product_kind）；无存量取值，从 100 起
	/// </summary>
	public enum ProductKind
	{
		Vod = 100
	}
}
