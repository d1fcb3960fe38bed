/*
 * A WPF control for editing an hourly billing rule. It fills hour and minute combo boxes, keeps
 * the dependent combo boxes and labels in step with each other, and checks the required amounts.
 * It saves the base rule through TimeRulesManager, then saves service-fee and overtime records
 * keyed by the rule's pk. For an existing rule, EditJfgzModel is set, so the Loaded handler skips
 * the defaults, and FillFormInfo reads the stored records back into the controls. Save must call
 * SetPerHY before SetService and SetConsumeSelect, because SetPerHY sets jfgzPK.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Log;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.LogManager;


namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    /// <summary>
    /// HoursRuleControl.xaml 的交互逻辑
    /// </summary>
    public partial class HoursRuleControl : UserControl
    {
        /// <summary>
        /// One instance is reused across saves: SetPerHY overwrites its fields and passes it to
        /// AddTimeRules or UpdateTimeRules.
        /// </summary>
        public base_time_rules m_jfgzModel = new base_time_rules();
        /// <summary>
        /// When non-null, hoursRuleControl_Loaded skips the defaults, and the Get methods read pk
        /// and settings from it. It must be set before FillFormInfo runs.
        /// </summary>
        public base_time_rules EditJfgzModel = null;

        /// <summary>
        /// 服务费
        /// </summary>
        public base_time_rules_fee m_fwfModel = null;

        /// <summary>
        /// 超出规则
        /// </summary>
        public base_time_rules_exceed_billing m_ccjfModel = new base_time_rules_exceed_billing();

        /// <summary>
        /// Set by SetPerHY to the pk of the updated or newly added rule. SetService and
        /// SetConsumeSelect write it into their records as the link to that rule.
        /// </summary>
        public int jfgzPK = 0;

        public HoursRuleControl()
        {
            InitializeComponent();
        }

        private void hoursRuleControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Defaults apply only to a new rule; an edited rule's values come from FillFormInfo
            // instead.
            if (EditJfgzModel == null)
            {
                LoadInitialize();
            }
        }
        /// <summary>
        /// 加载默认参数
        /// </summary>
        public void LoadInitialize()
        {
            try
            {
                //服务费时间段
                cmbHStart.Items.Clear();
                cmbHEnd.Items.Clear();
                // cmbHStart gets 0点 to 23点. cmbHEnd gets 1点 to 23点 plus 次日0点, so an end never
                // equals a same-day start of 0.
                for (int i = 0; i < 24; i++)
                {
                    cmbHStart.Items.Add(i + "点");
                    if (i > 0)
                    {
                        cmbHEnd.Items.Add(i + "点");
                    }
                }
                cmbHEnd.Items.Add("次日0点");
                cmbHStart.SelectedIndex = 0;
                // In the list built above, index 7 of cmbHEnd is 8点.
                cmbHEnd.SelectedIndex = 7;

                //消费规则
                cmbInM.Items.Clear();
                cmbBetweenM.Items.Clear();
                cmbByM.Items.Clear();
                cmbFullM.Items.Clear();
                cmbFreeM.Items.Clear();
                cmbNoFreeM.Items.Clear();
                cmbNoFreeByM.Items.Clear();

                // The minute lists hold 1 to 59. cmbFullM, cmbByM and cmbNoFreeByM also get 60, so
                // a full hour can be chosen as a step.
                for (int i = 1; i < 60; i++)
                {
                    cmbInM.Items.Add(i);
                    cmbBetweenM.Items.Add(i);
                    cmbByM.Items.Add(i);

                    cmbFullM.Items.Add(i);
                    cmbFreeM.Items.Add(i);
                    
                    cmbNoFreeByM.Items.Add(i);
                    cmbNoFreeM.Items.Add(i);
                }
                cmbFullM.Items.Add(60);
                cmbByM.Items.Add(60);
                cmbNoFreeByM.Items.Add(60);
                //选择元素状态
                cmbInM.SelectedIndex = 14;
                // In the lists built here, the value equals index + 1, so index 14 selects 15
                // minutes and index 29 selects 30 minutes.
                cmbBetweenM.SelectedIndex = 14;
                cmbByM.SelectedIndex = 29;

                cmbFullM.SelectedIndex = 14;
                cmbFreeM.SelectedIndex = 14;
                cmbNoFreeM.SelectedIndex = 14;
                cmbNoFreeByM.SelectedIndex = 29;
            }
            catch (Exception exq)
            {
                // The inner exception's message is preferred when one exists, because it usually
                // names the real cause.
                string err = exq.InnerException == null ? exq.Message : exq.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(HoursRuleControl), "提示15：" + err, exq);
            }
        }
        /// <summary>
        /// Keeps the overtime interval ordered: cmbBetweenM is rebuilt from the chosen start + 1 up
        /// to 60, so choosing 15 offers 16 to 60. The label shows the start value.
        /// </summary>
        private void cmbInM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbInM.SelectedItem == null)
            {
                return;
            }
            if (cmbInM.SelectedItem != null)
            {
                labelInM.Content = cmbInM.SelectedItem.ToString();
                cmbBetweenM.Items.Clear();
                for (int i = Convert.ToInt32(cmbInM.SelectedItem) + 1; i <= 60; i++)
                {
                    cmbBetweenM.Items.Add(i);
                }
            }
            // Selects the first value after the start, for example 16 when the start is 15.
            cmbBetweenM.SelectedIndex = 0;
        }
        private void cmbBetweenM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbBetweenM.SelectedItem == null)
            {
                return;
            }
            // Mirrors the interval end into labelByM so the rule text shown to the user matches
            // the combo box.
            labelByM.Content = cmbBetweenM.SelectedItem.ToString();
        }

        /// <summary>
        /// 开始时间选择状态改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbHStart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbHStart.SelectedItem == null)
            {
                return;
            }
            cmbHEnd.Items.Clear();
            // Start items look like "5点", so removing 点 leaves the hour as a number.
            string hStart = cmbHStart.SelectedItem.ToString().Replace("点", "").Trim();
            // The loop runs from start + 1 to start + 24, giving exactly 24 end choices covering
            // the next day. Hours of 24 or more are shown as 次日(i-24). For example, a start of 20
            // gives 21点, 22点, 23点, 次日0点 and so on up to 次日20点.
            int end = Convert.ToInt32(hStart) + 25;
            for (int i = Convert.ToInt32(hStart) + 1; i < end; i++)
            {
                if (i < 24)
                {
                    cmbHEnd.Items.Add(i + "点");
                }
                else
                {
                    cmbHEnd.Items.Add("次日" + (i - 24) + "点");
                }

            }
            // Defaults the end to the hour right after the start.
            cmbHEnd.SelectedIndex = 0;
        }


        #region 服务费跨时计费规则
        /// <summary>
        /// Same pattern as cmbInM: cmbNoFreeM is rebuilt from the free-minute value + 1 through 60,
        /// so its value is always greater than cmbFreeM's.
        /// </summary>
        private void cmbFreeM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbFreeM.SelectedItem == null)
            {
                return;
            }
            labelFreeM.Content = cmbFreeM.SelectedItem.ToString();

            cmbNoFreeM.Items.Clear();
            for (int i = Convert.ToInt32(cmbFreeM.SelectedItem) + 1; i <= 60; i++)
            {
                cmbNoFreeM.Items.Add(i);
            }
            cmbNoFreeM.SelectedIndex = 0;
        }

        private void cmbNoFreeM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbNoFreeM.SelectedItem == null)
            {
                return;
            }
            labelNoFreeM.Content = cmbNoFreeM.SelectedItem.ToString();
        }
        #endregion

        #region 超出计费 --> 区间收费开关

        /// <summary>
        /// Shows stackConsume and grows the control by that panel's height. The Unchecked handler
        /// subtracts the same amount, so the two must stay paired or the height drifts.
        /// </summary>
        private void checkBoxService_Checked(object sender, RoutedEventArgs e)
        {
            stackConsume.Visibility = Visibility.Visible;
            this.Height += stackConsume.Height;
        }

        private void checkBoxService_Unchecked(object sender, RoutedEventArgs e)
        {
            stackConsume.Visibility = Visibility.Collapsed;
            this.Height -= stackConsume.Height;
        }
        #endregion

        #region 服务费开关

        /// <summary>
        /// Shows stackServer, grows the control by its height, and defaults the fee mode to
        /// RBtnFull so one mode is always selected.
        /// </summary>
        private void checkBoxservice_Checked(object sender, RoutedEventArgs e)
        {
            stackServer.Visibility = Visibility.Visible;
            this.Height += stackServer.Height;
            //选择元素状态
            RBtnFull.IsChecked = true;
        }
        private void checkBoxservice_Unchecked(object sender, RoutedEventArgs e)
        {
            stackServer.Visibility = Visibility.Collapsed;
            this.Height -= stackServer.Height;
        }
        #endregion

        /// <summary>
        /// 判断每小时的收费金额，是否输入，服务费收费方式，输入的金额是否错误
        /// </summary>
        /// <returns></returns>
        public bool JudgeEmpty()
        {
            // Returns true when input is missing, after showing a message. Only empty text is
            // caught here; SetPerHY and SetService later parse these texts with decimal.Parse.
            if (txtPerHY.Text == string.Empty)
            {
                MessageBoxHelper.Instance.Show("请输入每小时的收费金额!");
                return true;
            }

            // Fee amounts are required only when checkBoxService is checked, matching SetService,
            // which writes a fee record only in that case.
            if (checkBoxService.IsChecked == true)
            {
                if (RBtnFull.IsChecked == true)
                {
                    if (txtFullMY.Text == string.Empty)
                    {
                        MessageBoxHelper.Instance.Show("请输入按时间段封顶服务费金额!");
                        return true;
                    }
                }
                if (RBtnEH.IsChecked == true)
                {
                    if (txtEHY.Text == string.Empty)
                    {
                        MessageBoxHelper.Instance.Show("请输入每次跨时时需要收费金额!");
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public bool Save(base_time_rules jfgzModel)
        {
            // Nothing is written when validation fails; otherwise the rule, the fee record and the
            // overtime record are saved in that order.
            if (JudgeEmpty())
            {
                return false;
            }
            // A null jfgzModel means a new rule is added; a non-null one means its pk is reused
            // for an update.
            SetPerHY(jfgzModel);
            SetService();
            SetConsumeSelect();
            MessageBoxHelper.Instance.Show("计费规则基本设置保存成功！");
            string message = "添加计费规则";
            // The log text takes v_name from the passed model when editing, and from m_jfgzModel
            // otherwise.
            if (jfgzModel == null)
            {
                message = string.Format("添加计费规则({0})", m_jfgzModel.v_name);
            }
            else
            {
                message = string.Format("添加计费规则({0})", jfgzModel.v_name);
            }
            SystemLogger.InsertLoggerToSystem("96", message, 0);
            return true;
        }

        /// <summary>
        /// 每小时基本设置
        /// </summary>
        public void SetPerHY(base_time_rules jfgzModel)
        {
            // Type 0 is written here and also into the fee and overtime records this control
            // saves.
            m_jfgzModel.i_jfgz_type = 0;
            m_jfgzModel.f_mxs_money = decimal.Parse(txtPerHY.Text);
            // Only a checked box writes i_xs_fwf (true converts to 1); when unchecked, the field
            // keeps the value m_jfgzModel already holds.
            if (checkBoxService.IsChecked == true)
            {
                m_jfgzModel.i_xs_fwf = Convert.ToInt32(checkBoxService.IsChecked);
            }
            if (TzxCheckBoxDaoshiTX.IsChecked == true)
            {
                m_jfgzModel.i_kq_dstx = 1;
            }
            else
            {
                m_jfgzModel.i_kq_dstx = 0;
            }
            //提前倒计时
            m_jfgzModel.i_dstx_time = 0;
            // An empty reminder time is stored as 0; any other text is parsed with int.Parse.
            if (txtRemindTime.Text.Length > 0)
            {
                m_jfgzModel.i_dstx_time = int.Parse(txtRemindTime.Text);
            }
            if (TzxCheckBoxVoiceRemind.IsChecked == true)
            {
                m_jfgzModel.i_kq_yybb = 1;
            }
            else
            {
                m_jfgzModel.i_kq_yybb = 0;
            }
            // Editing copies the existing pk so the update targets that row. Adding takes the pk
            // that AddTimeRules returns, and both paths set jfgzPK for the later records.
            if (jfgzModel != null)
            {
                //编辑
                m_jfgzModel.pk = jfgzModel.pk;
                TimeRulesManager.Instance.UpdateTimeRules(m_jfgzModel);
                jfgzPK = m_jfgzModel.pk;
            }
            else
                jfgzPK = TimeRulesManager.Instance.AddTimeRules(m_jfgzModel);

        }
        /// <summary>
        /// 服务费设置
        /// </summary>
        public void SetService()
        {
            // A fee record is created and stored only when checkBoxService is checked; otherwise
            // m_fwfModel is left unchanged.
            if (checkBoxService.IsChecked == true)
            {
                m_fwfModel = new base_time_rules_fee();
                m_fwfModel.i_jfgz_pk = jfgzPK;
                //计费规则类型
                m_fwfModel.i_jfgz_type = 0;
                //开始时间
                m_fwfModel.i_fwf_start = Convert.ToInt32(Regex.Replace(cmbHStart.Text, @"[^0-9]+", ""));
                //结束时间
                if (cmbHEnd.Text.Length > 3)
                {
                    // Texts longer than three characters are the 次日 items. Their digits are
                    // shifted by 24, so 次日3点 is stored as 27, while 23点 (three characters) stays
                    // 23.
                    m_fwfModel.i_fwf_end = Convert.ToInt32(Regex.Replace(cmbHEnd.Text, @"[^0-9]+", "")) + 24;
                }
                else
                {
                    m_fwfModel.i_fwf_end = Convert.ToInt32(Regex.Replace(cmbHEnd.Text, @"[^0-9]+", ""));
                }
                // RBtnFull stores mode 0 with cmbFullM's minutes and a capped amount. RBtnEH
                // stores mode 1 with a per-crossing amount and the free, non-free and step
                // minutes. Each checked mode calls AddTimeRulesFee.
                if (RBtnFull.IsChecked == true)
                {
                    m_fwfModel.i_fwf_lx = 0;
                    m_fwfModel.i_fwf_mmfz = Convert.ToInt32(cmbFullM.Text);
                    m_fwfModel.f_fwf_mmfz_money = decimal.Parse(txtFullMY.Text);
                    TimeRulesManager.Instance.AddTimeRulesFee(m_fwfModel);
                }
                if (RBtnEH.IsChecked == true)
                {
                    m_fwfModel.i_fwf_lx = 1;
                    m_fwfModel.f_fwf_mxs_money = decimal.Parse(txtEHY.Text);
                    m_fwfModel.i_fwf_fz_start = Convert.ToInt32(cmbFreeM.Text);
                    m_fwfModel.i_fwf_fz_end = Convert.ToInt32(cmbNoFreeM.Text);
                    m_fwfModel.i_fzjf = Convert.ToInt32(cmbNoFreeByM.Text);
                    TimeRulesManager.Instance.AddTimeRulesFee(m_fwfModel);
                }
            }
        }
        /// <summary>
        /// 超出选择
        /// </summary>
        public void SetConsumeSelect()
        {
            // RBtnConsumeMin stores type 0 with no minute fields. Any other state stores type 1
            // with start, end and step minutes taken from cmbInM, cmbBetweenM and cmbByM.
            if (RBtnConsumeMin.IsChecked == true)
            {
                m_ccjfModel.i_cc_lx = 0;
                m_ccjfModel.i_jfgz_pk = jfgzPK;
                //计费规则类型
                m_ccjfModel.i_jfgz_type = 0;
                TimeRulesManager.Instance.AddTimeExceedBilling(m_ccjfModel);
            }
            else
            {
                m_ccjfModel.i_cc_lx = 1;
                m_ccjfModel.i_jfgz_pk = jfgzPK;
                //计费规则类型
                m_ccjfModel.i_jfgz_type = 0;
                m_ccjfModel.i_ccfz_start = Convert.ToInt32(cmbInM.Text);
                m_ccjfModel.i_ccfz_end = Convert.ToInt32(cmbBetweenM.Text);
                m_ccjfModel.i_fzjf = Convert.ToInt32(cmbByM.Text);
                TimeRulesManager.Instance.AddTimeExceedBilling(m_ccjfModel);
            }
        }

        /// <summary>
        /// 填充编辑信息
        /// </summary>
        public void FillFormInfo()
        {
            // GetPerHY must run first, because it sets checkBoxService, and GetService reads that
            // box to decide whether to fill the fee controls.
            GetPerHY();
            GetService();
            GetConsumeSelect();
        }
        /// <summary>
        /// 显示每小时基本设置
        /// </summary>
        public void GetPerHY()
        {
            // EditJfgzModel must be non-null here, since each line reads from it directly.
            txtPerHY.Text = Convert.ToString(EditJfgzModel.f_mxs_money);
            if (EditJfgzModel.i_xs_fwf == 1)
            {
                checkBoxService.IsChecked = true;
            }
            else
            {
                checkBoxService.IsChecked = false;
            }
            if (EditJfgzModel.i_kq_dstx == 1)
            {
                TzxCheckBoxDaoshiTX.IsChecked = true;
            }
            else
            {
                TzxCheckBoxDaoshiTX.IsChecked = false;
            }
            txtRemindTime.Text = EditJfgzModel.i_dstx_time.ToString();
            if (EditJfgzModel.i_kq_yybb == 1)
            {
                TzxCheckBoxVoiceRemind.IsChecked = true;
            }
            else
            {
                TzxCheckBoxVoiceRemind.IsChecked = false;
            }

        }
        /// <summary>
        /// 显示服务费
        /// </summary>
        public void GetService()
        {
            // Only the first fee record of the rule is shown. An empty list returns early and
            // leaves the fee controls as they were.
            List<base_time_rules_fee> list = TimeRulesManager.Instance.getFwfModelList(EditJfgzModel.pk);
            if (list.Count == 0)
            {
                return;
            }
            base_time_rules_fee model = list[0];
            if (checkBoxService.IsChecked == true)
            {
                cmbHStart.Items.Clear();
                cmbHEnd.Items.Clear();
                for (int i = 0; i < 24; i++)
                {
                    cmbHStart.Items.Add(i + "点");
                    cmbHEnd.Items.Add(i + "点");
                }
                // Setting Text on the refilled combo box selects the item that matches the stored
                // start hour.
                cmbHStart.Text = Convert.ToString(model.i_fwf_start) + "点";
                cmbHEnd.Items.Clear();
                // The end list here holds the same-day hours after the start, then all 24 next-day
                // hours. A start of 20 gives 21点 to 23点, then 次日0点 to 次日23点.
                for (int i = model.i_fwf_start.Value + 1; i < 24; i++)
                {
                    cmbHEnd.Items.Add(i + "点");
                }
                for (int i = 0; i < 24; i++)
                {
                    cmbHEnd.Items.Add("次日" + i + "点");
                }
                // Reverses the +24 applied in SetService: a stored 27 is shown as 次日3点, and a
                // stored 23 as 23点.
                if (model.i_fwf_end < 24)
                {
                    cmbHEnd.Text = Convert.ToString(model.i_fwf_end) + "点";
                }
                else
                {
                    cmbHEnd.Text = "次日" + Convert.ToString(model.i_fwf_end - 24) + "点";
                }
                // Mode 0 restores the capped-fee fields; any other mode restores the per-crossing
                // fields and selects RBtnEH.
                if (model.i_fwf_lx == 0)
                {
                    RBtnFull.IsChecked = true;
                    cmbFullM.Text = Convert.ToString(model.i_fwf_mmfz);
                    txtFullMY.Text = Convert.ToString(model.f_fwf_mmfz_money);
                }
                else
                {
                    RBtnEH.IsChecked = true;
                    txtEHY.Text = Convert.ToString(model.f_fwf_mxs_money);
                    cmbFreeM.Text = Convert.ToString(model.i_fwf_fz_start);
                    cmbNoFreeM.Text = Convert.ToString(model.i_fwf_fz_end);
                    cmbNoFreeByM.Text = Convert.ToString(model.i_fzjf);
                }
            }

        }

        /// <summary>
        /// 显示区间收费选择状态
        /// </summary>
        public void GetConsumeSelect()
        {
            // Only the first overtime record is shown; with none, the overtime radio buttons keep
            // their current state.
            List<base_time_rules_exceed_billing> list = TimeRulesManager.Instance.getCcjfModelList(EditJfgzModel.pk);
            if (list.Count == 0)
            {
                return;
            }
            base_time_rules_exceed_billing model = list[0];
            if (model.i_cc_lx == 0)
            {
                RBtnConsumeMin.IsChecked = true;
            }
            else
            {
                RBtnConsumeArea.IsChecked = true;
                // Restores the interval start, end and step minutes saved by SetConsumeSelect's
                // type-1 branch.
                cmbInM.Text = Convert.ToString(model.i_ccfz_start);
                cmbBetweenM.Text = Convert.ToString(model.i_ccfz_end);
                cmbByM.Text = Convert.ToString(model.i_fzjf);
            }
        }

    }
}
