/*
 * Sends a member-to-member balance transfer to a remote HTTP API and, once the server accepts it,
 * saves the member profile locally. UpdateMemProfileTransfer pairs an upload record with a JSON
 * body from getUpdateDataParam, posts it, and reads the reply's "result" and "message" keys. If no
 * body can be built, the upload record is deleted and nothing is sent. It returns true only when
 * the server answers "true" and the local profile update also succeeds.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.MemberManager.MemberData
{
    public class APIUpdateMemberProfileTransfer
    {

        /// <summary>
        /// message gets fixed text for a null or empty reply and the server's text on rejection,
        /// but stays untouched if the local update fails.
        /// </summary>
        public static bool UpdateMemProfileTransfer(mem_data zlModel, mem_recharge_record czjlModel, string intoCardNo, ref string message, web_sjscjl jlModel = null)
        {
            // Stays false unless the local profile update runs and succeeds, so every other branch
            // returns false.
            bool wzxxIsRight = false;
            HttpRequestParam param = null;
            bool resultbool = false;
            //保存一条上传记录到数据库
            if (jlModel == null)
            {
                // An upload record is obtained for this card only when the caller passes none.
                jlModel = WebSystemManager.Instance.GetWebSjscj(122, zlModel.v_card_no, 1);
            }
            param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = getUpdateDataParam(zlModel, czjlModel, intoCardNo);
            // getUpdateDataParam returns null only for a null recharge record, so that upload
            // record has nothing to send and is removed.
            if (param.jsonParam == null)
            {
                //消除掉无效的上传历史记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(param.jlModel.pk);
                resultbool = wzxxIsRight;
            }
            else
            {
                string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/zlda/memInfoTransferUpdate";
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileTransfer), "UpdateMemProfileTransfer,url:" + url + ",request:" + param.jsonParam);
                string responseData = HttpRequestManager.HttpPostRequest(param, url);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileTransfer), "UpdateMemProfileTransfer,url:" + url + ",response:" + responseData);
                if (responseData != null)
                {
                    Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(responseData);
                    // A reply that parses to null or to no keys counts as a failure before any
                    // result is read.
                    if (dic == null || dic.Count == 0)
                    {
                        message = "上传记录转换失败";
                        QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileTransfer), "UpdateMemProfileTransfer,invalid response:" + dic?.ToString() + ".");
                        resultbool = false;
                    }
                    else
                    {
                        // Runs before result is checked, so it receives the upload record for both
                        // accepted and rejected replies.
                        WebSystemManager.Instance.parseResponseData(responseData, param);
                        string result = WebSystemManager.getDicValue(dic, "result");
                        // A string comparison, so only the exact text "true" counts as accepted.
                        if (result == "true")
                        {
                            //更新会员资料
                            wzxxIsRight = MemberProfileManager.Instance.UpdateMemInfo(zlModel);
                        }
                        else
                        {
                            // On rejection the local profile is left unchanged and the server's
                            // message is passed back.
                            message = WebSystemManager.getDicValue(dic, "message");
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileTransfer), "UpdateMemProfileTransfer,result:" + result + ",message:" + message);
                        }
                        resultbool = wzxxIsRight;
                    }
                }
                else
                {
                    message = "循环上传数据异常";
                    resultbool = false;
                }
            }
            return resultbool;
        }

        public static string getUpdateDataParam(mem_data zlModel, mem_recharge_record czjlModel, string intoCardNo)
        {
            if (czjlModel == null) return null;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("WebScode", WebSystemManager.Instance.getScode());//站点编号
            dic.Add("OperatorPK", czjlModel.i_operator_pk);//操作员编号
            dic.Add("OperatorName", czjlModel.v_operator_name);//操作员
            // The record's amounts are negated and given two decimals: an f_pay_money of -50
            // becomes "50.00". Reading .Value throws InvalidOperationException when an amount is
            // null.
            dic.Add("BClf", (-czjlModel.f_pay_money.Value).ToString("0.00"));//实际支付拨出金额
            dic.Add("BCsc", (-czjlModel.f_donate_money.Value).ToString("0.00"));//赠送拨出金额
            dic.Add("BCbc", (-czjlModel.f_benci_money.Value).ToString("0.00"));//本次拨出金额
            dic.Add("PayType", czjlModel.i_pay_kind);//付款方式编号
            dic.Add("CardNo", zlModel.v_card_no);//会员卡号
            // The two point fields are sent as the constants 0 and 1.
            dic.Add("BCzkc", 0);//本次扣除积分
            dic.Add("BCjs", 1);//本次拨出积分
            dic.Add("PayWay", czjlModel.v_pay_kind_name);//付款方式
            dic.Add("IntoCardNo", intoCardNo);//目标会员卡号
            string param = JsonHelper.ToJson(dic);
            return param;
        }


    }
}
