/*
 * Builds the service list for a window that shows the shop's value-added services. When the grid
 * loads, the shop registration record is fetched, its registration code is decoded, and the
 * "listOpenFWInfo" JSON array is parsed into ShopOpenFwInfo items. Each item becomes a
 * ShopOpenFwModel row in ShopOpenFwList, with formatted dates and remaining days. Service type 5,
 * the SMS service, is handled differently: its row shows the cloud SMS balance, fetched
 * asynchronously with the stored account settings, or a placeholder when no account is set. An
 * exception during the fill stops it, and any rows added before that point stay in the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaviNex.Common;
using GarviTro.Common;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SMSFunction;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Cloud
{
    /// <summary>
    /// 窗体：管理端软件增值服务
    /// </summary>
    public partial class ValueAddedServerWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 定义属性变量 值：门店开户 服务 信息列表
        /// </summary>
        private ObservableCollection<ShopOpenFwModel> _ShopOpenFwList;
        /// <summary>
        /// The window creates this collection once in its constructor and fills that same instance
        /// afterwards. The setter raises change notification, so assigning a new collection would
        /// also refresh any bindings.
        /// </summary>
        public ObservableCollection<ShopOpenFwModel> ShopOpenFwList
        {
            get { return _ShopOpenFwList; }
            set
            {
                _ShopOpenFwList = value;
                this.OnPropertyChanged("ShopOpenFwList");
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public ValueAddedServerWindow()
        {
            // The list is assigned after InitializeComponent. Its setter raises PropertyChanged,
            // so bindings created by the XAML pick up the new collection.
            InitializeComponent();

            // 初始 属性变量 值：门店开户 服务 信息列表
            this.ShopOpenFwList = new ObservableCollection<ShopOpenFwModel>();
        }

        /// <summary>
        /// 事件：查询门店开户服务情况
        /// </summary>
        private void tzxDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first means a repeated Loaded event rebuilds the list instead of appending
            // duplicate rows.
            this.ShopOpenFwList.Clear();
            // With no shop registration record, the list stays empty.
            GarviTro.sys_shop_reg_info regInfoModel = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
            if (regInfoModel == null)
                return;

            //获取注册代码
            try
            {
                string regCode = regInfoModel.v_reg_code;
                // If the decoded content is empty, the method returns and the list stays empty.
                string regCodeContent = CEncoder.Decode(regCode);
                if (string.IsNullOrEmpty(regCodeContent) || regCodeContent == "")
                    return;

                //解析注册信息
                JObject job = (JObject)JsonConvert.DeserializeObject(regCodeContent);
                // The decoded text must be a JSON object with a "listOpenFWInfo" key. The array
                // under that key is turned back into text with ToString and deserialized into
                // typed items.
                if (job == null || job["listOpenFWInfo"] == null)
                    return;

                //解析服务信息列表
                List<ShopOpenFwInfo> itemInfoList = JsonHelper.FromJson<List<ShopOpenFwInfo>>(job["listOpenFWInfo"].ToString());
                // An empty or missing item list ends the fill with no rows.
                if (itemInfoList == null || itemInfoList.Count == 0)
                    return;

                //构造服务信息显示体
                ShopOpenFwModel itemModel = null;
                foreach (var item in itemInfoList)
                {
                    itemModel = new ShopOpenFwModel();
                    itemModel.State = "正常";

                    // The string fwType is converted to an int and mapped to a display name for
                    // codes 1 to 11. Any other code leaves Name unset, but a non-SMS row is still
                    // added.
                    switch (item.fwType.ConvertStringToInt())
                    {
                        case 1:
                            itemModel.Name = "POS机";
                            break;
                        case 2:
                            itemModel.Name = "海报机";
                            break;
                        case 3:
                            itemModel.Name = "台球助手";
                            break;
                        case 4:
                            itemModel.Name = "轮盘机";
                            break;
                        case 5:
                            itemModel.Name = "短信服务";
                            break;
                        case 6:
                            itemModel.Name = "OPENAPI";
                            break;
                        case 7:
                            itemModel.Name = "场景服务";
                            break;
                        case 8:
                            itemModel.Name = "麻将排序";
                            break;
                        case 9:
                            itemModel.Name = "戏精斯特";
                            break;
                        case 10:
                            itemModel.Name = "小度";
                            break;
                        case 11:
                            itemModel.Name = "儿童机";
                            break;
                        default:
                            break;
                    }
                    // Every type except 5 gets its dates and remaining days computed from the
                    // item. Type 5 goes to the SMS branch below and never uses this itemModel.
                    if (item.fwType.ConvertStringToInt() != 5)
                    {
                        // openTime and outDate are timestamp strings that
                        // StringTimeStampToDateTime converts to DateTime values, shown here as
                        // yyyy-MM-dd.
                        itemModel.StartTime = item.openTime.StringTimeStampToDateTime().ToString("yyyy-MM-dd");
                        itemModel.EndTime = item.outDate.StringTimeStampToDateTime().ToString("yyyy-MM-dd");

                        TimeSpan date = item.outDate.StringTimeStampToDateTime().Subtract(DateTime.Now);
                        // Remaining days are rounded up. For example, 2.3 days left gives Ceiling
                        // 3 and the text "3天". An expired or exactly due date gives a value of 0
                        // or less, and the text "0". Round after Ceiling leaves the whole number
                        // unchanged.
                        itemModel.SyTime = Math.Round(Math.Ceiling(date.TotalDays), 0) > 0 ? Math.Round(Math.Ceiling(date.TotalDays), 0) + "天" : "0";
                        // A status of "1" or "3" is shown as trial ("试用"). Every other status is
                        // shown as normal ("正常").
                        if (item.status == "1" || item.status == "3")
                        {
                            itemModel.State = "试用";
                        }
                        else
                        {
                            itemModel.State = "正常";
                        }

                        this.ShopOpenFwList.Add(itemModel);
                    }                        
                    else
                    {
                        //短信由本地管理改为云端管理
                        //获取云端账号余额
                        string strJxtAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
                        // Both the account and the password must be non-empty before the balance
                        // is queried. Otherwise the placeholder row below is added.
                        string strJxtPwd = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
                        if (!string.IsNullOrEmpty(strJxtAccount) && !string.IsNullOrEmpty(strJxtPwd))
                        {
                            //查询账户余额信息
                            SMSFunctionManager.QuerySMSBalance(strJxtAccount, strJxtPwd, (bSuccess, sendSMSInfoResult) => {
                                // Dispatcher.Invoke makes the collection change on the window's
                                // own thread, the thread WPF requires for collections bound to its
                                // controls.
                                this.Dispatcher.Invoke(() => {
                                    // When the query fails, no SMS row is added at all.
                                    if (bSuccess)
                                    {
                                        // The balance arrives as text and is converted to decimal.
                                        // For example, "123.456" is rounded to 123.46 and shown as
                                        // "123.46条".
                                        decimal iSmsCount = sendSMSInfoResult.strBalanceInquiry.ConvertStringToDecimal();

                                        ShopOpenFwModel itemModel1 = new ShopOpenFwModel();
                                        itemModel1.Name = "短信服务";
                                        itemModel1.EndTime = "-";
                                        itemModel1.StartTime = "-";
                                        itemModel1.SyTime = Math.Round(iSmsCount, 2) + "条";
                                        itemModel1.State = "试用";
                                        if (iSmsCount > 0)
                                        {
                                            itemModel1.State = "试用";
                                        }
                                        this.ShopOpenFwList.Add(itemModel1);
                                    }
                                });
                            });
                        }
                        else
                        {
                            // With no stored credentials, the SMS row shows "-" for both dates and
                            // "未配置" in the remaining column.
                            ShopOpenFwModel itemModel1 = new ShopOpenFwModel();
                            itemModel1.Name = "短信服务";
                            itemModel1.EndTime = "-";
                            itemModel1.StartTime = "-";
                            itemModel1.SyTime = "未配置";
                            itemModel1.State = "正常";
                            this.ShopOpenFwList.Add(itemModel1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// 事件：关闭窗体
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The button only closes the window. Nothing shown in this window is written back
            // anywhere.
            this.Close();
        }
    }

    /// <summary>
    /// 门店开户服务展示 模型体
    /// </summary>
    public class ShopOpenFwModel : ViewModel.ViewModelBase
    {
        /// <summary>
        /// 属性变量 ：名称
        /// </summary>
        private string name;
        /// <summary>
        /// Every display field is a preformatted string. Each setter passes its own property name
        /// to OnPropertyChanged, and that name must match the property exactly for bound cells to
        /// refresh.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 属性变量 ：开通时间
        /// </summary>
        private string startTime;
        /// <summary>
        /// StartTime and EndTime hold yyyy-MM-dd text for dated services and "-" for the SMS row.
        /// </summary>
        public string StartTime
        {
            get { return startTime; }
            set
            {
                startTime = value;
                this.OnPropertyChanged("StartTime");
            }
        }

        /// <summary>
        /// 属性变量 ：结束时间
        /// </summary>
        private string endTime;
        public string EndTime
        {
            get { return endTime; }
            set
            {
                endTime = value;
                this.OnPropertyChanged("EndTime");
            }
        }

        /// <summary>
        /// 属性变量 ：剩余时间
        /// </summary>
        private string synTime;
        /// <summary>
        /// SyTime holds one of four kinds of text: remaining days such as "3天", "0" once expired,
        /// the SMS balance such as "123.46条", or "未配置" when no SMS account is set.
        /// </summary>
        public string SyTime
        {
            get { return synTime; }
            set
            {
                synTime = value;
                this.OnPropertyChanged("SyTime");
            }
        }

        /// <summary>
        /// 属性变量 ：状态
        /// </summary>
        private string state;
        /// <summary>
        /// The window sets State to either "正常" or "试用".
        /// </summary>
        public string State
        {
            get { return state; }
            set
            {
                state = value;
                this.OnPropertyChanged("State");
            }
        }
    }

    /// <summary>
    /// 门店开户服务：信息模型
    /// </summary>
    public class ShopOpenFwInfo
    {
        /// <summary>
        /// 属性变量 服务类型ID
        /// </summary>
        public string fwType { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 增值服务类型
        /// </summary>
        public string zfType { get; set; }

        /// <summary>
        /// 有效截止日期
        /// </summary>
        public string outDate { get; set; }

        /// <summary>
        /// 开通日期
        /// </summary>
        public string openTime { get; set; }
    }

}
