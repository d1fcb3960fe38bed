/*
 * Lets a user enter a store's base payment settings and saves them as the store's
 * zenraren_pay_basic_setting record. The settings are a merchant number, a terminal id, and an
 * access token kept in v_lp_no. On load the window looks up the store from this machine's MAC
 * address and fills the fields from the stored record. With registration info present, a
 * configured paycode is kept in strBarcode and shown as a locked merchant number. The save button
 * validates the fields, then saves directly when strBarcode is set, or first queries the merchant
 * online and saves only if the asynchronous result reports success. Saving writes the record,
 * pushes it upstream, writes a system log entry and closes the window.
 */
using System;
using System.Windows;
using FenteTia.Template;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment
{
    /// <summary>
    /// TzxPaymentInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TzxPaymentInfoWindow : WindowBase
    {
        /// <summary>
        /// 授权码，不为空，代表使用此授权码进行授权
        /// </summary>
        string strBarcode = "";

        public TzxPaymentInfoWindow()
        {
            InitializeComponent();
        }

        // 窗口加载
        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            // 当前门店
            string curSiteNo = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            // 支付参数
            GarviTro.zenraren_pay_basic_setting tzx_Pay_Basic_Mdl = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getJCSJModel(curSiteNo);
            // 有数据
            if (tzx_Pay_Basic_Mdl != null)
            {
                // Without a stored record for this site, the three fields keep their initial
                // content.
                labelDotMerchantNoValue.Text = tzx_Pay_Basic_Mdl.v_merchant_no;
                labelDotTerminalNumberValue.Text = tzx_Pay_Basic_Mdl.v_terminal_id;
                // The access token field maps to v_lp_no, the same column HandleMerchantInfo
                // writes it back to.
                labelDotAccessTokenValue.Text = tzx_Pay_Basic_Mdl.v_lp_no;
            }

            // 如果有注册信息
            if (PublicVariables.CurrentLicenseData.SoftRegInfo != null)
            {
                // 免密支付中查询出的数据
                string codeTemp = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.xtszGetModelValue(ElmeVia.Modules.ParameterSetting.SystemParameterSetting.i_enabled_payment_platform_paycode, "");

                // A null result leaves strBarcode at its initial value.
                if (codeTemp != null)
                {
                    strBarcode = codeTemp;
                }

                // 有数据
                if (!string.IsNullOrEmpty(strBarcode))
                {
                    // 设置为不可写
                    labelDotMerchantNoValue.IsEnabled = false;
                    // The stored merchant number is replaced by the paycode and the field is
                    // locked, so the saved merchant number will be this code.
                    labelDotMerchantNoValue.Text = strBarcode;
                }
            }

            labelDotMerchantNoValue.Focus();
        }

        /// <summary>
        /// 测试商户信息
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // 如果有注册信息
            if (PublicVariables.CurrentLicenseData.SoftRegInfo != null)
            {
                // count stays 0 when the platform-setting parameter is missing or empty, which
                // lets the limit check below pass.
                int count = 0;
                // 免密支付中查询出的数据
                string payment_platform_setting = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.xtszGetModelValue(ElmeVia.Modules.ParameterSetting.SystemParameterSetting.i_enabled_payment_platform_setting, "");
                if (!string.IsNullOrEmpty(payment_platform_setting))
                {
                    count = int.Parse(payment_platform_setting);
                }


                // Above one the click ends with the TMC118 message, with no validation or save;
                // e.g. a setting of "2" gives count 2 and is blocked, while "1" continues.
                if (count > 1)
                {
                    MessageBoxHelper.ShowMessageBox(Constants.TMC118, Constants.HINT_TITLE);
                }
                else
                {

                    // 商户号为空
                    if (labelDotMerchantNoValue.IsEmptyValue)
                    {
                        MessageBoxHelper.ShowMessageBox(Constants.TMC102, Constants.HINT_TITLE);
                    }
                    // 终端号为空
                    else if (labelDotTerminalNumberValue.IsEmptyValue)
                    {
                        MessageBoxHelper.ShowMessageBox(Constants.TMC103, Constants.HINT_TITLE);
                    }
                    // 访问令牌为空
                    else if (labelDotAccessTokenValue.IsEmptyValue)
                    {
                        MessageBoxHelper.ShowMessageBox(Constants.TMC104, Constants.HINT_TITLE);
                    }
                    // 数据正确
                    else
                    {
                        // 商户号赋值
                        string strMerchantNo = labelDotMerchantNoValue.Text.Trim();
                        // 商户操作员Id,随机生成一个区分此商户操作员的Id
                        string merchantOperatorId = Guid.NewGuid().ToString("N");

                        // The mask is hidden in the query callback on the online path; on the
                        // direct path HandleMerchantInfo closes the window instead.
                        loadingMaskWaiting.Visibility = Visibility.Visible;
                        // 如果有授权码进入
                        if (!string.IsNullOrEmpty(strBarcode))
                        {
                            // 处理商户信息
                            HandleMerchantInfo();
                        }
                        else
                        {
                            // 商户信息查询
                            BelleRa.OnlinePaymentManager.QueryMerchants("your-partner-id", merchantOperatorId, strMerchantNo, "your-partner-key", OnlinePaymentMerchantsQueryResultDelegate, BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei);
                        }
                    }
                }
            }
            else
            {
                // 商户号为空
                if (labelDotMerchantNoValue.IsEmptyValue)
                {
                    // Without registration info, the same field checks and the same choice between
                    // direct save and online query run, but there is no platform-count limit.
                    MessageBoxHelper.ShowMessageBox(Constants.TMC102, Constants.HINT_TITLE);
                }
                // 终端号为空
                else if (labelDotTerminalNumberValue.IsEmptyValue)
                {
                    MessageBoxHelper.ShowMessageBox(Constants.TMC103, Constants.HINT_TITLE);
                }
                // 访问令牌为空
                else if (labelDotAccessTokenValue.IsEmptyValue)
                {
                    MessageBoxHelper.ShowMessageBox(Constants.TMC104, Constants.HINT_TITLE);
                }
                // 数据正确
                else
                {
                    // 商户号赋值
                    string strMerchantNo = labelDotMerchantNoValue.Text.Trim();
                    // 商户操作员Id,随机生成一个区分此商户操作员的Id
                    string merchantOperatorId = Guid.NewGuid().ToString("N");

                    // The mask covers the window until the query callback hides it or the direct
                    // save closes the window.
                    loadingMaskWaiting.Visibility = Visibility.Visible;
                    // 如果有授权码进入
                    if (!string.IsNullOrEmpty(strBarcode))
                    {
                        // 处理商户信息
                        HandleMerchantInfo();
                    }
                    else
                    {
                        // 商户信息查询
                        BelleRa.OnlinePaymentManager.QueryMerchants("your-partner-id", merchantOperatorId, strMerchantNo, "your-partner-key", OnlinePaymentMerchantsQueryResultDelegate, BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei);
                    }                    
                }
            }
        }

        /// <summary>
        /// Values are re-read from the fields rather than passed in, so on the online path what
        /// gets saved is the content of the boxes when the callback runs.
        /// </summary>
        private void HandleMerchantInfo()
        {
            // Values are trimmed, so surrounding spaces are never stored.
            string strMerchantNo = labelDotMerchantNoValue.Text.Trim();
            string strOperatorNo = labelDotTerminalNumberValue.Text.Trim();            
            string strAccessToken = labelDotAccessTokenValue.Text.Trim();

            // 当前门店
            string curSiteNo = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

            // isAdd records whether the site had no record, choosing between the add and update
            // calls below.
            bool isAdd = false;
            // 将支付信息插入数据库
            GarviTro.zenraren_pay_basic_setting tzx_Pay_Basic_Mdl = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getJCSJModel(curSiteNo);
            if (tzx_Pay_Basic_Mdl == null)
            {
                tzx_Pay_Basic_Mdl = new GarviTro.zenraren_pay_basic_setting();
                // 添加
                isAdd = true;
            }

            // 支付平台
            tzx_Pay_Basic_Mdl.i_pt_type = ((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei);
            // Operator and creation time are overwritten on each save, including updates of an
            // existing record.
            tzx_Pay_Basic_Mdl.i_operator_pk = PublicVariables.CurrentUser.pk;
            tzx_Pay_Basic_Mdl.t_create_time = DateTime.Now;
            tzx_Pay_Basic_Mdl.v_operator_name = PublicVariables.CurrentUser.v_name;
            tzx_Pay_Basic_Mdl.v_merchant_no = strMerchantNo;
            tzx_Pay_Basic_Mdl.v_terminal_id = strOperatorNo;
            tzx_Pay_Basic_Mdl.v_lp_no = strAccessToken;
            tzx_Pay_Basic_Mdl.v_mac = curSiteNo;

            // 看情况更新和插入
            if (isAdd)
            {
                // A new record is inserted only when the site-number lookup above returned null.
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.AddPayBasicSetting(tzx_Pay_Basic_Mdl);
            }
            else
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdatePayBasicSetting(tzx_Pay_Basic_Mdl);
            }

            // 上传基础授权到中间层数据库            
            ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBaseZenrarenPayXzf(curSiteNo);

            // 通知数据被修改
            LogHelper.TblObjectIsModifiedSendEamil();

            // 操作成功
            string strLogInfo = string.Format(Constants.TMC105, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, labelDotMerchantNoValue.Text.Trim());
            // The log text is formatted from the current user's name and number and the merchant
            // number, then stored with log type TMC101.
            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.TMC101, strLogInfo, 0);

            // Closing ends the window after any successful save, and the loading mask is not
            // hidden first.
            this.Close();
        }

        /// <summary>
        /// 商户信息查询返回
        /// </summary>
        /// <param name="merchantsQueryResultInfo">商户信息查询结果对象</param>
        public void OnlinePaymentMerchantsQueryResultDelegate(BelleRa.DelegateModel.MerchantsQueryResult merchantsQueryResultInfo)
        {
            // Result code and message are logged before switching threads, so every query result
            // is recorded whatever its outcome.
            QuaviNex.Log.LogHelper.WriteInfoLog(this.GetType(), "在线支付信息查询返回: ResultCode=" + merchantsQueryResultInfo.result_code + ",ReturnMsg=" + merchantsQueryResultInfo.return_msg);

            // Dispatcher方式执行           
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The work is queued through the window's Dispatcher so the mask and dialogs are
                // touched on its UI thread; the mask is hidden for both outcomes.
                loadingMaskWaiting.Visibility = Visibility.Hidden;
                // Success saves and closes the window; on failure the platform's return_msg is
                // shown and the window stays open for another try.
                if (merchantsQueryResultInfo.is_query_success)
                {
                    // 处理商户信息
                    HandleMerchantInfo();
                }
                else
                {
                    // 操作失败
                    MessageBoxHelper.ShowMessageBox(merchantsQueryResultInfo.return_msg, Constants.HINT_TITLE);
                }
            }));
        }
    }
}
