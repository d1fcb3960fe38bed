/*
 * Sends an edited member profile to the remote web API and, on success, stores the server-returned
 * version locally. UpdateMemProfileData fills in an upload record and the auxiliary (children)
 * data if the caller passed none. It then has getUpdateDataParam build a JSON body from
 * getBasicProfile and getSubsidiaryData, posts it, and reads the reply's "code", "body" and
 * "code_msg" fields. UploadDataInfoWeb is the queued path: it takes an upload record whose v_info
 * holds a card number, reloads that member and hands it to UpdateMemProfileData. Callers learn the
 * outcome only from the bool result and the ref message, which is set on some failure paths only.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.MemberManager.MemberData
{
    /// <summary>
    /// 修改会员资料
    /// </summary>
    public class APIUpdateMemberProfile
    {
        /// <summary>
        /// 修改会员资料
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="message"></param>
        /// <param name="auxiliaryInformationModel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateMemProfileData(mem_data zlModel,ref string message,mem_auxiliary_information auxiliaryInformationModel, web_sjscjl jlModel = null, bool isCheckOut=false)
        {
            // Stays false unless the reply has code "0", a parsable body, and either a successful
            // local save or isCheckOut set; any path that does not return early otherwise yields
            // false.
            bool flag = false;

            if (jlModel == null)
            {
                // With no record supplied, one is looked up by the member-profile-update upload
                // kind and card number. It travels on the request param and is the record deleted
                // when no JSON body can be built.
                jlModel = WebSystemManager.Instance.GetWebSjscj((int)RCSynEnum.RCSynUploadEnum.RCSynUploadEnum_MemberProfileUpdate, zlModel.v_card_no, 1);
            }
            //如果是空说明本地没保存过资料,则去查一下
            if (auxiliaryInformationModel == null)
            {
                auxiliaryInformationModel = MemberProfileManager.Instance.GetAuxiliaryInformationModel(zlModel.v_card_no);
            }

            //发送参数
            HttpRequestParam signParma = new HttpRequestParam();
            signParma.jlModel = jlModel;
            // The body is built after the auxiliary data is resolved, so SubsidiaryData reflects
            // stored children data; if none exists it is sent as an empty dictionary.
            signParma.jsonParam = getUpdateDataParam(zlModel, auxiliaryInformationModel);
            if (signParma.jsonParam != null)
            {
                var url = $"{WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL}{WebSystemManager.ZENRAREN_HTTP_API_ADDRESS}/{modifyCard.URL}";
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfile), $"展示接口:{modifyCard.URL};\n URL:{url} \n 参数:{signParma.jsonParam}");

                // A null reply is treated as a transport failure and gets the same message as an
                // empty reply.
                string result = HttpRequestManager.HttpPostRequest(signParma, url);

                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfile), $"展示接口:{modifyCard.URL};\n URL:{url} \n 返回值:{result}");

                if (result == null)
                {
                    message = "接口更新数据异常同步失败";
                    return false;
                }

                // The reply is used twice: parsed here into a dictionary for the code checks, and
                // passed as raw text to parseResponseData.
                Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(result);

                if (dic == null || dic.Count == 0)
                {
                    message = "接口更新数据异常同步失败";
                    LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfile), "修改会员信息返回值异常:" + dic?.ToString() + ";");
                    return false;
                }

                //解析数据
                WebSystemManager.Instance.parseResponseData(result, signParma);

                string code = ObleTra.EvsaNo.WebSystemManager.getDicValue(dic, "code");
                // The code is compared as the string "0"; any other value, including a missing
                // one, takes the error branch.
                if (code == "0")
                {
                    VersionParam param = JsonHelper.FromJson<VersionParam>(ObleTra.EvsaNo.WebSystemManager.getDicValue(dic, "body"));
                    if (param == null)
                    {
                        // A missing or unparsable body returns false without setting message, so
                        // the caller sees a failure with no text.
                        return false;
                    }

                    // The version string is converted and written onto the caller's object before
                    // the save, so the saved row carries the new version. With isCheckOut the
                    // caller's object is still changed even though nothing is saved.
                    zlModel.i_version = param.version.ConvertStringToInt();
                    if (!isCheckOut)
                    {
                        //建议ui不要把zlModel当成引用对象去进行传参
                        flag = MemberProfileManager.Instance.UpdateMemInfo(zlModel);
                    }
                    else
                    {
                        flag = true;
                    }
                }
                else
                {
                    // The server's own error text is passed back through message.
                    message = ObleTra.EvsaNo.WebSystemManager.getDicValue(dic, "code_msg");

                    LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfile), $"修改会员信息传出:code:{code};\n 修改会员信息传出:message:{message}");
                }
            }
            else
            {
                // Without a JSON body there is nothing to post, so the pending upload record is
                // deleted and the method returns false.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(signParma.jlModel.pk);
            }

            return flag;

        }

        /// <summary>
        /// 获取参数 1.0.19	修改会员信息接口 (xgzl)
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getUpdateDataParam(mem_data zlModel,mem_auxiliary_information auxiliaryInformationModel)
        {

            Dictionary<string, object> dic = new Dictionary<string, object>();

            // The request carries the scode from WebSystemManager and the operator key and name
            // taken from the profile itself.
            dic.Add("scode", WebSystemManager.Instance.getScode());

            //操作员
            dic.Add("czyPKID", zlModel.i_operator_pk);
            dic.Add("czyName", zlModel.v_operator_name);

            // The two dictionaries are nested under basic_profile and SubsidiaryData rather than
            // flattened into the top level.
            dic.Add("basic_profile", getBasicProfile(zlModel));


            dic.Add("SubsidiaryData", getSubsidiaryData(auxiliaryInformationModel));

            var ret = JsonHelper.ToJson(dic);
            return ret;
        }
        /// <summary>
        /// 获取会员基础信息
        /// </summary>
        /// <param name="zlModel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, object> getBasicProfile(mem_data zlModel)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // Keys are the API's field names. Every field read with .Value below (money totals,
            // dates, pwdType, consumeNumber, points) must be non-null, or building the request
            // throws.
            dic.Add("bh", zlModel.v_no);//编号
            dic.Add("cardNo", zlModel.v_card_no);//卡号
            dic.Add("cardLx", zlModel.v_hy_lx_no);//卡类型编号
            dic.Add("cardType", zlModel.i_card_type);//卡类型
            dic.Add("RfId", zlModel.v_inlay_no);//IC卡层号
            dic.Add("sex", zlModel.i_sex);//性别
            dic.Add("status", zlModel.i_status);//状态
            dic.Add("name", zlModel.v_name);//姓名
                                            //pwd
            if (!string.IsNullOrEmpty(zlModel.v_password))
            {
                try
                {
                    // The stored password is first decoded with CEncoder, then RSA-encrypted with
                    // ParamsSignUtil. If either step throws, the exception is swallowed and the
                    // "pwd" key is left out of the request.
                    var text = CEncoder.Decode(zlModel.v_password);
                    text = ParamsSignUtil.RSAEncrypt(text);
                    dic.Add("pwd", text);
                }
                catch (Exception)
                {

                }
            }
            else
            {
                // A null or empty password is sent unchanged under "pwd".
                dic.Add("pwd", zlModel.v_password);
            }
         

            dic.Add("phoneNo", zlModel.v_telephone);//固定电话
            dic.Add("mobileNo", zlModel.v_mobile);//移动电话
            

            dic.Add("idCard", zlModel.v_id_card);//身份证
            dic.Add("birthday", zlModel.v_yl_birthday);//生日
            // Photo bytes are turned into text by ByteToStringHelper so they fit in the JSON body.
            dic.Add("photo", ByteToStringHelper.ByteToString(zlModel.v_photo_data));//照片
            
            
            dic.Add("fixedCreditAmount", zlModel.i_qiankuan);//授信
            // Amounts go out as strings with exactly two decimals, e.g. 1234.5 becomes "1234.50"
            // and 0 becomes "0.00".
            dic.Add("creditMaxAmount", zlModel.f_max_qk_money.Value.ToString("F2"));//最大欠款额
            
            dic.Add("lunarBirthday", zlModel.v_nl_birthday);//生日农历
            dic.Add("address", zlModel.v_address);//地址
            dic.Add("remark", zlModel.v_remark);//描述
            dic.Add("birthdayType", zlModel.i_birthday_type);//生日类型 农历阳历标志

            dic.Add("validType", zlModel.i_qyyxq);//是否启用有效期	
            dic.Add("limitType", zlModel.i_time_limit_type);//有效期类别
            // Dates are sent as the numeric value from DateTimeToLongTimeStamp, not as formatted
            // text.
            dic.Add("validDate", zlModel.t_youxiao_time.Value.DateTimeToLongTimeStamp());//有效期截至日期

            dic.Add("introducerNo", zlModel.v_Introducer_no);//推荐人卡号
            dic.Add("introducerName", zlModel.v_Introducer_name);//推荐人名字
            dic.Add("introducerRelationship", zlModel.i_Introducer);//推荐人关系

            dic.Add("fingerPrint1", zlModel.v_zhiwen1);//指纹
            dic.Add("fingerPrint2", zlModel.v_zhiwen2);
            dic.Add("fingerPrint3", zlModel.v_zhiwen3);

            dic.Add("echoType", zlModel.i_send_sms);//回显类型
            dic.Add("cardStatus", zlModel.i_card_status);//卡状态 指是否挂失、已退卡等
            dic.Add("SCMoeny", zlModel.f_sc_money.Value.ToString("F2"));//积累水控金额
            dic.Add("ZSMoeny", zlModel.f_zs_money.Value.ToString("F2"));//积累赠送金额
            dic.Add("CZMoeny", zlModel.f_total_money.Value.ToString("F2"));//积累充值金额
            // pwdType is formatted the same way as the amounts, so a type of 1 is sent as "1.00".
            dic.Add("pwdType", zlModel.i_pwd_type.Value.ToString("F2"));//密码类型
            dic.Add("kaHaoTime", zlModel.t_faka_time.Value.DateTimeToLongTimeStamp());//卡号辅卡时间
            dic.Add("currentCredit", zlModel.f_current_qk_money.Value.ToString("F2"));//当前欠款金额
            dic.Add("dataTime", zlModel.t_create_time.Value.DateTimeToLongTimeStamp());//会员资料时间(用于增量类型的卡片数据) 创建时间戳
            // Unlike the amounts, consumeNumber is sent as a raw number, not a string.
            dic.Add("consumeNumber", zlModel.i_total_time.Value);//消费次数
            dic.Add("allPoint", zlModel.f_total_jifen.Value.ToString("F2"));//总积分

            return dic;
        }
        /// <summary>
        /// 子记录参数
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, object> getSubsidiaryData(mem_auxiliary_information auxiliaryInformationModel)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            // A null record yields an empty dictionary, so SubsidiaryData is still present in the
            // request rather than omitted.
            if (auxiliaryInformationModel == null) {
                return dic;
            }

            // Two children are supported, keyed with suffixes 1 and 2; sex values are sent as
            // stored ints.
            dic.Add("child_name1", auxiliaryInformationModel.v_children1_name);//孩子1姓名	child_name1	子记录备用1	string	20	″″
            dic.Add("child_sex1", auxiliaryInformationModel.i_children1_sex);//孩子1性别	child_sex1	性别	int	1	0
            // The first child's birthdays use .Value, so a record that exists but lacks them throws
            // here; missing second-child birthdays are sent as null.
            dic.Add("child_birthday_gl1", auxiliaryInformationModel.t_children1_birthday_gl.Value.DateTimeToLongTimeStamp());//孩子1生日公历	child_birthday_gl1	公历生日	int	11	0
            dic.Add("child_birthday_nl1", auxiliaryInformationModel.t_children1_birthday_nl.Value.DateTimeToLongTimeStamp());//孩子1生日农历	child_birthday_nl1	农历生日	int	11	0

            dic.Add("child_name2", auxiliaryInformationModel.v_children2_name);//孩子2姓名	child_name2	子记录备用1	string	20	″″
            dic.Add("child_sex2", auxiliaryInformationModel.i_children2_sex);//孩子2性别	child_sex2	性别	int	1	0
            // The cast to object gives the conditional a type that can hold either the timestamp
            // or null.
            dic.Add("child_birthday_gl2", auxiliaryInformationModel.t_children2_birthday_gl.HasValue ? (object)auxiliaryInformationModel.t_children2_birthday_gl.Value.DateTimeToLongTimeStamp() : null);//孩子2生日公历	child_birthday_gl2	公历生日	int	11	0
            dic.Add("child_birthday_nl2", auxiliaryInformationModel.t_children2_birthday_nl.HasValue ? (object)auxiliaryInformationModel.t_children2_birthday_nl.Value.DateTimeToLongTimeStamp() : null);//孩子2生日农历	child_birthday_nl2	农历生日	int	11	0
            

            return dic;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            // A null record means there is no card number to reload, so nothing is sent.
            if (jlModel == null)
            {
                return;
            }

            // Returns early when isAllowUpload() is false, so the profile is only sent from here
            // when uploads are allowed.
            if (!WebSystemManager.Instance.isAllowUpload())
            {
                return;
            }

            // This line is logged whenever uploads are allowed, before the member lookup happens.
            LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfile), "上传修改用户信息，未查到本地卡信息，进行删除会员资料数据库操作 contents:" + jlModel.v_info);

            // v_info holds the card number used to reload the member profile.
            mem_data zlModel = MemberProfileManager.Instance.getZLModelByCardNoModel(jlModel.v_info);

            if (zlModel == null)
            {
                //如果卡片资料为空,则删除这条上传记录,然后退出
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);

                return;
            }

            string signMessage = "";

            //如果是空说明本地没保存过资料,则去查一下
            mem_auxiliary_information auxiliaryInformationModel = MemberProfileManager.Instance.GetAuxiliaryInformationModel(zlModel.v_card_no);

            // Passing jlModel reuses this record instead of looking one up. The returned bool and
            // message are ignored here.
            UpdateMemProfileData(zlModel, ref signMessage, auxiliaryInformationModel, jlModel, false);
        }
    }

}
