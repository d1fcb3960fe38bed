/*
 * Uploads one pending upload record to a remote HTTP API as an add-teaching-assistant request.
 * ADDTeachingAssistant wraps the record in an HttpRequestParam, PackData builds the JSON body from
 * the billing time-rule row named by the record's v_info plus its employee and room rows, and
 * SendData posts that body. If any of those lookups finds nothing, no request is sent and the
 * record is deleted instead. After a send, the reply is logged and handed to
 * WebSystemManager.parseResponseData, and a non-success result is only logged.
 */
using System; 
using System.Collections.Generic; 
using GarviTro; 
using GarviTro.BLL.BaseDataManagement; 
using GarviTro.BLL.BillsManagement; 
using GarviTro.BLL.BossManagerment; 
using GarviTro.BLL.EmployeeManagement; 
using GarviTro.BLL.WebUploadRecordManagement; 
using GarviTro.Common; 
using ObleTra.Common; 
using ObleTra.EvsaNo; 
using QuaviNex.Common; 
using QuaviNex.Log; 
 
namespace ObleTra.API.BossUploadManager.TeachingAssistantManager 
{ 
    public class APIADDTeachingAssistant 
    { 
 
        /// <summary>
        /// A null record is ignored without sending or deleting anything.
        /// </summary>
        public static void ADDTeachingAssistant(web_sjscjl jlModel) 
        { 
            if (jlModel == null) 
                return; 
            HttpRequestParam pm = new HttpRequestParam(); 
            pm.jlModel = jlModel; 
            // PackData reads pm.jlModel, so the record must be assigned before this call.
            pm.jsonParam = PackData(pm); 
 
            if (pm.jsonParam != null) 
            { 
                SendData(pm);//发送数据 
            } 
            else 
            { 
                // A null body means the rule, employee or room row was not found, so the record is
                // deleted by its pk without being sent.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk); 
            } 
        } 
        #region 发送数据方法:通过协议、地址和端口发送请求 
        /// <summary>
        /// SendData
        /// </summary>
        /// <param name="o">o</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SendData(object o) 
        { 
            if (o == null) 
                return; 
            HttpRequestParam p = (HttpRequestParam)o; 
            // The URL joins protocol, address and a fixed path with no separators added, so any
            // slash or port must already be part of these two settings.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL 
                       + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS 
                       + "/ADDTeachingAssistant"; 
 
            LogHelper.WriteDebugLog(typeof(APIADDTeachingAssistant), "请求地址:" + url + " 请求信息:" + p.jsonParam); 
            string result = HttpRequestManager.HttpPostRequest(p, url);//发送数据 
            LogHelper.WriteDebugLog(typeof(APIADDTeachingAssistant), "请求地址:" + url + " 返回信息:" + result); 
 
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(result); 
            // An empty reply or one that does not parse into a JSON object returns here, so
            // parseResponseData only sees a non-empty object.
            if (dic == null || dic.Count == 0)//防止返回数据为空,无法解析 
                return; 
 
            // This runs before the success check, so it handles failed replies as well as
            // successful ones.
            WebSystemManager.Instance.parseResponseData(result, p); //返回数据 
 
            string success = WebSystemManager.getDicValue(dic, "success");//结果状态 
            // Only the exact string "1" counts as success; any other value falls through to log
            // error_msg.
            if (success == "1") 
                return; 
 
            string errorMsg = WebSystemManager.getDicValue(dic, "error_msg");//返回信息 
            LogHelper.WriteDebugLog(typeof(APIADDTeachingAssistant), "结果状态:" + success + " 错误信息:" + errorMsg); 
        } 
        #endregion 
 
 
 
 
        //数据打包 
        /// <summary>
        /// PackData
        /// </summary>
        /// <param name="o">o</param>
        /// <returns>return value</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string PackData(object o) 
        { 
 
            #region 属性 
 
            // v_info holds the rule's key as text and is converted to an int for the lookup.
            bill_order_emp_time_rules model = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleModel(DataExtensions.ConvertStringToInt(((HttpRequestParam)o).jlModel.v_info)); 
            if (model == null) return null; 
            Dictionary<string, object> bodyParam = new Dictionary<string, object>(); 
 
            bodyParam.Add("v_msgid", WebSystemManager.getMsgId(BossManager.Instance.getMessageID()));//消息ID 
            bodyParam.Add("l_timespan", WebSystemManager.Instance.getTimeSpanTicks());//时间戳 
            bodyParam.Add("v_scode", WebSystemManager.Instance.getScode()); //商户号 
            bodyParam.Add("i_operator_pk", model.i_operator_pk);//操作员PK 
            bodyParam.Add("v_operator", model.v_operator);//操作员 
            bodyParam.Add("v_dd_no", model.v_dd_no);//订单号 
 
            // The employee, room, amount and time fields are nullable and are read with .Value or
            // a cast, so the rule row must have them set.
            emp_staff_info staffModelInfo = EmployeeManager.Instance.GetEmployeeInfoModel(model.i_emp_pk.Value);//用户PK 
            if (staffModelInfo == null) return null; 
            bodyParam.Add("v_emp_code", staffModelInfo.v_no); //员工编号 
            bodyParam.Add("v_emp_name", staffModelInfo.v_name); //员工名称 
 
            bodyParam.Add("i_jfgz_pk", model.i_jfgz_pk);//计费规则PK 
            bodyParam.Add("v_jfgz_name", model.v_jfgz_name);//计费规则名称 
            // Amounts are sent as fixed two-decimal strings, for example 12.5 becomes "12.50".
            bodyParam.Add("f_room_money", model.f_room_money.Value.ToString("f2"));//房价 
            bodyParam.Add("f_checkout_money", model.f_checkout_money.Value.ToString("f2"));//结账金额(怕用户结账的时候,房间已经被删除,后面查不到,先让存里) 
            bodyParam.Add("f_fwf_money", model.f_fwf_money.Value.ToString("f2"));//服务费金额 
            bodyParam.Add("i_jfsc", model.i_jfsc);//计费时长 
            bodyParam.Add("i_ztjf", model.i_ztjf);//暂停计费 
            bodyParam.Add("i_ztsc", model.i_ztsc);//暂停时长 
            // A record with no pause time set is packed without the pause time key.
            if (model.t_zanting_time.HasValue) bodyParam.Add("t_zanting_time", HttpRequestManager.DateTimeToLongTimeStamp(model.t_zanting_time.Value));//暂停时间 
            bodyParam.Add("i_fwf_ztsc", model.i_fwf_ztsc);//服务费暂停时长 
            // Times are sent as numbers produced by DateTimeToLongTimeStamp rather than as date
            // strings.
            bodyParam.Add("t_kaitai_time", HttpRequestManager.DateTimeToLongTimeStamp((DateTime)model.t_kaitai_time));//开台时间 
 
            base_room_Info roomModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(model.i_room_pk.Value); 
            if (roomModel == null) return null; 
            bodyParam.Add("v_room_no", roomModel.v_no);//房台编号 
            bodyParam.Add("v_room_name", roomModel.v_name);//房台名称 
 
            bodyParam.Add("i_state", model.i_state);//取消标志状态 
            bodyParam.Add("f_tipping_money", model.f_tipping_money.Value.ToString("f2"));//入住操作金额(指临时调整金额) 
            bodyParam.Add("t_create_time", HttpRequestManager.DateTimeToLongTimeStamp((DateTime)model.t_create_time));//订台信息中的创建时间 
            bodyParam.Add("v_guid", model.v_guid); //消费明细GUID 
            #endregion 
            // Every key is added once with Add, so adding a key a second time would throw rather
            // than overwrite.
            string s = JsonHelper.ToJson(bodyParam); 
            return s; 
 
        } 
 
    } 
} 
