/*
 * Uploads a batch of member records to the remote member batch-add endpoint and removes from the
 * caller's list each record that the server's reply names. BatchAddMemberProfileData first builds
 * an HttpRequestParam whose jlModel must be set before biJson runs, because biJson reads the
 * operator id and name from it. biJson wraps the per-record dictionaries from bitt with the
 * operator fields and scode, then serializes them. The reply is parsed twice: the outer status
 * decides the return value, and the inner results object decides the message prefix and which
 * records are removed.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.API.MemberManager.MemberData
{
    public class APIBatchAddMemberProfile
    {
        /// <summary>
        /// 批量添加会员信息
        /// </summary>
        public static bool BatchAddMemberProfileData(ref List<GarviTro.mem_data> memDataList, ref string message)
        {
            bool isSuccessCxWt = false;

            HttpRequestParam httpRequestParamCxWt = new HttpRequestParam();
            // jlModel is filled here because biJson, called next, reads i_operator_pk and
            // v_operator_name from it.
            httpRequestParamCxWt.jlModel = EvsaNo.WebSystemManager.Instance.GetWebSjscj(85, "", 1);
            httpRequestParamCxWt.jsonParam = biJson(memDataList, httpRequestParamCxWt);
            // On a null JSON body no request is sent, and the entry identified by jlModel.pk is
            // deleted before returning false.
            if (httpRequestParamCxWt.jsonParam == null)
            {
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(httpRequestParamCxWt.jlModel.pk);
                return isSuccessCxWt;
            }
            string urlCxWt = EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/v2/member/member_data/batch_add";

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(EvsaNo.WebSystemManager), "Http请求:批量添加会员信息" + "；URL：" + urlCxWt);
            string responseStrCxWt = HttpRequestManager.HttpPostRequest(httpRequestParamCxWt, urlCxWt);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(EvsaNo.WebSystemManager), "Http请求:批量添加会员信息" + "；URL：" + urlCxWt + "；返回数据：" + responseStrCxWt);

            if (responseStrCxWt != null)
            {
                Dictionary<string, object> dicCxWt = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(responseStrCxWt);
                if (dicCxWt != null && dicCxWt.Count > 0)
                {
                    // Runs for any non-empty reply, before the status is checked, so it is reached
                    // on both success and failure statuses.
                    EvsaNo.WebSystemManager.Instance.parseResponseData(responseStrCxWt, httpRequestParamCxWt);

                    string statusCxWt = EvsaNo.WebSystemManager.getDicValue(dicCxWt, "status");
                    if (statusCxWt == "10000")
                    {
                        isSuccessCxWt = true;

                        // The results value is deserialized on its own because it carries its own
                        // status, message and list of returned numbers.
                        string rsultsStrCxWt = EvsaNo.WebSystemManager.getDicValue(dicCxWt, "results");
                        //解析数据
                        BatchAddMemberProfileParam paramCxWt = Newtonsoft.Json.JsonConvert.DeserializeObject<BatchAddMemberProfileParam>(rsultsStrCxWt);

                        if (paramCxWt.status == "10000")
                        {
                            // The prefix follows the inner status, while the return value has
                            // already been set from the outer status.
                            message = "添加成功：";
                        }
                        else
                        {
                            message = "添加失败：";
                        }
                        message = message + paramCxWt.message;

                        if (paramCxWt.baseDataGeneralList != null)
                        {
                            List<GarviTro.mem_data> listCxWt = new List<GarviTro.mem_data>();
                            foreach (mem_data items in memDataList)
                            {
                                // List.Find returns the first returned entry whose no equals this
                                // record's v_no, or null. Matching is per record, so if two local
                                // records share a v_no, both are removed.
                                VersionParam item = paramCxWt.baseDataGeneralList.Find(delegate (VersionParam baseEntity) { return baseEntity.no == items.v_no; });
                                if (item != null)
                                {
                                    listCxWt.Add(items);
                                }
                            }

                            // Removal happens in a second pass because removing items from
                            // memDataList while the first foreach enumerates it would throw
                            // InvalidOperationException.
                            foreach (var item in listCxWt)
                            {
                                memDataList.Remove(item);
                            }
                        }
                    }
                    else
                    {
                        // On a non-success outer status, the server's message is passed back to
                        // the caller and the return value stays false.
                        message = EvsaNo.WebSystemManager.getDicValue(dicCxWt, "message");
                        QuaviNex.Log.LogHelper.WriteDebugLog(typeof(EvsaNo.WebSystemManager), "Http请求:批量添加会员信息失败；状态：" + statusCxWt + "；信息：" + message);
                    }
                }
                else
                {
                    // Covers a reply that parses to null or to an empty object.
                    message = "返回的数据为空";
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(EvsaNo.WebSystemManager), "Http请求:批量添加会员信息返回数据为空：" + (dicCxWt == null ? null : dicCxWt.ToString()) + "；");
                }
            }
            else
            {
                // Reached when HttpPostRequest yields null; message is the only signal, since the
                // result stays false.
                message = "返回null";
            }


            return isSuccessCxWt;

        }

        /// <summary>
        /// 组合JSON数据包
        /// </summary>
        private static string biJson(List<GarviTro.mem_data> goodsList, Object obj)
        {
            Dictionary<string, object> newArr = new Dictionary<string, object>();


            newArr.Add("operatorId", ((HttpRequestParam)obj).jlModel.i_operator_pk);
            newArr.Add("operatorName", ((HttpRequestParam)obj).jlModel.v_operator_name);
            // The scode is sent with every batch next to the operator fields.
            newArr.Add("scode", EvsaNo.WebSystemManager.Instance.getScode()); //扫码登录的服务密钥
            newArr.Add("dataGeneralList", bitt(goodsList));

            string json = QuaviNex.Common.JsonHelper.ToJson(newArr);
            return json;

        }

        /// <summary>
        /// 设置待上传列表
        /// </summary>
        /// <param name="goodsList"></param>
        /// <returns></returns>
        private static List<Dictionary<string, object>> bitt(List<GarviTro.mem_data> goodsList)
        {
            List<Dictionary<string, object>> dataGeneralList = new List<Dictionary<string, object>>();

            Dictionary<string, object> dataGeneral = new Dictionary<string, object>();
            foreach (GarviTro.mem_data items in goodsList)
            {


                dataGeneral = new Dictionary<string, object>();
                dataGeneral.Add("no", items.v_no);
                dataGeneral.Add("cardNo", items.v_card_no);
                dataGeneral.Add("hyLxNo", items.v_hy_lx_no);
                dataGeneral.Add("cardType", items.i_card_type);
                dataGeneral.Add("inlayNo", items.v_inlay_no);
                dataGeneral.Add("sex", items.i_sex);
                dataGeneral.Add("status", items.i_status);
                dataGeneral.Add("name", items.v_name);
                // A stored password is decoded and then RSA-encrypted before sending. If either
                // step throws, the exception is swallowed and the record goes out with no password
                // key at all. A null or empty password is sent unchanged.
                if (!string.IsNullOrEmpty(items.v_password))
                {
                    try
                    {
                        string password = QuaviNex.Common.CEncoder.Decode(items.v_password);
                        password = ObleTra.Common.ParamsSignUtil.RSAEncrypt(password);
                        dataGeneral.Add("password", password);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    dataGeneral.Add("password", items.v_password);
                }
                dataGeneral.Add("telephone", items.v_telephone);
                dataGeneral.Add("mobile", items.v_mobile);
                dataGeneral.Add("idCard", items.v_id_card);
                dataGeneral.Add("ylBirthday", items.v_yl_birthday);
                // Photo bytes are turned into a string so they can travel inside the JSON body.
                dataGeneral.Add("photoData", ByteToStringHelper.ByteToString(items.v_photo_data));
                dataGeneral.Add("qianKuan", items.i_qiankuan);
                // Money values are sent as two-decimal strings, for example 12.5 becomes "12.50".
                dataGeneral.Add("maxQkMoney", items.f_max_qk_money.Value.ToString("f2"));
                dataGeneral.Add("nlBirthday", items.v_nl_birthday);
                dataGeneral.Add("address", items.v_address);
                dataGeneral.Add("remark", items.v_remark);
                dataGeneral.Add("qyyxq", items.i_qyyxq);
                dataGeneral.Add("timeLimitType", items.i_time_limit_type);
                // Dates are sent as numeric timestamps through DateTimeToLongTimeStamp.
                dataGeneral.Add("youxiaoTime", HttpRequestManager.DateTimeToLongTimeStamp(items.t_youxiao_time.Value));
                dataGeneral.Add("IntroducerNo", items.v_Introducer_no);
                dataGeneral.Add("IntroducerName", items.v_Introducer_name);
                dataGeneral.Add("Introducer", items.i_Introducer);
                dataGeneral.Add("zhiwen1", items.v_zhiwen1);
                dataGeneral.Add("zhiwen2", items.v_zhiwen2);
                dataGeneral.Add("zhiwen3", items.v_zhiwen3);
                dataGeneral.Add("sendSms", items.i_send_sms);
                dataGeneral.Add("birthdayType", items.i_birthday_type);
                dataGeneral.Add("cardStatus", items.i_card_status);
                dataGeneral.Add("scMoney", items.f_sc_money.Value.ToString("f2"));
                dataGeneral.Add("zsMoney", items.f_zs_money.Value.ToString("f2"));
                dataGeneral.Add("totalMoney", items.f_total_money.Value.ToString("f2"));
                dataGeneral.Add("fakaTime", HttpRequestManager.DateTimeToLongTimeStamp(items.t_faka_time.Value));
                dataGeneral.Add("createTime", HttpRequestManager.DateTimeToLongTimeStamp(items.t_create_time.Value));
                dataGeneral.Add("currentQkMoney", items.f_current_qk_money.Value.ToString("f2"));
                // totalTime is sent as the raw integer, not as a formatted string like the money
                // fields.
                dataGeneral.Add("totalTime", items.i_total_time.Value);
                dataGeneral.Add("totalJifen", items.f_total_jifen.Value.ToString("f2"));

                dataGeneralList.Add(dataGeneral);
            }

            return dataGeneralList;
        }
    }
}
