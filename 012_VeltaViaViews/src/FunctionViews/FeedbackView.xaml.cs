/*
 * Gathers user feedback from category checkboxes, a text box and a phone field, adds software type
 * and version, an OS label, agent, client station and shop registration data from shared static
 * state, and submits it through the cloud connection manager. Checks run in order: a ticked Other
 * box requires text, no ticked category with placeholder text is rejected, and when no shop record
 * is returned the phone must be 11 characters starting with 1. The returned message is always
 * shown, and the window closes only on success.
 */
using GarviTro;
using GarviTro.BLL.SystemManagement;
using System;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Core;
using FenteTia.MessageBoxs;
using FenteTia.Template;

namespace VeltaVia.Views.FunctionViews
{
    /// <summary>
    /// FeedbackView.xaml 的交互逻辑
    /// </summary>
    public partial class FeedbackView : WindowBase
    {
        public FeedbackView()
        {
            InitializeComponent();
        }

        #region ********↓↓↓↓↓↓↓事件区域↓↓↓↓↓↓↓********
        /// <summary>
        /// 提交按钮的点击事件(反馈到TZX数据云)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            #region 获取反馈类型
            string contentType = "";
            string content = "";

            // Each ticked box appends its content plus a semicolon, e.g. UI and Other ticked give
            // "uiLabel;otherLabel;"; a null Content adds just ";".
            if (ckbUI.IsChecked == true)
            {
                contentType += ckbUI.Content?.ToString()+";";
            }

            if (ckbOperate.IsChecked == true)
            {
                contentType += ckbOperate.Content?.ToString()+";";
            }

            if (ckbFunction.IsChecked == true)
            {
                contentType += ckbFunction.Content?.ToString() + ";";
            }
            content = txbContent.Text;
            // Other is the only category that demands text, tested with IsNullOrEmpty on the raw
            // Text.
            if (ckbOther.IsChecked == true)
            {
                contentType += ckbOther.Content?.ToString() + ";";
                if (string.IsNullOrEmpty(content))
                {
                    MessageBoxHelper.ShowHintNoCancle("请输入您反馈的意见或建议！");
                    txbContent.Focus();
                    return;
                }
            }
            #endregion

            #region 检测反馈意见

            // Rejects only when no category is ticked and the text still equals the placeholder.
            if (string.IsNullOrEmpty(contentType) && content == txbContent.PlaceHolder)
            {
                MessageBoxHelper.ShowHintNoCancle("请输入您反馈的意见或建议！");
                txbContent.Focus();
                return;
            }
            #endregion

            #region 准备收集本机资料上传云端
            UserFeedbackModel ufbInfo = new UserFeedbackModel();
            ufbInfo.softType = PublicVariables.CurrentSoftType;
            ufbInfo.softVersion = PublicVariables.CurrentVersionNumberStr;

            #region 收集系统和电脑信息
            ufbInfo.computerSys = GetComputerSystem();
            ufbInfo.content = content;
            ufbInfo.contentType = contentType;
            // Trimmed here, so the phone checks below and the uploaded value both ignore
            // surrounding spaces.
            ufbInfo.fbPhone = txbTelphone.InputValue.Trim();
            #endregion

            #region 收集代理商信息
            // Agent fields stay unset when no agent info is held; the same applies to the station
            // fields below.
            if (PublicVariables.CurrentAgentInfo != null)
            {
                ufbInfo.dealerName = PublicVariables.CurrentAgentInfo.AgentName;
                ufbInfo.dealerPhone = PublicVariables.CurrentAgentInfo.AgentTelphone;
            }

            #endregion

            #region 收集终端信息
            if (PublicVariables.CurrentClientStation != null)
            {
                ufbInfo.ipAddress = PublicVariables.CurrentClientStation.IpAddress;
                ufbInfo.macAddress = PublicVariables.CurrentClientStation.ClientMAC;
            }
            #endregion
            #region 获取门店注册信息
            sys_shop_reg_info shop = SoftShopManagement.Instance.GetShopInfoModel();
            if (shop != null)
            {
                ufbInfo.scode = shop.v_shop_no;
                ufbInfo.shopPhone = shop.v_shop_telphone;
                ufbInfo.shopName = shop.v_shop_name;
                ufbInfo.detailAddress = shop.v_shop_address;
                // Splits on ';' dropping empty parts, e.g. "A;B;;C" gives A, B, C, filling sheng,
                // shi and xian in that order; any other count leaves all three unset.
                string[] shopArea = shop.v_shop_area.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (shopArea != null && shopArea.Length == 3)
                {
                    ufbInfo.sheng = shopArea[0];
                    ufbInfo.shi = shopArea[1];
                    ufbInfo.xian = shopArea[2];
                }
            }
            else
            {
                #region 单机模式需要检查手机号码, 并进行格式限制
                // Phone checks run only when no shop record exists; with a record, an empty phone
                // is accepted.
                if (string.IsNullOrEmpty(ufbInfo.fbPhone))
                {
                    MessageBoxHelper.ShowHintNoCancle("请输入您的手机号码！");
                    txbTelphone.Focus();
                    return;
                }
                else if (!ufbInfo.fbPhone.StartsWith("1") || ufbInfo.fbPhone.Length != 11)
                {
                    MessageBoxHelper.ShowHintNoCancle("您当前输入手机号码不正确, 请重新输入！");
                    txbTelphone.SelectAll();
                    txbTelphone.Focus();
                    return;
                }
                #endregion
            }
            #endregion

            #endregion

            #region 提交用户反馈到TZX云端数据库
            string msg = "";
            // msg comes back through the out parameter and is shown either way; on failure the
            // window stays open so the user can resubmit.
            var isSuccess = ZenrarenCloudConnectionManager.SubmitUserFeedbackToZenrarenCloud(ufbInfo, out msg);
            MessageBoxHelper.ShowHintNoCancle(msg);
            if (isSuccess) { Close(); }
            #endregion

        }

        #endregion

        /// <summary>
        /// 获取操作系统名称
        /// </summary>
        /// <returns></returns>
        private string GetComputerSystem()
        {
            string computerSys;
            // Builds "major.minor" from the OS version, e.g. major 6 and minor 2 give "6.2".
            string systemVersion = Environment.OSVersion.Version.Major.ToString() + "." + Environment.OSVersion.Version.Minor.ToString();
            // Only "6.2" gets its own label; "6.3" and every other version get the same label as
            // the default branch.
            switch (systemVersion)
            {
                case "6.2":
                    computerSys = "Windows 8";
                    break;
                case "6.3":
                    computerSys = "Windows 10";
                    break;
                default:
                    computerSys = "Windows 10";
                    break;

            }
            return computerSys;
        }
    }
}
