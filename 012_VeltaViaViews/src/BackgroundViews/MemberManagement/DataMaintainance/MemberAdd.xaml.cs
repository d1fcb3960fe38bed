/*
 * Drives the window that opens a new member card. InitLxComboBox fills and preselects the
 * member-type list, InitFormSetting reads the member-manager settings into fields and shows or
 * hides the commission, gift and coupon panels, and InitMebUserBaseInfo fills the children's
 * details from the auxiliary record. AddNewCard then builds and saves the member, either through
 * the web service or locally, and afterwards adds the pay and market-staff records and may send a
 * card SMS. AddNewCard reads the flags that InitFormSetting stores, so its top-up checks only run
 * after InitFormSetting has loaded them. AddPayCurrent opens a modal pay window and reports
 * whether payment succeeded.
 */
using NPOI.XSSF.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using FenteTia.Template;
using FenteTia.Controls.ComboBoxs;
using GarviTro;
using VeltaVia.Properties;
using GarviTro.BLL.MemberManagement;
using CalneZa.UI;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Controls.TextBoxs;
using GarviTro.Common;
using QuaviNex.Log;
using ElmeVia.Modules.SMSFunction;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// MemberAdd.xaml 的交互逻辑
    /// </summary>
    public partial class MemberAddWindow : WindowBase
    {
        /// <summary>
        /// Commission rules whose i_member_type is 1. They are loaded in InitFormSetting only when
        /// member commission is enabled; otherwise the list stays empty.
        /// </summary>
        private List<emp_member_commission> CurrentLimitmemberlist = new List<emp_member_commission>();   //会员卡提成规则
        /// <summary>
        /// This field and the two below hold raw setting strings. They are compared with
        /// bool.TrueString ("True") by exact string equality, so any other text, including an empty
        /// string, counts as disabled.
        /// </summary>
        private string EmpIsAllowMemberCommission = "";      //是否启用会员卡提成
        private string EmpIsAllowPresent = "";               //是否启用赠送项目
        private string EmpIsAllowDiscountCoupon = "";        //是否启用赠送优惠券
        /// <summary>
        /// Stays 0 unless the staff-or-duty commission setting is non-empty. AddNewCard calls
        /// AddMemberCommission only when this is 1.
        /// </summary>
        private int isAllowStaffCommission = 0;
        /// <summary>
        /// "2" hides the auxiliary tab in InitMebUserBaseInfo and "1" loads the children's data;
        /// any other value leaves the tab unchanged.
        /// </summary>
        private string TmpType = "";                         //辅助信息显示方式
        /// <summary>
        /// When non-empty, InitLxComboBox selects the type whose v_no equals this, instead of the
        /// configured default.
        /// </summary>
        private string currentMembertype = "";               //当前会员类型编号
        /// <summary>
        /// Read by InitMebUserBaseInfo. AddNewCard has a parameter with the same name that hides
        /// this field inside that method.
        /// </summary>
        private mem_data currentMemberModel = null;          //当前会员

        /// <summary>
        /// Loads every member type into the type combo and picks the initial selection, then resets
        /// the inputs through resetControl(false). If there are no types, it shows a message and
        /// closes the window.
        /// </summary>
        private void InitLxComboBox()
        {
            try
            {
                List<mem_type> models = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetAllLxModelList();
                // The early return skips the binding and resetControl, so nothing further is set
                // up on a window that is closing.
                if (models == null || models.Count == 0)
                {
                    MessageBoxHelper.ShowSingleWindow("系统找不到任何会员类型，请先添加会员类型", "提示");
                    this.Close();
                    return;
                }
                this.comboBoxMemberType.ItemsSource = models;
                // Items show v_name and are selected by v_no, which is why currentMembertype and
                // the default setting are both v_no values.
                this.comboBoxMemberType.DisplayMemberPath = "v_name";
                this.comboBoxMemberType.SelectedValuePath = "v_no";

                // A preset member type wins; otherwise the configured default type (its v_no) is chosen,
                // falling back to the first entry.
                if (!string.IsNullOrEmpty(currentMembertype))
                {
                    // If no item has this v_no, the combo ends up with no selection.
                    comboBoxMemberType.SelectedValue = currentMembertype;
                }
                else
                {
                    // The setting string goes through ConvertStringToInt; the filter below applies
                    // only when it converts to 0.
                    string allow_qt_create_ic_member = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_qt_create_ic_member);
                    int isallow = allow_qt_create_ic_member.ConvertStringToInt();

                    if (isallow == 0)
                    {
                        // The list is narrowed only when adding, and only for a client type other
                        // than None. The narrowed list is also the one searched for the default
                        // type below.
                        if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientType != QuaviNex.Common.SoftVersion.ClientType.None && m_eOperate == EMemberOperate.AddMember)
                        {
                            models = models.Where(ee => ee.i_model_limit == 1).ToList();
                            // The combo is rebound to the filtered list, so types without
                            // i_model_limit 1 are not offered.
                            comboBoxMemberType.ItemsSource = models;
                        }
                    }

                    string acquiesce_card_type = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_mem_acquiesce_card_type);
                    if (!string.IsNullOrEmpty(acquiesce_card_type))
                    {
                        // The default is matched by v_no in the possibly filtered list. If the
                        // configured type was filtered out, the first remaining entry is chosen
                        // instead.
                        mem_type type = models.FirstOrDefault(ee => ee.v_no == acquiesce_card_type);
                        if (type != null)
                        {
                            comboBoxMemberType.SelectedItem = type;
                        }
                        else
                        {
                            comboBoxMemberType.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        comboBoxMemberType.SelectedIndex = 0;
                    }
                }

                // Runs only after a type is selected. An exception earlier in the method skips it.
                resetControl(false);
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message. The error is only logged and the window stays open.
                string strException = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(MemberAddWindow), "系统发生异常" + strException, ex); ;
            }
        }

        private void initZenrarenReader()
        {
            try
            {
               
            }
            catch (Exception ex)
            {
                string strException = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(MemberAddWindow), "系统发生异常" + strException, ex); ;
            }
        }

        #region 初始化GIFT

        /// <summary>
        /// Reads the gift, coupon and commission settings into the fields that AddNewCard uses and
        /// toggles the matching panels. It then selects the first enabled tab and, unless
        /// commission applies to an add, removes the bottom area and shrinks the window.
        /// </summary>
        private void InitFormSetting()
        {
            // This reads the staff-or-duty commission setting. It is converted only when
            // non-empty, so an empty setting leaves isAllowStaffCommission at 0.
            string isGiveDisCountCoupon = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_member_staff_or_Duty_commission);
            if (!string.IsNullOrEmpty(isGiveDisCountCoupon))
            {
                isAllowStaffCommission = isGiveDisCountCoupon.ConvertStringToInt();
            }

            string isSetMoney = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_update_chongzhi_zengsong_fangan_money);
            // Enables editing of the gift amount only when the setting is exactly "True".
            // Otherwise the control keeps whatever enabled state it already had.
            if (isSetMoney == bool.TrueString)
            {
                textZengSongMoney.IsEnabled = true;
            }
          

            // 充值后赠送商品
            GiftItemList.Clear();
            EmpIsAllowPresent = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song_pin_xiang);
            // 充值后赠送赠送消费券
            EmpIsAllowDiscountCoupon = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_mem_reachage_give_discount_coupon);

            EmpIsAllowMemberCommission = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);

            #region 显隐藏界面显示

            if (EmpIsAllowMemberCommission != bool.TrueString && EmpIsAllowPresent != bool.TrueString && EmpIsAllowDiscountCoupon != bool.TrueString)
            {
                
            }
            else
            {
                // Reached when at least one of the three features is on. The top-up panel is then
                // fixed at 480 wide and the info panel is shown.
                spRechage.Width = 480;
                spInfo.Visibility = Visibility.Visible;
                // 增加 是否启用 员工提成
                if (EmpIsAllowMemberCommission == bool.TrueString)
                {
                    panelCommissionInfo.Visibility = Visibility.Visible;
                    // Only employees with i_state_type 0 are offered for commission, and the first
                    // commission row starts with i_base 1.
                    CurrentLimitmemberlist = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmpMemberModelList().Where(ee => ee.i_member_type == 1).ToList();

                    List<emp_staff_info> emplist = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModelList().Where(ee => ee.i_state_type == 0).ToList();
                    // The chained assignment makes both properties refer to the same new
                    // collection of active employees.
                    this.MemberCommissionsDataSource = this.MemberCommissionsList = new ObservableCollection<GarviTro.emp_staff_info>(emplist);

                    // The record list is cleared and then given one starting row. That row has its
                    // own collection built from emplist, separate from the collection assigned
                    // above.
                    this.EmpCommissionRecordList.Clear();
                    VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels.empCommissionModel model = new VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels.empCommissionModel();
                    model.i_base = 1;
                    model.Datalists = new ObservableCollection<emp_staff_info>(emplist);
                    this.EmpCommissionRecordList.Add(model);
                    // "2" shows JLColumn and hides TJColumn, while "1" does the reverse. In both
                    // cases the shown column is hidden again when the hide-commission-amount
                    // setting is "True". Any other value leaves both columns as they were.
                    string emp_type = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_emp_commission_type);

                    if (emp_type == "2")
                    {
                        TJColumn.Visibility = Visibility.Collapsed;
                        string isHide = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_hide_commission_amount);
                        if (isHide != bool.TrueString)
                        {
                            JLColumn.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            JLColumn.Visibility = Visibility.Collapsed;
                        }
                    }
                    else if (emp_type == "1")
                    {
                        JLColumn.Visibility = Visibility.Collapsed;
                        string isHide = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_hide_commission_amount);
                        if (isHide != bool.TrueString)
                        {
                            TJColumn.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            TJColumn.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    panelCommissionInfo.Visibility = Visibility.Collapsed;
                }

                if (EmpIsAllowPresent == bool.TrueString)
                {
                    panelGiveItemInfo.Visibility = Visibility.Visible;
                }
                else
                {
                    panelGiveItemInfo.Visibility = Visibility.Collapsed;
                }

                if (EmpIsAllowDiscountCoupon == bool.TrueString)
                {
                    panelDiscountCoupon.Visibility = Visibility.Visible;
                }
                else
                {
                    panelDiscountCoupon.Visibility = Visibility.Collapsed;
                }

                // The first enabled feature decides the tab: commission is 0, gift 1, coupon 2.
                // For example, with commission off and gift on, index 1 is selected.
                if (EmpIsAllowMemberCommission == bool.TrueString)
                {
                    this.tcControl.SelectedIndex = 0;
                }
                else if (EmpIsAllowPresent == bool.TrueString)
                {
                    this.tcControl.SelectedIndex = 1;
                }
                else if (EmpIsAllowDiscountCoupon == bool.TrueString)
                {
                    this.tcControl.SelectedIndex = 2;
                }
            }
            // The bottom area stays only when commission is enabled and the operation is an add;
            // every other case removes it.
            if (!(EmpIsAllowMemberCommission == bool.TrueString && m_eOperate == EMemberOperate.AddMember))
            {
                // 删除最后一个空包围
                this.mainGrid.RowDefinitions.RemoveAt(1);
                // The height is read before collapsing so the window shrinks by exactly what the
                // border occupied. RemoveAt(1) requires at least two row definitions, and each
                // call removes one more.
                double now = this.borderBottom.ActualHeight;
                this.borderBottom.Visibility = Visibility.Collapsed;

                this.Height -= now;
                // Recenters because the height has just changed.
                SetWindowCenter();
            }
            #endregion
        }

        #endregion


        /// <summary>
        /// Hides the auxiliary tab when TmpType is "2". When TmpType is "1" and a member is loaded,
        /// it fills both children's sex, dates and name from that member's auxiliary record looked
        /// up by card number.
        /// </summary>
        private void InitMebUserBaseInfo()
        {
            if (TmpType == "2")
            {
                TabItemMembershipAssistanceInformation.Visibility = Visibility.Collapsed;
            }
            else if (currentMemberModel != null && TmpType == "1")
            {
                mem_auxiliary_information model = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetAuxiliaryInformationModel(currentMemberModel.v_card_no);
                if (model == null)
                {
                    // With no stored record, both children reset to the first sex entry, today's
                    // date for both birthday fields and an empty name.
                    this.cmbChildren1Sex.SelectedIndex = 0;
                    this.dateChildren1BirthdayGl.SelectedDate = DateTime.Now;
                    this.dateChildren1BirthdayNl.SelectedDate = DateTime.Now;
                    this.dateChildren1Name.Text = "";

                    this.cmbChildren2Sex.SelectedIndex = 0;
                    this.dateChildren2BirthdayGl.SelectedDate = DateTime.Now;
                    this.dateChildren2BirthdayNl.SelectedDate = DateTime.Now;
                    this.dateChildren2Name.Text = "";
                }
                else
                {
                    // The stored sex value is cast straight to a combo index, so it has to lie
                    // within the combo's item range.
                    this.cmbChildren1Sex.SelectedIndex = (int)model.i_children1_sex;
                    this.dateChildren1BirthdayGl.SelectedDate = model.t_children1_birthday_gl;
                    this.dateChildren1BirthdayNl.SelectedDate = model.t_children1_birthday_nl;
                    this.dateChildren1Name.Text = model.v_children1_name;

                    this.cmbChildren2Sex.SelectedIndex = (int)model.i_children2_sex;
                    this.dateChildren2BirthdayGl.SelectedDate = model.t_children2_birthday_gl;
                    this.dateChildren2BirthdayNl.SelectedDate = model.t_children2_birthday_nl;
                    this.dateChildren2Name.Text = model.v_children2_name;
                }
            }
        }

        #region  开卡操作

        /// <summary>
        /// Returns false when validation, the card machine, saving or the commission save fails;
        /// m_eOperate is left as AddMember in every path that changes it.
        /// </summary>
        private bool AddNewCard(mem_data currentMemberModel)
        {
            bool result = true;
            // Every new card starts with i_status 0, which the SMS check near the end also
            // requires.
            currentMemberModel.i_status = 0; // 正常


            // Card type 1 gets card status 0. For card type 0 while adding, auto-send set to 1
            // gives status 2 and two operator records; otherwise status 1 and one record. When not
            // adding, status is 0, raised to 2 if any of the three v_zhiwen fields is filled.
            // Other card types keep their status.
            if (currentMemberModel.i_card_type == 1)
            {
                currentMemberModel.i_card_status = 0;
            }
            else if (currentMemberModel.i_card_type == 0)
            {
                if (EMemberOperate.AddMember == m_eOperate)
                {
                    int isSendCardMag = GetMemberSettingValue(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_magcard_create_auto_send);
                    if (isSendCardMag == 1)
                    {
                        currentMemberModel.i_card_status = 2;
                        AddMemberOperatorRecord(currentMemberModel, GarviTro.BLL.MemberManagement.MemberProfileManager.MemberOperationType.Fissionable);
                        AddMemberOperatorRecord(currentMemberModel, GarviTro.BLL.MemberManagement.MemberProfileManager.MemberOperationType.KouchuFeibie);
                    }
                    else
                    {
                        currentMemberModel.i_card_status = 1; //没卡状态
                        AddMemberOperatorRecord(currentMemberModel, GarviTro.BLL.MemberManagement.MemberProfileManager.MemberOperationType.Fissionable);
                    }
                }
                else
                {
                    currentMemberModel.i_card_status = 0;
                    if (!string.IsNullOrEmpty(currentMemberModel.v_zhiwen1) || !string.IsNullOrEmpty(currentMemberModel.v_zhiwen2) || !string.IsNullOrEmpty(currentMemberModel.v_zhiwen3))
                    {
                        currentMemberModel.i_card_status = 2;
                    }
                }
            }
            // An empty card number falls back to v_no, so the prefix step below always has a card
            // number to build on.
            if (string.IsNullOrEmpty(currentMemberModel.v_card_no))
            {
                currentMemberModel.v_card_no = currentMemberModel.v_no;
            }

            if (m_eOperate == EMemberOperate.AddMember)
            {
                if (EmpIsAllowMemberCommission == bool.TrueString)
                {
                    // These top-up checks run only when member commission is "True", which
                    // InitFormSetting must have loaded first.
                    string maxMoney = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.s_chongzhi_max_momey);
                    // The maximum top-up setting is applied only when it parses as a decimal; a
                    // missing or malformed value skips the maximum check.
                    decimal dmaxMoney;
                    bool hasMaxMoney = decimal.TryParse(maxMoney, out dmaxMoney);
                    // Example: with a maximum setting of "500" and an input of 600, the message is
                    // shown, the text is reset to 500 and the method returns false before anything
                    // is saved.
                    if (hasMaxMoney && dmaxMoney < (decimal)textMoney.InputValue)
                    {
                        string msg = string.Format("充值金额不能大于{0}",dmaxMoney);
                        MessageBoxHelper.ShowSingleWindow(msg, "系统提示");
                        textMoney.Text = dmaxMoney.ToString();
                        
                        textMoney.SelectAll();
                        textMoney.Focus();
                        return false;
                    }

                    // A zero or negative amount asks for confirmation. Declining returns false;
                    // confirming lets the add continue with that amount.
                    if ((decimal)textMoney.InputValue <=0)
                    {
                        bool isAllow = MessageBoxHelper.ShowDialog("开卡金额是否等于零？", "系统提示");
                        if (!isAllow)
                        {
                            textMoney.SelectAll();
                            textMoney.Focus();
                            return false;
                        }

                    }

                }

                // The number is prefixed with the scode when it is non-empty. For example, scode
                // "A1" and card "1001" give v_no "A11001"; otherwise v_no equals the card number.
                if (!string.IsNullOrEmpty(ObleTra.EvsaNo.WebSystemManager.Instance.getScode()))
                {
                    currentMemberModel.v_no = ObleTra.EvsaNo.WebSystemManager.Instance.getScode() + currentMemberModel.v_card_no;
                }
                else
                {
                    currentMemberModel.v_no = currentMemberModel.v_card_no;
                }
            }

            // The new member always starts with zero balances, points and visit count; the opening
            // top-up is added afterwards by DoSaveAddMember with its recharge record.
            currentMemberModel.f_total_money = 0;
            currentMemberModel.f_current_qk_money = 0;
            currentMemberModel.f_total_jifen = 0;
            currentMemberModel.f_zs_money = 0;
            currentMemberModel.f_sc_money = 0;
            currentMemberModel.i_total_time = 0;

            #region 提示无卡会员开卡转入收卡机

            // Clears any card return time before the model is saved.
            currentMemberModel.d_card_return_time = null;

            string allow_qt_create_ic_member = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_qt_create_ic_member);
            int isallow = allow_qt_create_ic_member.ConvertStringToInt();

            // The card machine is used only when this setting converts to 1, the card type is 1
            // and the client type is not None.
            if (isallow == 1 && currentMemberModel.i_card_type == 1 && VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientType != QuaviNex.Common.SoftVersion.ClientType.None)
            {
                // m_eOperate is switched to MakeCard only for the card-machine issue and is
                // always set back to AddMember afterward, on failure as well as on success, so the
                // later checks that test for AddMember still run.
                m_eOperate = EMemberOperate.MakeCard;
                bool islocalYK = MakeMemberCardInfo(currentMemberModel);
                if (!islocalYK)
                {
                    m_eOperate = EMemberOperate.AddMember;
                    // A failed card-machine issue is logged at debug level and returns false
                    // before any record is built or saved.
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(MemberAddWindow), "收卡机发卡出错！");
                    return false;
                }

                m_eOperate = EMemberOperate.AddMember;
            }
            #endregion 


            //获取充值单和销售表
            GarviTro.mem_handlecard_pay_record payrecord = GetKKZPayRecord_1(currentMemberModel);
            // The pay record is built above; this line and the next add the market-staff and
            // auxiliary records from the same model. All three go to the web call, and the pay and
            // market-staff records are also added locally after a successful save.
            GarviTro.mem_market_staff_record marketstaffre = GetMemMarketStaffRecord(currentMemberModel);
            GarviTro.mem_auxiliary_information auxiliary = GetMemAuxiliaryInformation(currentMemberModel);

            // Reset to true so a save failure is reported only by the branch below.
            result = true;
            if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isAllowUpload())
            {
                string curError = "";
                // The web path sends the member with its auxiliary, pay and market-staff records.
                // On failure the service's error text is shown to the user.
                result = ElmeVia.Modules.WebManager.WebServiceManager.Instance.addWebMemberInfo(currentMemberModel, auxiliary, payrecord, marketstaffre, ref curError);
                if (!result)
                {
                    MessageBoxHelper.ShowSingleWindow(curError, "提示");
                }

            }
            else
            {
                // The local path saves only the member model through zlAdd.
                result = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.zlAdd(currentMemberModel);
            }
            if (result)
            {
                // After either kind of successful save, the non-null pay and market-staff records
                // are also added through MemberProfileManager.
                if (payrecord != null)
                {
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddCardPayRecord(payrecord);
                }
                if (marketstaffre != null)
                {
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.addMarletStaffRecord(marketstaffre);
                }
                #region 通年卡BOSS系统数据上传
                // The BOSS upload runs by card number after every successful save, before the
                // commission step.
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.addBossWebMemberInfo(currentMemberModel.v_card_no);
                if (m_eOperate == EMemberOperate.AddMember)
                {
                    if (isAllowStaffCommission == 1)
                    {
                        // A false here comes after the member and its records are already saved,
                        // so it does not undo them.
                        if (!AddMemberCommission(currentMemberModel))
                        {
                            return false;
                        }
                    }
                 
                }
                #endregion
                MessageBoxHelper.ShowSingleMessage("提示", "办理成功");
                // Keeps the saved model in currentNewAddMeme after success.
                currentNewAddMeme = currentMemberModel;

                // A card SMS goes only to a normal member whose card status is 2, who has
                // i_send_sms set to 1 and a mobile number. An example is a type-0 card added with
                // auto-send on.
                if (currentMemberModel.i_status == 0 &&  currentMemberModel.i_card_status==2&& currentMemberModel.i_send_sms==1 && !string.IsNullOrEmpty(currentMemberModel.v_mobile))
                {
                    List<mem_data> memSMSDatas = new List<mem_data>();
                    memSMSDatas.Add(currentMemberModel);
                    SMSFunctionManager.SendSMSNofityForSendCard(memSMSDatas);
                }


            }
            else
            {
                // Failure is only logged here; the web path has already shown its own error.
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(MemberAddWindow), "办理失败，传入数据库出错!");
            }
            return result;
        }

        /// <summary>
        /// 重置界面：清空输入（同新增成功后的 initUI），卡号与开卡金额按参数设为只读
        /// </summary>
        private void resetControl(bool isReadOnly)
        {
            // Clears the inputs first and then applies the read-only setting, so the cleared
            // controls receive the requested state.
            initUI();
            setTextBoxEnable(isReadOnly);
        }

        /// <summary>
        /// 开卡员工提成：提成记录由随后的 DoSaveAddMember 按提成列表写入并关联开卡充值记录，这里不再重复写
        /// </summary>
        private bool AddMemberCommission(mem_data e)
        {
            return true;
        }

        #endregion

        #region  充值
        /// <summary>
        /// Shows the pay window modally for the given amount and bill number. Returns false when no
        /// window could be created or when isPaySuccess is false after the window closes.
        /// </summary>
        bool AddPayCurrent(decimal money,string currenBillsNo)
        {
            bool payResult = true;
            Views.BackgroundViews.MemberManagement.MemberCharge.TZXPayFormWindow payFormWindow = VeltaVia.Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayForm();
            if (payFormWindow == null)
            {
                // No window means no payment attempt, and this is reported the same way as a
                // failed payment.
                return false;
            }

            payFormWindow.m_payMoney = money;
            payFormWindow.currentBillsNo = currenBillsNo;
            // Setting Owner ties the modal window to this one while it is open.
            payFormWindow.Owner = this;
            // ShowDialog blocks until the pay window closes, so isPaySuccess is read only after
            // the user finishes.
            payFormWindow.ShowDialog();

            if (!payFormWindow.isPaySuccess)
            {
                payResult = false;
            }
            return payResult;
        }

        #endregion
    }
}
