/*
 * Sends one member time-recharge record to a remote HTTP API and reports whether the server
 * accepted it. UploadDataInfoWeb starts from a pending upload record, loads the recharge record,
 * the member profile and the detail rows, and sums the detail times. It then calls
 * UpdateMemberProfileReverseTimeData, which builds a JSON body through the private dictionary
 * builders, posts it and reads the response flag. The upload record object is shared along the
 * whole path: it supplies operator fields to the body, and it is deleted when its data cannot be
 * found or cannot be serialized.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using ObleTra.API.MemberManager.MemberData;
using ObleTra.Modules;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.EvsaNo;
using ObleTra.Common;
using GarviTro.Common;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.API.MemberManager.MemberData
{
    /// <summary>
    /// 会员档案返时间
    /// </summary>
    public class APIMemberProfileReverseTime
    {
        /// <summary>
        /// 更新会员档案返时间登分信息上传外网
        /// </summary>
        /// <param name="zlModel">zlModel</param>
        /// <param name="memRechargeTimeRecordModel">memRechargeTimeRecordModel</param>
        /// <param name="detailModelList">detailModelList</param>
        /// <param name="timeCount">timeCount</param>
        /// <returns></returns>
        public static bool UpdateMemberProfileReverseTimeData(mem_data zlModel, mem_recharge_time_record memRechargeTimeRecordModel, List<mem_recharge_time_detail_record> detailModelList, int timeCount, ref string message, web_sjscjl jlModel = null)
        {
            // Stays false on every failure path and becomes true only when the response flag
            // equals the success code.
            bool searched = false;
            if (jlModel == null)
            {
                // Only reached when the caller passes no upload record; UploadDataInfoWeb always
                // passes its own, so this lookup is skipped on that path.
                jlModel = WebSystemManager.Instance.GetWebSjscj(80, zlModel.v_card_no, 1);
            }


            HttpRequestParam httpParam = new HttpRequestParam();
            // Must be assigned before the JSON builder runs, because the builder reads operator pk
            // and name from httpParam.jlModel; a null jlModel here makes that read throw
            // NullReferenceException.
            httpParam.jlModel = jlModel;

            httpParam.jsonParam = GetJsonParamForMemberProfileReverseTimeSyncMessage(zlModel, memRechargeTimeRecordModel, detailModelList, timeCount, httpParam);

            if (httpParam.jsonParam == null)
            {
                // A body that cannot be built leaves nothing worth retrying, so the pending upload
                // record is removed before returning false.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(httpParam.jlModel.pk);
                return searched;
            }
            // The URL is protocol, host and endpoint path joined with no separator, so each part
            // must already carry its own slashes.
            string serverURL = String.Format("{0}{1}{2}", WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, APIConstant.URL_API_MEMBER_PROFILE_REVERSE_TIME_SYNC_MESSAGE);

            LogHelper.WriteDebugLog(typeof(APIMemberProfileReverseTime), "serverURL：" + serverURL + "\ndata的值是" + httpParam.jsonParam);

            string responseJsonParam = HttpRequestManager.HttpPostRequest(httpParam, serverURL);

            LogHelper.WriteDebugLog(typeof(APIMemberProfileReverseTime), "serverURL：" + serverURL + "\n返回值是" + responseJsonParam);

            // A null response is treated as a failed call: message is set and false is returned
            // without touching the upload record.
            if (responseJsonParam == null)
            {
                message = "调用接口失败";
                return searched;
            }

            Dictionary<string, object> responseDict = JsonHelper.FromJson<Dictionary<string, object>>(responseJsonParam);
            if (responseDict == null || responseDict.Count == 0)
            {
                message = "返回参数为空";
                LogHelper.WriteDebugLog(typeof(APIMemberProfileReverseTime), string.Format("json格式错误 解锁屏幕时，解析为空。") + responseDict + ":");
                return searched;
            }
            // Runs only after the response parsed to a non-empty dictionary, and before the
            // success flag is checked, so it sees failed responses as well as successful ones.
            WebSystemManager.Instance.parseResponseData(responseJsonParam, httpParam);

            string flag = WebSystemManager.getDicValue(responseDict, APIParameterName.flag);
            if (flag == APIAttribute.Flag_Code_Success)
            {
                searched = true;
            }
            else
            {
                // On failure the server's own message text is handed back to the caller through
                // the ref parameter.
                message = WebSystemManager.getDicValue(responseDict, APIParameterName.message);
                LogHelper.WriteDebugLog(typeof(APIMemberProfileReverseTime), string.Format("flag：") + flag + ";message:" + message);
            }


            return searched;
        }

        /// <summary>
        /// 获取信息调用接口
        /// </summary>
        /// <param name="memberData">会员档案</param>
        /// <param name="rechargeRecord">返时间记录</param>
        /// <param name="detailModelList">明细列表</param>
        /// <param name="timeCount">时间总数</param>
        /// <param name="requestParam">请求参数</param>
        /// <returns></returns>
        private static string GetJsonParamForMemberProfileReverseTimeSyncMessage(object memberData, object rechargeRecord, List<mem_recharge_time_detail_record> detailModelList, int timeCount, object requestParam)
        {
            // The body mixes flat fields with three nested values: gift detail list, recharge
            // record dictionary and member card dictionary.
            Dictionary<string, object> dicJson = new Dictionary<string, object>();
            // Casts assume requestParam is an HttpRequestParam and memberData is a mem_data; any
            // other type throws InvalidCastException.
            dicJson.Add(APIParameterName.operator_pk, ((HttpRequestParam)requestParam).jlModel.i_operator_pk);
            dicJson.Add(APIParameterName.operator_name, ((HttpRequestParam)requestParam).jlModel.v_operator_name);
            dicJson.Add(APIParameterName.scode, WebSystemManager.Instance.getScode());

            dicJson.Add(APIParameterName.v_no, ((mem_data)memberData).v_no);
            dicJson.Add(APIParameterName.v_hy_lx_no, ((mem_data)memberData).v_hy_lx_no);
            // recharge_time carries the caller-supplied total, which UploadDataInfoWeb computes as
            // the sum of the detail times.
            dicJson.Add(APIParameterName.recharge_time, timeCount);
            // The top-level type is always 0 here, unlike the type inside reverse_time_json, which
            // comes from the record's i_type.
            dicJson.Add(APIParameterName.type, 0);
            // Becomes null in the body when there are no detail rows, since the builder returns
            // null rather than an empty list.
            dicJson.Add(APIParameterName.gift_detail_json, getReverseTimeGoodsDict(detailModelList));
            dicJson.Add(APIParameterName.reverse_time_json, GetMemberProfileReverseTimeInfoJsonDict(rechargeRecord));
            dicJson.Add(APIParameterName.card_json, MemberDataManager.getMemInfoDic((mem_data)memberData));


            string jsonParam = JsonHelper.ToJson(dicJson);
            return jsonParam;
        }


        /// <summary>
        /// 获取充值赠送明细json
        /// </summary>
        /// <returns></returns>
        private static List<Dictionary<string, object>> getReverseTimeGoodsDict(List<mem_recharge_time_detail_record> detailModelList)
        {
            // Null and empty input both yield null rather than an empty list.
            if (detailModelList == null || detailModelList.Count == 0)
            {
                return null;
            }
            List<Dictionary<string, object>> retList = new List<Dictionary<string, object>>();
            Dictionary<string, object> goodItemDict = null;
            foreach (mem_recharge_time_detail_record model in detailModelList)
            {
                goodItemDict = new Dictionary<string, object>();
                goodItemDict.Add(APIParameterName.type, model.i_type);
                goodItemDict.Add(APIParameterName.v_good_no, model.v_good_no);
                goodItemDict.Add(APIParameterName.v_good_name, model.v_good_name);
                goodItemDict.Add(APIParameterName.v_good_type_name, model.v_good_type_name);
                goodItemDict.Add(APIParameterName.reverse_time, model.i_good_time);
                // Price is sent as a two-decimal string, for example 12.5 becomes "12.50"; a null
                // f_price makes .Value throw InvalidOperationException.
                goodItemDict.Add(APIParameterName.f_price, model.f_price.Value.ToString("0.00"));
                retList.Add(goodItemDict);
            }

            return retList;
        }


        /// <summary>
        /// 获取充值json
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, object> GetMemberProfileReverseTimeInfoJsonDict(object rechargeRecord)
        {
            // A null record yields a null reverse_time_json value rather than an empty object.
            if (rechargeRecord == null)
            {
                return null;
            }
            Dictionary<string, object> retDict = new Dictionary<string, object>();

            // The key "i_pk" carries the record's i_jb_pk value, not its own pk.
            retDict.Add("i_pk", ((mem_recharge_time_record)rechargeRecord).i_jb_pk);
            retDict.Add("v_jb_name", ((mem_recharge_time_record)rechargeRecord).v_jb_name);
            retDict.Add("i_pay_kind", ((mem_recharge_time_record)rechargeRecord).i_pay_kind);
            retDict.Add("v_pay_kind_name", ((mem_recharge_time_record)rechargeRecord).v_pay_kind_name);
            // Both money fields are formatted to two decimals and throw if the nullable value is
            // missing, as does t_pay_time below.
            retDict.Add("f_pay_money", ((mem_recharge_time_record)rechargeRecord).f_pay_money.Value.ToString("0.00"));
            retDict.Add("f_money", ((mem_recharge_time_record)rechargeRecord).f_money.Value.ToString("0.00"));
            retDict.Add("i_revocation_type", ((mem_recharge_time_record)rechargeRecord).i_revocation_type);
            retDict.Add("v_dd_no", ((mem_recharge_time_record)rechargeRecord).v_dd_no);
            retDict.Add("i_zenraren_status", ((mem_recharge_time_record)rechargeRecord).i_zenraren_status);
            // The pay time is sent as a numeric timestamp produced by DateTimeToLongTimeStamp
            // rather than as a date string.
            retDict.Add("t_pay_time", HttpRequestManager.DateTimeToLongTimeStamp(((mem_recharge_time_record)rechargeRecord).t_pay_time.Value));
            retDict.Add("v_mark", ((mem_recharge_time_record)rechargeRecord).v_mark);
            retDict.Add(APIParameterName.type, ((mem_recharge_time_record)rechargeRecord).i_type);

            return retDict;
        }

        /// <summary>
        /// Entry point for one pending upload record; the bool result and message of the upload are
        /// not used here, so failures are only visible through the debug log.
        /// </summary>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            //充值信息
            mem_recharge_time_record recharge_jlModel = null;
            //档案信息
            mem_data zlModel = null;

            List<mem_recharge_time_detail_record> detailList = null;
            int timeCount = 0;
            string message = "";

            //如果上传信息为空，则返回
            if (jlModel == null)
            {
                return;
            }

            // When uploading is not allowed the record is left in place, unlike the missing-data
            // cases below, which delete it.
            if (WebSystemManager.Instance.isAllowUpload() == false)
            {
                return;
            }

            LogHelper.WriteDebugLog(typeof(APIMemberProfileReverseTime), "---UploadMemberProfileReverseTimeInfo---" + jlModel.v_info);

            // v_info holds the recharge record key as text and is converted to an int before the
            // lookup.
            recharge_jlModel = MemberProfileManager.Instance.GetModelRechargeTimeRecord(DataExtensions.ConvertStringToInt(jlModel.v_info));


            // A missing recharge record or member profile means the upload can never succeed, so
            // the upload record is deleted.
            if (recharge_jlModel == null)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            zlModel = MemberProfileManager.Instance.getZLModelByCardNoModel(recharge_jlModel.v_card_no);

            if (zlModel == null)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            detailList = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(recharge_jlModel.pk);

            // Sums i_good_time over all detail rows, for example rows of 30 and 15 give 45; a null
            // i_good_time throws InvalidOperationException.
            if (detailList != null && detailList.Count > 0)
            {
                foreach (mem_recharge_time_detail_record recharge_detail_jlModel in detailList)
                {
                    timeCount += recharge_detail_jlModel.i_good_time.Value;
                }
            }

            // Passing jlModel through keeps the same upload record, so the operator fields and any
            // deletion apply to it.
            UpdateMemberProfileReverseTimeData(zlModel, recharge_jlModel, detailList, timeCount, ref message, jlModel);

        }
    }
}
