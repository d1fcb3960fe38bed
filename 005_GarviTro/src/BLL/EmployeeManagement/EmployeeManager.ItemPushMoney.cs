/*
 * Reads salary money records by creation date, and adds, updates, deletes and looks up goods push
 * money records through an Entity Framework context. Every method creates its own context in a
 * using block and disposes it before returning, so no context or change tracking is shared between
 * calls, and returned entities are no longer tracked. Each write reports success as SaveChanges
 * affecting at least one row. Only the parameterless list reader catches exceptions; all other
 * methods let database errors reach the caller.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using QuaviNex;

namespace GarviTro.BLL.EmployeeManagement
{
	public partial class EmployeeManager
	{
		/// <summary>
		/// Compares only the year and month of the creation time, so a date of the 1st or the 28th
		/// of the same month returns the same rows.
		/// </summary>
		public List<emp_salary_money> GetDateTimeSalaryMoneyModelList(DateTime datetime)
		{
			List<emp_salary_money> list = null;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				list = ((from pk in zenraren_vip_proEntitiesConn.emp_salary_money
				where pk.t_create_time.Value.Year == datetime.Year && pk.t_create_time.Value.Month == datetime.Month
				select pk).ToList<emp_salary_money>());
			}
			return list;
		}

		/// <summary>
		/// Both bounds are inclusive; an endTime at midnight excludes any record created later that
		/// same day.
		/// </summary>
		public List<emp_salary_money> GetDateTimeSalaryMoneyModelList(DateTime startTime, DateTime endTime)
		{
			List<emp_salary_money> list = null;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				list = ((from pk in zenraren_vip_proEntitiesConn.emp_salary_money
				where pk.t_create_time.Value >= startTime && pk.t_create_time.Value <= endTime
				select pk).ToList<emp_salary_money>());
			}
			return list;
		}

		public bool AddItemPushMoney(emp_goods_push_money model)
		{
			bool result = false;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				zenraren_vip_proEntitiesConn.emp_goods_push_money.Add(model);
				// A failing save throws rather than returning false.
				result = (zenraren_vip_proEntitiesConn.SaveChanges() > 0);
			}
			return result;
		}

		/// <summary>
		/// All entities are inserted in one SaveChanges call; an empty list writes nothing and so
		/// returns false.
		/// </summary>
		public bool AddItemPushMoneyList(List<emp_goods_push_money> list)
		{
			bool result = false;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				zenraren_vip_proEntitiesConn.emp_goods_push_money.AddRange(list);
				result = (zenraren_vip_proEntitiesConn.SaveChanges() > 0);
			}
			return result;
		}

		public bool UpdateItemPushMoney(emp_goods_push_money model)
		{
			bool result;
			// A null model returns false without opening a context.
			if (model == null)
			{
				result = false;
				return result;
			}
			result = false;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				// Attaching the detached model and marking it Modified makes the save write every
				// column from the model. Any property the caller left unset overwrites the stored
				// value, and the model's pk must match an existing row.
				zenraren_vip_proEntitiesConn.emp_goods_push_money.Attach(model);
				zenraren_vip_proEntitiesConn.Entry(model).State = System.Data.Entity.EntityState.Modified;
				result = (zenraren_vip_proEntitiesConn.SaveChanges() > 0);
			}
			return result;
		}

		public bool DeleteItemPushMoney(int pk)
		{
			bool result = false;
			emp_goods_push_money emp_goods_push_money = null;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				// The row is loaded first because Remove needs a tracked entity, so deleting costs
				// a read and a write; an unknown pk returns false.
				emp_goods_push_money = (from pkId in zenraren_vip_proEntitiesConn.emp_goods_push_money
				where pkId.pk == pk
				select pkId).FirstOrDefault<emp_goods_push_money>();
				if (emp_goods_push_money == null)
				{
					result = false;
				}
				else
				{
					zenraren_vip_proEntitiesConn.emp_goods_push_money.Remove(emp_goods_push_money);
					result = (zenraren_vip_proEntitiesConn.SaveChanges() > 0);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null when no row has this key. The returned entity is detached, so edits to it
		/// are saved only by passing it to UpdateItemPushMoney.
		/// </summary>
		public emp_goods_push_money GetItemPushMoneyModel(int pk)
		{
			emp_goods_push_money emp_goods_push_money = null;
			emp_goods_push_money model;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				emp_goods_push_money = (from pkId in zenraren_vip_proEntitiesConn.emp_goods_push_money
				where pkId.pk == pk
				select pkId).FirstOrDefault<emp_goods_push_money>();
				if (emp_goods_push_money == null)
				{
					model = null;
					return model;
				}
			}
			model = emp_goods_push_money;
			return model;
		}

		/// <summary>
		/// If several rows share a web id, FirstOrDefault without an ordering returns whichever one
		/// the database yields first.
		/// </summary>
		public emp_goods_push_money GetItemPushMoneyWebIdModel(int webID)
		{
			emp_goods_push_money emp_goods_push_money = null;
			emp_goods_push_money model;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				emp_goods_push_money = (from pkId in zenraren_vip_proEntitiesConn.emp_goods_push_money
				where pkId.i_web_id == webID
				select pkId).FirstOrDefault<emp_goods_push_money>();
				if (emp_goods_push_money == null)
				{
					model = null;
					return model;
				}
			}
			model = emp_goods_push_money;
			return model;
		}

		/// <summary>
		/// Any exception, such as a failed connection, is swallowed and null is returned, so
		/// callers must check for null here.
		/// </summary>
		public List<emp_goods_push_money> GetItemPushMoneyModelList()
		{
			List<emp_goods_push_money> result = null;
			try
			{
				using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
				{
					result = zenraren_vip_proEntitiesConn.emp_goods_push_money.ToList<emp_goods_push_money>();
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Runs the same filter as GetItemPushMoneyListsByItemType; returns an empty list, not
		/// null, when nothing matches.
		/// </summary>
		public List<emp_goods_push_money> GetItemPushMoneyModelList(int type)
		{
			List<emp_goods_push_money> list = null;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				list = (from pk in zenraren_vip_proEntitiesConn.emp_goods_push_money
				where pk.i_item_type == type
				select pk).ToList<emp_goods_push_money>();
			}
			return list;
		}

		/// <summary>
		/// Requires all four fields to match and returns the first such row or null.
		/// </summary>
		public emp_goods_push_money GetItemPushMoneyModels(int modelType, int itemType, int modelPk, int itemPk)
		{
			emp_goods_push_money emp_goods_push_money = null;
			emp_goods_push_money model;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				emp_goods_push_money = (from pkId in zenraren_vip_proEntitiesConn.emp_goods_push_money
				where pkId.i_model_type == modelType && pkId.i_item_type == itemType && pkId.i_model_pk == modelPk && pkId.i_item_pk == itemPk
				select pkId).FirstOrDefault<emp_goods_push_money>();
				if (emp_goods_push_money == null)
				{
					model = null;
					return model;
				}
			}
			model = emp_goods_push_money;
			return model;
		}

		/// <summary>
		/// Uses the same filter as GetItemPushMoneyModels without itemPk, returning every match
		/// rather than one.
		/// </summary>
		public List<emp_goods_push_money> GetItemPushMoneyLists(int modelType, int itemType, int modelPk)
		{
			List<emp_goods_push_money> list = null;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				list = (from pk in zenraren_vip_proEntitiesConn.emp_goods_push_money
				where pk.i_model_type == modelType && pk.i_item_type == itemType && pk.i_model_pk == modelPk
				select pk).ToList<emp_goods_push_money>();
			}
			return list;
		}

		/// <summary>
		/// An item type with no rows gives an empty list.
		/// </summary>
		public List<emp_goods_push_money> GetItemPushMoneyListsByItemType(int itemType)
		{
			List<emp_goods_push_money> list = null;
			using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
			{
				list = (from pk in zenraren_vip_proEntitiesConn.emp_goods_push_money
				where pk.i_item_type == itemType
				select pk).ToList<emp_goods_push_money>();
			}
			return list;
		}
	}
}
