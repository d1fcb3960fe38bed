/*
 * Lets the user pick one of three areas with radio buttons and stores that choice in
 * CloudConfig.ini in the application's base directory. When the window loads, the stored
 * config/area value selects the matching button. A missing or unrecognised value is rewritten as
 * yunying and that button is checked. On save, the checked button decides the area value and the
 * set of endpoint strings written under the api, web and coming sections, and then a confirmation
 * message is shown. Load and save share one INI manager, and save creates it if load has not yet
 * done so.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Common;

namespace VeltaVia.Views.BackgroundViews.CloudParam.CloudParamParameterSetting
{
    /// <summary>
    /// CloudParamWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CloudParamWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Null until LoadData or the first SaveData creates it; both methods then reuse the same
        /// instance.
        /// </summary>
        private IniFileManager iniFileManager = null;

        public CloudParamWindow()
        {
            InitializeComponent();
        }
        
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            SaveData();
        }

        private void CloudParamWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the stored area so the radio buttons match the INI file before the user
            // changes anything.
            LoadData();
        }

        private void LoadData()
        {
            // The file name is appended straight to BaseDirectory, which normally already ends
            // with a path separator.
            iniFileManager = new IniFileManager(AppDomain.CurrentDomain.BaseDirectory + "CloudConfig.ini");

            // The comparison is exact and case-sensitive, so a stored value of Kaifa falls through
            // to the final else branch.
            if (iniFileManager.iniReadValue("config", "area") == "kaifa")
            {
                TzxRadioButtonKaiFa.IsChecked = true;
            }
            else if (iniFileManager.iniReadValue("config", "area") == "ceshi")
            {
                TzxRadioButtonCeShi.IsChecked = true;
            }
            else
            {
                // Any other value, including an empty or absent key, is written back as yunying,
                // so later reads find a known area.
                iniFileManager.iniWriteValue("config", "area", "yunying");
                TzxRadioButtonYunYing.IsChecked = true;
            }
        }

        private void SaveData()
        {
            // Covers a save that runs before LoadData has created the manager.
            if (iniFileManager == null)
            {
                iniFileManager = new IniFileManager(AppDomain.CurrentDomain.BaseDirectory + "CloudConfig.ini");
            }
            // IsChecked is a nullable bool, so comparing it with true treats null as unchecked.
            // The branches are tried in the order yunying, kaifa, ceshi, and the first checked
            // button wins.
            if (TzxRadioButtonYunYing.IsChecked == true)
            {
                // Each branch writes the same eight keys, so changing the area overwrites every
                // endpoint value instead of leaving earlier ones in place.
                iniFileManager.iniWriteValue("config", "area", "yunying");
                iniFileManager.iniWriteValue("api", "MakeOrder", "https://api.orderhub.example/alipay/makeorder");//创建订单接口地址
                iniFileManager.iniWriteValue("api", "checkVip_Url", "https://vipcheck.orderhub.example/checkVip");//验证vip权限接口
                iniFileManager.iniWriteValue("web", "UpdateCloudParam", "https://s.alicdn.com/@sc04/kf/Hf5d2e9ef24c74c958066fe5c9d12a2bey.json");//参数配置文件
                iniFileManager.iniWriteValue("web", "GetUpdateInfo", "https://www.updateportal.example/Api/ApiTest/myhomeupdate.html");//升级更新接口
                iniFileManager.iniWriteValue("web", "CheckHardKey", "https://vipcheck.orderhub.example/checkHardKey");//检说硬件接口

                iniFileManager.iniWriteValue("coming", "ComingQueueInfo", "https://vipcheck.orderhub.example/getQueueStatus");//排队信息取得接口
                iniFileManager.iniWriteValue("coming", "WriteNumberToBell", "https://vipcheck.orderhub.example/Take_Number?company_id=3&station_id=1&machcode=H62082100000124&num=1788&mach_type=screen&mach_name=test");//写号到门口机接口
            }
            else if (TzxRadioButtonKaiFa.IsChecked == true)
            {
                iniFileManager.iniWriteValue("config", "area", "kaifa");
                iniFileManager.iniWriteValue("api", "MakeOrder", "https://api-kaifa.orderhub.example/alipay/makeorder");//创建订单接口地址
                iniFileManager.iniWriteValue("api", "checkVip_Url", "https://vipcheck-kaifa.orderhub.example/checkVip");//验证vip权限接口
                iniFileManager.iniWriteValue("web", "UpdateCloudParam", "https://s.alicdn.com/@sc04/kf/H909668b41e754bea8def5c9d5f4af681r.json");//参数配置文件
                iniFileManager.iniWriteValue("web", "GetUpdateInfo", "https://www.updateportal.example/Api/ApiTest/myhomeupdate_yspy_pro.html");//升级更新接口
                iniFileManager.iniWriteValue("web", "CheckHardKey", "https://vipcheck-kaifa.orderhub.example/checkHardKey");//检说硬件接口

                iniFileManager.iniWriteValue("coming", "ComingQueueInfo", "https://vipcheck-kaifa.orderhub.example/getQueueStatus");//排队信息取得接口
                iniFileManager.iniWriteValue("coming", "WriteNumberToBell", "https://vipcheck-kaifa.orderhub.example/Take_Number?company_id=3&station_id=1&machcode=H62082100000124&num=1788&mach_type=screen&mach_name=test"); //写号到门口机接口
            }
            else if (TzxRadioButtonCeShi.IsChecked == true)
            {
                // The ceshi branch writes the same web and coming values as kaifa; only the area
                // and the two api entries differ.
                iniFileManager.iniWriteValue("config", "area", "ceshi");
                iniFileManager.iniWriteValue("api", "MakeOrder", "192.168.3.252:8009/alipay/makeorder");//创建订单接口地址
                iniFileManager.iniWriteValue("api", "checkVip_Url", "192.168.3.252:9998/checkVip");//验证vip权限接口
                iniFileManager.iniWriteValue("web", "UpdateCloudParam", "https://s.alicdn.com/@sc04/kf/H909668b41e754bea8def5c9d5f4af681r.json");//参数配置文件
                iniFileManager.iniWriteValue("web", "GetUpdateInfo", "https://www.updateportal.example/Api/ApiTest/myhomeupdate_yspy_pro.html");//升级更新接口
                iniFileManager.iniWriteValue("web", "CheckHardKey", "https://vipcheck-kaifa.orderhub.example/checkHardKey");//检说硬件接口

                iniFileManager.iniWriteValue("coming", "ComingQueueInfo", "https://vipcheck-kaifa.orderhub.example/getQueueStatus");//排队信息取得接口
                iniFileManager.iniWriteValue("coming", "WriteNumberToBell", "https://vipcheck-kaifa.orderhub.example/Take_Number?company_id=3&station_id=1&machcode=H62082100000124&num=1788&mach_type=screen&mach_name=test"); //写号到门口机接口
            }
            // Runs after the if chain whichever branch was taken, including when none was.
            MessageBoxHelper.ShowMessage("保存成功!");
        }
    }
}
