using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.SystemManagement;

namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// 前台扩展参数：前台参数表的全部参数，与 GetSystemParameterData 同样的 k/v 结构
        /// </summary>
        private static Dictionary<string, object> getQtExtendParameterData(object record)
        {
            List<Dictionary<string, string>> parameters = new List<Dictionary<string, string>>();
            foreach (business_parameter_setting item in FrontOfficeParameterSettingManager.Instance.GetParameterModelList() ?? new List<business_parameter_setting>())
            {
                parameters.Add(new Dictionary<string, string> { { "k", item.v_key }, { "v", item.v_value } });
            }
            return ParameterPackage(record, parameters);
        }

        /// <summary>
        /// 控制表参数：系统参数表的全部参数，与 GetSystemParameterData 同样的 k/v 结构
        /// </summary>
        private static Dictionary<string, object> DateSelect(object record)
        {
            List<Dictionary<string, string>> parameters = new List<Dictionary<string, string>>();
            foreach (sys_basic_parameter item in SystemParameterSettingManager.Instance.jccsGetModelList("") ?? new List<sys_basic_parameter>())
            {
                parameters.Add(new Dictionary<string, string> { { "k", item.v_key }, { "v", item.v_value } });
            }
            return ParameterPackage(record, parameters);
        }

        private static Dictionary<string, object> ParameterPackage(object record, List<Dictionary<string, string>> parameters)
        {
            Dictionary<string, object> package = new Dictionary<string, object>();
            package.Add("ccode", ObleTra.EvsaNo.WebSystemManager.Instance.getCcode());
            package.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            package.Add("operator_pk", ((web_sjscjl)record).i_operator_pk);
            package.Add("operator_name", ((web_sjscjl)record).v_operator_name);
            package.Add("data", parameters);
            return package;
        }
    }
}
