using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Modules.OutsideDevice
{
    /// <summary>
    /// 客显（串口顾客显示屏）：ESC s n 点亮单价/总计/收款/找零指示灯，ESC Q A 显示金额
    /// </summary>
    public class CustomerDisplay
    {
        private readonly string portName;
        private readonly int baudRate;
        private readonly StopBits stopBits;
        private readonly int dataBits;

        public CustomerDisplay(string portName, int baudRate, string stopBits, int dataBits)
        {
            this.portName = portName;
            this.baudRate = baudRate;
            this.stopBits = (StopBits)Enum.Parse(typeof(StopBits), stopBits, true);
            this.dataBits = dataBits;
        }

        /// <summary>指示灯：Clear 全灭，其余按单价、总计、收款、找零点亮</summary>
        public CustomerDispiayType DispiayType { get; set; }

        /// <summary>
        /// 显示金额：只发送数字、小数点和负号
        /// </summary>
        public void DisplayData(string data)
        {
            string digits = new string((data ?? "").Where(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            using (SerialPort port = new SerialPort(portName, baudRate, Parity.None, dataBits, stopBits))
            {
                port.Open();
                port.Write(new byte[] { 0x0C }, 0, 1);
                port.Write(new byte[] { 0x1B, (byte)'s', (byte)('0' + (int)DispiayType) }, 0, 3);
                byte[] text = Encoding.ASCII.GetBytes("\u001BQA" + digits + "\r");
                port.Write(text, 0, text.Length);
            }
        }

        /// <summary>
        /// 按前台设备设置（启用、端口、波特率）在客显上显示金额；未启用客显时不显示
        /// </summary>
        public static void SetCustomerDisplay(CustomerDispiayType type, string data)
        {
            if (FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_guest_show_type_index) != "0")
            {
                return;
            }
            int portIndex;
            int baudIndex;
            int.TryParse(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_guest_show_port_index), out portIndex);
            int.TryParse(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_guest_show_baud_rate), out baudIndex);
            if (portIndex < 0 || portIndex >= FrontOfficeParameterSetting.m_strGuestShowPortArray.Length
                || baudIndex < 0 || baudIndex >= FrontOfficeParameterSetting.m_strGuestShowBaudRateArray.Length)
            {
                return;
            }
            CustomerDisplay display = new CustomerDisplay(FrontOfficeParameterSetting.m_strGuestShowPortArray[portIndex],
                int.Parse(FrontOfficeParameterSetting.m_strGuestShowBaudRateArray[baudIndex]), StopBits.One.ToString(), 8);
            display.DispiayType = type;
            display.DisplayData(data);
        }
    }
}
