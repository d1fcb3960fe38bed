using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using QuaviNex;
using System.IO.Ports;
using ElmeVia;

namespace ElmeVia.Modules.ParameterSetting
{
    public partial class FrontOfficeParameterSetting
    {
        /// <summary>
        /// 银行、现金、MIS、客显说明参数键
        /// </summary>
        public static string v_bank_description;
        public static string v_cash_description;
        public static string v_mis_description;
        public static string v_face_show_description;

        /// <summary>
        /// 洗浴排队按员工分组、按员工列表分组参数键
        /// </summary>
        public static string c_bath_center_line_by_staff;
        public static string c_bath_center_line_by_staff_list;

        /// <summary>
        /// 结账检查库存、客人点单、员工头像关闭、库存下限参数键
        /// </summary>
        public static string i_enable_settle_check_stock;
        public static string i_guests_of_the_order;
        public static string i_staff_img_isclose;
        public static string i_strocks_min_count;

        /// <summary>
        /// 参数所属的站点来源：本机站点由网卡地址查得
        /// </summary>
        private static object GetClientKeySource()
        {
            return GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance;
        }

        private static string GetClientKeyName()
        {
            return QuaviNex.Common.GetSystemInfo.GetMacAddress();
        }

        private static object GetClientKey(object source, string name)
        {
            return ((GarviTro.BLL.BaseDataManagement.ClientSiteManager)source).getSiteNoByMac(name);
        }

        private static object GetParameterManager()
        {
            return GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager.Instance;
        }

        /// <summary>
        /// owner 为 null 时查共用参数（v_mac 为空），否则查该站点的参数
        /// </summary>
        private static bool ParameterExists(object manager, string key, string owner)
        {
            return ((GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager)manager).IsExistParameterDataByKey(key, owner);
        }

        private static void SetParameterKey(business_parameter_setting setting, string key)
        {
            setting.v_key = key;
        }

        private static void SetParameterValue(business_parameter_setting setting, string value)
        {
            setting.v_value = value;
        }

        private static void SetParameterOwner(business_parameter_setting setting, string owner)
        {
            setting.v_mac = owner;
        }

        private static string GetParameterOwner(business_parameter_setting setting)
        {
            return setting.v_mac;
        }

        private static bool IsDifferent(string left, string right)
        {
            return left != right;
        }

        private static bool AddParameter(object manager, business_parameter_setting setting)
        {
            setting.t_create_time = System.DateTime.Now;
            return ((GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager)manager).AddParameter(setting);
        }

        private static bool UpdateParameter(object manager, business_parameter_setting setting)
        {
            return ((GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager)manager).UpdateParameter(setting);
        }

        /// <summary>
        /// 同一站点同一键只留一行
        /// </summary>
        private static bool RefreshParameter(object manager, string key)
        {
            return ((GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager)manager).RemoveParamsForKey(key);
        }

        private static string GetString(int id)
        {
            return VxD7baY7Ab3TZhuo4x8.fh9VKdYqUooUTNT3Tmd.fqVfoPEHkE(id);
        }

        /// <summary>
        /// 参数设置的资源文字：程序的资源里没有这些文字，取得空串（与隐藏字符串一样不解码）
        /// </summary>
        private static class ResourceManager
        {
            internal static string SysParameterSettingErrorWithKeyInfo
            {
                get { return string.Empty; }
            }
        }
    }
}
