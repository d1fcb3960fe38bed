/*
 * Uploads one local goods-type record to the remote API and stores the version number the server
 * returns. UpdateGoodType builds the JSON request body from the current local goods type. If that
 * type can no longer be found, it deletes the upload record instead of sending anything. Otherwise
 * ParseUpdateGoodTypeResopnse posts the body and checks the response code. On success it passes
 * the result on to UpdateGoodTypeVersion, which writes the returned version back to the local row.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.GoodTypeManager
{
    /// <summary>
    /// 商品类型上传
    /// </summary>
    public class APIUpdateGoodType
    {
        /// <summary>
        /// 上传商品类型信息
        /// </summary>
        public static void UpdateGoodType(web_sjscjl jlModel)
        {
            // A null record means there is nothing to upload, so the method returns without
            // sending a request or deleting anything.
            if (jlModel == null)
                return;
            HttpRequestParam httpParam = new HttpRequestParam();
            httpParam.jlModel = jlModel;
            // The JSON body comes back null only when the goods type named by the record's v_info
            // is no longer found locally.
            httpParam.jsonParam = GetUpdateGoodTypeHttpJson(httpParam);
            if (httpParam.jsonParam != null)
            {
                //发送请求并解析返回结果
                ParseUpdateGoodTypeResopnse(httpParam);
            }
            else
            {
                //商品类型不存在,删除上传记录
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 生成上传的字符串信息
        /// </summary>
        private static string GetUpdateGoodTypeHttpJson(object o)
        {
            string jsonParam = null;
            // The loop runs at most once; break is used as an early exit from a single block.
            while (true)
            {
                // The record's v_info is the key used to look up the goods type, together with the
                // argument 1.
                base_goods_type goodsModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModel(((HttpRequestParam)o).jlModel.v_info, 1);
                if (goodsModel == null)
                    break;
                Dictionary<string, object> paramDict = new Dictionary<string, object>();
                paramDict.Add("operator_pk", ((HttpRequestParam)o).jlModel.i_operator_pk);
                paramDict.Add("operator_name", ((HttpRequestParam)o).jlModel.v_operator_name);
                paramDict.Add("scode", WebSystemManager.Instance.getScode());
                paramDict.Add("no", goodsModel.v_no);
                paramDict.Add("name", goodsModel.v_name);
                paramDict.Add("parent_no", goodsModel.v_parent_no);
                paramDict.Add("sort_num", goodsModel.i_sort_num);
                paramDict.Add("support_mem_card", goodsModel.i_support_mem_card);
                paramDict.Add("small_items", goodsModel.i_small_items);
                
                // The dictionary keys become the field names in the JSON body, so renaming a key
                // changes what the server receives.
                jsonParam = QuaviNex.Common.JsonHelper.ToJson(paramDict);
                break;
            }
            return jsonParam;
        }

        /// <summary>
        /// 发送请求并解析响应的结果
        /// </summary>
        private static void ParseUpdateGoodTypeResopnse(object o)
        {
            while (true)
            {
                //请求参数信息
                string requestStr = ((HttpRequestParam)o).jsonParam;
                //请求的url地址
                string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/BLL/ExecSPWithJSON";
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateGoodType), "解析响应开卡类型url:" + url + "\r\n请求参数:" + requestStr);
                //请求结果信息
                string resopnseStr = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateGoodType), "解析响应开卡类型url:" + url + "\r\n返回结果:" + resopnseStr);
                //请求结果
                Dictionary<string, object> responseObj = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(resopnseStr);
                // A response that is empty or cannot be parsed into a non-empty dictionary is
                // ignored without logging a failure.
                if (responseObj != null &&  responseObj.Count > 0)
                {
                    // parseResponseData sees every non-empty response, whatever its code, and runs
                    // before the code is checked.
                    WebSystemManager.Instance.parseResponseData(resopnseStr, (HttpRequestParam)o);
                    String code = WebSystemManager.getDicValue(responseObj, "code");
                    // The code is compared as the string "200", so a different format for the code
                    // value counts as a failure.
                    if (code == "200")
                    {
                        // The "result" value is handed on as an object and later cast to string
                        // before it is parsed as JSON.
                        UpdateGoodTypeVersion(WebSystemManager.getDicValue(responseObj, "result"));
                    }
                    else
                    {
                        String msg = WebSystemManager.getDicValue(responseObj, "msg");
                        QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateGoodType), "更新商品类型失败,code:" + code + ",msg:" + msg);
                        break;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// 更新本地商品类型的版本号
        /// </summary>
        private static void UpdateGoodTypeVersion(object o)
        {
            // The result is expected to be a JSON object whose "no" and "version" fields identify
            // the goods type and give its new version.
            ParamManager.ResultParam.VersionParam param = QuaviNex.Common.JsonHelper.FromJson<ParamManager.ResultParam.VersionParam>((string)o);
            base_goods_type model = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModel(param.no, 1);
            // If the goods type the server names is not found locally, the returned version is
            // dropped.
            if (model!=null)
            {
                // The version comes as a string and is converted to an int before the row is
                // saved.
                model.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(param.version);
                GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateGoodsType(model);
            }
        }
    }
}
