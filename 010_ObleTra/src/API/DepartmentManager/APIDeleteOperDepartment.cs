/*
 * Sends one deletion record to a remote HTTP endpoint. DeleteOperDepartment stores the record in
 * an HttpRequestParam and turns it into JSON with assembleParam. If JSON comes back it posts it
 * with requestWeb; otherwise it deletes the local record by its pk. The JSON holds the operator
 * fields, a code from WebSystemManager and v_info. requestWeb logs the request and reply, passes
 * any non-empty reply to parseResponseData, then checks the returned code.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.DepartmentManager
{
    public class APIDeleteOperDepartment
    {
        public static void DeleteOperDepartment(web_sjscjl jlModel)
        {
            // A null record returns at once: nothing is sent and nothing is deleted.
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // assembleParam reads param.jlModel, so jlModel must be set before this call.
            param.jsonParam = assembleParam(param);
            if (param.jsonParam != null)
            {
                requestWeb(param);
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        #region 组装参数

        /// <summary>
        /// 组装功能参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string assembleParam(object o)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            parms.Add(HttpParamConstant.PARAM_PERSON_ID, ((HttpRequestParam)o).jlModel.i_operator_pk);
            parms.Add(HttpParamConstant.PARAM_OPERATOR_TYPE_ID, ((HttpRequestParam)o).jlModel.v_operator_name);
            parms.Add(HttpParamConstant.PARAM_SCODE, WebSystemManager.Instance.getScode());

            List<string> cols = new List<string>();

            // v_info is sent as a one-element array rather than a plain string.
            cols.Add(((HttpRequestParam)o).jlModel.v_info);

            var colDatas = cols.ToArray();

            parms.Add(HttpParamConstant.PARAM_INFO, colDatas);

            var jsonData = QuaviNex.Common.JsonHelper.ToJson(parms);

            return jsonData;
        }
        #endregion

        #region 请求WEB服务器
        /// <summary>
        /// 请求WEB服务器
        /// </summary>
        /// <param name="o"></param>
        private static void requestWeb(object o)
        {
            string msg;

            string jsonParam = ((HttpRequestParam)o).jsonParam;

            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + HttpRequestURLConstant.URL_UPLOAD_OPER_DEPARTMENT_ASSORTED_DELETE;//请求的URL

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIDeleteOperDepartment), "上传删除操作员部门配合业务数据请求：" + url + "，参数：" + jsonParam);

            // The whole param object is passed, so jsonParam must already be set.
            msg = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIDeleteOperDepartment), "上传删除操作员部门配合业务数据请求：" + url + "，返回数据：" + msg);

            Dictionary<string, object> listMsg = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(msg);
            // A null or empty reply returns without calling parseResponseData or logging a
            // failure.
            if (listMsg == null || listMsg.Count == 0)
            {
                return;
            }

            // This runs before the code check, so it also sees failure replies.
            WebSystemManager.Instance.parseResponseData(msg, (HttpRequestParam)o);

            string ret = WebSystemManager.getDicValue(listMsg, HttpParamConstant.PARAM_CODE);
            // The code is compared as the string "200"; any other value is logged with the error
            // message.
            if (ret == "200")
            {
                return;
            }

            string failDesc = WebSystemManager.getDicValue(listMsg, HttpParamConstant.PARAM_ERROR_MSG);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIDeleteOperDepartment), "上传删除操作员部门配合业务数据失败：" + ret + "，" + failDesc);
        }
        #endregion
    }
}
