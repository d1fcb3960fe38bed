/*
 * Uploads one department to a remote HTTP API and then records the version the server returns.
 * AddDepartment wraps the web_sjscjl record in an HttpRequestParam. GetJsonParam looks up the
 * department named by v_info and builds the JSON body from it. If no department is found, the
 * upload record is deleted instead of being sent. SendRequest posts the body to the doInfo
 * endpoint. When S_STAT is "SYN0004", UpdateDate reads the SI payload and saves its version onto
 * the local department.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObleTra.Common;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using ObleTra.ParamManager.ResultParam;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using QuaviNex.Log;
using System.Collections.Generic;

namespace ObleTra.API.DepartmentManager
{
    public class APIAddDepartment
    {
        public static void AddDepartment(web_sjscjl jlModel)
        {
            if (jlModel!=null)
            {
                HttpRequestParam p = new HttpRequestParam();
                p.jlModel = jlModel;

                // GetJsonParam returns null when no department matches jlModel.v_info, so this
                // value decides between posting and discarding.
                p.jsonParam = GetJsonParam(p);

                if (p.jsonParam != null)
                {
                    SendRequest(p);
                }
                else
                {
                    // The upload record is removed when its department no longer exists, so no
                    // request is ever sent for it.
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
            }

        }

        /// <summary>
        /// 发送新增部门请求
        /// </summary>
        /// <param name="o"></param>
        private static void SendRequest(object o)
        {
            HttpRequestParam p = (HttpRequestParam)o;
            string s = p.jsonParam;
            string doURL = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "ht_sobint/doInfo";
            LogHelper.WriteDebugLog(typeof(APIAddDepartment), string.Concat("URl:", doURL, "DATA", s));
            string 返回结果 = HttpRequestManager.HttpPostRequest(p, doURL);
            LogHelper.WriteDebugLog(typeof(APIAddDepartment), string.Concat("URl:", doURL, "do结果", 返回结果));
            // An empty or unparseable reply ends processing here, without calling
            // parseResponseData or logging a status.
            var dic = JsonHelper.FromJson<Dictionary<string, object>>(返回结果);
            if (dic == null || dic.Count == 0)
            {
                return;
            }
            // parseResponseData runs for every non-empty reply, before the status code is checked.
            WebSystemManager.Instance.parseResponseData(返回结果, p);
            string q四种 = WebSystemManager.getDicValue(dic, "S_STAT");
            // Only an S_STAT of "SYN0004" leads to a local update; any other value is just logged
            // together with msg.
            if (q四种 == "SYN0004")
            {
                UpdateDate(WebSystemManager.getDicValue(dic, "SI"));
                return;
            }
            string msg = WebSystemManager.getDicValue(dic, "msg");
            LogHelper.WriteDebugLog(typeof(APIAddDepartment), string.Concat("S_STAT:", q四种, " msg:", msg));
        }

        /// <summary>
        /// 获取发送POST请求参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string GetJsonParam(Object o)
        {
            base_department_info dep = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetDepartmentModel(((HttpRequestParam)o).jlModel.v_info, 0);
            if (dep == null)
            {
                return null;
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();
            // The body carries the operator identity and scode, followed by the department's no,
            // name, parent_no and sort_num.
            dic.Add("userid", ((HttpRequestParam)o).jlModel.i_operator_pk);
            dic.Add("userName", ((HttpRequestParam)o).jlModel.v_operator_name);
            dic.Add("scode", WebSystemManager.Instance.getScode());

            dic.Add("no", dep.v_no);
            dic.Add("name", dep.v_name);
            dic.Add("parent_no", dep.v_parent_no);
            dic.Add("sort_num", dep.i_sort_num);
            return JsonHelper.ToJson(dic);
        }

        private static void UpdateDate(Object o)
        {
            // SI is read as JSON carrying no and version; the cast requires getDicValue to have
            // returned a string.
            VersionParam p = JsonHelper.FromJson<VersionParam>((string)o);

            base_department_info model = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetDepartmentModel(p.no, 0);

            if (model != null)
            {

                // version arrives as text and is converted with ConvertStringToInt before the
                // department is saved.
                model.i_version = p.version.ConvertStringToInt();
                GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.UpdateDepartment(model);
            }
        }
    }
}
