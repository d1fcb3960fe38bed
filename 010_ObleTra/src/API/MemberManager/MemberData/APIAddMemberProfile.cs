/*
 * Builds a JSON body for one member record and its related card-payment, marketing-staff and
 * child-data records, posts it to the "/addzl.do" endpoint, and on a status of "1" saves the
 * member locally with the version the server returns. AddUpdateMemProfileData and
 * AddUpdateRepeatMemProfileData follow the same post, parse and save flow; only the repeat variant
 * also passes gift items and coupons into the body. getUpdateDataParam puts the body together from
 * the getBasicProfile, getCardPay, getMarketStaff, getSubsidiaryData, getGiftItems and
 * getCouponsItems helpers. UploadDataInfoWeb starts from an upload record, loads the member and
 * its related records, and hands them to AddUpdateMemProfileData. Each upload path ties a
 * web_sjscjl record to the request and deletes that record when no body is produced.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using GarviTro.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.MemberManager.MemberData
{
    /// <summary>
    /// 会员资料上传
    /// </summary>
    public class APIAddMemberProfile
    {
        /// <summary>
        /// 上传会员资料
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="message"></param>
        /// <param name="auxiliaryInformationModel">附属信息实体</param>
        /// <param name="memCardPayRecord">办卡付款记录实体</param>
        /// <param name="memMarketStaffRecord">营销人员信息实体</param>
        /// <param name="jlModel">数据上传记录实体</param>
        /// <returns></returns>
        public static bool AddUpdateMemProfileData(mem_data zlModel, ref string message
            , mem_auxiliary_information auxiliaryInformationModel, mem_handlecard_pay_record memCardPayRecord
            , mem_market_staff_record memMarketStaffRecord, web_sjscjl jlModel = null)
        {
            // ret becomes true only when the server answers with status "1" and the following
            // local zlAdd or zlUpdate succeeds. The HTTP, parse and non-"1" status failures also
            // put a text into message.
            bool ret = false;

            HttpRequestParam requestParam = new HttpRequestParam();
            // The endpoint is the protocol and address from WebSystemManager followed by the fixed
            // path "/addzl.do". AddUpdateMemProfileData and AddUpdateRepeatMemProfileData post to
            // this same URL.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/addzl.do";

            #region 获取自定义参数列表
            // With no upload record from the caller, one is fetched with GetWebSjscj. The
            // arguments are the member-profile-add upload type, the member's v_card_no and the
            // value 1.
            if (jlModel == null)
            {
                jlModel = WebSystemManager.Instance.GetWebSjscj((int)RCSynEnum.RCSynUploadEnum.RCSynUploadEnum_MemberProfileAdd, zlModel.v_card_no, 1);
            }

            // The record goes along inside requestParam, so HttpPostRequest, parseResponseData and
            // the delete in the final else branch can all reach it.
            requestParam.jlModel = jlModel;

            // The gift and coupon lists are passed as null here, so this body never carries
            // gift_items or coupon_items keys. AddUpdateRepeatMemProfileData is the path that
            // sends them.
            requestParam.jsonParam = getUpdateDataParam(zlModel, auxiliaryInformationModel, memCardPayRecord, memMarketStaffRecord, null, null);
            #endregion


            // The post happens only when a body string exists. A null body skips the request and
            // removes the upload record instead.
            if (requestParam.jsonParam != null)
            {
                LogHelper.WriteDebugLog(typeof(APIAddMemberProfile), "APIAddMemberProfile  url = " + url + ", param :" + requestParam.jsonParam);
                // The raw response text is logged and then checked. A null result is treated as a
                // failed call, not as an empty reply.
                string dataInfo = HttpRequestManager.HttpPostRequest(requestParam, url);

                LogHelper.WriteDebugLog(typeof(APIAddMemberProfile), "APIAddMemberProfile  url = " + url + ", result :" + dataInfo);
                // A failed call returns false at once with a fixed message, and nothing is saved
                // locally.
                if(dataInfo == null)
                {
                    message = "上传数据失败-接口访问失败";
                    return false;
                }
                // The response is parsed into a generic dictionary so that the status, data and
                // message fields can be read by key through getDicValue.
                Dictionary<string, object> dicResult = JsonHelper.FromJson<Dictionary<string, object>>(dataInfo);
                // An empty JSON object is treated like an unparsable reply. Both give the same
                // message and a false result.
                if (dicResult == null || dicResult.Count == 0)
                {
                    message ="数据解析失败-返回值为空";
                    LogHelper.WriteDebugLog(typeof(APIAddMemberProfile), "数据解析失败  dic = " + dicResult + ", 源数据 :");
                    return false;
                }

                //处理返回结果
                WebSystemManager.Instance.parseResponseData(dataInfo, requestParam);

                // parseResponseData has already been given the raw text and the request at this
                // point, so it runs for success and failure statuses alike, before the status is
                // checked.
                string resultStatus = WebSystemManager.getDicValue(dicResult, WebSystemManager.RESULT_STATUS);
                // Only the exact string "1" counts as success. A missing status gives null,
                // "1".Equals(null) is false, and control falls to the error branch.
                if ("1".Equals(resultStatus))
                {
                    // The data field is parsed a second time as JSON into VersionParam. Without a
                    // parsable version the method returns false and leaves message unchanged.
                    VersionParam versionData = JsonHelper.FromJson<VersionParam>(WebSystemManager.getDicValue(dicResult, WebSystemManager.RESULT_DATA));
                    if (versionData == null)
                    {
                        return false;
                    }
                    // The server's version string is stored in i_version before saving, so the
                    // local row carries it. For example, "12" becomes 12.
                    zlModel.i_version = DataExtensions.ConvertStringToInt(versionData.version);

                    // A record with no local key is inserted after a successful upload; a record
                    // that already exists is updated with the new i_version.
                    if (zlModel.pk <= 0)
                    {
                        // The local save decides the return value, so a successful upload followed
                        // by a failed zlAdd or zlUpdate still makes the method return false.
                        ret = MemberProfileManager.Instance.zlAdd(zlModel);
                    }
                    else
                    {
                        ret = MemberProfileManager.Instance.zlUpdate(zlModel);
                    }

                }
                else
                {
                    // The server's own message replaces the caller's message text, and ret stays
                    // false.
                    message = WebSystemManager.getDicValue(dicResult, WebSystemManager.RESULT_MSG);//上传数据失败

                    LogHelper.WriteDebugLog(typeof(APIAddMemberProfile), "上传数据接口异常, 结果" + resultStatus + ", 错误 :" + message);
                }
            }
            else
            {
                //无数据则直接删除
                WebUploadRecordManager.Instance.DeleteWebSjscjl(requestParam.jlModel.pk);
            }

            return ret;
        }


        /// <summary>
        /// 获取上传参数
        /// </summary>
        /// <param name="zlModel">会员资料实体</param>
        /// <param name="auxiliaryInformationModel">附属信息实体</param>
        /// <param name="memCardPayRecord">办卡付款记录实体</param>
        /// <param name="memMarketStaffRecord">营销人员信息实体</param>
        /// <param name="timeDataList">计次礼品列表</param>
        /// <param name="couponList">优惠券记录列表</param>
        /// <returns></returns>
        public static string getUpdateDataParam(mem_data zlModel, mem_auxiliary_information auxiliaryInformationModel,
                                                 mem_handlecard_pay_record memCardPayRecord, mem_market_staff_record memMarketStaffRecord,
                                                 List<mem_items_time_data> timeDataList = null, List<mem_discount_coupon> couponList = null)
        {
            // The four sub-objects below are always added. When a related record is null, its
            // helper returns an empty dictionary, so the key is still sent with an empty object.
            Dictionary<string, object> dicUpdateData = new Dictionary<string, object>();
            // The store code comes from WebSystemManager and not from the member record.
            dicUpdateData.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());  //上传门店编号
            dicUpdateData.Add("operator_no", zlModel.i_operator_pk);  
            dicUpdateData.Add("operator_name", zlModel.v_operator_name);
            dicUpdateData.Add("member_base_info", getBasicProfile(zlModel));
            dicUpdateData.Add("card_pay_record", getCardPay(memCardPayRecord));
            dicUpdateData.Add("marketing_staff", getMarketStaff(memMarketStaffRecord));
            dicUpdateData.Add("subsidiary_data", getSubsidiaryData(auxiliaryInformationModel));
            //新增计次礼品数据
            if (timeDataList != null)
            {
                // A null list leaves out the gift_items key entirely, while an empty list sends an
                // empty array.
                dicUpdateData.Add("gift_items", getGiftItems(timeDataList));
            }

            //新增优惠券数据
            if (couponList != null)
            {
                // Coupons without a matching cashier way are dropped inside getCouponsItems, so
                // this array can be shorter than couponList.
                dicUpdateData.Add("coupon_items", getCouponsItems(couponList)); 
            }
            

            // The dictionary is turned into JSON text here, and that text is the body that gets
            // posted.
            string requestParam = JsonHelper.ToJson(dicUpdateData);

            return requestParam;
        }


        /// <summary>
        /// 基本资料
        /// </summary>
        /// <param name="zlModel"></param>
        /// <returns></returns>
        public static Dictionary<string, object> getBasicProfile(mem_data zlModel)
        {
            // The keys are the server's field names. Most values are copied straight from
            // mem_data, nullable amounts are sent as two-decimal strings, and DateTime values are
            // sent as DateTimeToLongTimeStamp numbers.
            Dictionary<string, object> memberBaseInfo = new Dictionary<string, object>();
            memberBaseInfo.Add("member_no", zlModel.v_no);  //会员编号
            memberBaseInfo.Add("admission_card_no", zlModel.v_card_no); //入场卡号（读卡器）
            memberBaseInfo.Add("member_card_no", zlModel.v_hy_lx_no);  //会员卡号
            memberBaseInfo.Add("card_type", zlModel.i_card_type);  //卡类型

            memberBaseInfo.Add("post_no", zlModel.v_inlay_no);  //内嵌卡号

            memberBaseInfo.Add("sex", zlModel.i_sex);  //性别
            memberBaseInfo.Add("member_status", zlModel.i_status); //会员状态
            memberBaseInfo.Add("member_name", zlModel.v_name);
            //密码加密与解密
            if (!string.IsNullOrEmpty(zlModel.v_password))
            {
                string password = CEncoder.Decode(zlModel.v_password);

                //rsa加密明文密码
                password = ParamsSignUtil.RSAEncrypt(password);
                memberBaseInfo.Add("member_pwd", password);
            }
            else
            {
                // A null or empty password is sent as it is, so the member_pwd key is present in
                // both branches.
                memberBaseInfo.Add("member_pwd", zlModel.v_password); //用户密码
            }
           
            memberBaseInfo.Add("telephone", zlModel.v_telephone); //手机号码
            memberBaseInfo.Add("tel", zlModel.v_mobile); //固定电话
            memberBaseInfo.Add("id_card", zlModel.v_id_card);  //身份证号
            memberBaseInfo.Add("birthday", zlModel.v_yl_birthday); //国历生日
            // The photo bytes are turned into a string by ByteToStringHelper instead of being sent
            // as raw bytes.
            memberBaseInfo.Add("member_head", ByteToStringHelper.ByteToString(zlModel.v_photo_data));//头像图片-base64

            memberBaseInfo.Add("birthday_type", zlModel.i_birthday_type); //生日类型（1农历 2阳历）
            memberBaseInfo.Add("prestore_setting_type", zlModel.i_qiankuan);  //支持欠款（1是2否）
            // f_max_qk_money and the other nullable fields read with .Value below must hold a
            // value. A null one makes Nullable<T>.Value throw InvalidOperationException, and the
            // body is never built.
            memberBaseInfo.Add("prestore_money_max", zlModel.f_max_qk_money.Value.ToString("f2"));  //最大欠款额度
            memberBaseInfo.Add("nl_birthday", zlModel.v_nl_birthday);  //农历生日
            memberBaseInfo.Add("address", zlModel.v_address);  //住址

            memberBaseInfo.Add("remark", zlModel.v_remark);   //备注
            memberBaseInfo.Add("effective_time_setting_type", zlModel.i_qyyxq);
            memberBaseInfo.Add("setting_unit", zlModel.i_time_limit_type);
            // The validity time goes through the same timestamp conversion as faka_time and
            // create_time.
            memberBaseInfo.Add("effective_time", HttpRequestManager.DateTimeToLongTimeStamp(zlModel.t_youxiao_time.Value));
            memberBaseInfo.Add("referee_no", zlModel.v_Introducer_no);
            memberBaseInfo.Add("referee_name", zlModel.v_Introducer_name);
            memberBaseInfo.Add("referee_type", zlModel.i_Introducer);

            //指纹数据
            memberBaseInfo.Add("finger_data1", zlModel.v_zhiwen1); //V3指纹1
            memberBaseInfo.Add("finger_data2", zlModel.v_zhiwen2); //V3指纹2
            memberBaseInfo.Add("finger_data3", zlModel.v_zhiwen3); //V3指纹3
            memberBaseInfo.Add("send_sms", zlModel.i_send_sms); //是否发送帐户资料短信
            memberBaseInfo.Add("state", zlModel.i_card_status);  //挂失状态 卡状态
            

            // Money fields use the "f2" format. For example, 12.5 is sent as "12.50".
            memberBaseInfo.Add("storage_amount_today", zlModel.f_sc_money.Value.ToString("f2"));
            memberBaseInfo.Add("subsidies_amount_today", zlModel.f_zs_money.Value.ToString("f2"));
            memberBaseInfo.Add("total_storage", zlModel.f_total_money.Value.ToString("f2"));


            // pwd_type is also formatted with "f2", so a stored value of 1 is sent as "1.00".
            memberBaseInfo.Add("pwd_type", zlModel.i_pwd_type.Value.ToString("f2"));
            memberBaseInfo.Add("faka_time", HttpRequestManager.DateTimeToLongTimeStamp(zlModel.t_faka_time.Value));   //发卡时间
            memberBaseInfo.Add("create_time", HttpRequestManager.DateTimeToLongTimeStamp(zlModel.t_create_time.Value));  //建档时间
            memberBaseInfo.Add("pre_overdraf", zlModel.f_current_qk_money.Value.ToString("f2"));

            // The total count is sent as a number, while the points total on the next line is sent
            // as a two-decimal string.
            memberBaseInfo.Add("consumption_total_time", zlModel.i_total_time.Value);
            memberBaseInfo.Add("consumption_total_points", zlModel.f_total_jifen.Value.ToString("f2"));
            memberBaseInfo.Add("consumption_total_coupon_amount", zlModel.i_total_coupon_amount);  //优惠券总金额

            return memberBaseInfo;
        }




        /// <summary>
        /// 办卡付款记录
        /// </summary>
        /// <param name="memCardPayRecord"></param>
        /// <returns></returns>
        public static Dictionary<string, object> getCardPay(mem_handlecard_pay_record memCardPayRecord)
        {
            Dictionary<string, object> dicCardPay = new Dictionary<string, object>();
            // A null payment record gives an empty dictionary, so card_pay_record is still present
            // in the body.
            if (memCardPayRecord == null)
            {
                return dicCardPay;
            }

            // The amount is a two-decimal string, and payment_way_type is the raw i_pay_kind
            // value.
            dicCardPay.Add("amount", memCardPayRecord.f_pay_money.Value.ToString("f2"));
            dicCardPay.Add("payment_way_type", memCardPayRecord.i_pay_kind);
            return dicCardPay;
        }

        /// <summary>
        /// 营销人员信息
        /// </summary>
        /// <param name="memMarketStaffRecord"></param>
        /// <returns></returns>
        public static Dictionary<string, object> getMarketStaff(mem_market_staff_record memMarketStaffRecord)
        {
            Dictionary<string, object> dicMarketStaff = new Dictionary<string, object>();
            // A null staff record gives an empty dictionary, the same as for the other
            // single-record helpers.
            if (memMarketStaffRecord == null)
            {
                return dicMarketStaff;
            }

            dicMarketStaff.Add("sales_no", memMarketStaffRecord.v_staff_no);
            dicMarketStaff.Add("sales_name", memMarketStaffRecord.v_staff_name);

            return dicMarketStaff;
        }

        /// <summary>
        /// 附属信息
        /// </summary>
        /// <param name="auxiliaryInformationModel"></param>
        /// <returns></returns>
        public static Dictionary<string, object> getSubsidiaryData(mem_auxiliary_information auxiliaryInformationModel)
        {
            Dictionary<string, object> dicSubsidiaryData = new Dictionary<string, object>();
            // A null record gives an empty subsidiary_data object.
            if (auxiliaryInformationModel == null)
            {
                return dicSubsidiaryData;
            }

            // There are two fixed child slots, 1 and 2. For each, the _gl birthday goes to the
            // _ang key and the _nl birthday goes to the _ch key.
            dicSubsidiaryData.Add("name1", auxiliaryInformationModel.v_children1_name);
            dicSubsidiaryData.Add("sex1", auxiliaryInformationModel.i_children1_sex);
            // A missing child birthday is sent as null.
            dicSubsidiaryData.Add("birthday1_ang", auxiliaryInformationModel.t_children1_birthday_gl.HasValue ? (object)HttpRequestManager.DateTimeToLongTimeStamp(auxiliaryInformationModel.t_children1_birthday_gl.Value) : null);
            dicSubsidiaryData.Add("birthday1_ch", auxiliaryInformationModel.t_children1_birthday_nl.HasValue ? (object)HttpRequestManager.DateTimeToLongTimeStamp(auxiliaryInformationModel.t_children1_birthday_nl.Value) : null);

            dicSubsidiaryData.Add("name2", auxiliaryInformationModel.v_children2_name);
            dicSubsidiaryData.Add("sex2", auxiliaryInformationModel.i_children2_sex);
            dicSubsidiaryData.Add("birthday2_ang", auxiliaryInformationModel.t_children2_birthday_gl.HasValue ? (object)HttpRequestManager.DateTimeToLongTimeStamp(auxiliaryInformationModel.t_children2_birthday_gl.Value) : null);
            dicSubsidiaryData.Add("birthday2_ch", auxiliaryInformationModel.t_children2_birthday_nl.HasValue ? (object)HttpRequestManager.DateTimeToLongTimeStamp(auxiliaryInformationModel.t_children2_birthday_nl.Value) : null);

            return dicSubsidiaryData;
        }

        /// <summary>
        /// 计次礼品数据
        /// </summary>
        /// <param name="timeDataList"></param>
        /// <returns></returns>
        public static List<Dictionary<string, object>> getGiftItems(List<mem_items_time_data> timeDataList)
        {
            List<Dictionary<string, object>> dicGiftItems = new List<Dictionary<string, object>>();
            // A null or empty list gives an empty array.
            if (timeDataList == null || timeDataList.Count == 0)
            {
                return dicGiftItems;
            }

            Dictionary<string, object> dicGiftItem = null;
            foreach (mem_items_time_data model in timeDataList)
            {
                // A new dictionary is built for each input item, so the output has one entry per
                // item, in the same order.
                dicGiftItem = new Dictionary<string, object>();
                dicGiftItem.Add("type", model.i_type);          //类型1:计次消费;2:赠送;3:转赠
                dicGiftItem.Add("goods_no", model.v_good_no);     //商品编号
                dicGiftItem.Add("goods_name", model.v_good_name);    //商品名称
                // number is always sent as an empty string.
                dicGiftItem.Add("number", "");
                dicGiftItem.Add("time", model.i_total_time);         //计次商品总次数
                // The price uses default ToString formatting, not the "f2" format used for the
                // other amounts, and f_price must hold a value.
                dicGiftItem.Add("amount", model.f_price.Value.ToString());         //单次计次消费费用
                dicGiftItems.Add(dicGiftItem);
            }

            return dicGiftItems;
        }

        /// <summary>
        /// 优惠券记录
        /// </summary>
        /// <param name="couponList"></param>
        /// <returns></returns>
        public static List<Dictionary<string, object>> getCouponsItems(List<mem_discount_coupon> couponList)
        {
            List<Dictionary<string, object>> dicCouponItems = new List<Dictionary<string, object>>();
            if (couponList == null || couponList.Count == 0)
            {
                return dicCouponItems;
            }

            // Every coupon cashier way is loaded once and then searched for each coupon. If none
            // exist, an empty array is returned even when couponList has items.
            List<base_cashier_way> cashierWayModels = CashierWayManager.Instance.GetAllCouponsModelList();
            if (cashierWayModels == null || cashierWayModels.Count == 0)
            {
                return dicCouponItems;
            }
            Dictionary<string, object> dicCouponItem = null;

            foreach (mem_discount_coupon couponModel in couponList)
            {  
                dicCouponItem = new Dictionary<string, object>();

                // A coupon is matched by comparing its i_discount_coupon_pk with a cashier way's
                // pk, and Find returns the first match.
                base_cashier_way cashierWayModel = cashierWayModels.Find(o =>
                {
                    return o.pk == couponModel.i_discount_coupon_pk;
                });
                // A coupon with no matching cashier way is skipped, not sent with partial fields.
                if (cashierWayModel == null)
                {
                    continue;
                }
               
                // way_no and way_name come from the cashier way, and only the amount comes from
                // the coupon itself.
                dicCouponItem.Add("way_no", cashierWayModel.v_no);   //优惠券编号 v_no
                dicCouponItem.Add("way_name", cashierWayModel.v_payment_way);  //优惠券名称
                dicCouponItem.Add("amount", couponModel.f_amount.Value.ToString("f2"));  //优惠券面额

                dicCouponItems.Add(dicCouponItem);
            }
            return dicCouponItems;
        }


        /// <summary>
        /// 上传会员数据根据web上传记录模型
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            // With no record there is nothing to upload, and nothing is deleted.
            if(jlModel == null)
            {
                return;
            }

            // The method returns early when isAllowUpload() is false and continues to the upload
            // only when it is true.
            if (!WebSystemManager.Instance.isAllowUpload())
            {
                return;
            }

            LogHelper.WriteDebugLog(typeof(APIAddMemberProfile), "进入绿方接口,http地址不为空:" + jlModel.v_info);
            // The record's v_info is used as the lookup value for the member.
            mem_data memModel = MemberProfileManager.Instance.getZLModelByCardNoModel(jlModel.v_info);
            if (memModel == null)
            {
                // When no member is found, the upload record is deleted and the upload is not
                // attempted.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            
            string message = "";
            // Auxiliary data is looked up by v_card_no, while the payment and staff records are
            // looked up by v_no.
            mem_auxiliary_information auxiliaryInformationModel = MemberProfileManager.Instance.GetAuxiliaryInformationModel(memModel.v_card_no);
            mem_handlecard_pay_record memCardPayRecord = MemberProfileManager.Instance.GetMemCardPayRecord(memModel.v_no);
            mem_market_staff_record memMarketStaffRecord = MemberProfileManager.Instance.GetMarletStaffRecord(memModel.v_no);
            // null is passed instead of jlModel, so AddUpdateMemProfileData gets its own record
            // through GetWebSjscj. The returned bool and message are not used here.
            AddUpdateMemProfileData(memModel, ref message, auxiliaryInformationModel, memCardPayRecord, memMarketStaffRecord, null);
        }



        /// <summary>
        /// 上传会员数据重推web
        /// </summary>
        /// <param name="zlModel">会员资料实体</param>
        /// <param name="message">接口返回错误信息</param>
        /// <param name="auxiliaryInformationModel">附属信息实体</param>
        /// <param name="memCardPayRecord">办卡付款记录实体</param>
        /// <param name="memMarketStaffRecord">营销人员信息实体</param>
        /// <param name="timeDataList">计次消费记录列表</param>
        /// <param name="couponList">优惠券记录列表</param>
        /// <param name="jlModel">数据（文件）上传记录</param>
        /// <returns></returns>
        public static bool AddUpdateRepeatMemProfileData(mem_data zlModel, ref string message, mem_auxiliary_information auxiliaryInformationModel,
                    mem_handlecard_pay_record memCardPayRecord, mem_market_staff_record memMarketStaffRecord,
                        List<mem_items_time_data> timeDataList, List<mem_discount_coupon> couponList, web_sjscjl jlModel = null)
        {
            // This follows the same flow as AddUpdateMemProfileData, but adds timeDataList and
            // couponList to the body and builds the URL only after a body exists.
            bool ret = false;
          
            // The fallback record lookup matches the one in AddUpdateMemProfileData: same upload
            // type, v_card_no and third argument.
            if (jlModel == null)
            {
                jlModel = WebSystemManager.Instance.GetWebSjscj((int)RCSynEnum.RCSynUploadEnum.RCSynUploadEnum_MemberProfileAdd, zlModel.v_card_no, 1);
            }

            #region 获取自定义参数列表
            HttpRequestParam requestParam = new HttpRequestParam();
            requestParam.jlModel = jlModel;
            // Unlike AddUpdateMemProfileData, the gift and coupon lists are passed through, so
            // their keys appear whenever the lists are non-null.
            requestParam.jsonParam = getUpdateDataParam(zlModel, auxiliaryInformationModel, memCardPayRecord, memMarketStaffRecord, timeDataList, couponList);
            #endregion


            // A null body skips the request and deletes the upload record, as in
            // AddUpdateMemProfileData.
            if (requestParam.jsonParam != null)
            {
                string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/addzl.do";
                LogHelper.WriteDebugLog(typeof(APIAddMemberProfile), "会员资料推送。url = " + url + ", param :" + requestParam.jsonParam);
                string dataInfo = HttpRequestManager.HttpPostRequest(requestParam, url);

                LogHelper.WriteDebugLog(typeof(APIAddMemberProfile), "会员资料推送。url = " + url + ", result :" + dataInfo);
                // A null response returns false with the same fixed message as
                // AddUpdateMemProfileData.
                if (dataInfo == null)
                {
                    message = "上传数据失败-接口访问失败";
                    return false;
                }
                Dictionary<string, object> dicResult = JsonHelper.FromJson<Dictionary<string, object>>(dataInfo);
                // An empty or unparsable reply is handled the same way as in
                // AddUpdateMemProfileData.
                if (dicResult == null || dicResult.Count == 0)
                {
                    message = "数据解析失败-返回值为空";
                    LogHelper.WriteDebugLog(typeof(APIAddMemberProfile), "数据解析失败  dic = " + dicResult + ", 源数据 :");
                    return false;
                }

                //处理返回结果
                WebSystemManager.Instance.parseResponseData(dataInfo, requestParam);

                // The status check has the same rule: only the exact string "1" counts as success.
                string resultStatus = WebSystemManager.getDicValue(dicResult, WebSystemManager.RESULT_STATUS);
                if ("1".Equals(resultStatus))
                {
                    // Without a parsable version the method returns false, and message is not
                    // changed.
                    VersionParam versionData = JsonHelper.FromJson<VersionParam>(WebSystemManager.getDicValue(dicResult, WebSystemManager.RESULT_DATA));
                    if (versionData == null)
                    {
                        return false;
                    }
                    zlModel.i_version = DataExtensions.ConvertStringToInt(versionData.version);

                    // The test is written the other way round from AddUpdateMemProfileData, but
                    // the result is the same: a pk above 0 updates and any other pk inserts.
                    if (zlModel.pk  > 0)
                    {
                        ret = MemberProfileManager.Instance.zlUpdate(zlModel);
                    }
                    else
                    {
                        ret = MemberProfileManager.Instance.zlAdd(zlModel);
                    }

                }
                else
                {
                    // The server message is handed back through the ref parameter, and ret stays
                    // false.
                    message = WebSystemManager.getDicValue(dicResult, WebSystemManager.RESULT_MSG);//上传数据失败

                    LogHelper.WriteDebugLog(typeof(APIAddMemberProfile), "上传数据接口异常, 结果" + resultStatus + ", 错误 :" + message);
                }
            }
            else
            {
                //无数据则直接删除
                WebUploadRecordManager.Instance.DeleteWebSjscjl(requestParam.jlModel.pk);
            }

            // true is returned only after a "1" status and a successful local save.
            return ret;
        }

    }
}
