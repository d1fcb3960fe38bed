/*
 * Sends a locally stored goods type to a remote HTTP API and stores the version the server
 * returns. AddGoodType takes an upload record and builds a JSON body from the goods type found by
 * the record's v_info. If no such goods type exists, it deletes the record; otherwise it posts the
 * body. When the reply carries error code "00", atferSucc reads a number and a version from its
 * v_data and writes the version back onto the matching local goods type.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.GoodTypeManager
{
    public class APIAddGoodType
    {
        public static void AddGoodType(web_sjscjl jlModel)
        {
            // A null record is ignored, so nothing is sent and nothing is deleted.
            if (jlModel != null)
            {
                HttpRequestParam httpRequestParam = new HttpRequestParam();
                httpRequestParam.jlModel = jlModel;
                // jlModel must be set before this call, because GetJsonParam reads it to find the
                // goods type.
                httpRequestParam.jsonParam = GetJsonParam(httpRequestParam);
                if (httpRequestParam.jsonParam != null)
                {
                    GetAPIAddGoodType(httpRequestParam);
                }
                else
                {
                    // A null body means no goods type matches the record's v_info, so the record
                    // is deleted rather than posted.
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
            }
        }

        private static string GetJsonParam(object o)
        {
            HttpRequestParam httpRequestParam = (HttpRequestParam)o;
            // The type is looked up by the record's v_info with 1 as the second argument;
            // atferSucc uses the same call form with the returned number.
            base_goods_type base_goods_type = GoodsManagement.Instance.GetGoodsTypeModel(httpRequestParam.jlModel.v_info, 1);
            if (base_goods_type == null)
            {
                return null;
            }
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // The operator key and name come from the upload record, the system code from
            // WebSystemManager, and the other fields from the goods type.
            dictionary.Add("i_operator_pk", httpRequestParam.jlModel.i_operator_pk);
            dictionary.Add("v_operator_name", httpRequestParam.jlModel.v_operator_name);
            dictionary.Add("v_scode", WebSystemManager.Instance.getScode());
            dictionary.Add("v_no", base_goods_type.v_no);
            dictionary.Add("v_name", base_goods_type.v_name);
            dictionary.Add("v_parent_no", base_goods_type.v_parent_no);
            dictionary.Add("i_sort_num", base_goods_type.i_sort_num);
            dictionary.Add("i_support_mem_card", base_goods_type.i_support_mem_card);
            dictionary.Add("i_small_items", base_goods_type.i_small_items);
            return JsonHelper.ToJson(dictionary);
        }

        private static void GetAPIAddGoodType(object o)
        {
            HttpRequestParam httpRequestParam = (HttpRequestParam)o;
            string jsonParam = httpRequestParam.jsonParam;
            string format = string.Concat(
                WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL,
                WebSystemManager.ZENRAREN_HTTP_API_ADDRESS,
                "scsn/base/goodstype.do?method=addGoodsType");
            LogHelper.WriteDebugLog(typeof(APIAddGoodType), "方法:新增商品分类, 地址:" + format + ", 参数:" + jsonParam);
            // The whole parameter object, which carries jsonParam, is posted to the URL built from
            // the protocol, the address and a fixed path.
            string text = HttpRequestManager.HttpPostRequest(httpRequestParam, format);
            LogHelper.WriteDebugLog(typeof(APIAddGoodType), "方法:新增商品分类, 地址:" + format + ", 结果:" + text);
            Dictionary<string, object> dictionary = JsonHelper.FromJson<Dictionary<string, object>>(text);
            // A reply that fails to parse, or parses to an empty dictionary, counts as no reply,
            // and this method then does nothing more.
            bool noReply;
            if (dictionary != null)
            {
                noReply = (dictionary.Count == 0);
            }
            else
            {
                noReply = true;
            }
            if (!noReply)
            {
                // parseResponseData receives the raw text before the error code is checked, so it
                // runs for both success and failure replies.
                WebSystemManager.Instance.parseResponseData(text, httpRequestParam);
                string errorCode = WebSystemManager.getDicValue(dictionary, "v_errCode");
                // Only "00" counts as success; any other code is logged together with its
                // v_errDesc text.
                if (errorCode == "00")
                {
                    APIAddGoodType.atferSucc(WebSystemManager.getDicValue(dictionary, "v_data"));
                }
                else
                {
                    LogHelper.WriteDebugLog(typeof(APIAddGoodType), "方法:新增商品分类 " + errorCode + "  " + WebSystemManager.getDicValue(dictionary, "v_errDesc"));
                }
            }
        }

        private static void atferSucc(object o)
        {
            // v_data is read as a JSON string with no and version fields; for example, a version
            // of "7" is stored as i_version 7.
            VersionParam versionParam = JsonHelper.FromJson<VersionParam>((string)o);
            base_goods_type base_goods_type = GoodsManagement.Instance.GetGoodsTypeModel(versionParam.no, 1);
            // If the goods type no longer exists locally, the returned version is dropped.
            if (base_goods_type != null)
            {
                base_goods_type.i_version = new int?(DataExtensions.ConvertStringToInt(versionParam.version));
                GoodsManagement.Instance.UpdateGoodsType(base_goods_type);
            }
        }

        public APIAddGoodType()
        {
        }
    }
}
