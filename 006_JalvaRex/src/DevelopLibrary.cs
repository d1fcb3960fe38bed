/*
 * Splits every member record into pages of 1000 and posts each page as JSON to the remote
 * memberUpload endpoint, one page at a time. uploadBossMemberThread slices the list and starts
 * postMemberDataHttpRequest for each page. That method derives a message id and builds the body
 * through getMemberJson, which maps each mem_data and the member type list into request objects,
 * then executeBossMemberRequest posts it. The static _isAllowUpload flag is the shared state: each
 * reply writes it, and the paging loop reads it to stop after a failed page and to decide whether
 * the update record is deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using GarviTro.BLL.MemberManagement;

using QuaviNex.Common;
using JalvaRex.API.Common;
using GarviTro;
using QuaviNex.Log;
using JalvaRex.API.UploadMember;
using QuaviNex.Core;

namespace JalvaRex
{
    /// <summary>
    /// 会员上传管理器, 用于进行会员数据上传为boss用
    /// </summary>
    internal class DevelopLibrary
    {
        /// <summary>
        /// 每次上传的会员数量
        /// </summary>
        private const int UploadMemberPageSum = 1000;

        /// <summary>
        /// 是否允许继续上传
        /// </summary>
        private static bool _isAllowUpload = true;

        /// <summary>
        /// Boss会员上传线程方法, 用于数据管理类专用。
        /// </summary>
        /// <param name="o"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void uploadBossMemberThread(object o)
        {
            // o must be a boss_data_update_records, since it is cast directly further down; any
            // other type throws InvalidCastException.
            if (o == null) return;

            // When the manager does not allow uploads, the whole run is skipped and nothing is
            // logged.
            if (BossManager.Instance.isAllowUpload())
            {
                LogHelper.WriteDebugLog(typeof(DevelopLibrary), "===开始上传会员资料;");

                List<mem_data> allData = MemberProfileManager.Instance.getAllZLList();
                int count = allData.Count;

                int pageCount = 0;
                // Rounds the page count up: 2500 members give 2500 / 1000 + 1 = 3 pages and 2000
                // give exactly 2. An empty list gives 0 pages, so the loop never runs and the
                // record is deleted at once.
                if (count % UploadMemberPageSum != 0)
                {
                    pageCount = count / UploadMemberPageSum + 1;
                }
                else
                {
                    pageCount = count / UploadMemberPageSum;
                }

                // Clears any failure left by a previous call so that it cannot block this run.
                _isAllowUpload = true;
                for (int i = 0; i < pageCount; i++)
                {
                    // _isAllowUpload is written by each reply thread, so a failed reply on an
                    // earlier page stops the later pages. It is static and is set back to true
                    // at the start of each call.
                    if (!_isAllowUpload) break;

                    MemdataModel model = new MemdataModel();
                    model.jlModel = (boss_data_update_records)o;
                    // Take then Skip yields the i-th slice: for i = 2 with 2500 members,
                    // Take(3000) returns all 2500 and Skip(2000) leaves the last 500.
                    model.memDataList = allData.Take(UploadMemberPageSum * (i + 1)).Skip(UploadMemberPageSum * i).ToList();
                    // sortNum runs from -pageCount up to -1, so with 3 pages it is -3, -2, -1; it
                    // offsets the message id and is also sent in the JSON.
                    model.sortNum = -pageCount + i;

                    // Each page gets its own thread, but because that thread is joined before the
                    // next page starts, the pages are still sent one after another.
                    Thread t = new Thread(new ParameterizedThreadStart(postMemberDataHttpRequest));
                    t.Start(model);

                    // The 30 second pause spaces the requests, and each page thread is joined
                    // before the flag is checked for the next page or the record is deleted below.
                    Thread.Sleep(30000);
                    // Every iteration takes at least 30 seconds even when the reply comes sooner,
                    // so 3 pages take at least 90 seconds; a slower reply extends the wait.
                    t.Join();
                }

                // This reads the last page's reply, as a failed page ends the loop.
                if (_isAllowUpload)
                {
                    int recordPk = ((boss_data_update_records)o).pk;
                    // Deleting the record marks the upload as finished; after a failed page the
                    // record is kept.
                    GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(recordPk);
                    LogHelper.WriteDebugLog(typeof(DevelopLibrary), "===timer完成数据插入: " + recordPk.ToString());
                }
                else
                {
                    LogHelper.WriteDebugLog(typeof(DevelopLibrary), "===投递终止:Boss接入已被关闭;");
                }
            }
        }


        /// <summary>
        /// 会员请求线程方法
        /// </summary>
        /// <param name="o"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void postMemberDataHttpRequest(object o)
        {
            if (o == null) return;

            MemdataModel dataModel = o as MemdataModel;
            if (dataModel != null)
            {
                HttpRequestParam hrp = new HttpRequestParam();
                // i_type is read with .Value, so the record must have it set.
                hrp.uploadDataType = dataModel.jlModel.i_type.Value;

                long cTime = 0;
                // If v_msg_id does not parse, cTime stays 0. Subtracting the negative sortNum adds
                // to it: with id 1000 and 3 pages, the pages get 1003, 1002 and 1001, which keeps
                // their message ids distinct within one upload.
                long.TryParse(dataModel.jlModel.v_msg_id, out cTime);
                cTime = cTime - dataModel.sortNum;
                hrp.msgId = BossManager.Instance.getMsgId(cTime.ToString());
                hrp.jlModel = dataModel.jlModel;

                hrp.jsonParam = getMemberJson(dataModel, hrp.msgId);
                // A null body means no request is sent and the flag is left as it was, so the loop
                // goes on to the next page.
                if (hrp.jsonParam != null)
                {
                    executeBossMemberRequest(hrp);
                }
                LogHelper.WriteDebugLog(typeof(DevelopLibrary), "会员数据投递结束;");
            }
        }


        /// <summary>
        /// 会员请求线程方法
        /// </summary>
        /// <param name="o"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void executeBossMemberRequest(object o)
        {
            LogHelper.WriteDebugLog(typeof(DevelopLibrary), "开始提交会员数据;");

            HttpRequestParam reqParam = o as HttpRequestParam;
            if (reqParam != null)
            {
                string jsonParam = reqParam.jsonParam;
                if (!string.IsNullOrEmpty(jsonParam))
                {
                    bool isSuccess = false;
                    // The URL is built from the BossManager constants followed by "memberUpload",
                    // and the JSON string is the posted body.
                    string sResult = HttpHelper.PostDataGetHtml(BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + "memberUpload", jsonParam, true, null);

                    // An empty reply, a reply that parses to no entries, or a code that
                    // isBossManager.isHttpResponseSuccess rejects all count as failure.
                    if (!string.IsNullOrEmpty(sResult))
                    {
                        Dictionary<string, object> ro = JsonHelper.FromJson<Dictionary<string, object>>(sResult);
                        if (ro != null && ro.Count > 0)
                        {
                            isSuccess = BossManager.isHttpResponseSuccess(BossManager.getDicValue(ro, "code"));
                        }
                    }

                    // This write happens on the page thread and is read by uploadBossMemberThread
                    // only after Join returns.
                    _isAllowUpload = isSuccess;
                    BossManager.fixedUploadBossDataResponse(reqParam, isSuccess);
                    LogHelper.WriteDebugLog(typeof(DevelopLibrary), "会员数据提交完成;");
                }
                else
                {
                    LogHelper.WriteDebugLog(typeof(BossManager), "文件投递失败(成员数据不完整);");
                    // An empty body deletes the update record and leaves _isAllowUpload unchanged;
                    // this method is public, so the path is open to other callers.
                    GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(reqParam.jlModel.pk);
                }
            }
            else
            {
                LogHelper.WriteDebugLog(typeof(DevelopLibrary), "文件投递失败(对象参数无效);");
            }
        }


        /// <summary>
        /// 获取会员上传的json推送数据
        /// </summary>
        /// <param name="o"></param>
        /// <param name="msgId"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string getMemberJson(object o, string msgId)
        {
            // Direct cast, so o must be a MemdataModel.
            MemdataModel dataModel = (MemdataModel)o;
            if (dataModel.jlModel == null) return null;

            UploadMemberParam up = new UploadMemberParam();
            up.sessionId = BossManager.Instance.getSessionId();
            up.msgId = msgId;
            // Sent as text, for example "-3" for the first of three pages.
            up.sortNum = dataModel.sortNum.ToString();

            MemberInfoParam mp = new MemberInfoParam();
            up.memberInfo = mp;
            up.type = "memberInfo";

            mp.data = convertFromMemData(dataModel.memDataList);
            // The full member type list is read again and attached to every page.
            mp.type = getMemberTypeParam();

            // Only for i_op_type 1 is an empty page turned into a null body; other op types still
            // send a body with an empty data list.
            if (dataModel.jlModel.i_op_type == 1)
            {
                if (mp.data == null || mp.data.Count <= 0)
                {
                    return null;
                }
            }
            return JsonHelper.ToJson(up);
        }


        /// <summary>
        /// 构建会员集合
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<MemberProfileParam> convertFromMemData(List<mem_data> list)
        {
            // Returns an empty list, never null, when the input is null or empty, and keeps the
            // order of the input.
            List<MemberProfileParam> rList = new List<MemberProfileParam>();
            if (list != null && list.Count > 0)
            {
                MemberProfileParam item = null;
                foreach (mem_data md in list)
                {
                    item = convertFromMemData(md);
                    rList.Add(item);
                }
            }
            return rList;
        }


        /// <summary>
        /// 构建会员对象
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static MemberProfileParam convertFromMemData(object o)
        {
            MemberProfileParam m = new MemberProfileParam();

            // Each field reads o as mem_data again, so an o of another type fails here with
            // NullReferenceException.
            m.address = (o as mem_data).v_address;
            m.cardNo = (o as mem_data).v_card_no;
            m.cardStatus = (o as mem_data).i_card_status.ToString();
            m.cardType = (o as mem_data).i_card_type.ToString();
            // A member without a create, issue or expiry time is sent with that field empty, as
            // AddMember does.
            m.createTime = (o as mem_data).t_create_time == null ? "" : ToolsFunction.timeToTimeStamp((o as mem_data).t_create_time.Value);
            m.fkTime = (o as mem_data).t_faka_time == null ? "" : ToolsFunction.timeToTimeStamp((o as mem_data).t_faka_time.Value);
            m.idCard = (o as mem_data).v_id_card;
            m.inlayNo = (o as mem_data).v_inlay_no;
            m.jifen = (o as mem_data).f_total_jifen.ToString();
            m.lxName = (o as mem_data).v_hy_lx_name;
            m.lxNo = (o as mem_data).v_hy_lx_no;
            m.maxQKMoney = (o as mem_data).f_max_qk_money.ToString();
            m.mobile = (o as mem_data).v_mobile;
            m.name = (o as mem_data).v_name;
            m.no = (o as mem_data).v_no;
            m.operatorName = (o as mem_data).v_operator_name;
            // operatorNo carries the operator's pk converted to text.
            m.operatorNo = (o as mem_data).i_operator_pk.ToString();
            m.password = (o as mem_data).v_password;
            m.qiankuan = (o as mem_data).i_qiankuan.ToString();
            m.scMoney = (o as mem_data).f_sc_money.ToString();
            // The telephone falls back to the mobile when it is null or empty, so a member with
            // only a mobile sends that number in both fields.
            if ((o as mem_data).v_telephone == null || (o as mem_data).v_telephone == "")
            {
                m.telephone = (o as mem_data).v_mobile;
            }
            else
            {
                m.telephone = (o as mem_data).v_telephone;
            }
            m.sex = (o as mem_data).i_sex.ToString();
            m.yxTime = (o as mem_data).t_youxiao_time == null ? "" : ToolsFunction.timeToTimeStamp((o as mem_data).t_youxiao_time.Value);
            m.zsMoney = (o as mem_data).f_zs_money.ToString();
            m.totalMoney = (o as mem_data).f_total_money.ToString();
            m.status = (o as mem_data).i_status.ToString();
            return m;
        }


        /// <summary>
        /// 构建会员类型集合
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<MemberTypeParam> getMemberTypeParam()
        {
            List<MemberTypeParam> lxList = new List<MemberTypeParam>();
            // If no member types are found, an empty list is returned and the body still carries a
            // type field.
            List<mem_type> memTyoeList = MemberProfileManager.Instance.GetAllLxModelList();
            if (memTyoeList != null && memTyoeList.Count > 0)
            {
                MemberTypeParam item = null;
                foreach (mem_type mt in memTyoeList)
                {
                    item = new MemberTypeParam();
                    item.integralKind = mt.i_integral_kind.ToString();
                    item.name = mt.v_name;
                    item.no = mt.v_no;
                    item.type = mt.i_card_type.ToString();
                    item.yhType = mt.i_youhui_type.ToString();
                    lxList.Add(item);
                }
            }
            return lxList;
        }
    }
}
