/*
 * Lets a user pick which free guest rooms to assign to a reservation for the dates held in
 * dateStartData and dateEndData. On load, initReserveRoom builds the pool of assignable rooms and
 * one summary row per room type, including the type's price and two reservation limits. Selecting
 * a room type fills the candidate list from that pool. The add, remove, auto-assign and clear
 * buttons move rooms between the candidate list and ReserveDataList. Each move keeps the count per
 * type within the type's ReserveNumber and RuleReserveNumber. Confirming sets isConfirm and
 * closes, so a caller can read the picked rooms after the window shuts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using CalneZa.UI;
using ElmeVia.Modules.GuestRoomMcb;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
	public partial class ReserveGuestRoomAssignWindow : FenteTia.Template.WindowBase
	{
		/// <summary>
		/// Read only by initReserveRoom, which runs on Window_Loaded, so both dates must be set
		/// before the window is shown; otherwise both stay at the current time.
		/// </summary>
		public DateTime dateStartData;
		public DateTime dateEndData;
		private ObservableCollection<RoomTypeClass> m_roomTypeList;
		private RoomTypeClass m_roomTypeSelect;
		private ObservableCollection<RoomInforClass> m_roomClassList;
		private RoomInforClass m_roomClassSelect;
		private ObservableCollection<RoomInforClass> m_reserveRoomClassList;
		private RoomInforClass m_reserveRoomClassSelect;
		/// <summary>
		/// The pool of rooms still free for the date range. It is rebuilt by initReserveRoom, and
		/// every candidate and auto-assign list is drawn from it.
		/// </summary>
		public List<base_room_Info> m_reserveRoomList;
		/// <summary>
		/// Becomes true only when buttonAdd_Click passes its checks; btnCancel_Click closes and
		/// leaves it false.
		/// </summary>
		public bool isConfirm;
		public ReserveGuestRoomAssignWindow()
		{
			this.dateStartData = DateTime.Now;
			this.dateEndData = DateTime.Now;
			this.m_roomTypeList = new ObservableCollection<RoomTypeClass>();
			this.m_roomClassList = new ObservableCollection<RoomInforClass>();
			this.m_reserveRoomClassList = new ObservableCollection<RoomInforClass>();
			this.m_reserveRoomList = new List<base_room_Info>();
			this.isConfirm = false;
			this.InitializeComponent();
		}
		/// <summary>
		/// Rejects the confirmation when any type has more rooms picked than its ReserveNumber. For
		/// example, 3 picked with ReserveNumber 2 shows a warning and keeps the window open;
		/// picking fewer than ReserveNumber is allowed.
		/// </summary>
		private void buttonAdd_Click(object sender, RoutedEventArgs e)
		{
			int reserveNum = 0;
			foreach (RoomTypeClass item in this.RoomTypeClassDataList)
			{
				reserveNum = 0;
				reserveNum = this.m_reserveRoomClassList.Where((RoomInforClass itemsss) => itemsss.RoomInfoModel.i_czlx_pk == item.RoomTypeModel.pk).Count();
				if (item.ReserveNumber < reserveNum)
				{
					new AutoClosingMessageBox
					{
						Text = item.RoomTypeModel.v_name + " 超出预约数量，请调整!",
						Title = "提示"
					}.Show();
					return;
				}
			}
			this.isConfirm = true;
			this.Close();
		}
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.initReserveRoom();
		}
		/// <summary>
		/// The ordering matters: the free pool has to be trimmed by existing reservations before
		/// the per-type counts are taken from it.
		/// </summary>
		public void initReserveRoom()
		{
			List<base_room_type> guestRoomTypeList = RoomInfoManager.Instance.GetGuestRoomTypeModelList();
			List<guest_room_rule_info> guestRoomRuleList = GuestRoomManager.Instance.GetGuestRoomRuleList();
			// When there are no room types, the method returns before the pool is built, so the
			// grids stay empty.
			if (guestRoomTypeList == null || guestRoomTypeList.Count == 0)
			{
				return;
			}
			List<guest_room_checking_in_info> ydTimeGuestRoomInfoModel = GuestRoomManager.Instance.GetYdTimeGuestRoomInfoModel(this.dateStartData, this.dateEndData);
			List<base_room_Info> allGuestRoomInfolist = RoomInfoManager.Instance.GetNoTempRoomInfoModelList();
			List<base_room_Info> list = null;
			guest_room_rule_info guest_room_rule_info = null;
			base_room_Info roomInfo = null;
			List<base_room_Info> reserveYdList = new List<base_room_Info>();
			// A room starts out assignable only if it is not temporary, not disabled and has
			// status 0. Rooms that are already occupied or disabled never show up as candidates.
			this.m_reserveRoomList = allGuestRoomInfolist.Where((base_room_Info e) => e.i_temp == 0 && e.i_disable == 0 && e.i_status == 0).ToList();
			if (ydTimeGuestRoomInfoModel != null && ydTimeGuestRoomInfoModel.Count > 0)
			{
				using (List<guest_room_checking_in_info>.Enumerator enumerator = ydTimeGuestRoomInfoModel.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						guest_room_checking_in_info ydInfo = enumerator.Current;
						// Reservations of type 0 hold one room by primary key, so that room only
						// leaves the pool.
						if (ydInfo.i_type == 0)
						{
							roomInfo = this.m_reserveRoomList.FirstOrDefault((base_room_Info e) => e.pk == ydInfo.i_room_pk);
							if (roomInfo != null)
							{
								this.m_reserveRoomList.Remove(roomInfo);
							}
						}
						else
						{
							// Reservations of type 1 list room numbers separated by commas, such
							// as "101, 102". Each trimmed number that matches a room in the pool
							// is removed from the pool and also counted in reserveYdList, which
							// later reduces the rule quota.
							if (ydInfo.i_type == 1 && !string.IsNullOrEmpty(ydInfo.v_room_no))
							{
								string[] array = ydInfo.v_room_no.Split(new char[]
								{
									','
								});
								for (int i = 0; i < array.Length; i++)
								{
									string No = array[i].Trim();
									if (!string.IsNullOrEmpty(No))
									{
										roomInfo = this.m_reserveRoomList.FirstOrDefault((base_room_Info e) => e.v_no == No);
										if (roomInfo != null)
										{
											this.m_reserveRoomList.Remove(roomInfo);
											reserveYdList.Add(roomInfo);
										}
									}
								}
							}
						}
					}
				}
			}
			// The price category comes from the start date alone and is applied to every room
			// type's rule price.
			int roomType = GuestRoomClass.RoomType(this.dateStartData);
			RoomTypeClass roomTypeClass = null;
			using (List<base_room_type>.Enumerator enumerator2 = guestRoomTypeList.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					base_room_type rt = enumerator2.Current;
					roomTypeClass = new RoomTypeClass();
					roomTypeClass.RoomTypeModel = rt;
					roomTypeClass.RoomTypeNum = 0;
					roomTypeClass.RoomOpenTabNumber = 0;
					// ReserveNumber starts at 0 and is never raised by code in this class. Until
					// it is raised, every add and auto-assign check fails.
					roomTypeClass.ReserveNumber = 0;
					roomTypeClass.RoomMoney = 0m;
					roomTypeClass.RoomReserveNumber = 0;
					roomTypeClass.RuleReserveNumber = 0m;
					// Type totals count non-deleted rooms, including occupied or disabled ones;
					// RoomOpenTabNumber is the subset whose status is not 0.
					list = (from e in allGuestRoomInfolist
					where e.i_temp == 0 && e.i_delete == 0 && e.i_czlx_pk == rt.pk
					select e).ToList<base_room_Info>();
					if (list != null && list.Count > 0)
					{
						roomTypeClass.RoomTypeNum = list.Count;
						roomTypeClass.RoomOpenTabNumber = list.Where((base_room_Info e) => e.i_status != 0).Count<base_room_Info>();
					}
					roomTypeClass.RoomReserveNumber = this.m_reserveRoomList.Where((base_room_Info e) => e.i_czlx_pk == rt.pk).Count<base_room_Info>();
					guest_room_rule_info = guestRoomRuleList.FirstOrDefault((guest_room_rule_info e) => e.pk == rt.i_guest_room_rule_pk);
					if (guest_room_rule_info != null)
					{
						// Rule quota left = the rule's reserve amount minus the rooms of this type
						// already held by number-list reservations. For example, 5 − 2 = 3. The
						// result is floored at 0. Types without a rule keep a quota of 0 and a
						// price of 0.
						roomTypeClass.RuleReserveNumber = guest_room_rule_info.f_reserve_amount.Value - reserveYdList.Where((base_room_Info e) => e.i_czlx_pk == rt.pk).Count<base_room_Info>();
						if (roomTypeClass.RuleReserveNumber < 0m)
						{
							roomTypeClass.RuleReserveNumber = 0m;
						}
						roomTypeClass.RoomMoney = GuestRoomManager.getRuleInfoRoomPrice(guest_room_rule_info, roomType, false, false);
					}
					this.RoomTypeClassDataList.Add(roomTypeClass);
				}
			}
		}
		/// <summary>
		/// Also called with null arguments after the reserved list changes, to rebuild the
		/// candidates. Rooms already in the reserved list are left out, so each room appears in
		/// only one of the two lists.
		/// </summary>
		private void TzxDataGridRoomType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// With no type selected, the method returns before Clear, so the previous candidates
			// stay on screen.
			if (this.RoomTypeClassDataSelect == null)
			{
				return;
			}
			this.RoomInforClassDataList.Clear();
			List<base_room_Info> list = (from r in this.m_reserveRoomList
			where r.i_czlx_pk == this.RoomTypeClassDataSelect.RoomTypeModel.pk
			select r).ToList<base_room_Info>();
			if (list == null || list.Count == 0)
			{
				return;
			}
			RoomInforClass roomInforClass = null;
			using (List<base_room_Info>.Enumerator enumerator = list.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					base_room_Info rRoom = enumerator.Current;
					if (this.m_reserveRoomClassList.FirstOrDefault((RoomInforClass r) => r.RoomInfoModel.pk == rRoom.pk) == null)
					{
						roomInforClass = new RoomInforClass();
						roomInforClass.RoomInfoModel = rRoom;
						roomInforClass.RoomTypeName = this.RoomTypeClassDataSelect.RoomTypeModel.v_name;
						roomInforClass.RoomPrice = this.RoomTypeClassDataSelect.RoomMoney.ToString("0.0");
						this.RoomInforClassDataList.Add(roomInforClass);
					}
				}
			}
		}
		private void ButtonReserve_Click(object sender, RoutedEventArgs e)
		{
			if (this.RoomInforClassDataSelect == null)
			{
				return;
			}
			// Counts the rooms already picked for the selected room's type. Because candidates are
			// built only from the selected type, this count matches RoomTypeClassDataSelect's
			// limits.
			int reserveNum = this.m_reserveRoomClassList.Where((RoomInforClass r) => r.RoomInfoModel.i_czlx_pk == this.RoomInforClassDataSelect.RoomInfoModel.i_czlx_pk).Count<RoomInforClass>();
			// An add is allowed only while the count is below both limits. With ReserveNumber 2
			// and 2 already picked, the third add is rejected.
			if (this.RoomTypeClassDataSelect.ReserveNumber <= reserveNum)
			{
				new AutoClosingMessageBox
				{
					Text = "超出预约数量，请调整!",
					Title = "提示"
				}.Show();
				return;
			}
			if (this.RoomTypeClassDataSelect.RuleReserveNumber <= reserveNum)
			{
				new AutoClosingMessageBox
				{
					Text = "超出规则预约数量，请调整!",
					Title = "提示"
				}.Show();
				return;
			}
			// Moves the row rather than copying it, which keeps the candidate and reserved lists
			// disjoint.
			this.m_reserveRoomClassList.Add(this.RoomInforClassDataSelect);
			this.RoomInforClassDataList.Remove(this.RoomInforClassDataSelect);
		}
		private void ButtonDelReserve_Click(object sender, RoutedEventArgs e)
		{
			if (this.ReserveDataSelect == null)
			{
				return;
			}
			this.m_reserveRoomClassList.Remove(this.ReserveDataSelect);
			// Refreshes the candidates so the released room shows up again if it belongs to the
			// selected type.
			this.TzxDataGridRoomType_SelectionChanged(null, null);
		}
		public ObservableCollection<RoomTypeClass> RoomTypeClassDataList
		{
			get
			{
				return this.m_roomTypeList;
			}
			set
			{
				this.m_roomTypeList = value;
				base.OnPropertyChanged("RoomTypeClassDataList");
			}
		}
		public RoomTypeClass RoomTypeClassDataSelect
		{
			get
			{
				return this.m_roomTypeSelect;
			}
			set
			{
				this.m_roomTypeSelect = value;
				base.OnPropertyChanged("RoomTypeClassDataSelect");
			}
		}
		public ObservableCollection<RoomInforClass> RoomInforClassDataList
		{
			get
			{
				return this.m_roomClassList;
			}
			set
			{
				this.m_roomClassList = value;
				base.OnPropertyChanged("RoomInforClassDataList");
			}
		}
		public RoomInforClass RoomInforClassDataSelect
		{
			get
			{
				return this.m_roomClassSelect;
			}
			set
			{
				this.m_roomClassSelect = value;
				base.OnPropertyChanged("RoomInforClassDataSelect");
			}
		}
		/// <summary>
		/// Wraps m_reserveRoomClassList, the same collection the button handlers count and change;
		/// assigning a new list here replaces what they use.
		/// </summary>
		public ObservableCollection<RoomInforClass> ReserveDataList
		{
			get
			{
				return this.m_reserveRoomClassList;
			}
			set
			{
				this.m_reserveRoomClassList = value;
				base.OnPropertyChanged("ReserveDataList");
			}
		}
		public RoomInforClass ReserveDataSelect
		{
			get
			{
				return this.m_reserveRoomClassSelect;
			}
			set
			{
				this.m_reserveRoomClassSelect = value;
				base.OnPropertyChanged("ReserveDataSelect");
			}
		}
		/// <summary>
		/// Needs a selected type only to run; the assignment itself covers every type.
		/// </summary>
		private void ButtonAutoMinuteRoom_Click(object sender, RoutedEventArgs e)
		{
			if (this.RoomTypeClassDataSelect == null)
			{
				return;
			}
			foreach (RoomTypeClass item in this.RoomTypeClassDataList)
			{
				// Every type is checked before anything changes: it must have at least
				// ReserveNumber free rooms and a rule quota no smaller than ReserveNumber. One
				// failing type cancels the whole auto-assignment.
				if (item.ReserveNumber > item.RoomReserveNumber)
				{
					new AutoClosingMessageBox
					{
						Text = item.RoomTypeModel.v_name + " 超出预约数量，请调整!",
						Title = "提示"
					}.Show();
					return;
				}
				if (item.ReserveNumber > item.RuleReserveNumber)
				{
					new AutoClosingMessageBox
					{
						Text = item.RoomTypeModel.v_name + " 超出规则预约数量，请调整!",
						Title = "提示"
					}.Show();
					return;
				}
			}
			// Any manual picks are thrown away, and each type then receives its first
			// ReserveNumber rooms in pool order.
			this.ReserveDataList.Clear();
			RoomInforClass itemRoom = null;
			List<base_room_Info> roomlist = null;
			int roomNum = 0;
			foreach (RoomTypeClass itemType in this.RoomTypeClassDataList)
			{
				roomNum = 0;
				roomlist = (from r in this.m_reserveRoomList
				where r.i_czlx_pk == itemType.RoomTypeModel.pk
				select r).ToList<base_room_Info>();
				foreach (base_room_Info roominfo in roomlist)
				{
					if (roomNum >= itemType.ReserveNumber)
					{
						break;
					}
					itemRoom = new RoomInforClass();
					itemRoom.RoomInfoModel = roominfo;
					itemRoom.RoomTypeName = itemType.RoomTypeModel.v_name;
					itemRoom.RoomPrice = itemType.RoomMoney.ToString("0.0");
					this.ReserveDataList.Add(itemRoom);
					roomNum++;
				}
			}
			this.TzxDataGridRoomType_SelectionChanged(null, null);
		}
		private void ButtonCancelMinuteRoom_Click(object sender, RoutedEventArgs e)
		{
			this.ReserveDataList.Clear();
			this.TzxDataGridRoomType_SelectionChanged(null, null);
		}
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			base.Close();
		}
	}
}
