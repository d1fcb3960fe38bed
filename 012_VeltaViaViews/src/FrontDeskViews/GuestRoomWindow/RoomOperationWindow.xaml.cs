/*
 * Shows a dialog that applies one status operation either to a room or to a hand record, depending
 * on whether m_roomInfo is set. The caller fills the public fields first. The Loaded handler then
 * may switch the operation to its maintenance variant, gathers candidates, filters them by
 * i_status, binds them to ComboBoxAssign and preselects the record passed in. SearchString narrows
 * the bound list from the Source lists on every change. buttonSave_Click sends the selection to
 * TableInfoManager.RoomMaintenanceLock, or for hands rewrites status and remark, logs the change
 * and calls HandManager.UpdateHand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using VeltaVia.Modules;
using GarviTro;
using ElmeVia.Modules.RoomManager;
using FenteTia.Template;

using VeltaVia.Views;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
	/// <summary>
	/// RoomOperationWindow.xaml 的交互逻辑
	/// </summary>
	public partial class RoomOperationWindow : WindowBase
	{
		/// <summary>
		/// 房间操作类型
		/// </summary>
		public RoomOperationType m_roomOperationType;
		/// <summary>
		/// 房间信息
		/// </summary>
		public base_room_Info m_roomInfo;
		/// <summary>
		/// 无线巴信息
		/// </summary>
		public base_hand_info m_handInfo;
		//是否是客房操作
		public bool isGuestRoom;


		/// <summary>
		/// 房间信息
		/// </summary>
		private List<base_room_Info> RoomDataList;
		/// <summary>
		/// Filtered views of SourceRoomDataList and SourceHandInfoList. SearchString replaces them
		/// only while they are non-null, and the combo box then shows the filtered list.
		/// </summary>
		private List<base_hand_info> HandInfoList;
		//占位文字
		public string placeHolderString;
		//占位提示语句
		public string PlaceHolderString
		{
			get { return placeHolderString; }
			set
			{
				placeHolderString = value;
				OnPropertyChanged("PlaceHolderString");
			}
		}
		private string m_searchString;//搜索条件
		public string SearchString
		{
			get { return m_searchString; }
			set
			{
				m_searchString = value;
				// When the typed value equals the placeholder text, searchValue stays empty, and
				// Contains with an empty string matches every item, so the full source list comes
				// back.
				string searchValue = "";
				if (SearchString != placeHolderString)
				{
					searchValue = m_searchString;
				}
				//绑定列表条件
				if (m_roomInfo != null)
				{
					// The choice of list follows the same test as the binding in the Loaded
					// handler: a set m_roomInfo means rooms. A match on either name or number
					// keeps the item; for example, "10" keeps a room numbered 101.
					var roomDataList = SourceRoomDataList.Where(e => e.v_name.Contains(searchValue) || e.v_no.Contains(searchValue)).ToList();
					// Both views are created in the constructor and later reassigned from ToList
					// results, so this test passes in the shown code, and the combo box gets a
					// fresh copy on each change.
					if (RoomDataList != null)
					{
						RoomDataList = new List<base_room_Info>(roomDataList);
						ComboBoxAssign.ItemsSource = RoomDataList;
					}
				}
				else
				{
					// Same name-or-number filter for hands, drawn from SourceHandInfoList.
					var roomDataList = SourceHandInfoList.Where(e => e.v_name.Contains(searchValue) || e.v_no.Contains(searchValue)).ToList();
					if (HandInfoList != null)
					{
						HandInfoList = new List<base_hand_info>(roomDataList);
						ComboBoxAssign.ItemsSource = HandInfoList;
					}
				}
				OnPropertyChanged("SearchString");
			}
		}

		private string windowBaseText;

		public string WindowBaseText
		{
			get { return windowBaseText; }
			set { windowBaseText = value; OnPropertyChanged("WindowBaseText"); }
		}

		/// <summary>
		/// Unfiltered candidates chosen by the Loaded handler. SearchString always filters from
		/// these rather than from the current view, so deleting characters widens the list again.
		/// </summary>
		private List<base_room_Info> SourceRoomDataList;
		private List<base_hand_info> SourceHandInfoList;


		/// <summary>
		/// Starts with empty lists so a search before loading works on empty data; the caller
		/// overrides the public defaults afterwards.
		/// </summary>
		public RoomOperationWindow()
		{
			m_roomOperationType = RoomOperationType.Dirty; //默认脏房
			m_roomInfo = null;
			m_handInfo = null;
			isGuestRoom = true;   //默认是客房操作
			RoomDataList = new List<base_room_Info>();
			HandInfoList = new List<base_hand_info>();
			placeHolderString = "搜索房间名或房间号";
			windowBaseText = "";
			SourceRoomDataList = new List<base_room_Info>();
			SourceHandInfoList = new List<base_hand_info>();
			InitializeComponent();
		}



		/// <summary>
		/// Reads m_roomInfo, m_handInfo, isGuestRoom and m_roomOperationType, so these must be set
		/// before it runs; with neither record set, the window closes at once.
		/// </summary>
		void RoomOperationWindow_Loaded(object sender, RoutedEventArgs e)
		{
			if (m_roomInfo == null && m_handInfo == null)
			{
				this.Close();
				return;
			}

			// Past the first check at least one record is set, so m_handInfo is non-null here. A
			// record whose i_status is not 0 turns Dirty into DirtyMaintenance and SanitationRoom
			// into SanitationMaintenance; other types stay as they are.
			if (m_roomInfo == null && m_handInfo.i_status != 0)
			{
				switch (m_roomOperationType)
				{
					case RoomOperationType.Dirty:
						m_roomOperationType = RoomOperationType.DirtyMaintenance;
						break;
					case RoomOperationType.SanitationRoom:
						m_roomOperationType = RoomOperationType.SanitationMaintenance;
						break;
				}
			}
			else if (m_roomInfo != null && m_roomInfo.i_status != 0)
			{
				switch (m_roomOperationType)
				{
					case RoomOperationType.Dirty:
						m_roomOperationType = RoomOperationType.DirtyMaintenance;
						break;
					case RoomOperationType.SanitationRoom:
						m_roomOperationType = RoomOperationType.SanitationMaintenance;
						break;
				}
			}

			List<base_room_Info> tableInfoLists = new List<base_room_Info>();
			List<base_hand_info> handInfoLists = new List<base_hand_info>();

			// Hand candidates are loaded only when isGuestRoom is false and m_roomInfo is null; in
			// every other case handInfoLists stays empty.
			if (isGuestRoom)
			{
				//将所有房间列表遍历到下拉列表中
				List<base_room_type> roomTypeList = RoomInfoManager.Instance.GetRoomTypeModelList();
				if (roomTypeList != null && roomTypeList.Count > 0)
				{
					foreach (var m in roomTypeList)
					{
						//如果有不计算房率的不显示
						if (m.i_guest_room_rule_pk == null || m.i_guest_room_rule_pk == 0)
						{
							// Room types whose i_guest_room_rule_pk is null or 0 are skipped
							// together with all their rooms.
							continue;
						}

						var tableInfoList = RoomInfoManager.Instance.GetGuestRoomInfoModelList(m.pk);
						if (tableInfoList == null || tableInfoList.Count == 0)
						{
							continue;
						}
						tableInfoLists.AddRange(tableInfoList);
					}
				}
			}
			else
			{
				//搬运工
				if (m_roomInfo == null)
				{
					handInfoLists = HandManager.Instance.GetHandModelList();
				}
				else
				{//保洁房
					tableInfoLists = RoomInfoManager.Instance.GetRoomInfoModelList();
				}
			}
			// Each case sets the title, labels and icon, and keeps only candidates in the status
			// the operation starts from. For example, a room with i_status 5 passed with Dirty
			// becomes DirtyMaintenance; the list then holds only status 6 rooms, so that room is
			// not among them.
			switch (m_roomOperationType)
			{
				case RoomOperationType.Dirty:
					this.WindowTitle = "报脏";
					LabelDotContent.Content = "报脏房";
					ImageType.Source = new BitmapImage(new Uri("/VeltaVia;component/Resources/FrontDeskResources/Icon_Dirty.png", UriKind.RelativeOrAbsolute));
					LabelDotType.Content = "报脏客房";
					SourceRoomDataList = tableInfoLists.Where(r => r.i_status == 0).ToList();
					break;
				case RoomOperationType.DirtyMaintenance:
					this.WindowTitle = "报清扫";
					LabelDotContent.Content = "报脏房";
					ImageType.Source = new BitmapImage(new Uri("/VeltaVia;component/Resources/FrontDeskResources/Icon_Clean.png", UriKind.RelativeOrAbsolute));
					LabelDotType.Content = "报清扫客房";
					SourceRoomDataList = tableInfoLists.Where(r => r.i_status == 6).ToList();
					break;
				case RoomOperationType.SanitationRoom:
					if (m_roomInfo != null)
					{
						this.WindowTitle = "客房解除锁定";
						LabelDotContent.Content = "客房房号";
						ImageType.Source = new BitmapImage(new Uri("/VeltaVia;component/Resources/FrontDeskResources/Icon_ClearLock.png", UriKind.RelativeOrAbsolute));
						LabelDotType.Content = "设置空房房号";
						SourceHandInfoList = handInfoLists.Where(h => h.i_status == 0).ToList();
						SourceRoomDataList = tableInfoLists.Where(r => r.i_status == 0).ToList();
					}
					else
					{
						this.WindowTitle = "客房解除锁定";
						LabelDotContent.Content = "清扫巴号";
						ImageType.Source = new BitmapImage(new Uri("/VeltaVia;component/Resources/FrontDeskResources/Icon_ClearLock.png", UriKind.RelativeOrAbsolute));
						LabelDotType.Content = "设置清扫巴号";
						SourceHandInfoList = handInfoLists.Where(h => h.i_status == 0).ToList();
					}
					break;
				case RoomOperationType.SanitationMaintenance:
					if (m_roomInfo != null)
					{
						this.WindowTitle = "取消维修房";
						LabelDotContent.Content = "客房房号";
						ImageType.Source = new BitmapImage(new Uri("/VeltaVia;component/Resources/FrontDeskResources/Icon_Cleanup.png", UriKind.RelativeOrAbsolute));
						LabelDotType.Content = "取消维修房";
						SourceRoomDataList = tableInfoLists.Where(r => r.i_status == 5).ToList();
					}
					else
					{
						this.WindowTitle = "取消维修房";
						LabelDotContent.Content = "清扫巴号";
						ImageType.Source = new BitmapImage(new Uri("/VeltaVia;component/Resources/FrontDeskResources/Icon_Cleanup.png", UriKind.RelativeOrAbsolute));
						LabelDotType.Content = "取消维修房";
						// Lists hands in status 2, the value SanitationRoom writes on save; saving
						// under this type sets them back to 0, which is the status SanitationRoom
						// lists.
						SourceHandInfoList = handInfoLists.Where(h => h.i_status == 2).ToList();
					}
					break;
			}
			//绑定数据源
			if (m_roomInfo != null)
			{
				RoomDataList = SourceRoomDataList;
				ComboBoxAssign.ItemsSource = SourceRoomDataList;
			}
			else
			{
				HandInfoList = SourceHandInfoList;
				ComboBoxAssign.ItemsSource = SourceHandInfoList;
			}
			//默认选择
			if (m_roomInfo != null)
			{
				// Preselects the passed record by pk. FirstOrDefault yields null when that record
				// was filtered out, which leaves the combo box without a selection.
				var tableInfo = SourceRoomDataList.FirstOrDefault(r => r.pk == m_roomInfo.pk);
				ComboBoxAssign.SelectedItem = tableInfo;
			}
			else
			{
				var handInfo = SourceHandInfoList.FirstOrDefault(h => h.pk == m_handInfo.pk);
				ComboBoxAssign.SelectedItem = handInfo;
			}
		}

		/// <summary>
		/// Returns without feedback when nothing is selected. The selected item replaces m_roomInfo
		/// or m_handInfo, so the field ends up holding what was saved. Success closes the window;
		/// failure keeps it open so the user can try again.
		/// </summary>
		void buttonSave_Click(object sender, RoutedEventArgs e)
		{
			//客房
			if (m_roomInfo != null)
			{
				base_room_Info tableInfo = ComboBoxAssign.SelectedItem as base_room_Info;
				if (tableInfo == null)
				{
					return;
				}
				m_roomInfo = tableInfo;
				//开始操作
				bool result = TableInfoManager.RoomMaintenanceLock(m_roomInfo, m_roomOperationType, TzxTextBoxExRemark.Text);
				// RoomMaintenanceLock receives the operation type and the remark text, and its
				// boolean result alone decides which message is shown.
				if (result)
				{
					MessageBoxHelper.ShowMessageBoxDialog("操作成功", "提示");
					this.Close();
				}
				else
				{
					MessageBoxHelper.ShowMessageBoxDialog("操作失败", "提示");
				}
			}
			else
			{//巴号
				base_hand_info handInfo = ComboBoxAssign.SelectedItem as base_hand_info;
				if (handInfo == null)
				{
					return;
				}
				m_handInfo = handInfo;
				// Only the two sanitation types change i_status, to 2 or to 0. For Dirty and
				// DirtyMaintenance the hand is saved with its status unchanged and its remark not
				// copied. Changes are written onto the selected list item before UpdateHand, and
				// the log entry is inserted before the update result is known.
				switch (m_roomOperationType)
				{
					case RoomOperationType.SanitationRoom:
						m_handInfo.i_status = 2;
						m_handInfo.v_remark = TzxTextBoxExRemark.Text;
						{
							string content = string.Format("操作员： {0}（{1}），在前台设置小巴号 {2}（报清扫），设置为 【已报清扫】。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_handInfo.v_no);
							SystemLogger.InsertLoggerToSystem("BaseInformation", content, 0);
						}
						break;
					case RoomOperationType.SanitationMaintenance:
						m_handInfo.i_status = 0;
						m_handInfo.v_remark = TzxTextBoxExRemark.Text;
						{
							string content = string.Format("操作员： {0}（{1}），在前台设置小巴号 {2}（解锁），设置为 【空小巴】。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_handInfo.v_no);
							SystemLogger.InsertLoggerToSystem("BaseInformation", content, 0);
						}
						break;
				}
				bool result = HandManager.Instance.UpdateHand(m_handInfo);
				if (result)
				{
					MessageBoxHelper.ShowMessageBoxDialog("操作成功", "提示");
					this.Close();
				}
				else
				{
					MessageBoxHelper.ShowMessageBoxDialog("操作失败", "提示");
				}
			}
		}

		/// <summary>
		/// Closes without saving, leaving every field as it was.
		/// </summary>
		void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
