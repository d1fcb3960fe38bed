/*
 * Reissues a member card by moving an existing member record onto a new card number. The caller
 * sets m_hyMemberInfo before the window loads. Window_Loaded fills the read-only fields and, only
 * for card type 0, reads the inlay setting into m_strInlayCodeNumber. btnSave_Click checks that
 * the new card number and inlay number are unused and writes an IC card when the type is 1. It
 * then marks the old record with status 2, adds a record for the new card, moves time-limited item
 * rows to it, records the operation and pushes both card numbers to the web service.
 * ResponseKeyboardEvent uses lastDateTime and m_strInlayCodeNumber to clear the new card number
 * field between bursts of input.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    /// <summary>
    /// MemberReMakeCardWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberReMakeCardWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Member record being reissued. btnSave_Click reads its fields without a null check, so it
        /// must be set before saving.
        /// </summary>
        public GarviTro.mem_data m_hyMemberInfo;
        /// <summary>
        /// Time of the previous keystroke, which ResponseKeyboardEvent uses to measure the gap to
        /// the next key.
        /// </summary>
        private DateTime lastDateTime;
        /// <summary>
        /// 刻号类型
        /// </summary>
        public int m_strInlayCodeNumber;
        public MemberReMakeCardWindow()
        {
            this.m_hyMemberInfo = null;
            m_strInlayCodeNumber = 0;
            // Seeds the keystroke timer, so the first key's gap is measured from when the window
            // was built.
            lastDateTime = DateTime.Now;
            InitializeComponent();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void initData()
        {
            try
            {
                // With no member the fields stay empty and nothing is logged.
                if (this.m_hyMemberInfo == null)
                {
                    return;
                }

                this.tzxTextBoxExMemberCardNo.Text = this.m_hyMemberInfo.v_card_no;
                this.tzxTextBoxExMemberName.Text = this.m_hyMemberInfo.v_name;
                // Value throws when the nullable balance or points is null. The catch below then
                // logs the error, and the fields after the failing line keep their XAML contents.
                this.tzxTextBoxExMemberYuEr.Text = this.m_hyMemberInfo.f_total_money.Value.ToString("F2");
                this.tzxTextBoxExMemberJiFen.Text = this.m_hyMemberInfo.f_total_jifen.Value.ToString("F2");
                this.tzxTextBoxExMemberNameNewCard.Text = this.m_hyMemberInfo.v_name;
                this.tzxTextBoxExMemberYuErNewCard.Text = this.m_hyMemberInfo.f_total_money.Value.ToString("F2");
                this.tzxTextBoxExMemberJiFenNewCard.Text = this.m_hyMemberInfo.f_total_jifen.Value.ToString("F2");
                // The transfer amount defaults to the whole current balance.
                this.tzxTextBoxExTransferAmount.Text = this.m_hyMemberInfo.f_total_money.Value.ToString("F2");
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, because it usually names
                // the real cause.
                string sException = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "重发会员卡读取数据摄影异常" + sException, ex);
            }
        }

        private void Window_Loaded(object e, RoutedEventArgs i)
        {
            // Focus starts on the new card number box, so typed or scanned input lands there.
            this.tzxTextBoxMemberCardNoNewCard.Focus();

            initData();

            // Only magnetic-type members (type 0) read the inlay setting here.
            if (this.m_hyMemberInfo != null && this.m_hyMemberInfo.i_card_type == 0)
            {
                GetMemberOperateConfig();
            }
        }

        /// <summary>
        /// 确认转移卡
        /// 1、磁卡转磁卡
        /// 2、IC转IC卡
        /// 3、磁卡换IC卡
        /// </summary>
        private void btnSave_Click(object e, RoutedEventArgs i)
        {
            // An empty or whitespace-only number is refused after trimming.
            if (this.tzxTextBoxMemberCardNoNewCard.Text.Trim() == "")
            {
                MessageBoxHelper.TopAlertMsg("请输入新的会员卡号！");
                return;
            }

            // Any record already holding the new card number makes the number unavailable.
            GarviTro.mem_data model = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardNoModel(this.tzxTextBoxMemberCardNoNewCard.Text.Trim());

            if (model != null)
            {
                MessageBoxHelper.TopAlertMsg("新的会员卡号已经被其他会员使用，请重新输入！");
                return;
            }

            string no = null;
            //如果刻号存在则保存
            if (!string.IsNullOrEmpty(tzxTextBoxMemberInlayNoCard.Text))
            {
                no = tzxTextBoxMemberInlayNoCard.InputValue.ToString();

                var cmodel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardInlayNo(no);
                if (cmodel != null)
                {
                    MessageBoxHelper.TopAlertMsg("输入的刻号已使用，属于会员卡(" + cmodel.v_card_no + ")，请重新输入！");
                    return;
                }
            }

            //IC卡发卡
            if (this.m_hyMemberInfo.i_card_type == 1)
            {
                //发行IC卡
                QuaviNex.Device.MwrfCard.vipCardID = this.tzxTextBoxMemberCardNoNewCard.Text.Trim();
                QuaviNex.Device.MwrfCard.vipCardTypeName = this.m_hyMemberInfo.v_hy_lx_name;
                QuaviNex.Device.MwrfCard.vipLeaveSumMoney = this.m_hyMemberInfo.f_total_money.Value.ToString("F2");
                QuaviNex.Device.MwrfCard.vipLeaveZengSong = this.m_hyMemberInfo.f_zs_money.Value.ToString("F2");
                QuaviNex.Device.MwrfCard.vipUserName = this.m_hyMemberInfo.v_name;
                QuaviNex.Device.MwrfCard.vipUserPhone = this.m_hyMemberInfo.v_mobile;
                QuaviNex.Device.MwrfCard.vipCardKind = this.m_hyMemberInfo.i_card_type.ToString();
                QuaviNex.Device.MwrfCard.vipUseMoney = "0.00";
                //写卡发卡
                bool iRet = VeltaVia.Modules.DeviceInterface.ICCardFunction.MakeICCard();
                if (!iRet)
                {
                    MessageBoxHelper.TopAlertMsg("IC卡写卡失败，请重试！");
                    return;
                }
            }

            // oldModel refers to the same object as m_hyMemberInfo. That is why the inlay number,
            // mobile and old card number are captured first, before the updates below blank them.
            var oldModel = this.m_hyMemberInfo;
            var oldInlayNo = no;
            var oldMobile = this.m_hyMemberInfo.v_mobile;
            var oldCardNo = this.m_hyMemberInfo.v_card_no; //原卡号
            var oldMemberCardNo = this.tzxTextBoxMemberCardNoNewCard.Text.Trim();//新卡号
            // A non-empty system code is prefixed to the member number. For example, code "A1" and
            // card "8001" give v_no "A18001", while v_card_no keeps "8001".
            if (!string.IsNullOrEmpty(ObleTra.EvsaNo.WebSystemManager.Instance.getScode()))
            {
                oldMemberCardNo = ObleTra.EvsaNo.WebSystemManager.Instance.getScode() + oldMemberCardNo;
            }
            // Status change 7 with the reissue label. A false result stops here, before any member
            // record is modified.
            var ok = VeltaVia.Modules.MemberManager.MemberManager.IsUpdateMemberProfileStatus(this.m_hyMemberInfo,
                7, "补卡作业", oldMemberCardNo, this.tzxTextBoxMemberCardNoNewCard.Text.Trim(), oldInlayNo);
            if (!ok)
            {
                return;
            }

            //修改原资料
            this.m_hyMemberInfo.i_status = 2;
            // The old record is saved with status 2 and with its inlay number and mobile cleared,
            // so they stay free for the new record.
            this.m_hyMemberInfo.v_inlay_no = "";
            this.m_hyMemberInfo.v_mobile = "";
            this.m_hyMemberInfo.v_remark = string.Format("会员卡补卡成功，原卡:{0}，操作时间:{1}", this.tzxTextBoxMemberCardNoNewCard.Text.Trim(), DateTime.Now.ToShortDateString());
            GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.zlUpdate(this.m_hyMemberInfo);
            //添加新卡
            oldModel.pk = 0;
            // After zlUpdate, the same object is turned into the new card's record: pk reset to 0,
            // the captured inlay number and mobile restored, and status set to 0. zlAdd then
            // inserts it.
            oldModel.v_inlay_no = oldInlayNo;
            oldModel.v_mobile = oldMobile;
            oldModel.i_status = 0;
            // v_card_no still holds the old number here, because the next line replaces it.
            oldModel.v_remark = string.Format("会员卡补卡，原卡号: {0}，操作时间 {1}", this.m_hyMemberInfo.v_card_no, DateTime.Now.ToShortDateString());
            oldModel.v_card_no = this.tzxTextBoxMemberCardNoNewCard.Text.Trim();
            oldModel.v_no = oldMemberCardNo;

            // Null strings are replaced with empty ones before the record is inserted.
            if (oldModel.v_name == null)
            {
                oldModel.v_name = "";
            }
            if (oldModel.v_card_no == null)
            {
                oldModel.v_card_no = "";
            }
            if (oldModel.v_inlay_no == null)
            {
                oldModel.v_inlay_no = "";
            }
            if (oldModel.v_mobile == null)
            {
                oldModel.v_mobile = "";
            }
            if (oldModel.v_telephone == null)
            {
                oldModel.v_telephone = "";
            }
            if (oldModel.v_id_card == null)
            {
                oldModel.v_id_card = "";
            }
            if (oldModel.v_mobile == null)
            {
                oldModel.v_mobile = "";
            }

            GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.zlAdd(oldModel);

            //查找当前卡的所有限时数据
            List<GarviTro.mem_items_time_data> allHyLimitTimeModels = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemModelListItemsTimeData(this.tzxTextBoxExMemberCardNo.Text);
            if (allHyLimitTimeModels != null && allHyLimitTimeModels.Count > 0)
            {
                foreach (GarviTro.mem_items_time_data temp in allHyLimitTimeModels)
                {
                    temp.v_card_no = oldModel.v_card_no;
                    //原会员档案会员号
                    temp.v_hy_no = oldModel.v_no;
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateItemsTimeData(temp);
                }
            }

            // The operation record is written through its own context and committed with
            // SaveChanges. By now m_hyMemberInfo carries the new card's data.
            using (GarviTro.zenraren_vip_proEntitiesConn conn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                VeltaVia.Modules.MemberManager.MemberManager.Instance.addMemberOperatorRecord(
                    this.m_hyMemberInfo,
                    GarviTro.BLL.MemberManagement.MemberProfileManager.MemberOperationType.MemberOperationTypeReMakeCard,
                    conn,
                    0,
                    "补卡作业", 0, 0, 0, 0);

                conn.SaveChanges();
            }

            MessageBoxHelper.TopAlertMsg("会员补卡成功");

            // Saves the same object again with status 0, which now describes the new card record.
            this.m_hyMemberInfo.i_status = 0;
            GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.zlUpdate(this.m_hyMemberInfo);



            // Pushes both the retired card number and the new one so the web side reflects both
            // records.
            ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossWebMemberInfo(oldCardNo);
            ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossWebMemberInfo(oldModel.v_card_no);

            // The log line names the current operator, the operator's number, and the old and new
            // card numbers.
            string strMemberReMakeInfo = string.Format("操作人：{0}，工号：{1}，原卡号：{2}，新卡号：{3}"
                , VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name
                , VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no
                , oldCardNo, oldModel.v_card_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员补卡", strMemberReMakeInfo);

            // The window closes only after every step succeeds. Earlier returns leave it open for
            // another attempt.
            this.Close();
        }

        /// <summary>
        /// 响应键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResponseKeyboardEvent(object e, System.Windows.Input.KeyEventArgs i)
        {
            if (this.m_hyMemberInfo == null)
            {
                return;
            }

            // Clearing applies only to IC-type members and only when the inlay flag is 1.
            if (this.m_hyMemberInfo.i_card_type == 1)
            {
                if (m_strInlayCodeNumber == 1)
                {
                    DateTime nowTime = System.DateTime.Now;
                    // Keys less than 50 ms apart count as one burst. For example, keys at 0, 10
                    // and 20 ms keep the text, while a key at 300 ms clears the field so a new
                    // number starts from empty.
                    if (nowTime.Subtract(this.lastDateTime).TotalMilliseconds > 50)
                    {
                        this.tzxTextBoxMemberCardNoNewCard.Text = "";
                    }
                    lastDateTime = nowTime;
                }
            }
        }

        /// <summary>
        /// 读取刻号配置，确认是否刻号
        /// </summary>
        private void GetMemberOperateConfig()
        {
            // Reads the setting for the magnetic-card IC inlay number by its key.
            string str = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_magcard_number_ic_inlay_code);
            // A null setting keeps the current value. A non-numeric value makes int.Parse throw.
            if (str != null)
            {
                //获取刻号配置
                m_strInlayCodeNumber = int.Parse(str);
            }
        }
    }
}
