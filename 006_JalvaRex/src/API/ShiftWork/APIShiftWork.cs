/*
 * Builds a shift-handover report from locally stored records and posts it as JSON to a remote HTTP
 * API, synchronously on the caller's thread. uploadShiftWorkData checks whether uploading is
 * allowed and wraps the record, a msgId and the JSON body in an HttpRequestParam. It then hands
 * that wrapper to uploadShiftWorkThreadMethod, which posts the body and reports success or failure
 * to BossManager.fixedUploadBossDataResponse. The body combines the current handover info, one
 * payment entry per shift payment row, and the shift's totals, all looked up through the record's
 * i_jb_pk.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using JalvaRex.API.Common;
using GarviTro;

namespace JalvaRex.API.ShiftWork
{
    /// <summary>
    /// 更新老板在线的交班信息
    /// </summary>
    public class APIShiftWork
    {
        /// <summary>
        /// 上传本次交班数据
        /// </summary>
        /// <param name="jlModel">最新的老板在线更新记录</param>
        public static void uploadShiftWorkData(GarviTro.boss_data_update_records jlModel)
        {
            // When uploading is disallowed the method returns before any logging, and the record
            // is left as it is.
            if (!BossManager.Instance.isAllowUpload()) //禁止上传
            {
                return;
            }

            LogHelper.WriteDebugLog(typeof(APIShiftWork), "开始上传交班数据");

            HttpRequestParam threadParam = new HttpRequestParam();//参数类型转化
            threadParam.uploadDataType = 0;
            threadParam.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);
            threadParam.jlModel = jlModel;
            // This can be null when the stored record can no longer be loaded by its pk; the send
            // step treats that as an empty body.
            threadParam.jsonParam = convertToBossUploadData(jlModel, threadParam.msgId);

            // The call is direct, not on a new thread, so the HTTP round trip finishes before the
            // closing log line.
            uploadShiftWorkThreadMethod(threadParam);

            LogHelper.WriteDebugLog(typeof(APIShiftWork), "交班数据上传结束");
        }

        /// <summary>
        /// 执行上传交班API方法 
        /// </summary>
        /// <param name="obj"></param>
        public static void uploadShiftWorkThreadMethod(Object obj)
        {
            LogHelper.WriteDebugLog(typeof(APIShiftWork), "交班上传 开始");

            // A null argument passes this cast and is caught below. Any object that is not an
            // HttpRequestParam throws InvalidCastException here instead.
            HttpRequestParam param = (HttpRequestParam)obj;
            if (param == null)
            {
                LogHelper.WriteDebugLog(typeof(APIShiftWork), "交班上传,参数为空");
                return;
            }

            string jsonParam = param.jsonParam;

            if (string.IsNullOrEmpty(jsonParam))
            {
                LogHelper.WriteDebugLog(typeof(APIShiftWork), "交班上传,请求体为空");
                // An empty body deletes the update record by pk and returns before
                // fixedUploadBossDataResponse is reached, so no success or failure is reported for
                // it.
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(param.jlModel.pk);
                return;
            }

            // The parts are joined as they are, with a slash only before the endpoint name, so
            // each constant must carry its own separators.
            string httpRequestUrl = BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + "/" + BossManager.ZENRAREN_HTTP_API_SHIFT_WORK;

            LogHelper.WriteDebugLog(typeof(APIShiftWork), "交班  本次访问url=" + httpRequestUrl + " json=" + jsonParam);
            // The request blocks until a response string or an empty result comes back.
            var match = QuaviNex.Core.HttpHelper.PostDataGetHtml(httpRequestUrl, jsonParam, true, null);//同步调用

            LogHelper.WriteDebugLog(typeof(APIShiftWork), "交班  本次访问url=" + httpRequestUrl + " 响应：" + match);

            //处理上传交班后的响应
            bool isSuccess = false;
            // A null or empty response, an empty parsed dictionary, or a meta code that is not a
            // success all leave isSuccess false. Every path past the empty-body check still
            // reports its result below.
            if (!string.IsNullOrEmpty(match))
            {
                Dictionary<string, object> matchJSON = JsonHelper.FromJson<Dictionary<string, object>>(match);
                if (matchJSON != null && matchJSON.Count > 0)
                {
                    if (BossManager.isHttpResponseSuccess(BossManager.getDicValue(matchJSON, JalvaRex.API.Common.APIConstType.META_CODE)))
                    {
                        isSuccess = true;
                    }
                }
            }

            //修正http请求响应
            BossManager.fixedUploadBossDataResponse(param, isSuccess);

            LogHelper.WriteDebugLog(typeof(APIShiftWork), "交班上传 结束");
        }

        /// <summary>
        /// 原始的交班数据 转换为老板在线的交班上传JSON字段 
        /// </summary>
        private static string convertToBossUploadData(object clientData, object msgId)
        {

            //数据模型实例
            GarviTro.boss_data_update_records jlModel = GarviTro.BLL.BossManagerment.BossManager.Instance.GetBossRecordModel(((GarviTro.boss_data_update_records)clientData).pk);
            // A missing stored model yields null, which makes the caller delete the record instead
            // of uploading it.
            if (jlModel == null)
                return null;

            //信息模型实例
            ShiftParam param = new ShiftParam
            {
                msgId = BossManager.Instance.getMsgId(((GarviTro.boss_data_update_records)clientData).v_msg_id),
                sessionId = BossManager.Instance.getSessionId(),
                sortNum = QuaviNex.Common.TimeStampHelper.CurrentTimeStamp(((GarviTro.boss_data_update_records)clientData).t_create_time, true).ToString(),
            };
            // shiftInfo is attached before it is filled; the object is shared by reference, so the
            // assignments below still appear in the serialized param.
            ShiftInfoParam shiftInfo = new ShiftInfoParam();
            param.shiftInfo = shiftInfo;
            shiftInfo.jbInfo = BossManager.getCurrentJBInfo(((GarviTro.boss_data_update_records)clientData));
            // i_jb_pk.Value throws InvalidOperationException if the record has no shift key, which
            // aborts the whole upload.
            shiftInfo.sytj = GetSytjParam(((GarviTro.boss_data_update_records)clientData).i_jb_pk.Value);
            // Shift totals come from the freshly loaded model, while jbInfo and sytj read the
            // record that was passed in.
            shiftInfo.jbData = GetBomJBDataParam(jlModel);

            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(param);

            return jsonParam;
        }


        /// <summary>
        /// 接班统计
        /// </summary>
        private static List<SytjParam> GetSytjParam(int jb_pk)
        {
            // With no payment rows the method returns an empty list rather than null.
            List<SytjParam> sytjModelList = new List<SytjParam>();
            List<GarviTro.emp_shift_payment> shiftPayments = GarviTro.BLL.EmployeeManagement.ShiftManager.Instance.GetShiftPaymentModelList(jb_pk);
            if (shiftPayments != null && shiftPayments.Count > 0)
            {
                SytjParam sytjParam = null;
                foreach (var item in shiftPayments)
                {
                    // A new entry is made for each payment row, so the output keeps the count and
                    // order of the rows returned for this shift.
                    sytjParam = new SytjParam();

                    sytjParam.amount = item.f_amount.ToString();//总金额
                    sytjParam.djqAmount = item.f_pj_amount.ToString();//兑奖券
                    sytjParam.djqDKMoney = item.f_djq_dk_money.ToString();//兑奖券抵扣金额
                    sytjParam.djqName = item.v_juan_name;//代金券名称
                    sytjParam.djqNo = item.v_juan_no;//代金券号码
                    sytjParam.djqSSMoney = item.f_djq_money.ToString();//代金券实收金额
                    sytjParam.name = item.v_shouyin_name;//此支付项的收银点名称
                    sytjParam.no = item.i_shouyin_pk.ToString();//此支付项的收银点编号
                    sytjParam.operatorName = item.v_operator_name;// 产生此支付项的营业点姓名
                    // i_operator_pk.Value throws if a payment row has no operator key.
                    sytjParam.operatorNo = BossManager.getOperatorNo(item.i_operator_pk.Value);// 产生此支付项的营业点编号
                    sytjParam.ssMoney = item.f_shishou_money.ToString();//此支付项的实收金额
                    sytjParam.ysMoney = item.f_yingshou_money.ToString();//此支付项的应收金额
                    sytjParam.zfType = item.v_zhifu_type;// 支付方式(现金、刷卡、优惠劵、兑奖券、银行卡、会员卡)
                    sytjParam.zlMoney = item.f_zhaoling_money.ToString();// 此支付项的找零金额
                    sytjModelList.Add(sytjParam);
                }
            }
            return sytjModelList;
        }


        /// <summary>
        /// 接班信息
        /// </summary>
        private static JBDataParam GetBomJBDataParam(object clientData)
        {
            // When no shift is found for the key, this default object is still returned, so jbData
            // is never null.
            JBDataParam jbInfo = new JBDataParam();
            emp_shift jbModel = GarviTro.BLL.EmployeeManagement.ShiftManager.Instance.GetShiftModelJBPk(((GarviTro.boss_data_update_records)clientData).i_jb_pk.Value);
            if (jbModel != null)
            {
                jbInfo.dxcMoney = "0";//暂时上传0
                jbInfo.byjMoney = "0";//暂时上传0
                jbInfo.mczMoney = "0";//暂时上传0
                jbInfo.mzsMoney = "0";//暂时上传0
                jbInfo.mdMoney = jbModel.f_miandan_money.ToString();
                jbInfo.mlMoney = jbModel.f_moling_money.ToString();
                jbInfo.serviceMoney = "0";//暂时上传0
                jbInfo.tcMoney = jbModel.f_tuicai_money.ToString();
                jbInfo.yhMoney = jbModel.f_youhui_money.ToString();
                jbInfo.zkMoney = jbModel.f_zhekou_money.ToString();
                jbInfo.zsMoney = jbModel.f_zengsong_money.ToString();
                jbInfo.zlMoney = jbModel.f_zhaoling_money.ToString();
                // Start and end times are converted with the same timeToTimeStamp helper, so both
                // use one format.
                jbInfo.endTime = QuaviNex.Common.ToolsFunction.timeToTimeStamp(jbModel.t_end_time);
                jbInfo.fwfMoney = "0";//暂时上传0
                jbInfo.csjfMoney = "0";//暂时上传0
                jbInfo.mscMoney = "0";//暂时上传0
                jbInfo.ssMoney = jbModel.f_shishou_money.ToString();
                jbInfo.startTime = QuaviNex.Common.ToolsFunction.timeToTimeStamp(jbModel.t_start_time);
                jbInfo.xjMoney = jbModel.f_xianjin_money.ToString();
                jbInfo.ysMoney = jbModel.f_yingshou_money.ToString();
                jbInfo.syAmount = jbModel.f_sy_amount.ToString();
            }
            // Amounts are copied with ToString, so the remote side receives them as text.
            return jbInfo;
        }
    }
}
