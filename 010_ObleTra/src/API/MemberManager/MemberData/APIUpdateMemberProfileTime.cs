/*
 * Sends a member's time-recharge record to a remote HTTP endpoint as JSON. UploadDataInfoWeb
 * starts from an upload task: it loads the recharge record, the member and the detail rows, adds
 * up the detail times, and passes them all to UpdateMemberProfileTimeData. That method takes the
 * task record from the caller or fetches one, and gets the request body from
 * AssemblyUploadMemberProfileTimeData. The body nests dictionaries built by GetTimeDetailModelList
 * and GetRechargeTimeRecordModel. The method then posts the body and logs both the request and the
 * response. It returns true only when the response's code is "0"; in the other response cases it
 * puts failure text in the ref message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using ObleTra.Modules;
using QuaviNex.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using System.Runtime.CompilerServices;
using QuaviNex.Log;

namespace ObleTra.API.MemberManager.MemberData
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own, so calls share nothing except the
    /// objects passed in.
    /// </summary>
    public class APIUpdateMemberProfileTime
    {
        #region 会员资料上传
        /// <summary>
        /// 上传会员 充值时间
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="memRechargeTimeRecordModel">会员充值时间记录，退款 传递此参数</param>
        /// <param name="detailModelList"></param>
        /// <param name="timeCount">时间总数，退款 传递此参数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateMemberProfileTimeData(mem_data zlModel, mem_recharge_time_record memRechargeTimeRecordModel, List<mem_recharge_time_detail_record> detailModelList, int timeCount, ref string message, web_sjscjl jlModel = null, string pastDdNo = "")
        {
            // Stays false on every early return; only a response code of "0" sets it to true.
            bool result = false;
            HttpRequestParam data = new HttpRequestParam();
            // When no task record is passed in, one is obtained using the member's card number. It
            // must not be null, because the JSON assembly reads the operator fields from it and
            // deletion uses its pk.
            if (jlModel == null)
            {
                jlModel = WebSystemManager.Instance.GetWebSjscj(79, zlModel.v_card_no, 1);
            }
            data.jlModel = jlModel;

            data.jsonParam = AssemblyUploadMemberProfileTimeData(zlModel, memRechargeTimeRecordModel, detailModelList, timeCount, data, pastDdNo);
            // If no JSON comes back, the task record is deleted and false is returned, with
            // message left unchanged.
            if (data.jsonParam == null)
            {
                //删除无用的上传任务
                WebUploadRecordManager.Instance.DeleteWebSjscjl(data.jlModel.pk);
                return result;
            }
            string strUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + PrefixApi.UpdateMemInfo;
            LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileTime), "请求" + strUrl + "参数是：" + data.jsonParam);
            // A null response means the request produced nothing, so the method reports failure
            // without parsing.
            string response = HttpRequestManager.HttpPostRequest(data, strUrl);
            LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileTime), "请求" + strUrl + "返回是：" + response);
            if (response == null)
            {
                message = "返回为空";
                return result;
            }

            // The body is parsed into a dictionary; both a null result and an empty result count
            // as failure.
            var responseDict = response.FromJson<Dictionary<string, object>>();
            if (responseDict == null || responseDict.Count == 0)
            {
                message = "反序列化失败";
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileTime), "反序列化后为：" + (responseDict == null ? null : responseDict.ToString()) + "  返回失败");
                return result;
            }
            // Runs before the code is checked, so the raw response is processed even when the
            // server reports an error.
            WebSystemManager.Instance.parseResponseData(response, data);
            // The code is compared as the string "0"; for any other value, the server's error_msg
            // becomes the message.
            string code = WebSystemManager.getDicValue(responseDict, "code");
            if (code == "0")
            {
                result = true;
            }
            else
            {
                message = WebSystemManager.getDicValue(responseDict, "error_msg");
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileTime), "code:" + code + " error_msg：" + message);
            }
            return result;
        }



        /// <summary>
        /// 装载会员信息
        /// </summary>
        /// <param name="zlModel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string AssemblyUploadMemberProfileTimeData(object zlModel, object memRechargeTimeRecordModel, List<mem_recharge_time_detail_record> detailModelList, int timeCount, object requestParamObj, string pastDdNo = "")
        {
            // Fixed keys of the request body; i_type is always 0 here. The detail_list and
            // recharge_record entries are always added, and they carry null when their inputs are
            // missing.
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The object parameters are cast directly. requestParamObj must be an HttpRequestParam
            // with jlModel set, and zlModel must be a mem_data, or the casts throw.
            param.Add("i_operator_pk", ((HttpRequestParam)requestParamObj).jlModel.i_operator_pk);
            param.Add("v_operator_name", ((HttpRequestParam)requestParamObj).jlModel.v_operator_name);
            param.Add("scode", WebSystemManager.Instance.getScode());
            param.Add("v_no", ((mem_data)zlModel).v_no);
            param.Add("v_hy_lx_no", ((mem_data)zlModel).v_hy_lx_no);
            param.Add("i_time", timeCount);
            param.Add("i_type", 0);
            param.Add("detail_list", GetTimeDetailModelList(detailModelList));
            param.Add("recharge_record", GetRechargeTimeRecordModel(memRechargeTimeRecordModel, pastDdNo));
            param.Add("mem_info", MemberDataManager.getMemInfoDic((mem_data)zlModel));
            string json = JsonHelper.ToJson(param);
            return json;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Dictionary<string, object>> GetTimeDetailModelList(List<mem_recharge_time_detail_record> detailModelList)
        {
            // A null list and an empty list both give null, not an empty list.
            if (detailModelList == null || detailModelList.Count == 0)
            {
                return null;
            }
            List<Dictionary<string, object>> detailDicList = new List<Dictionary<string, object>>();
            // The variable is reused, but a new dictionary is created on each pass, so the entries
            // in the list are independent.
            Dictionary<string, object> detailDic = null;
            foreach (var detailModel in detailModelList)
            {
                detailDic = new Dictionary<string, object>();
                detailDic.Add("i_type", detailModel.i_type);
                detailDic.Add("v_good_no", detailModel.v_good_no);
                detailDic.Add("v_good_name", detailModel.v_good_name);
                detailDic.Add("v_good_type_name", detailModel.v_good_type_name);
                detailDic.Add("i_good_time", detailModel.i_good_time);
                // Both money fields are nullable and read with .Value, which throws if a field has
                // no value. "f2" gives two decimals in the current culture; for example, 12.5
                // becomes "12.50".
                detailDic.Add("f_modify_price", detailModel.f_modify_price.Value.ToString("f2"));
                detailDic.Add("v_mark", detailModel.v_mark);
                detailDic.Add("f_money", detailModel.f_money.Value.ToString("f2"));
                detailDicList.Add(detailDic);
            }
            return detailDicList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, object> GetRechargeTimeRecordModel(object memRechargeTimeRecordModel, string pastDdNo = "")
        {
            if (memRechargeTimeRecordModel == null)
            {
                return null;
            }
            Dictionary<string, object> recordDetailDic = new Dictionary<string, object>();
            recordDetailDic.Add("i_jb_pk", ((mem_recharge_time_record)memRechargeTimeRecordModel).i_jb_pk);
            recordDetailDic.Add("v_jb_name", ((mem_recharge_time_record)memRechargeTimeRecordModel).v_jb_name);
            recordDetailDic.Add("i_pay_kind", ((mem_recharge_time_record)memRechargeTimeRecordModel).i_pay_kind);
            recordDetailDic.Add("v_pay_kind_name", ((mem_recharge_time_record)memRechargeTimeRecordModel).v_pay_kind_name);
            // Amounts go out as two-decimal strings, not numbers, and .Value throws if either one
            // is empty.
            recordDetailDic.Add("f_pay_money", ((mem_recharge_time_record)memRechargeTimeRecordModel).f_pay_money.Value.ToString("f2"));//充值实际支付的金额
            recordDetailDic.Add("f_money", ((mem_recharge_time_record)memRechargeTimeRecordModel).f_money.Value.ToString("f2"));
            recordDetailDic.Add("i_revocation_type", ((mem_recharge_time_record)memRechargeTimeRecordModel).i_revocation_type);
            recordDetailDic.Add("v_dd_no", ((mem_recharge_time_record)memRechargeTimeRecordModel).v_dd_no);
            recordDetailDic.Add("i_zenraren_status", ((mem_recharge_time_record)memRechargeTimeRecordModel).i_zenraren_status);
            // A missing pay time is set to now on the caller's record object itself, so the caller
            // sees the filled-in time after the call.
            if (!((mem_recharge_time_record)memRechargeTimeRecordModel).t_pay_time.HasValue)
            {
                ((mem_recharge_time_record)memRechargeTimeRecordModel).t_pay_time = DateTime.Now;
            }
            // The pay time is sent as the numeric timestamp that HttpRequestManager produces, not
            // as a date string.
            recordDetailDic.Add("t_pay_time", HttpRequestManager.DateTimeToLongTimeStamp(((mem_recharge_time_record)memRechargeTimeRecordModel).t_pay_time.Value));
            recordDetailDic.Add("v_mark", ((mem_recharge_time_record)memRechargeTimeRecordModel).v_mark);
            recordDetailDic.Add("i_type", ((mem_recharge_time_record)memRechargeTimeRecordModel).i_type);
            // v_past_dd_no appears in the body only when i_revocation_type is 2; for every other
            // value the key is left out entirely.
            if (((mem_recharge_time_record)memRechargeTimeRecordModel).i_revocation_type == 2)
            {
                recordDetailDic.Add("v_past_dd_no", pastDdNo);
            }
            return recordDetailDic;
        }
        #endregion

        #region 会员资料上传(WEB后台)
        /// <summary>
        /// 上传会员信息数据 充值信息
        /// </summary>
        /// <param name="jlModel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            // No work is done, and no task is deleted, when uploading is not allowed or no task is
            // given.
            if (!WebSystemManager.Instance.isAllowUpload())
            {
                return;
            }
            if (jlModel == null)
            {
                return;
            }
            LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfile), "充值记录任务信息：" + jlModel.v_info);
            // The task's v_info text is converted to an int and used to look up the recharge
            // record.
            mem_recharge_time_record rechargeTimeModel = MemberProfileManager.Instance.GetModelRechargeTimeRecord(DataExtensions.ConvertStringToInt(jlModel.v_info));
            // If the recharge record is not found, the task is deleted so it is not picked up
            // again.
            if (rechargeTimeModel == null)
            {
                //删除无用的上传任务
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            mem_data zlModel = (mem_data)MemberProfileManager.Instance.getZLModelByCardNoModel(rechargeTimeModel.v_card_no);
            // A record whose card number matches no member is handled the same way: the task is
            // deleted.
            if (zlModel == null)
            {
                //删除无用的上传任务
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            List<mem_recharge_time_detail_record> detailModelList = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(rechargeTimeModel.pk);
            string errorMsg = "";
            int timeCount = 0;
            if (detailModelList != null && detailModelList.Count > 0)
            {
                // The total time is the sum of the detail rows' i_good_time values; for example,
                // rows of 30 and 60 give 90. It stays 0 when there are no rows, and .Value throws
                // if any row has no time.
                timeCount = detailModelList.Sum(o => o.i_good_time.Value);
            }
            // The task record is passed through, so no new lookup happens. pastDdNo keeps its
            // default empty string. The boolean result and errorMsg are not used afterwards.
            UpdateMemberProfileTimeData(zlModel, rechargeTimeModel, detailModelList, timeCount, ref errorMsg, jlModel);
        }
        #endregion
    }
}
