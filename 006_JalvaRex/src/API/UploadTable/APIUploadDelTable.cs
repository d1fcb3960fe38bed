/*
 * Sends one delete-table update record to the upload endpoint. uploadAllDelTableData checks the
 * record and the upload permission, fills an HttpRequestParam with a message id and a JSON body
 * from getDelTableJsonParam, and then calls postJson on the same thread. postJson posts the body,
 * reads opState from the reply and passes the outcome to BossManager.fixedUploadBossDataResponse.
 * A record whose body comes out empty is deleted instead of posted.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;

namespace JalvaRex.API.UploadTable
{
    public  class APIUploadDelTable
    {

        


        /// <summary>
        /// A null record, or BossManager.Instance.isAllowUpload returning false, makes the call do
        /// nothing: no logging, no post and no change to the record.
        /// </summary>
        public static void uploadAllDelTableData(GarviTro.boss_data_update_records jlModel)
        {

            if (jlModel == null)
                return;
                

            if (BossManager.Instance.isAllowUpload())
            {
                LogHelper.WriteDebugLog(typeof(BossManager), "=======开始上传删除桌台数据");

                //获取上传数据json
                JalvaRex.API.Common.HttpRequestParam param = new JalvaRex.API.Common.HttpRequestParam();
                // The upload type code 9 goes with the param to fixedUploadBossDataResponse, while
                // the JSON body carries its own type "10".
                param.uploadDataType = 9;
                param.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);
                param.jlModel = jlModel;
                // getDelTableJsonParam receives this msgId, but it fills the body's msgId by
                // calling getMsgId again on v_msg_id.
                param.jsonParam = getDelTableJsonParam(jlModel, param.msgId);

                //上传
                postJson(param);

                LogHelper.WriteDebugLog(typeof(BossManager), "=======删除桌台数据已提交");
            }

           
        }

        

        #region============内部函数

        /// <summary>
        /// The argument is cast from object, so anything other than an HttpRequestParam throws
        /// InvalidCastException; a null argument casts to null and is caught below.
        /// </summary>
        private static void postJson(object o)
        { 
            LogHelper.WriteDebugLog(typeof(BossManager), "=======开始提交老板数据");
            JalvaRex.API.Common.HttpRequestParam operateParam = (JalvaRex.API.Common.HttpRequestParam)o;
            if (operateParam == null)
            {
                LogHelper.WriteDebugLog(typeof(BossManager), "=======上传参数为空");
                return;
            }

            string jsonParam = operateParam.jsonParam;
            // With no body to send, the record is removed by its pk, and
            // fixedUploadBossDataResponse is never called for it.
            if (string.IsNullOrEmpty(jsonParam))
            {
                LogHelper.WriteDebugLog(typeof(BossManager), "=======上传数据为空,删除记录");
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(operateParam.jlModel.pk);
                return;
            }

            // The URL joins the protocol, address and path constants with "/upload"; the JSON text
            // is the request body.
            String returnStr = QuaviNex.Core.HttpHelper.PostDataGetHtml(
                   BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + "/upload", jsonParam, true, null);
            // Stays false for an empty reply, a reply that parses to null or to an empty
            // dictionary, or an opState that isHttpResponseSuccess rejects.
            bool isSuccess = false;

            if (!string.IsNullOrEmpty(returnStr))
            {
                Dictionary<string, object> dicObj = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(returnStr); 

                if (dicObj != null && dicObj.Count >0 )
                {
                    if (BossManager.isHttpResponseSuccess(BossManager.getDicValue(dicObj, "opState")))
                    {
                        isSuccess = true;
                    }
                }
            }

            // Runs after both success and failure, so the record's follow-up handling depends only
            // on isSuccess.
            BossManager.fixedUploadBossDataResponse(operateParam, isSuccess);
            LogHelper.WriteDebugLog(typeof(BossManager), "=======老板数据请求处理完成");
        }

        
        #endregion



        #region ================获取上传数据json
        //=================流水记录
        private static string getDelTableJsonParam(GarviTro.boss_data_update_records jlModel,string msgId)
        {
            if (jlModel == null)
                return null;

            // opNo is taken from v_dd_no, and sortNum is the record's t_create_time turned into a
            // timestamp and written as a string.
            delTableParam p = new delTableParam
             {
                 msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id),
                 sessionId = BossManager.Instance.getSessionId(),
                 opNo = jlModel.v_dd_no,
                 type ="10",
                 sortNum = QuaviNex.Common.TimeStampHelper.CurrentTimeStamp(jlModel.t_create_time, true).ToString()

             };


            return QuaviNex.Common.JsonHelper.ToJson(p);
        }

        #endregion
    }
}
