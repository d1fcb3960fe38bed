/*
 * Turns clicks on the front-desk toolbar into room and shift actions. Most buttons go through one
 * handler that switches on the button's Name, checks that a room is selected where needed, writes
 * a system log entry with the operator's name and number, and then passes the name to the
 * roomToolBarDalegate callback. The host that places this control must assign that callback; until
 * it does, the forwarding branches stop after their checks. A few buttons instead open their own
 * modal windows or swap the main windows. Separate handlers open two popup menus, and
 * loadShortcutKeyText rewrites button captions through the shortcut-key manager.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Views.FrontDeskViews.CommodityExpend;
using VeltaVia.Views.FrontDeskViews.HandOperation;

namespace VeltaVia.Views.FrontDeskViews.handUserControl
{
	/// <summary>
	/// Interaction logic for HandToolsBarUserControl.xaml
	/// </summary>
	public partial class HandToolsBarUserControl : UserControl
	{
		/// <summary>
		/// The callback is cleared before InitializeComponent, so nothing is forwarded until the
		/// host assigns it after construction.
		/// </summary>
		public HandToolsBarUserControl()
		{
			this.roomToolBarDalegate = null;
			this.InitializeComponent();
		}

		/// <summary>
		/// Host-supplied receiver for toolbar actions. It is given the clicked button's Name, or an
		/// empty string after the room-exchange dialog closes. Every call site checks it for null
		/// first.
		/// </summary>
		public HandToolsBarUserControl.RoomToolBarDalegate roomToolBarDalegate;

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// WorkArea is the primary screen minus the taskbar, so the bar spans the usable width.
			// This is read once at load and is not updated if the work area changes later.
			this.Width = SystemParameters.WorkArea.Width;
		}

		/// <summary>
		/// Shared click handler. Branches are chosen by the XAML Name, so renaming a button in
		/// markup moves it to the default branch. That branch forwards the name without a selection
		/// check or a log entry.
		/// </summary>
		private void Hannd_MouseClick(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			// Any sender that is not a Button returns here, so only Button elements reach the
			// switch.
			if (button == null)
			{
				return;
			}
			string name = button.Name;
			switch (name)
			{
				case "btnOpenTab":
					// The current selection is the static m_roomTableModel on RoomTableListUCtrl,
					// which other code sets. When it is null, the "please select a room" prompt is
					// shown and nothing is logged or forwarded.
					if (VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl.m_roomTableModel == null)
					{
						MessageBoxHelper.Show("请选择房间!", "提示");
					}
					else if (this.roomToolBarDalegate != null)
					{
						// The log body is built from CurrentUser's v_name and v_no. For a user
						// whose v_no is 12, the second field reads 12. The same format is repeated
						// in every branch that logs.
						string message7 = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						// The log entry is written only when a callback exists, and always before
						// it is invoked. If the callback throws, the entry is already stored.
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("新开房", message7, 0);
						this.roomToolBarDalegate(name);
					}
					break;
				// The turn, combine, disassembl and cancel cases below follow the same
				// check-log-forward shape. Only the log title passed to InsertLoggerToSystem
				// differs.
				case "btnTurnTab":
					if (VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl.m_roomTableModel == null)
					{
						MessageBoxHelper.Show("请选择房间!", "提示");
					}
					else if (this.roomToolBarDalegate != null)
					{
						string messageTurn = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("转房", messageTurn, 0);
						this.roomToolBarDalegate(name);
					}
					break;
				case "btnCombineTab":
					if (VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl.m_roomTableModel == null)
					{
						MessageBoxHelper.Show("请选择房间!", "提示");
					}
					else if (this.roomToolBarDalegate != null)
					{
						string messageCombine = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("并房", messageCombine, 0);
						this.roomToolBarDalegate(name);
					}
					break;
				case "btnDisassemblTab":
					if (VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl.m_roomTableModel == null)
					{
						MessageBoxHelper.Show("请选择房间!", "提示");
					}
					else if (this.roomToolBarDalegate != null)
					{
						string messageDisassembl = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("维修中", messageDisassembl, 0);
						this.roomToolBarDalegate(name);
					}
					break;
				case "btnCancelTab":
					if (VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl.m_roomTableModel == null)
					{
						MessageBoxHelper.Show("请选择房间!", "提示");
					}
					else if (this.roomToolBarDalegate != null)
					{
						string message14 = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("退房", message14, 0);
						this.roomToolBarDalegate(name);
					}
					break;
				case "btnUpdateRoom":
					if (VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl.m_roomTableModel == null)
					{
						// Unlike the other selection-checked cases, this one logs even when no
						// room is selected, and does so before the prompt appears. Both outcomes
						// leave a log entry with the same title.
						string messageNoRoom = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("修改房间", messageNoRoom, 0);
						MessageBoxHelper.Show("请选择房间!", "提示");
					}
					else if (this.roomToolBarDalegate != null)
					{
						string messageUpdate = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("修改房间", messageUpdate, 0);
						this.roomToolBarDalegate(name);
					}
					break;
				case "MenuItemRepair":
					// This check is stricter than the cases above: a selection whose Data is null
					// counts as no room and gets the same prompt.
					if (VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl.m_roomTableModel == null || VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl.m_roomTableModel.Data == null)
					{
						MessageBoxHelper.Show("请选择房间!", "提示");
					}
					else if (this.roomToolBarDalegate != null)
					{
						string message3 = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("维修中", message3, 0);
						this.roomToolBarDalegate(name);
					}
					break;
				case "btnHandmanagement":
					// Switches to shift management. The room window is hidden rather than closed,
					// so it can be shown again with its state intact.
					if (App.m_RoomTableModelFrontMainWindow != null)
					{
						App.m_RoomTableModelFrontMainWindow.Hide();
					}
					if (App.m_HandManagementFrontMainWindow != null)
					{
						// The cached window is reused, and its hand list is refreshed through
						// UpDataHandListInfo(true) before it is shown and activated. No log entry
						// is written on this path.
						App.m_HandManagementFrontMainWindow.handListUserControl.UpDataHandListInfo(true);
						App.m_HandManagementFrontMainWindow.Show();
						App.m_HandManagementFrontMainWindow.Activate();
					}
					else
					{
						VeltaVia.Views.FrontDeskViews.FrontDeskViews.HandManagementFrontMainWindow handmanagementFrontMainWindow = new VeltaVia.Views.FrontDeskViews.FrontDeskViews.HandManagementFrontMainWindow();
						// CurrentWindow becomes the owner of dialogs opened later from this
						// toolbar. It is updated only when the window is newly created; on reuse
						// it keeps its earlier value.
						VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow = handmanagementFrontMainWindow;
						// Caching the instance in App makes the next click take the reuse branch
						// above instead of building a second window.
						App.m_HandManagementFrontMainWindow = handmanagementFrontMainWindow;
						string message11 = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("交班管理", message11, 0);
						handmanagementFrontMainWindow.Show();
					}
					// These timers are static members that may not exist yet, hence the null
					// checks. The two shift-window timers are started and the room window's timer
					// is stopped, whichever branch ran above.
					if (VeltaVia.Views.FrontDeskViews.FrontDeskViews.HandManagementFrontMainWindow.timerHandDeposit != null)
					{
						VeltaVia.Views.FrontDeskViews.FrontDeskViews.HandManagementFrontMainWindow.timerHandDeposit.Start();
					}
					if (VeltaVia.Views.FrontDeskViews.FrontDeskViews.HandManagementFrontMainWindow.timerDispatcher != null)
					{
						VeltaVia.Views.FrontDeskViews.FrontDeskViews.HandManagementFrontMainWindow.timerDispatcher.Start();
					}
					if (VeltaVia.Views.FrontDeskViews.FrontDeskViews.RoomTableModelFrontMainWindow.timer != null)
					{
						VeltaVia.Views.FrontDeskViews.FrontDeskViews.RoomTableModelFrontMainWindow.timer.Stop();
					}
					break;
				case "btnPreBill":
					// Pre-bill and re-checkout skip the room-selection check and forward as soon
					// as a callback exists.
					if (this.roomToolBarDalegate != null)
					{
						string message6 = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("预览消费", message6, 0);
						this.roomToolBarDalegate(name);
					}
					break;
				case "btnReCheckOut":
					if (this.roomToolBarDalegate != null)
					{
						string message2 = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("反结账", message2, 0);
						this.roomToolBarDalegate(name);
					}
					break;
				case "btnHandExchangeRoom":
				{
					ExchangeHandRommWindow exchangeHandRommWindow = null;
					// With no usable selection, the dialog is built without room data; otherwise
					// it receives the selected room's Data.
					if (VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl.m_roomTableModel == null || VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl.m_roomTableModel.Data == null)
					{
						exchangeHandRommWindow = new ExchangeHandRommWindow();
					}
					else
					{
						exchangeHandRommWindow = new ExchangeHandRommWindow(VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl.m_roomTableModel.Data);
					}
					// ShowDialog blocks here until the exchange window closes, and it is owned by
					// CurrentWindow.
					exchangeHandRommWindow.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
					exchangeHandRommWindow.ShowDialog();
					// After the dialog closes, the callback gets an empty string rather than the
					// button name, whatever happened in the dialog. Nothing is logged for this
					// action.
					if (this.roomToolBarDalegate != null)
					{
						this.roomToolBarDalegate("");
					}
					break;
				}
				case "btnInmechanic":
				{
					// No room selection is needed here. The log entry is written before
					// ShowDialog, so it is recorded even if the dialog is closed without doing
					// anything.
					CommodityExpendWindow commodityExpendWindow = new CommodityExpendWindow();
					commodityExpendWindow.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
					string message16 = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
					VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("商品赠送", message16, 0);
					commodityExpendWindow.ShowDialog();
					break;
				}
				case "btnDocumentsQuery":
				{
					// Same pattern as the goods dialog: create the window, set its owner to
					// CurrentWindow, log, then show it modally.
					VeltaVia.Views.FrontDeskViews.DocumentsQuery.ConsumerReturnWindow consumerReturnWindow = new VeltaVia.Views.FrontDeskViews.DocumentsQuery.ConsumerReturnWindow();
					consumerReturnWindow.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
					string message13 = string.Format("操作人：{0}；操作员号：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
					VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("单据查询", message13, 0);
					consumerReturnWindow.ShowDialog();
					break;
				}
				default:
					if (this.roomToolBarDalegate != null)
					{
						this.roomToolBarDalegate(name);
					}
					break;
			}
		}

		/// <summary>
		/// Rewrites the caption of each of the sixteen listed buttons with what loadShortCutKeysDic
		/// returns for that button's FunctionCode and its current caption text. Each Content must
		/// be non-null for ToString. Because the current caption is fed back in, a second call
		/// starts from the text the first call produced.
		/// </summary>
		public void loadShortcutKeyText()
		{
			((ContentControl)this.btnOpenTab).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnOpenTab.FunctionCode, ((ContentControl)this.btnOpenTab).Content.ToString(), 0);
			((ContentControl)this.btnTurnTab).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnTurnTab.FunctionCode, ((ContentControl)this.btnTurnTab).Content.ToString(), 0);
			((ContentControl)this.btnCombineTab).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnCombineTab.FunctionCode, ((ContentControl)this.btnCombineTab).Content.ToString(), 0);
			((ContentControl)this.btnDisassemblTab).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnDisassemblTab.FunctionCode, ((ContentControl)this.btnDisassemblTab).Content.ToString(), 0);
			((ContentControl)this.btnCancelTab).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnCancelTab.FunctionCode, ((ContentControl)this.btnCancelTab).Content.ToString(), 0);
			((ContentControl)this.btntechnician).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btntechnician.FunctionCode, ((ContentControl)this.btntechnician).Content.ToString(), 0);
			((ContentControl)this.btnInmechanic).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnInmechanic.FunctionCode, ((ContentControl)this.btnInmechanic).Content.ToString(), 0);
			((ContentControl)this.btnConsumption).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnConsumption.FunctionCode, ((ContentControl)this.btnConsumption).Content.ToString(), 0);
			((ContentControl)this.btnGoodComs).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnGoodComs.FunctionCode, ((ContentControl)this.btnGoodComs).Content.ToString(), 0);
			((ContentControl)this.btnDocumentsQuery).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnDocumentsQuery.FunctionCode, ((ContentControl)this.btnDocumentsQuery).Content.ToString(), 0);
			((ContentControl)this.btnPreBill).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnPreBill.FunctionCode, ((ContentControl)this.btnPreBill).Content.ToString(), 0);
			((ContentControl)this.btnReCheckOut).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnReCheckOut.FunctionCode, ((ContentControl)this.btnReCheckOut).Content.ToString(), 0);
			((ContentControl)this.btnHandtosettle).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnHandtosettle.FunctionCode, ((ContentControl)this.btnHandtosettle).Content.ToString(), 0);
			((ContentControl)this.btnShift).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnShift.FunctionCode, ((ContentControl)this.btnShift).Content.ToString(), 0);
			((ContentControl)this.btnBusinessParameterSetting).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnBusinessParameterSetting.FunctionCode, ((ContentControl)this.btnBusinessParameterSetting).Content.ToString(), 0);
			((ContentControl)this.btnExit).Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnExit.FunctionCode, ((ContentControl)this.btnExit).Content.ToString(), 0);
		}

		private void Hannd_OtherMouseClick(object sender, RoutedEventArgs e)
		{
			// Opens the menuPop popup. Marking the event handled stops the routed click from
			// bubbling to ancestor handlers.
			this.menuPop.IsOpen = true;
			e.Handled = true;
		}

		private void Manager_BeyondMouseClick(object sender, RoutedEventArgs e)
		{
			// Same as the handler above, but for the menuPopRoomManager popup.
			this.menuPopRoomManager.IsOpen = true;
			e.Handled = true;
		}

		/// <summary>
		/// Signature for the host callback: one string, either a button Name or the empty string
		/// sent after the exchange dialog.
		/// </summary>
		public delegate void RoomToolBarDalegate(string toolBtnName);
	}
}
