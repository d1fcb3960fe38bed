/*
 * Wraps SmartAccessGateManager calls for elevator and gate control, QR data and device status, and
 * deducts a member's timed balance. The gate methods return early with an empty result whenever
 * the static flag aS1lGSATFy is set. saveAndUploadRechageTime spreads a time amount over the
 * member's timed items in list order. It writes integral, recharge-time and per-item detail rows,
 * then saves and commits in one transaction before uploading and adding an operation record.
 * IsUpdateMemberProfileTime runs inside that transaction before the save, and the static fields
 * sYvlyCDo7L and kHUlF351jM keep the recharge record and the print model after each call.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Log;
using GarviTro;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;
using VallaNia.Models.Model;
using IxdaVio;
using IxdaVio.Model;

namespace ElmeVia.Modules.AccessGate
{
    public partial class AccessGateOperation
    {
        #region 电梯管理        
        /// <summary>
        /// Sends one elevator control request built from the device and door numbers, with inOrOut
        /// fixed at 1; errorMsg is cleared on every path and nothing reports whether the request
        /// succeeded.
        /// </summary>
        public static void OpenAccessGateDevice(string deciveNo, string gateNo, ref string errorMsg)
        {
            errorMsg = "";
            // With aS1lGSATFy set no device call is made and errorMsg stays empty, so a caller
            // sees the same result as after a sent request.
            if (aS1lGSATFy)
            {
                errorMsg = "";
                return;
            }
            GateCardInfo card = new GateCardInfo();
            card.deviceNo = (deciveNo);
            card.doorDeviceNo = (gateNo);
            // When no user is logged in, a fixed administrator name is used as the operator.
            card.userName = (PublicVariables.CurrentUser == null ? "管理员" : PublicVariables.CurrentUser.v_name); ;
            card.inOrOut = 1;
            SmartAccessGateManager.ControlElevatorDevice(card);
            return;
        }
        /// <summary>
        /// Maps operateType to one device command: 0 closes normally, 1 opens normally, 2 locks by
        /// hand; any other value sends nothing and still leaves errorMsg empty.
        /// </summary>
        public static void ManualOperateAccessGateDevice(string deciveNo, string gateNo, int operateType, ref string errorMsg)
        {
            errorMsg = "";
            if (aS1lGSATFy)
            {
                errorMsg = "";
                return;
            }
            switch (operateType)
            {
                case 0:
                    SmartAccessGateManager.CloseNormallyAccessGate(deciveNo, gateNo);
                    break;
                case 1:
                    SmartAccessGateManager.OpenNormallyAccessGate(deciveNo, gateNo);
                    break;
                case 2:
                    SmartAccessGateManager.ManuLockDoor(deciveNo, gateNo);
                    break;
                default:
                    break;
            }

            return;
        }
        /// <summary>
        /// Returns the QR data the manager builds for cardNo, or an empty string when aS1lGSATFy is
        /// set.
        /// </summary>
        public static string MakeAccessGateQrData(string cardNo, ref string errorMsg)
        {
            errorMsg = "";
            if (aS1lGSATFy)
            {
                errorMsg = "";
                return "";
            }
            return SmartAccessGateManager.MakeAccessGateQrData(cardNo);
        }
        /// <summary>
        /// This method and GetAccessGateStatus pass straight through to the manager and, unlike the
        /// methods above, do not check aS1lGSATFy.
        /// </summary>
        public static List<ControlDevice> GetAccessGateData()
        {
            return SmartAccessGateManager.GetAccessGateData();
        }
        public static bool GetAccessGateStatus()
        {
            return SmartAccessGateManager.GetAccessGateConnStatus();
        }
        /// <summary>
        /// Deducts gptime units from member e (cast to mem_data) for service item x (cast to
        /// base_server_item_info). Returns true only after SaveChanges wrote at least one row and
        /// the commit ran; any exception is caught, so the method returns false unless flag was
        /// already set.
        /// </summary>
        private static bool saveAndUploadRechageTime(object e, List<mem_items_time_data> itemslist, object x, int gptime)
        {
            bool flag = false;
            string timeRecordContent = "";
            using (tzx_vip_proEntitiesConn db = new tzx_vip_proEntitiesConn())
            {



                using (DbContextTransaction dcTransaction = db.Database.BeginTransaction())
                {
                    try
                    {


                        // 修改计时币余额 和负字段
                        mem_type lxModel = MemberProfileManager.Instance.getLxModel(((mem_data)e).v_hy_lx_no);
                        // The same order number goes to the consumption record and to v_dd_no of
                        // the recharge record, linking the two.
                        string orderNo = getUniquenessIDString();
                        mem_consumption consumptionModel = saveMenberXfInfo(((mem_data)e), orderNo);// 保存会员消费表 mem_consumption
                        // 修改会员积分
                        decimal jifen = IntegralManager.Instance.calMemberIntegral(((mem_data)e), x, 0, (((base_server_item_info)x).f_retail_price).Value);
                        saveMemberJifenInfo(((mem_data)e), lxModel, consumptionModel, jifen);// 保存会员积分记录表 mem_integral_record
                        // The recharge header (i_type 1) is stored through MemberProfileManager
                        // before the loop; its pk is read afterwards as i_correlate_pk on each
                        // detail row.
                        sYvlyCDo7L = new mem_recharge_time_record();    //保存充次记录表 mem_recharge_time_record
                        sYvlyCDo7L.i_operator_pk = PublicVariables.CurrentUser.pk;
                        sYvlyCDo7L.i_type = 1;
                        sYvlyCDo7L.v_card_no = ((mem_data)e).v_card_no;
                        sYvlyCDo7L.v_hy_lx_name = ((mem_data)e).v_hy_lx_name; ;
                        sYvlyCDo7L.v_hy_lx_no = ((mem_data)e).v_hy_lx_no;
                        sYvlyCDo7L.v_hy_name = ((mem_data)e).v_name;
                        sYvlyCDo7L.v_hy_no = ((mem_data)e).v_no;
                        sYvlyCDo7L.v_dd_no = orderNo;
                        sYvlyCDo7L.t_pay_time = DateTime.Now;
                        sYvlyCDo7L.v_operator_name = PublicVariables.CurrentUser.v_name;
                        // Shift fields are filled only while a shift is open; otherwise i_jb_pk
                        // and v_jb_name keep the new record's defaults.
                        emp_shift shiftModel = PublicVariables.CurrentShiftModel;       // 交班处理，非常重要
                        if (shiftModel != null)
                        {
                            sYvlyCDo7L.i_jb_pk = shiftModel.pk;
                            sYvlyCDo7L.v_jb_name = shiftModel.v_jiaoban_name;
                        }
                        MemberProfileManager.Instance.AddRechargeTimeRecord(sYvlyCDo7L);
                        // The print model copies the recharge record, with Money falling back to 0
                        // when f_pay_money has no value.
                        kHUlF351jM = new RechargeTimeModel();    // 打印用充次实体类对象
                        kHUlF351jM.MemCardNo = sYvlyCDo7L.v_card_no;
                        kHUlF351jM.MemName = sYvlyCDo7L.v_hy_name;
                        kHUlF351jM.MemTypeName = sYvlyCDo7L.v_hy_lx_name;
                        kHUlF351jM.Operator = PublicVariables.CurrentUser.v_name;
                        if (sYvlyCDo7L.f_pay_money.HasValue == true)
                        {
                            kHUlF351jM.Money = sYvlyCDo7L.f_pay_money.Value;
                        }
                        else
                        {
                            kHUlF351jM.Money = 0;
                        }
                        kHUlF351jM.PayName = sYvlyCDo7L.v_pay_kind_name;
                        kHUlF351jM.DateTime = DateTime.Now;
                        kHUlF351jM.Remark = sYvlyCDo7L.v_mark;
                        List<mem_recharge_time_detail_record> detailRecordModelList = new List<mem_recharge_time_detail_record>();
                        int itemtotalTimeCount = 0;
                        RechargeTimeItemModel rtItemModel = null;
                        // Example: gptime 5 with items holding 3 and 4 gives the first item -3
                        // (time left 2) and the second -2 (time left 0); any later items are
                        // skipped.
                        int time = gptime;
                        foreach (mem_items_time_data item in itemslist)
                        {
                            // With gptime 0 the loop writes no detail rows and itemtotalTimeCount
                            // stays 0.
                            if (time == 0) break;
                            int r_time = 0;
                            //充值消费计时消费记录表，mem_recharge_time_detail_record
                            mem_recharge_time_detail_record detailRecordModel = new mem_recharge_time_detail_record();
                            detailRecordModel.v_good_no = item.v_good_no;
                            detailRecordModel.i_good_pk = item.i_good_pk;
                            // The comparison is strict, so an item holding exactly the remaining
                            // time takes the else branch, drops to 0 and ends the deduction.
                            if (item.i_total_time < time)
                            {
                                detailRecordModel.i_good_time = -item.i_total_time.Value;
                                time = time - item.i_total_time.Value;
                                r_time = item.i_total_time.Value;
                            }
                            else
                            {
                                detailRecordModel.i_good_time = -time;
                                r_time = time;
                                time = 0;
                            }

                            // 更新 充值消费计时消费记录表 mem_recharge_time_detail_record 数据
                            detailRecordModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                            detailRecordModel.t_create_time = DateTime.Now;
                            detailRecordModel.v_card_no = ((mem_data)e).v_card_no;
                            detailRecordModel.v_good_name = item.v_good_name;
                            detailRecordModel.v_hy_no = ((mem_data)e).v_no;
                            detailRecordModel.v_mem_name = ((mem_data)e).v_name;
                            detailRecordModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                            detailRecordModel.i_type = item.i_type;
                            detailRecordModel.i_operation_type = 1;
                            detailRecordModel.i_correlate_pk = sYvlyCDo7L.pk;  // 充次记录表主键
                            detailRecordModel.v_guid = Guid.NewGuid().ToString();
                            detailRecordModel.f_integral = jifen;       // 消费记录均记录每次获取积分
                            detailRecordModel.v_mark = "计时消费";
                            if (consumptionModel != null)
                                detailRecordModel.i_package_pk = consumptionModel.pk;
                            // 更新消费交易记录字段
                            timeRecordContent = timeRecordContent + item.v_good_name + r_time.ToString() + "小时;";
                            rtItemModel = new RechargeTimeItemModel();
                            rtItemModel.ItemName = detailRecordModel.v_good_name;
                            rtItemModel.ItemTime = detailRecordModel.i_good_time.Value;
                            // 更新会员数据余额
                            ((mem_data)e).i_total_time = ((mem_data)e).i_total_time - r_time;
                            item.i_total_time = item.i_total_time - r_time;
                            // 更新充次记录表数据 mem_recharge_time_detail_record
                            detailRecordModel.i_now_total_time = item.i_total_time;

                            db.mem_recharge_time_detail_record.Add(detailRecordModel);
                            // 更新打印实体类数据
                            rtItemModel.ItemTotalTime = (item.i_total_time).Value;
                            kHUlF351jM.RechargeTimeItemModelList.Add(rtItemModel);
                            // 更新会员计时数据 mem_items_time_data
                            db.mem_items_time_data.Attach(item);
                            db.Entry(item).State = System.Data.Entity.EntityState.Modified;

                            // Summing the negative i_good_time values makes itemtotalTimeCount the
                            // negated deduction, -5 in the example above.
                            itemtotalTimeCount = itemtotalTimeCount + (detailRecordModel.i_good_time.Value);// 用于一次性充值的充次类型的
                            detailRecordModelList.Add(detailRecordModel);
                        }
                        // The remaining-balance list starts empty and is filled only after a
                        // successful save.
                        kHUlF351jM.MemRemainingModelList = new List<RechargeTimeItemModel>();

                        db.mem_data.Attach((mem_data)e);
                        db.Entry(((mem_data)e)).State = System.Data.Entity.EntityState.Modified;
                        // This upload check runs before SaveChanges; when it returns false the
                        // method returns false and the rows staged on db are never saved.
                        if (IsUpdateMemberProfileTime(((mem_data)e), sYvlyCDo7L, detailRecordModelList, itemtotalTimeCount) == false)
                        {
                            return false;
                        }



                        if (consumptionModel != null)
                        {
                            // The consumption record takes the member's new total time and the
                            // accumulated content text.
                            consumptionModel.f_sum_time = ((mem_data)e).i_total_time;
                            consumptionModel.v_consume_content = timeRecordContent;
                            db.mem_consumption.Attach(consumptionModel);
                            db.Entry(consumptionModel).State = System.Data.Entity.EntityState.Modified;
                        }
                        // The commit comes before the upload and the operation record, so a
                        // failure after this point still leaves the deduction stored; the catch
                        // then skips the Rollback call.
                        int result = db.SaveChanges();
                        dcTransaction.Commit();
                        if (result > 0)
                        {
                            flag = true;
                            // 上传记时记录
                            WebServiceManager.Instance.UpdateBossMemberProfileTime(sYvlyCDo7L.pk);

                            // Rereads the member's items after the commit and lists only those
                            // with a positive pledge price and time left.
                            List<mem_items_time_data> list = MemberProfileManager.Instance.GetMemModelListItemsTimeData(((mem_data)e).v_no).Where(i => i.f_pledge_price.HasValue && i.f_pledge_price.Value > 0 && i.i_total_time > 0).ToList();
                            foreach (mem_items_time_data lis in list)
                            {
                                RechargeTimeItemModel rtItemModel2 = new RechargeTimeItemModel();
                                rtItemModel2.ItemName = lis.v_good_name;
                                rtItemModel2.ItemTotalTime = (lis.i_total_time).Value;
                                kHUlF351jM.MemRemainingModelList.Add(rtItemModel2);
                            }
                            if (!string.IsNullOrEmpty(timeRecordContent))
                            {
                                // The prefix is added before truncation, so the 250-character
                                // limit applies to the prefixed text.
                                timeRecordContent = "计时消费" + timeRecordContent;
                                if (timeRecordContent != null && timeRecordContent.Length > 250)
                                {
                                    timeRecordContent = timeRecordContent.Substring(0, 250);
                                }
                                // 增加计次操作记录
                                addMemberOperatorTimeRecord(((mem_data)e), db, 0, timeRecordContent, 0, 0, 0, itemtotalTimeCount);
                                db.SaveChanges();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Once flag is set, an exception from the upload or the operation record
                        // is swallowed and the method still returns true.
                        if (!flag) dcTransaction.Rollback();

                    }
                }
            }
            return flag;
        }
        #endregion
        #region 会员计时
        /// <summary>
        /// Returns true without any web call unless uploading is allowed and the member service is
        /// in use; otherwise returns the web service result, logging the message when it is false.
        /// pastDdNo is passed through unchanged.
        /// </summary>
        public static bool IsUpdateMemberProfileTime(mem_data zlModel, mem_recharge_time_record memRechargeTimeRecordModel,
       List<mem_recharge_time_detail_record> detailModelList, int timeCount, string pastDdNo = "")
        {
            bool IsSuccess = true;
            if (WebServiceManager.Instance.isAllowUpload() && WebServiceManager.Instance.GetUseMember())
            {
                string message = "";
                IsSuccess = WebServiceManager.Instance.UpdateMemberProfileTime(zlModel, memRechargeTimeRecordModel, detailModelList, timeCount, ref message, pastDdNo);
                if (IsSuccess == false)
                {
                    LogHelper.WriteDebugLog(typeof(AccessGateOperation), "会员计时分消费-主表 webservice 异常" + message);
                }
            }
            return IsSuccess;
        }
        #endregion
    }
}
