/*
 * Uploads a local hand type to a remote HTTP API and stores the version number the server returns.
 * AddHandType takes an upload record and gets a JSON body from getAddHandTypeParam. If that body
 * is null, it deletes the upload record. Otherwise AddHandTypeDataThreadMethod posts the body and
 * reads the reply, and on status "1" passes the reply's data to parseUpdateDataResult. That method
 * finds the hand type by the returned number and saves the new version. A single HttpRequestParam
 * carries the record and the JSON body between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObleTra.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.EvsaNo;
using ObleTra.ParamManager.ResultParam;
using BaseDataManagement = GarviTro.BLL.BaseDataManagement;
using MarketingProgramManagement = GarviTro.BLL.MarketingProgramManagement;
using GoodsManager = GarviTro.BLL.GoodsManagement.GoodsManagement;

namespace ObleTra.API.HandTypeManager
{
    public class APIAddHandType
    {

        /// <summary>
        /// 增加前台类型
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AddHandType(web_sjscjl jlModel)
        {
            // A null record returns at once, so no upload record is deleted in this case.
            if (jlModel == null)
                return;
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // jlModel must be assigned first, because the builder reads v_info and the operator
            // fields from param.jlModel.
            param.jsonParam = getAddHandTypeParam(param);
            // The builder returns null when no hand type matches the record's v_info. The record
            // is then deleted rather than kept for another try.
            if (param.jsonParam == null)
            {
                //前台类型不存在时删除上传记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            //增加后台数据
            AddHandTypeDataThreadMethod(param);
        }
        /// <summary>
        /// 增加前台类型的序列化参数
        /// </summary>
        /// <returns></returns>
        public static string getAddHandTypeParam(HttpRequestParam param)
        {
            base_hand_type m_handType = null;
            if (param != null && param.jlModel != null)
            {
                m_handType = BaseDataManagement.HandManager.Instance.GetHandTypeModelByNo(param.jlModel.v_info);
            }
            if (m_handType == null)
                return null;
            // A role that cannot be found does not stop the upload; it produces an empty
            // "handRole.code" further down.
            base_hand_role jsRole = BaseDataManagement.HandManager.Instance.GetHandRoleModel(m_handType.i_hand_role.Value);
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("scode", WebSystemManager.Instance.getScode());
            dic.Add("codeNo", m_handType.v_no);
            dic.Add("name", m_handType.v_name);

            // i_item_type picks where goodsNo comes from, looked up by i_goods_pk: 0 is a service
            // item, 1 is goods and 2 is a package. A missing target gives "", and any other type
            // value adds no goodsNo key.
            if (m_handType.i_item_type == 0)
            {
                //服务项目
                base_server_item_info itemModel = GoodsManager.Instance.GetServiceItemModel(m_handType.i_goods_pk.Value);
                if (itemModel != null)
                {
                    dic.Add("goodsNo", itemModel.v_no);
                }
                else
                {
                    dic.Add("goodsNo", "");
                }
            }
            else if (m_handType.i_item_type == 1)
            {
                //商品
                base_goods_info goodsModel = GoodsManager.Instance.GetGoodsModel(m_handType.i_goods_pk.Value);
                if (goodsModel != null)
                {
                    dic.Add("goodsNo", goodsModel.v_no);
                }
                else
                {
                    dic.Add("goodsNo", "");
                }
            }
            else if (m_handType.i_item_type == 2)
            {
                //套餐
                sale_package_data packageModel = MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDataModel(m_handType.i_goods_pk.Value);
                if (packageModel != null)
                {
                    dic.Add("goodsNo", packageModel.v_no);
                }
                else
                {
                    dic.Add("goodsNo", "");
                }
            }
            // "f2" keeps two decimals, so an amount of 12.5 is sent as "12.50".
            dic.Add("amount", m_handType.f_goods_amount.Value.ToString("f2"));
            dic.Add("validCycle", m_handType.i_tickets_server_cycle);
            dic.Add("remark", m_handType.v_remark);
            if (jsRole != null)
            {
                // "handRole.code" and "itemType.code" are single flat keys of the dictionary, not
                // nested objects.
                dic.Add("handRole.code", jsRole.v_no);
            }
            else
            {
                dic.Add("handRole.code", "");
            }
            dic.Add("flag", m_handType.i_xf_flag);
            // The operator values come from the upload record, not from the hand type.
            dic.Add("operatorPk", param.jlModel.i_operator_pk);
            dic.Add("operatorName", param.jlModel.v_operator_name);
            dic.Add("isChild", m_handType.i_child);
            dic.Add("itemType.code", m_handType.i_item_type);
            return JsonHelper.ToJson(dic);
        }
        /// <summary>
        /// 在线增加前台类型
        /// </summary>
        /// <param name="param"></param>
        public static void AddHandTypeDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
                return;
            string addRefund = param.jsonParam;
            // The URL is the configured protocol and address followed by a literal path string.
            string apiStr = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "ADD_HAND_TYPE_PATH";
            LogHelper.WriteDebugLog(typeof(APIAddHandType), "增加前台类型请求:" + apiStr + ",参数:" + addRefund);
            string resultContent = HttpRequestManager.HttpPostRequest(param, apiStr);
            LogHelper.WriteDebugLog(typeof(APIAddHandType), "增加前台类型请求:" + apiStr + ",返回:" + resultContent);
            // An unparseable or empty reply ends the method here, so the local version is not
            // updated.
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(resultContent);
            if (dic == null)
            {
                return;
            }
            if (dic.Count <= 0)
            {
                return;
            }
            // The raw reply is passed on before the status check, so this call runs on both
            // success and error replies.
            WebSystemManager.Instance.parseResponseData(resultContent, param);
            string resultState = WebSystemManager.getDicValue(dic, "status");
            // Status is compared as a string. Any value other than "1", including a missing one,
            // is only logged together with the server's message.
            if (resultState == "1")
            {
                //解析更新数据
                string resultDatata = WebSystemManager.getDicValue(dic, "data");
                parseUpdateDataResult(resultDatata);

            }
            else
            {
                string resultMessage = WebSystemManager.getDicValue(dic, "message");
                LogHelper.WriteDebugLog(typeof(APIAddHandType), "2.上传出错。CODE=" + resultState + ",info=" + resultMessage);
            }
        }
        /// <summary>
        /// 解析增加前台类型的返回结果并更新本地版本号
        /// </summary>
        public static void parseUpdateDataResult(string dataString)
        {
            // The data part must carry "no" and "version". The version string is converted to an
            // int before it is stored in i_version.
            VersionParam result = JsonHelper.FromJson<VersionParam>(dataString);
            base_hand_type handTypeModel = null;
            if (result != null)
            {
                handTypeModel = BaseDataManagement.HandManager.Instance.GetHandTypeModelByNo(result.no);
            }
            // If no local hand type matches the returned number, nothing is saved.
            if (handTypeModel != null)
            {
                handTypeModel.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(result.version);
                //保存本地
                BaseDataManagement.HandManager.Instance.UpdateHandType(handTypeModel);
            }
        }
    }

}
