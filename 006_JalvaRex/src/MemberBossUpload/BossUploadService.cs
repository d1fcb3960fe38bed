/*
 * Uploads the full member list to a remote API for one pending update record, split into pages of
 * 1000 members, with each page sent as a JSON POST from its own thread. UploadMemberPages drives
 * the run: it starts one thread per page, 30 seconds apart, then waits for all of them and deletes
 * the record only if no request failed. Each thread goes through doUploadMemberEvent, which works
 * out the page's message id, has buildApiParameter and the build helpers assemble the payload, and
 * calls SendUploadRequest. The static isUploadSuccess flag is shared by all page threads: it is
 * reset at the start of a run, cleared by any failed request, and checked before each further page
 * is started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Common;
using JalvaRex;
using JalvaRex.API.UploadMember;
using QuaviNex.Log;
using JalvaRex.API.Common;
using QuaviNex.Core;

namespace MemberBossUpload
{
    /// <summary>
    /// 把会员数据上传到api里所要创建队列对象
    /// </summary>
    internal class BossUploadService
    {

        /// <summary>
        /// 上一次上传是否成功，失败则停止后续分页上传
        /// </summary>
        static volatile bool isUploadSuccess = true;

        /// <summary>
        /// 开始上传会员信息
        /// </summary>
        /// <param name="obj">参数</param>
        public static void UploadMemberPages(object obj)
        {
            if (obj == null)
            {
                return;
            }

            //是否允许上传
            if (!BossManager.Instance.isAllowUpload())
            {
                return;
            }

            LogHelper.WriteDebugLog(typeof(BossUploadService), "开始上传会员数据");
            // Reset for this run; the flag is static, so a failure left over from an earlier run
            // would otherwise stop every page of this one.
            isUploadSuccess = true;

            int queueCount;
            List<mem_data> memDataList = MemberProfileManager.Instance.getAllZLList();
            // The page count is the member count divided by 1000, rounded up: 2500 members give 2
            // pages plus 1 for the remaining 500, so 3. With no members the count is 0, no thread
            // starts, and the record is deleted below.
            queueCount = memDataList.Count / 1000;
            int yi = memDataList.Count % 1000;
            if (yi != 0)
            {
                queueCount = (memDataList.Count / 1000) + 1;
            }
            List<Thread> uploadThreads = new List<Thread>();
            //循环队列数
            for (int i = 0; i < queueCount; i++)
            {
                //上一次上传失败则停止
                if (!isUploadSuccess)
                {
                    // This check only sees requests that have already completed; a page whose
                    // request is still running does not stop the next page from starting.
                    break;
                }

                // Page i holds members 1000*i up to 1000*(i+1)-1, and the last page may be
                // shorter. sortNum is i minus the page count, so it is always negative: with 3
                // pages the pages get -3, -2 and -1.
                MemdataModel model = new MemdataModel();
                model.jlModel = ((boss_data_update_records)obj);
                //会员记录
                model.memDataList = memDataList.Take(1000 * (i + 1)).Skip(1000 * i).ToList();
                //排序号
                model.sortNum = i - queueCount;
                // The 30-second pause after each start spaces the requests out and gives the page
                // just started time to report a failure before the next page is checked.
                Thread th = new Thread(new ParameterizedThreadStart(doUploadMemberEvent));
                //把会员上传参数，队列信息传递过去
                th.Start(model);
                uploadThreads.Add(th);
                Thread.Sleep(30000);
            }

            foreach (Thread uploadThread in uploadThreads)
            {
                // Waiting for every thread means the flag covers all started pages before the
                // record is deleted or kept.
                uploadThread.Join();
            }

            if (!isUploadSuccess)
            {
                // On failure the update record is left in place.
                LogHelper.WriteDebugLog(typeof(BossUploadService), "上传失败，保留记录");
                return;
            }

            //结束指增
            int recordPk = ((boss_data_update_records)obj).pk;
            //删除
            GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(recordPk);
            LogHelper.WriteDebugLog(typeof(BossUploadService), "当前记录pk：" + recordPk);
        }

        /// <summary>
        /// 发起线程，调用api上传数据
        /// </summary>
        /// <param name="o">传递参数</param>
        static void doUploadMemberEvent(object o)
        {
            long sort;
            HttpRequestParam requestParam;

            MemdataModel model = o as MemdataModel;
            if (model == null)
            {
                return;
            }

            requestParam = new HttpRequestParam();
            // i_type must have a value, since Value throws InvalidOperationException when it is
            // null.
            requestParam.uploadDataType = model.jlModel.i_type.Value;

            //顺序排列号
            sort = 0;
            // If v_msg_id is not a number, TryParse leaves sort at 0. Subtracting the negative
            // sortNum adds the page count minus i: with v_msg_id "100" and 3 pages, pages 0, 1 and
            // 2 get 103, 102 and 101.
            long.TryParse(model.jlModel.v_msg_id, out sort);
            //减去分页偏移量
            sort -= model.sortNum;

            // The same msgId is stored on the request parameter and written into the JSON payload.
            requestParam.msgId = BossManager.Instance.getMsgId(sort.ToString());
            requestParam.jlModel = model.jlModel;

            requestParam.jsonParam = buildApiParameter(model, requestParam.msgId);
            // When no payload is built, the page sends nothing and leaves isUploadSuccess
            // untouched, so a skipped page does not count as a failure.
            if (requestParam.jsonParam != null)
            {
                //调用请求
                SendUploadRequest(requestParam);
            }

            LogHelper.WriteDebugLog(typeof(BossUploadService), "上传线程执行完毕");
        }

        /// <summary>
        /// 执行api http请求，并处理结果
        /// </summary>
        /// <param name="obj">传递参数</param>
        public static void SendUploadRequest(object obj)
        {
            string responseHttp;
            string jsonParam;
            HttpRequestParam apiParam;
            Dictionary<string, object> apiResult;
            bool isRequestSuccess;

            LogHelper.WriteDebugLog(typeof(BossUploadService), "开始请求api");

            apiParam = (HttpRequestParam)obj;
            if (apiParam == null)
            {
                LogHelper.WriteDebugLog(typeof(BossUploadService), "请求参数为空");
                return;
            }

            jsonParam = apiParam.jsonParam;
            // An empty payload deletes the update record at once and returns without changing
            // isUploadSuccess or calling fixedUploadBossDataResponse.
            if (string.IsNullOrEmpty(jsonParam))
            {
                LogHelper.WriteDebugLog(typeof(BossUploadService), "请求参数json为空，删除记录");
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(apiParam.jlModel.pk);
                return;
            }

            /*执行http请求*/
            responseHttp = HttpHelper.PostDataGetHtml(BossManager.ZENRAREN_HTTP_API_PROTOCOL +
                BossManager.ZENRAREN_HTTP_API_ADDRESS +
                BossManager.ZENRAREN_HTTP_API_PATH +
                "boss/uploadBossData",
                jsonParam, true, null);
            // A request counts as successful only when the response is non-empty, parses to a
            // dictionary with at least one entry, and its "code" value passes
            // isHttpResponseSuccess; an empty response, JSON that does not parse or is empty, or a
            // failing code all leave it false.
            isRequestSuccess = false;
            if (!string.IsNullOrEmpty(responseHttp))
            {
                //结果转换成api
                apiResult = JsonHelper.FromJson<Dictionary<string, object>>(responseHttp);
                if (apiResult != null)
                {
                    if (apiResult.Count > 0)
                    {
                        //请求结果正常的情况
                        if (BossManager.isHttpResponseSuccess(BossManager.getDicValue(apiResult, "code")))
                        {
                            isRequestSuccess = true;
                        }
                    }
                }
            }

            // Combining with the current value means one failed page keeps the flag false for the
            // rest of the run, even if later pages succeed.
            isUploadSuccess = isUploadSuccess && isRequestSuccess;
            // The outcome is reported to fixedUploadBossDataResponse whether the request succeeded
            // or failed.
            BossManager.fixedUploadBossDataResponse(apiParam, isRequestSuccess);
            LogHelper.WriteDebugLog(typeof(BossUploadService), "请求结束");
        }

        /// <summary>
        /// 组织api参数
        /// </summary>
        /// <param name="param">参数对象</param>
        /// <param name="msgId">顺序号</param>
        /// <returns>参数json</returns>
        static string buildApiParameter(object param, object msgId)
        {
            //转化指增记录结構

            MemdataModel model = param as MemdataModel;
            // Returning null here makes doUploadMemberEvent skip the request for this page.
            if (model == null)
            {
                return null;
            }

            if (model.jlModel == null)
            {
                return null;
            }

            // The payload carries the message id, the page's negative sortNum as text such as
            // "-3", the fixed type "bossRecord", the page's members, all member types and the
            // current session id.
            UploadMemberParam uploadModel = new UploadMemberParam();

            //顺序
            uploadModel.msgId = msgId as string;

            //排序
            uploadModel.sortNum = model.sortNum.ToString();

            uploadModel.type = "bossRecord";

            //会员信息参数
            MemberInfoParam memberInfoModel = new MemberInfoParam();
            memberInfoModel.data = buildMemberProfileParamList(model.memDataList);
            // Member types are read again for every page, so each page's payload carries the full
            // type list.
            memberInfoModel.type = buildMemberTypeParamList();

            uploadModel.memberInfo = memberInfoModel;

            uploadModel.sessionId = BossManager.Instance.getSessionId();

            //操作类型为1时，没有会员数据则不上传
            if (model.jlModel.i_op_type == 1)
            {
                // Only for operation type 1 does an empty page stop the upload; for any other type
                // a payload with an empty member list is still built. buildMemberProfileParamList
                // returns an empty list rather than null when it has no input.
                if (memberInfoModel.data == null)
                {
                    return null;
                }

                if (memberInfoModel.data.Count <= 0)
                {
                    return null;
                }
            }

            return JsonHelper.ToJson(uploadModel);
        }

        /// <summary>
        /// 构建会员列表
        /// </summary>
        /// <param name="o">数据库列表</param>
        /// <returns>api结構</returns>
        static List<MemberProfileParam> buildMemberProfileParamList(object o)
        {
            List<MemberProfileParam> result = new List<MemberProfileParam>();
            List<mem_data> tmpList;
            tmpList = (List<mem_data>)o;
            // A null or empty input yields an empty list, never null; otherwise each member maps
            // to one entry in the same order.
            if (tmpList == null)
            {
                return result;
            }

            if (tmpList.Count <= 0)
            {
                return result;
            }

            MemberProfileParam memParam = null;
            foreach (mem_data item in tmpList)
            {
                memParam = buildMemberProfileParam(item);
                result.Add(memParam);
            }

            return result;
        }

        /// <summary>
        /// 构建会员结構
        /// </summary>
        /// <param name="o">会员对象</param>
        /// <returns>api结構</returns>
        static MemberProfileParam buildMemberProfileParam(object o)
        {
            MemberProfileParam result = new MemberProfileParam();

            // Each field is copied from mem_data, and non-string values are converted with
            // ToString.
            result.no = (o as mem_data).v_no;
            result.name = (o as mem_data).v_name;
            result.cardNo = (o as mem_data).v_card_no;
            result.operatorNo = (o as mem_data).i_operator_pk.ToString();
            result.lxNo = (o as mem_data).v_hy_lx_no;
            result.lxName = (o as mem_data).v_hy_lx_name;
            result.totalMoney = (o as mem_data).f_total_money.ToString();
            result.zsMoney = (o as mem_data).f_zs_money.ToString();
            result.jifen = (o as mem_data).f_total_jifen.ToString();
            // A missing t_youxiao_time, t_faka_time or t_create_time is sent as an empty string.
            result.yxTime = (o as mem_data).t_youxiao_time == null ? "" : QuaviNex.Common.ToolsFunction.timeToTimeStamp((o as mem_data).t_youxiao_time.Value);
            result.fkTime = (o as mem_data).t_faka_time == null ? "" : QuaviNex.Common.ToolsFunction.timeToTimeStamp((o as mem_data).t_faka_time.Value);
            result.sex = (o as mem_data).i_sex.ToString();
            result.createTime = (o as mem_data).t_create_time == null ? "" : QuaviNex.Common.ToolsFunction.timeToTimeStamp((o as mem_data).t_create_time.Value);
            result.status = (o as mem_data).i_status.ToString();
            result.qiankuan = (o as mem_data).i_qiankuan.ToString();
            result.maxQKMoney = (o as mem_data).f_max_qk_money.ToString();
            result.mobile = (o as mem_data).v_mobile;

            // telephone falls back to the mobile number when v_telephone is null or empty, so it
            // is null or empty only when both are.
            if (string.IsNullOrEmpty((o as mem_data).v_telephone)!=true)
            {
                result.telephone = (o as mem_data).v_telephone;
            }else
            {
                result.telephone = (o as mem_data).v_mobile;
            }

            result.idCard = (o as mem_data).v_id_card;
            result.inlayNo = (o as mem_data).v_inlay_no;
            result.cardType = (o as mem_data).i_card_type.ToString();
            result.cardStatus = (o as mem_data).i_card_status.ToString();
            result.address = (o as mem_data).v_address;
            result.password = (o as mem_data).v_password;
            result.scMoney = (o as mem_data).f_sc_money.ToString();
            result.operatorName = (o as mem_data).v_operator_name;

            return result;
        }

        /// <summary>
        /// 构建会员类型结構
        /// </summary>
        /// <returns>api结構</returns>
        static List<MemberTypeParam> buildMemberTypeParamList()
        {
            List<MemberTypeParam> result = new List<MemberTypeParam>();

            List<mem_type> list = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetAllLxModelList();
            // A null or empty type list yields an empty result rather than null.
            if (list == null)
            {
                return result;
            }

            if (list.Count <= 0)
            {
                return result;
            }

            MemberTypeParam memParam = null;
            foreach (var item in list)
            {

                memParam = new MemberTypeParam();
                memParam.no = item.v_no;
                memParam.name = item.v_name;
                memParam.type = item.i_card_type.ToString();
                memParam.integralKind = item.i_integral_kind.ToString();
                memParam.yhType = item.i_youhui_type.ToString();

                result.Add(memParam);
            }

            return result;
        }
    }
}
