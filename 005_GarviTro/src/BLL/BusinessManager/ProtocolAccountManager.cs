/*
 * Reads and writes the protocol-account tables (mem_protocol_info, mem_protocol_prepaid,
 * mem_protocol_bill, mem_protocol_bill_settle and its items) and keeps each owner's running debt
 * in step with the bills. Every method opens its own zenraren_vip_proEntitiesConn, does one unit
 * of work and disposes it, so no context or tracked entity is shared between calls. Entities go
 * out detached, and changes come back through the Update methods, which attach them to a fresh
 * context. The bill methods join these pieces: adding a bill raises the owner's debt before the
 * bill is inserted, and the DeleteXYDD overloads lower it through GiveBackBillDebt before removing
 * the bill.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using GarviTro;
using GarviTro.BLL.Login;
using GarviTro.BLL.MemberManagement;

namespace GarviTro.BLL.BusinessManager
{
    public class ProtocolAccountManager
    {
        static ProtocolAccountManager()
        {

        }
        /// <summary>
        /// Built once by the type initializer and reached only through Instance. The class holds no
        /// other fields, so all per-call state lives in each method's own context.
        /// </summary>
        private static  ProtocolAccountManager instance = new ProtocolAccountManager();
        public static  ProtocolAccountManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ProtocolAccountManager.instance;
            }
        }
        #region mem_protocol_info
        //判断duan位是否已经存在 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool ExistsDW(int pk)
        {
            var flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault loads the whole matching row only to test it for null. A pk with
                // no row gives false, and a database error propagates instead of returning false.
                if (db.mem_protocol_info.FirstOrDefault(p => p.pk == pk) != null)
                {
                    flag = true;
                }
            }
            return flag;
        }
        //添加断位
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool AddDW(mem_protocol_info model)
        {
            var flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.mem_protocol_info.Add(model);
                // SaveChanges returns the number of rows written, so one inserted row gives true.
                // A failed insert throws rather than returning false.
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        //修改断位
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool UpdateDW(mem_protocol_info model)
        {
            if (null == model)
                return false;
            var flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entry Modified makes EF write every mapped column
                // from the model, not only the changed ones. The model must therefore carry all
                // current values, such as one read with GetDWModel and then edited.
                db.mem_protocol_info.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        //删除断位信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool DeleteDW(int pk)
        {
            var flag = false;
            mem_protocol_info model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                model = db.mem_protocol_info.FirstOrDefault(p => p.pk == pk);
                // Returning inside the using block still disposes the context. A missing pk leaves
                // the table untouched and gives false.
                if (null == model)
                    return false;

                db.mem_protocol_info.Remove(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        //获取短期
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  mem_protocol_info GetDWModel(int pk)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The context is disposed on return, so the caller gets the row as read. Edits to
                // it reach the database only when it is passed back to UpdateDW.
                return db.mem_protocol_info.Where(p => p.pk == pk).FirstOrDefault();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  List<mem_protocol_info> GetDWModelList()
        {
            List<mem_protocol_info> lstData = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Loads every row with no filter or ordering.
                lstData = db.mem_protocol_info.ToList();
            }
            return lstData;
        }
        #endregion
        #region mem_protocol_prepaid
        //预存卡
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool ExistsYCK(int pk)
        {
            var flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Same pattern as ExistsDW, applied to mem_protocol_prepaid.
                if (db.mem_protocol_prepaid.FirstOrDefault(p => p.pk == pk) != null)
                {
                    flag = true;
                }
            }
            return flag;
        }
        //添加协议账户预存卡
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool AddYCK(mem_protocol_prepaid model)
        {
            var flag = false;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.mem_protocol_prepaid.Add(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        //修改协议账户预存卡
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool UpdateYCK(mem_protocol_prepaid model)
        {
            if (null == model)
                return false;
            var flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Same full-row overwrite as UpdateDW, so the model needs all of its current
                // column values.
                db.mem_protocol_prepaid.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        //删除协议账户预存卡
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool DeleteYCK(int pk)
        {
            var flag = false;
            mem_protocol_prepaid model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // A pk with no row skips the remove and leaves flag false.
                model =db.mem_protocol_prepaid.FirstOrDefault(p => p.pk == pk);
                if (model != null)
                {
                    db.mem_protocol_prepaid.Remove(model);
                    flag = db.SaveChanges() > 0;
                }
            }
            return flag;
        }
        //获取协议账户预存卡
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  mem_protocol_prepaid GetYCKModel(int pk)
        {
            mem_protocol_prepaid model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                model = db.mem_protocol_prepaid.FirstOrDefault(p => p.pk == pk);
            }
            return model;
        }
        //根据duan 查询所有类型
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  List<mem_protocol_prepaid> GetYCKModelList(int p_pk)
        {
            List<mem_protocol_prepaid> model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Matches rows on p_pk. ToList gives an empty list, never null, when nothing
                // matches.
                model = db.mem_protocol_prepaid.Where(p => p.p_pk == p_pk).ToList();
            }
            return model;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  List<mem_protocol_prepaid> GetYCKDateTimeModel(DateTime start, DateTime end)
        {
            List<mem_protocol_prepaid> model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are exclusive, so a row created exactly at start or at end is left
                // out. The bill queries below use >= and <= instead.
                model = db.mem_protocol_prepaid.Where(p =>p.t_create > start && p.t_create < end).ToList();
            }
            return model;
        }
        #endregion
        #region mem_protocol_bill

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool AddXYDD(mem_protocol_bill model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Inserts the bill as given and touches no debt balance. The overload below does
                // the debt bookkeeping and then calls this one.
                db.mem_protocol_bill.Add(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        /// <summary>
        /// Builds a bill for order dd_no and raises the owner's debt by shouldPayMoney before
        /// inserting it. The debt update is saved through its own context first, so a failed insert
        /// leaves the raised debt in place. Example: a mem_protocol_info with f_qk_money 200 and a
        /// bill of 50 is saved at 250, and deleting the bill later through DeleteXYDD brings it
        /// back to 200.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool AddXYDD(string dd_no, int f_pk, SettleEnum settleType, decimal shouldPayMoney,string gzusname = "",string remark = "")
        {
            mem_protocol_bill model = new mem_protocol_bill();
            model.f_dd_money = shouldPayMoney;
            model.f_pk = f_pk;

            // i_gztype records which table f_pk refers to: 0 for a mem_protocol_info pk when
            // settleType is UnitSettle, and 1 for a mem_data pk otherwise. GiveBackBillDebt and
            // the listing queries branch on this value.
            model.i_gztype = 1;
            if (settleType == SettleEnum.UnitSettle)
            {
                model.i_gztype = 0;
                mem_protocol_info infoModel = GetDWModel(f_pk);
                // If no row is found, the caller's gzusname stays and no debt changes, but the
                // bill is still inserted.
                if (infoModel != null)
                {
                    gzusname = "短位协议:" + infoModel.v_name + " 挂账";

                    model.f_xy_money = shouldPayMoney;
                    infoModel.f_qk_money = infoModel.f_qk_money + shouldPayMoney;

                    this.UpdateDW(infoModel);
                }
            }
            else
            {
                // Member debt is read and written through MemberProfileManager, outside this
                // class's contexts.
                mem_data memModel = MemberProfileManager.Instance.getZLModel(f_pk);
                if (memModel != null)
                {
                    gzusname = "协议账户:" + memModel.v_name + " 挂账";
                    memModel.f_current_qk_money = memModel.f_current_qk_money + shouldPayMoney;
                    MemberProfileManager.Instance.UpdateMemMoney(memModel);
                }
            }
            // i_status starts at 0, the value that GetProtocolModelListByType and the member
            // listings filter on.
            model.i_dd_pk = 1;
            model.i_operate_pk = LoginManager.Instance.getLoginerUserPK();
            model.i_status = 0;
            model.t_create = DateTime.Now;
            model.v_ddno = dd_no;
            model.v_operate = LoginManager.Instance.getLoginerUserName();
            model.v_gzuname = gzusname;
            // Every bill stores the full shouldPayMoney as f_xy_money, and GiveBackBillDebt later
            // subtracts exactly this amount.
            model.f_xy_money = shouldPayMoney;
            model.v_remark = remark;
            return this.AddXYDD(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool UpdateXYDD(mem_protocol_bill model)
        {
            if (null == model)
                return false;
            var flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Overwrites the whole bill row but leaves the owner's debt alone. Changing
                // f_xy_money here does not move f_qk_money or f_current_qk_money.
                db.mem_protocol_bill.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool DeleteXYDD(int pk)
        {
            var flag = false;
            mem_protocol_bill model = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                model = db.mem_protocol_bill.FirstOrDefault(p => p.pk == pk);
                if (model != null)
                {
                    // The debt is given back before the bill is removed. A pk with no bill returns
                    // false with nothing changed.
                    GiveBackBillDebt(model);

                    db.mem_protocol_bill.Remove(model);
                    flag = db.SaveChanges() > 0;
                }
            }
            return flag;
        }

        /// <summary>
        /// Takes the bill's f_xy_money off its owner's debt. A bill with a null f_pk throws when
        /// .Value is read.
        /// </summary>
        private void GiveBackBillDebt(mem_protocol_bill model)
        {
            // Type 0 means f_pk is a mem_protocol_info pk. Any other value is treated as a
            // mem_data pk.
            if (model.i_gztype == 0)
            {
                mem_protocol_info value = this.GetDWModel(model.f_pk.Value);
                if (value != null)
                {
                    // Example: f_qk_money 250 minus a bill's f_xy_money 50 leaves 200. If the
                    // owner row no longer exists, nothing is given back.
                    value.f_qk_money = value.f_qk_money - model.f_xy_money;

                    // UpdateDW saves through its own context, so the debt change is committed
                    // even if removing the bill afterwards fails.
                    this.UpdateDW(value);
                }
            }
            else
            {
                var value = MemberProfileManager.Instance.getZLModel(model.f_pk.Value);
                if (value != null)
                {
                    // Member debt is lowered by the same amount that AddXYDD added to
                    // f_current_qk_money.
                    value.f_current_qk_money = value.f_current_qk_money - model.f_xy_money;
                    MemberProfileManager.Instance.UpdateMemMoney(value);
                }
            }
        }

        /// <summary>
        /// Removes the bill row only, without giving back any debt, unlike DeleteXYDD(int).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool billDeleteXYDD(int pk)
        {
            var flag = false;
            mem_protocol_bill model = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                model = db.mem_protocol_bill.FirstOrDefault(p => p.pk == pk);
                if (model != null)
                {
                    db.mem_protocol_bill.Remove(model);
                    flag = db.SaveChanges() > 0;
                }
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  mem_protocol_bill GetXYDDModel(int pk)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                return db.mem_protocol_bill.Where(p => p.pk == pk).FirstOrDefault();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  mem_protocol_bill GetXYDDModel(string ddno)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Several bills can share one v_ddno, as DeleteXYDD(string) handles, and with no
                // ordering any one of them may come back.
                return db.mem_protocol_bill.Where(p => p.v_ddno == ddno).FirstOrDefault();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  List<mem_protocol_bill> GetXYDDModelList(int f_pk)
        {
            List<mem_protocol_bill> lstData = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                lstData = db.mem_protocol_bill.Where(p => p.f_pk == f_pk).ToList();
            }
            return lstData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  List<mem_protocol_bill> GetProtocolModelListByType(int f_pk, int gz_type)
        {
            List<mem_protocol_bill> lstData = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Keeps only the owner's bills with i_status 0 and the given i_gztype. Since f_pk
                // means different tables per type, gz_type picks the right owner table.
                lstData = db.mem_protocol_bill.Where(p => p.f_pk == f_pk && p.i_status == 0 && p.i_gztype == gz_type).ToList();
            }
            return lstData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  List<mem_protocol_bill_settle> GetProtocolModelList(int f_pk,DateTime start,DateTime end, int gz_type)
        {
            List<mem_protocol_bill_settle> lstData = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // A negative f_pk, e.g. -1, returns every settle row in the range and ignores both
                // f_pk and gz_type. Bounds are inclusive at both ends.
                if (f_pk < 0)
                {
                    lstData = db.mem_protocol_bill_settle.Where(p => p.t_create >= start && p.t_create <= end).ToList();
                }
                else
                {
                    lstData = db.mem_protocol_bill_settle.Where(p => p.i_f_pk == f_pk && p.i_settletype == gz_type && p.t_create >= start && p.t_create <= end).ToList();
                }
            }
            return lstData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  List<mem_protocol_bill> GetXYDDModelList(int i_settle,DateTime dtstart,DateTime dtend)
        {
            List<mem_protocol_bill> lstData = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {

                // An i_settle of -1 means any status, and any other value must equal i_status
                // exactly. Example: 0 returns only bills still at their starting status.
                if (i_settle == -1)
                {
                    lstData = db.mem_protocol_bill.Where(p => p.t_create >= dtstart && p.t_create <= dtend).ToList();
                }
                else
                {
                    lstData = db.mem_protocol_bill.Where(p => p.t_create >= dtstart && p.t_create <= dtend && p.i_status == i_settle).ToList();
                }
            }
            return lstData;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public  List<mem_protocol_bill> GetXYDDModelListByProtocolPK(int i_settle,int mem_pk, DateTime dtstart,DateTime dtend)
        {
            List<mem_protocol_bill> lstData = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {

                if (i_settle == -1)
                {
                    // Like the overload above but also narrowed to one f_pk. i_gztype is not
                    // filtered here.
                    lstData = db.mem_protocol_bill.Where(p => p.t_create >= dtstart && p.t_create <= dtend && p.f_pk == mem_pk).ToList();
                }
                else
                {
                    lstData = db.mem_protocol_bill.Where(p => p.t_create >= dtstart && p.t_create <= dtend && p.i_status == i_settle && p.f_pk == mem_pk).ToList();
                }
            }
            return lstData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  List<bill_order_item> GetOrderListByDate(DateTime dtstart, DateTime dtend)
        {
            List<bill_order_item> lstData = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Reads order items from bill_order_item, with inclusive bounds on t_create_time.
                lstData = db.bill_order_item.Where(p => p.t_create_time >= dtstart && p.t_create_time <= dtend).ToList();
            }
            return lstData;
        }


        /// <summary>
        /// 挂账后取消单据
        /// </summary>
        /// <param name="ddNo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  void DeleteXYDD(string ddNo)
        {
            List<mem_protocol_bill> lst = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Every bill with this order number is handled, not just the first.
                lst = db.mem_protocol_bill.Where(p => p.v_ddno == ddNo).ToList();
                if(lst != null)
                {
                    foreach (var model in lst)
                    {
                        // Bills without an f_pk skip GiveBackBillDebt, which would throw on them,
                        // and are removed with no debt change.
                        if (model.f_pk.HasValue)
                        {
                            GiveBackBillDebt(model);
                        }
                        db.mem_protocol_bill.Remove(model);
                    }
                    // All removals are written in one SaveChanges, while each debt give-back has
                    // already been saved through its own context. The result is not returned, so
                    // callers cannot tell how many bills went.
                    db.SaveChanges();
                }
    
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  mem_protocol_bill GetGuaZhangBill(string v_dd)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Same lookup as GetXYDDModel(string).
                return db.mem_protocol_bill.Where(p => p.v_ddno == v_dd).FirstOrDefault();
            }
        }
        #endregion
        #region mem_protocol_bill_settle
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool AddDDJS(mem_protocol_bill_settle model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Inserts a settle record. Nothing here changes bills or debt balances.
                db.mem_protocol_bill_settle.Add(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool UpdateDDJS(mem_protocol_bill_settle model)
        {
            if (null == model)
                return false;
            var flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Full-row overwrite, as in UpdateDW.
                db.mem_protocol_bill_settle.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool DeleteDDJS(int pk)
        {
            var flag = false;
            mem_protocol_bill_settle model = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                model = db.mem_protocol_bill_settle.FirstOrDefault(p => p.pk == pk);
                if (model != null)
                {
                    // Removes only the settle row, and any items tied to it are left alone.
                    db.mem_protocol_bill_settle.Remove(model);
                    flag = db.SaveChanges() > 0;
                }
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  mem_protocol_bill_settle GetDDJSModel(int pk)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                return db.mem_protocol_bill_settle.Where(p => p.pk == pk).FirstOrDefault();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  mem_protocol_bill_settle GetDDJSModel(string js_no)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Looks up a settle record by its settle number. Null when none matches.
                return db.mem_protocol_bill_settle.Where(p => p.v_settleno == js_no).FirstOrDefault();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  mem_protocol_bill_settle GetDDJSModelByFPK(int pk,int settletype)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Takes the most recent settle record by t_create for this i_f_pk and
                // i_settletype, or null when there is none.
                return db.mem_protocol_bill_settle.OrderByDescending(t=>t.t_create).Where(p => p.i_f_pk == pk && p.i_settletype == settletype).FirstOrDefault();
            }
        }
        #endregion
        #region mem_protocol_bill_settle_item
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool ExistsDDJSMX(int pk)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool AddDDJSMX(mem_protocol_bill_settle_item model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Inserts one settle item row.
                db.mem_protocol_bill_settle_item.Add(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool UpdateDDJSMX(mem_protocol_bill_settle_item model)
        {
            if (null == model)
                return false;
            var flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Full-row overwrite, as in UpdateDW.
                db.mem_protocol_bill_settle_item.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool DeleteDDJSMX(int pk)
        {
            var flag = false;
            mem_protocol_bill_settle_item model = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // A pk with no row leaves flag false.
                model = db.mem_protocol_bill_settle_item.FirstOrDefault(p => p.pk == pk);
                if (model != null)
                {
                    db.mem_protocol_bill_settle_item.Remove(model);
                    flag = db.SaveChanges() > 0;
                }
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  mem_protocol_bill_settle_item GetDDJSMXModel(int pk)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Looks up one settle item by pk, or null.
                return db.mem_protocol_bill_settle_item.Where(p => p.pk == pk).FirstOrDefault();
            }
        }
        #endregion

        /// <summary>
        /// Finds members with at least one type-1 bill still at status 0. It loads those bills,
        /// keeps one per f_pk, and builds a " pk in (...)" filter that is passed to
        /// MemberProfileManager.getZLList. Example: bills with f_pk 3, 3 and 7 become " pk in
        /// (3,7)".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  List<mem_data> getMemberListGuaZhang()
        {
            List<mem_data> lstMem = new List<mem_data>();

            StringBuilder sbWhere = new StringBuilder();
            sbWhere.Append(" pk in ");
            sbWhere.Append("(");

            List<mem_protocol_bill> lstModels = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Only type-1 bills are taken, so every f_pk here is a mem_data pk.
                lstModels = db.mem_protocol_bill.Where(p => p.i_status == 0 && p.i_gztype == 1).ToList();
            }

            // GroupBy keeps the first bill of each f_pk, so each owner appears once in the filter.
            lstModels = lstModels.GroupBy(dd => dd.f_pk).Select(t => t.FirstOrDefault()).ToList();

            if (lstModels != null && lstModels.Count > 0)
            {
                // The text built above is discarded and rebuilt here. With no matching bills,
                // getZLList is never called and an empty list is returned.
                sbWhere.Clear();
                sbWhere.Append(" pk in (");
                foreach (var model in lstModels)
                {
                    sbWhere.Append(model.f_pk);
                    // The comparison is by reference, and after grouping each bill is a distinct
                    // object, so only the final element gets no trailing comma.
                    if (model != lstModels.LastOrDefault())
                    {
                        sbWhere.Append(",");
                    }
                }
                sbWhere.Append(")");

                lstMem = MemberProfileManager.Instance.getZLList(sbWhere.ToString());
            }
            return lstMem;
        }


        /// <summary>
        /// Does the same job in one SQL subquery, keeping only bills of type 1 so that only
        /// member pks are matched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  List<mem_data> GetMemberListForHasGuaZhang()
        {
            StringBuilder sbWhere = new StringBuilder();
            // No bills are loaded into memory. The database applies the filter when getZLList
            // runs.
            sbWhere.Append(" pk in (select  f_pk from mem_protocol_bill where i_status = 0 and i_gztype = 1) ");

            return MemberProfileManager.Instance.getZLList(sbWhere.ToString());
        }
    }
}
