/*
 * Sends a member's edited profile and card status to the remote member API and, if the server
 * accepts it, saves the returned version number in the local member record. UpdateMemProfileData
 * gets an upload record and builds the JSON body through getUpdateDataParam, which nests
 * getBasicProfile and getSubsidiaryData. It then posts the body, checks the reply and writes
 * locally. Each failure returns false, and a message is set for transport, parse and
 * server-rejected cases.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;

namespace ObleTra.API.MemberManager.MemberData
{
    public class APIUpdateMemberProfileCardStatus
    {
        /// <summary>
        /// Returns true only when the server reports Status "true", its data parses into a version,
        /// and the local UpdateMemInfo call succeeds.
        /// </summary>
        public static Boolean UpdateMemProfileData(mem_data zlModel, ref string message, mem_auxiliary_information auxiliaryInformationModel)
        {
            Boolean b = false;
            HttpRequestParam httpParam = new HttpRequestParam();
            // The record obtained here carries a pk, which is used to delete the record again
            // below if no request body is produced.
            httpParam.jlModel = WebSystemManager.Instance.GetWebSjscj(78, zlModel.v_card_no, 0);
            httpParam.jsonParam = getUpdateDataParam(zlModel, auxiliaryInformationModel);
            if (httpParam.jsonParam == null)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(httpParam.jlModel.pk);
                return b;
            }
            string httpUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/MemberManage/UpdateMemProfileData";
            LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileCardStatus), "更新会员资料-请求地址:" + httpUrl + ",请求参数:" + httpParam.jsonParam);
            string respone = HttpRequestManager.HttpPostRequest(httpParam, httpUrl);
            LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileCardStatus), "更新会员资料-请求地址:" + httpUrl + ",返回数据:" + respone);
            // A null reply is treated as a transport failure, and message is filled in for the
            // caller to show.
            if (respone == null)
            {
                message = "请求服务器失败！";
                return false;
            }
            Dictionary<string, object> resultData = JsonHelper.FromJson<Dictionary<string, object>>(respone);
            // An empty object also counts as a failure, because it has no Status to read.
            if (resultData == null || resultData.Count == 0)
            {
                message = "获取数据出错！";
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileCardStatus), "更新会员资料-解析数据出错:" + (resultData == null ? null : resultData.ToString()) + "");
                return false;
            }
            // This runs before the Status check, so parseResponseData receives the response and
            // httpParam even when the server rejects the update.
            WebSystemManager.Instance.parseResponseData(respone, httpParam);
            string status = WebSystemManager.getDicValue(resultData, "Status");
            // The check is an exact string match on "true"; any other value, including a missing
            // Status, is a rejection, and the server's Message is passed back to the caller.
            if (status != "true")
            {
                message = WebSystemManager.getDicValue(resultData, "Message");
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileCardStatus), "更新会员资料-Status:" + status + ",Message:" + message);
                return b;
            }
            VersionParam versionParam = JsonHelper.FromJson<VersionParam>(WebSystemManager.getDicValue(resultData, "data"));
            if (versionParam == null)
            {
                // This path returns false without setting message, so the caller keeps whatever
                // message it passed in.
                return false;
            }
            // The server-issued version replaces the local one before the save, so the stored
            // record carries the version the server returned.
            zlModel.i_version = versionParam.version.ConvertStringToInt();
            // The local write happens only after every server-side check above has passed.
            b = MemberProfileManager.Instance.UpdateMemInfo(zlModel);
            return b;
        }

        /// <summary>
        /// Builds the top-level request body from company code, operator fields, card status and
        /// two nested dictionaries, then serializes it with JsonHelper.
        /// </summary>
        public static string getUpdateDataParam(mem_data zlModel, mem_auxiliary_information auxiliaryInformationModel)
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            map["companycode"] = WebSystemManager.Instance.getScode();
            map["operatorid"] = zlModel.i_operator_pk;
            map["operator"] = zlModel.v_operator_name;
            map["cardstatus"] = zlModel.i_card_status;
            // cardstatus is sent twice, because getBasicProfile also puts it inside updatejson.
            map["updatejson"] = getBasicProfile(zlModel);
            map["auxiliayjson"] = getSubsidiaryData(auxiliaryInformationModel);
            string jsonParam = JsonHelper.ToJson(map);
            return jsonParam;
        }

        //获取会员基本资料
        public static Dictionary<string, object> getBasicProfile(mem_data zlModel)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["membercode"] = zlModel.v_no;
            dic["ICCardNo"] = zlModel.v_card_no;
            dic["membershipcardType"] = zlModel.v_hy_lx_no;
            dic["ICCardType"] = zlModel.i_card_type;
            dic["embeddedNo"] = zlModel.v_inlay_no;
            dic["gender"] = zlModel.i_sex;
            dic["memberstatus"] = zlModel.i_status;
            dic["membername"] = zlModel.v_name;
            // A stored password is decoded with CEncoder and then RSA-encrypted for the request; a
            // null or empty password is sent unchanged.
            if (!string.IsNullOrEmpty(zlModel.v_password))
            {
                dic["password"] = ParamsSignUtil.RSAEncrypt(CEncoder.Decode(zlModel.v_password));
            }
            else
            {
                dic["password"] = zlModel.v_password;
            }
            dic["phone"] = zlModel.v_telephone;
            dic["mobile"] = zlModel.v_mobile;
            dic["idcard"] = zlModel.v_id_card;
            dic["birthday"] = zlModel.v_yl_birthday;
            // The photo bytes are converted to a string by ByteToStringHelper so they can travel
            // inside the JSON.
            dic["photo"] = ByteToStringHelper.ByteToString(zlModel.v_photo_data);
            dic["allowarrear"] = zlModel.i_qiankuan;
            // The nullable money fields are read with .Value, so each must be set; F2 gives two
            // decimals, for example 12.5 becomes "12.50".
            dic["maxarrear"] = zlModel.f_max_qk_money.Value.ToString("F2");
            dic["lunarbirthday"] = zlModel.v_nl_birthday;
            dic["address"] = zlModel.v_address;
            dic["note"] = zlModel.v_remark;
            dic["expirydate"] = zlModel.i_qyyxq;
            dic["expirydatetype"] = zlModel.i_time_limit_type;
            // Dates are sent as timestamps from DateTimeToLongTimeStamp, and t_youxiao_time must
            // have a value here, as t_faka_time must below.
            dic["expirydeadline"] = HttpRequestManager.DateTimeToLongTimeStamp(zlModel.t_youxiao_time.Value);
            dic["promotercode"] = zlModel.v_Introducer_no;
            dic["promotername"] = zlModel.v_Introducer_name;
            dic["sourcetype"] = zlModel.i_Introducer;
            dic["fingerprint1"] = zlModel.v_zhiwen1;
            dic["fingerprint2"] = zlModel.v_zhiwen2;
            dic["fingerprint3"] = zlModel.v_zhiwen3;
            dic["smsstatus"] = zlModel.i_send_sms;
            dic["cardstatus"] = zlModel.i_card_status;
            // Stored, gift and total money use the same two-decimal format as maxarrear.
            dic["scmoney"] = zlModel.f_sc_money.Value.ToString("F2");
            dic["giftmoney"] = zlModel.f_zs_money.Value.ToString("F2");
            dic["totlemoney"] = zlModel.f_total_money.Value.ToString("F2");
            dic["issuedat"] = HttpRequestManager.DateTimeToLongTimeStamp(zlModel.t_faka_time.Value);
            return dic;
        }

        //获取会员其他资料
        public static Dictionary<string, object> getSubsidiaryData(mem_auxiliary_information auxiliaryInformationModel)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            if (auxiliaryInformationModel == null)
            {
                // With no auxiliary record, an empty dictionary is returned, so auxiliayjson is
                // sent empty rather than null.
                return dic;
            }
            dic["child1name"] = auxiliaryInformationModel.v_children1_name;
            dic["child1gender"] = auxiliaryInformationModel.i_children1_sex;
            // Once an auxiliary record exists, both first-child birthdays must be set, since .Value
            // throws on a missing date; missing second-child dates are sent as null.
            dic["child1birthdayr"] = HttpRequestManager.DateTimeToLongTimeStamp(auxiliaryInformationModel.t_children1_birthday_gl.Value);
            dic["child1lunbirthday"] = HttpRequestManager.DateTimeToLongTimeStamp(auxiliaryInformationModel.t_children1_birthday_nl.Value);
            dic["child2name"] = auxiliaryInformationModel.v_children2_name;
            dic["child2gender"] = auxiliaryInformationModel.i_children2_sex;
            // The (object) cast lets the conditional mix a timestamp with null, so a missing date
            // is sent as null instead of throwing.
            dic["child2birthdayr"] = auxiliaryInformationModel.t_children2_birthday_gl.HasValue ? (object)HttpRequestManager.DateTimeToLongTimeStamp(auxiliaryInformationModel.t_children2_birthday_gl.Value) : null;
            dic["child2lunbirthday"] = auxiliaryInformationModel.t_children2_birthday_nl.HasValue ? (object)HttpRequestManager.DateTimeToLongTimeStamp(auxiliaryInformationModel.t_children2_birthday_nl.Value) : null;
            return dic;
        }
    }
}
