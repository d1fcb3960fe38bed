/*
 * Uploads locally stored commission settings to a remote web API and writes the server's version
 * and web id back onto each local item. UploadDataInfoWeb takes an upload record whose info field
 * lists commission item keys, and GetUploadParam turns those keys into one JSON body. If no item
 * can be built, the record is deleted and no request is sent. Otherwise UploadData posts the body,
 * and on result code "0" UpdatePushMoneyData matches each returned clientId to a local item and
 * saves it. One HttpRequestParam object carries the record and its JSON through every step.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.EmpInfoManager.APIEmpAutoServerCommission
{
    /// <summary>
    /// 自动上传提成数据
    /// </summary>
    public class APIEmpAutoUpdateServerCommission
    {

        /// <summary>
        /// 上传提成记录
        /// </summary>
        /// <param name="jlModel">提成记录</param>
        public static void UploadDataInfoWeb(GarviTro.web_sjscjl jlModel)
        {
            // A null record does nothing: no request is sent and no record is deleted.
            if (jlModel == null)
                return;

            // jlModel must be set before GetUploadParam runs, because GetUploadParam reads the
            // record from this same object.
            HttpRequestParam model = new HttpRequestParam();
            model.jlModel = jlModel;
            model.jsonParam = GetUploadParam(model);

            // A null body means no listed item could be built, so the upload record for this pk is
            // deleted without any request being sent.
            if (model.jsonParam != null)
            {
                //请求数据
                UploadData(model);
            }
            else
            {
                //删除上传记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }




        /// <summary>
        /// 上传数据
        /// </summary>
        /// <param name="o">请求参数</param>
        private static void UploadData(object o)
        {
            // The parameter is typed object, so the shared request object is recovered with a
            // cast.
            HttpRequestParam model = (o as HttpRequestParam);
            string jsonParam = model.jsonParam;

            // The endpoint is the configured protocol, then the address, then a fixed path.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/ZenrarenMiddleWaveApi/ReceiveUpload";
            LogHelper.WriteDebugLog(typeof(APIEmpAutoUpdateServerCommission), "拼接地址：" + url + "，上传数据：" + jsonParam);
            // The whole request object is posted, not only the JSON string.
            string response = HttpRequestManager.HttpPostRequest(model, url);
            LogHelper.WriteDebugLog(typeof(APIEmpAutoUpdateServerCommission), "拼接地址：" + url + "，返回数据：" + response);
            //解析数据
            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(response);
            // An empty or unparsed reply ends the upload here, leaving local items and the upload
            // record unchanged.
            if (resultDic == null || resultDic.Count == 0)
            {
                return;
            }

            // This runs before resultCode is checked, so it sees failed replies as well as
            // successful ones.
            WebSystemManager.Instance.parseResponseData(response, model);

            string resultCode = WebSystemManager.getDicValue(resultDic, "resultCode");

            // The result code is compared as the string "0"; any other value counts as failure.
            if (resultCode == "0")
            {
                //更新提成记录
                UpdatePushMoneyData(WebSystemManager.getDicValue(resultDic, "data"));
            }
            else
            {
                // On failure the message is only logged; nothing local is updated or deleted.
                string errMsg = WebSystemManager.getDicValue(resultDic, "msg");
                LogHelper.WriteDebugLog(typeof(APIEmpAutoUpdateServerCommission), "返回结果：" + resultCode + "，错误信息：" + errMsg);
            }
        }




        /// <summary>
        /// 更新提成数据
        /// </summary>
        /// <param name="o">返回数据</param>
        private static void UpdatePushMoneyData(object o)
        {
            // The "data" value is taken as JSON text for a list of entries, each carrying
            // clientId, version and webId.
            string respData = (string)o;
            List<DataClientIdParam> resultList = JsonHelper.FromJson<List<DataClientIdParam>>(respData);
            if (resultList != null && resultList.Count > 0)
            {
                //遍历数据
                foreach (DataClientIdParam item in resultList)
                {
                    // clientId echoes the local pk that GetUploadParam sent as "clientId", so this
                    // finds the same item that was uploaded.
                    emp_goods_push_money curItem = EmployeeManager.Instance.GetItemPushMoneyModel(item.clientId.ConvertStringToInt());
                    // Entries with no matching local item are skipped.
                    if (curItem == null)
                        continue;

                    // Storing the server's version and web id means the next upload of this item
                    // sends the new version and includes webId.
                    curItem.i_version = item.version.ConvertStringToInt();
                    curItem.i_web_id = item.webId.ConvertStringToInt();
                    //更新数据
                    EmployeeManager.Instance.UpdateItemPushMoney(curItem);
                }
            }
        }




        /// <summary>
        /// 获取提成上传请求参数
        /// </summary>
        /// <param name="o">请求参数</param>
        /// <returns>无提成数据时返回 null</returns>
        private static string GetUploadParam(object o)
        {

            HttpRequestParam aaModel = (o as HttpRequestParam);
            // v_info is JSON text for a list of item pk strings, for example ["12","15"], which
            // gives two candidate items.
            List<string> goodsList = JsonHelper.FromJson<List<string>>(aaModel.jlModel.v_info);

            // Head fields apply to the whole request; scode is repeated inside each item as well.
            Dictionary<string, object> headDic = new Dictionary<string, object>();
            headDic.Add("itemOperationId", aaModel.jlModel.i_operator_pk);
            headDic.Add("itemOperationNo", aaModel.jlModel.v_operator_name);
            headDic.Add("scode", WebSystemManager.Instance.getScode());
            //存储提成信息
            List<Dictionary<string, object>> itemList = new List<Dictionary<string, object>>();
            //遍历获取数据
            for (int index = 0; index < goodsList.Count; index++)
            {
                emp_goods_push_money moneyModel = EmployeeManager.Instance.GetItemPushMoneyModel(goodsList[index].ConvertStringToInt());
                // Keys with no stored item are dropped from the body.
                if (moneyModel == null)
                    continue;

                string modelNo = "";
                // Model type 0 points to a staff record; any other value points to a duty record.
                // In both cases the referenced record supplies the number sent as modelPk.
                if (moneyModel.i_model_type == 0)
                {
                    //获取人员信息
                    emp_staff_info staffModel = EmployeeManager.Instance.GetEmployeeInfoModel(moneyModel.i_model_pk.Value);
                    // An item whose staff record is missing is left out of the upload.
                    if (staffModel == null)
                        continue;
                    modelNo = staffModel.v_no;
                }
                else
                {
                    //获取职务信息
                    base_duty_info dutyModel = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModel(moneyModel.i_model_pk.Value);
                    // An item whose duty record is missing is left out in the same way.
                    if (dutyModel == null)
                        continue;
                    modelNo = dutyModel.v_no;
                }

                Dictionary<string, object> itemDic = new Dictionary<string, object>();
                // Money and rate values are sent as fixed two-decimal strings, so 5 becomes "5.00"
                // and 3.456 becomes "3.46". Type and flag fields keep their raw values.
                itemDic.Add("upgradeTipMoney", moneyModel.f_addbell_money.Value.ToString("f2"));
                itemDic.Add("upgradeTipRate", moneyModel.f_addbell_rato.Value.ToString("f2"));
                itemDic.Add("upgradeTipTypeNo", moneyModel.i_addbell_type);
                itemDic.Add("callTipMoney", moneyModel.f_call_money.Value.ToString("f2"));
                itemDic.Add("callTipRate", moneyModel.f_call_rato.Value.ToString("f2"));
                itemDic.Add("callTypeNo", moneyModel.i_call_type);
                itemDic.Add("cbqMoney", moneyModel.f_cbqtc_money.Value.ToString("f2"));
                itemDic.Add("cbqTypeNo", moneyModel.i_cbqtc_type);
                itemDic.Add("cbqRedeemRate", moneyModel.f_cbqtc_rato.Value.ToString("f2"));
                itemDic.Add("ccode", WebSystemManager.Instance.getCcode());
                itemDic.Add("isUse", moneyModel.i_enabled);
                itemDic.Add("fzCardCommissionMoney", moneyModel.f_fzdktc_money.Value.ToString("f2"));
                itemDic.Add("fzCardCommissionRate", moneyModel.f_fzdktc_rato.Value.ToString("f2"));
                itemDic.Add("fzDrCardTypeNo", moneyModel.i_fzdktc_type);
                itemDic.Add("hkUpgradeTipMoney", moneyModel.f_hk_addbell_money.Value.ToString("f2"));
                itemDic.Add("hkUpgradeTipRate", moneyModel.f_hk_addbell_rato.Value.ToString("f2"));
                itemDic.Add("hkUpgradeTipTypeNo", moneyModel.i_hk_addbell_type);
                itemDic.Add("hkCallTipMoney", moneyModel.f_hk_call_money.Value.ToString("f2"));
                itemDic.Add("hkCCallTipRate", moneyModel.f_hk_call_rato.Value.ToString("f2"));
                itemDic.Add("hkCallTypeNo", moneyModel.i_hk_call_type);
                itemDic.Add("hkCbqMoney", moneyModel.f_hk_cbqtc_money.Value.ToString("f2"));
                itemDic.Add("hkCbqRate", moneyModel.f_hk_cbqtc_rato.Value.ToString("f2"));
                itemDic.Add("hkCbqTypeNo", moneyModel.i_hk_cbqtc_type);
                itemDic.Add("hkFzCardCommissionMoney", moneyModel.f_hk_fzdktc_money.Value.ToString("f2"));
                itemDic.Add("hkFzCardCommissionRate", moneyModel.f_hk_fzdktc_rato.Value.ToString("f2"));
                itemDic.Add("hkDrCardCommissionTypeNo", moneyModel.i_hk_fzdktc_type);
                itemDic.Add("hkJbMoney", moneyModel.f_hk_jbtc_money.Value.ToString("f2"));
                itemDic.Add("hkJbrRto", moneyModel.f_hk_jbtc_rato.Value.ToString("f2"));
                itemDic.Add("hkJbTypeNo", moneyModel.i_hk_jbtc_type);
                itemDic.Add("hkSelCommissionMoney", moneyModel.f_hk_select_money.Value.ToString("f2"));
                itemDic.Add("hkSelRate", moneyModel.f_hk_select_rato.Value.ToString("f2"));
                itemDic.Add("hkSelTypeNo", moneyModel.i_hk_select_type);
                itemDic.Add("hkZdktcMoney", moneyModel.f_hk_zdktc_money.Value.ToString("f2"));
                itemDic.Add("hkZdktcRate", moneyModel.f_hk_zdktc_rato.Value.ToString("f2"));
                itemDic.Add("hkZdktcTypeNo", moneyModel.i_hk_zdktc_type);
                // webId is only sent once an earlier reply has stored a non-zero id, so the first
                // upload of an item leaves it out.
                if (moneyModel.i_web_id != 0)
                    itemDic.Add("webId", moneyModel.i_web_id);
                itemDic.Add("jbCommissionMoney", moneyModel.f_jbtc_money.Value.ToString("f2"));
                itemDic.Add("jbCommissionRate", moneyModel.f_jbtc_rato.Value.ToString("f2"));
                itemDic.Add("jbTypeNo", moneyModel.i_jbtc_type);
                // modelPk holds the staff or duty number found above, not the numeric model pk.
                itemDic.Add("modelPk", modelNo);
                itemDic.Add("moduleType", moneyModel.i_model_type);
                itemDic.Add("scode", WebSystemManager.Instance.getScode());
                itemDic.Add("selCommissionMoney", moneyModel.f_select_money.Value.ToString("f2"));
                itemDic.Add("selRate", moneyModel.f_select_rato.Value.ToString("f2"));
                itemDic.Add("selTypeNo", moneyModel.i_select_type);
                // The timestamp is taken as each item is built, so items in one request can differ
                // slightly.
                itemDic.Add("itemDate", HttpRequestManager.DateTimeToLongTimeStamp(DateTime.Now));
                itemDic.Add("version", moneyModel.i_version);
                itemDic.Add("zdktcMoney", moneyModel.f_zdktc_money.Value.ToString("f2"));
                itemDic.Add("zdktcRate", moneyModel.f_zdktc_rato.Value.ToString("f2"));
                itemDic.Add("zdktcTypeNo", moneyModel.i_zdktc_type);
                itemDic.Add("itemNo", moneyModel.v_item_no);
                // The local pk goes out as clientId so the reply can be matched back in
                // UpdatePushMoneyData.
                itemDic.Add("clientId", moneyModel.pk);

                itemList.Add(itemDic);

            }

            // When every candidate was skipped, null tells UploadDataInfoWeb to delete the record
            // instead of posting.
            if (itemList == null || itemList.Count == 0)
                return null;

            // The item list is nested under "pushMoneyEntitys" beside the head fields.
            headDic.Add("pushMoneyEntitys", itemList);

            //构建完成数据
            string jsonResult = JsonHelper.ToJson(headDic);
            return jsonResult;
        }
    }
}
