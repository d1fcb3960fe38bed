/*
 * Builds the check-out window's visual tree in code: InitializeComponent creates each control,
 * stores it in the internal fields, hooks events to handlers defined elsewhere in the class, and
 * sets the stacked panels as the window Content. The room combo box binds its item list and
 * two-way selection to properties on the window itself. In the bill grid, both the header check
 * box and each row's check box send clicks to handlers. Selecting a grid row updates the current
 * product.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.RadioButtons;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
	public partial class GuestRoomCheckOut : FenteTia.Template.WindowBase
	{
		/// <summary>
		/// 房间下拉：列出 RoomInfoList，选中项与 SelectRoomInfo 双向绑定，切换房间时重建账单。
		/// </summary>
		internal ComboBox cmbRoomNo;
		internal TextBlock txtGuestName;
		internal TextBlock txtGuestTelephone;
		internal TextBlock txtRoomNo;
		internal TextBlock txtStayDays;
		internal TextBlock txtRoomType;
		internal TextBlock txtRoomPrice;
		internal TextBlock txtInType;
		internal TextBlock txtState;
		internal TextBlock txtInTime;
		internal TextBlock txtEndTime;
		internal ZenrarenDataGrid DataGrid;
		internal ZenrarenRadioButton AllItems;
		internal ZenrarenRadioButton ServiceItems;
		internal ZenrarenRadioButton CommodityItems;
		internal ZenrarenRadioButton PackageItems;
		internal ZenrarenButtonSave zenrarenButtonSave;
		internal ZenrarenButtonSave zenrarenButtonSave1;
		internal ZenrarenDataGrid DataGrid2;
		/// <summary>
		/// Created with no header or cell template set here.
		/// </summary>
		internal DataGridTemplateColumn DataGrid2TemplateColumn;
		internal TextBlock txtTotalNum;
		internal TextBlock txtTotalMoney;
		internal TextBlock txbShouldMoney;
		internal TextBlock txbNeedMoney;
		internal ZenrarenListBoxEx WayDataGrid;
		internal OtherPaymentMethodsUCtrl OtherPaymentMethodsUCtrl;
		internal WrapPanel DiscountPanel;
		internal ZenrarenButtonEx btnFreeBill;
		internal ZenrarenButtonEx btnDiscount;
		/// <summary>
		/// Holds five discount buttons; a Popup starts with IsOpen false, and nothing here opens
		/// it.
		/// </summary>
		internal Popup PopupMoreInfo;
		internal ZenrarenButtonEx btnDiscountPlan;
		internal ZenrarenButtonEx btnBillDiscount;
		internal ZenrarenButtonEx btnItemDiscount;
		internal ZenrarenButtonEx btnModifyRoomMoney;
		internal ZenrarenButtonEx ZenrarenButtonExYouHui;

		/// <summary>
		/// Every control field stays null until this runs.
		/// </summary>
		public void InitializeComponent()
		{
			Loaded += Window_Loaded;
			Closed += _freeFingerprint;
			Closing += Window_Closing;

			var root = new StackPanel();

			var guestInfoPanel = new WrapPanel();
			guestInfoPanel.Children.Add(txtGuestName = new TextBlock());
			guestInfoPanel.Children.Add(txtGuestTelephone = new TextBlock());
			guestInfoPanel.Children.Add(txtRoomNo = new TextBlock());
			guestInfoPanel.Children.Add(txtStayDays = new TextBlock());
			guestInfoPanel.Children.Add(txtRoomType = new TextBlock());
			guestInfoPanel.Children.Add(txtRoomPrice = new TextBlock());
			guestInfoPanel.Children.Add(txtInType = new TextBlock());
			guestInfoPanel.Children.Add(txtState = new TextBlock());
			guestInfoPanel.Children.Add(txtInTime = new TextBlock());
			guestInfoPanel.Children.Add(txtEndTime = new TextBlock());
			root.Children.Add(guestInfoPanel);

			cmbRoomNo = new ComboBox { DisplayMemberPath = "RoomInfoModel.v_name" };
			cmbRoomNo.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("RoomInfoList") { Source = this });
			cmbRoomNo.SetBinding(Selector.SelectedItemProperty, new Binding("SelectRoomInfo") { Source = this, Mode = BindingMode.TwoWay });
			cmbRoomNo.SelectionChanged += CmbRoomNoSelectionChanged;
			root.Children.Add(cmbRoomNo);

			var selectAllCheckBox = new FrameworkElementFactory(typeof(CheckBox));
			selectAllCheckBox.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(CheckedStateChangeCommodit));
			var itemCheckBox = new FrameworkElementFactory(typeof(CheckBox));
			itemCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked"));
			itemCheckBox.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(CheckedStateChange));

			DataGrid = new ZenrarenDataGrid();
			DataGrid.Columns.Add(new DataGridTemplateColumn
			{
				HeaderTemplate = new DataTemplate { VisualTree = selectAllCheckBox },
				CellTemplate = new DataTemplate { VisualTree = itemCheckBox }
			});
			DataGrid.SelectionChanged += DataGrid_SelectionChanged;
			root.Children.Add(DataGrid);

			var itemTypePanel = new StackPanel { Orientation = Orientation.Horizontal };
			itemTypePanel.Children.Add(AllItems = new ZenrarenRadioButton());
			AllItems.Checked += ClickAllItems;
			itemTypePanel.Children.Add(ServiceItems = new ZenrarenRadioButton());
			ServiceItems.Checked += ClickBathItems;
			itemTypePanel.Children.Add(CommodityItems = new ZenrarenRadioButton());
			CommodityItems.Checked += ClickGoodsItems;
			itemTypePanel.Children.Add(PackageItems = new ZenrarenRadioButton());
			PackageItems.Checked += ClickPackageItems;
			itemTypePanel.Children.Add(zenrarenButtonSave = new ZenrarenButtonSave());
			zenrarenButtonSave.Click += BtnHandTransferInClick;
			itemTypePanel.Children.Add(zenrarenButtonSave1 = new ZenrarenButtonSave());
			zenrarenButtonSave1.Click += BtnRoomWashInClick;
			root.Children.Add(itemTypePanel);

			DataGrid2 = new ZenrarenDataGrid();
			DataGrid2.Columns.Add(DataGrid2TemplateColumn = new DataGridTemplateColumn());
			root.Children.Add(DataGrid2);

			var totalPanel = new StackPanel { Orientation = Orientation.Horizontal };
			totalPanel.Children.Add(txtTotalNum = new TextBlock());
			totalPanel.Children.Add(txtTotalMoney = new TextBlock());
			totalPanel.Children.Add(txbShouldMoney = new TextBlock());
			totalPanel.Children.Add(txbNeedMoney = new TextBlock());
			root.Children.Add(totalPanel);

			WayDataGrid = new ZenrarenListBoxEx();
			WayDataGrid.MouseDoubleClick += DataGrid_MouseDoubleClick;
			root.Children.Add(WayDataGrid);

			root.Children.Add(OtherPaymentMethodsUCtrl = new OtherPaymentMethodsUCtrl());

			DiscountPanel = new WrapPanel();
			var firstActionButton = new ZenrarenButtonEx();
			firstActionButton.Click += ClickMemberName;
			DiscountPanel.Children.Add(firstActionButton);
			var secondActionButton = new ZenrarenButtonEx();
			secondActionButton.Click += ClickMemberFingerpint;
			DiscountPanel.Children.Add(secondActionButton);
			DiscountPanel.Children.Add(btnFreeBill = new ZenrarenButtonEx());
			btnFreeBill.Click += ClickFreeSingle;
			DiscountPanel.Children.Add(btnDiscount = new ZenrarenButtonEx());
			btnDiscount.Click += PromotionClick;

			var moreInfoPanel = new StackPanel();
			moreInfoPanel.Children.Add(btnDiscountPlan = new ZenrarenButtonEx());
			btnDiscountPlan.Click += DiscountPlanClick;
			moreInfoPanel.Children.Add(btnBillDiscount = new ZenrarenButtonEx());
			btnBillDiscount.Click += BillDiscountClick;
			moreInfoPanel.Children.Add(btnItemDiscount = new ZenrarenButtonEx());
			btnItemDiscount.Click += ProjectDiscountClick;
			moreInfoPanel.Children.Add(btnModifyRoomMoney = new ZenrarenButtonEx());
			btnModifyRoomMoney.Click += btnJMMoney_Click;
			moreInfoPanel.Children.Add(ZenrarenButtonExYouHui = new ZenrarenButtonEx());
			ZenrarenButtonExYouHui.Click += ClickBillZero;
			PopupMoreInfo = new Popup { Child = moreInfoPanel };
			DiscountPanel.Children.Add(PopupMoreInfo);
			root.Children.Add(DiscountPanel);

			Content = root;
		}

		/// <summary>
		/// 商品列表选中行即当前商品
		/// </summary>
		private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The as cast yields null when no row is selected, so the current product is cleared
			// instead of throwing.
			SelectSellProductInfo = DataGrid.SelectedItem as VallaNia.Models.Model.SellProductInfoModel;
		}
	}
}
