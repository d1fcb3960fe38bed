/*
 * Records the count-based (times) deductions that a member's checkout uses up, and holds small
 * checkout helpers around that work. orderBillsDeductionTimes first deletes any time-recharge
 * records already stored for the current bill number. It then matches each eligible cart line to
 * one of the member's item-time balances and adjusts those balances. Finally it writes a header
 * record, one detail record per line, logs, a member operation record and a remote notification.
 * It uses InsertNewMemData to get a saved consumption row whose key the detail records point to.
 * The other methods build a refund order line, write log text on a background task, and stop paid
 * work for the staff on a prestore item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;
using QuaviNex.Common;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.SchedulingManager;
using ElmeVia.Modules.WebManager;
using GarviTro;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        #region 继续消费扣次
        /// <summary>
        /// 扣次商品处理
        /// </summary>
        /// <param name="db"></param>
        /// <param name="result"></param>
        public bool orderBillsDeductionTimes(GarviTro.zenraren_vip_proEntitiesConn db, ref Dictionary<string, object> result)
        {
            // Only non-collective lines whose product type is 0 or 2 take part; all other lines
            // are ignored here.
            var itemsBefore = ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList.Where(x => x != null && x.CurrentCommodityIsCollective == false && (x.SelectAllProductInfo.Type == 0 || x.SelectAllProductInfo.Type == 2)).ToList();
            // With nothing eligible, no earlier records for the bill are removed and nothing is
            // written; the method still reports success.
            if (itemsBefore == null || itemsBefore.Count == 0) { return true; }
            // Earlier deduction records for this bill are deleted before anything new is written.
            // Each header's details are deleted and saved before the headers themselves.
            if (OrderBillManager.CurrentBillsNo != null)
            {
                var mrtList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetTimeRechargeModelListByDdno(OrderBillManager.CurrentBillsNo);
                if (mrtList != null && mrtList.Count > 0)
                {
                    foreach (var mrtListin in mrtList)
                    {
                        var detali = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(mrtListin.pk);
                        if (detali != null && detali.Count > 0)
                        {
                            db.BulkDelete(detali);
                            db.SaveChanges();
                        }
                    }
                    db.BulkDelete(mrtList);
                    db.SaveChanges();
                }
            }
            // Without a selected member there are no balances to draw from, yet the earlier
            // records for the bill have already been removed above.
            if (MemberManager.MemberManager.MemberData == null) { return true; }
            var json = new Dictionary<string, object>();
            var v_mem_no = VeltaVia.Modules.MemberManager.MemberManager.MemberData.v_no;

            var mem_items_time_list = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemModelListItemsTimeData(v_mem_no);

            // Keyed by balance pk, so a balance hit by several lines is written back once at the
            // end. It holds the same object instances as mem_items_time_list, so their accumulated
            // changes are what get saved.
            Dictionary<int, mem_items_time_data> item_time_list = new Dictionary<int, mem_items_time_data>();
            List<GarviTro.mem_recharge_time_detail_record> mrt_detail = new List<GarviTro.mem_recharge_time_detail_record>();
            GarviTro.mem_recharge_time_record mrt = null;
            // Accumulates the operation text that is logged and stored on the member operation
            // record.
            string uompLPOTibx = "";
            // Running sum of the quantities of all matched lines. The persisting branch below runs
            // only when this sum ends negative, so deductions arrive as negative quantities.
            int shuliang = 0;
            // Never assigned before the check further down, so every persisting run creates a new
            // consumption row.
            mem_consumption xf = null;
            foreach (var item in itemsBefore)
            {
                if (item == null || item.SelectAllProductInfo == null) { continue; }
                // Only consumption states 1 and 3 draw from a balance.
                if (item.ccsumstatic != 1 && item.ccsumstatic != 3) { continue; }
                mem_items_time_data mint = null;
                switch (item.SelectAllProductInfo.Type)
                {
                    // For type 0, state 1 matches the balance for this exact product number, while
                    // state 3 takes the first balance of type 1. Type 2 lines take the first
                    // balance of type 2.
                    case 0:
                        if (item.ccsumstatic == 1)
                        {
                            mint = mem_items_time_list.FirstOrDefault(x => x.v_good_no == item.SelectAllProductInfo.No);
                        }
                        else
                        {
                            mint = mem_items_time_list.FirstOrDefault(x => x.i_type == 1);
                        }
                        break;
                    case 1:
                        mint = mem_items_time_list.FirstOrDefault(x => x.pk == item.Pk && x.GoodPackageDetailPk == item.PackageDetailPk);
                        break;
                    case 2:
                        mint = mem_items_time_list.FirstOrDefault(x => x.i_type == 2);
                        break;
                }
                // Lines with no matching balance are skipped and leave no record.
                if (mint == null) { continue; }
                shuliang += Convert.ToInt32(item.Quantity);
                mem_items_time_data item_time = mint;
                // Changes the balance object in place. With quantities -1 and -2 on the same
                // balance of 10, it drops to 9 and then 7, and shuliang becomes -3.
                item_time.i_total_time = item_time.i_total_time + Convert.ToInt32(item.Quantity);
                if (item_time_list.ContainsKey(mint.pk))
                {
                    item_time_list[mint.pk] = mint;
                }
                else
                {
                    item_time_list.Add(mint.pk, mint);
                }
                // The header record is created once, from the first matched line, and carries
                // member, operator, bill and shift data.
                if (mrt == null)
                {
                    mrt = new mem_recharge_time_record();
                    mrt.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
                    mrt.i_type = 1;
                    mrt.t_pay_time = System.DateTime.Now;
                    mrt.v_card_no = MemberManager.MemberManager.MemberData.v_card_no;
                    mrt.v_hy_lx_name = MemberManager.MemberManager.MemberData.v_hy_lx_name;
                    mrt.v_hy_lx_no = MemberManager.MemberManager.MemberData.v_hy_lx_no;
                    mrt.v_hy_name = MemberManager.MemberManager.MemberData.v_name;
                    mrt.v_hy_no = MemberManager.MemberManager.MemberData.v_no;
                    mrt.v_dd_no = OrderBillManager.CurrentBillsNo;
                    // The shift fields stay unset when there is no current shift.
                    emp_shift shift = StaticVariables.PublicVariables.CurrentShiftModel;
                    if (shift != null)
                    {
                        mrt.i_jb_pk = shift.pk;
                        mrt.v_jb_name = shift.v_jiaoban_name;
                    }

                }
                GarviTro.mem_recharge_time_detail_record mertd = new GarviTro.mem_recharge_time_detail_record();
                mertd.v_good_no = mint.v_good_no;
                mertd.i_good_pk = item.Pk;
                mertd.i_good_time = Convert.ToInt32(item.Quantity);
                mertd.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
                mertd.t_create_time = System.DateTime.Now;
                mertd.v_card_no = MemberManager.MemberManager.MemberData.v_card_no;
                mertd.v_good_name = item.Name;
                mertd.v_hy_no = MemberManager.MemberManager.MemberData.v_no;
                mertd.v_mem_name = MemberManager.MemberManager.MemberData.v_name;
                mertd.v_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
                mertd.i_type = mint.i_type;
                mertd.i_operation_type = 1;
                // mrt has not been saved yet at this point; this key is set again after the header
                // is saved below.
                mertd.i_correlate_pk = mrt.pk;
                // Snapshots the balance after this line, so in the example above two lines on the
                // same balance record 9 and then 7.
                mertd.i_now_total_time = mint.i_total_time;
                mrt_detail.Add(mertd);
                uompLPOTibx += "【次数消费】" + item.Name + " 消费:" + Convert.ToInt32(item.Quantity) + "  ";
                // The balance, plus the coupon name for type 2, is added to the text only while
                // the running sum is negative.
                if (shuliang < 0)
                {
                    if (mint.i_type == 2)
                    {
                        uompLPOTibx += " 优惠券:" + mint.v_good_name;
                    }
                    uompLPOTibx += " 余额:" + mint.i_total_time + " ";
                }
            }
            // All database writes below happen only for a net negative quantity. A zero or
            // positive total writes nothing and returns true.
            if (shuliang < 0)
            {
                mem_data MemberData = MemberManager.MemberManager.MemberData;
                // The member's in-memory total is adjusted by the net sum, for example 20 + (-3) =
                // 17, and is later copied to the stored row.
                MemberData.i_total_time = MemberData.i_total_time + shuliang;
                json.Add("i_true_total_time", shuliang);
                List<Dictionary<string, object>> jsonList = new List<Dictionary<string, object>>();
                foreach (var item in mrt_detail)
                {
                    Dictionary<string, object> jsondd = new Dictionary<string, object>();
                    jsondd.Add("i_type", item.i_type);
                    jsondd.Add("v_good_no", item.v_good_no);
                    jsondd.Add("v_good_name", item.v_good_name);
                    jsondd.Add("v_good_type_name", item.v_good_type_name);
                    jsondd.Add("i_good_time", item.i_good_time);
                    jsondd.Add("f_modify_price", item.f_modify_price.Value.ToString("f2"));
                    jsondd.Add("v_mark", item.v_mark);
                    jsondd.Add("f_money", item.f_money.Value.ToString("f2"));
                    jsonList.Add(jsondd);
                }
                json.Add("mrt_detail_list", jsonList);
                Dictionary<string, object> jsontx = new Dictionary<string, object>();
                jsontx.Add("i_pay_kind", mrt.i_pay_kind);
                jsontx.Add("v_pay_kind_name", mrt.v_pay_kind_name);
                jsontx.Add("f_pay_money", mrt.f_pay_money.Value.ToString("f2"));
                jsontx.Add("f_money", mrt.f_money.Value.ToString("f2"));
                jsontx.Add("i_revocation_type", mrt.i_revocation_type);
                jsontx.Add("v_dd_no", mrt.v_dd_no);
                jsontx.Add("i_tzx_status", mrt.i_zenraren_status);
                if (!mrt.t_pay_time.HasValue)
                {
                    mrt.t_pay_time = DateTime.Now;
                }
                jsontx.Add("t_pay_time", ToolsFunction.timeToTimeStampForMilliseconds(mrt.t_pay_time.Value));
                jsontx.Add("v_mark", mrt.v_mark);
                jsontx.Add("i_type", mrt.i_type);
                json.Add("mrt", jsontx);
                // Dictionary.Add throws if the caller's result already holds a TimeTable entry.
                result.Add("TimeTable", json);
                if (xf == null)
                {
                    // The row is saved immediately, so its key exists for the detail rows.
                    xf = InsertNewMemData(VeltaVia.Modules.MemberManager.MemberManager.MemberData, db);
                }
                // Only the total-time column is flagged as changed on the stored member row. If
                // that row is not found, the stored total is left as it is.
                var xxq = db.mem_data.Find(MemberManager.MemberManager.MemberData.pk);
                if (xxq != null)
                {
                    xxq.i_total_time = MemberManager.MemberManager.MemberData.i_total_time;
                    db.Entry(xxq).Property(x => x.i_total_time).IsModified = true;
                }
                db.mem_recharge_time_record.Add(mrt);
                // The header must be saved before the details so that mrt.pk holds the stored key
                // the details point to.
                db.SaveChanges();
                foreach (var item in mrt_detail)
                {
                    if (xf != null)
                    {
                        item.i_package_pk = xf.pk;
                    }
                    item.i_correlate_pk = mrt.pk;
                    db.mem_recharge_time_detail_record.Add(item);
                    // Each detail row is saved and logged one at a time.
                    db.SaveChanges();
                    var v_detail_type = $"操作人:{VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name}({VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no}) 单号:{mrt.v_dd_no} 操作描述:时间变更:会员[{mrt.v_hy_name}({mrt.v_hy_no})],修改时间[{item.v_good_name}{item.i_good_time}]";
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("操作日志", v_detail_type);
                    // Sets the shared isSend flag once any detail has been written.
                    isSend = true;
                }
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("操作日志", uompLPOTibx);
                if (!string.IsNullOrEmpty(uompLPOTibx))
                {
                    // The member operation record gets at most the first 250 characters; the full
                    // text was already logged above.
                    if (uompLPOTibx != null && uompLPOTibx.Length > 250)
                    {
                        uompLPOTibx = uompLPOTibx.Substring(0, 250);
                    }
                    // czTime receives the negative sum, for example -3.
                    VeltaVia.Modules.MemberManager.MemberManager.Instance.addMemberOperatorRecord(VeltaVia.Modules.MemberManager.MemberManager.MemberData, GarviTro.BLL.MemberManagement.MemberProfileManager.MemberOperationType.MemberOperationTypeConsume, doDB: db, v_mark: uompLPOTibx, czTime: shuliang);
                }
                // Each touched balance is attached and marked fully modified, so all its columns,
                // including the new i_total_time, are written.
                foreach (var item in item_time_list)
                {
                    db.mem_items_time_data.Attach(item.Value);
                    db.Entry(item.Value).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                }
                // The remote update receives the saved header key.
                WebServiceManager.Instance.UpdateBossMemberProfileTime(mrt.pk);
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Fills the passed item in place as a refund line, with type name 商品退款 and goods type -1,
        /// and returns the same instance. The purchase price is 0, so gross profit is the full list
        /// price, while the total uses the discounted price.
        /// </summary>
        private GarviTro.bill_order_item createChargingOrderItemToOrderBillItem(GarviTro.bill_order_item item, SellProductInfoModel CommodityList)
        {
            item.v_bill_no = OrderBillManager.CurrentBillsNo;
            item.v_goods_name = CommodityList.Name;
            item.v_type_name = "商品退款";
            item.f_price = CommodityList.Price;
            item.f_total_money = CommodityList.AfterDiscountPrice;
            item.i_goods_type = -1;
            item.t_create_time = System.DateTime.Now;
            item.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            item.v_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
            item.i_order_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
            item.i_order_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            item.f_purchase_price = 0;
            item.f_gross_profit = CommodityList.Price;
            return item;
        }

        /// <summary>
        /// 把介绍文字写入日志文件
        /// </summary>
        private Task NoForucLogg(string jieshao)
        {
            // Runs the info-log write on the thread pool, tagged with the runtime type of this
            // instance.
            return Task.Run(() => QuaviNex.Log.LogHelper.WriteInfoLog(GetType(), jieshao));
        }

        void RunIntroductionTask(string jieshao)
        {
            // Fire and forget: the caller does not wait, and the task returned by StartNew is
            // discarded.
            Task.Factory.StartNew(async () =>
            {
                await NoForucLogg(jieshao);
            });

        }

        /// <summary>
        /// Stops paid work (停有薪) for the staff tied to a prestore item, in two passes over the same
        /// list. The first pass stamps each record with the current time and the item key; the
        /// second repeats the call with its first flag set to true.
        /// </summary>
        void StopPrestoreItemEmployeesWork(GarviTro.bill_prestore_item prestore_item)
        {
            // Any exception is swallowed, so the caller gets no sign of failure.
            try
            {
                List<emp_staff_info> ssd = null;
                ssd = ItemsComManager.tuiPrestoreEmployee(prestore_item);
                if (ssd != null && ssd.Count > 0)
                {
                    foreach (var item in ssd)
                    {
                        item.t_alone_time = DateTime.Now;
                        item.v_prestore_item_key = prestore_item.v_dishes_key;
                        SchedulingWorkManager.EditWorkInfo(item, StaffClockType.停有薪, false, true, false);
                        Task.Delay(500);
                    }
                }
                foreach (var item in ssd)
                {
                    SchedulingWorkManager.EditWorkInfo(item, StaffClockType.停有薪, true, true, false);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Creates and saves a consumption row for the member with every money field at 0 and
        /// consume type 1, copying the member's identity fields and the current operator. Saving
        /// here makes its key available to the caller.
        /// </summary>
        mem_consumption InsertNewMemData(mem_data ss, zenraren_vip_proEntitiesConn doDB)
        {
            GarviTro.mem_consumption memConsumption_nouse = new GarviTro.mem_consumption
            {
                v_hy_lx_name = ss.v_hy_lx_name,
                v_hy_lx_no = ss.v_hy_lx_no,
                v_hy_name = ss.v_name,
                v_hy_no = ss.v_no,
                v_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name,
                i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk,
                f_sc_money = 0,
                f_total_money = 0,
                f_xiaofei_money = 0,
                f_zs_money = 0,
                f_bc_qk_money = 0,
                t_create_time = System.DateTime.Now,
                v_card_no = ss.v_card_no,
                v_mobile = ss.v_mobile,
                i_hy_cp_pc = ss.i_hy_cp_pc,
                i_consume_type = 1,
            };
            doDB.mem_consumption.Add(memConsumption_nouse);
            doDB.SaveChanges();
            return memConsumption_nouse;
        }

    }
}
