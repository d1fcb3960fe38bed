using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using JalvaRex.API.Common;
using GarviTro;
using GarviTro.BLL.MemberManagement;

namespace JalvaRex.API.UploadMember
{
    /// <summary>
    /// Builds a member-info upload request from one pending update record and posts it.
    /// addMemberData turns the record into JSON through getAddMemberJson. When no JSON results, it
    /// deletes the record; otherwise it passes the request to uploadAllMemberDataThreadMethod.
    /// </summary>
    public class AddMember
    {
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="jlModel"></param>
        static public void addMemberData(boss_data_update_records jlModel)
        {
            // A null record, or BossManager not allowing uploads, ends the call before anything is
            // built, so the record is neither uploaded nor deleted here.
            if (jlModel == null)
                return;
            if (BossManager.Instance.isAllowUpload() == false)
                return;
            LogHelper.WriteDebugLog(typeof(AddMember), "addMemberData start");
            HttpRequestParam newData = new HttpRequestParam();
            //新增的
            newData.uploadDataType = jlModel.i_type.Value;
            // The message id is derived from the record's v_msg_id, and getAddMemberJson calls
            // getMsgId again with the same argument for the payload's own msgId.
            newData.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);
            newData.jlModel = jlModel;
            newData.jsonParam = getAddMemberJson(jlModel, newData.msgId);
            // A null JSON means the record could not be turned into an upload, so it is deleted by
            // its pk without any HTTP call.
            if (newData.jsonParam == null)
            {
                //如果json为null 直接删除数据
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(jlModel.pk);
            }
            else
            {
                // The method is called directly on the current thread, so addMemberData returns
                // only after the HTTP post and its response handling have finished.
                uploadAllMemberDataThreadMethod(newData);
            }
            LogHelper.WriteDebugLog(typeof(AddMember), "addMemberData end");
        }

        static private string getAddMemberJson(object o, object msgId)
        {
            // The argument is cast with as, so a value that is not a boss_data_update_records is
            // treated like null and yields no JSON.
            boss_data_update_records jlModel = o as boss_data_update_records;
            if (jlModel == null)
                return null;
            UploadMemberParam up = new UploadMemberParam();
            up.sessionId = BossManager.Instance.getSessionId();
            up.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);
            up.sortNum = TimeStampHelper.CurrentTimeStamp(jlModel.t_create_time, true).ToString();
            MemberInfoParam data = new MemberInfoParam();
            up.memberInfo = data;
            up.type = "memberInfo";

            // The member profile is looked up by the record's v_hy_no. When one is found, its
            // three money fields are overwritten with the record's amounts before conversion, so
            // the upload carries the record's amounts rather than the stored ones.
            mem_data entity = MemberProfileManager.Instance.getZLModelByNo(jlModel.v_hy_no);
            if (entity != null)
            {
                entity.f_sc_money = Convert.ToDecimal(jlModel.f_sc_money);
                entity.f_zs_money = Convert.ToDecimal(jlModel.f_zs_money);
                entity.f_total_money = Convert.ToDecimal(jlModel.f_total_money);
                List<MemberProfileParam> list = new List<MemberProfileParam>();
                MemberProfileParam memberProfile = convertMemInfoToMemberProfileParam(entity);
                list.Add(memberProfile);
                data.data = list;
                data.type = new List<MemberTypeParam>();
            }

            // For op type 1 the upload needs at least one profile, so a missing profile returns
            // null and the caller deletes the record. Other op types still produce JSON when no
            // profile was found.
            if (jlModel.i_op_type == 1 && (data.data == null || data.data.Count <= 0))
                return null;

            return QuaviNex.Common.JsonHelper.ToJson(up);
        }

        /// <summary>
        /// 把对象转换为会员资料类
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        static private MemberProfileParam convertMemInfoToMemberProfileParam(object o)
        {
            // o must be a non-null mem_data; every field is read through an as-cast, so anything
            // else fails with a NullReferenceException at the first read.
            MemberProfileParam mp = new MemberProfileParam();

            mp.cardNo = (o as mem_data).v_card_no;
            mp.inlayNo = (o as mem_data).v_inlay_no;
            mp.no = (o as mem_data).v_no;
            mp.jifen = (o as mem_data).f_total_jifen.ToString();
            mp.lxNo = (o as mem_data).v_hy_lx_no;
            mp.lxName = (o as mem_data).v_hy_lx_name;
            mp.password = (o as mem_data).v_password;
            mp.status = (o as mem_data).i_status.ToString();
            // An empty telephone falls back to the mobile number, so the same number can appear in
            // both telephone and mobile.
            if (!string.IsNullOrEmpty((o as mem_data).v_telephone))
                mp.telephone = (o as mem_data).v_telephone;
            else
                mp.telephone = (o as mem_data).v_mobile;
            mp.zsMoney = (o as mem_data).f_zs_money.ToString();
            mp.cardType = (o as mem_data).i_card_type.ToString();
            mp.sex = (o as mem_data).i_sex.ToString();
            mp.idCard = (o as mem_data).v_id_card;
            mp.address = (o as mem_data).v_address;
            mp.cardStatus = (o as mem_data).i_card_status.ToString();
            mp.qiankuan = (o as mem_data).i_qiankuan.ToString();
            mp.name = (o as mem_data).v_name;
            mp.mobile = (o as mem_data).v_mobile;
            mp.maxQKMoney = (o as mem_data).f_max_qk_money.ToString();
            mp.totalMoney = (o as mem_data).f_total_money.ToString();
            mp.operatorName = (o as mem_data).v_operator_name;
            // Null dates become empty strings instead of timestamps; fkTime and createTime below
            // follow the same rule.
            mp.yxTime = ((o as mem_data).t_youxiao_time == null) ? "" : ToolsFunction.timeToTimeStamp((o as mem_data).t_youxiao_time.Value);
            mp.fkTime = (o as mem_data).t_faka_time == null ? "" : ToolsFunction.timeToTimeStamp((o as mem_data).t_faka_time.Value);
            mp.operatorNo = (o as mem_data).i_operator_pk.ToString();
            mp.scMoney = (o as mem_data).f_sc_money.ToString();
            mp.createTime = (o as mem_data).t_create_time == null ? "" : ToolsFunction.timeToTimeStamp((o as mem_data).t_create_time.Value);
            return mp;
        }

        /// <summary>
        /// 上传会员资料到服务器 不做是否存在的检查 只是对参数进行了包装
        /// </summary>
        /// <param name="obj"></param>
        static public void uploadAllMemberDataThreadMethod(object obj)
        {
            LogHelper.WriteDebugLog(typeof(AddMember), "uploadAllMemberDataThreadMethod start");
            // obj is cast directly, so a non-HttpRequestParam argument throws
            // InvalidCastException, while null passes the cast and is only logged.
            HttpRequestParam notThreadParam = (HttpRequestParam)obj;
            if (notThreadParam == null)
            {
                LogHelper.WriteDebugLog(typeof(AddMember), "upload param is null");
                return;
            }
            string jsonParam = notThreadParam.jsonParam;
            // Empty JSON deletes the source record through jlModel.pk, so jlModel must be set on
            // every request that reaches this point.
            if (string.IsNullOrEmpty(jsonParam))
            {
                LogHelper.WriteDebugLog(typeof(HttpRequestParam), "upload json is empty");
                //没有整完就直接删除本次数据
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(notThreadParam.jlModel.pk);
                return;
            }
            LogHelper.WriteDebugLog(typeof(AddMember), "upload member data, length " + jsonParam.Length);

            // The endpoint is built by concatenating the BossManager protocol, address and path
            // constants with "Upload.action".
            string resultHtml = HttpHelper.PostDataGetHtml(BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + "Upload.action", jsonParam, true, null);
            bool isSuccess = false;
            // Success requires a non-empty response that parses to a non-empty dictionary whose
            // "result" value isHttpResponseSuccess accepts. An empty reply, an empty dictionary or
            // a rejected result all count as failure.
            if (!string.IsNullOrEmpty(resultHtml))
            {
                Dictionary<string, object> dicResult = JsonHelper.FromJson<Dictionary<string, object>>(resultHtml);
                if (dicResult != null && dicResult.Count > 0 && BossManager.isHttpResponseSuccess(BossManager.getDicValue(dicResult, "result")))
                    isSuccess = true;
            }
            // Both outcomes go to fixedUploadBossDataResponse together with the request and its
            // record, so whatever happens to the record after the post is decided there.
            BossManager.fixedUploadBossDataResponse(notThreadParam, isSuccess);
            LogHelper.WriteDebugLog(typeof(AddMember), "uploadAllMemberDataThreadMethod end");
        }
    }
}
