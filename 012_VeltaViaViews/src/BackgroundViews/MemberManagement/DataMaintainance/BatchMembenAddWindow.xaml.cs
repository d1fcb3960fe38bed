/*
 * Batch-creates member cards for a numeric card-number range, shows them in a grid, then saves
 * them in one database transaction or exports them to Excel. Loading fills the member-type list
 * and the default expiry date. The generate handler validates the range through
 * CheckInputValidation, then builds mem_data rows in Memberlist and matching mem_manage_operation
 * rows in operationList. Save and export both run off the UI thread and read those shared lists.
 * They report back through Dispatcher.BeginInvoke and the IsBusyVisibility flag, so a list must be
 * generated before either is useful.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Data;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.ParameterSetting;
namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// BatchMembenAddWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BatchMembenAddWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 会员列表
        /// </summary>
        List<mem_data> Memberlist = new List<mem_data>();

        /// <summary>
        /// One audit record per generated member, kept in step with Memberlist so both lists are
        /// bulk-inserted together on save.
        /// </summary>
        List<mem_manage_operation> operationList = new List<mem_manage_operation>();

        /// <summary>
        /// 会员类型编号
        /// </summary>
        public string lastMemberType_no = "";

        /// <summary>
        /// Upper bound on how many numbers a single generation may span, checked in
        /// CheckInputValidation (start 1 allows an end of at most 1000000).
        /// </summary>
        private int MaxAddNum = 1000000;
        /// <summary>
        /// Bound visibility of the busy indicator; the setter raises OnPropertyChanged so the UI
        /// updates, which is why background callbacks assign this property rather than the field.
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        private Visibility isBusyVisibility = System.Windows.Visibility.Collapsed;

        /// <summary>
        /// 构造
        /// </summary>
        public BatchMembenAddWindow()
        {
            InitializeComponent();
            isBusyVisibility = System.Windows.Visibility.Collapsed;
            // Binding to itself lets XAML bindings such as IsBusyVisibility resolve against this
            // window.
            this.DataContext = this;
        }
        /// <summary>
        /// 加载会员类型列表
        /// </summary>
        private void InitcbxMemberType()
        {
            try
            {
                List<mem_type> lxModelList = MemberProfileManager.Instance.GetAllLxModelList();
                if (lxModelList != null && lxModelList.Count > 0)
                {
                    // Only types with i_card_type 0 are offered, matching the i_card_type 0 given
                    // to every generated member.
                    lxModelList = lxModelList.Where(o => o.i_card_type == 0).ToList();
                    if (lxModelList != null && lxModelList.Count > 0)
                    {
                        cbxMemberType.ItemsSource = lxModelList;
                        cbxMemberType.DisplayMemberPath = "v_name";
                        cbxMemberType.SelectedValuePath = "v_no";
                        if (!string.IsNullOrEmpty(lastMemberType_no) && lxModelList.Where(o => o.v_no == lastMemberType_no).ToList().Count > 0)
                        {
                            this.cbxMemberType.SelectedValue = lastMemberType_no;
                        }
                        else
                        {
                            cbxMemberType.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        // Types exist but none has card type 0, so the window cannot generate
                        // anything and closes after the message.
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("会员类型不存在，请点击新增会员类型！", "提示");
                        this.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, since outer exceptions often only wrap
                // it.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载会员类型列表出错：" + message, ex);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.tbStartNum.Focus();
            //加载会员类型列表
            InitcbxMemberType();
            //事件
            cmbDate.SelectionChanged += new SelectionChangedEventHandler(ViewTool_SelectionChanged);
            // Default expiry is one year ahead, the same value as the first option of cmbDate.
            this.dtLimitDate.Text = DateTime.Now.AddYears(1).ToString();
        }


        /// <summary>
        /// Fills the four ref values for the generate loop; returns false after showing a message
        /// and focusing the offending box.
        /// </summary>
        private bool CheckInputValidation(ref int int_StartCardNo, ref int int_EndCardNo,
            ref int CodeLength, ref int maxValue)
        {
            bool bl_flag = true;
            if (string.IsNullOrEmpty(this.tbStartNum.InputValue.ToString()))
            {
                int_StartCardNo = 0;
            }
            int_StartCardNo = Convert.ToInt32(this.tbStartNum.InputValue.ToString());
            if (string.IsNullOrEmpty(this.tbEndNum.Text.Trim()))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入结束卡号！", "提示");
                this.tbEndNum.Focus();
                return false;
            }
            int_EndCardNo = Convert.ToInt32(this.tbEndNum.InputValue.ToString());
            string CardCodeLength = this.tbCarkIdCodeLength.Text.Trim();
            if (string.IsNullOrEmpty(CardCodeLength) || CardCodeLength == "0")
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入实体卡号码长度！", "提示");
                this.tbCarkIdCodeLength.Focus();
                return false;
            }
            // Rejects ranges spanning more than MaxAddNum numbers; start 5 allows end up to
            // 1000004.
            if (int_EndCardNo > int_StartCardNo + MaxAddNum - 1)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("一次最大仅能操作" + MaxAddNum + "张卡,可以通过多次操作", "提示");
                this.tbEndNum.Focus();
                return false;
            }
            CodeLength = Convert.ToInt32(this.tbCarkIdCodeLength.InputValue.ToString());
            // Largest number that fits in CodeLength digits, e.g. length 4 gives 9999; at 10 or
            // more digits ten nines would overflow Int32, so int.MaxValue is used.
            maxValue = CodeLength >= 10 ? int.MaxValue : Convert.ToInt32("".PadLeft(CodeLength, '9'));
            if (int_EndCardNo > maxValue)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("结束卡号超出实体卡号码长度!", "提示");
                this.tbCarkIdCodeLength.Focus();
                this.tbCarkIdCodeLength.SelectAll();
                return false;
            }
            return bl_flag;
        }

        private void rbnChuangjian_Click(object sender, RoutedEventArgs e)
        {
            // Clears the previous batch so the grid and the save only ever see the current range.
            Memberlist.Clear();
            DataGridMemInfo.ItemsSource = null;
            operationList.Clear();
            int int_StartCardNo = 0;
            int int_EndCardNo = 0;
            int CodeLength = 0;
            int maxValue = 0;
            bool validation = CheckInputValidation(ref int_StartCardNo, ref int_EndCardNo, ref CodeLength, ref maxValue);
            if (!validation) return;
            string cardPriFix = this.tbStartCode.Text.ToString();
            string cardPostFix = this.tbEndCode.Text.ToString();
            Dictionary<string, bool> dicZLAll = MemberProfileManager.Instance.getAllZLDic();
            int userPK = PublicVariables.CurrentUser.pk;
            string userName = PublicVariables.CurrentUser.v_name;
            string exitsCard = "";
            Random random = new Random();
            // Exclusion fragments are split on the ASCII comma; the TextChanged handler converts
            // full-width commas so they split too.
            string[] noExitsCodes = tbNoExitsCode.InputValue.ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            for (int num = int_StartCardNo; num <= int_EndCardNo; num++)
            {
                try
                {
                    string v_no = "";
                    string v_card_no = "";
                    string cardIdStr = num.ToString();
                    bool isNoExitCode = false;
                    // Substring match on the unpadded number: fragment "4" drops 4, 14 and 40 from
                    // the range.
                    foreach (string noExitCode in noExitsCodes)
                    {
                        if (cardIdStr.Contains(noExitCode))
                        {
                            isNoExitCode = true;
                            break;
                        }
                    }
                    if (isNoExitCode)
                    {
                        continue;
                    }
                    // Card number is prefix + number zero-padded to CodeLength + suffix; prefix
                    // "A", 42, length 6, suffix "B" gives "A000042B".
                    v_card_no = cardPriFix + num.ToString().PadLeft(CodeLength, '0') + cardPostFix;
                    if (this.rbtCardIdSame.IsChecked == true)
                    {
                        v_no = cardPriFix + num.ToString().PadLeft(CodeLength, '0') + cardPostFix;
                        // In the same-as-card mode the member number equals the card number,
                        // prefixed with the web system code when one is returned.
                        if (!string.IsNullOrEmpty(ObleTra.EvsaNo.WebSystemManager.Instance.getScode()))
                        {
                            v_no = ObleTra.EvsaNo.WebSystemManager.Instance.getScode() + v_no;
                        }
                    }
                    else
                    {
                        // Random mode appends an unpadded random value below nines of inputDigits
                        // length; 3 digits gives 0 to 998.
                        int iMax = Convert.ToInt32("".PadLeft((System.Int32)inputDigits.InputValue, '9'));
                        int randomPart = random.Next(0, iMax);
                        v_no = cardPriFix + num.ToString().PadLeft(CodeLength, '0') + cardPostFix + randomPart.ToString();
                    }
                    if (dicZLAll != null)
                    {
                        // Card numbers already in the existing dictionary are skipped; exitsCard
                        // keeps only the last one and serves as a flag for the message after the
                        // loop.
                        if (dicZLAll.ContainsKey(v_card_no))
                        {
                            exitsCard = v_card_no;
                            continue;
                        }
                    }
                    mem_data Mem = new mem_data();
                    Mem.v_no = v_no;
                    Mem.v_inlay_no = v_card_no;
                    Mem.v_card_no = v_card_no;
                    Mem.v_hy_lx_no = this.cbxMemberType.SelectedValue.ToString();
                    Mem.v_hy_lx_name = this.cbxMemberType.Text;
                    Mem.v_id_card = "";
                    Mem.i_sex = Convert.ToInt32(0);
                    Mem.i_status = Convert.ToInt32(0);
                    Mem.v_telephone = "";
                    Mem.v_mobile = "";
                    // Falls back to "imhere" followed by the card number when no default name is
                    // entered.
                    Mem.v_name = !string.IsNullOrEmpty(this.tbMemberDefaultName.InputValue.ToString()) ? this.tbMemberDefaultName.InputValue.ToString() : "imhere" + v_card_no;
                    Mem.i_card_status = Convert.ToInt32(1);
                    Mem.v_address = "";
                    Mem.i_operator_pk = userPK;
                    Mem.i_card_type = Convert.ToInt32(0);
                    Mem.v_operator_name = userName;
                    Mem.v_password = "";
                    Mem.v_password = "";
                    Mem.v_photo_data = null;
                    Mem.i_birthday_type = Convert.ToInt32(0);
                    Mem.t_create_time = DateTime.Now;
                    Mem.t_faka_time = DateTime.Now;
                    Mem.i_qyyxq = Convert.ToInt32(0);
                    if (this.cbxUseLimitEnable.IsChecked == true)
                    {
                        Mem.i_qyyxq = Convert.ToInt32(1);
                        Mem.t_youxiao_time = this.dtLimitDate.SelectedDate;
                        // Stores the chosen cmbDate index alongside the expiry date taken from the
                        // picker.
                        Mem.i_time_limit_type = this.cmbDate.SelectedIndex;
                    }
                    else
                    {
                        // Cards without a validity limit get the far-future date 9999-12-31 as
                        // their expiry.
                        Mem.t_youxiao_time = Convert.ToDateTime("9999-12-31");
                    }
                    string qiankuanStr = this.tbDebitNum.Text.Trim();
                    // Any non-empty value other than "0" enables credit, with the entered value as
                    // the credit ceiling.
                    if (!string.IsNullOrEmpty(qiankuanStr) && qiankuanStr != "0")
                    {
                        Mem.i_qiankuan = 1;
                        Mem.f_max_qk_money = tbDebitNum.InputValue;
                    }
                    else
                    {
                        Mem.i_qiankuan = 0;
                        Mem.f_max_qk_money = 0;
                    }
                    Mem.f_total_money = 0;
                    Mem.f_zs_money = 0;
                    Mem.f_sc_money = 0;
                    Mem.v_hy_lx_name = this.cbxMemberType.Text;
                    Mem.f_total_jifen = 0;
                    Mem.i_total_time = 0;
                    // The auto-send setting is read for each card; value 1 creates the card with
                    // status 2, anything else with status 1.
                    int isEnableAutoSend = GetMemberManagerParameter();
                    if (isEnableAutoSend == 1)
                    {
                        Mem.i_card_status = 2;
                    }
                    else
                    {
                        Mem.i_card_status = 1;
                    }

                    Memberlist.Add(Mem);
                    mem_manage_operation se = new mem_manage_operation();
                    se.v_hy_no = Mem.v_no;
                    se.v_operator_name = PublicVariables.CurrentUser.v_name;
                    se.i_operation_type = 13;
                    se.i_operator_pk = PublicVariables.CurrentUser.pk;
                    se.t_create_time = DateTime.Now;
                    se.v_mark = "批量生成临时卡操作";
                    operationList.Add(se);
                }
                catch {
                    continue;
                }
            }
            DataShow();
            if (!string.IsNullOrEmpty(exitsCard))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("批量生成已存在的会员卡,可以通过筛选卡号范围批量修改！", "提示");
            }
        }

        /// <summary>
        /// 获取会员管理参数
        /// </summary>
        /// <returns></returns>
        private int GetMemberManagerParameter()
        {
            int isEnableAutoSend = 0;
            try
            {
                // A missing key leaves 0; a non-numeric value throws inside the try and also
                // leaves 0.
                string isEnableAutoSendStr = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_create_auto_send);
                if (isEnableAutoSendStr != null)
                {
                    isEnableAutoSend = int.Parse(isEnableAutoSendStr);
                }
            }
            catch (Exception) { }
            return isEnableAutoSend;
        }
        /// <summary>
        /// Replaces full-width commas in tbNoExitsCode with ASCII commas, then puts the caret back
        /// at the end. The length is unchanged because one character replaces one.
        /// </summary>
        private void tbEndNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            int index = 0;
            if (this.tbNoExitsCode.Text.Trim().Contains("，"))
            {
                index = tbNoExitsCode.InputValue.ToString().Length;
                this.tbNoExitsCode.Text = tbNoExitsCode.InputValue.ToString().Replace("，", ",");
                this.tbNoExitsCode.Select(index, 0);
            }
        }

        private void btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            int userPK = PublicVariables.CurrentUser.pk;
            string exitsCard = "";
            // Asks for a target .xlsx file, then exports the current Memberlist there.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "Excel(.xlsx)(*.xlsx)|*.xlsx||";
            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            exitsCard = saveFileDialog.FileName;
            IsBusyVisibility = System.Windows.Visibility.Visible;
            List<mem_data> delList = Memberlist.ToList();
            MemberExportToExcel meeHandler = new MemberExportToExcel(VeltaVia.Modules.MemberManager.MemberManager.memberExportToExcel);
            // Runs the export on a thread-pool thread and passes the delegate itself as state, so
            // the callback can call EndInvoke on it.
            meeHandler.BeginInvoke(saveFileDialog.FileName, Memberlist, _deleteCallBack, meeHandler);

        }
        private void _deleteCallBack(IAsyncResult result)
        {
            // EndInvoke returns the export result and rethrows any exception raised during the
            // export, here on the pool thread.
            int returnCode = (result.AsyncState as MemberExportToExcel).EndInvoke(result);
            // UI changes must go through the Dispatcher because this callback runs off the UI
            // thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsBusyVisibility = System.Windows.Visibility.Collapsed;
                // Only a positive return counts as success; otherwise the busy indicator is hidden
                // with no message.
                if (returnCode > 0)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("已成功导出Excel。", "提示");
                    string message = string.Format("导出会员资料Excel");
                    SystemLogger.InsertLoggerToSystem("导出Excel", message, 0);
                }
            }));
        }

        private void cbxUseLimitEnable_Check(object sender, RoutedEventArgs e)
        {
            // Shows or hides the date picker in step with the checkbox state.
            if (this.cbxUseLimitEnable.IsChecked == true)
            {
                this.dtLimitDate.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.dtLimitDate.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        private void DataShow()
        {
            this.DataGridMemInfo.ItemsSource = Memberlist;
        }

        /// <summary>
        /// Saves the generated batch on a background thread. If uploading is allowed, the web
        /// upload happens first and may replace Memberlist through ref. A failed upload skips the
        /// local insert and the commit. Otherwise both lists are bulk-inserted and committed in one
        /// transaction, and any exception rolls back.
        /// </summary>
        private void save()
        {
            int isReturn = 0;
            string responseMessage = "";
            IsBusyVisibility = System.Windows.Visibility.Visible;
            Action process = new Action(() =>
            {
                try
                {
                using (var entity = new zenraren_vip_proEntitiesConn())
                {
                    using (var tran = entity.Database.BeginTransaction())
                    {
                        try
                        {
                            if (WebServiceManager.Instance.isAllowUpload())
                            {
                                bool isUpOk = WebServiceManager.Instance.batchAddWebMemberInfo(ref Memberlist, ref responseMessage);
                                if (!isUpOk)
                                {
                                    isReturn = 1;
                                }
                            }
                            if (isReturn == 0)
                            {
                                entity.BulkInsert(Memberlist);
                                entity.BulkInsert(operationList);
                                entity.SaveChanges();
                                // The per-card boss upload runs only when the regular upload is
                                // off, and before the commit, so an exception here rolls back the
                                // local insert.
                                if (!WebServiceManager.Instance.isAllowUpload() && WebServiceManager.Instance.isBossAllowUpload())
                                {
                                    foreach (var member in Memberlist)
                                    {
                                        WebServiceManager.Instance.addBossWebMemberInfo(member.v_card_no);
                                    }
                                }
                                tran.Commit();
                            }
                        }
                        catch (Exception ex)
                        {
                            tran.Rollback();
                            isReturn = 1;
                            responseMessage = ex.Message;
                        }
                    }
                }
                }
                catch (Exception ex)
                {
                    isReturn = 1;
                    responseMessage = ex.Message;
                }
                // Results are shown on the UI thread; on success Memberlist and the grid are
                // cleared, so saving again requires a new generation.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (isReturn == 0)
                    {
                        this.IsBusyVisibility = System.Windows.Visibility.Hidden;
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("批量添加成功！", "提示");
                        string message = string.Format("操作员：{0};操作员工号：{1}批量新增会员资料{2}个成功", PublicVariables.CurrentUser.v_name,
                            PublicVariables.CurrentUser.v_no, this.labMemName.Content);
                        SystemLogger.InsertLoggerToSystem("批量新增会员资料", message, 0);
                        this.Memberlist.Clear();
                        DataGridMemInfo.ItemsSource = null;
                    }
                    else
                    {
                        this.IsBusyVisibility = System.Windows.Visibility.Hidden;
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show(responseMessage, "提示");
                    }
                }));
            });
            new Action(process).BeginInvoke(null, null);
        }

        private void rbnQuchu_Click(object sender, RoutedEventArgs e)
        {
            // Saving needs a generated batch; an empty list shows a message instead of opening a
            // transaction.
            if (Memberlist == null || Memberlist.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有批量生成列表,不需要保存！", "提示");
                return;
            }
            save();
        }

        private void DataGridMemInfo_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based row number.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void cbxUseLimitEnable_Checked(object sender, RoutedEventArgs e)
        {
            if (this.cbxUseLimitEnable.IsChecked == true)
            {
                wrapPanelSelectDate.Visibility = System.Windows.Visibility.Visible;
                // The window grows by 30 when the date row appears and shrinks by 30 when it
                // hides, so this relies on check and uncheck alternating.
                this.Height = this.Height + 30;
            }
            else
            {
                this.wrapPanelSelectDate.Visibility = System.Windows.Visibility.Collapsed;
                this.Height = this.Height - 30;
            }
        }

        private void ViewTool_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 to 4 sets the expiry to 1 year, 6 months, 3 months, 1 month or 1 day from
            // now; other indices leave the date unchanged.
            switch (cmbDate.SelectedIndex)
            {
                case 0:
                    this.dtLimitDate.Text = DateTime.Now.AddYears(1).ToShortDateString();
                    break;
                case 1:
                    this.dtLimitDate.Text = DateTime.Now.AddMonths(6).ToShortDateString();
                    break;
                case 2:
                    this.dtLimitDate.Text = DateTime.Now.AddMonths(3).ToShortDateString();
                    break;
                case 3:
                    this.dtLimitDate.Text = DateTime.Now.AddMonths(1).ToShortDateString();
                    break;
                case 4:
                    this.dtLimitDate.Text = DateTime.Now.AddDays(1).ToShortDateString();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Signature used to run the Excel export asynchronously; the int result is treated as
        /// success when greater than zero.
        /// </summary>
        private delegate int MemberExportToExcel(string str, List<mem_data> memberList);
    }
}
