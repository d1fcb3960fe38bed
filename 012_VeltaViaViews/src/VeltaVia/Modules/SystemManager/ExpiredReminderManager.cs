/*
 * Checks the shop's registration data for a licensed service that expires within seven days and,
 * if one is found, shows ServiceReminderWindow as a modal dialog. If no service is close to
 * expiry, it queries the SMS balance and shows the same window with the balance when fewer than 10
 * remain. In both paths the SMSflag and ExpiryDate system parameters decide whether the window
 * appears. When SMSflag is "1", the window is shown only if ExpiryDate is empty or already past.
 * Each window is opened through Application.Current.Dispatcher.Invoke, so it runs on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaviNex.Common;
using VeltaVia.Views.BackgroundViews.MainView;

namespace VeltaVia.Modules.SystemManager
{
    /// <summary>
    /// 服务到期提醒
    /// </summary>
    public class ExpiredReminderManager
    {
        /// <summary>
        /// 服务到期提醒
        /// </summary>
        public static void ExpiredReminder()
        {
            // With no shop record, the check ends here and no reminder is shown.
            var reg = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
            if (reg != null)
            {
                var regCode = reg.v_reg_code;
                // The decoded registration code is JSON text. An empty result, or the literal
                // compared below, ends the check without any reminder.
                var regCodeDe= QuaviNex.Common.CEncoder.Decode(regCode);
                if (string.IsNullOrEmpty(regCodeDe)|| regCodeDe== "红小胖")
                {
                    return;
                }
                // The licensed services sit under the "fwinfolist" property. If it is missing, the
                // reminder is skipped.
                var jObjOut = (JObject)JsonConvert.DeserializeObject(regCodeDe);
                if (jObjOut == null || jObjOut["fwinfolist"] == null)
                {
                    return;
                }
                var fwInfolistStr = jObjOut["fwinfolist"].ToString();
                // 授权信息
                var fwInfolist = QuaviNex.Common.JsonHelper.FromJson<List<ShopOpenFwInfo>>(fwInfolistStr);

                if (fwInfolist == null || fwInfolist.Count==0)
                {
                    return;
                }
                // Entries whose fwType is "短信通知" are left out of the expiry search.
                fwInfolist = fwInfolist.Where(e => e.fwType != "短信通知").ToList();
                // Picks the first service whose status is "1" or "试用" and whose outDate is set. It
                // matches once today reaches seven days before outDate. For example, an outDate on
                // the 20th matches from the 13th onward, and it still matches after the 20th.
                var yuefeiInfo = fwInfolist.FirstOrDefault(e =>
                {
                    if (e.status=="1" || e.status=="试用")
                    {
                        if (e.outDate != null)
                        {
                            var time = (GarviTro.Common.DataExtensions.StringTimeStampToDateTime(e.outDate)).AddDays(-7);
                            return time.Date <= DateTime.Today;
                        }
                    }
                    return false;
                });
                if (yuefeiInfo !=null)
                {
                    // These two system parameters can hold the reminder back; they are read again
                    // in the balance callback.
                    var SMSflag= ElmeVia.Modules.ParameterSetting.SystemParameterSetting.GetSystemParameterSettingForKey("SMSflag");
                    var expiryDate = ElmeVia.Modules.ParameterSetting.SystemParameterSetting.GetSystemParameterSettingForKey("ExpiryDate");
                    // Any SMSflag other than "1", including empty, shows the reminder on every
                    // call.
                    if (SMSflag!="1")
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ServiceReminderWindow w = new ServiceReminderWindow();
                            w.ShowDialog();
                        });
                        return;
                    }
                    else
                    {
                        // Even with SMSflag "1", an empty ExpiryDate still shows the reminder.
                        if (string.IsNullOrEmpty(expiryDate))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                ServiceReminderWindow w = new ServiceReminderWindow();
                                w.ShowDialog();
                            });
                            return;
                        }
                        // The comparison uses dates only. The reminder appears only when today is
                        // strictly after ExpiryDate, so on that day itself nothing is shown. An
                        // ExpiryDate that DateTime.Parse cannot read throws out of this method.
                        var dddd = DateTime.Today;
                        var time = DateTime.Parse(expiryDate);
                        var time1 = (time).Date;
                        if (SMSflag== "1" &&  dddd > time1)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                ServiceReminderWindow w = new ServiceReminderWindow();
                                w.ShowDialog();
                            });
                        }
                        else
                        {
                            return;
                        }

                    }
                    
                }
                else
                {
                    // The balance is queried only when both the account and the password are set.
                    // The result comes back later through QuerySMSBalanceCallBack.
                    var jxtsmsAccount1 = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.v_member_jxt_sms_account);
                    var jxtsmsPassword1 = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.v_member_jxt_sms_password);

                    if (!string.IsNullOrEmpty(jxtsmsAccount1) && !string.IsNullOrEmpty(jxtsmsPassword1))
                    {
                        ElmeVia.Modules.SMSFunction.SMSFunctionManager.QuerySMSBalance(jxtsmsAccount1, jxtsmsPassword1, QuerySMSBalanceCallBack);
                    }

                }
            }
        }

        private delegate void QuerySMSBalanceCallBackHandler(bool bSuccess, ElmeVia.Modules.SMSFunction.SMSHttpAPI.SmsHttpAPIRespondResult sendSMSInfoResult);
        /// <summary>
        /// The callback may arrive off the UI thread, so it forwards its arguments through the
        /// dispatcher before touching any window.
        /// </summary>
        private static void QuerySMSBalanceCallBack(bool bSuccess, ElmeVia.Modules.SMSFunction.SMSHttpAPI.SmsHttpAPIRespondResult sendSMSInfoResult)
        {
            Application.Current.Dispatcher.Invoke(new QuerySMSBalanceCallBackHandler(QuerySMSBalanceCallBackDispatcherInvoke), new object[] { bSuccess, sendSMSInfoResult });
        }
        private static void QuerySMSBalanceCallBackDispatcherInvoke(bool bSuccess, ElmeVia.Modules.SMSFunction.SMSHttpAPI.SmsHttpAPIRespondResult sendSMSInfoResult)
        {
            // A failed query shows nothing.
            if (bSuccess)
            {
                // The balance text is converted to a decimal. For example, "8.5" gives 8.5, which
                // is below 10 and leads to a reminder; "10" does not.
                var strBalanceInquiry = GarviTro.Common.DataExtensions.ConvertStringToDecimal(sendSMSInfoResult.strBalanceInquiry);
                if (strBalanceInquiry < 10)
                {
                    var SMSflag = ElmeVia.Modules.ParameterSetting.SystemParameterSetting.GetSystemParameterSettingForKey("SMSflag");
                    if (SMSflag!="1")
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            var ser = new ServiceReminderWindow();
                            // isFlag and strBalanceInquiry tell the window that this reminder is
                            // about the SMS balance rather than a service expiry.
                            ser.strBalanceInquiry = strBalanceInquiry;
                            ser.isFlag = true;
                             ser.ShowDialog();
                        });
                    }
                    else
                    {
                        // These are the same SMSflag and ExpiryDate rules as in ExpiredReminder:
                        // show when the date is empty or strictly past.
                        var expiryDate = ElmeVia.Modules.ParameterSetting.SystemParameterSetting.GetSystemParameterSettingForKey("ExpiryDate");
                        if (string.IsNullOrEmpty(expiryDate))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                var ser = new ServiceReminderWindow();
                                ser.strBalanceInquiry = strBalanceInquiry;
                                ser.isFlag = true;
                                ser.ShowDialog();
                            });
                            return;
                        }
                        var dddd = DateTime.Today;
                        var time = DateTime.Parse(expiryDate);
                        var time1 = (time).Date;
                        if (SMSflag== "1" &&   dddd > time1)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                var ser = new ServiceReminderWindow();
                                ser.strBalanceInquiry = strBalanceInquiry;
                                ser.isFlag = true;
                                ser.ShowDialog();
                            });
                        }
                    }
                }
            }
        }
    }
}
