/*
 * Turns a web_sjscjl record, whose v_info field holds JSON, into a request body, posts it to a
 * remote HTTP API and logs the reply. AppExchangeHand is the entry point. GetHttpJsonParam builds
 * the body, and only a non-null body reaches DoHttpExcuter. DoHttpExcuter parses v_info again to
 * choose the interface path, sends the post and checks the status field of the reply. No state is
 * kept between calls, and every method is static.
 */
using System.Collections.Generic;
using System.Linq;

using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.Common;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;

namespace ObleTra.API.APPManager
{
    public class APIAppExchangeHand
    {

        /// <summary>
        /// A null record is ignored. A null body from GetHttpJsonParam means a required value or
        /// lookup was missing, so nothing is sent.
        /// </summary>
        public static void AppExchangeHand(web_sjscjl jlModel)
        {
            if (jlModel == null)
                return;
            HttpRequestParam hrp = new HttpRequestParam();
            hrp.jlModel = jlModel;
            hrp.jsonParam = GetHttpJsonParam(jlModel);
            if (hrp.jsonParam != null)
                //執行http請求
                DoHttpExcuter(hrp);
        }

        private static string GetHttpJsonParam(web_sjscjl jlModel)
        {
            var dicParam = JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);
            var vNo = WebSystemManager.getDicValue(dicParam, WebSystemManager.SHOP_KEY_NAME);
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // Any shop value other than exactly "0", an empty one included, takes the short route.
            // The body then holds only the shop and id keys, with no bill or hand checks.
            if (string.IsNullOrEmpty(vNo) || vNo != "0")
            {
                dic.Add(WebSystemManager.SHOP_KEY_NAME, vNo);
                dic.Add(WebSystemManager.ID_KEY_NAME, WebSystemManager.getDicValue(dicParam, WebSystemManager.ID_KEY_NAME));
                return JsonHelper.ToJson(dic);
            }
            var billNo = WebSystemManager.getDicValue(dicParam, WebSystemManager.BILL_NO_KEY_NAME);
            if (string.IsNullOrEmpty(billNo))
                return null;
            var handNo = WebSystemManager.getDicValue(dicParam, WebSystemManager.HAND_NO_KEY_NAME);
            var exchangeValue = WebSystemManager.getDicValue(dicParam, WebSystemManager.EXCHANGE_KEY_NAME);
            // Each of the four lookups below must return a model. If any returns null, the method
            // returns null and no request is made.
            var billModel = BillsManager.Instance.GetBillOrderDataModel(billNo);
            if (billModel == null)
                return null;
            var handModel = HandManager.Instance.GetHandInfoModelByNo(handNo);
            if (handModel == null)
                return null;
            var handTypeModel = HandManager.Instance.GetHandTypeModel(handModel.i_type_pk);
            if (handTypeModel == null)
                return null;
            var roomAreaModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel(handModel.i_room_area_pk);
            if (roomAreaModel == null)
                return null;
            dic.Add(WebSystemManager.SHOP_KEY_NAME, vNo);
            dic.Add(WebSystemManager.ID_KEY_NAME, WebSystemManager.getDicValue(dicParam, WebSystemManager.ID_KEY_NAME));
            // When the shop value is "0", the body nests the hand's v_no, the bill number and the
            // exchange value under the data key, next to the shop and id keys.
            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData.Add(WebSystemManager.HAND_KEY_NAME, handModel.v_no);
            dicData.Add(WebSystemManager.BILL_NO_KEY_NAME, billNo);
            dicData.Add(WebSystemManager.EXCHANGE_NO_KEY_NAME, exchangeValue);
            dic.Add(WebSystemManager.DATA_KEY_NAME, dicData);
            return JsonHelper.ToJson(dic);
        }

        private static void DoHttpExcuter(HttpRequestParam obj)
        {
            Dictionary<string, object> dicJson = null;
            string strSign = null, strData = null;
            var dicParam = JsonHelper.FromJson<Dictionary<string, object>>(obj.jlModel.v_info);
            var vInterface = WebSystemManager.getDicValue(dicParam, WebSystemManager.INTERFACE_KEY_NAME);
            string strParam = obj.jsonParam;
            // The URL joins, in this order, the protocol, the address, the separator, the value
            // from getScode, the version and the interface path read from v_info.
            string url = string.Concat(WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL,
                WebSystemManager.ZENRAREN_HTTP_API_ADDRESS,
                WebSystemManager.SIP_PORT_ONE_OF_SPLIT, WebSystemManager.Instance.getScode(),
                WebSystemManager.ZENRAREN_HTTP_API_VERSION, vInterface);
            LogHelper.WriteDebugLog(typeof(APIAppExchangeHand), string.Concat("请求地址：", url, " 请求参数：", strParam));
            string strResult = HttpRequestManager.HttpPostRequest(obj, url);
            LogHelper.WriteDebugLog(typeof(APIAppExchangeHand), string.Concat("请求地址：", url, " 返回结果：", strResult));
            //解析返回值
            dicJson = JsonHelper.FromJson<Dictionary<string, object>>(strResult);
            // A null or empty parsed reply ends the call without any further logging.
            if (dicJson == null || dicJson.Count == 0)
                return;
            //操作结果 0成功 1失败
            strSign = WebSystemManager.getDicValue(dicJson, WebSystemManager.KEY_NAME_3);
            if (strSign == "0")
                return;
            //数据
            strData = WebSystemManager.getDicValue(dicJson, WebSystemManager.KEY_NAME_5);
            // Any status other than "0" is logged together with the data field at debug level. The
            // method returns nothing and does not retry.
            LogHelper.WriteDebugLog(typeof(APIAppExchangeHand), string.Concat("状态错误！", strSign, " ", strData));
        }

    }
}
