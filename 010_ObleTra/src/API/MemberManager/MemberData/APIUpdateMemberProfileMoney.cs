/*
 * Uploads a member card's recharge or consumption record, together with the card's current
 * balances, to the cloud API as JSON, and on success saves the version number the cloud returns on
 * the local member record. UpdateMemProfileData builds the payload through getUpdateDataParam,
 * which fills its nested lists with getGiftItems and getEmpCommissionRecord. It then posts the
 * payload with an upload-record entry attached and reads status, val and msg from the reply.
 * UploadDataInfoWeb replays a queued entry: it reloads the recharge record and the member, then
 * calls UpdateMemProfileData with that same entry.
 */
using System.Collections.Generic;
using GarviTro;
using ObleTra.Common;
using GarviTro.Common;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Log;
using QuaviNex.Common;
using ObleTra.EvsaNo;
using ObleTra.Modules;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.API.MemberManager.MemberData
{
    /// <summary>
    /// 修改会员资料信息-本店变动，充值/消费/修改密码/删除会员卡
    /// </summary>
    public class APIUpdateMemberProfileMoney
    {
        /// <summary>
        ///  修改会员资料信息-本店变动，充值/消费/修改密码/删除会员卡
        /// </summary>
        public static bool UpdateMemProfileData(mem_data zlModel, mem_recharge_record czjlModel, List<mem_gift_item> GiftItemList, List<emp_commission_record> empCommissionRecordList, ref string message, web_sjscjl jlModel = null)
        {
            // Stays false unless the cloud answers status "1", val parses into a VersionParam, and
            // the local UpdateMemInfo call returns true.
            bool isSuccess = false;

            if (jlModel == null)
            {
                // When the caller passes no upload-record entry, one is taken from
                // WebSystemManager for this card number, so the request always travels with an
                // entry.
                jlModel = ObleTra.EvsaNo.WebSystemManager.Instance.GetWebSjscj(74, zlModel.v_card_no, 1);
            }

            HttpRequestParam hrParam = new HttpRequestParam();
            hrParam.jlModel = jlModel;
            // The payload is null only when czjlModel is null, because getUpdateDataParam returns
            // null in that case.
            hrParam.jsonParam = getUpdateDataParam(zlModel, czjlModel, GiftItemList, empCommissionRecordList);

            if (hrParam.jsonParam != null)
            {
                // The full address is built from the protocol, the host address and the fixed path
                // for this operation.
                string requestUrl = EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + FixedConstans.MemberAPIUrlUpdateBendiChange;
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileMoney), "Http请求参数-requestUrl：" + requestUrl + ",ParamData：" + hrParam.jsonParam);
                string httpResult = ObleTra.Common.HttpRequestManager.HttpPostRequest(hrParam, requestUrl);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileMoney), "Http请求参数-requestUrl：" + requestUrl + ",httpResult：" + httpResult);

                // No reply means parseResponseData is never reached, so the entry's response state
                // is left as it was and false is returned.
                if (httpResult == null)
                {
                    message = "服务器没有返回任何数据";
                    return isSuccess;
                }
                Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(httpResult);

                // An empty dictionary counts as a parse failure, the same as a null one.
                if (dic == null || dic.Count == 0)
                {
                    message = "解析返回参数时候出错";
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileMoney), "Http请求结果：" + (dic == null ? null : dic.ToString()) + "Error:Dictionary....");
                    return isSuccess;
                }

                // This runs before the status is checked, so the entry's response state is
                // recorded for both success and error replies.
                ObleTra.EvsaNo.WebSystemManager.Instance.parseResponseData(httpResult, hrParam); //更改响应状态.

                //正常返回数据,解析字典.
                string status = ObleTra.EvsaNo.WebSystemManager.getDicValue(dic, "status");

                // Status is compared as the string "1". Any other value, including a missing one,
                // is handled as an error.
                if (status == "1")  //成功.
                {
                    // The "val" field is itself a JSON string, which is parsed a second time into
                    // VersionParam.
                    VersionParam vp = JsonHelper.FromJson<VersionParam>(ObleTra.EvsaNo.WebSystemManager.getDicValue(dic, "val"));

                    // If val cannot be parsed, false is returned and message keeps the value the
                    // caller passed in.
                    if (vp == null)
                    {
                        return isSuccess;
                    }

                    #region 数据返回正确,修改版本号.

                    // The cloud's version string is converted to an int before the local record is
                    // saved with it.
                    zlModel.i_version = vp.version.ConvertStringToInt();  //云端返回的版本号.

                    isSuccess = MemberProfileManager.Instance.UpdateMemInfo(zlModel);                   

                    #endregion
                }
                else  //错误.
                {
                    // On an error status the caller receives the server's "msg" text in message.
                    message = ObleTra.EvsaNo.WebSystemManager.getDicValue(dic, "msg");
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileMoney), "Http请求结果-status：" + status + ",message:" + message);
                }
            }
            else
            {
                // With nothing to send, the upload-record entry is deleted by its pk so it is not
                // retried.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(hrParam.jlModel.pk);
            }

            return isSuccess;
        }

        /// <summary>
        /// 获取充值参数.
        /// </summary>
        public static string getUpdateDataParam(mem_data zlModel, mem_recharge_record czjlModel, List<mem_gift_item> GiftItemList, List<emp_commission_record> empCommissionRecordList)
        {
            // Returning null here makes UpdateMemProfileData delete the upload entry instead of
            // posting.
            if (czjlModel == null)
            {
                return null;
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("scode", WebSystemManager.Instance.getScode());
            dic.Add("i_operator_pk", czjlModel.i_operator_pk);
            dic.Add("v_operator_name", czjlModel.v_operator_name);
            dic.Add("v_hy_no", czjlModel.v_hy_no);
            // Each nullable amount is read with .Value, so a null value throws
            // InvalidOperationException. The "0.00" format sends two decimals, so 12.5 becomes
            // "12.50".
            dic.Add("f_pay_money", czjlModel.f_pay_money.Value.ToString("0.00")); //本次交易充值金额.
            dic.Add("f_donate_money", czjlModel.f_donate_money.Value.ToString("0.00")); //本次赠送现金
            dic.Add("f_benci_money", czjlModel.f_benci_money.Value.ToString("0.00")); //本次交易金额,新增.
            // These amounts come from the member record (balances after the transaction), while
            // the three above come from the recharge record (this transaction only).
            dic.Add("f_sc_money", zlModel.f_sc_money.Value.ToString("0.00")); //充值金额
            dic.Add("f_zs_money", zlModel.f_zs_money.Value.ToString("0.00"));   //赠送现金.
            dic.Add("f_total_money", zlModel.f_total_money.Value.ToString("0.00")); //会员卡余额.
            dic.Add("i_total_time", zlModel.i_total_time); //计时余额    
            dic.Add("f_total_jifen", zlModel.f_total_jifen.Value.ToString("0.00")); //积分余额
            // The payment time is sent as a long timestamp produced by HttpRequestManager.
            dic.Add("t_pay_time", HttpRequestManager.DateTimeToLongTimeStamp(czjlModel.t_pay_time.Value));       //充值/消费时间.
            dic.Add("v_mark", czjlModel.v_mark);      //描述
            dic.Add("i_pay_kind", czjlModel.i_pay_kind);      //交易方式
            dic.Add("i_operation_type", czjlModel.i_operation_type);  //操作类型.
            dic.Add("i_revocation_type", czjlModel.i_revocation_type);//撤销类型.
            dic.Add("i_hy_cp_pc", czjlModel.i_hy_cp_pc);  //消费前预约批次.
            dic.Add("i_zenraren_status", czjlModel.i_zenraren_status);
            dic.Add("v_dd_no", czjlModel.v_dd_no); //订单编号.
            dic.Add("i_type", czjlModel.i_type); //类型
            dic.Add("v_pay_kind_name", czjlModel.v_pay_kind_name); //交易方式名
            // Both nested lists are always present in the JSON; a null or empty input list becomes
            // an empty array.
            dic.Add("giftItemList", getGiftItems(GiftItemList)); //赠送物品列表     
            dic.Add("empCommissionRecordList", getEmpCommissionRecord(empCommissionRecordList)); //佣金数据
            // The member's own fields travel as a nested object built by MemberDataManager.
            dic.Add("memInfo", MemberDataManager.getMemInfoDic(zlModel));
            dic.Add("i_jb_pk", czjlModel.i_jb_pk); //充值级别编号.
            dic.Add("v_jb_name", czjlModel.v_jb_name); //充值级别名称.
            string param = JsonHelper.ToJson(dic);
            return param;
        }

        /// <summary>
        /// 获取赠送物品参数.
        /// </summary>
        public static List<Dictionary<string, object>> getGiftItems(List<mem_gift_item> GiftItemList)
        {
            // An empty list rather than null is returned, so the "giftItemList" key always holds
            // an array.
            List<Dictionary<string, object>> dicList = new List<Dictionary<string, object>>();

            if (GiftItemList == null || GiftItemList.Count == 0)
            {
                return dicList;
            }

            Dictionary<string, object> diclist = null;
            foreach (mem_gift_item entity in GiftItemList)
            {
                diclist = new Dictionary<string, object>();
                // The item's i_good_type is sent under the key "i_type".
                diclist.Add("i_type", entity.i_good_type);  //商品类型.
                diclist.Add("v_goods_no", entity.v_goods_no);  //商品编号
                diclist.Add("v_goods_name", entity.v_goods_name); //商品名称
                diclist.Add("v_dalei_name", entity.v_dalei_name); //商品大类名称

                // Quantity and amount use .Value, so each gift item must have both set or an
                // exception is thrown.
                diclist.Add("f_amount", entity.f_amount.Value.ToString("0.00")); //数量
                diclist.Add("f_total_money", entity.f_total_money.Value.ToString("0.00")); //金额
                dicList.Add(diclist);
            }

            return dicList;
        }

        /// <summary>
        /// 获取会员佣金参数.
        /// </summary>
        public static List<Dictionary<string, object>> getEmpCommissionRecord(List<emp_commission_record> empCommissionRecordList)
        {
            // An empty list is returned for null or empty input, as in getGiftItems.
            List<Dictionary<string, object>> dicList = new List<Dictionary<string, object>>();

            if (empCommissionRecordList == null || empCommissionRecordList.Count == 0)
            {
                return dicList;
            }

            Dictionary<string, object> diclist = null;
            foreach (emp_commission_record entity in empCommissionRecordList)
            {
                diclist = new Dictionary<string, object>();
                diclist.Add("v_staff_no", entity.v_staff_no);  //员工编号
                diclist.Add("i_operation_type", entity.i_operation_type);  //操作类型.
                diclist.Add("i_commission_way", entity.i_commission_way);  //消费类型
                diclist.Add("i_commission_rate", entity.i_commission_rate);  //分成比例
                // The three money fields are sent as two-decimal strings and must be non-null.
                diclist.Add("f_commission_rate_money", entity.f_commission_rate_money.Value.ToString("0.00"));  //分成金额
                diclist.Add("f_commission_money", entity.f_commission_money.Value.ToString("0.00"));  //佣金金额
                diclist.Add("f_money", entity.f_money.Value.ToString("0.00"));  //总消费金额.
                dicList.Add(diclist);
            }

            return dicList;
        }

        /// <summary>
        /// 上传充值/消费请求
        /// </summary>
        public static void UploadDataInfoWeb(GarviTro.web_sjscjl jlModel)
        {
            // Without an entry there is nothing to replay.
            if (jlModel == null)
            {
                return;
            }

            // When isAllowUpload returns false the method returns without uploading; the entry
            // stays queued.
            if (!ObleTra.EvsaNo.WebSystemManager.Instance.isAllowUpload())
            {
                return;
            }

            // v_info holds the id of the recharge record this entry refers to.
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileMoney), "上传充值/消费请求-v_info：" + jlModel.v_info);

            // The id text is converted to an int to look up the recharge record.
            mem_recharge_record czjlModel = MemberProfileManager.Instance.getChongZhiModel(jlModel.v_info.ConvertStringToInt());

            if (czjlModel == null)
            {
                // The recharge record no longer exists, so the entry can never be sent and is
                // removed from the queue.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            mem_data zlModel = MemberProfileManager.Instance.getZLModelByCardNoModel(czjlModel.v_card_no);

            if (zlModel == null)
            {
                // The same applies when no member matches the record's card number.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            string message = "";
            // Gift and commission lists are passed as null, so they are sent as empty arrays. The
            // result and message are discarded here.
            APIUpdateMemberProfileMoney.UpdateMemProfileData(zlModel, czjlModel, null, null, ref message, jlModel);
        }
    }
}
