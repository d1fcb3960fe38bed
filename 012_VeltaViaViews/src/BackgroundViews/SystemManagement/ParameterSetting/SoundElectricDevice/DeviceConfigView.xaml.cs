/*
 * Sets the network address, subnet mask and gateway of one device module, identified by the device
 * number given to the constructor. On load the IP box shows the address that was passed in. On
 * confirm the code first checks that the controller is reachable, then validates the three entries
 * as dotted IPv4 addresses. It packs them with the module number into one comma-separated string
 * and sends it through the JxdLightControlDevice SDK call. After a successful call, the public
 * m_sDeviceIpAddress field holds the newly entered address.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using QuaviNex.Common;
using System.Windows.Threading;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.SoundElectricDevice
{
    /// <summary>
    /// DeviceConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceConfigView : WindowBase
    {
        public DeviceConfigView()
        {
            InitializeComponent();
        }

        string m_sDeviceNO = "";  //设备编号

        /// <summary>
        /// Shown in the IP box on load; replaced by the entered address only after a successful
        /// configuration.
        /// </summary>
        public string m_sDeviceIpAddress = "";//设备IP

        public DeviceConfigView(string deviceNo, string ipAddress)
            : this()
        {
            m_sDeviceNO = deviceNo;
            m_sDeviceIpAddress = ipAddress;
        }
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private bool CheckBoaderIP(string ipString)
        {
            bool isValid = false;
            string expression = @"^(2(5[0-5]{1}|[0-4]\d{1})|[0-1]?\d{1,2})(\.(2(5[0-5]{1}|[0-4]\d{1})|[0-1]?\d{1,2})){3}$";
            if (System.Text.RegularExpressions.Regex.IsMatch(ipString, expression))//判断IP是否为合法
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// 保存设备IP地址配置信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            string sIPAddr = "192.168.1.50";
            // The reachability check on the fixed controller address runs before any input is
            // read, so an unreachable controller ends the handler without validating.
            bool bRet = ElmeVia.Common.WinodwsIPUtils.GetIPConnectionState(sIPAddr);
            if (bRet == false)
            {
                MessageBoxHelper.ShowMessageBox("计算机未连接上声电设备控制器,无法进行IP地址设置", "提示");
                return;
            }

            string sIPAddress = textBoxIPAddress.Text.Trim();
            string sYM = textBoxYM.Text.Trim();
            string sWG = textBoxWG.Text.Trim();

            // Fields are checked in the order IP, mask, gateway; the first invalid one gets focus
            // and ends the handler.
            bool ifvalid = CheckBoaderIP(sIPAddress);
            if (!ifvalid)
            {
                MessageBoxHelper.ShowMessageBox("IP地址非法,请确认", "提示");
                textBoxIPAddress.Focus();
                return;
            }

            ifvalid = CheckBoaderIP(sYM);
            if (!ifvalid)
            {
                MessageBoxHelper.ShowMessageBox("子网掩码地址非法,请确认", "提示");
                textBoxYM.Focus();
                return;
            }

            ifvalid = CheckBoaderIP(sWG);
            if (!ifvalid)
            {
                MessageBoxHelper.ShowMessageBox("网关地址非法,请确认", "提示");
                textBoxWG.Focus();
                return;
            }

            string sModuleNo = m_sDeviceNO;  //设备编码模块id

            List<string> list = new List<string>();
            sIPAddress = sIPAddress.Replace(".", ",");
            list.Add(sIPAddress);   //IP地址
            sYM = sYM.Replace(".", ",");
            list.Add(sYM);   //子网掩码
            sWG = sWG.Replace(".", ",");
            list.Add(sWG);   //网关
            list.Add(sModuleNo);  //模块编号

            string sParamList = "";
            foreach (string sEach in list)
            {
                sParamList += sEach + ",";
            }
            string sKeepRservedPara = "5000";
            sParamList += sKeepRservedPara;

            int iRet = ElmeVia.Modules.OutsideDevice.SDK.JxdLightControlDevice.ConfigLightDeviceNetworkParams(sIPAddr, m_sDeviceNO, sParamList);
            // A non-negative return counts as success; a negative one shows nothing and leaves
            // m_sDeviceIpAddress unchanged.
            if (iRet >= 0)
            {
                MessageBoxHelper.ShowMessageBox("设备:" + m_sDeviceNO + "IP地址配置成功", "提示");
                m_sDeviceIpAddress = textBoxIPAddress.Text.Trim();  //保存设备IP参数
            }
        }

        /// <summary>
        /// 恢复初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the IP box is filled from the constructor value.
            textBoxIPAddress.Text = m_sDeviceIpAddress;
        }
    }
}
