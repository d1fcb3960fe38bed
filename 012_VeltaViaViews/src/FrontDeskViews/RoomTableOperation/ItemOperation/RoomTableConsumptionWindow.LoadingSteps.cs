/*
 * This part of the consumption window prepares the item panel and reacts to input pauses and
 * closing. Display sizes and visibility come from device settings, with fixed fallbacks when a
 * setting is empty. A background worker waits until input has been idle for two seconds, then runs
 * the search on the UI thread. The close handler and 加载商品基础信息 delete the server bill and write a
 * log entry unless checkout is collapsed. The small predicates compare prestore item keys against
 * the selected item, the selected dish or the current employee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ThirdParty;
using GarviTro;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
	public partial class RoomTableConsumptionWindow : WindowBase
	{
		/// <summary>
		/// These fields are assigned in the static constructor, so they are static and shared by
		/// every window of this type. Setting m_LastInputTime to now means the first idle wait
		/// lasts at least two seconds.
		/// </summary>
		static RoomTableConsumptionWindow()
		{
			sellProductModelListDelegate = null;
			m_LastInputTime = DateTime.Now;
			m_IsDelayTaskRunning = false;
		}

		private void 设置显示状态()
		{
			// Only the value "0" hides the element; any other value, including null or empty,
			// leaves it visible.
			var showItemNo = FrontOfficeParameterSetting.GetDeviceSettingForKey( FrontOfficeParameterSetting.i_show_item_no );
			if( showItemNo == "0" )
			{
				ShowItemNo = Visibility.Hidden;
			}
			else
			{
				ShowItemNo = Visibility.Visible;
			}


			var showItemPrice = FrontOfficeParameterSetting.GetDeviceSettingForKey( FrontOfficeParameterSetting.i_show_item_price );
			if( showItemPrice == "0" )
			{
				ShowItemPrice = Visibility.Hidden;
			}
			else
			{
				ShowItemPrice = Visibility.Visible;
			}

			// A null or empty setting falls back to 120; otherwise the string is converted with
			// DataExtensions.ConvertObjectToInt.
			var showItemSizeWidth = FrontOfficeParameterSetting.GetDeviceSettingForKey( FrontOfficeParameterSetting.i_item_show_width );
			if( string.IsNullOrEmpty( showItemSizeWidth ) )
			{
				ShowItemSizeWidth = 120;
			}
			else
			{
				ShowItemSizeWidth = DataExtensions.ConvertObjectToInt( showItemSizeWidth );
			}

			// The child cell is the item size plus a fixed margin, for example 120 + 14 = 134 wide
			// and, below, 70 + 12 = 82 high.
			ShowChildWidth = ShowItemSizeWidth + 14;

			var showItemSizeHeight = FrontOfficeParameterSetting.GetDeviceSettingForKey( FrontOfficeParameterSetting.i_item_show_height );
			if( string.IsNullOrEmpty( showItemSizeHeight ) )
			{
				ShowItemSizeHeight = 70;
			}
			else
			{
				ShowItemSizeHeight = DataExtensions.ConvertObjectToInt( showItemSizeHeight );
			}

			ShowChildHeight = ShowItemSizeHeight + 12;


			var itemNameFontSize = FrontOfficeParameterSetting.GetDeviceSettingForKey( FrontOfficeParameterSetting.i_item_name_fontsize );
			if( string.IsNullOrEmpty( itemNameFontSize ) )
			{
				ItemNameFontSize = 16;
			}
			else
			{
				ItemNameFontSize = DataExtensions.ConvertObjectToInt( itemNameFontSize );
			}

			var itemPriceFontSize = FrontOfficeParameterSetting.GetDeviceSettingForKey( FrontOfficeParameterSetting.i_item_price_fontsize );
			if( string.IsNullOrEmpty( itemPriceFontSize ) )
			{
				ItemPriceFontSize = 14;
			}
			else
			{
				ItemPriceFontSize = DataExtensions.ConvertObjectToInt( itemPriceFontSize );
			}
		}

		private void 窗体加载完成()
		{
			// The flag is set before the task starts, so a second call while the worker runs
			// returns without starting another.
			if( m_IsDelayTaskRunning )
			{
				return;
			}

			m_IsDelayTaskRunning = true;
			Task.Factory.StartNew( 取消下单线程 );
		}

		private void 取消下单线程()
		{
			while( true )
			{
				// The worker polls every 500 ms. With the last input at 10:00:00.0, a check at
				// 10:00:01.5 sleeps; one at 10:00:02.1 runs the search. At exactly two seconds, >=
				// still sleeps.
				if( m_LastInputTime.AddSeconds( 2d ) >= DateTime.Now )
				{
					Thread.Sleep( 500 );
				}
				else
				{
					执行延迟操作();
					// Clearing the flag lets the next 窗体加载完成 call start a fresh worker.
					m_IsDelayTaskRunning = false;
					break;
				}
			}

			m_IsDelayTaskRunning = false;
		}

		/// <summary>
		/// 输入停止后执行：在界面线程上按输入的内容查询商品
		/// </summary>
		private void 执行延迟操作()
		{
			// The worker runs off the UI thread, so the search is queued to the window's
			// Dispatcher asynchronously, with null event args.
			base.Dispatcher.BeginInvoke( new Action( () => txtSearch_OnSearch( txtSearch, null ) ) );
		}

		/// <summary>
		/// 关闭之后赋空RoomTableConsumptionWindow
		/// </summary>
		private void 关闭之后方法( object sender, EventArgs e )
		{
			try
			{
				// The shared reference is cleared first, so other code no longer reaches this
				// closed window. Exceptions from the forced collection are discarded.
				PublicVariables.RoomTableConsView = null;
				CurrentViewState = ViewState.VideClosed;
				try
				{
					GC.Collect();
					GC.WaitForPendingFinalizers();
				}
				catch
				{
				}

				// The bill is deleted and the entry logged only when neither m_SkipClosedHandling
				// nor collapsedCheckOut is set.
				if( !m_SkipClosedHandling )
				{
					if( !collapsedCheckOut )
					{
						SiteBillManager.DeleteServerBill();

                        if (m_CurrentRoomModel != null || m_OrderRoomRelationInfo != null)
                        {
                            try
                            {
                                // The room model is preferred. When it is null, the guard above
                                // ensures the relation info is not, so the fallback branch can
                                // dereference it.
                                var roomNo = m_CurrentRoomModel != null ? $"房间号为{m_CurrentRoomModel.v_no}，房间名称为{m_CurrentRoomModel.v_name}" : $"房台号为{m_OrderRoomRelationInfo.v_no}";
                                var orgdareNo = m_CurrentRoomModel != null ? m_CurrentRoomModel.v_dd_no : m_OrderRoomRelationInfo.v_dd_no;

                                string info = $"机构号为{orgdareNo}的{roomNo}的营业数据消费退出，共享网络，重新提交账单！";
                                SystemLogger.InsertLoggerToSystem( Constants.Title_CrashLog, info, 0 );
                            }
                            catch
                            {
                            }
                        }
                    }
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// 清空页面显示值
		/// </summary>
		private void 清空页面值()
		{
			lbBillsNo.Content = "";
			lbRoomNo.Text = "";
			lbRoomName.Content = "";
			LbRoomTableNo = "";
			lbSalesman.Content = "";
			lbHand.Content = "";
			lbOpenRoom.Content = "";
			lbMember.Content = "";
			TextBoxHandNo.Text = "";
			lbHandNo.Content = "";
			lbGroupHandNo.Content = "";
			TextBoxMark.Text = "";
			txtSearch.Text = "";
		}

		private void 加载优惠验券商品实体类(string i_coupon_item_id)
		{
			List<bill_coupon_verification_record> yqjlList = ThirdPartyCouponVerification.getDishesYqjlList(i_coupon_item_id);
			if (yqjlList == null || yqjlList.Count == 0)
			{
				return;
			}
			foreach(bill_coupon_verification_record record in yqjlList) {
				// Only records with i_coupon_type 1 add an item.
				if (record.i_coupon_type != 1)
				{
					continue;
				}

				// i_tg_type chooses which product field v_gl_no is matched against: 1 TypeNo, 2
				// No, 3 Name. For other values, ProductInfoModel keeps whatever it held before.
				// When nothing matches, FirstOrDefault leaves it null.
				switch (record.i_tg_type)
				{
					case 1:
						ProductInfoModel = listAllProductInfoAll.FirstOrDefault( (AllProductInfoModel m) => m.TypeNo == record.v_gl_no );
						break;
					case 2:
						ProductInfoModel = listAllProductInfoAll.FirstOrDefault( (AllProductInfoModel m) => m.No == record.v_gl_no );
						break;
					case 3:
						ProductInfoModel = listAllProductInfoAll.FirstOrDefault( (AllProductInfoModel m) => m.Name == record.v_gl_no );
						break;
				}

				TzxAddServerGridButton_OnMouseDowen( record );
			}
		}

		private void 加载营业页面()
		{
			// The product list is loaded with the current load type and parameter before
			// Window_Loaded runs.
			CommodityManger.loadAllProductInfoList( m_ProductLoadType, m_ProductLoadParam, false );
			Window_Loaded();
		}

		private bool 是当前手牌( base_hand_info handInfo )
		{
			// The text box value is trimmed before comparison, so surrounding spaces still match.
			return handInfo.v_no == TextBoxHandNo.Text.Trim();
		}

		private bool 是选中商品预存项目( PrestoreItemModel prestoreItem )
		{
			if( prestoreItem.BillPrestoreItem != null )
			{
				// Returns false when the item has no BillPrestoreItem.
				return prestoreItem.BillPrestoreItem.v_dishes_key == m_SelectedDishesKey;
			}

			return false;
		}


		/// <summary>
		/// 加载商品分类树状菜单
		/// </summary>
		private void 加载商品分类菜单()
		{
			加载所有商品();
			InitSonGoodsTree();
			// With load type 1, the full goods tree is built only when the language codes contain
			// "en"; with any other load type it is always built.
			if( m_ProductLoadType == 1 )
			{
				if( m_LanguageCodes != null && m_LanguageCodes.Contains( "en" ) )
				{
					InitAllGoodsTree();
				}
			}
			else
			{
				InitAllGoodsTree();
			}
			if( m_GoodsTypeTreeList != null && m_GoodsTypeTreeList.Count > 0 )
			{
				GoodsTypeTreeLists = m_GoodsTypeTreeList;
				// The first category node is selected only when the tree list is non-empty.
				GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
			}
		}

		private bool 是关联预存项目( PrestoreItemModel prestoreItem )
		{
			// This method and the two below with the same body test whether an item is linked to
			// the selected prestore item, by relevance key against its dishes key.
			return prestoreItem.BillPrestoreItem.v_relevance_key == PrestoreItemSelect.BillPrestoreItem.v_dishes_key;
		}

		private bool 员工匹配预存项目( emp_staff_info staffInfo )
		{
			return staffInfo.v_prestore_item_key == PrestoreItemSelect.BillPrestoreItem.v_dishes_key;
		}

		private bool 是员工预存项目( PrestoreItemModel prestoreItem )
		{
			// Guards against a missing BillPrestoreItem before comparing with the current
			// employee's prestore key.
			return prestoreItem.BillPrestoreItem != null && prestoreItem.BillPrestoreItem.v_dishes_key == m_CurrentEmpModel.v_prestore_item_key;
		}

		private bool 匹配关联预存项目( PrestoreItemModel prestoreItem )
		{
			return prestoreItem.BillPrestoreItem.v_relevance_key == PrestoreItemSelect.BillPrestoreItem.v_dishes_key;
		}

		private bool 查找关联预存项目( PrestoreItemModel prestoreItem )
		{
			return prestoreItem.BillPrestoreItem.v_relevance_key == PrestoreItemSelect.BillPrestoreItem.v_dishes_key;
		}

		private void 加载商品基础信息()
		{
			CommodityManger.LoadItemsInfo(false, false);
			// Runs the same bill deletion and logging as the close handler, with a shorter
			// message. Only collapsedCheckOut is checked here, not m_SkipClosedHandling.
			if( !collapsedCheckOut )
			{
				SiteBillManager.DeleteServerBill();

				if( m_CurrentRoomModel != null || m_OrderRoomRelationInfo != null )
				{
					try
					{
						var orgdareNo = m_CurrentRoomModel != null ? m_CurrentRoomModel.v_dd_no : m_OrderRoomRelationInfo.v_dd_no;
						var roomNo = m_CurrentRoomModel != null ? $"房间号为{m_CurrentRoomModel.v_no}，房间名称为{m_CurrentRoomModel.v_name}" : $"房台号为{m_OrderRoomRelationInfo.v_no}";

						string info = $"机构号为{orgdareNo}的{roomNo}";
						SystemLogger.InsertLoggerToSystem( Constants.Title_CrashLog, info, 0 );
					}
					catch
					{
					}
				}
			}
		}
	}
}
