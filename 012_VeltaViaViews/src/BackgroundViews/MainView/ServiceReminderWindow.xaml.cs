/*
 * Shows a store's service-expiry list. On load, the window decodes the store's registration code
 * into JSON and turns each started service entry into a ShopOpenFwModel row in ShopOpenFwList. It
 * also collects the names of services within seven days of expiry into a reminder text. An
 * SMS-balance row comes either from strBalanceInquiry, when the caller sets isFlag before the
 * window loads, or later from an asynchronous balance query whose callback adds it on the UI
 * thread. The save button stores the checkbox choice and a next-reminder date three days ahead,
 * then closes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Common;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SMSFunction;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MainView
{
    /// <summary>
    /// 服务到期提醒窗体
    /// </summary>
    public partial class ServiceReminderWindow : WindowBase
    {
        /// <summary>
        /// Comma-separated names of services to remind about; both Window_Loaded and
        /// FinishJXTSMSBalance append to it.
        /// </summary>
        private string strRemind = "";
        /// <summary>
        /// 窗口集合
        /// </summary>
        private ObservableCollection<ShopOpenFwModel> _ShopOpenFwList = new ObservableCollection<ShopOpenFwModel>();
        public ObservableCollection<ShopOpenFwModel> ShopOpenFwList
        {
            get { return _ShopOpenFwList; }
            // Replacing the whole collection notifies bindings here, while Add and Clear notify
            // through the ObservableCollection itself.
            set { _ShopOpenFwList = value; OnPropertyChanged("ShopOpenFwList"); }
        }

        /// <summary>
        /// 金信通余额
        /// </summary>
        public decimal strBalanceInquiry = 0;

        /// <summary>
        /// When true, the caller supplies the SMS balance through strBalanceInquiry and no online
        /// query is made, so it must be set before the window loads.
        /// </summary>
        public bool isFlag = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ServiceReminderWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载数据
        /// 1、查询当前门店服务情况
        /// 2、拼装
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //1、清理数据
            ShopOpenFwList.Clear();

            //数据库获取授权信息
            var shopInfo = SoftShopManagement.Instance.GetShopInfoModel();//门店授权注册信息
            // With no store info the list stays empty and txtRemind is left untouched.
            if (shopInfo == null)
                return;

            try
            {
                //注册码
                var regCode = shopInfo.v_reg_code;
           
                // An empty result, or the payload holding a single empty ShopOpenFwInfo object, is
                // treated as not authorized.
                string reg_code = CEncoder.Decode(regCode);
                if (string.IsNullOrEmpty(reg_code)   || reg_code == "{\"ShopOpenFwInfo\":[{}]}")//解密后为空代表未成功授权）
                    return;

                // A payload whose top level is not a JSON object throws here, and the empty catch
                // then ends loading.
                JObject obj = (JObject)JsonConvert.DeserializeObject(reg_code);
                if (obj == null || obj["ShopOpenFwInfo"] == null)
                    return;
                var value = obj["ShopOpenFwInfo"].ToString();
                //反序列化  ，将所有有效服务插入窗口显示集合
                var result = JsonHelper.FromJson<System.Collections.Generic.List<ShopOpenFwInfo>>(value);
                if (result == null || result.Count == 0)
                    return;
                //只取有效的服务
                result = result.Where(info => info.fwType != "9").ToList();

                ShopOpenFwModel m = null;
                foreach (var item in result)
                {


                    // Status 0 means the service was never started, so it gets no row.
                    if (DataExtensions.ConvertStringToInt(item.status) == 0) //服务从未开启过
                        continue;
                    else
                    {
                        m = new ShopOpenFwModel();
                        // An fwType outside the listed cases leaves Name null, but the row is
                        // still added.
                        switch (DataExtensions.ConvertStringToInt(item.fwType))
                        {
                            case 1: m.Name = "聚点收银"; break;

                            case 2: m.Name = "移动POS"; break;

                            case 3: m.Name = "语音账号"; break;

                            case 4: m.Name = "会员管理"; break;

                            case 5: m.Name = "短信提醒"; break;

                            case 6: m.Name = "远程访问"; break;
                            case 7: m.Name = "服务授权"; break;
                            case 8: m.Name = "派车送货"; break;
                            case 9: m.Name = "服务管理"; break;
                            case 10: m.Name = "顾客扫码点单"; break;
                            case 11: m.Name = "送货机"; break;


                        }

                        m.Time = DataExtensions.StringTimeStampToDateTime(item.outDate).ToString("yyyy-MM-dd");
                        var now = DateTime.Now;
                        // Remaining days are rounded with Math.Round's default banker's rounding.
                        // For example, 2.6 days gives "3天" and 2.5 gives "2天". Anything that
                        // rounds to 0 or below, including an already passed date, shows "当日".
                        var t1 = DataExtensions.StringTimeStampToDateTime(item.outDate) - now;
                        m.SyTime = Math.Round(t1.TotalDays, 0) > 0 ? Math.Round(t1.TotalDays, 0).ToString() + "天" : "当日";
                        ShopOpenFwList.Add(m);

                        // Reminds from seven days before the expiry date onward. For example,
                        // expiry on the 20th triggers from the 13th. Only status 1, or 3 (expired
                        // but renewable), qualifies.
                        if (DataExtensions.StringTimeStampToDateTime(item.outDate).AddDays(-7).Date <= DateTime.Today
                            && (DataExtensions.ConvertStringToInt(item.status) == 1 || DataExtensions.ConvertStringToInt(item.status) == 3))  //即将到期提醒  3 已到期  允许续费
                        {
                            strRemind += m.Name + ",";
                        }
                    }


                }
                //金信通插入操作
                //弹出定时器中金信通参数为true ,加入显示集合，否则不进行操作
                if (isFlag)
                {
                    ShopOpenFwModel model = new ShopOpenFwModel();
                    model.Name = "短信提醒";
                    model.Time = "-";
                    model.SyTime = Math.Round(strBalanceInquiry, 2).ToString() + "条";
                    ShopOpenFwList.Add(model);
                    //如果余额小于10条则进行提示
                    if (strBalanceInquiry <= 10)
                    {
                        // A balance of 10 or fewer messages adds the SMS service to the reminder.
                        strRemind += model.Name + ",";
                    }
                }
                else
                {
                    //从配置文件中获取短信平台的账户及密码
                    string strAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
                    string strPassWord = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
                    if (!string.IsNullOrEmpty(strAccount) && !string.IsNullOrEmpty(strPassWord))
                    {
                        // The result arrives later through FinishJXTSMSBalance, possibly after the
                        // reminder text below has been set.
                        SMSFunctionManager.QuerySMSBalance(strAccount, strPassWord, FinishJXTSMSBalance);//查询金信通余额
                    }
                }


                // Drops the trailing separator left by the appends.
                strRemind = strRemind.TrimEnd(',');
                txtRemind.Text = strRemind + "马上到期";
            }
            catch
            {

            }
        }

        /// <summary>
        /// 查询短信余额回调
        /// </summary>
        /// <param name="bSuccess"></param>
        /// <param name="sendSMSInfoResult"></param>
        private void FinishJXTSMSBalance(bool bSuccess, SMSHttpAPI.SmsHttpAPIRespondResult sendSMSInfoResult)
        {
            // Dispatcher.Invoke moves the work onto the UI thread, since ShopOpenFwList is bound
            // to the view and txtRemind is a control.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (bSuccess)
                {
                    decimal balance = DataExtensions.ConvertStringToDecimal(sendSMSInfoResult.strBalanceInquiry);
                    ShopOpenFwModel model = new ShopOpenFwModel();
                    model.Name = "短信提醒";
                    model.Time = "-";
                    model.SyTime = Math.Round(balance, 2).ToString() + "条";
                    ShopOpenFwList.Add(model);
                    //如果余额小于10条则进行提示
                    if (balance <= 10)
                    {
                        strRemind += model.Name + ",";
                        // The text is rebuilt from strRemind so that expiry names gathered during
                        // loading are kept ahead of the SMS entry.
                        txtRemind.Text = strRemind.TrimEnd(',') + "马上到期";
                    }
                }
            }));
        }

        /// <summary>
        /// 按钮点击不再提醒
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {

            // The checkbox state is stored as "1" when checked and "0" otherwise, including when
            // IsChecked is null.
            string isChecked = ZenrarenCheckBoxRemind.IsChecked == true ? "1" : "0";
            SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.i_expired_reminder, isChecked);


            //3天之后再提示
            DateTime nextTime = DateTime.Now.AddDays(3);
            // Only the date part is stored, so the next prompt is due from the start of that day,
            // three calendar days from now.
            string nexttime = nextTime.ToString("yyyy-MM-dd");

            SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.i_expired_time, nexttime);

            Close();
        }
    }

}
