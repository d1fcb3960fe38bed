/*
 * Uploads every member record to the server in batches of up to 1000, on behalf of one
 * boss_data_update_records entry passed in as an object. UploadBossRecords slices the member list
 * and starts one thread per batch running HandleMemdataThread, which derives a message id, builds
 * the JSON body through uploadMemberParam and posts it with SendUploadRequest. Each send writes
 * its result into a static flag that the loop reads once the thread has been joined, so batches
 * run one at a time. A failed send stops the remaining batches, and the sync record is deleted
 * only when the last send succeeded.
 */
namespace BossUploadService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using QuaviNex.Common;
    using QuaviNex.Log;
    using JalvaRex;
    using JalvaRex.API.Common;
    using JalvaRex.API.UploadMember;
    using GarviTro;
    using GarviTro.BLL.MemberManagement;
    using QuaviNex.Core;
    using EntityBossManager = GarviTro.BLL.BossManagerment.BossManager;

    internal class BossDataUploader
    {
        /// <summary>
        /// This flag is static, so it is shared by every call and every worker thread. It starts
        /// true, UploadBossRecords sets it back to true at the start of each call, and
        /// SendUploadRequest writes it after each batch is sent.
        /// </summary>
        private static bool lastUploadSucceeded = true;

        /// <summary>
        /// Returns the resource string stored under the numeric id, cast to string; the ids in this
        /// class pick log texts, a URL suffix and a field name.
        /// </summary>
        private static string GetResourceString(int id)
        {
            return (string)ResourceHelper.ResourceLookup.TsDjEQ1djk(id);
        }

        /// <summary>
        /// 上传老板记录数据到服务器上
        /// </summary>
        /// <param name="obj"></param>
        public static void UploadBossRecords(Object obj)
        {
            // Callers must pass a boss_data_update_records; the casts further down throw for any
            // other non-null type.
            if (obj == null) return;
            // When BossManager does not allow uploads, nothing is sent and the record is left in
            // place.
            if (!BossManager.Instance.isAllowUpload()) return;
            LogHelper.WriteDebugLog(typeof(BossDataUploader), GetResourceString(2632));
            var memDatas = MemberProfileManager.Instance.getAllZLList();
            // The batch count is a ceiling division: 2500 members gives 2 + 1 = 3 batches, 2000
            // gives 2, and 0 gives 0, in which case the loop never runs, the flag stays true and
            // the record is deleted.
            int sendGroup = 0;
            int num = memDatas.Count;
            //常规数量为 1000
            if ((num % 1000) != 0) sendGroup = num / 1000 + 1;
            else sendGroup = num / 1000;
            // Resetting here keeps a failure from an earlier call from blocking this call's first
            // batch.
            lastUploadSucceeded = true;
            for (int index = 0; index < sendGroup; index++)
            {
                // The flag holds the result of the previous batch of this call, because each
                // batch thread is joined below before the next one starts.
                if (!lastUploadSucceeded) break;
                // Each batch carries the same record, its own slice of members and its sort
                // number.
                var handlerPram = new MemdataModel();
                // Take then Skip gives the slice: for index 1, Take(2000).Skip(1000) yields items
                // 1000 to 1999, and the last slice may be shorter; sortNum for 3 batches runs -3,
                // -2, -1.
                handlerPram.jlModel = (boss_data_update_records)obj;
                //接下来进行分批量同步
                handlerPram.memDataList = memDatas.Take(1000 * (index + 1)).Skip(1000 * index).ToList<mem_data>();
                //设置任务的排序字段
                handlerPram.sortNum = -sendGroup + index;
                // Each batch is posted on its own thread. This method sleeps and then waits for
                // that thread before checking the shared flag.
                Thread thread = new Thread(HandleMemdataThread);
                thread.Start(handlerPram);
                //进行延时
                Thread.Sleep(30000);
                // Because of the sleep, each batch takes at least 30 seconds, so three batches
                // hold the caller for at least 90 seconds.
                thread.Join();
            }
            // After the loop, the flag holds the last batch's result, as a failed batch ends the
            // loop. The sync record is removed only when that send reported success.
            if (lastUploadSucceeded)
            {
                // The record's pk is used both for the delete and for the log line.
                int jlPK = ((boss_data_update_records)obj).pk;
                //删除该同步记录
                EntityBossManager.Instance.DeleteBossRecord(jlPK);
                LogHelper.WriteDebugLog(typeof(BossDataUploader), GetResourceString(3660) + jlPK.ToString());
            }
            else
            {
                // On failure the sync record stays in storage.
                LogHelper.WriteDebugLog(typeof(BossDataUploader), GetResourceString(3808));
            }
        }
        /// <summary>
        /// 处理会员列表结构的线程 2020年5月17日 增加排序
        /// </summary>
        /// <returns></returns>
        private static void HandleMemdataThread(Object obj)
        {
            // The as-cast yields null for any other type, so a wrong argument ends the thread
            // without sending.
            var memdataModel = obj as MemdataModel;
            if (memdataModel == null) return;
            var threadArgs = new HttpRequestParam();
            // i_type must have a value here, since .Value on an empty nullable throws.
            threadArgs.uploadDataType = memdataModel.jlModel.i_type.Value;
            long sindex = 0;
            // When v_msg_id does not parse, TryParse leaves sindex at 0.
            long.TryParse(memdataModel.jlModel.v_msg_id, out sindex);
            // Subtracting the negative sortNum raises the base: with v_msg_id "100" and three
            // batches, the bases are 103, 102 and 101, one distinct value per batch.
            sindex -= memdataModel.sortNum;
            //获得当前时间戳根据
            threadArgs.msgId = (BossManager.Instance.getMsgId(sindex.ToString()));
            threadArgs.jlModel = memdataModel.jlModel;
            // A null body means no request is sent and the shared flag keeps its previous value.
            threadArgs.jsonParam = uploadMemberParam(memdataModel, threadArgs.msgId);
            if (threadArgs.jsonParam != null)
            {
                // The send runs synchronously on this batch thread, so it has finished when the
                // loop's Join returns.
                SendUploadRequest(threadArgs);
            }
            LogHelper.WriteDebugLog(typeof(BossDataUploader), GetResourceString(2686));
        }
        /// <summary>
        /// http 请求线程发送数据到服务器
        /// </summary>
        /// <param name="obj"></param>
        public static void SendUploadRequest(Object obj)
        {
            LogHelper.WriteDebugLog(typeof(BossDataUploader), GetResourceString(2736));
            bool isSuccess = false;
            // This is a direct cast, so only a null argument reaches the check below; a wrong type
            // throws here.
            var httpParams = (HttpRequestParam)obj;
            if (httpParams == null)
            {
                LogHelper.WriteDebugLog(typeof(BossDataUploader), GetResourceString(2814));
                return;
            }
            string jsonParam = httpParams.jsonParam;
            // An empty body deletes the sync record and returns without writing the flag or
            // calling fixedUploadBossDataResponse.
            if (string.IsNullOrEmpty(jsonParam))
            {
                LogHelper.WriteDebugLog(Type.GetTypeFromHandle(TypeHandleHelper.TypeHandleResolver.OhdQPhA0nxHOw(33554437)), GetResourceString(2914));
                EntityBossManager.Instance.DeleteBossRecord(httpParams.jlModel.pk);
                return;
            }
            // The URL joins BossManager's protocol, address and path with a suffix from the
            // resource table.
            string htmlResponse = HttpHelper.PostDataGetHtml(BossManager.ZENRAREN_HTTP_API_PROTOCOL
                + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + GetResourceString(3022), jsonParam, true, (Dictionary<string, string>)null);
            // A null or empty response leaves isSuccess false, so it counts as a failed batch.
            if (!string.IsNullOrEmpty(htmlResponse)) { 
                //初始化返回值对象
                var jsonresponse = JsonHelper.FromJson<Dictionary<string, Object>>(htmlResponse);
                //判断是否返回值正常
                if (jsonresponse != null && jsonresponse.Count > 0)
                {
                    // The status entry, whose key comes from the resource table, is read from the
                    // parsed dictionary and judged by BossManager; an empty or unparsed response
                    // also counts as failure.
                    if (BossManager.isHttpResponseSuccess(BossManager.getDicValue(jsonresponse, GetResourceString(1166)))){
                        isSuccess = true;
                    }
                }
            }
            // Written on the batch thread and read by UploadBossRecords after Join, and it decides
            // whether the next batch runs.
            lastUploadSucceeded = isSuccess;
            // BossManager gets the request and its outcome both on success and on failure.
            BossManager.fixedUploadBossDataResponse(httpParams, isSuccess);
            LogHelper.WriteDebugLog(typeof(BossDataUploader), GetResourceString(3050));
        }
        /// <summary>
        /// 上传老板记录数据参数条件拼接
        /// </summary>
        /// <param name="obj">会员列表结构</param>
        /// <returns></returns>
        private static string uploadMemberParam(Object obj, object msgId) {
            var paramsArray = (MemdataModel)obj;
            if (paramsArray.jlModel == null) return null;
            var uParams = new UploadMemberParam();
            uParams.sessionId = (BossManager.Instance.getSessionId());
            // msgId must be a string at run time; HandleMemdataThread passes the value returned by
            // getMsgId.
            uParams.msgId = (string)msgId;
            uParams.sortNum = paramsArray.sortNum.ToString();
            MemberInfoParam memberData = new MemberInfoParam();
            uParams.memberInfo = memberData;
            uParams.type = GetResourceString(1982);
            // handleMemberData returns an empty list, not null, for a null or empty slice.
            memberData.data = handleMemberData(paramsArray.memDataList);
            memberData.type = getMemberTypeParams();
            // Only for op type 1 does an empty member list suppress the request; other op types
            // send the body with just the member type list.
            if (paramsArray.jlModel.i_op_type == 1)
            {
                if (memberData.data == null) return null;
                if (memberData.data.Count <= 0) return null;
            }
            return JsonHelper.ToJson(uParams);
        }


        /// <summary>
        /// Converts each mem_data in order, one entry per input, so the output count always equals
        /// the input count.
        /// </summary>
        private static List<MemberProfileParam> handleMemberData(List<mem_data> objs) {
            List<MemberProfileParam> memberProfileParams = new List<MemberProfileParam>();
            if (objs != null && objs.Count > 0)
            {
                MemberProfileParam memberParam = null;
                foreach (var memberProfile in objs)
                {
                    memberParam = convertMemProfileToUploadMemberProfileParam(memberProfile);
                    memberProfileParams.Add(memberParam);
                }
            }
            return memberProfileParams;
        }


        /// <summary>
        /// Nullable strings are copied only when set, so absent ones keep the target's default;
        /// numeric fields are sent as ToString text, and dates become timestamps only when present.
        /// </summary>
        private static MemberProfileParam convertMemProfileToUploadMemberProfileParam(Object obj)
        {
            MemberProfileParam memberProfile = new MemberProfileParam();
            memberProfile.no = ((mem_data)obj).v_no;
            if (((mem_data)obj).v_name != null)
            {
                memberProfile.name = ((mem_data)obj).v_name;
            }
            memberProfile.sex = ((mem_data)obj).i_sex.ToString();
            memberProfile.password = ((mem_data)obj).v_password;
            // Telephone falls back to v_mobile when empty, so the mobile number can appear in both
            // fields.
            if (!string.IsNullOrEmpty(((mem_data)obj).v_telephone))
            {
                memberProfile.telephone = ((mem_data)obj).v_telephone;
            }
            else {
                memberProfile.telephone = ((mem_data)obj).v_mobile;
            }
            memberProfile.mobile = ((mem_data)obj).v_mobile;
            memberProfile.status = ((mem_data)obj).i_status.ToString();
            if (((mem_data)obj).v_id_card != null)
            {
                memberProfile.idCard = ((mem_data)obj).v_id_card;
            }
            // Timestamp conversion runs only after the null check, since .Value on an empty
            // nullable would throw.
            if (((mem_data)obj).t_create_time != null)
            {
                memberProfile.createTime = ToolsFunction.timeToTimeStamp(((mem_data)obj).t_create_time.Value);
            }
            if (((mem_data)obj).v_address != null)
            {
                memberProfile.address = ((mem_data)obj).v_address;
            }
            memberProfile.operatorNo = ((mem_data)obj).i_operator_pk.ToString();
            if (((mem_data)obj).v_operator_name != null)
            {
                memberProfile.operatorName = ((mem_data)obj).v_operator_name;
            }
            if (((mem_data)obj).v_inlay_no != null)
            {
                memberProfile.inlayNo = ((mem_data)obj).v_inlay_no;
            }
            memberProfile.cardType = ((mem_data)obj).i_card_type.ToString();
            memberProfile.cardStatus = ((mem_data)obj).i_card_status.ToString();
            if (((mem_data)obj).v_card_no != null)
            {
                memberProfile.cardNo = ((mem_data)obj).v_card_no;
            }
            memberProfile.zsMoney = ((mem_data)obj).f_zs_money.ToString();
            memberProfile.scMoney = ((mem_data)obj).f_sc_money.ToString();

            memberProfile.totalMoney = ((mem_data)obj).f_total_money.ToString();

            memberProfile.jifen = ((mem_data)obj).f_total_jifen.ToString();
            if (((mem_data)obj).t_youxiao_time != null)
            {
                memberProfile.yxTime = ToolsFunction.timeToTimeStamp(((mem_data)obj).t_youxiao_time.Value);
            }
            if ((((mem_data)obj).v_hy_lx_name != null))
            {
                memberProfile.lxName = ((mem_data)obj).v_hy_lx_name;
            }
            if ((((mem_data)obj).v_hy_lx_no != null))
            {
                memberProfile.lxNo = ((mem_data)obj).v_hy_lx_no;
            }
            memberProfile.qiankuan = ((mem_data)obj).i_qiankuan.ToString();
            memberProfile.maxQKMoney = ((mem_data)obj).f_max_qk_money.ToString();
            if (((mem_data)obj).t_faka_time != null)
            {
                memberProfile.fkTime = ToolsFunction.timeToTimeStamp(((mem_data)obj).t_faka_time.Value);
            } 
            return memberProfile;
        }

        /// <summary>
        /// 获得会员类型结构列表
        /// </summary>
        /// <returns></returns>
        private static List<MemberTypeParam> getMemberTypeParams() {
            // The full type list is read again for each batch, so every request carries all member
            // types whatever members it holds; with none it is an empty list.
            List<MemberTypeParam> memberTypes = new List<MemberTypeParam>();
            var memTypeList = MemberProfileManager.Instance.GetAllLxModelList();
            if (memTypeList != null && memTypeList.Count > 0) {
                MemberTypeParam memberType = null;
                foreach (var memType in memTypeList)
                {
                    memberType = new MemberTypeParam();
                    memberType.integralKind = ((mem_type)memType).i_integral_kind.ToString();
                    memberType.name = ((mem_type)memType).v_name;
                    memberType.no = ((mem_type)memType).v_no;
                    memberType.type = ((mem_type)memType).i_card_type.ToString();
                    memberType.yhType = ((mem_type)memType).i_youhui_type.ToString();
                    memberTypes.Add(memberType);
                }
            }
            return memberTypes;
        }
    }
}
