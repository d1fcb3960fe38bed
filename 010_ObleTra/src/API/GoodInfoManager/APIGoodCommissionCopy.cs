/*
 * Uploads one pending goods-commission record to the web API and, on success, writes the web ids
 * and versions from the reply back into the matching local commission rows. UploadDataInfoWeb
 * turns the record's stored JSON into a request, or deletes the record when it has none.
 * RequestData posts the request, logs both sides, and passes the reply to
 * WebSystemManager.parseResponseData before checking its error code. On the success code, the
 * reply's message field holds a JSON list. SaveDownloadData resolves each entry to a duty or staff
 * pk by number, then to a commission row by pk, type and item number, and updates that row.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using GarviTro.Common;
using QuaviNex.Log;
using QuaviNex.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.GoodInfoManager
{
    /// <summary>
    /// 商品提成方案
    /// </summary>
    public class APIGoodCommissionCopy
    {
        #region 上传单条数据

        /// <summary>
        /// 上传一条数据
        /// </summary>
        public static void UploadDataInfoWeb(GarviTro.web_sjscjl jlModel)
        {
            // A null record is ignored; nothing is sent or deleted.
            if (jlModel != null)
            {
                HttpRequestParam model = new HttpRequestParam();
                model.jlModel = jlModel;
                model.jsonParam = jlModel.v_info;
                // With no stored JSON there is nothing to post, so the upload record is removed by
                // its pk instead.
                if (model.jsonParam != null)
                {
                    RequestData(model);
                }
                else
                {
                    GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
            }
        }

        private static void RequestData(object o)
        {
            // The argument must be an HttpRequestParam; any other type makes this cast throw.
            HttpRequestParam HttpPostRequestModel = (HttpRequestParam)o;
            string content = HttpPostRequestModel.jsonParam;

            //发送数据到服务器（HTTP）
            string strURL = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "admin/api/upgoodscommission.ashx";
            LogHelper.WriteDebugLog(typeof(APIGoodCommissionCopy), strURL + "\r\n" + content );
            string result = HttpRequestManager.HttpPostRequest(HttpPostRequestModel, strURL);
            LogHelper.WriteDebugLog(typeof(APIGoodCommissionCopy), strURL + "\r\n" + result);

            //解析返回的数据
            Dictionary<string, object> dicData = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(result);

            // A reply that does not parse into a non-empty dictionary is dropped without further
            // handling.
            if (null != dicData && dicData.Count > 0)
            {
                // This runs before the error code is checked, so it sees failure replies as well
                // as successful ones.
                WebSystemManager.Instance.parseResponseData(result, HttpPostRequestModel);

                string errorCode = WebSystemManager.getDicValue(dicData, WebSystemManager.ZENRAREN_RETURN_KEY_ERRORCODE);

                // The message field is read as data only on the 00 code; any other code leads just
                // to a log entry with the web id.
                if (errorCode == WebSystemManager.ZENRAREN_RET_ERROR_CODE_00)
                {
                    //下载的数据进行本地解析和更新
                    SaveDownloadData(WebSystemManager.getDicValue(dicData, WebSystemManager.ZENRAREN_RETURN_KEY_ERRORMESSAGE));
                }
                else
                {
                    string webid = WebSystemManager.getDicValue(dicData, WebSystemManager.ZENRAREN_RETURN_KEY_WEBID);

                    LogHelper.WriteDebugLog(typeof(APIGoodCommissionCopy), errorCode + "\r\n" + webid);
                }
            }
        }

        #endregion

        #region 下载的数据，需要进行进销存的本地解析和更新

        /// <summary>
        /// 下载的数据，需要进行进销存的本地解析和更新
        /// </summary>
        /// <param name="o">下载的数据</param>
        private static void SaveDownloadData(object o)
        {
            // Set by whichever branch runs for the entry, or the entry is skipped before this
            // value is used.
            int modelPk = 0;
            var lstEntity = JsonConvert.DeserializeObject<List<EmpGoodsComCopyParam>>((string)o);

            if (lstEntity != null && lstEntity.Count > 0)
            {
                // The duty, staff and commission lists are loaded once, before the loop. A null
                // list becomes empty, so its lookups find nothing and the entries are skipped.
                var idModels = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModelList();
                if (null == idModels)
                {
                    idModels = new List<GarviTro.base_duty_info>();
                }
                GarviTro.base_duty_info base_model = null;

                var empS = new List<GarviTro.emp_staff_info>();
                empS = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.
                    GetAllEmployeeInfoModelLists(0);
                if (null == empS)
                {
                    empS = new List<GarviTro.emp_staff_info>();
                }
                GarviTro.emp_staff_info emp_model = null;

                var itemPushMoneyModel = new List<GarviTro.emp_goods_push_money>();
                // Only commission rows of item type 1 are candidates for update.
                itemPushMoneyModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetItemPushMoneyListsByItemType(1);
                if (null == itemPushMoneyModel || itemPushMoneyModel.Count == 0)
                {
                    itemPushMoneyModel = new List<GarviTro.emp_goods_push_money>();
                }
                GarviTro.emp_goods_push_money param_model = null;

                foreach (EmpGoodsComCopyParam model in lstEntity)
                {
                    // A type of "1" is looked up among duties by number. Any other value,
                    // including null, is looked up among staff.
                    if (model.modelType == "1")
                    {
                        #region 职务
                        base_model = idModels.FirstOrDefault(item => item.v_no == model.modelNo);
                        if (null == base_model)
                        {
                            continue;
                        }
                        modelPk = base_model.pk;
                        #endregion
                    }
                    else
                    {
                        #region 人员
                        emp_model = empS.FirstOrDefault(item => item.v_no == model.modelNo);
                        if (null == emp_model)
                        {
                            continue;
                        }
                        modelPk = emp_model.pk;
                        #endregion
                    }

                    // The row must match on owner pk, on the numeric form of the entry's type (for
                    // example "1" gives 1), and on item number.
                    param_model = itemPushMoneyModel.FirstOrDefault(item => item.i_model_pk == modelPk && item.i_model_type == model.modelType.ConvertStringToInt() && item.v_item_no == model.itemNo);
                    if (null == param_model)
                    {
                        continue;
                    }

                    // Only the web id and version change; every other field keeps the value it was
                    // loaded with.
                    param_model.i_web_id = model.webId.ConvertStringToInt();
                    param_model.i_version = model.version.ConvertStringToInt();

                    //更新提成数据信息
                    GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.
                        UpdateItemPushMoney(param_model);
                }
            }
        }

        #endregion
    }
}
