/*
 * Reports a deleted member record to a remote HTTP API. UploadDelMember checks the record and the
 * upload permission, builds the JSON body with GetJsonStrNewMethod and hands an HttpRequestParam
 * to DoRequestApi. DoRequestApi checks the permission again, posts the JSON to the cancel-member
 * endpoint and reads the reply's "success" field. The record, carried inside HttpRequestParam, and
 * the pass or fail result then go to BossManager.fixedUploadBossDataResponse.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BossManagerment;
using JalvaRex.API.Common;

namespace JalvaRex.API.UploadMember
{
    /// <summary>
    /// Stateless helper whose members are all static; the only state shared is what BossManager
    /// holds.
    /// </summary>
    public  class APIUploadDelMember
    {
        /// <summary>
        /// 上传删除会员
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UploadDelMember(boss_data_update_records jlModel)
        {
           
            HttpRequestParam hp=null;
            string jsonParam;
            if (jlModel == null)
            {
                LogHelper.WriteDebugLog(typeof(APIUploadDelMember), "上传会员资料时出错：从电子档案传回的对象为null");
                return;
            }
            // If uploads are not allowed, the method returns before building any request and
            // leaves the local record untouched.
            if (BossManager.Instance.isAllowUpload() == false)//禁止数据上报
            {
                LogHelper.WriteDebugLog(typeof(APIUploadDelMember), "禁止非厅员数据上报，且不添加到队列中");
                return;
            }
            else
            {
                hp = new HttpRequestParam();
                hp.jlModel = jlModel;
            }
            // The msgId is derived from the record's v_msg_id and stored on the parameter object
            // before the JSON is built.
            hp.msgId =  BossManager.Instance.getMsgId(jlModel.v_msg_id);//获取msgId 
            jsonParam = GetJsonStrNewMethod(jlModel, hp.msgId);
            hp.jsonParam = jsonParam;
            DoRequestApi(hp); //调用API
        }

        /// <summary>
        /// 上传会员函数--异步方式（不会卡界面）
        /// </summary>
        /// <param name="o"></param>
        private static void DoRequestApi(object o)
        {
            HttpRequestParam hHP = null;
            string requestUrl, jsonParam;
            bool isPost = true;
            // The parameter is typed object, so a non-null value that is not an HttpRequestParam
            // throws InvalidCastException at the cast below.
            if (o != null)
            {
                hHP = (HttpRequestParam)o;
                jsonParam = hHP.jsonParam;
                // Permission is checked a second time here. If it is now off, the local record
                // with this pk is deleted without ever being uploaded.
                if (BossManager.Instance.isAllowUpload() == false)//禁止非厅员数据上报
                {
                    LogHelper.WriteDebugLog(typeof(APIUploadDelMember), "禁止非厅员数据上报，且不添加到队列中");
                    LogHelper.WriteDebugLog(typeof(APIUploadDelMember), "未上报成功，并删除电子档案记录");
                    //未上报成功，并删除电子档案记录
                    GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord((int)hHP.jlModel.pk);
                    return;
                }
            }
            else
            {
                LogHelper.WriteDebugLog(typeof(APIUploadDelMember), "上传删除会员时出错：上传信息对象为null");
                return;
            }
            // The URL is the protocol, address and path constants joined with the fixed
            // "/hy/cancelMemberInfo" suffix.
            requestUrl = BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS
           + BossManager.ZENRAREN_HTTP_API_PATH + "/hy/cancelMemberInfo";

            // Empty JSON ends the request without calling fixedUploadBossDataResponse, so no
            // result is recorded for the record.
            if (string.IsNullOrEmpty(jsonParam))
            {
                LogHelper.WriteDebugLog(typeof(APIUploadDelMember), "上传删除会员时出错：json内容为null");
                return;
            }

            LogHelper.WriteDebugLog(typeof(APIUploadDelMember), String.Format("请求API:{0}；数据：{1}", requestUrl, jsonParam));

            string strResponse;

            strResponse = HttpHelper.PostDataGetHtml(requestUrl, jsonParam);

            LogHelper.WriteDebugLog(typeof(APIUploadDelMember), String.Format("请求API:{0} 成功,返回{1}", requestUrl, strResponse));


            // The reply is parsed into a generic dictionary, and a null result counts as a failed
            // upload.
            Dictionary<string, object> jsonDict =
                    JsonHelper.FromJson<Dictionary<string, object>>(strResponse);


            if (jsonDict != null)
            {
                if (BossManager.isHttpResponseSuccess(BossManager.getDicValue(jsonDict, "success")))
                {
                    isPost = true;
                }
                else
                {
                    isPost = false;
                }
            }
            else
            {
                isPost = false;
                LogHelper.WriteDebugLog(typeof(APIUploadDelMember), "请求API成功,但返回结果分析出错");
            }

            // This is called on both success and failure, passing the parameter object and the
            // isPost flag.
            BossManager.fixedUploadBossDataResponse(hHP, isPost);
            LogHelper.WriteDebugLog(typeof(APIUploadDelMember), "请求结束");


        }

        /// <summary>
        /// 生成数据https参数模型
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string GetJsonStrNewMethod(object o, object msgIdValue)
        {
            // A null model yields null, which DoRequestApi then rejects as empty JSON.
            if (o==null)
            {
                return null ;
            }

            boss_data_update_records jlModel = (boss_data_update_records)o;
            string msgId;
            msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);//获取msgId             

            // type is the numeric operation type as text. sortNum is the timestamp of the record's
            // creation time, computed with the flag set to true.
            delMemberParam param = new delMemberParam()
            {
                no = jlModel.v_hy_no,
                type = jlModel.i_op_type.ToString(),
                msgId = msgId,
                sessionId = BossManager.Instance.getSessionId(),
                sortNum = TimeStampHelper.CurrentTimeStamp(jlModel.t_create_time, true).ToString()
            };
            string strJson = JsonHelper.ToJson(param);

            return strJson;
        }
    }
}
