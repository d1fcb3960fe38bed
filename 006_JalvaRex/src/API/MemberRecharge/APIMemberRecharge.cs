/*
 * Sends one member recharge record to the remote BOSS service. uploadMemberPaymentData checks the
 * record and whether BossManager allows uploads. It then wraps the record in an HttpRequestParam
 * tagged as a member recharge and builds the JSON body with CreateUploadData. Finally it calls
 * uploadMemberPaymentThreadMethod directly, which posts the JSON to memberRecharge.ashx, reads the
 * HEAD value of the reply and passes the outcome to BossManager.fixedUploadBossDataResponse.
 * MemRechargeParam is the shape of that JSON body, with every value held as a string.
 */
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using JalvaRex.API.Common;
using GarviTro;
using GarviTro.BLL.BossManagerment;

namespace JalvaRex.API.MemberRecharge
{
    /// <summary>
    /// 服务器接口：会员充值
    /// </summary>
    public class APIMemberRecharge
    {
        public APIMemberRecharge()
        {
        }

        /// <summary>
        /// 上传会员充值数据
        /// </summary>
        public static void uploadMemberPaymentData(GarviTro.boss_data_update_records jlModel)
        {
            // A null record ends the call before anything is logged, built or sent.
            if (jlModel == null)
            {
                return;
            }

            // When BossManager does not allow uploads, nothing is built or posted and the record
            // is left untouched.
            if (!BossManager.Instance.isAllowUpload())
            {
                return;
            }

            LogHelper.WriteDebugLog(typeof(BossManager), "上传会员充值数据开始");

            HttpRequestParam httpParam = new HttpRequestParam();

            httpParam.uploadDataType = (int)BossEnum.UploadDataTypeEnum.UploadDataTypeEnum_MemberRecharge;

            httpParam.jlModel = jlModel;

            // The converted ID stays on the request so that it and uploadDataType together
            // identify the message; CreateUploadData calls getMsgId again on the same v_msg_id for
            // the JSON body.
            httpParam.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);//转换ID，以解决转换前，转换后重复问题
            httpParam.jsonParam = CreateUploadData(jlModel, httpParam.msgId);
            // Called directly rather than on a new thread, so the caller waits until the HTTP post
            // and the response handling have finished.
            uploadMemberPaymentThreadMethod(httpParam);

            LogHelper.WriteDebugLog(typeof(BossManager), "上传会员充值数据结束");
        }

        /// <summary>
        /// 创建上传数据
        /// </summary>
        private static string CreateUploadData(GarviTro.boss_data_update_records jlModel, string msgId)
        {
            if (jlModel == null)
            {
                return null;
            }

            // Every field is filled from the record, so the defaults declared in MemRechargeParam
            // are replaced here; numeric values go out as their ToString text, and sortNum is the
            // timestamp of the record's creation time.
            MemRechargeParam p = new MemRechargeParam()
            {
                sessionId = BossManager.Instance.getSessionId(),
                jbPK = jlModel.i_jb_pk.ToString(),
                no = jlModel.v_hy_no,
                scMoney = jlModel.f_sc_money.ToString(),
                zsMoney = jlModel.f_zs_money.ToString(),
                hyCardNo = jlModel.v_card_no,
                hyName = jlModel.v_hy_name,
                lxName = jlModel.v_hy_lx_name,
                lxNo = jlModel.v_hy_lx_no,
                totalMoney = jlModel.f_total_money.ToString(),
                scTotalMoney = jlModel.f_total_scmoney.ToString(),
                zsTotalMoney = jlModel.f_total_zsmoney.ToString(),
                payKind = jlModel.i_zffs_type.ToString(),
                opType = jlModel.i_op_type.ToString(),
                msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id),
                sortNum = TimeStampHelper.CurrentTimeStamp(jlModel.t_create_time, true).ToString(),
                jifen = jlModel.v_dd_no,
                totalTime = jlModel.i_total_times.ToString(),
                bcTime = jlModel.i_recharge_times.ToString()
            };

            string res = JsonHelper.ToJson(p);

            return res;
        }

        /// <summary>
        /// 上传会员充值数据线程方法
        /// </summary>
        public static void uploadMemberPaymentThreadMethod(object obj)
        {
            LogHelper.WriteDebugLog(typeof(BossManager), "上传会员充值开始");

            // A non-null object of another type throws InvalidCastException here, while null
            // passes the cast and is handled just below.
            HttpRequestParam httpParam = (HttpRequestParam)obj;

            if (httpParam == null)
            {
                LogHelper.WriteDebugLog(typeof(BossManager), "上传会员充值，参数为空");
                return;
            }

            string json = httpParam.jsonParam;

            // With no JSON there is nothing to post, so the local record is deleted by its pk and
            // no response handling runs.
            if (string.IsNullOrEmpty(json))
            {
                LogHelper.WriteDebugLog(typeof(BossManager), "上传会员充值，上传数据为空，删除本地记录");
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(httpParam.jlModel.pk);
                return;
            }

            string url = BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + "/memberRecharge.ashx";

            // A null or empty reply skips parsing and leaves isSuccess false.
            string rstJson = HttpHelper.PostDataGetHtml(url, json, true, null);

            bool isSuccess = false;

            if (!string.IsNullOrEmpty(rstJson))
            {
                Dictionary<string, object> dicRes = JsonHelper.FromJson<Dictionary<string, object>>(rstJson);

                string res = BossManager.getDicValue(dicRes, "HEAD");

                // A FAIL head only writes a log entry; whether the upload counts as successful is
                // decided separately below.
                if (res == "FAIL")
                {
                    LogHelper.WriteDebugLog(typeof(BossManager), "上传会员充值失败：" + url + "，返回：" + rstJson);
                }

                // Success needs a parsed dictionary with at least one entry and a HEAD value that
                // isHttpResponseSuccess accepts.
                if (dicRes != null && dicRes.Count > 0 && BossManager.isHttpResponseSuccess(res))
                {
                    isSuccess = true;
                }
            }

            // Runs for both outcomes, including when the server gave no reply, so what happens to
            // the local record afterwards depends on how BossManager handles isSuccess.
            BossManager.fixedUploadBossDataResponse(httpParam, isSuccess);

            LogHelper.WriteDebugLog(typeof(BossManager), "上传会员充值结束");
        }
    }

    /// <summary>
    /// All values, including money amounts and counts, are strings; CreateUploadData fills an
    /// instance and JsonHelper.ToJson turns it into the request body.
    /// </summary>
    public class MemRechargeParam
    {
        /// <summary>
        /// 会员充值记录主键
        /// </summary>
        public string jbPK;
        /// <summary>
        /// 赠送金额
        /// </summary>
        public string zsMoney = "0";
        /// <summary>
        /// 实收总计
        /// </summary>
        public string scMoney = "0";
        /// <summary>
        /// 充值单号
        /// </summary>
        public string no;
        /// <summary>
        /// 门店识别码(必填识别哪个门店的数据)
        /// </summary>
        public string sessionId;
        /// <summary>
        /// 消息ID(标识唯一数据)
        /// </summary>
        public string msgId;
        /// <summary>
        /// 充值人类型编号
        /// </summary>
        public string lxNo;
        /// <summary>
        /// 充值人类型名称
        /// </summary>
        public string lxName;
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string hyCardNo;
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string hyName;
        /// <summary>
        /// 充值总计（实收金额 + 赠送金额）
        /// </summary>
        public string totalMoney = "0";
        /// <summary>
        /// 储值数量
        /// </summary>
        public string zsTotalMoney = "0";
        /// <summary>
        /// 储值金额
        /// </summary>
        public string scTotalMoney = "0";
        /// <summary>
        /// 操作类型(1：充值 2：退款)
        /// </summary>
        public string opType;
        /// <summary>
        /// 付款方式类型(对应付款方式中的编号例：1.预存款 2.刷卡等)
        /// </summary>
        public string payKind;
        /// <summary>
        /// 排序号(用于下载回写识别，避免重复下载回写)
        /// </summary>
        public string sortNum = "0";
        /// <summary>
        /// 积分
        /// </summary>
        public string jifen = "0";
        /// <summary>
        /// 充值总次数
        /// </summary>
        public string totalTime = "";
        /// <summary>
        /// 本次充值次数
        /// </summary>
        public string bcTime = "";
    }
}
