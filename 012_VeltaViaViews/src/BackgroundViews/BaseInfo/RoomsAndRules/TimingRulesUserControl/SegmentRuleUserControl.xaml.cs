/*
 * A WPF user control for editing one timed billing rule. It fills combo boxes with hour and minute
 * choices, and its SelectionChanged handlers keep dependent combos and mirror labels in step. Save
 * checks required fields, then writes the rule through TimeRulesManager.Instance, then writes its
 * service-fee and exceed-billing child records. Because SetPerHY sets jfgzPK before the child
 * records copy it, the order of those writes matters. For an existing rule, EditJfgzModel is
 * assigned and FillFormInfo reads the stored records back into the controls. Checkbox and radio
 * handlers show or collapse panels and grow or shrink the control's Height to match.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using System.Reflection;
using System.Text.RegularExpressions;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    /// <summary>
    /// SegmentRule.xaml 的交互逻辑
    /// </summary>
    public partial class SegmentRuleUserControl : UserControl
    {
        /// <summary>
        /// 计时规则模型对象（新增对象时使用）
        /// </summary>
        public base_time_rules m_jfgzModel = new base_time_rules();
        /// <summary>
        /// 编辑时赋值
        /// </summary>
        public base_time_rules EditJfgzModel = null;

        /// <summary>
        /// 实例化对象-服务费
        /// </summary>
        public base_time_rules_fee m_fwfModel = null;
        /// <summary>
        /// 实例化对象-超出计费
        /// </summary>
        public base_time_rules_exceed_billing m_ccjfModel = new base_time_rules_exceed_billing();
        /// <summary>
        /// 计费规则PK
        /// </summary>
        public int jfgzPK = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SegmentRuleUserControl()
        {
            // Builds the controls declared in the XAML; the selection and check handlers below act
            // on them once items are added.
            InitializeComponent();
        }



        #region 事件
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void SegmentRuleUserControl1_Loaded(object sender, RoutedEventArgs e)
        {
            // Defaults are applied only when no rule is being edited, so values already put into
            // the controls from EditJfgzModel are not overwritten on load.
            if (EditJfgzModel == null)
            {
                LoadInitialize();
            }
        }
        /// <summary>
        /// 加载初始信息
        /// </summary>
        public void LoadInitialize()
        {
            // Any exception is written to the error log and not rethrown, so combos filled before
            // the failure keep their items.
            try
            {
                #region 每小时金额

                //添加每小时初始数据
                cmbPerH.Items.Clear();
                // Items are boxed ints 1..24, so index 3 selects 4; that selection makes
                // cmbPerH_SelectionChanged copy 4 into the labels and fill cmbDjbd with 1..4.
                for (int i = 1; i <= 24; i++)
                {
                    cmbPerH.Items.Add(i);
                }
                cmbPerH.SelectedIndex = 3;
                #endregion

                #region 计费时段
                cmbHStart.Items.Clear();
                cmbHEnd.Items.Clear();
                // cmbHStart gets 0时..23时 (24 items) and cmbHEnd gets 1时..23时 plus 次日1时 (also 24
                // items), so the two lists line up one hour apart.
                for (int i = 0; i < 24; i++)
                {
                    cmbHStart.Items.Add(i.ToString() + "时");
                    if (i > 0)
                        cmbHEnd.Items.Add(i.ToString() + "时");
                }
                cmbHEnd.Items.Add("次日1时");
                // Selecting start 0 makes cmbHStart_SelectionChanged rebuild cmbHEnd as 1时..23时
                // and 次日0时, so the list built above is replaced; index 7 below then picks 8时.
                cmbHStart.SelectedIndex = 0;
                cmbHEnd.SelectedIndex = 7;
                #endregion

                #region 附加规则
                cmbInM.Items.Clear();
                cmbBetweenM.Items.Clear();
                cmbByM.Items.Clear();
                cmbFullM.Items.Clear();
                cmbFreeM.Items.Clear();
                cmbNoFreeM.Items.Clear();
                cmbNoFreeByM.Items.Clear();
                cmbBZInM.Items.Clear();
                cmbBZBetweenM.Items.Clear();
                cmbBZByM.Items.Clear();
                // All ten minute combos get 1..59, and the four "by" or "full" combos also get 60,
                // so their index 29 means 30 while index 14 elsewhere means 15.
                for (int i = 1; i < 60; i++)
                {
                    cmbInM.Items.Add(i);
                    cmbBetweenM.Items.Add(i);
                    cmbByM.Items.Add(i);
                    cmbFullM.Items.Add(i);
                    cmbFreeM.Items.Add(i);
                    cmbNoFreeByM.Items.Add(i);
                    cmbNoFreeM.Items.Add(i);
                    cmbBZInM.Items.Add(i);
                    cmbBZBetweenM.Items.Add(i);
                    cmbBZByM.Items.Add(i);
                }
                cmbFullM.Items.Add(60);
                cmbNoFreeByM.Items.Add(60);
                cmbBZByM.Items.Add(60);
                cmbByM.Items.Add(60);
                // Order matters here. Selecting 15 in cmbInM makes its handler rebuild cmbBetweenM
                // as 16..60, so the next line's index 14 picks 30. The cmbFreeM/cmbNoFreeM and
                // cmbBZInM/cmbBZBetweenM pairs behave the same way.
                cmbInM.SelectedIndex = 14;
                cmbBetweenM.SelectedIndex = 14;
                cmbByM.SelectedIndex = 29;
                cmbFullM.SelectedIndex = 14;
                cmbFreeM.SelectedIndex = 14;
                cmbNoFreeM.SelectedIndex = 14;
                cmbNoFreeByM.SelectedIndex = 29;
                cmbBZInM.SelectedIndex = 14;
                cmbBZBetweenM.SelectedIndex = 14;
                cmbBZByM.SelectedIndex = 29;
                #endregion

                #region 低价保短
                // Only LabelDotDj is collapsed here; cmbDjbd and LabelDotDjbd keep whatever
                // visibility the XAML gives them until the low-price checkbox changes.
                LabelDotDj.Visibility = Visibility.Collapsed;//默认不显示低价加收阀值
                #endregion
            }
            catch (Exception ex){ string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message; QuaviNex.Log.LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "添加报错：" + errMsg, ex); }
        }
        /// <summary>
        /// 超出本规则的消费（不足1小时消费）
        /// </summary>
        private void RBtnBuzuConsume_Checked(object sender, RoutedEventArgs e)
        {
            stackConsume.Visibility = Visibility.Visible;
            // The Unchecked handler subtracts the same panel height, so the pair keeps the
            // control's Height matched to the panels that are shown.
            this.Height += stackConsume.Height;
        }
        private void RBtnBuzuConsume_Unchecked(object sender, RoutedEventArgs e)
        {
            stackConsume.Visibility = Visibility.Collapsed;
            this.Height -= stackConsume.Height;
        }
        /// <summary>
        /// 消费按场计费
        /// </summary>
        private void RBtnConsumeArea_Checked(object sender, RoutedEventArgs e)
        {
            stackConsumeBZ.Visibility = Visibility.Visible;
            this.Height += stackConsumeBZ.Height;
        }
        private void RBtnConsumeArea_Unchecked(object sender, RoutedEventArgs e)
        {
            stackConsumeBZ.Visibility = Visibility.Collapsed;
            this.Height -= stackConsumeBZ.Height;
        }

        /// <summary>
        /// 加收服务
        /// </summary>
        private void checkBoxService_Checked(object sender, RoutedEventArgs e)
        {
            stackServer.Visibility = Visibility.Visible;
            this.Height += stackServer.Height;
            // Turning the service fee on forces the "full" fee mode, which JudgeEmpty and
            // SetService then read to pick the required fields and the fee type.
            RBtnFull.IsChecked = true;
            checkBoxBSFWF.Visibility = Visibility.Visible;
        }
        private void checkBoxService_Unchecked(object sender, RoutedEventArgs e)
        {
            stackServer.Visibility = Visibility.Collapsed;
            this.Height -= stackServer.Height;
            checkBoxBSFWF.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 计费规则改变时计费模式随之改变：1 每小时是整 2不足30分钟
        /// </summary>
        private void cmbPerH_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items.Clear() on this combo clears the selection and raises the event with no item,
            // so the guard stops the ToString calls below from running on null.
            if (cmbPerH.SelectedItem == null)
            {
                return;
            }
            labelCmbMode.Content = cmbPerH.SelectedItem.ToString();
            labelCmbActual.Content = cmbPerH.SelectedItem.ToString();
            labelCmbArea.Content = cmbPerH.SelectedItem.ToString();
            labelWeiCmbMode.Content = cmbPerH.SelectedItem.ToString();
            labelWeiCmbActual.Content = cmbPerH.SelectedItem.ToString();
            labelWeiCmbArea.Content = cmbPerH.SelectedItem.ToString();
            labelCmbActualBDJF.Content = cmbPerH.SelectedItem.ToString();
            labelTiQian.Content = cmbPerH.SelectedItem.ToString();

            // cmbDjbd is rebuilt as 1..N for N selected hours and then set to N, its last entry;
            // for example, 6 hours gives 1..6 with 6 selected.
            cmbDjbd.Items.Clear();
            int currValue = Convert.ToInt32(cmbPerH.SelectedItem.ToString()) + 1;
            for (int i = 1; i < currValue; i++)
            {
                cmbDjbd.Items.Add(i);
            }
            cmbDjbd.SelectedItem = cmbPerH.SelectedItem;
        }
        /// <summary>
        /// 后边不满改变计费小时也改变
        /// </summary>
        private void cmbInM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbInM.SelectedItem == null)
            {
                return;
            }
            labelInM.Content = cmbInM.SelectedItem.ToString();
            cmbBetweenM.Items.Clear();
            // The end minute always starts one above the start minute; for example, 15 gives
            // 16..60 and 59 gives only 60. Index 0 resets the choice to the smallest valid end.
            for (int i = Convert.ToInt32(cmbInM.SelectedItem) + 1; i <= 60; i++)
            {
                cmbBetweenM.Items.Add(i);
            }
            cmbBetweenM.SelectedIndex = 0;
        }
        /// <summary>
        /// 后边不满改变计费小时也改变
        /// </summary>
        private void cmbBetweenM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbBetweenM.SelectedItem == null)
            {
                return;
            }
            labelByM.Content = cmbBetweenM.SelectedItem.ToString();
        }
        /// <summary>
        /// 计费时段的变化导致计费阈值随之改变
        /// </summary>
        private void cmbHStart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbHStart.SelectedItem == null)
            {
                return;
            }
            cmbHEnd.Items.Clear();
            // Strips the 时 suffix to get the start hour, then lists the next 24 hours. Values of
            // 24 or more are written as 次日(j-24)时; for example, start 20 gives 21时, 22时, 23时, 次日0时
            // … 次日20时.
            string hStartStr = cmbHStart.SelectedItem.ToString().Replace("时", "").Trim();
            int iStart = Convert.ToInt32(hStartStr) + 1;
            int iLength = Convert.ToInt32(hStartStr) + 25;
            for (int j = iStart; j < iLength; j++)
            {
                if (j < 24)
                {
                    cmbHEnd.Items.Add(j.ToString() + "时");
                }
                else
                {
                    cmbHEnd.Items.Add("次日" + (j - 24).ToString() + "时");
                }
            }
            cmbHEnd.SelectedIndex = 0;
        }
        /// <summary>
        /// 免费区域改变时
        /// </summary>
        private void cmbFreeM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbFreeM.SelectedItem == null)
            {
                return;
            }
            labelFreeM.Content = cmbFreeM.SelectedItem.ToString();
            cmbNoFreeM.Items.Clear();
            // Same rule as for cmbBetweenM: the non-free minute list begins one above the free
            // minute, so the two can't be equal.
            for (int i = Convert.ToInt32(cmbFreeM.SelectedItem) + 1; i <= 60; i++)
            {
                cmbNoFreeM.Items.Add(i);
            }
            cmbNoFreeM.SelectedIndex = 0;
        }
        /// <summary>
        /// 免费区域改变时
        /// </summary>
        private void cmbNoFreeM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbNoFreeM.SelectedItem == null)
            {
                return;
            }
            labelNoFreeM.Content = cmbNoFreeM.SelectedItem.ToString();
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 判断文本框是否为空
        /// </summary>
        public bool JudgeEmpty()
        {
            // Returns true, after showing a prompt, at the first required field found empty. Only
            // emptiness is checked here; the Set methods later parse these texts with
            // decimal.Parse and Convert.ToInt32.
            if (txtPerHY.Text == string.Empty)
            {
                MessageBoxHelper.PromptBox("请输入开台金额！", "提示");
                return true;
            }
            if (checkBoxService.IsChecked == true && RBtnFull.IsChecked == true && txtFullMY.Text == string.Empty)
            {
                MessageBoxHelper.PromptBox("请输入每满一元！", "提示");
                return true;
            }
            if (checkBoxService.IsChecked == true && RBtnEH.IsChecked == true && txtEHY.Text == string.Empty)
            {
                MessageBoxHelper.PromptBox("请输入付费金额！", "提示");
                return true;
            }
            if (RBtnConsumeArea.IsChecked == true && txtAreaY.Text == string.Empty)
            {
                MessageBoxHelper.PromptBox("请输入超出计费金额！", "提示");
                return true;
            }
            // The per-session money is required whenever radioButtonBZHour is not checked,
            // matching the else branch in SetConsumeSelect that parses this text box.
            if (radioButtonBZHour.IsChecked != true && zenrarenTextBoxBZHourMoney.Text == string.Empty)
            {
                MessageBoxHelper.PromptBox("请输入按场计费金额！", "提示");
                return true;
            }
            return false;
        }
        /// <summary>
        /// time_rule规则保存
        /// </summary>
        public bool Save(base_time_rules jfgzModel)
        {
            // On a missing field nothing is written and false is returned.
            if (JudgeEmpty())
            {
                return false;
            }
            // SetPerHY must run first because it sets jfgzPK, which SetService and
            // SetConsumeSelect copy into each child record as its parent key.
            SetPerHY(jfgzModel);//每小时设置
            SetService();//是否加收服务费
            SetConsumeSelect();//开台不满设置
            MessageBoxHelper.PromptBox("新增/修改计时规则", "提示");
            string strMsg = "";
            // A null argument means a new rule, so the name is taken from m_jfgzModel; neither
            // model's v_name is assigned in this control, so the logged name is whatever was set
            // on it beforehand.
            if (jfgzModel == null)
            {
                strMsg = String.Format("账户:操作了规则{0}", m_jfgzModel.v_name);
            }
            else
            {
                strMsg = String.Format("账户:操作了规则{0}", jfgzModel.v_name);
            }
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("计时规则", strMsg, 0);
            return true;
        }
        /// <summary>
        /// 保存-超出计费
        /// </summary>
        public void SetPerHY(base_time_rules jfgzModel)
        {
            // All values are written onto the shared m_jfgzModel; the passed model only supplies
            // the primary key when updating.
            m_jfgzModel.i_jfgz_type = 1;//计费规则类型1计时，2包间
            m_jfgzModel.i_bd_xs = Convert.ToInt32(cmbPerH.Text);//每小时进入计费
            m_jfgzModel.f_bd_xs_money = decimal.Parse(txtPerHY.Text);//每小时金额
            if ((bool)checkBoxService.IsChecked)
            {
                m_jfgzModel.i_xs_fwf = Convert.ToInt32(checkBoxService.IsChecked);//服务费选择
            }
            if ((bool)checkBoxBSFWF.IsChecked)
                m_jfgzModel.i_bdn_bsfwf = 1;//不够1小时收服务费
            else
                m_jfgzModel.i_bdn_bsfwf = 0;
            //到时提醒
            if ((bool)ZenrarenCheckBoxDaoshiTX.IsChecked)
            {
                m_jfgzModel.i_kq_dstx = 1;
            }
            else
            {
                m_jfgzModel.i_kq_dstx = 0;
            }
            // Reset first so an empty reminder box stores 0 instead of reaching int.Parse.
            m_jfgzModel.i_dstx_time = 0;
            if (txtRemindTime.Text.Length > 0)
            {
                m_jfgzModel.i_dstx_time = int.Parse(txtRemindTime.Text);//到时时间提醒
            }
            //语音播报
            if ((bool)ZenrarenCheckBoxVoiceRemind.IsChecked)
            {
                m_jfgzModel.i_kq_yybb = 1;
            }
            else
            {
                m_jfgzModel.i_kq_yybb = 0;
            }
            //低价保段
            if ((bool)ZenrarenCheckBoxDiJiaBaoDuan.IsChecked)
            {
                m_jfgzModel.i_bd_djjf = 1;
            }
            else
            {
                m_jfgzModel.i_bd_djjf = 0;
            }
            // cmbDjbd always has items because cmbPerH_SelectionChanged fills it, so this value is
            // stored whether or not the low-price option is checked.
            m_jfgzModel.i_bd_djxs = Convert.ToInt32(cmbDjbd.Text);

            // An update keeps the existing pk. An insert stores the key returned by AddTimeRules,
            // and the child records are linked through that key.
            if (jfgzModel != null)//修改表通用
            {
                m_jfgzModel.pk = jfgzModel.pk;
                TimeRulesManager.Instance.UpdateTimeRules(m_jfgzModel);
                jfgzPK = m_jfgzModel.pk;
            }
            else
                jfgzPK = TimeRulesManager.Instance.AddTimeRules(m_jfgzModel);
        }
        /// <summary>
        /// 保存-服务费
        /// </summary>
        public void SetService()
        {
            //是true再添加服务费
            if ((bool)checkBoxService.IsChecked)
            {
                // A fresh fee object is made for each save, so fields from an earlier save don't
                // carry over.
                m_fwfModel = new base_time_rules_fee();
                m_fwfModel.i_jfgz_pk = jfgzPK;
                m_fwfModel.i_jfgz_type = 1;
                // Removing every non-digit turns a label such as 8时 into 8.
                m_fwfModel.i_fwf_start = Convert.ToInt32(Regex.Replace(cmbHStart.Text, @"[^0-9]+", ""));
                // Labels with the 次日 prefix are at least four characters, while 0时..23时 are at
                // most three. So 次日2时 is stored as 26 and 23时 as 23, which keeps end values above
                // 23 for times past midnight.
                if (cmbHEnd.Text.Length > 3)
                {
                    m_fwfModel.i_fwf_end = Convert.ToInt32(Regex.Replace(cmbHEnd.Text, @"[^0-9]+", "")) + 24;
                }
                else
                {
                    m_fwfModel.i_fwf_end = Convert.ToInt32(Regex.Replace(cmbHEnd.Text, @"[^0-9]+", ""));
                }
                // Each checked mode adds its own fee record. Type 0 stores a minute count and
                // amount; type 1 stores an hourly amount plus the free and non-free minute
                // thresholds.
                if ((bool)RBtnFull.IsChecked)
                {
                    m_fwfModel.i_fwf_lx = 0;
                    m_fwfModel.i_fwf_mmfz = Convert.ToInt32(cmbFullM.Text);
                    m_fwfModel.f_fwf_mmfz_money = decimal.Parse(txtFullMY.Text);
                    TimeRulesManager.Instance.AddTimeRulesFee(m_fwfModel);
                }
                if ((bool)RBtnEH.IsChecked)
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
        /// 保存-计费不允步
        /// </summary>
        public void SetConsumeSelect()
        {
            // The main exceed record takes type 0, 1 or 2 from the first two radios or neither.
            // Only type 1 carries the money and the start, end and step minutes.
            if ((bool)RBtnConsumeMin.IsChecked)
            {
                m_ccjfModel.i_cc_lx = 0;
                m_ccjfModel.i_jfgz_pk = jfgzPK;
                m_ccjfModel.i_jfgz_type = 1;
                TimeRulesManager.Instance.AddTimeExceedBilling(m_ccjfModel);
            }
            else if ((bool)RBtnConsumeArea.IsChecked)
            {
                m_ccjfModel.i_cc_lx = 1;
                m_ccjfModel.i_jfgz_pk = jfgzPK;
                m_ccjfModel.i_jfgz_type = 1;
                m_ccjfModel.f_cc_mxs_money = decimal.Parse(txtAreaY.Text);
                m_ccjfModel.i_ccfz_start = Convert.ToInt32(cmbInM.Text);
                m_ccjfModel.i_ccfz_end = Convert.ToInt32(cmbBetweenM.Text);
                m_ccjfModel.i_fzjf = Convert.ToInt32(cmbByM.Text);
                TimeRulesManager.Instance.AddTimeExceedBilling(m_ccjfModel);
            }
            else
            {
                m_ccjfModel.i_cc_lx = 2;
                m_ccjfModel.i_jfgz_pk = jfgzPK;
                m_ccjfModel.i_jfgz_type = 1;
                TimeRulesManager.Instance.AddTimeExceedBilling(m_ccjfModel);
            }

            #region  保存消费按场计费
            // A second exceed record is added on every save and marked with i_bc_cc_lx = 1;
            // GetConsumeSelect uses that field to tell it apart from the record above.
            base_time_rules_exceed_billing m_bzModel = new base_time_rules_exceed_billing();
            m_bzModel.i_bc_cc_lx = 1;
            m_bzModel.i_jfgz_pk = jfgzPK;
            m_bzModel.i_jfgz_type = 1;
            if ((bool)radioButtonBZHour.IsChecked)
            {
                m_bzModel.i_cc_lx = 0;
                TimeRulesManager.Instance.AddTimeExceedBilling(m_bzModel);
            }
            else
            {
                m_bzModel.i_cc_lx = 1;
                m_bzModel.f_cc_mxs_money = decimal.Parse(zenrarenTextBoxBZHourMoney.Text);
                m_bzModel.i_ccfz_start = Convert.ToInt32(cmbBZInM.Text);
                m_bzModel.i_ccfz_end = Convert.ToInt32(cmbBZBetweenM.Text);
                m_bzModel.i_fzjf = Convert.ToInt32(cmbBZByM.Text);
                TimeRulesManager.Instance.AddTimeExceedBilling(m_bzModel);
            }
            #endregion
        }
        /// <summary>
        /// 修改数据时调用
        /// </summary>
        public void FillFormInfo()
        {
            // GetPerHY must come first: it sets checkBoxService, and GetService only fills the fee
            // fields when that box is checked.
            GetPerHY();
            GetService();
            GetConsumeSelect();
        }
        /// <summary>
        /// 设置-超出计费
        /// </summary>
        public void GetPerHY()
        {
            // The hour items are rebuilt so the stored hour, written as Text, matches one of the
            // entries 1..24.
            cmbPerH.Items.Clear();
            for (int i = 1; i <= 24; i++)
            {
                cmbPerH.Items.Add(i);
            }
            cmbPerH.Text = Convert.ToString(EditJfgzModel.i_bd_xs);
            txtPerHY.Text = Convert.ToString(EditJfgzModel.f_bd_xs_money);
            //低价加收 选定填值时lable也填值
            if (EditJfgzModel.i_bd_djjf == 1)
            {
                ZenrarenCheckBoxDiJiaBaoDuan.IsChecked = true;
                // Checked and Unchecked events fire only when the value changes, so the handlers
                // are called directly to make the three low-price controls' visibility match the
                // stored flag.
                ZenrarenCheckBoxDiJiaBaoDuan_Checked(null, null);
            }
            else
            {
                ZenrarenCheckBoxDiJiaBaoDuan.IsChecked = false;
                ZenrarenCheckBoxDiJiaBaoDuan_Unchecked(null, null);
            }
            // Reads the SelectedItem that the Text assignment above chose.
            labelTiQian.Content = cmbPerH.SelectedItem.ToString();

            // cmbDjbd's items come from cmbPerH's selection handler, so the stored low-price hours
            // must be between 1 and the rule's hour count to match an entry.
            cmbDjbd.Text = Convert.ToString(EditJfgzModel.i_bd_djxs);
            if (EditJfgzModel.i_xs_fwf == 1)//开启服务费
            {
                // Checking this raises checkBoxService_Checked, which shows the service panel,
                // grows Height, forces RBtnFull and shows checkBoxBSFWF; GetService may then
                // switch to RBtnEH.
                checkBoxService.IsChecked = true;
            }
            else
                checkBoxService.IsChecked = false;

            if (EditJfgzModel.i_bdn_bsfwf == 1)//不够1小时收服务费
            {
                checkBoxBSFWF.IsChecked = true;
            }
            else
                checkBoxBSFWF.IsChecked = false;

            //是否到时提醒
            if (EditJfgzModel.i_kq_dstx == 1)
            {
                ZenrarenCheckBoxDaoshiTX.IsChecked = true;
            }
            else
                ZenrarenCheckBoxDaoshiTX.IsChecked = false;

            txtRemindTime.Text = EditJfgzModel.i_dstx_time.ToString();//到时时长设置

            if (EditJfgzModel.i_kq_yybb == 1)//是否开启语音播报
            {
                ZenrarenCheckBoxVoiceRemind.IsChecked = true;
            }
            else
                ZenrarenCheckBoxVoiceRemind.IsChecked = false;
        }
        /// <summary>
        /// 设置-服务费
        /// </summary>
        public void GetService()
        {
            // Only the first fee record for the rule is read back into the form.
            List<base_time_rules_fee> feeModelList = TimeRulesManager.Instance.getFwfModelList(EditJfgzModel.pk);
            if (feeModelList.Count == 0)
                return;
            base_time_rules_fee model = feeModelList[0];

            //加收服务费选定时非空 
            if ((bool)checkBoxService.IsChecked)
            {
                cmbHStart.Items.Clear();
                for (int i = 0; i < 24; i++)
                {
                    cmbHStart.Items.Add(i.ToString() + "时");
                }
                int hStart = (int)model.i_fwf_start;
                // Setting the start text may make cmbHStart_SelectionChanged rebuild cmbHEnd; the
                // list is cleared and rebuilt right after, so that rebuild has no lasting effect.
                cmbHStart.Text = Convert.ToString(hStart) + "时";
                // The end list runs from hStart+1 to 23时 and then 次日0时..次日23时, so any stored end
                // from hStart+1 to 47 has an entry; for example, start 20 and end 26 shows 次日2时.
                cmbHEnd.Items.Clear();
                for (int i = hStart + 1; i < 24; i++)
                {
                    cmbHEnd.Items.Add(i.ToString() + "时");
                }
                for (int i = 0; i < 24; i++)
                {
                    cmbHEnd.Items.Add("次日" + i.ToString() + "时");
                }
                if (model.i_fwf_end < 24)
                {
                    cmbHEnd.Text = Convert.ToString(model.i_fwf_end) + "时";
                }
                else
                {
                    cmbHEnd.Text = "次日" + Convert.ToString(model.i_fwf_end - 24) + "时";
                }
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
                    for (int i = 1; i < 60; i++)
                        cmbFreeM.Text = Convert.ToString(model.i_fwf_fz_start);
                    // Set after cmbFreeM, because changing cmbFreeM rebuilds cmbNoFreeM to values
                    // above it and would discard a value set earlier.
                    cmbNoFreeM.Text = Convert.ToString(model.i_fwf_fz_end);
                    cmbNoFreeByM.Text = Convert.ToString(model.i_fzjf);
                }
            }
        }
        /// <summary>
        /// 设置-计费不允步
        /// </summary>
        public void GetConsumeSelect()
        {
            // Each stored exceed record goes to one group of controls: i_bc_cc_lx 0 fills the main
            // exceed options, and any other value fills the per-session options through
            // BZhourlySet.
            List<base_time_rules_exceed_billing> liceModelList = TimeRulesManager.Instance.getCcjfModelList(EditJfgzModel.pk);
            if (liceModelList.Count == 0)
                return;
            foreach (var item in liceModelList)
            {
                if (item.i_bc_cc_lx == 0)//非按方计算
                {
                    if (item.i_cc_lx == 0)//按小时计算
                    {
                        RBtnConsumeMin.IsChecked = true;
                    }
                    else if (item.i_cc_lx == 1)//按面积计算
                    {
                        // Checking this radio raises RBtnConsumeArea_Checked, which shows its
                        // panel and grows Height. cmbInM is set before cmbBetweenM because its
                        // handler rebuilds cmbBetweenM.
                        RBtnConsumeArea.IsChecked = true;
                        txtAreaY.Text = Convert.ToString(item.f_cc_mxs_money);
                        cmbInM.Text = Convert.ToString(item.i_ccfz_start);
                        cmbBetweenM.Text = Convert.ToString(item.i_ccfz_end);
                        cmbByM.Text = Convert.ToString(item.i_fzjf);
                    }
                    else if (item.i_cc_lx == 2)//按面积计算<30分钟
                    {
                        // Type 2 matches the "neither radio" branch in SetConsumeSelect.
                        radioButtonCCBDJF.IsChecked = true;
                    }
                }
                else  //是按方计算
                {
                    BZhourlySet(item);
                }
            }
        }
        /// <summary>
        /// 填充按场计费
        /// </summary>
        /// <param name="item"></param>
        private void BZhourlySet(base_time_rules_exceed_billing item)
        {
            //按小时
            if (item.i_cc_lx == 0)
            {
                // Type 0 selects the hourly option. Type 1 restores the money and minute
                // thresholds; cmbBZInM is set before cmbBZBetweenM because its handler rebuilds
                // that list. Other types change nothing.
                radioButtonBZHour.IsChecked = true;
            }
            else if (item.i_cc_lx == 1) //按方计算
            {
                radioButtonBuzuMin.IsChecked = true;
                zenrarenTextBoxBZHourMoney.Text = Convert.ToString(item.f_cc_mxs_money);
                cmbBZInM.Text = Convert.ToString(item.i_ccfz_start);
                cmbBZBetweenM.Text = Convert.ToString(item.i_ccfz_end);
                cmbBZByM.Text = Convert.ToString(item.i_fzjf);
            }
        }

        #endregion

        /// <summary>
        /// Same rule as cmbInM_SelectionChanged, for the per-session section: the end minutes start
        /// one above the chosen start, for example 20 gives 21..60, and index 0 selects the
        /// smallest.
        /// </summary>
        private void cmbBZInM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbBZInM.SelectedItem == null)
            {
                return;
            }

            labelBZInM.Content = cmbBZInM.SelectedItem.ToString();
            cmbBZBetweenM.Items.Clear();
            for (int i = Convert.ToInt32(cmbBZInM.SelectedItem) + 1; i <= 60; i++)
            {
                cmbBZBetweenM.Items.Add(i);
            }
            cmbBZBetweenM.SelectedIndex = 0;

        }

        private void cmbBZBetweenM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbBZBetweenM.SelectedItem == null)
            {
                return;
            }

            // Mirrors the chosen end minute into the per-session label.
            labelBZByM.Content = cmbBZBetweenM.SelectedItem.ToString();
        }

        /// <summary>
        /// 低价加收 选定填值时lable也填值
        /// </summary>
        private void ZenrarenCheckBoxDiJiaBaoDuan_Checked(object sender, RoutedEventArgs e)
        {
            // The same three controls are collapsed by the Unchecked handler, so the low-price
            // threshold controls show or hide together.
            LabelDotDj.Visibility = Visibility.Visible;
            cmbDjbd.Visibility = Visibility.Visible;
            LabelDotDjbd.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 低价加收 选定填值时lable也填值
        /// </summary>
        private void ZenrarenCheckBoxDiJiaBaoDuan_Unchecked(object sender, RoutedEventArgs e)
        {
            LabelDotDj.Visibility = Visibility.Collapsed;
            cmbDjbd.Visibility = Visibility.Collapsed;
            LabelDotDjbd.Visibility = Visibility.Collapsed;
        }
    }
}
