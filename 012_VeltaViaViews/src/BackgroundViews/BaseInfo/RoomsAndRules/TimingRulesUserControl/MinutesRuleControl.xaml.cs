/*
 * Holds the WPF form for a minute-based billing rule and turns it into three records stored
 * through TimeRulesManager.Instance: the rule with its base charge, an optional service fee over
 * an hour window, and an exceed-billing mode. LoadInitialize fills the hour and minute combo boxes
 * with defaults. The SelectionChanged and TextChanged handlers keep dependent lists and labels in
 * step, and most of them ignore events while m_loaded is false. Save validates with JudgeEmpty,
 * then must call SetPerHY before SetService and SetConsumeSelect, because SetPerHY sets the rule
 * key m_jfgzPK that the other two write. FillFormInfo does the reverse for EditJfgzModel, and
 * GetPerHY must run before GetService, because GetService reads checkBoxService.
 */
using CalneZa.UI;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using System.Text.RegularExpressions;
using VeltaVia.Modules.LogManager;
using FenteTia.Controls.Labels;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    /// <summary>
    /// MinutesRuleControl.xaml 的交互逻辑
    /// </summary>
    public partial class MinutesRuleControl : UserControl
    {
        #region 变量参数
        /// <summary>
        /// Gate for the handlers that check it: while false, filling the combo boxes from code does
        /// not rebuild dependent lists or labels. It becomes true at the end of LoadInitialize and
        /// in the service branch of GetService, and false on Unloaded.
        /// </summary>
        bool m_loaded = false;
        /// <summary>
        /// 计费规则Model
        /// </summary>
        public base_time_rules m_jfgzModel = new base_time_rules();

        /// <summary>
        /// 需要修改的规则实体类
        /// </summary>
        public base_time_rules EditJfgzModel = null;
        /// <summary>
        /// 服务费Model
        /// </summary>
        public base_time_rules_fee m_fwfModel = null;
        /// <summary>
        /// 超出计费Model
        /// </summary>
        public base_time_rules_exceed_billing m_ccjfModel = new base_time_rules_exceed_billing();
        /// <summary>
        /// 修改规则Pk
        /// </summary>
        public int m_jfgzPK = 0;
        #endregion
        public MinutesRuleControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In edit mode the defaults are not loaded here, so filling the form is left to
            // FillFormInfo and m_loaded keeps its current value.
            if (EditJfgzModel == null)
            {
                LoadInitialize();
            }
        }
        
        /// <summary>
        /// 加载初始化
        /// </summary>
        public void LoadInitialize()
        {
            try
            {
                RBtnConsumeMin.IsChecked = true;
                cmbHStart.Items.Clear();
                cmbHEnd.Items.Clear();
                // Start hours run 0时..23时 and end hours 1时..24时, so the default end list has 24
                // items and has no 0时 entry.
                for (int i = 0; i < 24; i++)
                {
                    cmbHStart.Items.Add(i.ToString() + "时");
                    if(i !=0)
                    cmbHEnd.Items.Add(i.ToString() + "时");
                }
                cmbHEnd.Items.Add("24时");
                // Index 7 of the end list 1时..24时 is 8时, so the default window runs from 0时 to 8时.
                cmbHEnd.SelectedIndex = 7;
                cmbHStart.SelectedIndex = 0;

                cmbInM.Items.Clear();
                cmbBetweenM.Items.Clear();
                cmbByM.Items.Clear();
                cmbFullM.Items.Clear();
                cmbFreeM.Items.Clear();
                cmbNoFreeM.Items.Clear();
                cmbNoFreeByM.Items.Clear();
                // Most minute lists hold 1..60. cmbFreeM and cmbInM stop at 59, so the list that
                // must start after them always keeps at least one minute.
                for (int i = 1; i <= 60;i++ )
                {
                    cmbFullM.Items.Add(i);
                    if (i <= 59)
                    {
                        cmbFreeM.Items.Add(i);
                        cmbInM.Items.Add(i);
                    }
                    cmbBetweenM.Items.Add(i);
                    cmbByM.Items.Add(i);
                    cmbNoFreeByM.Items.Add(i);
                    cmbNoFreeM.Items.Add(i);
                }
                // In lists that start at 1, index 14 selects 15 and index 29 selects 30. If
                // cmbInM_SelectionChanged is attached, it runs here despite m_loaded and rebuilds
                // cmbBetweenM as 16..60, so index 14 on the next line selects 30.
                cmbInM.SelectedIndex = 14;
                cmbBetweenM.SelectedIndex = 14;
                cmbByM.SelectedIndex = 29;
                cmbFullM.SelectedIndex = 14;
                cmbFreeM.SelectedIndex = 14;
                // cmbFreeM's handler returns early while m_loaded is false, so the dependent list
                // is rebuilt here directly: with 15 free minutes it holds 16..60, and index 0
                // selects 16.
                cmbNoFreeM.Items.Clear();
                for (int i = Convert.ToInt32(cmbFreeM.SelectedItem) + 1; i <= 60; i++)
                {
                    cmbNoFreeM.Items.Add(i);
                }
                cmbNoFreeM.SelectedIndex = 0;
                cmbNoFreeByM.SelectedIndex = 29;
                // Guarded handlers start reacting only from here on; an exception above leaves
                // m_loaded false, so they stay inactive.
                m_loaded = true;
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the exception's
                // own; the error is then swallowed and the form may stay partly filled.
                string strError = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(MinutesRuleControl), "加减规则新增控件初始化错误：" + strError, ex);
            }
        }

        /// <summary>
        /// 服务费 "√" 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxService_Checked(object sender, RoutedEventArgs e)
        {
            // The control grows by stackServer.Height here and shrinks by the same amount in
            // Unchecked, so the layout matches the panel's visibility. Checking the box also
            // selects RBtnFull as the default fee type.
            stackServer.Visibility = Visibility.Visible;
            this.Height += stackServer.Height;
            RBtnFull.IsChecked = true;
            checkBoxBSFWF.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 服务费 "×"事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxService_Unchecked(object sender, RoutedEventArgs e)
        {
            stackServer.Visibility = Visibility.Collapsed;
            this.Height -= stackServer.Height;
            checkBoxBSFWF.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Rebuilds the end-hour list as the 24 hours after the chosen start, with hours past 23
        /// turned into next-day entries. For start 8时 the list is 9时..23时, then 次日0时..次日8时, and
        /// index 0, the hour right after the start, is selected.
        /// </summary>
        private void cmbHStart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_loaded)
                return;
            cmbHEnd.Items.Clear();
            string valueStr = cmbHStart.SelectedItem.ToString().Replace("时", "").Trim();
            // The start hour plus 25 is the exclusive loop bound, which gives exactly 24 entries.
            int start = Convert.ToInt32(valueStr) + 25;

            for (int i = Convert.ToInt32(valueStr) + 1; i < start; i++)
            {
                if (i < 24)
                {
                    cmbHEnd.Items.Add(i.ToString() + "时");
                }
                else
                {
                    cmbHEnd.Items.Add("次日" + (i - 24).ToString() + "时");
                }
            }
            cmbHEnd.SelectedIndex = 0;
        }

        /// <summary>
        /// Keeps the paid range after the free range by rebuilding the end list as free+1..60:
        /// choosing 20 offers 21..60 and selects 21. The label mirrors the chosen free minutes.
        /// </summary>
        private void cmbFreeM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_loaded)
                return;
            if (cmbFreeM.SelectedItem == null)
                return;
            this.labelFreeM.Content = cmbFreeM.SelectedItem.ToString();
            cmbNoFreeM.Items.Clear();
            for (int i = Convert.ToInt32(cmbFreeM.SelectedItem) + 1; i <= 60; i++)
            {
                cmbNoFreeM.Items.Add(i);
            }
            cmbNoFreeM.SelectedIndex = 0;
        }

        /// <summary>
        /// Mirrors the chosen end minute into its label. SelectedItem is null while the list is
        /// cleared and refilled, and that case is skipped.
        /// </summary>
        private void cmbNoFreeM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_loaded)
                return;
            if (cmbNoFreeM.SelectedItem == null)
                return;
            this.labelNoFreeM.Content = cmbNoFreeM.SelectedItem.ToString();
        }

        /// <summary>
        /// 非空判断
        /// </summary>
        /// <returns>True：为空，FALSE：非空</returns>
        public bool JudgeEmpty()
        {
            // Returns true when the input is invalid, so callers read true as "do not save". It
            // stops at the first failing check and shows that check's message.
            if (zenrarenMin.InputValue < 0)
            {
                MessageBoxHelper.Show("基准计费规则最小计费单位不能小于0分钟", "消息");
                return true;
            }
            if (txtMinMoney.InputValue < 0)
            {
                MessageBoxHelper.Show("基准计费不能小于0元", "消息");
                return true;
            }
            // These four fields belong to the every-full-N-minutes exceed mode and are required
            // even when RBTperMin is selected. The RBTperMin inputs are not checked here.
            if (zenrarenTextMFmin.Text == string.Empty || zenrarenTextBoxMFMoney.Text == string.Empty || zenrarenTextBoxCCMin.Text == string.Empty || zenrarenTextBoxCCMoney.Text == string.Empty)
            {
                MessageBoxHelper.Show("超出计费规则信息输入不能为空", "消息");
                return true;
            }
            // Service inputs are required only when the service box is checked, and only the money
            // box of the selected fee type is tested.
            if (checkBoxService.IsChecked.GetValueOrDefault() && RBtnFull.IsChecked.GetValueOrDefault() && txtFullMY.Text == string.Empty)
            {
                MessageBoxHelper.Show("服务规则信息输入不能为空", "消息");
                return true;
            }
            if (checkBoxService.IsChecked.GetValueOrDefault() && RBtnEH.IsChecked.GetValueOrDefault() && txtEHY.Text == string.Empty)
            {
                MessageBoxHelper.Show("服务规则信息输入不能为空", "消息");
                return true;
            }
            return false;
        }

        /// <summary>
        /// 添加<OR>编辑
        /// </summary>
        /// <returns></returns>
        public bool Save(base_time_rules jfgzModel)
        {
            // Nothing is written when validation fails.
            if (JudgeEmpty())//非空验证
            {
                return false;
            }
            // Order matters: SetPerHY adds or updates the rule and sets m_jfgzPK, which SetService
            // and SetConsumeSelect store as the link of their records.
            SetPerHY(jfgzModel);
            SetService();
            SetConsumeSelect();

            // None of the three setters returns a status, so a true result only means validation
            // passed and nothing threw.
            MessageBoxHelper.Show("信息已保存！", "消息");
           
            string nr = "";
            // With no rule passed in, the logged name comes from m_jfgzModel; otherwise it comes
            // from the passed rule. Both branches log the same wording.
            if (jfgzModel == null)
            {
                nr = string.Format("添加计费规则(计费名称:{0}按分钟收费方式).", this.m_jfgzModel.v_name);
            }
            else
            {
                nr = string.Format("添加计费规则(计费名称:{0}按分钟收费方式).", jfgzModel.v_name);
            }
            SystemLogger.InsertLoggerToSystem("计费规则设置", nr, 0);
            return true;
        }

        /// <summary>
        /// 添加计费规则
        /// </summary>
        /// <param name="jfgzModel"></param>
        public void SetPerHY(base_time_rules jfgzModel)
        {
            ///保存每X元计费
            m_jfgzModel.i_jfgz_type = 4;//指定添加为按时收费方式的计费规则
            // The (int) cast drops any fraction of the entered minutes, so 15.9 is stored as 15.
            m_jfgzModel.i_fz_mfz = (int)zenrarenMin.InputValue;//免费分钟数
            m_jfgzModel.f_fz_mfz_money = txtMinMoney.InputValue;//在免费时间之后最小计费时间后 收取多少钱
            ///是否收服务费
            if (checkBoxService.IsChecked.GetValueOrDefault())
            {
                // Each checkbox is stored as an enum_whether value. GetValueOrDefault turns an
                // indeterminate state into false, which is stored as 否.
                m_jfgzModel.i_xs_fwf = (int)enum_whether.是;
            }
            else
            {
                m_jfgzModel.i_xs_fwf = (int)enum_whether.否;
            }
            ///是否保底
            if (checkBoxBSFWF.IsChecked.GetValueOrDefault())
            {
                m_jfgzModel.i_bdn_bsfwf = (int)enum_whether.是;
            }
            else
            {
                m_jfgzModel.i_bdn_bsfwf = (int)enum_whether.否;
            }

            if (ZenrarenCheckBoxDaoshiTX.IsChecked.GetValueOrDefault())
            {
                m_jfgzModel.i_kq_dstx = (int)enum_whether.是;//是否开启倒数提醒
            }
            else
            {
                m_jfgzModel.i_kq_dstx = (int)enum_whether.否;
            }
            // The reminder time defaults to 0 when its box is empty. Non-numeric text makes
            // int.Parse throw, and Save does not catch it.
            m_jfgzModel.i_dstx_time = 0;
            if (txtRemindTime.Text.Length > 0)
            {
                m_jfgzModel.i_dstx_time = int.Parse(txtRemindTime.Text);//倒数提醒时间
            }
            if (ZenrarenCheckBoxVoiceRemind.IsChecked.GetValueOrDefault())//是否开启语音播报
            {
                m_jfgzModel.i_kq_yybb = (int)enum_whether.是;
            }
            else
            {
                m_jfgzModel.i_kq_yybb = (int)enum_whether.否;
            }


            // A non-null argument means an edit: the passed rule's pk is copied onto m_jfgzModel
            // so that UpdateTimeRules targets the existing row, and that pk becomes m_jfgzPK.
            // Otherwise m_jfgzPK is the key returned by AddTimeRules.
            if (jfgzModel != null)//如果不为空说明是修改
            {
                m_jfgzModel.pk = jfgzModel.pk;

                TimeRulesManager.Instance.UpdateTimeRules(m_jfgzModel);

                m_jfgzPK = m_jfgzModel.pk;
            }
            else
                m_jfgzPK = TimeRulesManager.Instance.AddTimeRules(m_jfgzModel);
        }

        /// <summary>
        /// 添加服务费
        /// </summary>
        public void SetService()
        {
            // Each call builds a new fee object and links it to the rule through m_jfgzPK, so
            // SetPerHY must run first.
            m_fwfModel = new base_time_rules_fee();
            m_fwfModel.i_jfgz_pk = m_jfgzPK;
            m_fwfModel.i_jfgz_type = (int)enum_RoomBillingType.分钟收费计费规则;
            m_fwfModel.i_fwf_start = Convert.ToInt32(Regex.Replace(cmbHStart.Text, "时", ""));
            // Entries longer than three characters are the 次日 ones, and their digits plus 24 give
            // an hour past midnight: 次日8时 becomes 32, while 23时 and 24时 are stored as 23 and 24.
            if (cmbHEnd.Text.Length > 3)//次日
            {
                m_fwfModel.i_fwf_end = Convert.ToInt32(Regex.Replace(cmbHEnd.Text, "[^0-9]", "")) + 24;
            }
            else
            {
                m_fwfModel.i_fwf_end = Convert.ToInt32(Regex.Replace(cmbHEnd.Text, "时", ""));
            }
            // A fee row is added for each checked fee radio button, with the fields of that type
            // filled on the same object. With neither button checked, no fee row is written.
            if (RBtnFull.IsChecked.GetValueOrDefault())
            {
                m_fwfModel.i_fwf_lx = (int)enum_fwfType.每满M收费N元;
                m_fwfModel.i_fwf_mmfz = Convert.ToInt32(cmbFullM.Text);
                m_fwfModel.f_fwf_mmfz_money = txtFullMY.InputValue;
                TimeRulesManager.Instance.AddTimeRulesFee(m_fwfModel);
            }
            if (RBtnEH.IsChecked.GetValueOrDefault())
            {
                m_fwfModel.i_fwf_lx = (int)enum_fwfType.每小时;
                m_fwfModel.f_fwf_mxs_money = txtEHY.InputValue;
                // For the per-hour type, the free minutes, the end of the following range and the
                // billing step come from the three minute combo boxes.
                m_fwfModel.i_fwf_fz_start = Convert.ToInt32(cmbFreeM.Text);
                m_fwfModel.i_fwf_fz_end = Convert.ToInt32(cmbNoFreeM.Text);
                m_fwfModel.i_fzjf = Convert.ToInt32(cmbNoFreeByM.Text);
                TimeRulesManager.Instance.AddTimeRulesFee(m_fwfModel);
            }
        }
        /// <summary>
        /// 设置消费选择
        /// </summary>
        public void SetConsumeSelect()
        {
            // m_ccjfModel is created once with the control and reused, so fields set by an earlier
            // Save stay on it unless this call overwrites them.
            m_ccjfModel.i_jfgz_pk = m_jfgzPK;
            m_ccjfModel.i_jfgz_type = (int)enum_RoomBillingType.分钟收费计费规则;
            // The two modes give some fields different meanings. For example, f_cc_fzn_mfz_money
            // holds the first-N-minutes money in one mode and the per-N-minutes money in the
            // other, and GetConsumeSelect reads them back with the same mapping.
            if (RBtnConsumeMin.IsChecked.GetValueOrDefault())
            {
                m_ccjfModel.i_cc_lx = (int)enum_CcType.每满N分钟收费M元计算;
                m_ccjfModel.i_cc_fzn = (int)this.zenrarenTextMFmin.InputValue;
                m_ccjfModel.f_cc_fzn_mfz_money = this.zenrarenTextBoxMFMoney.InputValue;
                m_ccjfModel.i_cc_mfz = (int)this.zenrarenTextBoxCCMin.InputValue;
                m_ccjfModel.f_cc_mfz_money = this.zenrarenTextBoxCCMoney.InputValue;
            }
            else if (RBTperMin.IsChecked.GetValueOrDefault())
            {
                m_ccjfModel.i_cc_lx = (int)enum_CcType.每N分钟;
                m_ccjfModel.i_cc_mfz = (int)this.zenrarenTextMeiMin.InputValue;
                m_ccjfModel.f_cc_fzn_mfz_money = this.zenrarenTextBoxMeiMinMoney.InputValue;
                m_ccjfModel.i_ccfz_end = Convert.ToInt32(cmbBetweenM.Text);
                m_ccjfModel.i_ccfz_start = Convert.ToInt32(cmbInM.Text);
                m_ccjfModel.i_fzjf = Convert.ToInt32(cmbByM.Text);
            }
            // The record is added whether or not a mode is selected. With neither selected, only
            // the key and the billing type are refreshed.
            TimeRulesManager.Instance.AddTimeExceedBilling(m_ccjfModel);
        }

        /// <summary>
        /// 编辑时给界面赋值
        /// </summary>
        public void FillFormInfo()
        {
            // GetPerHY runs first because it sets checkBoxService, which GetService checks before
            // it fills the service window. All three methods read EditJfgzModel, so it must be set
            // before this is called.
            GetPerHY();
            GetService();
            GetConsumeSelect();
        }

        /// <summary>
        /// 获取每X元数据
        /// </summary>
        public void GetPerHY()
        {
            // Numbers are written back as text into the inputs. Checkbox states come from
            // enum_whether, and GetValueOrDefault makes a null flag read as unchecked.
            this.zenrarenMin.Text = EditJfgzModel.i_fz_mfz.ToString();
            this.txtMinMoney.Text = EditJfgzModel.f_fz_mfz_money.ToString();
            if (EditJfgzModel.i_xs_fwf.GetValueOrDefault() == (int)enum_whether.是)
            {
                checkBoxService.IsChecked = true;
            }
            else
            {
                checkBoxService.IsChecked = false;
            }

            if (EditJfgzModel.i_bdn_bsfwf.GetValueOrDefault() == (int)enum_whether.是)
            {
                checkBoxBSFWF.IsChecked = true;
            }
            else
            {
                checkBoxBSFWF.IsChecked = false;
            }

            if (EditJfgzModel.i_kq_dstx.GetValueOrDefault() == (int)enum_whether.是)
            {
                this.ZenrarenCheckBoxDaoshiTX.IsChecked = true; ;
            }
            else
            {
                this.ZenrarenCheckBoxDaoshiTX.IsChecked = false;
            }
            this.txtRemindTime.Text = EditJfgzModel.i_dstx_time.ToString();
            if (EditJfgzModel.i_kq_yybb.GetValueOrDefault() == (int)enum_whether.是)
            {
                this.ZenrarenCheckBoxVoiceRemind.IsChecked = true;
            }
            else
            {
                this.ZenrarenCheckBoxVoiceRemind.IsChecked = false;
            }
        }
        /// <summary>
        /// 获取消费规则单选中的数据并赋值到界面空间
        /// </summary>
        public void GetConsumeSelect()
        {
            // Only the first exceed-billing record for the rule is used; with none, the exceed
            // inputs keep their current values.
            List<base_time_rules_exceed_billing> ccmodelList = TimeRulesManager.Instance.getCcjfModelList(EditJfgzModel.pk);
            if (ccmodelList.Count == 0)
                return;
            if (ccmodelList[0].i_cc_lx == (int)enum_CcType.每满N分钟收费M元计算)
            {
                this.RBtnConsumeMin.IsChecked = true;
                this.zenrarenTextMFmin.Text = ccmodelList[0].i_cc_fzn.ToString();
                this.zenrarenTextBoxMFMoney.Text = ccmodelList[0].f_cc_fzn_mfz_money.ToString();

                this.zenrarenTextBoxCCMin.Text = ccmodelList[0].i_cc_mfz.ToString();
                this.zenrarenTextBoxCCMoney.Text = ccmodelList[0].f_cc_mfz_money.ToString();
            }
            else if (ccmodelList[0].i_cc_lx == (int)enum_CcType.每N分钟)
            {
                this.RBTperMin.IsChecked = true;
                this.zenrarenTextMeiMin.Text = ccmodelList[0].i_cc_mfz.ToString();
                this.zenrarenTextBoxMeiMinMoney.Text = ccmodelList[0].f_cc_fzn_mfz_money.ToString();
                // Set before cmbBetweenM: if the start selection changes, cmbInM_SelectionChanged
                // rebuilds cmbBetweenM and selects its first item, which would override an end set
                // earlier.
                this.cmbInM.Text = ccmodelList[0].i_ccfz_start.ToString();
                this.cmbBetweenM.Text = ccmodelList[0].i_ccfz_end.ToString();
                this.cmbByM.Text = ccmodelList[0].i_fzjf.ToString();
            }
        }
        /// <summary>
        /// 获取服务费单选中的数据并赋值到界面空间
        /// </summary>
        public void GetService()
        {
            // As with exceed billing, only the first fee record is read. When the service box is
            // unchecked, nothing is filled.
            List<base_time_rules_fee> fwfmodelList = TimeRulesManager.Instance.getFwfModelList(EditJfgzModel.pk);
            if (fwfmodelList.Count == 0)
                return;
            base_time_rules_fee fwfModel = fwfmodelList[0];
            if (checkBoxService.IsChecked.GetValueOrDefault())//用户复选框选择是否免费是 显示服务之间
            {
                // m_loaded stays false while cmbHStart.Text is set, so cmbHStart_SelectionChanged
                // cannot rebuild the end list that is built below.
                m_loaded = false;
                cmbHStart.Items.Clear();
                cmbHEnd.Items.Clear();
                for (int i = 0; i < 24; i++)
                {
                    cmbHStart.Items.Add(i.ToString() + "时");
                    cmbHEnd.Items.Add(i.ToString() + "时");
                }
                // .Value throws if the stored start hour is null.
                int start = fwfModel.i_fwf_start.Value;
                cmbHStart.Text = Convert.ToString(start) + "时";
                cmbHEnd.Items.Clear();
                // The end list here is start+1..23 followed by every hour from 次日0时 to 次日23时. It
                // is longer than the 24 entries cmbHStart_SelectionChanged builds, so any stored
                // end up to 47 has an entry.
                for (int i = start + 1; i < 24; i++)
                {
                    cmbHEnd.Items.Add(i.ToString() + "时");
                }
                for (int i = 0; i < 24; i++)
                {
                    cmbHEnd.Items.Add("次日" + i.ToString() + "时");
                }
                // Reverses SetService's encoding: 32 becomes 次日8时, and a stored 24 becomes 次日0时.
                if (fwfModel.i_fwf_end < 24)
                {
                    cmbHEnd.Text = Convert.ToString(fwfModel.i_fwf_end) + "时";
                }
                else
                {
                    cmbHEnd.Text = "次日" + Convert.ToString(fwfModel.i_fwf_end - 24) + "时";
                }
                m_loaded = true;

                // Any fee type other than 每满M收费N元 is shown as the per-hour type.
                if (fwfModel.i_fwf_lx == (int)enum_fwfType.每满M收费N元)
                {
                    RBtnFull.IsChecked = true;
                    cmbFullM.Text = Convert.ToString(fwfModel.i_fwf_mmfz);
                    this.txtFullMY.Text = Convert.ToString(fwfModel.f_fwf_mmfz_money);
                }
                else
                {
                    RBtnEH.IsChecked = true;
                    this.txtEHY.Text = Convert.ToString(fwfModel.f_fwf_mxs_money);
                    // cmbFreeM is set before cmbNoFreeM because, with m_loaded now true, its
                    // handler rebuilds cmbNoFreeM from the free minutes; setting the end first
                    // would be undone.
                    this.cmbFreeM.Text = Convert.ToString(fwfModel.i_fwf_fz_start);
                    this.cmbNoFreeM.Text = Convert.ToString(fwfModel.i_fwf_fz_end);
                    this.cmbNoFreeByM.Text = Convert.ToString(fwfModel.i_fzjf);
                }
            }
        }

       
        /// <summary>
        /// Copies the base minutes into the labels and into the minimum-fee checkbox wording, so 15
        /// gives 按15分钟保底服务费收取. Changes made before loading finishes are not mirrored.
        /// </summary>
        private void zenrarenMin_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!m_loaded)
                return;
            labelCmbMode.Content = zenrarenMin.Text;
            txtConsumeMin.Content = zenrarenMin.Text;
            txtTperMin.Content = zenrarenMin.Text;
            checkBoxBSFWF.Content = string.Format("按{0}分钟保底服务费收取", zenrarenMin.Text);
        }

        /// <summary>
        /// Mirrors the first-N-minutes value into its label once loading is done.
        /// </summary>
        private void zenrarenTextMFmin_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!m_loaded)
                return;
            this.lbMFmin.Content = zenrarenTextMFmin.Text;
        }

        /// <summary>
        /// Turns the guarded handlers off when the control is unloaded. They stay off until
        /// LoadInitialize or GetService sets m_loaded again.
        /// </summary>
        private void LoginBaseUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            m_loaded = false;
        }

        /// <summary>
        /// Checks the elements for null instead of m_loaded, so the label follows the text during
        /// loading too.
        /// </summary>
        private void zenrarenTextMeiMin_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (labelMeiMin != null && zenrarenTextMeiMin != null)
            {
                labelMeiMin.Content = zenrarenTextMeiMin.Text;
            }
        }

        /// <summary>
        /// Keeps the range end after the start: choosing 15 rebuilds cmbBetweenM as 16..60 and
        /// selects 16. With no m_loaded check, it also reacts when LoadInitialize or
        /// GetConsumeSelect sets cmbInM.
        /// </summary>
        private void cmbInM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbInM.SelectedItem == null)
                return;
            if (cmbInM.SelectedItem != null)
            {
                this.lbMianfeiMin.Content = cmbInM.SelectedItem.ToString();
                cmbBetweenM.Items.Clear();
                for (int i = Convert.ToInt32(cmbInM.SelectedItem) + 1; i <= 60; i++)
                {
                    cmbBetweenM.Items.Add(i);
                }
            }
            cmbBetweenM.SelectedIndex = 0;
        }

        /// <summary>
        /// Mirrors the chosen end minute into its label. SelectedItem is null while cmbBetweenM is
        /// cleared and refilled, and that case is skipped.
        /// </summary>
        private void cmbBetweenM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbBetweenM.SelectedItem == null)
                return;
            this.labelMianfeiEndMin.Content = cmbBetweenM.SelectedItem.ToString();
        }

    }
}
