/*
 * Handles the payment, commission, coupon and fingerprint parts of the member-add window, with
 * event handlers that keep shared fields and bound lists in step with the form. Editing the top-up
 * amount recalculates each commission row from memberCommissionRules. Leaving the amount box
 * recalculates the gift money through GetGiftMoney, reloads the gift items and rebuilds the coupon
 * selection through LoadDiscountCoupons. Each fingerprint capture button starts a reader
 * collection with its own slot callback. The callback stores the template in one of three fields
 * and queues image updates on the window's Dispatcher, and GetCardVerifyType later reads the first
 * template and the password box to decide how a card is verified.
 */
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.RadioButtons;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using static ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using WPFMediaKit.DirectShow.Controls;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
	/// <summary>
	/// 会员档案添加窗体
	/// </summary>
	public partial class MemberAddWindow : WindowBase
	{
		private int commissionMode = 0;
		/// <summary>
		/// Setting text for coupon gifting; null or a value of 0 makes LoadDiscountCoupons return
		/// at once, and any other value must be numeric text because it goes through int.Parse.
		/// </summary>
		private string enableDiscountCoupon = null;
		/// <summary>
		/// Setting text for commission; when null or converted to 0, textMoney_TextChanged leaves
		/// the commission rows untouched.
		/// </summary>
		private string enableMemberCommission = null;
		/// <summary>
		/// Delegate handed to the reader; each capture button overwrites it with its own slot
		/// handler, so it refers to the most recently started capture.
		/// </summary>
		private FingerReaderManager.FingerprintCollectionCompleteDelegate fingerprintCollectionCallback = null;
		/// <summary>
		/// Template strings delivered by the reader callbacks; each stays empty until its slot
		/// captures successfully with a usable image, and GetCardVerifyType checks only the first.
		/// </summary>
		private string fingerprintTemplate1 = "";
		private string fingerprintTemplate2 = "";
		private string fingerprintTemplate3 = "";
		/// <summary>
		/// When true and the card medium ranks below Password, verification depends on the
		/// fingerprint template and the password box is not consulted.
		/// </summary>
		private bool isFingerprintEnabled = false;
		/// <summary>
		/// Time of the previous key press in the card number box; starts at MinValue so the first
		/// key always counts as a long pause.
		/// </summary>
		private DateTime lastCardKeyTime = DateTime.MinValue;
		/// <summary>
		/// Searched by both commission handlers; a rule that does not match leaves the row with
		/// zero rate, rate money and fixed money.
		/// </summary>
		private List<emp_member_commission> memberCommissionRules = new List<emp_member_commission>();
		/// <summary>
		/// Compared with a fixed setting value to decide whether the charge page sits at tab index
		/// 2 or at index 1.
		/// </summary>
		private string memberTabSetting = "";
		/// <summary>
		/// payModeIndex and payModeName are set together by PayMode_Checked; they stay 0 and empty
		/// until a known radio button is checked.
		/// </summary>
		private int payModeIndex = 0;
		private string payModeName = "";

		/// <summary>
		/// 检测当前会员卡号类型
		/// return:
		/// 0:卡号无类型
		/// 1:验证密码类型
		/// 2:验证指纹类型
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetCardVerifyType(MemberProfileManager.MemberCardMediumTypes e)
		{
			// Returns 0 for none, 1 for password and 2 for fingerprint. From Password upward, only
			// Password itself with a non-blank trimmed password gives 1, and higher media give 0.
			// Below Password, an enabled fingerprint gives 2 only once fingerprintTemplate1 is
			// set; otherwise a non-blank password gives 1. Example: a medium below Password,
			// fingerprint disabled and password "  " trims to empty, so the result is 0.
			int verifyType = 0;
			if (e >= MemberProfileManager.MemberCardMediumTypes.Password)
			{
				if (e == MemberProfileManager.MemberCardMediumTypes.Password && !string.IsNullOrEmpty(zenrarenTextBoxPwd.Password.Trim()))
				{
					verifyType = 1;
				}
			}
			else if (isFingerprintEnabled)
			{
				if (!string.IsNullOrEmpty(fingerprintTemplate1))
				{
					verifyType = 2;
				}
			}
			else if (!string.IsNullOrEmpty(zenrarenTextBoxPwd.Password.Trim()))
			{
				verifyType = 1;
			}
			return verifyType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tbMemberInfo_SelectionChanged(object e, SelectionChangedEventArgs i)
		{
			// The camera preview is stopped on every tab change, whichever tab is selected.
			if (VideoCaptureElement != null)
			{
				VideoCaptureElement.Stop();
			}
			// The charge page is at index 2 when memberTabSetting matches this value and at index
			// 1 otherwise; other indices do nothing beyond stopping the camera.
			if (memberTabSetting == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684))
			{
				switch (tbMemberInfo.SelectedIndex)
				{
				case 0:
					break;
				case 2:
					// Charging is started with null sender and arguments only while no capture
					// device is assigned; a tab revisit with a device already set leaves it alone.
					if (VideoCaptureElement.VideoCaptureDevice != null)
					{
						break;
					}
					btnStartCharge_Click(null, null);
					break;
				}
			}
			else
			{
				switch (tbMemberInfo.SelectedIndex)
				{
				case 0:
					break;
				case 1:
					if (VideoCaptureElement.VideoCaptureDevice != null)
					{
						break;
					}
					btnStartCharge_Click(null, null);
					break;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CommissionEmployee_SelectionChanged(object e, SelectionChangedEventArgs i)
		{
			ZenrarenSearchComboBoxEx tzxSearchComboBoxEx = e as ZenrarenSearchComboBoxEx;
			// Nothing happens unless a grid row is selected, the sender is the search combo and
			// that row has an employee chosen.
			if (SelectEmpCommissionModel == null || tzxSearchComboBoxEx == null || SelectEmpCommissionModel.empMemModel == null)
			{
				return;
			}
			decimal money = textMoney.InputValue;
			emp_member_commission emp_member_commission2 = null;
			// The rule is looked up by comparing the rule's staff/position number v_staff_no with
			// the top-up amount as text, so a match needs a rule key spelled exactly like the
			// amount, for example "500.00" and not "500".
			emp_member_commission2 = ((commissionMode != 0) ? memberCommissionRules.FirstOrDefault((emp_member_commission OBX) => OBX.v_staff_no == money.ToString()) : memberCommissionRules.FirstOrDefault((emp_member_commission OBX) => OBX.v_staff_no == money.ToString()));
			if (emp_member_commission2 == null)
			{
				SelectEmpCommissionModel.rateMoney = decimal.Zero;
				SelectEmpCommissionModel.fixedMoney = decimal.Zero;
				SelectEmpCommissionModel.rate = decimal.Zero;
			}
			else
			{
				// Rate money is the rate in percent times the amount, rounded to two places with
				// Math.Round's default to-even rule. Example: rate 5 and amount 300 give 5 × 0.01
				// × 300 = 15.00, and a midpoint such as 0.125 becomes 0.12.
				SelectEmpCommissionModel.rateMoney = Math.Round(emp_member_commission2.f_bktc_rate.Value * 0.01m * money, 2);
				SelectEmpCommissionModel.fixedMoney = emp_member_commission2.f_bktc_money.Value;
				SelectEmpCommissionModel.rate = emp_member_commission2.f_bktc_rate.Value;
			}
			// When the edited row is the last one, a new blank row is appended with its own copy
			// of MemberCommissionsList, so a trailing entry row follows the one just filled.
			if (dataGridCommission.SelectedIndex != dataGridCommission.Items.Count - 1)
			{
				return;
			}
			empCommissionModel empCommissionModel2 = new empCommissionModel();
			empCommissionModel2.Datalists = new ObservableCollection<emp_staff_info>(MemberCommissionsList);
			EmpCommissionRecordList.Add(empCommissionModel2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnDeleteCommission_Click(object e, RoutedEventArgs i)
		{
			empCommissionModel empCommissionModel2 = dataGridCommission.SelectedItem as empCommissionModel;
			if (empCommissionModel2 == null)
			{
				return;
			}
			// Deleting the last row first appends a fresh blank row, so after the removal there is
			// still an empty row to fill; removing before adding would leave no trailing row.
			if (dataGridCommission.SelectedIndex == dataGridCommission.Items.Count - 1)
			{
				empCommissionModel empCommissionModel3 = new empCommissionModel();
				empCommissionModel3.Datalists = new ObservableCollection<emp_staff_info>(MemberCommissionsList);
				EmpCommissionRecordList.Add(empCommissionModel3);
			}
			EmpCommissionRecordList.Remove(empCommissionModel2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tzxTextBoxCardNo_PreviewKeyDown(object e, KeyEventArgs i)
		{
			// Applies only while adding a member, with the card type equal to a fixed value and
			// m_strInlayInputNum at 0.
			if (m_eOperate == EMemberOperate.AddMember && zenrarenTextBoxCardType.InputValue == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(74740) && m_strInlayInputNum == 0)
			{
				DateTime now = DateTime.Now;
				// A pause of more than 50 ms since the previous key starts a new entry by clearing
				// the box before the key lands. Keys within 50 ms of each other accumulate.
				// Example: keys at 0, 20 and 40 ms build one number, and a key at 200 ms clears it
				// first.
				if (now.Subtract(lastCardKeyTime).TotalMilliseconds > 50)
				{
					zenrarenTextBoxCardNo.Text = "";
				}
				// The timestamp is updated on every key in this mode, whether or not the box was
				// cleared.
				lastCardKeyTime = now;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PayMode_Checked(object e, RoutedEventArgs i)
		{
			// Senders that are not ZenrarenRadioButton are ignored.
			if (!(e is ZenrarenRadioButton tzxRadioButton))
			{
			}
			else
			{
				string text = tzxRadioButton.Name;
				// Maps the button name to an index and a display name; the indices 0, 2, 3, 1 and
				// 6 follow no button order, and a name matching none of them keeps the previous
				// values.
				if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(275686))
				{
					payModeIndex = 0;
					payModeName = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(5714);
				}
				else if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(275706))
				{
					payModeIndex = 2;
					payModeName = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(111666);
				}
				else if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(275734))
				{
					payModeIndex = 3;
					payModeName = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(5562);
				}
				else if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(275756))
				{
					payModeIndex = 1;
					payModeName = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(111656);
				}
				else if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(275788))
				{
					payModeIndex = 6;
					payModeName = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(5254);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void cmbDate_SelectionChanged(object e, SelectionChangedEventArgs i)
		{
			// The picker is enabled on every change, including indices with no preset.
			dateTimePickerValidTime.IsEnabled = true;
			// Indices 0 to 4 set the validity date to one year, six months, three months, one
			// month or one day from now, in the current culture's short date format; any other
			// index leaves the text unchanged.
			switch (cmbDate.SelectedIndex)
			{
			case 0:
				dateTimePickerValidTime.Text = DateTime.Now.AddYears(1).ToShortDateString();
				break;
			case 1:
				dateTimePickerValidTime.Text = DateTime.Now.AddMonths(6).ToShortDateString();
				break;
			case 2:
				dateTimePickerValidTime.Text = DateTime.Now.AddMonths(3).ToShortDateString();
				break;
			case 3:
				dateTimePickerValidTime.Text = DateTime.Now.AddMonths(1).ToShortDateString();
				break;
			case 4:
				dateTimePickerValidTime.Text = DateTime.Now.AddDays(1.0).ToShortDateString();
				break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void textMoney_TextChanged(object e, TextChangedEventArgs i)
		{
			// Only a present, non-zero setting lets the rows be recalculated.
			if (enableMemberCommission == null || DataExtensions.ConvertStringToInt(enableMemberCommission) == 0)
			{
				return;
			}
			decimal money = textMoney.InputValue;
			// Every row with an employee is recalculated with the same formula as the combo
			// handler; rows without an employee are skipped, and no trailing row is added here.
			foreach (empCommissionModel EmpCommissionRecord in EmpCommissionRecordList)
			{
				if (EmpCommissionRecord == null || EmpCommissionRecord.empMemModel == null)
				{
					continue;
				}
				emp_member_commission emp_member_commission2 = null;
				// Same lookup as CommissionEmployee_SelectionChanged: v_staff_no against the amount
				// as text, whatever commissionMode holds.
				emp_member_commission2 = ((commissionMode != 0) ? memberCommissionRules.FirstOrDefault((emp_member_commission OBX) => OBX.v_staff_no == money.ToString()) : memberCommissionRules.FirstOrDefault((emp_member_commission OBX) => OBX.v_staff_no == money.ToString()));
				if (emp_member_commission2 == null)
				{
					EmpCommissionRecord.rateMoney = decimal.Zero;
					EmpCommissionRecord.fixedMoney = decimal.Zero;
					EmpCommissionRecord.rate = decimal.Zero;
				}
				else
				{
					EmpCommissionRecord.rateMoney = Math.Round(emp_member_commission2.f_bktc_rate.Value * 0.01m * money, 2);
					EmpCommissionRecord.fixedMoney = emp_member_commission2.f_bktc_money.Value;
					EmpCommissionRecord.rate = emp_member_commission2.f_bktc_rate.Value;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void textMoney_LostFocus(object e, RoutedEventArgs i)
		{
			// The gift is written with two decimals and the total is then read back from both
			// boxes' parsed values. Example: amount 500 and gift 50 show "550.00".
			textZengSongMoney.Text = GetGiftMoney().ToString("0.00");
			decimal d = textMoney.InputValue + textZengSongMoney.InputValue;
			textTotalMoney.Text = d.ToString("0.00");
			// The gift list is cleared first so that LoadGiftItemsByRule fills it only with items
			// for the new amount.
			GiftItemList.Clear();
			LoadGiftItemsByRule();
			// The coupon selection is reset before loading because LoadDiscountCoupons returns
			// early on many paths and then leaves it null.
			SelectDiscountCouponModel = null;
			LoadDiscountCoupons();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadDiscountCoupons()
		{
			if (enableDiscountCoupon == null || int.Parse(enableDiscountCoupon) == 0)
			{
				return;
			}
			// Needs a selected member type, since SelectedValue is converted to text before the
			// lookup.
			mem_type memberTypeModel = MemberProfileManager.Instance.getLxModel(comboBoxMemberType.SelectedValue.ToString());
			if (memberTypeModel == null)
			{
				return;
			}
			// The coupon rule is found by the member type's pk and the current amount.
			mem_type_discount_coupon couponModel = MemberProfileManager.Instance.GetMemTypeDiscountCouponModel(memberTypeModel.pk, textMoney.InputValue);
			if (couponModel == null)
			{
				return;
			}
			List<base_cashier_way> allCouponsModelList = CashierWayManager.Instance.GetAllCouponsModelList();
			if (allCouponsModelList == null || allCouponsModelList.Count == 0)
			{
				return;
			}
			int? i_discount_coupon_pk = couponModel.i_discount_coupon_pk;
			// A null coupon pk compares false here. A positive pk that matches a known coupon is
			// moved onto a new detail row with the rule pk, amount, time and current operator, and
			// the rule's amount and coupon pk are then reset to zero and saved. Because of that
			// reset, the same pending coupon is not written twice.
			if (i_discount_coupon_pk > 0)
			{
				base_cashier_way base_cashier_way2 = allCouponsModelList.FirstOrDefault((base_cashier_way OBX) => OBX.pk == couponModel.i_discount_coupon_pk);
				if (base_cashier_way2 != null)
				{
					mem_type_discount_coupon_detail memDiscountCouponDetailModel = new mem_type_discount_coupon_detail();
					memDiscountCouponDetailModel.i_discount_coupon_pk = couponModel.i_discount_coupon_pk;
					memDiscountCouponDetailModel.i_discount_coupon_rule_pk = couponModel.pk;
					memDiscountCouponDetailModel.f_amount = couponModel.f_amount;
					memDiscountCouponDetailModel.t_create_time = DateTime.Now;
					memDiscountCouponDetailModel.i_operater_pk = PublicVariables.CurrentUser.i_operator_pk;
					memDiscountCouponDetailModel.v_operater = PublicVariables.CurrentUser.v_name;
					MemberProfileManager.Instance.AddMemDiscountCouponDetail(memDiscountCouponDetailModel);
					couponModel.f_amount = decimal.Zero;
					couponModel.i_discount_coupon_pk = 0;
					MemberProfileManager.Instance.UpdateMemTypeDiscountCoupon(couponModel);
				}
			}
			// Details are loaded by the rule's pk, and only those whose coupon pk matches a known
			// cashier way are offered, named after that way with their f_amount.Value.
			List<mem_type_discount_coupon_detail> memDiscountCouponDetailList = MemberProfileManager.Instance.GetMemDiscountCouponDetailList(couponModel.pk);
			if (memDiscountCouponDetailList == null || memDiscountCouponDetailList.Count == 0)
			{
				return;
			}
			List<GiveDiscountCouponModel> couponModels = new List<GiveDiscountCouponModel>();
			List<mem_type_discount_coupon_detail> shownDetails = new List<mem_type_discount_coupon_detail>();
			foreach (mem_type_discount_coupon_detail item in memDiscountCouponDetailList)
			{
				base_cashier_way base_cashier_way3 = allCouponsModelList.FirstOrDefault((base_cashier_way OBX) => OBX.pk == item.i_discount_coupon_pk);
				if (base_cashier_way3 != null)
				{
					GiveDiscountCouponModel giveDiscountCouponModel = new GiveDiscountCouponModel();
					giveDiscountCouponModel.CouponDetailModel = item;
					giveDiscountCouponModel.CouponName = base_cashier_way3.v_payment_way;
					giveDiscountCouponModel.Amount = item.f_amount.Value;
					couponModels.Add(giveDiscountCouponModel);
					shownDetails.Add(item);
				}
			}
			// The selection is replaced with a new object that holds the rule and the list of
			// offered coupons.
			SelectDiscountCouponModel = new GiveDiscountCouponClass();
			SelectDiscountCouponModel.CouponModel = couponModel;
			SelectDiscountCouponModel.CouponDetailList = couponModels;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DataGridComboBox_SelectionChanged(object e, SelectionChangedEventArgs i)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Enter moves focus to the next element and is marked handled, so it acts like Tab;
			// the base handler still runs for every key.
			if (e.Key == Key.Return)
			{
				(Keyboard.FocusedElement as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnFingerprintCapture1_Click(object e, RoutedEventArgs i)
		{
			// The old preview is cleared and the button disabled before the collection starts; the
			// reader's return value is discarded and the outcome arrives through the callback.
			pbFingerprint1.Source = null;
			btnFingerprintCapture1.IsEnabled = false;
			fingerprintCollectionCallback = OnFingerprint1Collected;
			_ = FingerReaderManager.FingerprintCollection(fingerprintCollectionCallback);
			pbHasFingerprint1.Visibility = Visibility.Collapsed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnFingerprintCapture2_Click(object e, RoutedEventArgs i)
		{
			pbFingerprint2.Source = null;
			btnFingerprintCapture2.IsEnabled = false;
			fingerprintCollectionCallback = OnFingerprint2Collected;
			_ = FingerReaderManager.FingerprintCollection(fingerprintCollectionCallback);
			pbHasFingerprint2.Visibility = Visibility.Collapsed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnFingerprintCapture3_Click(object e, RoutedEventArgs i)
		{
			pbFingerprint3.Source = null;
			btnFingerprintCapture3.IsEnabled = false;
			fingerprintCollectionCallback = OnFingerprint3Collected;
			_ = FingerReaderManager.FingerprintCollection(fingerprintCollectionCallback);
			pbHasFingerprint3.Visibility = Visibility.Collapsed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFingerprint1Collected(bool e, string i)
		{
			// The template field is set directly, but every control change is queued through
			// Dispatcher.BeginInvoke, so those changes run on the window's thread in the order
			// queued.
			if (e)
			{
				BitmapSource bitmapSource = VeltaVia.Modules.Common.ImageSourceHelper.BitmapToBitmapImage(FingerReaderManager.GetCurrentFingerprintsImage());
				// If the image cannot be converted, the template is not stored and nothing is
				// queued, so the slot stays empty.
				if (bitmapSource != null)
				{
					fingerprintTemplate1 = i;
					base.Dispatcher.BeginInvoke(new Action(HandleSuccessfulCapture2));
					base.Dispatcher.BeginInvoke(new Action(delegate
					{
						pbFingerprint1.Source = bitmapSource;
						pbHasFingerprint1.Visibility = Visibility.Visible;
					}));
					base.Dispatcher.BeginInvoke(new Action(HandleSuccessfulFingerNotRecognized1));
				}
			}
			else
			{
				base.Dispatcher.BeginInvoke(new Action(HandleSuccessfulFingerNotLowQuality1));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFingerprint2Collected(bool e, string i)
		{
			if (e)
			{
				// Same flow as slot 1, storing fingerprintTemplate2 and queuing the preview
				// between two handlers.
				BitmapSource bitmapSource = VeltaVia.Modules.Common.ImageSourceHelper.BitmapToBitmapImage(FingerReaderManager.GetCurrentFingerprintsImage());
				if (bitmapSource != null)
				{
					fingerprintTemplate2 = i;
					base.Dispatcher.BeginInvoke(new Action(HandleFalseFingerCapture2));
					base.Dispatcher.BeginInvoke(new Action(delegate
					{
						pbFingerprint2.Source = bitmapSource;
						pbHasFingerprint2.Visibility = Visibility.Visible;
					}));
					base.Dispatcher.BeginInvoke(new Action(HandleSuccessfulFingerNotLowQuality2));
				}
			}
			else
			{
				base.Dispatcher.BeginInvoke(new Action(HandleLowFingerNotRecognized2));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFingerprint3Collected(bool e, string i)
		{
			if (e)
			{
				// Same flow for slot 3, except that only the preview update and one handler are
				// queued.
				BitmapSource bitmapSource = VeltaVia.Modules.Common.ImageSourceHelper.BitmapToBitmapImage(FingerReaderManager.GetCurrentFingerprintsImage());
				if (bitmapSource != null)
				{
					fingerprintTemplate3 = i;
					base.Dispatcher.BeginInvoke(new Action(delegate
					{
						pbFingerprint3.Source = bitmapSource;
						pbHasFingerprint3.Visibility = Visibility.Visible;
					}));
					base.Dispatcher.BeginInvoke(new Action(HandleSuccessfulCapture3));
				}
			}
			else
			{
				base.Dispatcher.BeginInvoke(new Action(HandleLowFingerNotRecognized3));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnUp_Click(object e, RoutedEventArgs i)
		{
			// Raises delegateButtonUpDown with true for up and false for down, only when a handler
			// is attached.
			if (delegateButtonUpDown != null)
			{
				delegateButtonUpDown(this, bIsDownTop: true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnDown_Click(object e, RoutedEventArgs i)
		{
			if (delegateButtonUpDown != null)
			{
				delegateButtonUpDown(this, bIsDownTop: false);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddMemberOperatorRecord(mem_data e, MemberProfileManager.MemberOperationType i)
		{
			// A dedicated context is opened, the operation is recorded with zero amounts and an
			// empty text, and the changes are saved before the context is disposed, independently
			// of any other context.
			using (zenraren_vip_proEntitiesConn tzx_vip_proEntitiesConn2 = new zenraren_vip_proEntitiesConn())
			{
				MemberManager.Instance.addMemberOperatorRecord(e, i, tzx_vip_proEntitiesConn2, decimal.Zero, "", decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero);
				tzx_vip_proEntitiesConn2.SaveChanges();
			}
		}

		/// <summary>
		/// 如果开启充值赠送，那么根据设置获取赠送的金额
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private decimal GetGiftMoney()
		{
			// Returns zero when gifting is off, the mode setting is missing, no member type is
			// selected, or no gift rule exists for the type number and amount.
			string memberManagerSettingForKey = GetMemberManagerSettingForKey(i_enable_chong_zhi_zeng_song);
			if (memberManagerSettingForKey == null)
			{
				return decimal.Zero;
			}
			if (DataExtensions.ConvertStringToInt(memberManagerSettingForKey) == 0)
			{
				return decimal.Zero;
			}
			string memberManagerSettingForKey2 = GetMemberManagerSettingForKey(i_chong_zhi_zeng_song_mode_index);
			if (memberManagerSettingForKey2 == null)
			{
				return decimal.Zero;
			}
			mem_type mem_type2 = comboBoxMemberType.SelectedItem as mem_type;
			if (mem_type2 == null)
			{
				return decimal.Zero;
			}
			mem_given_rules lxCzzsgzModel = MemberProfileManager.Instance.getLxCzzsgzModel(mem_type2.v_no, textMoney.InputValue);
			if (lxCzzsgzModel == null)
			{
				return decimal.Zero;
			}
			decimal result = default(decimal);
			// One mode returns the rule's fixed f_send_money and the other returns a percentage of
			// the amount; any other mode returns zero. Example: rate 10 on 500 gives 50, which is
			// not rounded here, while the caller formats it to two places.
			if (memberManagerSettingForKey2 == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3482))
			{
				result = lxCzzsgzModel.f_send_money.Value;
			}
			else if (memberManagerSettingForKey2 == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684))
			{
				result = textMoney.InputValue * lxCzzsgzModel.f_send_rate.Value * 0.01m;
			}
			return result;
		}
	}
}
