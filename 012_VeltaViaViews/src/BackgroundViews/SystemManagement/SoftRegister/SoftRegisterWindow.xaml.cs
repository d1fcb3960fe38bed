/*
 * Shows and manages this client's shop binding and license state. On load it fills the
 * province/city/county picker from an embedded JSON resource. It then copies any locally stored
 * shop record into the form and locks it, and shows the license cached in
 * PublicVariables.CurrentLicenseData. Binding sends the shop number and feast code to
 * DataServerHelper.IServer, stores the returned shop locally, then re-reads the license through
 * getCurrentLicenseInfo, which also updates the cache. Removal needs a confirmation and a special
 * password, calls the server asynchronously, and finishes on the UI dispatcher by deleting the
 * local record and restarting the program.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.RegisterSoft;
using FenteTia.Controls.ComboBoxs;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using QuaviNex.Core;
using System.Threading;
using System.Windows.Threading;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.SoftRegister
{
    /// <summary>
    /// 软件使用授权窗口
    /// </summary>
    public partial class SoftRegisterWindow : Window
    {
        //是否有正常授权
        public Boolean HasNormalLicense = false;
        /// <summary>
        /// 门店资格数据主键
        /// </summary>
        private int m_shopRegPk = 0;

        /// <summary>
        /// 软件使用授权窗口
        /// </summary>
        public SoftRegisterWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 窗口加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The header labels come from process-wide PublicVariables, so they show whatever name
            // and version were set before the window opened.
            this.labelProductName.Content = PublicVariables.SoftClientName;
            string versionNumber = "版本号：" + PublicVariables.CurrentVersionNumberStr;
            this.labelProductVersion.Content = versionNumber;

            // The four detail labels start empty. BindingShopInfoToUI fills them only when a local
            // shop record exists, so an unbound client keeps them blank.
            this.labelUseModeValue.Content = "";
            this.labelEnterpriseIDValue.Content = "";
            this.labelShopIDValue.Content = "";
            this.labelUserAccountValue.Content = "";

            this.textBoxShopName.Focus();

            // The order matters here: the picker gets its province list first, and
            // BindingShopInfoToUI then sets the stored Province, City and County on it.
            InitCityComboBoxItems();
            BindingShopInfoToUI();

            // Reads the cached license without a server call. RegStyle 0 shows permanent, 1 shows
            // periodic with the remaining days, and any other value shows an invalid code.
            // getCurrentLicenseInfo applies the same mapping after a fresh fetch.
            if (PublicVariables.CurrentLicenseData != null && PublicVariables.CurrentLicenseData.SoftRegInfo != null)
            {
                lableRegisterValue.Content = PublicVariables.CurrentLicenseData.SoftRegInfo.SiteCount;


                if (PublicVariables.CurrentLicenseData.SoftRegInfo.RegStyle == 0)//永久授权
                {
                    lableRegisterstatusValue.Content = "永久授权";
                }
                else if (PublicVariables.CurrentLicenseData.SoftRegInfo.RegStyle == 1)//定期授权
                {
                    lableRegisterstatusValue.Content = "定期授权";

                    // Only the periodic case writes labelRemainDay. For example, RegDays 30 shows
                    // 剩余时间：30天. Other styles leave the label as designed.
                    labelRemainDay.Content = "剩余时间："+PublicVariables.CurrentLicenseData.SoftRegInfo.RegDays+"天";
                }
                else//未知授权
                {
                    lableRegisterstatusValue.Content = "授权码无效";
                }
            }
        }



        /// <summary>
        /// 窗口鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the user move the window by pressing the left button on it.
            this.DragMove();
        }


        /// <summary>
        /// 点击绑定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetSerialNumber_Click(object sender, RoutedEventArgs e)
        {

            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(App), "开始软件绑定");

            // The shop number is read from textBoxSerialNumber and the feast code from
            // textBoxAgentMobile. Both are trimmed, so input made only of whitespace counts as
            // empty.
            string shopId = this.textBoxSerialNumber.InputValue.Trim();
            if (string.IsNullOrEmpty(shopId))
            {
                MessageBoxHelper.ShowError("请输入门店编号", "提示");
                return;
            }
            string shopFeastCode = this.textBoxAgentMobile.InputValue.Trim();
            if (string.IsNullOrEmpty(shopFeastCode))
            {
                MessageBoxHelper.ShowError("请输入节假码", "提示");
                this.textBoxShopName.Focus();
                return;
            }

            // TryParse leaves feastCode at 0 on failure, so both non-numeric input such as "A12"
            // and a literal "0" are rejected. The parsed number is not used further; the trimmed
            // string is what gets sent.
            long feastCode = 0;
            long.TryParse(shopId, out feastCode);
            if (feastCode == 0)
            {
                MessageBoxHelper.ShowError("绑定的门店编号不能为0", "提示");
                return;
            }
            // The server call runs synchronously on the UI thread. A null result or a non-empty
            // ResError counts as failure and goes to the else branch.
            QuaviNex.ZenrarenMemLocalServiceProxy.ShopInfoData shopInfo = DataServerHelper.IServer.BingdingShopInfo(shopId, shopFeastCode);
            if (shopInfo != null && string.IsNullOrEmpty(shopInfo.ResError))
            {
                // A response without ResError can still refuse the binding when HardwareIsMatch is
                // false. Nothing is written locally in that case.
                if (shopInfo.HardwareIsMatch == false)
                {
                    MessageBoxHelper.ShowError("门店信息绑定失败，该门店已对应另一台绑定机器", "门店编号错误");
                    this.textBoxShopName.Focus();
                    return;
                }
                //门店信息更新至本地数据库
                RefreshShopInfoToLocal(shopInfo);

                // A BindingStatus of 1 reveals the remove button. RefreshShopInfoToLocal above
                // writes a record only when none exists yet.
                if (shopInfo.BindingStatus == 1)
                {
                    this.btnRemoveSerialNumber.Visibility = Visibility.Visible;
                }


                // The form is refilled from the local record only when the server returned license
                // JSON.
                if (!string.IsNullOrEmpty(shopInfo.LicenseJsonStr)) {
                    BindingShopInfoToUI();
                }

                // After the local store, the member types, web service status and the main
                // window's upload view all take the new ShopId. The license is then re-read so
                // that HasNormalLicense and the labels reflect the binding.
                MemberManager.modifyBindingMemberTypeNo(shopInfo.ShopId);
                WebServiceManager.Instance.checkWebServiceStatus(shopInfo.ShopId, App.m_formArgs);
                if (App.m_MainWindow != null) {
                    App.m_MainWindow.showUpload();
                }
                getCurrentLicenseInfo();

                MessageBoxHelper.ShowSuccess("门店信息绑定成功", "通知");

                //日志记录
                string loggerStr = string.Format("编辑租户编号:{0}，门店编号:{1}绑定门店信息成功", shopId, shopFeastCode);
                // The log text uses the shop number and feast code as typed, not the values the
                // server returned.
                SystemLogger.InsertLoggerToSystem("系统授权", loggerStr, 0);

            }
            else
            {
                // A null response shows the generic message. Otherwise the server's ResError text
                // is shown as it is.
                string msgStr = "门店信息绑定失败！";
                if (shopInfo != null)
                {
                    msgStr = shopInfo.ResError;
                }
                MessageBoxHelper.ShowError(msgStr, "门店编号错误");
            }
        }

        /// <summary>
        /// 点击退出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            if (ZenrarenRegisterHelper.m_bIsRegister == true)
            {
                this.Close();
            }
            else
            {
                this.Close();
            }
        }

        #region 辅助方法
        /// <summary>
        /// 初始化省市区下拉选项数据
        /// </summary>
        private void InitCityComboBoxItems()
        {
            // The Area resource is a JSON array of provinces. Each province has a name and child
            // cities, and each city has a name and child counties given as plain strings. For
            // example, [{"name":"P","child":[{"name":"C","child":["X"]}]}] yields Province P with
            // City C holding County X.
            string areaInfoStr = Properties.Resources.Area;
            try
            {
                #region
                JArray provinceArray = (JArray)JsonConvert.DeserializeObject(areaInfoStr);
                if (provinceArray != null)
                {
                    List<Province> listProvince = new List<Province>();
                    foreach (JToken provinceInfo in provinceArray)
                    {
                        Province province = new Province();
                        province.Name = provinceInfo["name"].ToString();
                        province.Child = new List<City>();
                        // Each child token is turned back into text and parsed again as an array.
                        // A missing name or child key throws, and the catch below handles it.
                        JArray cityArray = (JArray)JsonConvert.DeserializeObject(provinceInfo["child"].ToString());
                        foreach (JToken cityInfo in cityArray)
                        {
                            City city = new City();
                            city.Name = cityInfo["name"].ToString();
                            city.Child = new List<County>();
                            JArray countyArray = (JArray)JsonConvert.DeserializeObject(cityInfo["child"].ToString());
                            foreach (JToken countyInfo in countyArray)
                            {
                                County county = new County();
                                county.Name = countyInfo.ToString();
                                city.Child.Add(county);
                            }
                            province.Child.Add(city);
                        }
                        listProvince.Add(province);
                    }
                    // Provinces is assigned only after the whole tree has parsed, so a failure
                    // part way through leaves the picker's list as it was.
                    this.areaSelect.Provinces = listProvince;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, else the outer message.
                // The window goes on loading without area data.
                string errorMessage = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(App), "初始化地区数据异常:" + errorMessage, ex);
            }
        }

        /// <summary>
        /// 添加门店资格数据
        /// </summary>
        /// <returns></returns>
        private bool AddShopInfoData()
        {
            // Builds a local record from the form and registers the shop with the cloud. It
            // inserts locally only when the cloud returns a ShopId; otherwise it returns false
            // with no local write.
            bool insertSuccess = false;
            GarviTro.sys_shop_reg_info dataModel = new GarviTro.sys_shop_reg_info();
            dataModel.i_shop_mode = 0;
            dataModel.i_shop_reg_state = 0;
            dataModel.v_shop_address = this.textBoxShopAddress.InputValue;
            // The area is stored as province;city;county, the format BindingShopInfoToUI splits on
            // ';'. For example, "P;C;X" gives three parts.
            dataModel.v_shop_area = areaSelect.Province + ";" + areaSelect.City + ";" + areaSelect.County;
            dataModel.v_shop_feast_code = this.textBoxAgentMobile.InputValue;
            dataModel.v_shop_name = this.textBoxShopName.InputValue;
            dataModel.v_shop_telphone = this.textBoxShopMobile.InputValue;
            dataModel.t_create = DateTime.Now;
            // An empty feast code is replaced by a fixed default before both the local record and
            // the cloud request use it.
            if (string.IsNullOrEmpty(dataModel.v_shop_feast_code))
            {
                dataModel.v_shop_feast_code = "00000000000";
            }


            QuaviNex.ZenrarenMemLocalServiceProxy.ShopInfoData cloudShopInfo = new QuaviNex.ZenrarenMemLocalServiceProxy.ShopInfoData();
            cloudShopInfo.ShopFeastCode = dataModel.v_shop_feast_code;
            cloudShopInfo.ShopName = dataModel.v_shop_name;
            cloudShopInfo.ShopTelphone = dataModel.v_shop_telphone;
            cloudShopInfo.ShopAddress = dataModel.v_shop_address;
            cloudShopInfo.ShopProvince = areaSelect.Province;
            cloudShopInfo.ShopCity = areaSelect.City;
            cloudShopInfo.ShopCounty = areaSelect.County;
            cloudShopInfo.ShopMode = 0;

            QuaviNex.ZenrarenMemLocalServiceProxy.ShopInfoData cloudResultData = DataServerHelper.IServer.AddShopToZenrarenCloud(cloudShopInfo);
            if (cloudResultData != null && !string.IsNullOrEmpty(cloudResultData.ShopId))
            {
                // The cloud result supplies the license JSON, the enterprise id, the account
                // (taken from ShopFeastCode) and the shop number. getCurrentLicenseInfo runs after
                // any cloud success, whatever the local insert returned.
                dataModel.v_reg_code = cloudResultData.LicenseJsonStr;
                dataModel.v_enterprise_id = cloudResultData.EnterpriseId;
                dataModel.v_shop_account = cloudResultData.ShopFeastCode;
                dataModel.v_shop_no = cloudResultData.ShopId;
                dataModel.t_last_date = DateTime.Now;
                //更新至本地数据库
                insertSuccess = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.AddShopInfo(dataModel);

                //重新读取授权数据
                getCurrentLicenseInfo();
            }
            // Returns the local insert result. It is also false when the cloud gave no ShopId.
            return insertSuccess;
        }

        /// <summary>
        /// 刷新门店信息至本地数据库
        /// </summary>
        /// <param name="shopInfo"></param>
        private void RefreshShopInfoToLocal(QuaviNex.ZenrarenMemLocalServiceProxy.ShopInfoData shopInfo)
        {
            // When a local record already exists, nothing is changed, so a new binding keeps the
            // values stored earlier.
            GarviTro.sys_shop_reg_info dataModel = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
            if (dataModel != null)
            {
            }
            else
            {
                dataModel = new GarviTro.sys_shop_reg_info();
                dataModel.i_shop_mode = shopInfo.ShopMode;
                dataModel.i_shop_reg_state = 0;
                dataModel.v_shop_address = shopInfo.ShopAddress;
                // The area uses the same province;city;county format that BindingShopInfoToUI
                // splits.
                dataModel.v_shop_area = shopInfo.ShopProvince + ";" + shopInfo.ShopCity + ";" + shopInfo.ShopCounty;
                dataModel.v_shop_feast_code = shopInfo.ShopFeastCode;
                dataModel.v_shop_name = shopInfo.ShopName;
                dataModel.v_shop_telphone = shopInfo.ShopTelphone;
                dataModel.t_create = DateTime.Now;
                dataModel.v_reg_code = shopInfo.LicenseJsonStr;
                dataModel.v_enterprise_id = shopInfo.EnterpriseId;
                dataModel.v_shop_account = shopInfo.ShopFeastCode;
                dataModel.v_shop_no = shopInfo.ShopId;
                dataModel.t_last_date = DateTime.Now;

                // If this insert fails, no local record exists, and the later BindingShopInfoToUI
                // call returns early, leaving the form editable.
                bool result = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.AddShopInfo(dataModel);
            }
        }

        /// <summary>
        /// 绑定门店信息
        /// </summary>
        private void BindingShopInfoToUI()
        {
            // With no local record the form stays editable and the bind button stays visible.
            // Otherwise the form is filled, every input is disabled, and the bind button is
            // hidden. m_shopRegPk keeps the record key that removal later deletes.
            GarviTro.sys_shop_reg_info shopInfo = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
            if (shopInfo == null) return;
            if (shopInfo != null)
            {
                this.btnRemoveSerialNumber.Visibility = Visibility.Visible;
                this.btnGetSerialNumber.Visibility = Visibility.Hidden;
                m_shopRegPk = shopInfo.pk;
            }
            this.textBoxShopAddress.Text = shopInfo.v_shop_address;
            this.textBoxShopAddress.IsEnabled = false;
            string[] shopAreaInfoList;
            if (!string.IsNullOrEmpty(shopInfo.v_shop_area))
            {
                // RemoveEmptyEntries drops blank parts. A stored "P;C;" therefore gives two parts,
                // and the picker is left unset and enabled.
                shopAreaInfoList = shopInfo.v_shop_area.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (shopAreaInfoList != null && shopAreaInfoList.Length == 3)
                {
                    this.areaSelect.Province = shopAreaInfoList[0];
                    this.areaSelect.City = shopAreaInfoList[1];
                    this.areaSelect.County = shopAreaInfoList[2];
                    this.areaSelect.IsEnabled = false;
                }
            }
            this.textBoxAgentMobile.Text = shopInfo.v_shop_feast_code;
            this.textBoxAgentMobile.IsEnabled = false;
            this.textBoxShopName.Text = shopInfo.v_shop_name;
            this.textBoxShopName.IsEnabled = false;
            this.textBoxSerialNumber.Text = shopInfo.v_shop_no;
            this.textBoxSerialNumber.IsEnabled = false;
            this.textBoxShopMobile.Text = shopInfo.v_shop_telphone;
            this.textBoxShopMobile.IsEnabled = false;
            // An i_shop_mode of 0 shows the standard edition label; any other value shows
            // professional.
            this.labelUseModeValue.Content = shopInfo.i_shop_mode == 0 ? "标准版" : "专业版";
            this.labelEnterpriseIDValue.Content = shopInfo.v_enterprise_id;
            this.labelShopIDValue.Content = shopInfo.v_shop_no;
            this.labelUserAccountValue.Content = shopInfo.v_shop_account = shopInfo.v_shop_telphone;

        }

        /// <summary>
        /// 门店删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemoveSerialNumber_Click(object sender, RoutedEventArgs e)
        {
            // Removal needs a confirmation and then a passed SpecialPwdWindow dialog. Closing the
            // dialog without passing ends here, and nothing is sent.
            bool result = MessageBoxHelper.showConfirm("门店信息删除后将重新启动程序,是否确认?");
            if (result)
            {

                VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.SpecialPwdWindow specialPwdWindow = new SpecialPwdWindow();
                specialPwdWindow.Owner = PublicVariables.CurrentWindow;
                specialPwdWindow.ShowDialog();
                if (!specialPwdWindow.m_bPwdPass)
                {
                    return;
                }
                AsyncCallback callBack = new AsyncCallback(EndRemoveBingdingShop);
                // The server call starts asynchronously. EndRemoveBingdingShop is its completion
                // callback.
                DataServerHelper.IServer.BeginRemoveBingdingShop(callBack,null);
            }
        }

        private void EndRemoveBingdingShop(IAsyncResult result)
        {
            // All of the work, including the proxy's EndRemoveBingdingShop, runs in a
            // background-priority dispatcher callback because it reads and writes WPF controls
            // owned by the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (ThreadStart)delegate()
            {
                // Upload permission and the shop number are read before ClearShopInfoForUI empties
                // textBoxSerialNumber and checkWebServiceStatus resets the service with an empty
                // shop id.
                bool enableUpload = WebServiceManager.Instance.isAllowUpload();

                string shopId = this.textBoxSerialNumber.InputValue.Trim();

                bool removeSuccess = QuaviNex.Core.DataServerHelper.IServer.EndRemoveBingdingShop(result);

                // On failure the form and the local record stay as they were.
                if (removeSuccess == false)
                {
                    MessageBoxHelper.ShowError("删除门店信息失败!", "提示");
                    return;
                }

                //清空UI数据
                ClearShopInfoForUI();

                // m_shopRegPk is non-zero only if BindingShopInfoToUI found a local record in this
                // window. At 0 no local data is deleted, but the web status reset, the version
                // change and the restart still happen.
                if (this.m_shopRegPk != 0)
                {
                    //清除所有门店会员
                    try
                    {
                        if (enableUpload)
                        {
                            ElmeVia.Modules.MemberManager.MemberExportToExcel.DeleteWebUploadMemberType();
                        }

                        // The log is written before DeleteShopInfo so that the record's shop
                        // number and name can still be read. Without a record, the number that was
                        // in the form is used instead.
                        GarviTro.sys_shop_reg_info shopInfo = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
                        if (shopInfo == null)
                        {
                            string logStr1 = string.Format("员工名称:{0},员工编号:{1} 删除了门店编号为{2}的资格数据", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, shopId);
                            SystemLogger.InsertLoggerToSystem("系统授权", logStr1, 0);
                        }
                        else
                        {
                            string logStr2 = String.Format("员工名称:{0},员工编号:{1} 删除了门店编号为{2}门店名称为{3}的资格数据", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, shopInfo.v_shop_no, shopInfo.v_shop_name);
                            SystemLogger.InsertLoggerToSystem("系统授权", logStr2, 0);
                        }

                        GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.DeleteShopInfo(this.m_shopRegPk);

                    }
                    catch (Exception ex)
                    {
                        //异常
                        string errorMessage = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                        // A failure in the member, log or delete steps is only logged, and the
                        // flow still goes on to the restart.
                        QuaviNex.Log.LogHelper.WriteErrorLog(typeof(App), "解绑门店异常:" + errorMessage, ex);
                    }
                }
                // An empty shop id is passed for the unbound state.
                WebServiceManager.Instance.checkWebServiceStatus("", App.m_formArgs);
                GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.modifyShopInfoVersionValue();
                MessageBoxHelper.ShowSuccess("删除门店信息成功!", "提示");

                // The program restarts through Zenraren.Security.exe in the base directory, and
                // Environment.Exit then ends this process at once. No code after the success
                // message runs in this instance.
                string execPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Zenraren.Security.exe");
                Process.Start(execPath);
                Environment.Exit(0);
            });
        }

        /// <summary>
        /// 清空UI数据
        /// </summary>
        private void ClearShopInfoForUI()
        {
            // Clears only the displayed values. The inputs keep their disabled state and the
            // buttons keep their visibility; the restart that follows builds a new window.
            this.textBoxShopAddress.Text = "";
            this.textBoxAgentMobile.Text = "";
            this.textBoxShopName.Text = "";
            this.textBoxSerialNumber.Text = "";
            this.textBoxShopMobile.Text = "";
            this.labelUseModeValue.Content = "";
            this.labelEnterpriseIDValue.Content = "";
            this.labelShopIDValue.Content = "";
            this.labelUserAccountValue.Content = "";
            this.areaSelect.Province = "";
            this.areaSelect.City = "";
            this.areaSelect.County = "";
        }

        /// <summary>
        /// 重新读取授权数据
        /// </summary>
        private void getCurrentLicenseInfo()
        {
            // Fetches the license for PublicVariables.CurrentClientStation. Only a Normal status
            // sets HasNormalLicense and updates the labels, using the same RegStyle mapping as
            // Window_Loaded. HasNormalLicense is not set back to false here.
            QuaviNex.ZenrarenMemLocalServiceProxy.LicenseData licenseInfo = QuaviNex.Core.DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);

            if (licenseInfo != null && licenseInfo.LicenseStatus == QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Normal)
            {
                this.HasNormalLicense = true;
                if (licenseInfo != null && licenseInfo.SoftRegInfo != null)
                {
                    lableRegisterValue.Content = licenseInfo.SoftRegInfo.SiteCount;


                    if (licenseInfo.SoftRegInfo.RegStyle == 0)//永久授权
                    {
                        lableRegisterstatusValue.Content = "永久授权";
                    }
                    else if (licenseInfo.SoftRegInfo.RegStyle == 1)//定期授权
                    {
                        lableRegisterstatusValue.Content = "定期授权";

                        labelRemainDay.Content = "剩余时间：" + licenseInfo.SoftRegInfo.RegDays + "天";
                    }
                    else//未知授权
                    {
                        lableRegisterstatusValue.Content = "授权码无效";
                    }
                }


            }

            // Any non-null license, even one that is not Normal, replaces the process-wide cache
            // that Window_Loaded reads. A null result keeps the old cache.
            if (licenseInfo != null)
            {
                PublicVariables.CurrentLicenseData = licenseInfo;
            }
        }
        #endregion
    }
}
