/*
 * Runs a modal coupon verification dialog at checkout. The operator enters a coupon code and picks
 * one of two platform radio buttons, and the window calls a web service twice: a prepare call that
 * looks up the coupon, then a confirm call that verifies it. Window_Loaded sets up the radio
 * buttons from flags on the shared syfsModel payment way and, in full-amount mode, computes the
 * cap djqMoney. Save or Enter then branches on m_couponVerificationType to VerifyFullAmountCoupon
 * or VerifySingleItemCoupon, and each success path stores a bill_coupon_verification_record
 * through BillsManager, marks syfsModel as coupon-deducted and closes. The full-amount path
 * reports a capped amount through delegateDaiJinJuanForm, while the single-item path first matches
 * the coupon to a goods, service item or package and then writes it into the order; callers fill
 * syfsModel, ddNo, SellProductInfoList, lastMoney and both mode fields before the window loads.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Input;
using System.Data;
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System;
using FenteTia.Template;
using ElmeVia.Modules.CheckoutManager;
using GarviTro;
using VeltaVia.Modules.CheckoutManager;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.WebManager;
using GarviTro.Common;
using ElmeVia.Models.Model;
using QuaviNex.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.EmpManage;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.Loadings;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.TextBoxs;
using CheckoutManager = VeltaVia.Modules.CheckoutManager.CheckoutManager;
using DiscountManager = ElmeVia.Modules.DiscountManager.DiscountManager;
using GoodsManagement = GarviTro.BLL.GoodsManagement.GoodsManagement;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
	public partial class DJQZXHXPaymentWindow : WindowBase
	{
		/// <summary>
		/// Callback signature used after a successful full-amount verification: the capped amount
		/// to credit, the payment way with its coupon fields already updated, and the stored
		/// verification record.
		/// </summary>
		public delegate void DaiJinJuanFormDelegate(decimal money, GarviTro.base_cashier_way model, bill_coupon_verification_record CouponData);

		/// <summary>
		/// Backing field for IsBusyVisibility; Visible while a verification is running, which makes
		/// Window_Closing ask before closing.
		/// </summary>
		private Visibility isBusyVisibility;

		/// <summary>
		/// Assigned by the caller and invoked only from VerifyFullAmountCoupon, and only when
		/// non-null.
		/// </summary>
		public DJQZXHXPaymentWindow.DaiJinJuanFormDelegate delegateDaiJinJuanForm;

		/// <summary>
		/// Order lines. In full-amount mode Window_Loaded replaces this with only the checked
		/// lines; the single-item path searches it for the line the coupon pays for.
		/// </summary>
		public ObservableCollection<SellProductInfoModel> SellProductInfoList;

		/// <summary>
		/// Payment-way record from the caller; its pk, v_no and coupon flags drive this window, and
		/// on success i_qydjq_dk, f_djq_money and f_shishou_momey are written back to it.
		/// </summary>
		public GarviTro.base_cashier_way syfsModel;

		/// <summary>
		/// Upper limit on the amount handed to the delegate in full-amount mode.
		/// </summary>
		public decimal lastMoney;

		/// <summary>
		/// Payable amount from the prepare reply, used for the cap calculation and the log text.
		/// </summary>
		public decimal sumMoney;

		/// <summary>
		/// Order number sent to both web calls and stored on the record; FindSellProduct may
		/// replace it with the matched line's own order number.
		/// </summary>
		public string ddNo;

		/// <summary>
		/// Full-amount cap computed in Window_Loaded; a value of zero or less closes the window
		/// during load.
		/// </summary>
		private decimal djqMoney;

		/// <summary>
		/// Added to the cap only in the guest-room software version while the guest room window
		/// exists.
		/// </summary>
		public decimal roomMoney;

		/// <summary>
		/// Selects the single-item (DanPin) or full-amount (QuanMian) path, both on load and on
		/// save.
		/// </summary>
		public CouponVerificationType m_couponVerificationType;

		/// <summary>
		/// Decides how a single-item coupon is applied: FindSellProduct searches lines only for
		/// PricingOfIndividualProducts, and ApplyCouponToOrder branches on it.
		/// </summary>
		public CouponVerificationTime m_couponVerificationTime;

		/// <summary>
		/// Becomes true only after a single-item verification succeeds, just before the window
		/// closes.
		/// </summary>
		public bool IsSaveTuanGou;

		/// <summary>
		/// Holds the base_goods_info, base_server_item_info or sale_package_data the coupon maps
		/// to; cleared in CheckCouponItem and set in LoadCouponRelation.
		/// </summary>
		public object m_objectModel;

		/// <summary>
		/// i_relation_type of the matched coupon info, sent as text in the single-item confirm
		/// call.
		/// </summary>
		private int relationType;

		/// <summary>
		/// Order line matched by FindSellProduct and rewritten by ApplyCouponToOrder.
		/// </summary>
		public SellProductInfoModel sellProductInfoModel;

		/// <summary>
		/// Record kept after a single-item verification has been stored.
		/// </summary>
		public bill_coupon_verification_record m_yqjlModel;

		public Visibility IsBusyVisibility
		{
			get
			{
				return this.isBusyVisibility;
			}
			set
			{
				this.isBusyVisibility = value;
				// Raises change notification so the busy overlay bound to this property updates;
				// the property name comes from the resource table.
				base.OnPropertyChanged(ResourceStrings.Get(13532));
			}
		}

		public DJQZXHXPaymentWindow()
		{
			this.isBusyVisibility = Visibility.Collapsed;
			this.delegateDaiJinJuanForm = null;
			this.SellProductInfoList = new ObservableCollection<SellProductInfoModel>();
			this.lastMoney = 0m;
			this.sumMoney = 0m;
			this.ddNo = null;
			this.djqMoney = 0m;
			this.roomMoney = 0m;
			this.m_couponVerificationType = CouponVerificationType.QuanMian;
			this.m_couponVerificationTime = CouponVerificationTime.BeforePayment;
			this.IsSaveTuanGou = false;
			this.relationType = 0;
			this.sellProductInfoModel = null;
			this.m_yqjlModel = null;
			this.InitializeComponent();
			// Binding against the window itself lets the XAML reach IsBusyVisibility and other
			// members.
			base.DataContext = this;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.SetBusy(false);
			// Single-item mode ignores the stored platform flags: it forces both to 1, enables
			// both buttons and preselects DY.
			if (this.m_couponVerificationType == CouponVerificationType.DanPin)
			{
				this.syfsModel.i_dy_coupon = 1;
				this.syfsModel.i_mt_coupon = 1;
				this.RadioButtonDY.IsEnabled = true;
				this.RadioButtonDY.IsChecked = true;
				this.RadioButtonMT.IsEnabled = true;
			}
			else if (this.m_couponVerificationType == CouponVerificationType.QuanMian)
			{
				decimal? f_shishou_momey = this.syfsModel.f_shishou_momey;
				// Only a present value of zero or less falls back to f_djq_money; a null amount is
				// left unchanged.
				if ((f_shishou_momey.GetValueOrDefault() <= 0m) & f_shishou_momey.HasValue)
				{
					this.syfsModel.f_shishou_momey = this.syfsModel.f_djq_money;
				}
				int? i_dy_coupon = this.syfsModel.i_dy_coupon;
				int value = 0;
				bool flag;
				// DY flag exactly 0 (null does not count) with MT flag 1 means only MT may be
				// used, so DY is unchecked and disabled.
				if (i_dy_coupon.GetValueOrDefault() == value & i_dy_coupon.HasValue)
				{
					i_dy_coupon = this.syfsModel.i_mt_coupon;
					flag = (i_dy_coupon.GetValueOrDefault() == 1);
				}
				else
				{
					flag = false;
				}
				if (flag)
				{
					this.RadioButtonDY.IsChecked = false;
					this.RadioButtonDY.IsEnabled = false;
					this.RadioButtonMT.IsChecked = true;
					this.RadioButtonMT.IsEnabled = true;
				}
				else
				{
					i_dy_coupon = this.syfsModel.i_dy_coupon;
					bool onlyDouyinOn;
					// DY flag 1 with MT flag exactly 0 means only DY may be used.
					if (i_dy_coupon.GetValueOrDefault() == 1)
					{
						i_dy_coupon = this.syfsModel.i_mt_coupon;
						value = 0;
						onlyDouyinOn = (i_dy_coupon.GetValueOrDefault() == value & i_dy_coupon.HasValue);
					}
					else
					{
						onlyDouyinOn = false;
					}
					if (onlyDouyinOn)
					{
						this.RadioButtonDY.IsChecked = true;
						this.RadioButtonDY.IsEnabled = true;
						this.RadioButtonMT.IsChecked = false;
						this.RadioButtonMT.IsEnabled = false;
					}
					else
					{
						i_dy_coupon = this.syfsModel.i_dy_coupon;
						bool bothCouponsOn;
						// Both flags 1 enables both buttons with DY checked; any other
						// combination, such as null flags, leaves the buttons as the XAML sets
						// them.
						if (i_dy_coupon.GetValueOrDefault() == 1)
						{
							i_dy_coupon = this.syfsModel.i_mt_coupon;
							bothCouponsOn = (i_dy_coupon.GetValueOrDefault() == 1);
						}
						else
						{
							bothCouponsOn = false;
						}
						if (bothCouponsOn)
						{
							this.RadioButtonDY.IsChecked = true;
							this.RadioButtonDY.IsEnabled = true;
							this.RadioButtonMT.IsEnabled = true;
						}
					}
				}
				if (this.SellProductInfoList != null)
				{
					// Keeps only the lines marked IsChecked, so the cap below is computed from the
					// selected lines alone.
					this.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(this.SellProductInfoList.Where(x => x.IsChecked).ToList<SellProductInfoModel>());
				}
				// Cap = discount manager figure for this payment way and these lines + two static
				// CheckoutManager amounts; for example 80 + 10 + 0 gives 90.
				this.djqMoney = DiscountManager.Instance.getDJQMoney(this.syfsModel, this.SellProductInfoList) + CheckoutManager.m_yhjYouHuiTimeMoney + CheckoutManager.roomKtMoney;
				if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.SoftVersionGuestRoom && App.m_GuestRoomManagerWinodw != null)
				{
					this.djqMoney += this.roomMoney;
				}
				// With nothing to deduct, the window shows a message and closes before the code
				// box is focused.
				if (this.djqMoney <= 0m)
				{
					MessageBoxHelper.ShowMessage(ResourceStrings.Get(160750), ResourceStrings.Get(2122));
					base.Close();
					return;
				}
			}
			// Focuses and selects the code box so a new code replaces any old text.
			this.tzxTextBoxAmount.Focus();
			this.tzxTextBoxAmount.SelectAll();
		}

		private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
		{
			// Busy is set first so that closing the window during the web calls asks for
			// confirmation.
			this.SetBusy(true);
			if (this.syfsModel == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(this.tzxTextBoxAmount.Text.Trim()))
			{
				MessageBoxHelper.ShowMessage(ResourceStrings.Get(160794), ResourceStrings.Get(2122));
				this.SetBusy(false);
				return;
			}
			// Text containing this resource string is rejected only while DY is checked.
			if (this.tzxTextBoxAmount.Text.Trim().Contains(ResourceStrings.Get(160808)) && this.RadioButtonDY.IsChecked.GetValueOrDefault())
			{
				MessageBoxHelper.ShowMessage(ResourceStrings.Get(160854), ResourceStrings.Get(2122));
				this.SetBusy(false);
				return;
			}
			// Dispatches on mode; each verify method ends either by closing the window or by
			// clearing busy on failure.
			if (this.m_couponVerificationType == CouponVerificationType.DanPin)
			{
				this.VerifySingleItemCoupon();
				return;
			}
			if (this.m_couponVerificationType == CouponVerificationType.QuanMian)
			{
				this.VerifyFullAmountCoupon();
				return;
			}
		}

		private void VerifyFullAmountCoupon()
		{
			// A zero cap can still get here when the window was opened in a way that skipped the
			// load check.
			if (this.djqMoney == 0m)
			{
				MessageBoxHelper.ShowWarning(ResourceStrings.Get(160970), ResourceStrings.Get(2122));
				this.SetBusy(false);
				return;
			}
			decimal num = 0m;
			// num sums the Money of payment entries already on the checkout list that have payment
			// type 6 and the same pk as this payment way.
			if (CheckoutManager.checkOutPaymentWayList != null && CheckoutManager.checkOutPaymentWayList.Count > 0)
			{
				foreach (CheckoutManager.CheckOutPaymentWayModel current in CheckoutManager.checkOutPaymentWayList)
				{
					int? i_payment_type = current.baseCashierWay.i_payment_type;
					if (i_payment_type.GetValueOrDefault() == 6 && i_payment_type.HasValue && current.baseCashierWay.pk == this.syfsModel.pk)
					{
						num += current.Money;
					}
				}
			}
			// Refuses when earlier entries for this way already reach the cap; for example cap 90
			// with 90 already entered.
			if (num >= this.djqMoney)
			{
				MessageBoxHelper.ShowWarning(ResourceStrings.Get(161012), ResourceStrings.Get(2122));
				this.SetBusy(false);
				return;
			}
			CouponVerificationPrepare couponVerificationPrepare = null;
			string type_ = ResourceStrings.Get(161076);
			bool? isChecked = this.RadioButtonDY.IsChecked;
			// DY explicitly unchecked selects the second type string; a null IsChecked keeps the
			// first.
			if (isChecked.GetValueOrDefault() == false && isChecked.HasValue)
			{
				type_ = ResourceStrings.Get(161092);
			}
			string text = "";
			// Prepare call in mode 0; an empty reply means failure, with the error text returned
			// through the ref argument.
			string text2 = WebServiceManager.Instance.GetCouponVerificationPrepare(type_, this.tzxTextBoxAmount.Text, this.syfsModel.v_no, this.ddNo, 0, ref text);
			if (string.IsNullOrEmpty(text2))
			{
				this.ShowResultMessage(false, text);
				this.SetBusy(false);
				return;
			}
			couponVerificationPrepare = JsonHelper.FromJson<CouponVerificationPrepare>(text2);
			if (couponVerificationPrepare == null)
			{
				this.ShowResultMessage(false, ResourceStrings.Get(161110));
				this.SetBusy(false);
				return;
			}
			// The prepare status must equal the expected resource string before the coupon is
			// accepted.
			bool flag3 = !(couponVerificationPrepare.status == ResourceStrings.Get(3684));
			if (flag3)
			{
				this.ShowResultMessage(false, ResourceStrings.Get(161122));
				this.SetBusy(false);
				return;
			}
			// Only three coupon types are accepted for full-amount verification.
			bool flag4 = !(couponVerificationPrepare.couponType == ResourceStrings.Get(7284)) && !(couponVerificationPrepare.couponType == ResourceStrings.Get(7290)) && !(couponVerificationPrepare.couponType == ResourceStrings.Get(7308));
			if (flag4)
			{
				this.ShowResultMessage(false, ResourceStrings.Get(161142));
				this.SetBusy(false);
				return;
			}
			// sumMoney comes from couponPayable and must be positive before the confirm call is
			// made.
			this.sumMoney = couponVerificationPrepare.couponPayable.ConvertStringToDecimal();
			if (this.sumMoney <= 0m)
			{
				MessageBoxHelper.ShowMessage(ResourceStrings.Get(161172), ResourceStrings.Get(2122));
				this.SetBusy(false);
				return;
			}
			text = "";
			// The confirm call passes the prepare reply's tradeNo, which ties the two calls
			// together.
			text2 = WebServiceManager.Instance.GetCouponVerificationResult(type_, this.tzxTextBoxAmount.Text, this.syfsModel.v_no, PublicVariables.CurrentUser.v_no, PublicVariables.CurrentUser.v_name, this.ddNo, couponVerificationPrepare.tradeNo, ResourceStrings.Get(3482), ref text);
			if (string.IsNullOrEmpty(text2))
			{
				this.ShowResultMessage(false, text);
				this.SetBusy(false);
				return;
			}
			CouponVerificationModel couponVerificationModel = JsonHelper.FromJson<CouponVerificationModel>(text2);
			if (couponVerificationModel == null)
			{
				this.ShowResultMessage(false, ResourceStrings.Get(161200));
				this.SetBusy(false);
				return;
			}
			// The confirm result must match the expected resource string; any other value is
			// treated as failure.
			bool flag8 = couponVerificationModel.result != ResourceStrings.Get(3482);
			if (flag8)
			{
				this.ShowResultMessage(false, ResourceStrings.Get(161110));
				this.SetBusy(false);
				return;
			}
			// Platform type is 1 when DY is checked and 2 otherwise; amounts come from the prepare
			// reply and the create time from the confirm reply's timestamp.
			bill_coupon_verification_record model = new bill_coupon_verification_record
			{
				v_coupon_name = couponVerificationModel.skuName,
				v_coupon_no = couponVerificationModel.couponCode,
				v_info = "",
				v_no = this.ddNo,
				v_operater = PublicVariables.CurrentUser.v_name,
				v_remark = "",
				v_way_name = this.syfsModel.v_payment_way,
				i_coupon_type = new int?(couponVerificationModel.couponType.ConvertStringToInt()),
				i_operater_pk = new int?(PublicVariables.CurrentUser.pk),
				i_platform_type = new int?(this.RadioButtonDY.IsChecked.GetValueOrDefault() ? 1 : 2),
				i_way_pk = new int?(this.syfsModel.pk),
				f_dk_money = new decimal?(couponVerificationPrepare.couponPayable.ConvertStringToDecimal()),
				f_ss_money = new decimal?(couponVerificationPrepare.couponPaid.ConvertStringToDecimal()),
				t_create_time = new DateTime?(couponVerificationModel.verifyTime.StringTimeStampToDateTime()),
				t_order_time = new DateTime?(DateTime.Now),
				v_trade_no = couponVerificationModel.tradeNo,
				f_quanmian_money = new decimal?(couponVerificationPrepare.couponPrice.ConvertStringToDecimal())
			};
			// The payment way receives the paid amount as f_djq_money and the payable amount as
			// f_shishou_momey, and the record is stored before the credit amount is capped.
			this.syfsModel.i_qydjq_dk = new int?(1);
			this.syfsModel.f_djq_money = model.f_ss_money;
			this.syfsModel.f_shishou_momey = model.f_dk_money;
			BillsManager.Instance.AddCouponVerification(model);
			// money = min(sumMoney, cap − num, lastMoney); for example sumMoney 100, cap 90, num
			// 20 and lastMoney 60 give 70, then 60.
			decimal money = this.sumMoney;
			if (this.sumMoney > this.djqMoney - num)
			{
				money = this.djqMoney - num;
			}
			if (money > this.lastMoney)
			{
				money = this.lastMoney;
			}
			// The result box is modal, so the delegate runs only after the operator dismisses it.
			this.ShowResultMessage(true, ResourceStrings.Get(161216));
			this.SetBusy(false);
			if (this.delegateDaiJinJuanForm != null)
			{
				this.delegateDaiJinJuanForm(money, this.syfsModel, model);
			}
			// The log records operator name, operator number and the uncapped sumMoney.
			string logText = string.Format(ResourceStrings.Get(161228), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.sumMoney);
			SystemLogger.InsertLoggerToSystem(ResourceStrings.Get(158588), logText, 0);
			base.Close();
		}

		private void VerifySingleItemCoupon()
		{
			CouponVerificationPrepare couponVerificationPrepare = null;
			string type_ = ResourceStrings.Get(161076);
			bool? isChecked = this.RadioButtonDY.IsChecked;
			if (isChecked.GetValueOrDefault() == false && isChecked.HasValue)
			{
				type_ = ResourceStrings.Get(161092);
			}
			string text = "";
			// Prepare call in mode 1 for single-item coupons; an empty reply carries its error
			// text through the ref argument.
			string reply = WebServiceManager.Instance.GetCouponVerificationPrepare(type_, this.tzxTextBoxAmount.Text, this.syfsModel.v_no, this.ddNo, 1, ref text);
			if (string.IsNullOrEmpty(reply))
			{
				this.ShowResultMessage(false, text);
				this.SetBusy(false);
				return;
			}
			couponVerificationPrepare = JsonHelper.FromJson<CouponVerificationPrepare>(reply);
			if (couponVerificationPrepare == null)
			{
				this.ShowResultMessage(false, ResourceStrings.Get(161110));
				this.SetBusy(false);
				return;
			}
			// skuThirdId is the key used to map the coupon to a local goods, service item or
			// package.
			if (string.IsNullOrEmpty(couponVerificationPrepare.skuThirdId))
			{
				this.ShowResultMessage(false, ResourceStrings.Get(161288));
				this.SetBusy(false);
				return;
			}
			// Every failing branch under CheckCouponItem reports through ShowResultMessage, which
			// also clears busy, so a plain return is enough here.
			if (!this.CheckCouponItem(couponVerificationPrepare.skuThirdId))
			{
				return;
			}
			text = "";
			// The relation type found in LoadCouponRelation is sent as text with the confirm call.
			reply = WebServiceManager.Instance.GetCouponVerificationResult(type_, this.tzxTextBoxAmount.Text, this.syfsModel.v_no, PublicVariables.CurrentUser.v_no, PublicVariables.CurrentUser.v_name, this.ddNo, couponVerificationPrepare.tradeNo, this.relationType.ToString(), ref text);
			if (string.IsNullOrEmpty(reply))
			{
				this.ShowResultMessage(false, text);
				this.SetBusy(false);
				return;
			}
			CouponVerificationModel couponVerificationModel = JsonHelper.FromJson<CouponVerificationModel>(reply);
			if (couponVerificationModel == null)
			{
				this.ShowResultMessage(false, ResourceStrings.Get(161200));
				this.SetBusy(false);
				return;
			}
			bool flag7 = couponVerificationModel.result != ResourceStrings.Get(3482);
			if (flag7)
			{
				this.ShowResultMessage(false, ResourceStrings.Get(161110));
				this.SetBusy(false);
				return;
			}
			bill_coupon_verification_record model = new bill_coupon_verification_record
			{
				v_coupon_name = couponVerificationModel.skuName,
				v_coupon_no = couponVerificationModel.couponCode,
				v_info = "",
				v_no = this.ddNo,
				v_operater = PublicVariables.CurrentUser.v_name,
				v_remark = "",
				v_way_name = this.syfsModel.v_payment_way,
				i_coupon_type = new int?(couponVerificationModel.couponType.ConvertStringToInt()),
				i_operater_pk = new int?(PublicVariables.CurrentUser.pk),
				i_platform_type = new int?(this.RadioButtonDY.IsChecked.GetValueOrDefault() ? 1 : 2),
				i_way_pk = new int?(this.syfsModel.pk),
				f_dk_money = new decimal?(couponVerificationPrepare.couponPayable.ConvertStringToDecimal()),
				f_ss_money = new decimal?(couponVerificationPrepare.couponPaid.ConvertStringToDecimal()),
				t_create_time = new DateTime?(couponVerificationModel.verifyTime.StringTimeStampToDateTime()),
				t_order_time = new DateTime?(DateTime.Now),
				v_trade_no = couponVerificationModel.tradeNo,
				f_quanmian_money = new decimal?(couponVerificationPrepare.couponPrice.ConvertStringToDecimal())
			};
			// The real deduction copies the face value; ApplyCouponToOrder later uses it as the
			// new line price.
			model.f_sjdk_money = model.f_quanmian_money;
			// i_tg_type is 1, 2 or 3 by object kind; when no object was matched, the related
			// fields stay unset.
			if (this.m_objectModel is base_goods_info)
			{
				base_goods_info goodsInfo = (base_goods_info)this.m_objectModel;
				model.i_tg_type = new int?(1);
				model.v_gl_no = goodsInfo.v_no;
				model.v_gl_name = goodsInfo.v_name;
			}
			else
			{
				if (this.m_objectModel is base_server_item_info)
				{
					base_server_item_info serverItemInfo = (base_server_item_info)this.m_objectModel;
					model.i_tg_type = new int?(2);
					model.v_gl_no = serverItemInfo.v_no;
					model.v_gl_name = serverItemInfo.v_name;
				}
				else
				{
					if (this.m_objectModel is sale_package_data)
					{
						sale_package_data packageData = (sale_package_data)this.m_objectModel;
						model.i_tg_type = new int?(3);
						model.v_gl_no = packageData.v_no;
						model.v_gl_name = packageData.v_name;
					}
				}
			}
			// Order matters: the payment way is updated and the record stored before
			// ApplyCouponToOrder reads it.
			this.syfsModel.i_qydjq_dk = new int?(1);
			this.syfsModel.f_djq_money = model.f_ss_money;
			this.syfsModel.f_shishou_momey = model.f_dk_money;
			BillsManager.Instance.AddCouponVerification(model);
			this.m_yqjlModel = model;
			this.ApplyCouponToOrder(model);
			this.ShowResultMessage(true, ResourceStrings.Get(161216));
			this.SetBusy(false);
			string logText = string.Format(ResourceStrings.Get(161322), new object[]
			{
				PublicVariables.CurrentUser.v_name,
				PublicVariables.CurrentUser.v_no,
				model.v_trade_no,
				model.v_coupon_name
			});
			SystemLogger.InsertLoggerToSystem(ResourceStrings.Get(158588), logText, 0);
			// Lets the caller see after close that a single-item coupon was saved.
			this.IsSaveTuanGou = true;
			base.Close();
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Enter runs the same path as the Save button; the handler does not use its
				// arguments.
				this.tzxButtonSave_Click(null, null);
			}
		}

		private void ShowResultMessage(bool success, string message)
		{
			// Modal result box owned by this window; busy is cleared once it is dismissed.
			DJQZXHXMessageBox djqzxhxmessageBox = new DJQZXHXMessageBox(success, message);
			djqzxhxmessageBox.Owner = this;
			djqzxhxmessageBox.ShowDialog();
			this.SetBusy(false);
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// While busy, closing asks for confirmation and declining cancels it; the load-time
			// close runs after busy is cleared, so it does not prompt.
			if (this.IsBusyVisibility == Visibility.Visible)
			{
				bool flag2 = !MessageBoxHelper.ShowConfirm(ResourceStrings.Get(161400), ResourceStrings.Get(2122));
				if (flag2)
				{
					e.Cancel = true;
				}
			}
		}

		private void SetBusy(bool isBusy = false)
		{
			if (!isBusy)
			{
				this.IsBusyVisibility = Visibility.Collapsed;
			}
			else
			{
				this.IsBusyVisibility = Visibility.Visible;
			}
		}

		private void RadioButton_Checked(object sender, RoutedEventArgs e)
		{
			// Checked can fire while the XAML is still loading, before the text box exists, hence
			// the null check; a platform switch clears any typed code.
			if (this.tzxTextBoxAmount != null)
			{
				this.tzxTextBoxAmount.Text = "";
				this.tzxTextBoxAmount.Focus();
				this.tzxTextBoxAmount.SelectAll();
			}
		}

		/// <summary>
		/// Returns true only when the coupon relation loads and FindSellProduct accepts it; each
		/// false path has already shown a message.
		/// </summary>
		private bool CheckCouponItem(string skuThirdId)
		{
			bool result = false;
			bool checkResult;
			if (string.IsNullOrEmpty(skuThirdId))
			{
				this.ShowResultMessage(false, ResourceStrings.Get(161288));
				checkResult = result;
			}
			else
			{
				// Cleared first so an object left from an earlier attempt cannot be used for this
				// coupon.
				this.m_objectModel = null;
				if (!this.LoadCouponRelation(skuThirdId))
				{
					checkResult = result;
				}
				else
				{
					result = this.FindSellProduct();
					checkResult = result;
				}
			}
			return checkResult;
		}

		private bool LoadCouponRelation(string skuThirdId)
		{
			bool result = false;
			base_coupons_info couponsInfo = null;
			int? i_relation_type;
			int? num;
			// The first lookup uses argument 1; if it finds nothing, a second lookup with -1 only
			// chooses which failure message to show, depending on whether the found record's
			// i_dy_zxhx is 0.
			if (this.RadioButtonDY.IsChecked.GetValueOrDefault())
			{
				couponsInfo = ThirdPartyPlatformManager.Instance.getjstcModelByDouYinID(skuThirdId, 1);
				if (couponsInfo == null)
				{
					couponsInfo = ThirdPartyPlatformManager.Instance.getjstcModelByDouYinID(skuThirdId, -1);
					if (couponsInfo != null && couponsInfo.i_dy_zxhx == 0)
					{
						this.ShowResultMessage(false, ResourceStrings.Get(161454));
					}
					else
					{
						this.ShowResultMessage(false, ResourceStrings.Get(161482));
					}
					return result;
				}
			}
			else
			{
				// Same two-step lookup for the other platform, where the found record's i_mt_zxhx
				// chooses the message.
				couponsInfo = ThirdPartyPlatformManager.Instance.getjstcModelByMeiTuanID(skuThirdId, 1);
				if (couponsInfo == null)
				{
					couponsInfo = ThirdPartyPlatformManager.Instance.getjstcModelByMeiTuanID(skuThirdId, -1);
					if (couponsInfo != null && couponsInfo.i_mt_zxhx == 0)
					{
						this.ShowResultMessage(false, ResourceStrings.Get(161454));
					}
					else
					{
						this.ShowResultMessage(false, ResourceStrings.Get(161482));
					}
					return result;
				}
			}
			// i_relation_type must be non-null here, since Value is read directly.
			this.relationType = couponsInfo.i_relation_type.Value;
			i_relation_type = couponsInfo.i_relation_type;
			num = i_relation_type;
			// Relation 1 maps v_item_code to a goods record, which must exist and must not have
			// i_deactivate set to 1.
			if (num.GetValueOrDefault() == 1 && num != null)
			{
				base_goods_info goodsInfo = GoodsManagement.Instance.GetGoodsNoModel(couponsInfo.v_item_code);
				if (goodsInfo == null)
				{
					this.ShowResultMessage(false, ResourceStrings.Get(161514));
					return result;
				}
				num = goodsInfo.i_deactivate;
				if (num.GetValueOrDefault() == 1)
				{
					this.ShowResultMessage(false, ResourceStrings.Get(161554));
					return result;
				}
				this.m_objectModel = goodsInfo;
			}
			else
			{
				i_relation_type = couponsInfo.i_relation_type;
				num = i_relation_type;
				// Relation 2 maps v_item_code to a service item, which must exist.
				if (num.GetValueOrDefault() == 2 && num != null)
				{
					base_server_item_info serviceItemNoModel = GoodsManagement.Instance.GetServiceItemNoModel(couponsInfo.v_item_code);
					if (serviceItemNoModel == null)
					{
						this.ShowResultMessage(false, ResourceStrings.Get(161582));
						return result;
					}
					this.m_objectModel = serviceItemNoModel;
				}
				else
				{
					i_relation_type = couponsInfo.i_relation_type;
					num = i_relation_type;
					// Relation 3 maps v_item_code to a package; any other relation value returns
					// true with no object set.
					if (num.GetValueOrDefault() == 3 && num != null)
					{
						sale_package_data packageData = MarketingProgramManager.Instance.GetPackageDataModel(couponsInfo.v_item_code);
						if (packageData == null)
						{
							this.ShowResultMessage(false, ResourceStrings.Get(161622));
							return result;
						}
						this.m_objectModel = packageData;
					}
				}
			}
			return true;
		}

		private bool FindSellProduct()
		{
			// The line search runs only in PricingOfIndividualProducts mode; every other mode
			// accepts the coupon without a line.
			bool result = false;
			CouponVerificationTime couponVerificationTime = this.m_couponVerificationTime;
			if (couponVerificationTime == CouponVerificationTime.PricingOfIndividualProducts)
			{
				this.sellProductInfoModel = null;
				if (this.m_objectModel is base_goods_info)
				{
					base_goods_info goodsInfo = (base_goods_info)this.m_objectModel;
					// A line matches on Type (1 goods, 0 service, 2 package), Tickets not 3, same
					// No, Status 0, Quantity exactly 1, ccsumstatic 0, no VTradeNo yet so it is
					// not covered twice, IsDerate set and i_item_list_type not 2; the first match
					// wins.
					this.sellProductInfoModel = this.SellProductInfoList.FirstOrDefault(x => x.SelectAllProductInfo.Type == 1 && x.Tickets != 3 && x.SelectAllProductInfo.No == goodsInfo.v_no && x.Status == 0 && x.Quantity == 1m && x.ccsumstatic == 0L && string.IsNullOrEmpty(x.VTradeNo) && x.IsDerate && x.i_item_list_type != 2);
				}
				else if (this.m_objectModel is base_server_item_info)
				{
					base_server_item_info serverItemInfo = (base_server_item_info)this.m_objectModel;
					this.sellProductInfoModel = this.SellProductInfoList.FirstOrDefault(x => x.SelectAllProductInfo.Type == 0 && x.Tickets != 3 && x.SelectAllProductInfo.No == serverItemInfo.v_no && x.Status == 0 && x.Quantity == 1m && x.ccsumstatic == 0L && string.IsNullOrEmpty(x.VTradeNo) && x.IsDerate && x.i_item_list_type != 2);
				}
				else if (this.m_objectModel is sale_package_data)
				{
					sale_package_data packageData = (sale_package_data)this.m_objectModel;
					this.sellProductInfoModel = this.SellProductInfoList.FirstOrDefault(x => x.SelectAllProductInfo.Type == 2 && x.Tickets != 3 && x.SelectAllProductInfo.No == packageData.v_no && x.Status == 0 && x.Quantity == 1m && x.ccsumstatic == 0L && string.IsNullOrEmpty(x.VTradeNo) && x.IsDerate && x.i_item_list_type != 2);
				}
				if (this.sellProductInfoModel == null)
				{
					this.ShowResultMessage(false, ResourceStrings.Get(161662));
					return result;
				}
				// Adopts the matched line's own order number when it has one.
				if (!string.IsNullOrEmpty(this.sellProductInfoModel.vDdNo))
				{
					this.ddNo = this.sellProductInfoModel.vDdNo;
				}
			}
			return true;
		}

		private void ApplyCouponToOrder(bill_coupon_verification_record record)
		{
			// BeforePayment does nothing more here because the record is already stored.
			CouponVerificationTime couponVerificationTime = this.m_couponVerificationTime;
			if (couponVerificationTime != CouponVerificationTime.BeforePayment)
			{
				if (couponVerificationTime != CouponVerificationTime.PricingOfIndividualProducts)
				{
					if (couponVerificationTime == CouponVerificationTime.Induction)
					{
						// In Induction mode, the order is loaded by ddNo, and only orders with
						// status 0 or 1 get the coupon item added.
						bill_order_data billOrderDataModel = BillsManager.Instance.GetBillOrderDataModel(this.ddNo);
						if (billOrderDataModel == null)
						{
							MessageBoxHelper.ShowMessage(ResourceStrings.Get(135788), ResourceStrings.Get(2122));
							return;
						}
						if (billOrderDataModel.i_status != 0 && billOrderDataModel.i_status != 1)
						{
							return;
						}
						ItemsComNewManager.Instance.middleAddDishesPackage(this.ddNo, record);
					}
				}
				else
				{
					if (this.sellProductInfoModel != null)
					{
						// The coupon's real deduction becomes both the price and the discounted
						// price of the line; for example a face value of 50 sets both to 50.
						this.sellProductInfoModel.VTradeNo = record.v_trade_no;
						this.sellProductInfoModel.Price = record.f_sjdk_money.Value;
						this.sellProductInfoModel.AfterDiscountPrice = record.f_sjdk_money.Value;
						if (this.sellProductInfoModel.PrestoreItem != null)
						{
							this.sellProductInfoModel.PrestoreItem.f_modify_price = new decimal?(record.f_sjdk_money.Value);
							this.sellProductInfoModel.PrestoreItem.f_total_money = new decimal?(record.f_sjdk_money.Value);
							this.sellProductInfoModel.PrestoreItem.v_trade_no = record.v_trade_no;
							// A stored item (pk > 0) is updated; an unstored one is inserted only
							// when i_item_classify is 2.
							if (this.sellProductInfoModel.PrestoreItem.pk > 0)
							{
								BillsManager.Instance.UpdatePrestoreItem(this.sellProductInfoModel.PrestoreItem);
							}
							else
							{
								if (this.sellProductInfoModel.PrestoreItem.i_item_classify == 2)
								{
									// Lines whose RelevanceGuid points to the matched line are
									// collected before the parent item is added.
									List<SellProductInfoModel> list = (from x in this.SellProductInfoList
									where x.RelevanceGuid == this.sellProductInfoModel.Guid
									select x).ToList<SellProductInfoModel>();
									BillsManager.Instance.AddPrestoreItem(this.sellProductInfoModel.PrestoreItem);
									if (list != null && list.Count > 0)
									{
										foreach (SellProductInfoModel current in list)
										{
											// A related line is stored or updated only when its
											// i_item_list_type equals this resource string, using
											// pk > 0 to choose update over insert.
											bool flag8 = current.PrestoreItem.i_item_list_type != ResourceStrings.Get(7284);
											if (!flag8)
											{
												if (current.PrestoreItem.pk > 0)
												{
													BillsManager.Instance.UpdatePrestoreItem(current.PrestoreItem);
												}
												else
												{
													BillsManager.Instance.AddPrestoreItem(current.PrestoreItem);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
