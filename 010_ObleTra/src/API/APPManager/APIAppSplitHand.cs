/*
 * Builds a JSON body from a record's v_info and posts it to the AppSplitHand endpoint.
 * AppSplitHand hands the record to getEntBack, which builds the body or returns null. A null body
 * means no request is sent. Otherwise callQuery_GetList builds the URL from the local scode and
 * the record's v_id, posts the request and parses the reply. Failures are only written to the
 * debug log; nothing is returned or thrown to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.APPManager
{
    public class APIAppSplitHand
    {
        /// <summary>
        /// 拆屏
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AppSplitHand(web_sjscjl jlModel)
        {
            if (jlModel == null)
                return;

            HttpRequestParam reqParam = new HttpRequestParam();
            reqParam.jlModel = jlModel;
            reqParam.jsonParam = getEntBack(jlModel);

            // A null body from getEntBack ends the call silently, with no request and no log
            // entry.
            if (reqParam.jsonParam != null)
                callQuery_GetList(reqParam);
        }

        /// <summary>
        /// The parameter must be an HttpRequestParam with jlModel set. Otherwise the as cast yields
        /// null and the next line throws.
        /// </summary>
        private static void callQuery_GetList(object param)
        {
            HttpRequestParam reqParam = param as HttpRequestParam;
            string v_info = reqParam.jlModel.v_info;
            Dictionary<string, object> dicData = JsonHelper.FromJson<Dictionary<string, object>>(v_info);
            string v_id = WebSystemManager.getDicValue(dicData, "v_id");
            string strJson = reqParam.jsonParam;
            // The URL takes the form protocol + address + "/api/AppSplitHand/" + scode + "/" +
            // v_id. v_id is read from the same v_info JSON that getEntBack used for the body.
            string strUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/AppSplitHand/" + WebSystemManager.Instance.getScode() + "/" + v_id;

            LogHelper.WriteDebugLog(typeof(APIAppSplitHand), "=======url====" + strUrl + "====param====" + strJson);

            string strResult = HttpRequestManager.HttpPostRequest(reqParam, strUrl);

            LogHelper.WriteDebugLog(typeof(APIAppSplitHand), "=======url====" + strUrl + "====result====" + strResult);

            Dictionary<string, object> dicResultData = JsonHelper.FromJson<Dictionary<string, object>>(strResult);

            // A null or empty parsed reply ends here, so only the debug line above records it.
            if (dicResultData == null || dicResultData.Count <= 0)
            {
                return;
            }

            string returncode = WebSystemManager.getDicValue(dicResultData, GarviTro.Common.StaticData_VBEC.J_returncode);

            // A success code ends quietly. Only other codes reach the error log below.
            if (returncode == Common.ZenrarenError.ZENRAREN_POLICY_WITH_KEY_SUCCESS)
            {
                return;
            }

            string returnmsg = WebSystemManager.getDicValue(dicResultData, GarviTro.Common.StaticData_VBEC.J_returnmsg);

            LogHelper.WriteDebugLog(typeof(APIAppSplitHand), string.Format("拆屏接口返回错误 returncode:{0} returnmsg:{1}", returncode, returnmsg));
        }


        private static string getEntBack(web_sjscjl jlModel)
        {
            Dictionary<string, object> info = JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);
            string v_type = WebSystemManager.getDicValue(info, "v_type");
            Dictionary<string, object> dic = new Dictionary<string, object>();

            // When v_type is empty or differs from the success constant, the body carries only
            // v_type and v_did, with no dat section and no hand lookup.
            if (string.IsNullOrEmpty(v_type) || v_type != Common.ZenrarenError.ZENRAREN_POLICY_WITH_KEY_SUCCESS)
            {
                dic.Add("v_type", v_type);
                dic.Add(GarviTro.Common.StaticData_VBEC.J_v_did, WebSystemManager.getDicValue(info, GarviTro.Common.StaticData_VBEC.J_v_did));//"v_did"
                return JsonHelper.ToJson(dic);
            }

            string scode = WebSystemManager.getDicValue(info, GarviTro.Common.StaticData_VBEC.J_v_list);
            if (string.IsNullOrEmpty(scode))
                return null;

            // For example, v_list "A1,B2" gives two numbers, and each is looked up separately
            // below.
            string[] hand_nos = scode.Split(',');
            if (hand_nos == null || hand_nos.Length == 0)
                return null;

            dic.Add("v_type", v_type);
            dic.Add(GarviTro.Common.StaticData_VBEC.J_v_did, WebSystemManager.getDicValue(info, GarviTro.Common.StaticData_VBEC.J_v_did));//"v_did"

            List<base_hand_info> yzbdlModelList = HandManager.Instance.GetHandModelList();
            if (yzbdlModelList == null || yzbdlModelList.Count == 0)
                return null;

            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData.Add(GarviTro.Common.StaticData_VBEC.J_v_scode, WebSystemManager.Instance.getScode()); // "v_scode"
            List<Dictionary<string, object>> yzbdlList = new List<Dictionary<string, object>>();
            // Numbers with no matching v_no in the hand list are skipped. A number listed twice
            // adds two identical entries.
            foreach (var item in hand_nos)
            {
                base_hand_info yzbdlModel = yzbdlModelList.FirstOrDefault(o => o.v_no == item);
                if (yzbdlModel == null)
                    continue;

                Dictionary<string, object> dd = new Dictionary<string, object>();
                dd.Add(GarviTro.Common.StaticData_VBEC.J_v_no, yzbdlModel.v_no);//"v_no"
                dd.Add(GarviTro.Common.StaticData_VBEC.J_v_name, yzbdlModel.v_name);//"v_name"
                dd.Add(GarviTro.Common.StaticData_VBEC.J_v_zuhao_no, yzbdlModel.v_zuhao_no);//"v_zuhao_no"
                yzbdlList.Add(dd);
            }

            // If no listed number matched, no body is built and the request is skipped.
            if (yzbdlList.Count == 0)
                return null;

            dicData.Add(GarviTro.Common.StaticData_VBEC.J_v_list, yzbdlList);//"v_list"
            dic.Add(GarviTro.Common.StaticData_VBEC.J_dat, dicData);//"dat"
            string strJson = JsonHelper.ToJson(dic);
            return strJson;
        }
    }
}
