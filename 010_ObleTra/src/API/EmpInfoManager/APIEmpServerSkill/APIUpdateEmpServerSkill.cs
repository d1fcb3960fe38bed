/*
 * Pushes one employee's service-skill codes to a remote HTTP endpoint for a given upload record.
 * The entry method wraps the record in an HttpRequestParam and asks getParam for a JSON body,
 * which getEmpServerItem fills. When a body exists, getResponseMessageEvent posts it and reads the
 * reply. When no body can be built, the method logs and deletes the record instead. The
 * HttpRequestParam instance carries the record and the JSON between these steps.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.EvsaNo;
using ObleTra.Common;
using QuaviNex.Common;
using System.Linq;

namespace ObleTra.API.EmpInfoManager.APIEmpServerSkill
{
    public class APIUpdateEmpServerSkill
    {
        public static void UpdateEmpServerSkill(web_sjscjl jlModel)
        {
            HttpRequestParam obj = null;

            // A null record returns before anything is built, so nothing is posted, logged or
            // deleted.
            if (jlModel == null)
            {
                return;
            }

            obj = new ObleTra.Common.HttpRequestParam();
            obj.jlModel = jlModel;

            // getParam returns null when the employee referenced by the record's v_info is not
            // found, and that null picks the branch below.
            obj.jsonParam = getParam(obj);

            if (obj.jsonParam != null)
            {
                // The post path returns here and leaves the upload record in place, so the
                // deletion below runs only when no body was built.
                getResponseMessageEvent(obj);
                return;
            }

            // The log call is wrapped so an exception from ToString or the logger cannot stop the
            // record deletion that follows.
            try
            {
                LogHelper.WriteDebugLog(typeof(APIUpdateEmpServerSkill), "UpdateEmpServerSkill post jl " + jlModel.ToString());
            }
            catch (Exception)
            {
            }
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        private static string getParam(object obj)
        {
            emp_staff_info info = null;
            List<base_server_item_info> serverItemList = null;

            // The argument is cast to HttpRequestParam, so any other non-null type throws
            // InvalidCastException.
            if (obj == null || ((HttpRequestParam)obj).jlModel == null)
            {
                return null;
            }

            info = (emp_staff_info)EmployeeManager.Instance.GetNoEmployeeInfoModel(((HttpRequestParam)obj).jlModel.v_info);

            if (info == null)
            {
                return null;
            }

            serverItemList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList();

            List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();

            // A built body holds exactly one employee entry inside the Data list, serialized as
            // {"Data":[{...}]}.
            data.Add(getEmpServerItem(((HttpRequestParam)obj).jlModel, info, serverItemList));

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("Data", data);
            string jsonParam = JsonHelper.ToJson(dic);
            return jsonParam;
        }

        public static Dictionary<string, object> getEmpServerItem(web_sjscjl jlModel, emp_staff_info info, List<base_server_item_info> serverItemList)
        {
            Dictionary<string, object> empDic = new Dictionary<string, object>();
            empDic.Add("Scode", WebSystemManager.Instance.getScode());
            empDic.Add("V_no", info.v_no);
            empDic.Add("I_Operator_PK", jlModel.i_operator_pk);
            empDic.Add("V_Operator_Name", jlModel.v_operator_name);

            // A null item list becomes an empty one, so the lookup below matches nothing and
            // List_ServerList is sent empty.
            if (serverItemList == null)
            {
                serverItemList = new List<base_server_item_info>();
            }

            base_server_item_info serverItemEntity = null;
            List<string> serverItemStrs = new List<string>();
            List<base_attendance_staff_server> staffServers = AttendanceShiftManager.Instance.GetServerItemsToStaffPK(info.pk);
            if (staffServers != null && staffServers.Count > 0)
            {
                foreach (var item in staffServers)
                {
                    // Each staff service pk is looked up linearly, so unmatched pks are skipped
                    // and repeated pks add repeated codes; for example, staff pks 3 and 7 with
                    // only item 3 (v_no A01) present give [A01].
                    serverItemEntity = serverItemList.FirstOrDefault(p => p.pk == item.i_server_pk);
                    if (serverItemEntity != null)
                    {
                        serverItemStrs.Add(serverItemEntity.v_no);
                    }
                }
            }

            empDic.Add("List_ServerList", serverItemStrs);

            return empDic;
        }

        private static void getResponseMessageEvent(Object s)
        {
            string strUrl = null;
            string jsonParam = null;
            string jsonResult = null;
            Dictionary<string, object> dic = null;
            string intNums = null;

            if (s == null)
            {
                return;
            }

            jsonParam = ((HttpRequestParam)s).jsonParam;
            // The URL is the protocol and address constants followed by the fixed sync path.
            strUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/emp/syncstaffskill";

            LogHelper.WriteDebugLog(typeof(APIUpdateEmpServerSkill), "response :" + strUrl + "\r" + jsonParam);

            jsonResult = HttpRequestManager.HttpPostRequest(((HttpRequestParam)s), strUrl);

            LogHelper.WriteDebugLog(typeof(APIUpdateEmpServerSkill), "response :" + strUrl + "\r\r返回：" + jsonResult);

            dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(jsonResult);

            if (dic == null)
            {
                return;
            }

            if (dic.Count == 0)
            {
                return;
            }

            // Parsing runs before the Success check, so it happens for every non-empty reply,
            // including one whose Success is 0.
            WebSystemManager.Instance.parseResponseData(jsonResult, (HttpRequestParam)s);

            intNums = WebSystemManager.getDicValue(dic, "Success");

            // A Success of "0" returns without logging, and any other value falls through to the
            // message log.
            if (intNums == "0")
            {
                return;
            }

            string strMes = WebSystemManager.getDicValue(dic, "Msg");

            LogHelper.WriteDebugLog(typeof(APIUpdateEmpServerSkill), "jsonResult 接收 " + intNums + "\r返回：" + strMes);
        }
    }
}
