/*
 * Sends one employee commission record to a web API. UploadDataInfoWeb takes an upload record
 * whose v_info holds the commission record's key. JsonCommissionRecordUpload loads that record,
 * looks up item, item-type and duty numbers, and builds a JSON body. It also returns the record's
 * correlate type through the ref string, which UploadCommissionRecordRequest appends to the
 * endpoint path before posting. If no commission record is found, the upload record is deleted and
 * nothing is sent. A non-success reply is only logged.
 */
using System;
using System.Collections.Generic;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.API.EmpInfoManager.APIEmpComMoney
{
    /// <summary>
    /// Holds static methods only and no fields. Every call carries its own state in a fresh
    /// HttpRequestParam.
    /// </summary>
    public class APIEmpCommissionRecord
    {       

        #region 数据上传    
        /// <summary>
        /// 员工提成流水上传
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            // A null upload record returns at once, with no delete and no request.
            if(jlModel == null) return;

            // Filled by JsonCommissionRecordUpload with the correlate type as text, later used as
            // the URL suffix.
            string s = "";
            HttpRequestParam hpJson = new HttpRequestParam();
            // The parameter object carries both the upload record and, once built, the JSON.
            // HttpPostRequest receives this whole object.
            hpJson.jlModel = jlModel;
            

            hpJson.jsonParam = JsonCommissionRecordUpload(hpJson, ref s);
            // A null result means no commission record matched the key in v_info. The upload
            // record is then deleted instead of being posted.
            if(hpJson.jsonParam == null)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            // Request failures are only logged downstream, and this method does not delete the
            // upload record after a post.
            UploadCommissionRecordRequest(hpJson, s);
        }
        #endregion               

        #region 内部数据处理
        /// <summary>
        /// 员工提成上传json
        /// </summary>
        /// <param name="o"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        static string JsonCommissionRecordUpload(Object o, ref string s)
        {
            // v_info is text, so it is converted to an int key before the commission record
            // lookup.
            emp_commission_record model = EmployeeManager.Instance.GetEommissionRecordModel(DataExtensions.ConvertStringToInt(((HttpRequestParam)o).jlModel.v_info));
            if (model == null) return null;

            // For example, a correlate type of 3 becomes "3", and the caller appends it to the
            // commission URI.
            s = model.i_correlate_type.ToString();

            string goodsNo = "";
            string goodsTypeNo = "";
            string dutyNo = "";

            // Item and item-type numbers are looked up only when a goods key is positive.
            // Otherwise goodsNo and goodsTypeNo are sent as empty strings.
            if (model.i_goods_pk > 0)
            {
                // A good type of 0 reads the service item table, and any other value reads the
                // goods table. Both tables give v_no.
                if (model.i_good_type == 0)
                {
                    base_server_item_info itemModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(model.i_goods_pk.Value);
                    if (itemModel != null)
                    {
                        goodsNo = itemModel.v_no;
                    }
                }
                else
                {
                    base_goods_info goodsModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModel(model.i_goods_pk.Value);
                    if (goodsModel != null)
                    {
                        goodsNo = goodsModel.v_no;
                    }
                }

                // The type number comes from i_item_type whichever table gave the item number. Its
                // .Value read throws if the field is null.
                base_goods_type goodsTypeModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModel(model.i_item_type.Value);
                if (goodsTypeModel != null)
                {
                    goodsTypeNo = goodsTypeModel.v_no;
                }
            }

            // The duty number is sent empty unless the duty key is positive and the duty exists.
            if (model.i_duty_pk > 0)
            {
                base_duty_info dutyModel = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModel(model.i_duty_pk.Value);
                if (dutyModel != null)
                {
                    dutyNo = dutyModel.v_no;
                }
            }

            // Dictionary.Add throws on a repeated key, so every constant-plus-suffix key below
            // must stay distinct.
            Dictionary<string,Object> dic = new Dictionary<string,Object>();

            dic.Add(nameConst.API_SCODE, WebSystemManager.Instance.getScode());
            dic.Add(nameConst.API_STAFF_NO, model.v_staff_no);//员工编号
            dic.Add(nameConst.API_STAFF_NAME, model.v_staff_name);//员工姓名
            dic.Add(nameConst.API_NEW_PARENT + "_operation_type", model.i_operation_type);//操作类型
            dic.Add(nameConst.API_NEW_PARENT + "_way", model.i_commission_way);//提成方式
            dic.Add(nameConst.API_NEW_PARENT + "_type", model.i_commission_type);//提成类型
            dic.Add(nameConst.API_NEW_PARENT + "_good_type", model.i_good_type);//物品类型
            dic.Add(nameConst.API_NEW_PARENT + "_reduce", model.i_deduct_cost);//是否扣成本
            dic.Add(nameConst.API_NEW_PARENT + "_rate", model.i_commission_rate);//提成比例
            // Amounts are sent as two-decimal strings, so 12.5 becomes "12.50". Each .Value read
            // throws InvalidOperationException when that nullable amount is null.
            dic.Add(nameConst.API_NEW_PARENT + "_rate_money", model.f_commission_rate_money.Value.ToString("0.00"));//提成比例金额
            dic.Add(nameConst.API_RET_MONEY, model.f_commission_money.Value.ToString("0.00"));//提成金额
            dic.Add(nameConst.API_NEW_PARENT + "_money", model.f_money.Value.ToString("0.00"));//金额
            dic.Add(nameConst.API_NEW_PARENT + "_discount_money", model.f_discount_amount.Value.ToString("0.00"));//折扣金额
            dic.Add(nameConst.API_NEW_PARENT + "_delete", model.i_delete);//是否删除
            dic.Add(nameConst.API_NEW_PARENT + "_pk_refund", model.v_dd_no);//单据编号
            dic.Add(nameConst.API_NEW_PARENT + "_goods_money", model.f_goods_money.Value.ToString("0.00"));//销售或理疗金额
            dic.Add(nameConst.API_NEW_PARENT + "_count", model.f_goods_amount.Value.ToString("0.00"));//数量
            dic.Add(nameConst.API_HFAPI + "_good_name", model.v_goods_name);//项目名称
            dic.Add(nameConst.API_NEW_PARENT + "_hall", goodsNo);//项目编号
            dic.Add(nameConst.API_NEW_PARENT + "_jb_pk", model.i_jb_pk);//技能主键
            dic.Add(nameConst.API_NEW_PARENT + "_jb", model.v_jb_name);//技能名称 
            dic.Add(nameConst.API_TYPE_NO, model.v_mem_type_no);//会员类型编号
            dic.Add(nameConst.API_NEW_PARENT + "_type_name", model.v_mem_type_name);//会员类型名称
            dic.Add(nameConst.API_NEW_PARENT + "_hall_No", model.v_mem_name);//会员姓名
            dic.Add(nameConst.API_NEW_PARENT + "_mem_no", model.v_mem_no);//会员编号
            dic.Add(nameConst.API_DUTY_NAME, model.v_duty_name);//职务名称
            dic.Add(nameConst.API_NEW_PARENT + "_duty_no", dutyNo);//职务编号
            dic.Add(nameConst.API_NEW_PARENT + "_comm_kind", model.i_commission_kind);//提成分类
            dic.Add(nameConst.API_NEW_PARENT + "_total_money", model.f_goods_total_money.Value.ToString("0.00"));//总金额
            dic.Add(nameConst.API_NEW_PARENT + "_goods_type_no", goodsTypeNo);//项目类型编号
            dic.Add(nameConst.API_NEW_PARENT + "_correlate_type", model.i_correlate_type);//关联表类型
            dic.Add(nameConst.API_NEW_PARENT + "_mem_serv_info", model.i_correlate_pk);//关联主键
            dic.Add(nameConst.API_NEW_PARENT + "_add_clock", model.i_add_clock_flag);//是否加钟
            dic.Add(nameConst.API_NEW_PARENT + "_clock_No", model.v_hand_no);//钟牌号编号
            dic.Add(nameConst.API_OPERATOR_NO, model.i_operator_pk);//操作用户主键
            dic.Add(nameConst.API_NEW_PARENT + "_operator_name", model.v_operator_name);//操作用户名称
            dic.Add(nameConst.API_NEW_PARENT + "_info", model.pk);
            dic.Add(nameConst.API_GUID_NO, model.v_guid);
            // The creation time is converted to a numeric timestamp by HttpRequestManager and must
            // not be null.
            dic.Add(nameConst.API_TIME, ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(model.t_create_time.Value));//时间  

            string json = QuaviNex.Common.JsonHelper.ToJson(dic);
            return json;
        }
        
        //请求上传员工提成信息
        static void UploadCommissionRecordRequest(Object o, Object s)
        {
            string httpurl;
            string strResult;
            string returnParam = "";

            // Uses the JSON already built and stored on the parameter object. It is not rebuilt
            // here.
            string json = ((HttpRequestParam)o).jsonParam;
            #region 拼接上传地址 和 上传数据
            //上传地址
            httpurl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL 
                + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS 
                + UriConst.URI_API_EMPLOYEE_COMMISSION + (string)s;
            // The full URL is protocol + address + commission URI + correlate type. It is logged
            // with the body before sending.
            LogHelper.WriteDebugLog(typeof(APIEmpCommissionRecord), "HTTP请求: 上传员工提成: 上传地址: " + httpurl + " json参数: " + json);
            //上传数据
            strResult = ObleTra.Common.HttpRequestManager.HttpPostRequest((HttpRequestParam)o, httpurl);
            
            // The raw response is logged whatever it contains, before any parsing.
            LogHelper.WriteDebugLog(typeof(APIEmpCommissionRecord), "HTTP请求: 上传员工提成: 上传地址: " + httpurl + " 上传结果: " + strResult);
            #endregion
            //解析返回数据
            #region 解析返回数据 处理返回结果信息
            var jsonParams = QuaviNex.Common.JsonHelper.FromJson<System.Collections.Generic.Dictionary<string, Object>>(strResult);
            // An empty or unparseable reply ends the method quietly. It skips parseResponseData
            // and the failure log.
            if (jsonParams == null || jsonParams.Count == 0)
            {
                return;
            }

            // The whole reply goes to WebSystemManager before the return code is checked, so this
            // handling also runs for failed uploads.
            WebSystemManager.Instance.parseResponseData(strResult, (HttpRequestParam)o);

            returnParam = WebSystemManager.getDicValue(jsonParams, nameConst.API_RETURN);
            // Only an exact match with REQUEST_SUCCESS counts as success.
            if (returnParam == ConstCollection.REQUEST_SUCCESS)
            {
                return;
            }

            // On failure, the return code and message are logged. Nothing here retries the upload
            // or changes the upload record.
            string returnMsg = WebSystemManager.getDicValue(jsonParams, nameConst.API_MSG);
            LogHelper.WriteDebugLog(typeof(APIEmpCommissionRecord), "HTTP请求: 上传员工提成: 上传失败: " + returnParam + " " + returnMsg);
            #endregion
        }
        #endregion

    }//end class
}
