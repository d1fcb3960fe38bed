/*
 * Creates or edits one member-card recharge commission band for a staff member or a duty. The band
 * is a start and end amount plus two money values and two rates. The constructor used decides the
 * mode: passing an existing record means update, and passing a staff or duty model means add.
 * OnLoaded prefills the boxes in edit mode. Saving validates the input, rejects ranges that
 * overlap the owner's other bands, and then adds or updates through EmployeeManager, notifies the
 * web service and writes a system log.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.CardRechargeCommission
{
	/// <summary>
	/// EditEmployeeMemberCommisson.xaml 的交互逻辑
	/// </summary>
	public partial class EditEmployeeMemberCommisson : WindowBase
	{
		/// <summary>
		/// When non-null the window edits this record in place; when null, saving builds a new
		/// record.
		/// </summary>
		public GarviTro.emp_member_commission m_editModel;
		public GarviTro.emp_staff_info m_staffModel;
		public GarviTro.base_duty_info m_dutyModel;
		/// <summary>
		/// Chooses the owner of a new record: true uses m_staffModel with i_type 0, false uses
		/// m_dutyModel with i_type 1, so the matching model must be set before saving.
		/// </summary>
		public bool m_uEmp;

		public EditEmployeeMemberCommisson(GarviTro.emp_member_commission cType) : this()
		{
			m_editModel = cType;
		}

		public EditEmployeeMemberCommisson(GarviTro.emp_staff_info bType) : this()
		{
			m_staffModel = bType;
		}

		public EditEmployeeMemberCommisson(GarviTro.base_duty_info bType) : this()
		{
			m_dutyModel = bType;
		}

		/// <summary>
		/// Every other constructor chains here, so controls exist and the defaults are set before
		/// the model field is assigned.
		/// </summary>
		public EditEmployeeMemberCommisson()
		{
			this.InitializeComponent();
			m_editModel = null;
			m_staffModel = null;
			m_dutyModel = null;
			m_uEmp = true;
		}

		/// <summary>
		/// 响应窗体加载事件
		/// </summary>
		private void OnLoaded(object e, RoutedEventArgs i)
		{
			try
			{
				// Only edit mode prefills the boxes; in add mode they stay empty.
				if (m_editModel != null)
				{
					textboxStartMoney.Text = m_editModel.f_start_money.ToString();
					textboxEndMoney.Text = m_editModel.f_end_money.ToString();
					textboxbkMoney.Text = m_editModel.f_bktc_money.ToString();
					textboxbkRato.Text = m_editModel.f_bktc_rate.ToString();
					textboxczMoney.Text = m_editModel.f_cztc_money.ToString();
					textboxczRato.Text = m_editModel.f_cztc_rate.ToString();
				}
				textboxStartMoney.Focus();
			}
			catch (Exception ex)
			{
				// The inner exception's message is logged when present because it is usually the
				// more specific one.
				var errorMsg = ex.InnerException==null?ex.Message:ex.InnerException.Message;
				LogHelper.WriteErrorLog(this.GetType(), "管理会员充值提成设置异常\r\n" + errorMsg, ex);
			}
		}

		private void ClearText()
		{
			textboxStartMoney.Text = "";
			textboxEndMoney.Text = "";
			textboxbkMoney.Text = "";
			textboxbkRato.Text = "";
			textboxczMoney.Text = "";
			textboxczRato.Text = "";
		}

		/// <summary>
		/// 响应保存事件
		/// </summary>
		private void ButtonSave_Click(object e, RoutedEventArgs i)
		{
			if (string.IsNullOrEmpty(textboxStartMoney.Text.Trim()))
			{
				MessageBoxHelper.Show("请输入金额上限", "提示");
				return;
			}
			if (string.IsNullOrEmpty(textboxEndMoney.Text.Trim()))
			{
				MessageBoxHelper.Show("请输入金额下限", "提示");
				return;
			}
			// Compares the numeric InputValue rather than the text, so equal start and end amounts
			// are accepted.
			if (textboxStartMoney.InputValue > textboxEndMoney.InputValue)
			{
				MessageBoxHelper.Show("输入的上限金额不能少于下限金额", "提示");
				return;
			}
			bool bf = CheckMecommon();
			if (!bf)
			{
				MessageBoxHelper.Show("设置金额提成数据重复", "提示");
				return;
			}

			// In edit mode mtModel is the caller's own object, so its fields change even if the
			// update then fails.
			GarviTro.emp_member_commission mtModel = null;
			if (m_editModel == null)
			{
				mtModel = new GarviTro.emp_member_commission();
				if (m_uEmp == true)
				{
					mtModel.i_type = 0;
					mtModel.i_staff_pk = m_staffModel.pk;
					mtModel.v_staff_name = m_staffModel.v_name;
					mtModel.v_staff_no = m_staffModel.v_no;
				}
				else
				{
					mtModel.i_type = 1;
					mtModel.i_staff_pk = m_dutyModel.pk;
					mtModel.v_staff_name = m_dutyModel.v_name;
					mtModel.v_staff_no = m_dutyModel.v_no;
				}
			}
			else
			{
				mtModel = m_editModel;
			}
			mtModel.f_start_money = textboxStartMoney.InputValue;
			mtModel.f_end_money = textboxEndMoney.InputValue;
			mtModel.f_bktc_money = textboxbkMoney.InputValue;
			mtModel.f_bktc_rate = textboxbkRato.InputValue;
			mtModel.f_cztc_money = textboxczMoney.InputValue;
			mtModel.f_cztc_rate = textboxczRato.InputValue;
			if (m_editModel == null)
			{
				bf = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.AddEmpMember(mtModel);
				if (bf)
				{
					// The web service is told the record's pk only after the database call
					// succeeds.
					WebServiceManager.Instance.ADDEmpMemCardRechargeCommission(mtModel.pk.ToString());
					MessageBoxHelper.Show("设置金额提成数据成功", "提示");
					string logger = string.Format("操作员:{0}[{1}]添加金额提成设置：会员金额上限:{2}元，下限:{3}元，本卡充值提成：{4}，他卡充值提成：{5}。",
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no,
						mtModel.f_start_money,
						mtModel.f_end_money,
						mtModel.f_bktc_money,
						mtModel.f_cztc_money);
					SystemLogger.InsertLoggerToSystem("会员卡提成设置", logger, 0);
					// Add mode clears the boxes and keeps the window open for another band, while
					// edit mode closes it.
					ClearText();
				}
				else
				{
					MessageBoxHelper.Show("设置金额提成数据失败", "提示");
				}
			}
			else
			{
				bf = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmpMember(mtModel);
				if (bf)
				{
					WebServiceManager.Instance.UpdateEmpMemCardRechargeCommission(mtModel.pk.ToString());
					MessageBoxHelper.Show("修改金额提成数据成功", "提示");
					string logger = string.Format("操作员:{0}[{1}]修改金额提成设置：会员金额上限:{2}元，下限:{3}元，本卡充值提成：{4}，他卡充值提成：{5}。",
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no,
						mtModel.f_start_money,
						mtModel.f_end_money,
						mtModel.f_bktc_money,
						mtModel.f_cztc_money);
					SystemLogger.InsertLoggerToSystem("会员卡提成设置", logger, 0);
					this.Close();
				}
				else
				{
					MessageBoxHelper.Show("修改金额提成数据失败", "提示");
				}
			}
		}

		/// <summary>
		/// Returns false when the entered range touches any existing band of the same owner and
		/// type, with inclusive bounds. For example, with an existing band of 100–500, the range
		/// 400–800 matches the first test, 50–600 matches the third, 500–800 matches because 500 is
		/// inclusive, and 600–800 passes.
		/// </summary>
		private bool CheckMecommon()
		{
			var bReturn = true;
			decimal startM = textboxStartMoney.InputValue;
			decimal endM = textboxEndMoney.InputValue;

			List<GarviTro.emp_member_commission> newModels = null;

			if (m_editModel == null)
			{
				if (m_uEmp)
				{
					newModels = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmpMemberCommissionModelLists(m_staffModel.pk,0);
				}
				else
				{
					newModels = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmpMemberCommissionModelLists(m_dutyModel.pk,1);
				}
			}
			else
			{
				// In edit mode the owner and type come from the record itself, not from m_uEmp.
				newModels = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmpMemberCommissionModelLists((int)m_editModel.i_staff_pk, (int)m_editModel.i_type);
			}
			// An empty list leaves bReturn true, so the first band for an owner is always
			// accepted.
			foreach(var vn in newModels)
			{
				// The record being edited is skipped so that its own stored range does not count
				// as a conflict.
				if (m_editModel != null)
				{
					if (vn.pk == m_editModel.pk)
						continue;
				}

				if( (startM>=vn.f_start_money && startM <= vn.f_end_money) ||
					(endM >= vn.f_start_money && endM <= vn.f_end_money) ||
					(startM <= vn.f_start_money && endM >= vn.f_end_money))
				{
					bReturn = false;
					break;
				}
			}
			return bReturn;
		}
	}
}
