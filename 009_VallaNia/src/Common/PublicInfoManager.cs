/*
 * Reads per-machine front-office, device and employee parameter records through their manager
 * singletons, and turns the stored v_value strings into text, yes/no flags or a left print indent.
 * It also finds a print queue by name on the local print server. The two static image fields hold
 * the current bill and gate QR code images for other code to set and read. The constants are
 * parameter keys meant to be passed to these lookups. Each lookup falls back to a fixed result
 * (empty string, false, true, zero indent or null queue) when nothing is found.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Printing;//引用打印命名空间
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro;



namespace VallaNia.Common
{
    public class PublicInfoManager
    {
        #region 二维码

        /// <summary>
        /// 当前功能账单二维码图片
        /// </summary>
        public static System.Windows.Media.ImageSource CurrentBillsORCodeImage;


        /// <summary>
        /// 出入场证二维码图片
        /// </summary>
        public static System.Windows.Media.ImageSource CurrentGateORCodeImage;
        #endregion

        #region 会员小票参数名

        /// <summary>
        /// 积分操作是否打印小票
        /// </summary>
        public const string SS_PRINT_CARD_MOBILE_PARAMETER_ID = "SS_PRINT_CARD_MOBILE_PARAMETER_ID";

        /// <summary>
        /// 默认小票打印机
        /// </summary>
        public const string BASE_DEFAULT_RECEIPT_PRINTER_ID = "BASE_DEFAULT_RECEIPT_PRINTER_ID";

        /// <summary>
        /// 小票纸张大小（1 为 80mm）
        /// </summary>
        public const string SS_PRINT_CARD_CANCLE_PARAMETER_ID = "SS_PRINT_CARD_CANCLE_PARAMETER_ID";
        #endregion



        /// <summary>
        /// 获取打印项目设置的起始坐标点
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="macAddr"></param>
        /// <returns></returns>
        public static string GetParamSettingValue(string strKey, string macAddr)
        {
            // An empty string is returned when no record exists for this key and machine address.
            string strV_value = "";//值
            business_parameter_setting model = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey(strKey, macAddr);
            if (model != null)
            {
                strV_value = model.v_value;
            }
            return strV_value;
        }

        /// <summary>
        /// 获取参数设置结果
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="macAddr"></param>
        /// <returns></returns>
        public static bool GetParamSettingDefault(string strKey, string macAddr)
        {
            bool fb = false;
            business_parameter_setting model = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey(strKey, macAddr);
            if (model != null)
            {//设置是否成功
                // Only the exact string "1000" counts as true; any other value, such as "1" or an
                // empty string, gives false.
                Boolean b_bool = (model.v_value == "1000");//1000为设置成功
                fb = b_bool;
            }
            else
            {//默认为不成功
                fb = false;
            }
            return fb;
        }


        /// <summary>
        /// 获取参数设置结果
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="macAddr"></param>
        /// <returns></returns>
        public static bool GetParamSetting(string strKey, string macAddr)
        {
            // For a record that exists, the result is the opposite of GetParamSettingDefault. A
            // missing record gives true here but false there.
            bool fb = true;
            business_parameter_setting strModel = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey(strKey, macAddr);
            if (strModel != null)
            {
                // For example, a value of "1000" makes the result false, while "0" or "" makes it
                // true.
                Boolean b_bool = (strModel.v_value == "1000");
                fb = !b_bool;
            }
            else
            {//默认为打印
                fb = true;
            }
            return fb;
        }


        /// <summary>
        /// 基本数据模块设备参数设置
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="macAddr"></param>
        /// <returns></returns>
        public static string GetDeviceParamSetting(string strKey, string macAddr)
        {
            string strV_value = "";//值
            // Follows the same fallback as GetParamSettingValue but reads the device parameter
            // table through DeviceParamenterSettingManager.
            var strModel = DeviceParamenterSettingManager.Instance.jccsGetModel(strKey, macAddr);
            if (strModel != null)
            {
                strV_value = strModel.v_value;
            }
            return strV_value;
        }

        /// <summary>
        /// 获取打印项目缩进情况
        /// </summary>
        /// <param name="printName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Thickness GetPrintThickNess(string printName, int type = 0)
        {
            Thickness ts;
            // Both keys are looked up with an empty machine address. "v_leftthickness" is used
            // unless type is 1, which reads "v_zdyprintxjkcall" instead.
            string keyStr = FrontOfficeParameterSettingManager.Instance.GetParameterValueByKey("v_leftthickness", "");//默认值
            if (type == 1)
            {
                keyStr = FrontOfficeParameterSettingManager.Instance.GetParameterValueByKey("v_zdyprintxjkcall", "");
            }

            double d_p = 0;
            if (!string.IsNullOrEmpty(keyStr))
            {//数值存在
                // A value that isn't a number leaves d_p at 0, because TryParse writes 0 when it
                // fails.
                double.TryParse(keyStr, out d_p);
            }
            // Only positive values become a left margin. For example, "12.5" gives
            // Thickness(12.5,0,0,0), while "-3" or "abc" give a zero thickness.
            if (d_p > 0)
            {//大于0 有效
                ts = new Thickness(d_p, 0, 0, 0);
            }
            else
            {
                ts = new Thickness(0, 0, 0, 0);
            }
            return ts;
        }

        /// <summary>
        /// Returns the local queue whose Name matches, else the connected queue whose FullName
        /// matches, else null. If creating LocalPrintServer throws, the result is also null.
        /// </summary>
        public static PrintQueue GetPrintQueue(string printerName)
        {
            LocalPrintServer local_server = null;
            try
            {
                local_server = new LocalPrintServer();
            }
            catch
            {
                local_server = null;
            }

            if (local_server != null)
            {
                PrintQueueCollection LocalPrintQueueCollection = local_server.GetPrintQueues();
                if (LocalPrintQueueCollection == null)
                {//本地打印队列集合不存在
                    return null;
                }
                // Local queues are compared by their short Name only.
                PrintQueue fr = LocalPrintQueueCollection.FirstOrDefault(x => x.Name == printerName);
                if (null == fr)
                {//本地打印机内不存在该打印机，则查找网络打印机
                    // Connections enumerates printer connections, which are compared by FullName
                    // rather than Name.
                    PrintQueueCollection LanPrintQueueCollection = local_server.GetPrintQueues(new EnumeratedPrintQueueTypes[] { EnumeratedPrintQueueTypes.Connections });
                    if (LanPrintQueueCollection != null)
                    {//网络打印队列集合
                        PrintQueue printqueue = LanPrintQueueCollection.FirstOrDefault(x => x.FullName == printerName);
                        if (null == printqueue)
                        {//返回空
                            return null;
                        }
                        else
                        {
                            return printqueue;
                        }
                    }
                }
                else
                {
                    return fr;
                }
            }
            // Reached when the print server couldn't be created or the connection collection is
            // null.
            return null;
        }


        /// <summary>
        /// 获取参数设置项目（员工基本参数表 用于排版打印与自动出口点打印）
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="macAddr"></param>
        /// <returns></returns>
        public static string GetEmpParamSettingValue(string strKey, string macAddr = "")
        {
            string strV_value = "";//值
            // Reads the employee basic parameter table; macAddr defaults to an empty string.
            emp_basic_parameter model = EmployeeManager.Instance.GetJccsModel(strKey, macAddr);
            if (model != null)
            {
                strV_value = model.v_value;
            }
            return strV_value;
        }

    }
}
