/*
 * Handles the recharge-gift and extra parts of the member-add window: it keeps the money total in
 * step with the recharge and gift amounts, keeps one payment way ticked, lets the user pick gift
 * items or load them from a gift rule, and edits gift coupons. GiftItemList is the shared state;
 * the picker, the rule loader and GiveGiftItemsTime all read or replace it. GiveGiftItemsTime must
 * be called with a recharge record pk that already exists. It writes a time-record head, one
 * detail per gift item, the item-time accounts and the member's total time inside one database
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.MemberManager;
using FenteTia.Template;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
	public partial class MemberAddWindow : WindowBase
	{
		/// <summary>
		/// Read by LoadGiftItemsByRule and GiveGiftItemsTime. In the loader, null or a value
		/// converting to 0 means no rule gifts are loaded; in GiveGiftItemsTime, only "0" blocks
		/// giving.
		/// </summary>
		private string giftMoneyEditSetting = null;                   //充值赠送金额可修改
		/// <summary>
		/// Kept across selection changes so the previous way's tick can be cleared; stays null
		/// until a selected way is first found in PaymentWayList.
		/// </summary>
		private CashierWayModelBase lastPaymentWay = null;      //上次选中的付款方式

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyGiftMoneyEditSetting()
		{
			// "0" disables the gift-money box and "1" enables it; null or any other value leaves
			// its current state untouched.
			var setting = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_update_chongzhi_zengsong_fangan_money);
			if (setting == null)
			{

			}
			else if (setting == "0")
			{
				textZengSongMoney.IsEnabled = false;
			}
			else if (setting == "1")
			{
				textZengSongMoney.IsEnabled = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MoneyTextChanged(object sender, TextChangedEventArgs e)
		{
			// For example, a recharge of 100 with 20 gifted shows "120.00"; "f2" always gives two
			// decimals.
			decimal res = textMoney.InputValue + textZengSongMoney.InputValue;
			textTotalMoney.Text = res.ToString("f2");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InputKeyDown(object sender, KeyEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PaymentWaySelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A null selection leaves every tick as it is.
			if (SelectPaymentWay == null)
			{

			}
			else
			{
				CashierWayModelBase tempModel = null;
				// lastPaymentWay holds the previously chosen way. Its tick is cleared first, so only
				// one way stays checked.
				if (lastPaymentWay != null)
				{
                    tempModel = PaymentWayList.FirstOrDefault((item) => item.CashierWayModel.pk == lastPaymentWay.CashierWayModel.pk);
					if (tempModel != null)
					{
						tempModel.IsChecked = false;
					}
				}
                // Matching is by CashierWayModel.pk, not by reference, so the list entry with the
                // same key gets the tick.
                tempModel = PaymentWayList.FirstOrDefault((item) => item.CashierWayModel.pk == SelectPaymentWay.CashierWayModel.pk);
				if (tempModel != null)
				{
					tempModel.IsChecked = true;
					// Updated only when the new way is found; otherwise the old way has lost its
					// tick but is still recorded here.
					lastPaymentWay = SelectPaymentWay;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SelectGiftItemsClick(object sender, RoutedEventArgs e)
		{
			SelectCommodityProjectWindow sp = new SelectCommodityProjectWindow();
			List<ItemInformation> giftItems = new List<ItemInformation>();
			// The current gifts are turned into ItemInformation so the picker opens with them
			// already chosen.
			foreach (mem_gift_item item in GiftItemList)
			{
				ItemInformation info = new ItemInformation();
				info.v_no = item.v_goods_no;
				info.type = item.i_good_type.Value;
				// The Value calls throw if a field is null; the cast truncates, so an amount of
				// 2.5 becomes a count of 2.
				info.i_count = (int)item.f_amount.Value;
				info.pk = item.i_goods_pk.Value;
				info.v_name = item.v_goods_name;
				info.v_type_name = item.v_dalei_name;
				info.f_retail_price = item.f_total_money;
				giftItems.Add(info);
			}
			sp.m_SelectItemList = giftItems;
			sp.Owner = this;
			sp.ShowDialog();
			// A null DialogResult counts as cancel, and the list is kept.
			if (sp.DialogResult.GetValueOrDefault())
			{
				List<ItemInformation> kk = sp.m_SelectItemList;
				if (kk != null)
				{
					// Replaced only on confirm with a non-null result; an empty result removes all
					// gifts.
					GiftItemList.Clear();
					foreach (var item in kk)
					{
						var model = new mem_gift_item();
						model.f_amount = item.i_count;
						model.i_goods_pk = item.pk;
						model.i_good_type = item.type;
						model.v_goods_name = item.v_name;
						model.v_goods_no = item.v_no;
						model.v_dalei_name = item.v_type_name;
						model.f_total_money = item.f_retail_price;
						GiftItemList.Add(model);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadGiftItemsByRule()
		{
			if (giftMoneyEditSetting == null || DataExtensions.ConvertStringToInt(giftMoneyEditSetting) == 0)
			{

			}
			else
			{
				// SelectedValue must be set, or ToString throws.
				var type = MemberProfileManager.Instance.getLxModel(comboBoxMemberType.SelectedValue.ToString());
				if (type == null)
				{
					return;
				}
				// The rule is found by member-type number and recharge amount; if no type or rule
				// matches, the earlier GiftItemList stays as it was.
				var rule = MemberProfileManager.Instance.giveRuleGetModelbyMemNoAndMoney(type.v_no, textMoney.InputValue);
				if (rule == null)
				{
					return;
				}
				var gift_items = MemberProfileManager.Instance.getzspxModelListByRulePK(rule.pk);
				GiftItemList = new ObservableCollection<mem_gift_item>(gift_items);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool GiveGiftItemsTime(mem_data mem, int recharge_record_pk)
		{
			// Returns true only when the transaction committed and at least one unit of time was
			// added.
			bool isTrue = false;
			if (giftMoneyEditSetting == "0")
			{
				isTrue = false;
				return isTrue;
			}
			// An empty or null list returns false without opening a connection.
			if (GiftItemList == null || GiftItemList.Count == 0)
			{
				return isTrue;
			}
			using (var entity = new zenraren_vip_proEntitiesConn())
			{
				using (var tran = entity.Database.BeginTransaction())
				{
					mem_recharge_time_record model = new mem_recharge_time_record();
					bool committed = false;
					try
					{
						model.i_operator_pk = PublicVariables.CurrentUser.pk;
						model.i_type = 0;
						model.t_pay_time = DateTime.Now;
						model.v_card_no = mem.v_card_no;
						model.v_hy_lx_name = mem.v_hy_lx_name;
						model.v_hy_lx_no = mem.v_hy_lx_no;
						model.v_hy_name = mem.v_name;
						model.v_hy_no = mem.v_no;
						model.i_rechage_record_pk = recharge_record_pk;//赠送时长原因,储存充值记录pk
						var shift = PublicVariables.CurrentShiftModel;
						if (shift != null)
						{
							model.i_jb_pk = shift.pk;
							model.v_jb_name = shift.v_jiaoban_name;
						}
						// The head record is saved through a call that is not given entity or
						// tran, so its pk can go into each detail. The failure paths below remove
						// it with DeleteRechargeTimeRecord by that pk.
						MemberProfileManager.Instance.AddRechargeTimeRecord(model);
						List<mem_recharge_time_detail_record> detail_list = new List<mem_recharge_time_detail_record>();
						int total_time = 0;
						foreach (var item in GiftItemList)
						{
							mem_recharge_time_detail_record recharge_record_model = null;
							decimal good_retail_price = 0.0m;
							// Type 0 is looked up as a service item; any other value, null
							// included, is looked up as goods.
							if (item.i_good_type == 0)
							{
								var good_model = GoodsManagement.Instance.GetServiceItemModel(item.i_goods_pk.Value);
								if (good_model == null)
								{
									// A gift whose item no longer exists is reported and skipped,
									// so it adds no detail and no time.
									MessageBoxHelper.Show("[" + item.v_goods_name + "-" + item.v_goods_no + "] 不存在",
										MessageBoxButton.OK);
									continue;
								}
								recharge_record_model = new mem_recharge_time_detail_record();
								recharge_record_model.v_good_no = good_model.v_no;
								recharge_record_model.i_good_pk = good_model.pk;
								recharge_record_model.v_good_name = good_model.v_name;
								recharge_record_model.v_good_no = good_model.v_no;
								recharge_record_model.v_good_type_name = good_model.v_type_name;
								good_retail_price = good_model.f_retail_price.Value;
								// Amount times retail price, rounded to even at two places: 3 ×
								// 19.995 = 59.985, which becomes 59.98.
								recharge_record_model.f_money = Math.Round(item.f_amount.Value * good_model.f_retail_price.Value, 2);

							}
							else
							{
								var good_model = GoodsManagement.Instance.GetGoodsModel(item.i_goods_pk.Value);
								if (good_model == null)
								{
									MessageBoxHelper.Show("[" + item.v_goods_name + "-" + item.v_goods_no + "] 不存在",
										MessageBoxButton.OK);
									continue;
								}
								recharge_record_model = new mem_recharge_time_detail_record();
								recharge_record_model.v_good_no = good_model.v_no;
								recharge_record_model.i_good_pk = good_model.pk;
								recharge_record_model.v_good_name = good_model.v_name;
								recharge_record_model.v_good_no = good_model.v_no;
								recharge_record_model.v_good_type_name = good_model.v_type_name;
								good_retail_price = good_model.f_retail_price.Value;
								recharge_record_model.f_money = Math.Round(item.f_amount.Value * good_model.f_retail_price.Value, 2);
							}
							recharge_record_model.i_correlate_pk = model.pk;//充值记录pk
							recharge_record_model.i_good_time = (int)item.f_amount.Value;
							recharge_record_model.i_operator_pk = PublicVariables.CurrentUser.pk;
							recharge_record_model.t_create_time = DateTime.Now;
							recharge_record_model.v_card_no = mem.v_card_no;
							recharge_record_model.v_hy_no = mem.v_no;
							recharge_record_model.v_mark = item.v_mark;
							recharge_record_model.v_mem_name = mem.v_name;
							recharge_record_model.v_operator_name = PublicVariables.CurrentUser.v_name;
							recharge_record_model.i_type = item.i_good_type;
							// The detail is queued before the account check, so it is saved even
							// when GetItemsTimeData returns null, though its time is then not
							// counted.
							entity.mem_recharge_time_detail_record.Add(recharge_record_model);
							//获取充值账户
							bool isExit = false;
							// isExit comes back by ref. When true the account already exists and
							// is attached and marked Modified so SaveChanges updates it; when
							// false it is inserted.
							var time_data_model = MemberManager.Instance.GetItemsTimeData(recharge_record_model, mem, good_retail_price, ref isExit);
							if (time_data_model != null)
							{
								if (!isExit)
								{
									entity.mem_items_time_data.Add(time_data_model);
								}
								else
								{
									entity.mem_items_time_data.Attach(time_data_model);
									entity.Entry(time_data_model).State = System.Data.Entity.EntityState.Modified;
								}
								total_time += recharge_record_model.i_good_time.Value;
								detail_list.Add(recharge_record_model);
							}
						}
						// For example, an existing 10 plus gifts of 3 and 2 gives 15. The member
						// is attached as Modified, so every column of that row is written.
						mem.i_total_time = mem.i_total_time + total_time;
						entity.mem_data.Attach(mem);
						entity.Entry(mem).State = System.Data.Entity.EntityState.Modified;
						// On false, the head record is deleted and the method returns before
						// SaveChanges. The queued changes are never saved, and tran is disposed
						// without a commit.
						if (!MemberManager.IsUpdateMemberProfileTime(mem, model, detail_list, total_time, ""))
						{
							MemberProfileManager.Instance.DeleteRechargeTimeRecord(model.pk);
							return false;
						}
						entity.SaveChanges();
						tran.Commit();
						committed = true;
						// The head-office sync is only sent after the commit and only when time
						// was added. A failure inside it is still caught below, but no rollback
						// is attempted on the committed transaction.
						if (total_time > 0)
						{
							isTrue = true;
							WebServiceManager.Instance.UpdateBossMemberProfileTime(model.pk);
						}
					}
					catch (Exception ex)
					{
						// After a commit nothing is rolled back or shown. isTrue is set before the
						// head-office call, so the method still returns true if that call throws.
						if (!committed)
						{
							tran.Rollback();
							// A pk above zero shows the head record was saved and must be removed
							// by hand.
							if (model.pk > 0)
							{
								MemberProfileManager.Instance.DeleteRechargeTimeRecord(model.pk);
							}
							MessageBoxHelper.Show(ex.Message, MessageBoxButton.OK);
						}
					}
				}
			}
			return isTrue;
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EditGiftCouponsClick(object sender, RoutedEventArgs e)
		{
			// The member type is only checked for existence; without a selection or a match, the
			// editor does not open.
			var type = MemberProfileManager.Instance.getLxModel(comboBoxMemberType.SelectedValue.ToString());
			if (type == null)
			{
				return;
			}
			GiveDiscountCouponClass gclass = new GiveDiscountCouponClass();
			// The dialog gets the current coupon and detail list through a new wrapper object.
			gclass.CouponModel = SelectDiscountCouponModel.CouponModel;
			gclass.CouponDetailList = SelectDiscountCouponModel.CouponDetailList;
			UpdateMemCouponWindow add = new UpdateMemCouponWindow();
			add.SelectGiveDiscountModel = gclass;
			add.ShowDialog();
			// On confirm, the old details are cleared, and a new list built from the dialog's
			// selection takes their place.
			if (add.isFlag)
			{
				SelectDiscountCouponModel.CouponDetailList.Clear();
				List<GiveDiscountCouponModel> models = new List<GiveDiscountCouponModel>();
				GiveDiscountCouponModel pickedCoupon = null;
				foreach (var item in add.m_SelectItemList)
				{
					// The chosen count is written back into the shared detail model, so the detail
					// and the wrapper carry the same amount.
					item.CouponDetailModel.f_amount = item.Amount;
					pickedCoupon = new GiveDiscountCouponModel();
					pickedCoupon.CouponDetailModel = item.CouponDetailModel;
					pickedCoupon.CouponName = item.CouponName;
					pickedCoupon.Amount = item.Amount;
					models.Add(pickedCoupon);
				}
				SelectDiscountCouponModel.CouponDetailList = models;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClearPhotoClick(object sender, RoutedEventArgs e)
		{
			// Both the stored bytes and the preview are cleared, so no photo stays on the member
			// being added.
			photobytes = null;
			pbCutPhoto.Source = null;
		}
	}

}
