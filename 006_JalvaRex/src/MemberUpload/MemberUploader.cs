/*
 * Uploads every member profile in batches of 1000 to a remote HTTP endpoint, then deletes the
 * update record that triggered the run once every batch has succeeded. StartMemberUpload splits
 * the member list and starts one thread per batch, with a 30-second pause between starts. Each
 * thread builds a message id and a JSON payload, then posts it through PostUploadRequest. All
 * threads share one static success flag: any failed post clears it, which stops further batches
 * from starting and keeps the record from being deleted. The payload carries the batch's member
 * profiles plus the full member-type list, which is read again for each batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using JalvaRex;
using JalvaRex.API.Common;
using JalvaRex.API.UploadMember;
using GarviTro;
using GarviTro.BLL.MemberManagement;

namespace MemberUpload
{
    /// <summary>
    /// All members are static, so concurrent runs would share the one success flag below.
    /// </summary>
    internal class MemberUploader
    {
        /// <summary>
        /// Written by every upload thread and reset to true only at the start of StartMemberUpload.
        /// </summary>
        private static bool lastUploadSucceeded = true;

        /// <summary>
        /// Expects a boss_data_update_records as its argument and blocks until every thread it
        /// started has finished.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StartMemberUpload(object o)
        {
            List<mem_data> members = null; int batchCount = 0; int memberCount = 1; int batchIndex = 0; int i = 0; MemdataModel batch = null; int recordPk = 0;
            List<Thread> threads = new List<Thread>();
            if (o == null)
                return;
            if (!BossManager.Instance.isAllowUpload())
                return;
            LogHelper.WriteDebugLog(typeof(MemberUploader), "开始上传会员资料");
            lastUploadSucceeded = true;
            members = MemberProfileManager.Instance.getAllZLList();
            batchCount = 0;
            // The batch count is the ceiling of memberCount / 1000. For 2500 members that is 2 + 1
            // = 3, for 2000 it is exactly 2, and for 0 it is 0, so no thread runs and the record
            // is deleted straight away.
            memberCount = members.Count;
            if (memberCount % 1000 == 0)
                batchCount = memberCount / 1000;
            else
                batchCount = memberCount / 1000 + 1;
            batchIndex = 0;
            for (i = 0; i < batchCount; i++)
            {
                // The flag turns false once any post in this run has failed. A failure seen
                // here stops any further batches from being launched.
                if (!lastUploadSucceeded)
                    break;
                batch = new MemdataModel();
                batch.jlModel = (boss_data_update_records)o;
                // Batch n (batchIndex) holds members 1000*n to 1000*n+999. For n = 2 that is items 2000 to
                // 2999, and the last batch may be shorter.
                batch.memDataList = members.Take((1000 * (batchIndex + 1))).Skip(1000 * batchIndex).ToList();
                // sortNum counts up from -batchCount to -1. For 3 batches the values are -3, -2
                // and -1, and the handler uses them to give each batch its own message number.
                batch.sortNum = (-batchCount + i);
                threads.Add(new Thread(new ParameterizedThreadStart(UploadProfileDataHandler)));
                threads[threads.Count - 1].Start(batch);
                batchIndex++;
                // The pause also follows the last launch, so 3 batches take about 90 seconds
                // before the joins start. Failures are seen only between launches.
                Thread.Sleep(30000);
            }
            // The joins cover every thread that was started, including those started before an
            // early break, so the flag is final once they return.
            foreach (Thread th in threads)
                th.Join();
            if (!lastUploadSucceeded)
            {
                LogHelper.WriteDebugLog(typeof(MemberUploader), "会员资料上传失败，已停止上传");
                return;
            }
            recordPk = ((boss_data_update_records)o).pk;
            // The record is deleted only when no post failed during this run.
            GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(((boss_data_update_records)o).pk);
            LogHelper.WriteDebugLog(typeof(MemberUploader), "会员资料上传完成，已删除更新记录：" + recordPk.ToString());
        }

        /// <summary>
        /// Runs on a batch thread. A null payload means nothing is posted, so the success flag
        /// stays as it is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void UploadProfileDataHandler(object o)
        {
            MemdataModel batch = null; HttpRequestParam httpParam = null; long msgNo = 0L;
            batch = (o as MemdataModel);
            if (batch == null)
                return;
            msgNo = 0L;
            // If v_msg_id does not parse, TryParse leaves msgNo at 0.
            long.TryParse(batch.jlModel.v_msg_id, out msgNo);
            // Subtracting the negative sortNum adds to the base number. With v_msg_id 100 and 3
            // batches, the batches get 103, 102 and 101.
            msgNo -= batch.sortNum;
            httpParam = new HttpRequestParam();
            httpParam.uploadDataType = batch.jlModel.i_type.Value;
            httpParam.msgId = BossManager.Instance.getMsgId(msgNo.ToString());
            // The payload takes the message id produced on the line above, so the request and its
            // JSON carry the same id.
            httpParam.jsonParam = GetMemberDataJsonString(batch, httpParam.msgId);
            httpParam.jlModel = batch.jlModel;
            if (httpParam.jsonParam != null)
                PostUploadRequest(httpParam);
            LogHelper.WriteDebugLog(typeof(MemberUploader), "会员资料批次处理结束");
        }

        /// <summary>
        /// Posts one payload and records the result both in the shared flag and through
        /// BossManager.fixedUploadBossDataResponse. It is public and takes an object that must be
        /// an HttpRequestParam or null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void PostUploadRequest(object o)
        {
            HttpRequestParam httpParam = null; string json = null; string response = null; bool succeeded = false; Dictionary<string, object> reply = null;
            LogHelper.WriteDebugLog(typeof(MemberUploader), "开始发送会员资料上传请求");
            httpParam = (HttpRequestParam)o;
            if (httpParam == null)
            {
                LogHelper.WriteDebugLog(typeof(MemberUploader), "上传参数为空");
                return;
            }
            json = httpParam.jsonParam;
            if (string.IsNullOrEmpty(json))
            {
                LogHelper.WriteDebugLog(typeof(BossManager), "上传报文为空，删除更新记录");
                // With an empty payload the record is deleted here and nothing is posted, even if
                // other batches of the same run are still pending.
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(httpParam.jlModel.pk);
                return;
            }
            // The endpoint URL is built from the three BossManager constants followed by the
            // handler name.
            response = HttpHelper.PostDataGetHtml((BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + "ReceiveHuiYuanPack.ashx"), json, true, (Dictionary<string, string>)null);
            succeeded = false;
            if (!string.IsNullOrEmpty(response))
            {
                // A post counts as a success only if the reply is non-empty, parses to a non-empty
                // dictionary, and its "status" value passes isHttpResponseSuccess. Anything else,
                // including a reply that will not parse, counts as a failure.
                reply = JsonHelper.FromJson<Dictionary<string, object>>(response);
                if (reply != null && reply.Count > 0)
                {
                    if (BossManager.isHttpResponseSuccess(BossManager.getDicValue(reply, "status")))
                        succeeded = true;
                }
            }
            // A failed post clears the flag, and a later success does not set it again.
            if (!succeeded)
                lastUploadSucceeded = false;
            // The result is reported for failures as well as successes.
            BossManager.fixedUploadBossDataResponse(httpParam, succeeded);
            LogHelper.WriteDebugLog(typeof(MemberUploader), "会员资料上传请求结束");
        }

        /// <summary>
        /// Returns null when the batch has no update record, or when its op type is 1 and it has no
        /// members. In either case the handler skips the post.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetMemberDataJsonString(object o, object s)
        {
            UploadMemberParam request = null; MemberInfoParam memberInfo = null; int? opType = null; int opTypeNeedingMembers = 0;
            if (((MemdataModel)o).jlModel == null)
                return null;
            request = new UploadMemberParam();
            request.sessionId = BossManager.Instance.getSessionId();
            request.msgId = (string)s;
            memberInfo = new MemberInfoParam();
            memberInfo.data = GetMemberProfiles(((MemdataModel)o).memDataList);
            // Every batch carries the complete member-type list, not only the types used by its
            // own members.
            memberInfo.type = GetMemberTypes();
            opType = ((MemdataModel)o).jlModel.i_op_type;
            opTypeNeedingMembers = 1;
            // opType is nullable, so a null op type never equals 1 and never blocks an empty
            // batch.
            if (opType == opTypeNeedingMembers)
            {
                if (memberInfo.data == null || memberInfo.data.Count <= 0)
                    return null;
            }
            request.memberInfo = memberInfo;
            request.type = "member";
            // The negative sortNum goes into the JSON as text, for example "-3".
            request.sortNum = ((MemdataModel)o).sortNum.ToString();
            return JsonHelper.ToJson(request);
        }

        /// <summary>
        /// Keeps the input order and gives one profile per member. A null or empty input yields an
        /// empty list, never null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<MemberProfileParam> GetMemberProfiles(List<mem_data> o)
        {
            List<MemberProfileParam> profiles = new List<MemberProfileParam>(); MemberProfileParam profile = null;
            if (o != null && o.Count > 0)
            {
                foreach (mem_data member in o)
                {
                    profile = GetMemberProfileParam(member);
                    profiles.Add(profile);
                }
            }
            return profiles;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static MemberProfileParam GetMemberProfileParam(object o)
        {
            MemberProfileParam profile = new MemberProfileParam();
            profile.address = ((mem_data)o).v_address;
            profile.cardNo = ((mem_data)o).v_card_no;
            profile.cardStatus = ((mem_data)o).i_card_status.ToString();
            profile.cardType = ((mem_data)o).i_card_type.ToString();
            // A missing create, issue or expiry time is sent as an empty string.
            profile.createTime = ((mem_data)o).t_create_time == null ? "" : ToolsFunction.timeToTimeStamp((((mem_data)o).t_create_time).Value);
            profile.fkTime = ((mem_data)o).t_faka_time == null ? "" : ToolsFunction.timeToTimeStamp((((mem_data)o).t_faka_time).Value);
            profile.idCard = ((mem_data)o).v_id_card;
            profile.inlayNo = ((mem_data)o).v_inlay_no;
            profile.jifen = ((mem_data)o).f_total_jifen.ToString();
            profile.lxName = ((mem_data)o).v_hy_lx_name;
            profile.lxNo = ((mem_data)o).v_hy_lx_no;
            profile.maxQKMoney = ((mem_data)o).f_max_qk_money.ToString();
            profile.mobile = ((mem_data)o).v_mobile;
            profile.name = ((mem_data)o).v_name;
            profile.no = ((mem_data)o).v_no;
            profile.operatorName = ((mem_data)o).v_operator_name;
            profile.operatorNo = ((mem_data)o).i_operator_pk.ToString();
            profile.password = ((mem_data)o).v_password;
            profile.qiankuan = ((mem_data)o).i_qiankuan.ToString();
            profile.scMoney = ((mem_data)o).f_sc_money.ToString();
            profile.sex = ((mem_data)o).i_sex.ToString();
            profile.status = ((mem_data)o).i_status.ToString();
            profile.telephone = ((mem_data)o).v_telephone;
            // An empty or missing telephone falls back to the mobile number, which may itself be
            // empty.
            if (profile.telephone == null || profile.telephone == "")
                profile.telephone = ((mem_data)o).v_mobile;
            profile.totalMoney = ((mem_data)o).f_total_money.ToString();
            // Expiry time follows the same empty-string rule as the create and issue times.
            profile.yxTime = ((mem_data)o).t_youxiao_time == null ? "" : ToolsFunction.timeToTimeStamp((((mem_data)o).t_youxiao_time).Value);
            profile.zsMoney = ((mem_data)o).f_zs_money.ToString();
            return profile;
        }

        /// <summary>
        /// Reads every member type on each call and returns an empty list, never null, when there
        /// are none.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<MemberTypeParam> GetMemberTypes()
        {
            List<MemberTypeParam> types = new List<MemberTypeParam>(); List<mem_type> memberTypes = null; MemberTypeParam typeParam = null;
            memberTypes = MemberProfileManager.Instance.GetAllLxModelList();
            if (memberTypes == null || memberTypes.Count <= 0)
                return types;
            foreach (mem_type memberType in memberTypes)
            {
                typeParam = new MemberTypeParam();
                typeParam.integralKind = memberType.i_integral_kind.ToString();
                typeParam.name = memberType.v_name;
                typeParam.no = memberType.v_no;
                typeParam.type = memberType.i_card_type.ToString();
                typeParam.yhType = memberType.i_youhui_type.ToString();
                types.Add(typeParam);
            }
            return types;
        }
    }
}
