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
    internal class MemberUploader
    {
        private static bool lastUploadSucceeded = true;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StartMemberUpload(object o)
        {
            List<mem_data> s = null; int t = 0; int u = 1; int v = 0; int w = 0; MemdataModel x = null; int y = 0;
            List<Thread> z = new List<Thread>();
            if (o == null)
                return;
            if (!BossManager.Instance.isAllowUpload())
                return;
            LogHelper.WriteDebugLog(typeof(MemberUploader), "开始上传会员资料");
            lastUploadSucceeded = true;
            s = MemberProfileManager.Instance.getAllZLList();
            t = 0;
            u = s.Count;
            // Round up so a partial last batch still gets sent, e.g. 2500 members give 3 batches
            // and 3000 give 3. With no members the loop is skipped and the record is deleted.
            if (u % 1000 == 0)
                t = u / 1000;
            else
                t = u / 1000 + 1;
            v = 0;
            for (w = 0; w < t; w++)
            {
                // The flag turns false once any post in this run has failed. A failure seen
                // here stops any further batches from being launched.
                if (!lastUploadSucceeded)
                    break;
                x = new MemdataModel();
                x.jlModel = (boss_data_update_records)o;
                // Batch v holds members 1000*v to 1000*v+999. For v = 2 that is items 2000 to
                // 2999, and the last batch may be shorter.
                x.memDataList = s.Take((1000 * (v + 1))).Skip(1000 * v).ToList();
                // Gives negative, distinct numbers ending at -1. With 3 batches they get -3, -2
                // and -1.
                x.sortNum = (-t + w);
                // Each batch posts on its own thread. The 30-second pause is the only thing that
                // lets a post finish before the flag is checked again.
                z.Add(new Thread(new ParameterizedThreadStart(UploadProfileDataHandler)));
                z[z.Count - 1].Start(x);
                v++;
                Thread.Sleep(30000);
            }
            foreach (Thread th in z)
                th.Join();
            if (!lastUploadSucceeded)
            {
                LogHelper.WriteDebugLog(typeof(MemberUploader), "会员资料上传失败，已停止上传");
                return;
            }
            y = ((boss_data_update_records)o).pk;
            GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(((boss_data_update_records)o).pk);
            LogHelper.WriteDebugLog(typeof(MemberUploader), "会员资料上传完成，已删除更新记录：" + y.ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void UploadProfileDataHandler(object o)
        {
            MemdataModel s = null; HttpRequestParam t = null; long u = 0L;
            s = (o as MemdataModel);
            if (s == null)
                return;
            u = 0L;
            long.TryParse(s.jlModel.v_msg_id, out u);
            // Subtracting the negative sortNum gives each batch its own id. With v_msg_id 100 and
            // 3 batches the ids are 103, 102 and 101. If v_msg_id is not numeric, the base is 0.
            u -= s.sortNum;
            t = new HttpRequestParam();
            t.uploadDataType = s.jlModel.i_type.Value;
            t.msgId = BossManager.Instance.getMsgId(u.ToString());
            t.jsonParam = GetMemberDataJsonString(s, t.msgId);
            t.jlModel = s.jlModel;
            // A null payload is never posted, so the flag keeps its previous value.
            if (t.jsonParam != null)
                PostUploadRequest(t);
            LogHelper.WriteDebugLog(typeof(MemberUploader), "会员资料批次处理结束");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void PostUploadRequest(object o)
        {
            HttpRequestParam s = null; string t = null; string u = null; bool v = false; Dictionary<string, object> w = null;
            LogHelper.WriteDebugLog(typeof(MemberUploader), "开始发送会员资料上传请求");
            s = (HttpRequestParam)o;
            if (s == null)
            {
                LogHelper.WriteDebugLog(typeof(MemberUploader), "上传参数为空");
                return;
            }
            t = s.jsonParam;
            if (string.IsNullOrEmpty(t))
            {
                // An empty payload deletes the whole sync record, not just this batch, and leaves
                // the flag unchanged.
                LogHelper.WriteDebugLog(typeof(BossManager), "上传报文为空，删除更新记录");
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(s.jlModel.pk);
                return;
            }
            u = HttpHelper.PostDataGetHtml((BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + "ReceiveHuiYuanPack.ashx"), t, true, (Dictionary<string, string>)null);
            v = false;
            if (!string.IsNullOrEmpty(u))
            {
                w = JsonHelper.FromJson<Dictionary<string, object>>(u);
                if (w != null && w.Count > 0)
                {
                    // An empty reply, one that cannot be parsed, or one with no success status
                    // counts as a failure.
                    if (BossManager.isHttpResponseSuccess(BossManager.getDicValue(w, "status")))
                        v = true;
                }
            }
            // A failed post clears the flag, and a later success does not set it again.
            if (!v)
                lastUploadSucceeded = false;
            BossManager.fixedUploadBossDataResponse(s, v);
            LogHelper.WriteDebugLog(typeof(MemberUploader), "会员资料上传请求结束");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetMemberDataJsonString(object o, object s)
        {
            UploadMemberParam t = null; MemberInfoParam u = null; int? v = null; int w = 0;
            if (((MemdataModel)o).jlModel == null)
                return null;
            t = new UploadMemberParam();
            t.sessionId = BossManager.Instance.getSessionId();
            t.msgId = (string)s;
            u = new MemberInfoParam();
            u.data = GetMemberProfiles(((MemdataModel)o).memDataList);
            // The full list of card types is read again and sent with every batch.
            u.type = GetMemberTypes();
            v = ((MemdataModel)o).jlModel.i_op_type;
            w = 1;
            // For op type 1 a batch with no members returns null, so it is never posted.
            if (v == w)
            {
                if (u.data == null || u.data.Count <= 0)
                    return null;
            }
            t.memberInfo = u;
            t.type = "member";
            t.sortNum = ((MemdataModel)o).sortNum.ToString();
            return JsonHelper.ToJson(t);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<MemberProfileParam> GetMemberProfiles(List<mem_data> o)
        {
            List<MemberProfileParam> s = new List<MemberProfileParam>(); MemberProfileParam t = null;
            // A null or empty list gives an empty list, never null.
            if (o != null && o.Count > 0)
            {
                foreach (mem_data v in o)
                {
                    t = GetMemberProfileParam(v);
                    s.Add(t);
                }
            }
            return s;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static MemberProfileParam GetMemberProfileParam(object o)
        {
            MemberProfileParam s = new MemberProfileParam();
            s.address = ((mem_data)o).v_address;
            s.cardNo = ((mem_data)o).v_card_no;
            s.cardStatus = ((mem_data)o).i_card_status.ToString();
            s.cardType = ((mem_data)o).i_card_type.ToString();
            // A missing create, issue or expiry time is sent as an empty string.
            s.createTime = ((mem_data)o).t_create_time == null ? "" : ToolsFunction.timeToTimeStamp((((mem_data)o).t_create_time).Value);
            s.fkTime = ((mem_data)o).t_faka_time == null ? "" : ToolsFunction.timeToTimeStamp((((mem_data)o).t_faka_time).Value);
            s.idCard = ((mem_data)o).v_id_card;
            s.inlayNo = ((mem_data)o).v_inlay_no;
            s.jifen = ((mem_data)o).f_total_jifen.ToString();
            s.lxName = ((mem_data)o).v_hy_lx_name;
            s.lxNo = ((mem_data)o).v_hy_lx_no;
            s.maxQKMoney = ((mem_data)o).f_max_qk_money.ToString();
            s.mobile = ((mem_data)o).v_mobile;
            s.name = ((mem_data)o).v_name;
            s.no = ((mem_data)o).v_no;
            s.operatorName = ((mem_data)o).v_operator_name;
            s.operatorNo = ((mem_data)o).i_operator_pk.ToString();
            s.password = ((mem_data)o).v_password;
            s.qiankuan = ((mem_data)o).i_qiankuan.ToString();
            s.scMoney = ((mem_data)o).f_sc_money.ToString();
            s.sex = ((mem_data)o).i_sex.ToString();
            s.status = ((mem_data)o).i_status.ToString();
            s.telephone = ((mem_data)o).v_telephone;
            // A null or empty telephone falls back to the mobile number.
            if (s.telephone == null || s.telephone == "")
                s.telephone = ((mem_data)o).v_mobile;
            s.totalMoney = ((mem_data)o).f_total_money.ToString();
            s.yxTime = ((mem_data)o).t_youxiao_time == null ? "" : ToolsFunction.timeToTimeStamp((((mem_data)o).t_youxiao_time).Value);
            s.zsMoney = ((mem_data)o).f_zs_money.ToString();
            return s;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<MemberTypeParam> GetMemberTypes()
        {
            List<MemberTypeParam> o = new List<MemberTypeParam>(); List<mem_type> s = null; MemberTypeParam t = null;
            s = MemberProfileManager.Instance.GetAllLxModelList();
            if (s == null || s.Count <= 0)
                return o;
            foreach (mem_type v in s)
            {
                t = new MemberTypeParam();
                t.integralKind = v.i_integral_kind.ToString();
                t.name = v.v_name;
                t.no = v.v_no;
                t.type = v.i_card_type.ToString();
                t.yhType = v.i_youhui_type.ToString();
                o.Add(t);
            }
            return o;
        }
    }
}
