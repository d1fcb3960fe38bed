/*
 * A WPF dialog for creating or editing one billing rule. The caller picks the mode through m_flag
 * and, for edits, supplies m_jfgzModel before the window loads. On load, the shared fields are
 * filled from the model and the tab for the rule's type is opened and handed the model. Save
 * builds a new base_time_rules from the shared fields and passes it to the control on the selected
 * tab, which stores the rule. On success the web service is told about the new or changed rule by
 * name and the window closes.
 */
using System;
using System.Windows;
using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using QuaviNex.Log;
using GarviTro.VersionManager;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules
{
    /// <summary>
    /// Interaction logic for TimingRulesInfoEdit.xaml
    /// </summary>
    public partial class TimingRulesInfoEdit : WindowBase
    {
        #region 变量

        /// <summary>
        /// 新建标志
        /// </summary>
        public bool m_flag;

        /// <summary>
        /// 计费规则模型
        /// </summary>
        public base_time_rules m_jfgzModel;

        /// <summary>
        /// 是否刷新
        /// </summary>
        public bool m_IsRefresh;
        #endregion

        #region  构造函数
        /// <summary>
        /// Defaults the window to new-rule mode with no model. DataContext is the window itself, so
        /// XAML bindings resolve against its public members.
        /// </summary>
        public TimingRulesInfoEdit()
        {
            InitializeComponent();
            this.DataContext = this;
            m_flag = true;
            m_jfgzModel = null;
            m_IsRefresh = false;
        }
        #endregion

        #region 事件
        /// <summary>
        /// 窗体加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winTimingRulesInfoEdit_Loaded(object sender, RoutedEventArgs e)
        {
            // Only load-time errors are caught here; the window stays open after one is logged.
            try
            {
                XianShiJiangLiTiJiaoFangShi();
                LoadAllComboBox();
                // In edit mode the name can't be changed, because save reports the update to the
                // web service by that name. In new mode the cap amount starts disabled until its
                // checkbox is ticked.
                if (!m_flag)
                {
                    this.txtRulesName.IsEnabled = false;
                }
                else
                {
                    this.txtCapMoney.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message when there is one, since that is usually
                // the more specific cause.
                string errorMsg = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(this.GetType(), "窗体加载失败，错误：" + errorMsg, ex);
            }
        }
      
        /// <summary>
        /// 加载下拉列表框
        /// </summary>
        private void LoadAllComboBox()
        {
        
            //计费分钟下拉列表框

            for (int i = 1; i < 60; i++)
            {
                // Offers start-up minute values 1 through 59; 60 is excluded by the loop bound.
                this.cmbMin.Items.Add(i);
            }

            // Default start-up minutes for a new rule; FillForm overwrites it with i_ktfz when
            // editing.
            this.cmbMin.Text = "10";
            if (m_flag)
            {
                this.Title = "新增计费规则";
                return;
            }

            // Edit mode with no model leaves the form at its new-rule defaults, with the default
            // title.
            if (m_jfgzModel == null)
            {
                return;
            }
            // A rule whose pk is 0 is shown read-only: the top grid, the file grid and the save
            // button are disabled.
            if (m_jfgzModel.pk == 0)
            {
                GridTop.IsEnabled = false;
                GridFile.IsEnabled = false;
                tzxButtonSave.IsEnabled = false;
            }

            Title = "编辑计费规则";
            // FillForm disables all five tabs, so it must run before the branch below, which
            // re-enables only the tab matching i_jfgz_type. For example, type 0 selects tab 1 and
            // re-enables only TabItemXiaoShi. A type outside 0–4 leaves every tab disabled.
            FillForm();

            if (m_jfgzModel.i_jfgz_type == 4)
            {
                //---编辑时间段规则
                tabControl.SelectedIndex = 0;
                // Each tab control gets the model, initialises itself, then fills from the model;
                // the same init-then-fill order is used on tabs 0 through 3.
                minRulesCtrl.EditJfgzModel = m_jfgzModel;
                //初始化
                minRulesCtrl.LoadInitialize();

                //填充页面
                minRulesCtrl.FillFormInfo();
                TabItemFenZhong.IsEnabled = true;
            }
            else if (m_jfgzModel.i_jfgz_type == 0)
            {
                //---编辑小时规则
                tabControl.SelectedIndex = 1;
                hourlyRate.EditJfgzModel = m_jfgzModel;
                //初始化
                hourlyRate.LoadInitialize();

                //填充页面
                hourlyRate.FillFormInfo();
                TabItemXiaoShi.IsEnabled = true;
            }
            else if (m_jfgzModel.i_jfgz_type == 1)
            {
                //---编辑段计费
                tabControl.SelectedIndex = 2;
                parcelRate.EditJfgzModel = m_jfgzModel;

                //初始化
                parcelRate.LoadInitialize();
                //填充页面
                parcelRate.FillFormInfo();
                TabItemBd.IsEnabled = true;
            }
            else if (m_jfgzModel.i_jfgz_type == 2)
            {
                //---编辑包场
                tabControl.SelectedIndex = 3;
                packetSessionUserControl.m_editJfgzModel = m_jfgzModel;

                //初始化
                packetSessionUserControl.LoadInitialize();
                //填充页面
                packetSessionUserControl.SetInfo();
                TabItemBC.IsEnabled = true;
            }
            else if (m_jfgzModel.i_jfgz_type == 3)
            {
                //---编辑分时段计费
                TabItemBSD.IsEnabled = true;
                // The three dayparting sub-mode buttons are locked while editing, so the stored
                // i_fsdjf_type can't be switched. Setting IsChecked below raises the Checked
                // handler, which shows that sub-mode's scroll viewer. Unlike the other tabs, these
                // controls get SetInfo without LoadInitialize.
                rdbDaypartingHourRules.IsEnabled = false;
                TzxRadioButtonFSDBD.IsEnabled = false;
                rdbDaypartingMinRules.IsEnabled = false;
                switch (m_jfgzModel.i_fsdjf_type)
                {
                    case 0:
                        {
                            tabControl.SelectedIndex = 4;
                            rdbDaypartingHourRules.IsChecked = true;
                            daypartingHourBucketCtrl.m_editJfgzModel = m_jfgzModel;
                            daypartingHourBucketCtrl.SetInfo();
                            break;
                        }
                    case 1:
                        {
                            tabControl.SelectedIndex = 4;
                            TzxRadioButtonFSDBD.IsChecked = true;
                            daypartingPacketBucketCtrl.m_editJfgzModel = m_jfgzModel;
                            daypartingPacketBucketCtrl.SetInfo();
                            break;
                        }
                    case 2:
                        {
                            tabControl.SelectedIndex = 4;
                            rdbDaypartingMinRules.IsChecked = true;
                            daypartingMinutesBucketCtrl.m_editJfgzModel = m_jfgzModel;
                            daypartingMinutesBucketCtrl.SetInfo();
                            break;
                        }
                }
            }
        }
        
        /// <summary>
        /// 填充表单
        /// </summary>
        private void FillForm()
        {
            //基本信息
            if (!m_flag)
            {
                if (m_jfgzModel != null)
                {
                    // Fields shared by every billing type. Convert.ToBoolean turns any non-zero
                    // flag into a ticked box, so 0 means unticked and 1 or 2 mean ticked.
                    this.txtRulesName.Text = m_jfgzModel.v_name;
                    this.cmbMin.Text = m_jfgzModel.i_ktfz.ToString();
                    this.txtMoney.Text = m_jfgzModel.f_ktfz_money.ToString();
                    this.checkBoxCapMoney.IsChecked = Convert.ToBoolean(m_jfgzModel.i_fyfd);
                    // Mirrors checkBoxCapMoney_Click so the cap amount is editable only when
                    // capping is on.
                    if (checkBoxCapMoney.IsChecked == true)
                    {
                        this.txtCapMoney.IsEnabled = true;
                    }
                    else
                    {
                        this.txtCapMoney.IsEnabled = false;
                    }
                    checkBoxMinimumCharge.IsChecked = Convert.ToBoolean(m_jfgzModel.i_xs_zdxf);//最低消费
                    this.txtCapMoney.Text = m_jfgzModel.f_fyfd_money.ToString();
                    checkBoxDiscount.IsChecked = Convert.ToBoolean(m_jfgzModel.i_jfgz_discount);
                    checkBoxKimsVolume.IsChecked = Convert.ToBoolean(m_jfgzModel.i_djj);
                    checkBoxMemberJF.IsChecked = Convert.ToBoolean(m_jfgzModel.i_hy_jf);
                    checkBoxHYBJ.IsChecked = Convert.ToBoolean(m_jfgzModel.i_hy_bjf);
                    checkBoxHYFWF.IsChecked = Convert.ToBoolean(m_jfgzModel.i_hy_fwf);
                    checkBoxFwfMinimumCharge.IsChecked = Convert.ToBoolean(m_jfgzModel.i_fwf_zdxf);
                    checkBoxFwfPausedNoBilling.IsChecked = Convert.ToBoolean(m_jfgzModel.i_fwf_ztsbjf);//暂停时间不记费
                    //计时秒表倒计时倒计时分钟数
                    comboBoxTzjfsc.Text = m_jfgzModel.i_ztjf_or_gbdk_fzs.ToString();
                    checkBoxHYFwfZs.IsChecked = Convert.ToBoolean(m_jfgzModel.i_hy_fwf_kyzs);//会员服务费开启状态赠送
                    checkBoxHYJsfZs.IsChecked = Convert.ToBoolean(m_jfgzModel.i_hy_jsf_kyzs);//会员技师费开启状态赠送
                    // All tabs are disabled here and LoadAllComboBox re-enables the one for this
                    // rule's type. This keeps an edit from moving a rule to a different billing
                    // type.
                    TabItemFenZhong.IsEnabled = false;
                    TabItemXiaoShi.IsEnabled = false;
                    TabItemBd.IsEnabled = false;
                    TabItemBSD.IsEnabled = false;
                    TabItemBC.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {

            //1、如果是修改，先删除会话期、超时收费、服务费或技师费
            if (!m_flag && m_jfgzModel != null)
            {
                // When editing, these three deletions by pk happen before the name checks and
                // before the type-specific save runs.
                TimeRulesManager.Instance.DeleteTimeSession(m_jfgzModel.pk);//删除会话期
                TimeRulesManager.Instance.DeleteTimeExceedBilling(m_jfgzModel.pk);//超时计费
                TimeRulesManager.Instance.DeleteTimeRulesFee(m_jfgzModel.pk);//撤销服务费或技师费
            }

            //0、判断是否填写了规则名称
            if (this.txtRulesName.Text.Trim() == string.Empty)
            {
                MessageBoxHelper.ShowInformationOk("规则名称不能为空！", "提示");
                return;
            }
            else
            {
                //存在相同的名称
                base_time_rules jfgzModelValue = TimeRulesManager.Instance.getJfgzModel(this.txtRulesName.Text.Trim());
                // A name match blocks only new rules. When editing, a match on the rule's own name
                // is expected and the lookup result is ignored.
                if (jfgzModelValue != null && m_flag)
                {
                    //存在相同的名称
                    MessageBoxHelper.ShowInformationOk("计费规则名称重复，请重新填写！", "提示");
                    return;
                }
            }


            // Stays false when the selected tab's save fails, when tab 4 has no sub-mode button
            // checked, or when the tab index is outside 0–4.
            bool ret = false;
            //2、按所选计费方式保存
            switch (tabControl.SelectedIndex)
            {
                case 0:
                    {
                        //时间段计费
                        minRulesCtrl.m_jfgzModel = this.GetJfgzModel();
                        // Each branch gives the control a fresh model of the shared fields, plus
                        // m_jfgzModel as the existing rule. m_jfgzModel is null for a new rule.
                        ret = minRulesCtrl.Save(m_jfgzModel);
                        break;
                    }

                case 1:
                    {
                        //小时计费
                        hourlyRate.m_jfgzModel = this.GetJfgzModel();
                        ret = hourlyRate.Save(m_jfgzModel);
                        break;
                    }
                case 2:
                    {
                        //段计费
                        parcelRate.m_jfgzModel = this.GetJfgzModel();
                        ret = parcelRate.Save(m_jfgzModel);
                        break;
                    }
                case 3:
                    {
                        //包场计费
                        packetSessionUserControl.m_jfgzModel = this.GetJfgzModel();
                        ret = packetSessionUserControl.getCourtTimeBucketCtrlValue(m_jfgzModel);
                        break;
                    }
                case 4:
                    {
                        //分时段计费
                        #region
                        if (rdbDaypartingHourRules.IsChecked == true)
                        {
                            daypartingHourBucketCtrl.m_jfgzModel = this.GetJfgzModel();
                            ret = daypartingHourBucketCtrl.getCourtTimeBucketCtrlValue(m_jfgzModel);
                        }
                        else if (TzxRadioButtonFSDBD.IsChecked == true)
                        {
                            daypartingPacketBucketCtrl.m_jfgzModel = this.GetJfgzModel();
                            ret = daypartingPacketBucketCtrl.Save(m_jfgzModel);
                        }
                        else if (rdbDaypartingMinRules.IsChecked == true)
                        {
                            daypartingMinutesBucketCtrl.m_jfgzModel = this.GetJfgzModel();
                            ret = daypartingMinutesBucketCtrl.Save(m_jfgzModel);
                        }
                        #endregion
                        break;
                    }
            }

            // Only a successful save notifies the web service and closes the window. On failure
            // the dialog stays open for correction.
            if (ret)
            {
                if (!m_flag)
                {
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateRulesInfo(this.txtRulesName.Text);
                }
                else
                {
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddRulesInfo(this.txtRulesName.Text);
                }
                base.Close();
            }
            // Reached after a failed save as well, so the flag marks a save attempt, not a
            // successful save.
            m_IsRefresh = true;



        }

        /// <summary>
        /// 获取计费规则模型
        /// </summary>
        /// <returns></returns>
        private base_time_rules GetJfgzModel()
        {
            base_time_rules jfgzModelModel = new base_time_rules();
            // Convert.ToInt32 throws FormatException if the start-up minutes text isn't an
            // integer. No handler in this method catches it.
            jfgzModelModel.i_ktfz = Convert.ToInt32(this.cmbMin.Text);
            jfgzModelModel.f_ktfz_money = this.txtMoney.InputValue;
            // IsChecked is a nullable bool. Convert.ToInt32 maps true to 1 and false to 0, and an
            // unset (null) value also becomes 0.
            jfgzModelModel.i_fyfd = Convert.ToInt32(this.checkBoxCapMoney.IsChecked);
            jfgzModelModel.v_name = this.txtRulesName.Text;
            jfgzModelModel.i_xs_zdxf = Convert.ToInt32(this.checkBoxMinimumCharge.IsChecked);
            // With capping off, f_fyfd_money is left at whatever a new base_time_rules holds, not
            // at the cap amount still shown in the box.
            if (checkBoxCapMoney.IsChecked == true)
            {
                jfgzModelModel.f_fyfd_money = this.txtCapMoney.InputValue;
            }
            jfgzModelModel.i_jfgz_discount = Convert.ToInt32(this.checkBoxDiscount.IsChecked);
            jfgzModelModel.i_hy_jf = Convert.ToInt32(this.checkBoxMemberJF.IsChecked);
            jfgzModelModel.i_djj = Convert.ToInt32(this.checkBoxKimsVolume.IsChecked);
            jfgzModelModel.i_hy_bjf = Convert.ToInt32(this.checkBoxHYBJ.IsChecked);
            jfgzModelModel.i_hy_fwf = Convert.ToInt32(this.checkBoxHYFWF.IsChecked);
            jfgzModelModel.i_fwf_zdxf = Convert.ToInt32(this.checkBoxFwfMinimumCharge.IsChecked);
            jfgzModelModel.i_fwf_ztsbjf = Convert.ToInt32(this.checkBoxFwfPausedNoBilling.IsChecked);
            jfgzModelModel.i_ztjf_or_gbdk_fzs = Convert.ToInt32(this.comboBoxTzjfsc.InputValue);
            jfgzModelModel.i_hy_fwf_kyzs = Convert.ToInt32(this.checkBoxHYFwfZs.IsChecked);//会员服务费开启状态赠送
            jfgzModelModel.i_hy_jsf_kyzs = Convert.ToInt32(this.checkBoxHYJsfZs.IsChecked);//会员技师费开启状态赠送

            // The timestamp is set to now on every save, edits included.
            jfgzModelModel.t_create_time = System.DateTime.Now;
            return jfgzModelModel;
        }

        /// <summary>
        /// 封顶金额勾选切换
        /// </summary>
        private void checkBoxCapMoney_Click(object sender, RoutedEventArgs e)
        {
            // Enables the cap amount box only while capping is ticked; an indeterminate state also
            // disables it.
            if (checkBoxCapMoney.IsChecked == true)
            {
                this.txtCapMoney.IsEnabled = true;
            }
            else
            {
                this.txtCapMoney.IsEnabled = false;
            }
        }

        /// <summary>
        /// 开启限时奖励提交方式
        /// </summary>
        private void XianShiJiangLiTiJiaoFangShi()
        {
            // The panel starts collapsed and is shown only when the current version is V2_1; every
            // other listed version, and any unlisted one, keeps it hidden.
            this.WrapPanelTzjfsc.Visibility = System.Windows.Visibility.Collapsed;
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.V2:
                    break;
                case SoftVersionType.V2_1:
                    WrapPanelTzjfsc.Visibility = System.Windows.Visibility.Visible;
                    break;
                case SoftVersionType.V2_2:
                    break;
                case SoftVersionType.V3:
                case SoftVersionType.V3_1:
                case SoftVersionType.V3_3:
                    break;
            }
        }
        #endregion


        #region 分时段计费
        /// <summary>
        /// 按小时收费
        /// </summary>
        private void rdbDaypartingHourRules_Checked(object sender, RoutedEventArgs e)
        {
            // The three Checked handlers map each sub-mode button to an index: 0 for hours, 1 for
            // segments, 2 for minutes.
            OpenDaypartingHourRules_Click(0);
        }

        /// <summary>
        /// 按段收费
        /// </summary>
        private void TzxRadioButtonFSDBD_Checked(object sender, RoutedEventArgs e)
        {
            OpenDaypartingHourRules_Click(1);
        }

        /// <summary>
        /// 按分钟收费
        /// </summary>
        private void rdbDaypartingMinRules_Checked(object sender, RoutedEventArgs e)
        {
            OpenDaypartingHourRules_Click(2);
        }

        /// <summary>
        /// 切换分时段计费方式
        /// </summary>
        private void OpenDaypartingHourRules_Click(int dex)
        {
            // Checked can fire while the XAML is still being loaded, before all three viewers
            // exist. In that case nothing is changed.
            if (ScrollViewerDaypartingHour == null || ScrollViewerDaypartingMinutes == null || ScrollViewerDaypartingPacket == null)
            { return; }
            // Exactly one of the three viewers is left visible for indices 0–2; any other index
            // changes nothing.
            switch (dex)
            {
                case 0:
                    this.ScrollViewerDaypartingHour.Visibility = Visibility.Visible;
                    this.ScrollViewerDaypartingMinutes.Visibility = Visibility.Collapsed;
                    this.ScrollViewerDaypartingPacket.Visibility = Visibility.Collapsed;

                    break;
                case 1:

                    this.ScrollViewerDaypartingHour.Visibility = Visibility.Collapsed;
                    this.ScrollViewerDaypartingMinutes.Visibility = Visibility.Collapsed;
                    this.ScrollViewerDaypartingPacket.Visibility = Visibility.Visible;

                    break;
                case 2:
                    this.ScrollViewerDaypartingHour.Visibility = Visibility.Collapsed;
                    this.ScrollViewerDaypartingMinutes.Visibility = Visibility.Visible;
                    this.ScrollViewerDaypartingPacket.Visibility = Visibility.Collapsed;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Presets the minutes box from the selected duration: index 0 gives 0, 1 gives 5, 2 gives
        /// 10 and 3 gives 15. Any other index, such as -1 when nothing is selected, leaves the text
        /// unchanged. The value reaches the model through comboBoxTzjfsc's InputValue in
        /// GetJfgzModel.
        /// </summary>
        private void TzxComboBoxLampDuration_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            switch (TzxComboBoxLampDuration.SelectedIndex)
            {
                case 0:
                    {
                        comboBoxTzjfsc.Text = "0";
                        break;
                    }
                case 1:
                    {
                        comboBoxTzjfsc.Text = "5";
                        break;
                    }
                case 2:
                    {
                        comboBoxTzjfsc.Text = "10";
                        break;
                    }
                case 3:
                    {
                        comboBoxTzjfsc.Text = "15";
                        break;
                    }
            }
        }
    }
}
