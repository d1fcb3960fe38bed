/*
 * Turns local changes to employee commission plans, commission records, work clocks, payments,
 * orders, rooms and initial data into upload records (web_sjscjl) for a web or "Boss" side. Almost
 * every public method is a thin wrapper that picks an RCSynUploadEnum type and passes its text
 * through GetWebSjscj. GetWebSjscj checks the two upload flags, stamps time, operator and status
 * 0, and hands the record to WebUploadRecordManager. Two methods build the record themselves so
 * they can fill v_mark. webReservationInfo and GetAPPBeAloneOrderInfo instead call an API
 * synchronously and report success plus a message. OpenWebBackstage opens a back-office page in
 * the browser.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GarviTro;
using ElmeVia.Modules.StaticVariables;
using ObleTra.API;
using ObleTra.API.BossUploadManager;
using ObleTra.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using RCSynUploadEnum = ObleTra.Common.RCSynEnum.RCSynUploadEnum;

namespace ElmeVia.Modules.WebManager
{
    public partial class WebServiceManager
    {
        /// <summary>
        /// NoInlining, here and on every method below, keeps the JIT from inlining the call, so
        /// each method stays its own frame in stack traces. The pk string goes unchanged into
        /// v_info of the queued record.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateBusinessEmpOtherSalary(string pk)//更新员工其他提成方案
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_BusinessEmpOtherSalaryUpdate, pk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateEmpServerCommission(string pk)//更新员工服务提成方案
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_UpdateServerCommission, pk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AutoUpdateEmpServerCommission(string info)//修改显示在前排的员工，自动计算提成抽佣
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_AutoUpdateServerCommission, info);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BatchEmpUpdateServerCommission(string pk)//批量修改员工服务提成方案
        {
            // One record covers the whole batch: pk is sent as a single string and is not split
            // into several records.
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_BatchUpdateServerCommission, pk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EmpServerCommissionCopy(string v_info)//员工服务提成方案复制
        {
            // Copy actions carry v_info rather than a single key, and like the other copy methods
            // below they forward it as is.
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_ServerCommissionCopy, v_info);
        }

        #region 员工商品提成设置
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateEmpGoodCommission(string pk)//修改员工商品提成
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_UpdateGoodCommission, pk);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EmpGoodCommissionCopy(string v_info)//员工商品提成设置复制
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_GoodCommissionCopy, v_info);
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ADDPerformanceCommission(string pk)//俱乐部业绩提成方案新增
        {
            // Add, update and delete of a performance plan use three separate upload types with
            // the same pk argument, so only i_type tells them apart.
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_ADDPerformanceCommission, pk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdatePerformanceCommission(string pk)//俱乐部业绩提成方案修改
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_UpdatePerformanceCommission, pk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeletePerformanceCommission(string pk)//俱乐部业绩提成方案删除
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_DeletePerformanceCommission, pk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EmpPerformanceCommissionCopy(string v_info)//员工业绩提成设置复制
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_PerformanceCommissionCopy, v_info);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ADDEmpMemCardRechargeCommission(string pk)//俱乐部会员卡续费提成方案新增
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_ADDMemCardRechargeCommission, pk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateEmpMemCardRechargeCommission(string pk)//俱乐部会员卡续费提成方案修改
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_UpdateMemCardRechargeCommission, pk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteEmpMemCardRechargeCommission(string pk)//俱乐部会员卡续费提成方案删除
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_DeleteMemCardRechargeCommission, pk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EmpMemCardRechargeCommissionCopy(string v_info)//员工会员卡续费设置复制
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_MemCardRechargeCommissionCopy, v_info);
        }

        #region 员工设置 - 批量启用和禁用 - （empsettings: EmpServerCommissionCopy）
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EmpBatchUpdateEnabledServerCommission(string v_info)//批量启用/禁用员工提成设置（服务项目）
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_EmpBatchUpdateEnabledServerCommission, v_info);
        }

        /// <summary>
        /// Builds the record itself rather than calling GetWebSjscj, storing enabled in v_mark; the
        /// other fields match what GetWebSjscj sets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EmpBatchUpdateEnabledGoodsCommission(string v_info, string enabled)//批量启用/禁用员工提成设置（商品销售）
        {
            // Same gate as GetWebSjscj: nothing is queued unless at least one of the two upload
            // flags is on.
            if (!isFwAllowUpload() && !isBossAllowUpload()) { return; }

            RCSynUploadEnum uploadEnum = RCSynUploadEnum.RCSynUploadEnum_EmpBatchUpdateEnabledGoodsCommission;

            GarviTro.web_sjscjl model = new GarviTro.web_sjscjl();
            model.i_type = (int)uploadEnum;
            model.i_way = 1;
            model.v_info = v_info;
            model.t_create_time = DateTime.Now;
            // CurrentUser is read here without a null check, unlike GetWebSjscj, so this call
            // needs a logged-in user or it throws before anything is queued.
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.i_status = 0;

            model.v_mark = enabled;
            // Nothing is returned, so the caller cannot get hold of the queued record.
            WebUploadRecordManager.Instance.AddWebSjscjl(model);
        }
        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddEmpCommissionRecord(int pk)//员工提成记录增加
        {
            // The int key becomes its decimal string, e.g. 42 becomes "42", because v_info is
            // text.
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_AddEmpCommissionRecord, pk.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void batchAddEmpCommissionRecord(List<emp_commission_record> commissionModelList)
        {
            // Checking the flags once up front skips the loop when uploads are off; each
            // AddEmpCommissionRecord call still checks them again inside GetWebSjscj.
            if (!Instance.isFwAllowUpload() && !isBossAllowUpload()) return;
            // A null or empty list queues nothing.
            if (commissionModelList == null || commissionModelList.Count == 0)
            {
                return;
            }
            // One upload record per commission row: three rows give three records, each carrying
            // only that row's pk, and a duplicate pk is queued twice.
            foreach (emp_commission_record commissionModel in commissionModelList)
            {
                Instance.AddEmpCommissionRecord(commissionModel.pk);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteEmpCommissionRecord(int pk)//员工提成记录删除
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_DeleteEmpCommissionRecord, pk.ToString());
        }

        /// <summary>
        /// //更新员工上班员工工时，单个员工一次操作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateEmpWorkClock(int pk)
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_UpdateEmpWorkClock, pk.ToString());
        }

        /// <summary>
        /// //删除员工上班打卡
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteEmpWorkClock(GarviTro.emp_serve_item model)
        {
            // A null model returns with nothing queued.
            if (model == null) return;
            // Any exception while building or queuing is caught and dropped, so the caller gets no
            // signal that nothing was queued.
            try
            {
                // Produces JSON of the form {"deleteinfo":[{"dept":employee number,"key":guid}]},
                // a list holding exactly one entry.
                List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("dept", model.v_emp_no);
                dic.Add("key", model.v_guid);
                list.Add(dic);
                Dictionary<string, object> serve_commission = new Dictionary<string, object>();
                serve_commission.Add("deleteinfo", list);
                String strJson = JsonConvert.SerializeObject(serve_commission);//业务信息
                this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_DeleteEmpWorkClock, strJson);
            }
            catch (Exception ex) { }
        }

        #region 收款

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateBaseZenrarenPayXzf(string vNo)//同步开台消费记录（消费者）
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_ZenrarenPayXzfUpdate, vNo);
        }

        /// <summary>
        /// 同步老平台支付信息
        /// </summary>
        /// <param name="paymentType">支付平台</param>
        /// <param name="site">线下的为“”， 线上订单传入domain</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateBaseZenrarenPayOther(int paymentType, string site = "")//同步老平台支付信息
        {
            // isonservice decides whether this payment type is queued at all.
            bool isonservice = false;
            // Only types 3, 4 and 7 through 26 pass; 0, 1, 2, 5, 6, negatives and anything above
            // 26 return before the upload flags are checked. For example, 5 returns at once and 12
            // continues.
            switch (paymentType)
            {
                case 3:
                case 4:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                    isonservice = true;
                    break;
            }
            if (!isonservice) return;
            if (!isFwAllowUpload() && !isBossAllowUpload()) return;

            GarviTro.web_sjscjl model = new GarviTro.web_sjscjl();
            model.i_status = 0;
            model.t_create_time = DateTime.Now;
            // A missing user is allowed here: the operator fields are just left unset.
            if (PublicVariables.CurrentUser != null)
            {
                model.i_operator_pk = PublicVariables.CurrentUser.pk;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
            }
            model.i_way = 1;
            model.i_type = (int)RCSynUploadEnum.RCSynUploadEnum_ZenrarenPayOtherUpdate; //同步老平台支付信息
            // The payment type number itself is the payload, e.g. 12 becomes "12", and site goes
            // to v_mark, empty for offline payments per the parameter docs.
            model.v_info = paymentType.ToString();
            model.v_mark = site;
            WebUploadRecordManager.Instance.AddWebSjscjl(model);
        }

        /// <summary>
        /// 同步订单信息
        /// </summary>
        /// <param name="info">订单信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BossUpdateOrderInfo(string info)
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_BossUpdateOrderInfo, info);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BossUpdatePayment(string info)
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_BossUpdatePaymentInfo, info);
        }
        #endregion

        #region 交班
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BossShift(string info)
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_BossShift, info);
        }
        #endregion

        #region 结账通知 - 开房中心
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BossCheckOutBill(string info)
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_BossCheckOutBill, info);
        }
        #endregion

        #region 结账通知 - 服务管理
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BossCheckOutTeachingAssistant(string info)
        {
            // The teaching-assistant checkout is queued under the UpdateTeachingAssistant type
            // rather than a Boss-prefixed one.
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_UpdateTeachingAssistant, info);
        }
        #endregion

        #region 下单接口
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool webReservationInfo(base_reservation_info reservationInfoModel, List<base_reservation_Item> reservationItemList, out string message)
        {
            bool success = false;
            message = "";
            try
            {
                // A synchronous call, unlike the queued uploads: the result comes back now, and
                // the API fills message through ref.
                success = APIReservationInfo.WebUpdateReservationInfo(reservationInfoModel, reservationItemList, ref message);
                // A failure with no message gets a default text, so the caller always has
                // something to show.
                if (!success && string.IsNullOrEmpty(message))
                {
                    message = "预定失败，请重试！";
                }
            }
            catch
            {
                // On an exception success stays false, and the default text is appended to
                // whatever the API had written to message before throwing.
                message = message + "预定失败，请重试！";
            }
            return success;
        }
        #endregion

        #region ZS-预定通知
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BossReservationInfo(string info)
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_BossReservationInfo, info);
        }
        #endregion

        #region BossRoomUpdateMsg - 房态更新
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BossUpdateRoomInfo(string info)
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_BossUpdateRoomInfo, info);
        }
        #endregion

        #region BossRoomClearMsg - 清房通知
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BossRoomClearInfo(string info)
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_BossRoomClearInfo, info);
        }
        #endregion

        #region 开房中心
        /// <summary>
        /// 开房中心
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BossOpenTableInfo(string info)
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_BossOpenTable, info);
        }

        /// <summary>
        /// 重新计算账单
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BossRecheckoutBills(string info)
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_BossReCheckOutBill, info);
        }
        #endregion

        /// <summary>
        /// (下单回调)通知门店处理“外卖订单”
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateOrderInfo(string no)//(下单回调)通知门店处理“外卖订单”
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_UpdateOpenOrderInfo, no);
        }

        /// <summary>
        /// (下单回调)通知门店处理“外卖订单”-Web接口数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateWebOrderInfo(string no)//(下单回调)通知门店处理“外卖订单”
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_UpdateWebOrderInfo, no);
        }

        /// <summary>
        /// (结账完成，开结账单)通知云南餐饮平台
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckoutProtocolBill(string no)//(结账完成，开结账单)通知云南餐饮平台
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_CheckoutProtocolBill, no);
        }

        #region 初始化同步
        /// <summary>
        /// 初始将websjscsj表99条数据同步 - 通知解除
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitDataSync(string code)
        {
            // code is forwarded as v_info with no v_mark; the three Init methods differ only in
            // upload type.
            GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_InitDataSync,code);
        }

        /// <summary>
        /// 初始将websjscsj表99条数据同步 - 通知解除
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitOrderDataSync(string info)
        {
            this.GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_InitOrderDataSync, info);  
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitMemDataSync(string info)
        {
            GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_InitMemDataSync,info);
        }
        #endregion


        #region 线程操作单个堂食订单信息
        /// <summary>
        /// 线程操作单个堂食订单信息
        /// </summary>
        /// <param name="no">订单号</param>
        /// <param name="message">返回的信息</param>
        /// <param name="result">返回的结果</param>
        /// <returns>true：成功，false：返回失败原因和失败坐标(failkey和faildept)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetAPPBeAloneOrderInfo(string scode, string no, string placeNo, ref string message, ref string result)
        {
            bool trueOrFalse = false;
            try
            {
                // Runs synchronously, with message and result passed by ref, so the API's values
                // reach the caller directly.
                trueOrFalse = ObleTra.API.APPBeAloneOrderInfoManager.APPBeAloneOrderInfo.GetAppBeAloneOrderInfo(scode, no, placeNo, ref message, ref result);
                // The default message is used only when the API failed without giving one.
                if (!trueOrFalse && string.IsNullOrEmpty(message))
                {
                    message = "客户端订单异常，请重新下单";
                }
            }
            catch
            {

            }
            // After an exception this returns false, with message and result as the API last set
            // them and without the default text.
            return trueOrFalse;
        }
        #endregion
        #region OpenWebBackstage
        /// <summary>
        /// 访问网页功能
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenWebBackstage()
        {
            // cho2 is matched against host text to choose the page; while it is empty, the PRO
            // case falls to the last branch and opens the default back-office page.
            string cho2 = "";
            // Only PRO and TEST open a page; any other environment value opens nothing.
            switch (GarviTro.Common.EnvironmentHelper.CurrentEnvironment)
            {
                case GarviTro.Common.EnvironmentType.PRO:
                    // The longer host string is tested first because the shorter one is contained
                    // in it; in reverse order the first branch could never be reached.
                    if (cho2.ToLower().IndexOf("match.172.23.200.126:2223") > -1)
                    {
                        System.Diagnostics.Process.Start("http://match.backoffice.example/");
                    }
                    else if (cho2.ToLower().IndexOf("172.23.200.126:2223") > -1)
                    {
                        System.Diagnostics.Process.Start("http://app.backoffice.example/");
                    }
                    else
                    {
                        // A non-empty cho2 that matches neither host opens no page.
                        if (string.IsNullOrEmpty(cho2))
                        {
                            System.Diagnostics.Process.Start("http://app.backoffice.example/");
                        }
                    }

                    break;
                case GarviTro.Common.EnvironmentType.TEST:
                    System.Diagnostics.Process.Start("http://test.backoffice.example/");
                    break;
            }
        }
        #endregion
        /// <summary>
        /// 平台端同步APP信息
        /// </summary>
        /// <param name="rCSynUploadEnum">上传的位置</param>
        /// <param name="v_info">上传的信息</param>
        /// <param name="v_mark">上传标记字段</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public web_sjscjl GetWebSjscj(int rCSynUploadEnum, string v_info = "", string v_mark = "")
        {
            // Both permitted branches create the same empty record; the checks only decide whether
            // a record is made at all.
            web_sjscjl pushWebModel = null;
            if (isFwAllowUpload())
            {
                pushWebModel = new web_sjscjl();
            }
            else if (isBossAllowUpload())
            {
                pushWebModel = new web_sjscjl();
            }
            else
            {
                // Returning null with nothing queued is how a caller can tell that uploads are
                // off; the wrappers in this file ignore the return value.
                return null;
            }
            // The record starts with i_status 0 and i_way API, the same fields the hand-built
            // records in EmpBatchUpdateEnabledGoodsCommission and UpdateBaseZenrarenPayOther set,
            // so all upload records arrive in one shape.
            pushWebModel.i_type = rCSynUploadEnum;
            pushWebModel.i_way = 1;
            pushWebModel.t_create_time = DateTime.Now;
            // A missing CurrentUser leaves operator pk and name at their defaults instead of
            // throwing.
            if (PublicVariables.CurrentUser != null)
            {
                pushWebModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                pushWebModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            }
            // With the default "" for v_info and v_mark, a call that passes only a type still
            // queues a record with empty text fields.
            pushWebModel.v_info = v_info;
            pushWebModel.v_mark = v_mark;
            pushWebModel.i_status = 0;
            // The record is queued before returning, so the returned object is the same record
            // already handed to the upload manager.
            WebUploadRecordManager.Instance.AddWebSjscjl(pushWebModel);
            return pushWebModel;
        }
    }
}
