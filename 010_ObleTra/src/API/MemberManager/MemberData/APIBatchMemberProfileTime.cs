/*
 * Builds a timed-recharge request for one member type from its main recharge record and detail
 * items, posts it to the remote sync endpoint and reports whether it was accepted.
 * BatchMemberProfileTime first fetches an upload record. It then calls parseJsonRequestParam,
 * which serializes one dictionary that nests the results of the two compose helpers. The reply
 * goes through a null check, a check that it parses to a non-empty object, and a test that "C"
 * equals "0". On failure "M" is copied into message. A null payload deletes the upload record
 * without sending anything.
 */
using System;
using System.Collections.Generic;
using ObleTra.Common;
using ObleTra.EvsaNo;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Log;
using GarviTro;
using QuaviNex.Common;

namespace ObleTra.API.MemberManager.MemberData
{
    public class APIBatchMemberProfileTime
    {
        /// <summary>
        /// 批量上传会员时间信息
        /// </summary>
        /// <param name="typeModel">会员类型</param>
        /// <param name="memRechargeTimeRecordModel">会员信息</param>
        /// <param name="detailModelList">充值明细项</param>
        /// <returns></returns>
        public static bool BatchMemberProfileTime(mem_type typeModel,
            mem_recharge_time_record memRechargeTimeRecordModel,
            List<mem_recharge_time_detail_record> detailModelList,
            int timeCount, ref string message)
        {
            bool success = false;

            // 组织HttpParam参数
            HttpRequestParam s = new HttpRequestParam();
            // The upload record must be fetched before the JSON is built, because
            // parseJsonRequestParam reads its operator PK and operator name. The lookup is keyed
            // by the member type's v_no.
            s.jlModel = WebSystemManager.Instance.GetWebSjscj(81, typeModel.v_no, 1);

            // 编写发送的Json数据
            s.jsonParam = parseJsonRequestParam(typeModel, memRechargeTimeRecordModel, detailModelList, timeCount, s);

            // When the payload is null, the record fetched above is deleted by pk and false is
            // returned, with message left untouched.
            if (s.jsonParam != null)
            {
                // 具体发送
                var url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
                                                                 + "/api/zenrarenScsynData/BatchMemberProfileTime";
                LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileTime), "同步充值数据URL：" + url + "，参数：" + s.jsonParam);
                var responseResult = HttpRequestManager.HttpPostRequest(s, url);
                LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileTime), "同步充值数据URL：" + url + "，同步充值接收的应答数据：" + responseResult);

                // 检验接收到的数据 
                // 1-检验是否为Null'
                if (null == responseResult)
                {
                    message = "收到的应答结果为Null";
                    return false;
                }

                // 检验是否包含数据
                var dic = JsonHelper.FromJson<Dictionary<string, object>>(responseResult);
                if (dic == null || 0 == dic.Count)
                {
                    message = "解析应答数据异常！";
                    LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileTime), "解析应答数据异常：" + dic);
                    return false;
                }

                // 解析应答的JOSN数据
                WebSystemManager.Instance.parseResponseData(responseResult, s);

                // 检验状态
                var code = WebSystemManager.getDicValue(dic, "C");
                if (code == "0")
                {
                    success = true;
                }
                else
                {
                    // For a non-zero code the server's "M" text becomes message. On success
                    // message is not changed.
                    message = WebSystemManager.getDicValue(dic, "M");
                    LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileTime), "C端同步计时充值信息主记录失败 ，code：" + code + "，message：" + message);
                }
            }
            else
            {
                // 如果发送的Json数据为NULL，则删除这条记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(s.jlModel.pk);
            }

            return success;
        }


        /// <summary>
        /// 编写HttpRequestParam的参数
        /// </summary>
        /// <param name="typeModel"></param>
        /// <param name="detailModelList"></param>
        private static string parseJsonRequestParam(mem_type typeModel,
                                                    mem_recharge_time_record memRechargeTimeRecordModel,
                                                    List<mem_recharge_time_detail_record> detailModelList,
                                                    int timeCount,
                                                    HttpRequestParam httpRequestParam)
        {
            // The request mixes caller data with fixed values. T_RECHARGE_TIME is always an empty
            // string, I_TYPE is always 1 and the org code comes from WebSystemManager. timeCount
            // is passed through unchanged. MRTDR_List is null for a null or empty detail list, and
            // MRTR is null for a null main record; both keys are still present.
            var param = new Dictionary<string, object>
            {
                // 1-操作员PK
                {"I_OPERATOR_PK", httpRequestParam.jlModel.i_operator_pk },

                // 2-操作员名称
                {"V_OPERATOR_NAME", httpRequestParam.jlModel.v_operator_name},

                // 3-机构编码
                {"V_ORG_NO", WebSystemManager.Instance.getScode()},

                // 4-充值时间
                {"T_RECHARGE_TIME", ""},

                // 5-会员类型编码
                {"V_MEM_TYPE_NO", typeModel.v_no},

                // 6-追加时间，必须从服务器上读取
                {"I_ADD_TIME_COUNT", timeCount},

                // 7-充值方式，默认 1-线上
                {"I_TYPE", 1},

                // 8-充值计次记录项
                {"MRTDR_List", composeMemRechargeTimeDetailRecordList(detailModelList)},

                // 9-会员充值计时主记录
                {"MRTR",composeMemRechargeTimeRecord(memRechargeTimeRecordModel)},
            };


            // The whole dictionary, including the nested record dictionary and the detail list,
            // becomes a single JSON string.
            string json = JsonHelper.ToJson(param);

            return json;
        }

        /// <summary>
        /// 组织会员充值计时主记录
        /// </summary>
        /// <param name="memRechargeTimeRecordModel"></param>
        /// <returns></returns>
        private static Dictionary<string, object> composeMemRechargeTimeRecord(mem_recharge_time_record memRechargeTimeRecordModel)
        {
            // 该记录对象如果为Null，直接返回Null
            if (null == memRechargeTimeRecordModel)
            {
                // The caller stores this null under "MRTR" rather than dropping the key.
                return null;
            }

            // f_pay_money, f_money and t_pay_time are read through .Value, so each must be set. An
            // empty nullable throws InvalidOperationException here. Money goes out as text with
            // two decimals in the current culture, for example 12.5 becomes "12.50".
            var param = new Dictionary<string, object>
            {
                // 会籍PK
                {"I_JB_PK", memRechargeTimeRecordModel.i_jb_pk },

                // 缴费名称
                {"V_JB_NAME", memRechargeTimeRecordModel.v_jb_name },

                // 支付方式 0 正常支付  1 赠送  2抹零
                {"I_PAY_KIND", memRechargeTimeRecordModel.i_pay_kind },

                // 支付方式名称
                {"V_PAY_KIND_NAME", memRechargeTimeRecordModel.v_pay_kind_name},

                // 支付金额
                {"F_PAY_MONEY", memRechargeTimeRecordModel.f_pay_money.Value.ToString("F2")},

                // 支付金额
                {"F_MONEY", memRechargeTimeRecordModel.f_money.Value.ToString("F2")},

                // 意外中止类型  0 自动缴费终止  2 手动延迟缴费终止  3 超次数终止
                {"I_REVOCATION_TYPE", memRechargeTimeRecordModel.i_revocation_type},

                // 订单号
                {"V_DD_NO", memRechargeTimeRecordModel.v_dd_no },

                // 状态
                {"I_ZENRAREN_STATUS", memRechargeTimeRecordModel.i_zenraren_status },

                // 支付时间
                {"T_PAY_TIME", HttpRequestManager.DateTimeToLongTimeStamp(memRechargeTimeRecordModel.t_pay_time.Value)},

                // 备注：超次数记次类型或者其他
                {"V_MARK", memRechargeTimeRecordModel.v_mark },

                // 记录类型：1-正常，2-退会，3-转卡，4-未收
                {"I_TYPE", memRechargeTimeRecordModel.i_type}
            };

            return param;
        }

        /// <summary>
        /// 组织会员充值计次记录项的数组
        /// </summary>
        /// <param name="detailModelList">会员充值计次记录项列表</param>
        /// <returns></returns>
        private static List<Dictionary<string, object>> composeMemRechargeTimeDetailRecordList(List<mem_recharge_time_detail_record> detailModelList)
        {
            // A null list and an empty list both give null, so the server sees the same MRTDR_List
            // value in either case.
            if (null == detailModelList || 0 == detailModelList.Count)
            {
                return null;
            }

            var microDic = new List<Dictionary<string, object>>();

            // One variable is reused, but each pass builds a new dictionary, so the entries in the
            // list are independent objects.
            Dictionary<string, object> param = null;
            foreach (var item in detailModelList)
            {
                // Every item must have f_price and f_money set, because .Value throws on an empty
                // nullable. Both are formatted with "F2", for example 3 becomes "3.00".
                param = new Dictionary<string, object>
                {
                    // 记录类型：1-商品
                    { "I_TYPE", item.i_type},

                    // 商品编码
                    { "V_GOOD_NO", item.v_good_no},

                    // 商品名称
                    { "V_GOOD_NAME", item.v_good_name},

                    // 商品类型
                    { "V_GOOD_TYPE_NAME", item.v_good_type_name},

                    // 租赁时间
                    { "I_GOOD_TIME", item.i_good_time},

                    // 价格
                    { "F_PRICE", item.f_price.Value.ToString("F2")},

                    // 备注
                    { "V_MARK", item.v_mark},

                    // 实际支付金额
                    { "F_MONEY",item.f_money.Value.ToString("F2") }
                };

                microDic.Add(param);
            }

            // The list holds exactly one dictionary per input item, in the same order as
            // detailModelList.
            return microDic;

        }

    }
}
