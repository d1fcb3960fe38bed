/*
 * Stores and reads shift payment records through Entity Framework, and opens a shift record for a
 * user account. Each method creates its own context and disposes it before returning, so any
 * entity it hands back is no longer tracked. Updates attach a detached entity passed in by the
 * caller, while deletes first load the row by key. saveJiaoBanData inserts a new shift through
 * AddShift only when getJBModel finds none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class ShiftManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateShiftPayment(emp_shift_payment model)
        {
            if (model == null)
            {
                return false;
            }
            else
            {
                bool result = false;
                using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                {
                    // Attaching and marking the entity Modified makes SaveChanges write every
                    // mapped column from the passed object, so unset fields overwrite stored
                    // values. The method returns true only when at least one row was affected.
                    db.emp_shift_payment.Attach(model);
                    db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    var iResult = db.SaveChanges();
                    if (iResult > 0)
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteShiftPayment(int pk)
        {
            bool bRet = false;
            emp_shift_payment deleteModel = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs an entity tracked by this context.
                // A key with no row returns false without saving anything.
                deleteModel = dbContext.emp_shift_payment.FirstOrDefault(p => p.pk == pk);
                if (deleteModel == null)
                {
                    return false;
                }
                else
                {
                    dbContext.emp_shift_payment.Remove(deleteModel);
                    int iResult = dbContext.SaveChanges();
                    if (iResult > 0)
                    {
                        bRet = true;
                    }
                }
            }
            return bRet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public emp_shift_payment GetShiftPaymentModel(int pk)
        {
            emp_shift_payment model = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no row has the key. Otherwise the entity is detached once the
                // context is disposed, so later changes to it are not saved.
                model = db.emp_shift_payment.FirstOrDefault(p => p.pk == pk);//使用Linq语法
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_shift_payment> GetShiftPaymentModelList()
        {
            List<emp_shift_payment> list = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table into memory. An empty table gives an empty list, not null.
                list = db.emp_shift_payment.ToList();//使用Linq语法
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_shift_payment> GetShiftPaymentModelList(int jb_pk)
        {
            List<emp_shift_payment> list = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Keeps only payments whose i_jb_pk matches the argument. If none match, the list
                // is empty.
                list = db.emp_shift_payment.Where(p => p.i_jb_pk == jb_pk).ToList();//使用Linq语法
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public emp_shift saveJiaoBanData(string macAddress, base_user_account userAccountModel)
        {
            // A non-null result from getJBModel is returned unchanged. Only a null result leads to
            // an insert.
            emp_shift shiftModel = getJBModel(0, userAccountModel.v_no);
            int iRet = 0;
            if (shiftModel == null)
            {
                //如果班次表中没有交班的记录，那么就插入
                shiftModel = new emp_shift();
                shiftModel.i_jiaoban_pk = userAccountModel.pk;
                shiftModel.v_account = userAccountModel.v_no;
                shiftModel.v_jiaoban_name = userAccountModel.v_name;
                // Each field calls DateTime.Now separately, so the three times can differ by a few
                // ticks.
                shiftModel.t_start_time = DateTime.Now;

                shiftModel.i_status = 0;
                shiftModel.t_time = DateTime.Now;
                shiftModel.t_end_time = DateTime.Now;//保存当前的时间，方便以后执行SQL语句的时候修改
                shiftModel.v_mac_address = macAddress;
                // Whatever AddShift returns becomes the model's pk, so the caller gets that value
                // as the shift key.
                iRet = AddShift(shiftModel);
                shiftModel.pk = iRet;
            }
            return shiftModel;
        }
    }
}
