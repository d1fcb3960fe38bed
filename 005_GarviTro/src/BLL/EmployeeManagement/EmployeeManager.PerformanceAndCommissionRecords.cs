/*
 * Reads performance commission schemes and reads and writes employee commission records through
 * Entity Framework. Every method creates its own context inside a using block and disposes it
 * before returning, so no state is shared between calls. Returned entities are no longer tracked
 * by any context. Callers that edit a record pass it back to UpdateEommissionRecord, which
 * attaches it to a fresh context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;

namespace GarviTro.BLL.EmployeeManagement
{
  public partial class EmployeeManager
  {
    #region 绩效提成方案配置
    /// <summary>
    /// 获取单个绩效考核方案
    /// <param name="pk">绩效方案Pk</param>
    /// <returns></returns>
    /// </summary>
    public emp_performance_commission GetPerformanceCommissionModel(int pk)
    {
      emp_performance_commission model = null;
      // The null check below returns the same null that the method would return anyway. The entity
      // outlives the disposed context as a detached object.
      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        model = ZenrarenModel.emp_performance_commission.FirstOrDefault(q => q.pk == pk);
        if (model == null)
        {
          return null;
        }
      }
      return model;
    }
    /// <summary>
    /// 获取绩效考核方案列表
    /// </summary>
    /// <returns></returns>
    public List<emp_performance_commission> GetPerformanceCommissionModelList()
    {
      List<emp_performance_commission> list = null;
      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        // Loads the entire table with no filter or paging.
        list = ZenrarenModel.emp_performance_commission.ToList();
      }
      return list;
    }
    /// <summary>
    /// 根据员工ID获取对应的绩效考核方案列表
    /// </summary>
    /// <param name="pk">员工ID</param>
    /// <param name="Type">类型</param>
    /// <returns></returns>
    public List<emp_performance_commission> GetPerformanceCommissionModelLists(int pk, int Type = 0)
    {
      List<emp_performance_commission> list = null;
      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        // A pk of zero or below ignores Type and returns every scheme. For example, (0, 1) returns
        // all rows, not only those with type 1.
        if (pk > 0)
        {

          // Type defaults to 0, so a call with only a staff pk returns that staff member's type-0
          // schemes.
          list = ZenrarenModel.emp_performance_commission.Where(q => q.i_staff_pk == pk && q.i_type == Type).ToList();
        }
        else
        {
          list = ZenrarenModel.emp_performance_commission.ToList();
        }
      }
      return list;
    }

    /// <summary>
    /// 根据员工ID获取对应的绩效考核方案列表
    /// </summary>
    /// <param name="pk">员工ID</param>
    /// <param name="Type">类型</param>
    /// <returns></returns>
    public List<emp_performance_commission> GetPerformanceCommissionModelByTypeLists(int pk, int Type)
    {
      List<emp_performance_commission> list = null;
      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        if (pk > 0)
        {

          list = ZenrarenModel.emp_performance_commission.Where(q => q.i_staff_pk == pk && q.i_type == Type).ToList();
        }
        else
        {
          // Unlike GetPerformanceCommissionModelLists, a pk of zero or below still filters by
          // Type. For example, (0, 1) returns every type-1 scheme.
          list = ZenrarenModel.emp_performance_commission.Where(q => q.i_type == Type).ToList();
        }
      }
      return list;
    }
    #endregion

    #region 员工提成记录
    /// <summary>
    /// 增加员工提成记录
    /// </summary>
    /// <param name="model">实体</param>
    /// <returns></returns>
    public bool AddEommissionRecord(emp_commission_record model)
    {
      bool result = false;

      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        ZenrarenModel.emp_commission_record.Add(model);
        // True when at least one row was written. Here that is the inserted record.
        result = ZenrarenModel.SaveChanges() > 0;
      }
      return result;
    }
    public bool UpdateEommissionRecord(emp_commission_record model)
    {
      if (model == null)
      {
        return false;
      }
      bool result = false;

      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        // Attaching and then marking the entity Modified makes SaveChanges write every column, not
        // just the changed ones. The model must carry the pk of an existing row.
        ZenrarenModel.emp_commission_record.Attach(model);
        ZenrarenModel.Entry(model).State = System.Data.Entity.EntityState.Modified;
        result = ZenrarenModel.SaveChanges() > 0;
      }
      return result;
    }
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="pk">提成记录Pk</param>
    /// <returns></returns>
    public bool DeleteEommissionRecord(int pk)
    {
      bool result = false;
      emp_commission_record model = null;
      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        // The row is loaded first so that Remove has a tracked entity. A pk with no row returns
        // false without calling SaveChanges.
        model = ZenrarenModel.emp_commission_record.FirstOrDefault(q => q.pk == pk);
        if (model == null)
        {
          return false;
        }
        ZenrarenModel.emp_commission_record.Remove(model);
        // True when SaveChanges reports at least one affected row.
        result = ZenrarenModel.SaveChanges() > 0;
      }
      return result;
    }
    /// <summary>
    /// 获取提成记录实体
    /// </summary>
    /// <param name="pk">提成记录Pk</param>
    /// <returns></returns>
    public emp_commission_record GetEommissionRecordModel(int pk)
    {
      emp_commission_record model = null;
      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        model = ZenrarenModel.emp_commission_record.FirstOrDefault(q => q.pk == pk);
        if (model == null)
        {
          return null;
        }
      }
      return model;
    }
    /// <summary>
    /// 获取提成记录实体列表
    /// </summary>
    /// <returns></returns>
    public List<emp_commission_record> GetEommissionRecordModelList()
    {
      List<emp_commission_record> list = null;
      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        list = ZenrarenModel.emp_commission_record.ToList();
      }
      return list;
    }
    /// <summary>
    ///  获取提成记录实体列表
    /// </summary>
    /// <param name="pk">对应ID</param>
    /// <param name="type">类型</param>
    /// <returns></returns>
    public List<emp_commission_record> GetEommissionRecordCorrelatePkModelList(int pk,int type) 
    {
      List<emp_commission_record> list = null;
      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        // Both the related pk and the related type must match, so the same pk used under another
        // type is not returned.
        list = ZenrarenModel.emp_commission_record.Where(q => q.i_correlate_pk == pk && q.i_correlate_type==type).ToList();
      }
      return list;
    }
    /// <summary>
    /// 根据单号删除员工提成列表
    /// </summary>
    /// <param name="billNo"></param>
    /// <returns></returns>
    public bool DeleteEmpComRecord(string billNo)
    {
      bool result = false;

      List<emp_commission_record> model = null;
      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        // Selects every record with this bill number, so all of them are removed together in one
        // SaveChanges call.
        model = ZenrarenModel.emp_commission_record.Where(q => q.v_dd_no == billNo).ToList();
        // ToList returns an empty list, not null, when nothing matches. In practice the Count test
        // is what returns false for an unknown bill number.
        if (model == null || model.Count==0)
        {
          return false;
        }
        ZenrarenModel.emp_commission_record.RemoveRange(model);
        result =ZenrarenModel.SaveChanges() > 0;
      }
      return result;
    }
    public List<emp_commission_record> GetEommissionRecordModelListByBillNo(string billNo) 
    {
      List<emp_commission_record> list = null;
      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        // Returns an empty list when no record has this bill number.
        list = ZenrarenModel.emp_commission_record.Where(q => q.v_dd_no == billNo).ToList();
      }
      return list;
    }
    /// <summary>
    /// 获取员工提成纪录
    /// </summary>
    /// <param name="billNos"></param>
    /// <returns></returns>
    public List<emp_commission_record> GetEommissionRecordModelListByBillNo(List<string> billNos)
    {
      // A null or empty input returns null rather than an empty list, so callers must check for
      // null.
      if (billNos == null || billNos.Count == 0)
      {
        return null;
      }
    
      // Copying the list to an array lets Contains in the query be translated into a single SQL IN
      // over the bill numbers. For example, ["A","B"] returns every record whose v_dd_no is A or
      // B.
      var dds = billNos.ToArray();

      List<emp_commission_record> list = null;
      using (zenraren_vip_proEntitiesConn ZenrarenModel = new zenraren_vip_proEntitiesConn())
      {
        list = ZenrarenModel.emp_commission_record.Where(q => dds.Contains(q.v_dd_no)).ToList();
      }
      return list;
    }
    #endregion
  }
}
