/*
 * Adds, deletes, updates and looks up device records and four-lamp association records through an
 * Entity Framework context. Each method opens its own zenraren_vip_proEntitiesConn in a using
 * block, so calls share no tracking state and returned entities are detached once the context is
 * disposed. Writes report success as SaveChanges affecting at least one row, and database
 * exceptions pass straight to the caller. Callers reach the methods through the static Instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.Common;

namespace GarviTro.BLL.BaseDataManagement
{
    public class DeviceGetSettingParam {
        public string paramKey;
        public string paramValue;
        /// <summary>
        /// Both fields start as empty strings rather than null.
        /// </summary>
        public DeviceGetSettingParam() {
            paramKey = "";
            paramValue = "";
        }
    }

	public class BaseDeviceInfoManager
    {
        /// <summary>
        /// Created once when the class is first used. The class has no instance fields, so every
        /// caller using this shared object gets no per-call state.
        /// </summary>
        private static BaseDeviceInfoManager instance = new BaseDeviceInfoManager();

        public static BaseDeviceInfoManager Instance
        {
            get
            {
                return instance;
            }
        }

		//添加设备
		public bool AddDevice(base_device_info model)
		{
			bool result = false;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				context.base_device_info.Add(model);
				// SaveChanges returns the affected row count, so a single inserted row gives true.
				result = context.SaveChanges() > 0;
			}

			return result;
		}
        
		//删除设备
		public bool DelDevice(int pk)
		{
			bool result = false;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				var model = context.base_device_info.FirstOrDefault(p => p.pk == pk);
				// A pk with no matching row returns false without issuing a delete.
				if (model == null)
				{
					return false;
				}

				context.base_device_info.Remove(model);
				result = context.SaveChanges() > 0;
			}

			return result;
		}
        
		//更新设备
		public bool UpdateDevice(base_device_info model)
		{
			if (model == null)
			{
				return false;
			}

			bool result = false;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				// Attaching and then marking the entity Modified makes the UPDATE write every
				// scalar column from model, so properties the caller left at default values
				// overwrite stored data. If no row has that key, the update affects zero rows and
				// Entity Framework throws a concurrency exception instead of returning false.
				context.base_device_info.Attach(model);
				context.Entry(model).State = EntityState.Modified;
				result = context.SaveChanges() > 0;
			}

			return result;
		}
        
		//获取设备
		public base_device_info GetDeviceModel(int pk)
		{
			base_device_info result = null;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				// Returns null when no row has this pk.
				result = context.base_device_info.FirstOrDefault(p => p.pk == pk);
				if (result == null)
				{
					return null;
				}
			}

			return result;
		}
        
		//获取设备列表
		public List<base_device_info> GetDeviceModelList()
		{
			List<base_device_info> result = null;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				// Loads the whole table. An empty table gives an empty list.
				result = context.base_device_info.ToList();
				if (result == null)
				{
					return null;
				}
			}

			return result;
		}
        
		//获取设备列表
		public List<base_device_info> GetDeviceModelList(int devicetype)
		{
			List<base_device_info> result = null;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				// Rows whose i_type is null are left out. For example, devicetype 3 returns only
				// rows with i_type equal to 3.
				result = context.base_device_info.Where(p => p.i_type != null && p.i_type.Value == devicetype).ToList();
				if (result == null)
				{
					return null;
				}
			}

			return result;
		}
        
		//获取设备模型
		public base_device_info GetDeviceModel(string deviceNo)
		{
			base_device_info result = null;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				// No ordering is applied, so if several rows share the same v_no, the row returned
				// is whichever the database yields first.
				result = context.base_device_info.FirstOrDefault(p => p.v_no == deviceNo);
				if (result == null)
				{
					return null;
				}
			}

			return result;
		}
        
		//添加四灯关联设备
		public bool dksbAdd(base_four_lamp_association model)
		{
			bool result = false;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				context.base_four_lamp_association.Add(model);
				result = context.SaveChanges() > 0;
			}

			return result;
		}
        
		//删除四灯关联设备
		public bool dksbDelete(int pk)
		{
			bool result = false;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				var model = context.base_four_lamp_association.FirstOrDefault(p => p.pk == pk);
				if (model == null)
				{
					// A pk with no matching association returns false without issuing a delete.
					return false;
				}

				context.base_four_lamp_association.Remove(model);
				result = context.SaveChanges() > 0;
			}

			return result;
		}
        
		//更新四灯关联设备
		public bool dksbUpdate(base_four_lamp_association model)
		{
			if (model == null)
			{
				return false;
			}

			bool result = false;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				context.base_four_lamp_association.Attach(model);
				// As with UpdateDevice, all columns are written from model.
				context.Entry(model).State = EntityState.Modified;
				result = context.SaveChanges() > 0;
			}

			return result;
		}
        
		//根据编号获取四灯关联设备
		public base_four_lamp_association GetDksbModelByCzzlNo(string v_czzl_no)
		{
			base_four_lamp_association result = null;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				// Matches on v_czzl_no only and returns the first row found, or null.
				result = context.base_four_lamp_association.FirstOrDefault(p => p.v_czzl_no == v_czzl_no);
				if (result == null)
				{
					return null;
				}
			}

			return result;
		}
        
		//获取四灯关联设备列表
		public List<base_four_lamp_association> getDksbLBList()
		{
			List<base_four_lamp_association> result = null;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				result = context.base_four_lamp_association.ToList();
				if (result == null)
				{
					return null;
				}
			}

			return result;
		}
	    
		//根据设备id、厂商编号和类型获取四灯关联设备列表
		public List<base_four_lamp_association> getDksbLBTypeList(string v_device_id, string v_vendor_no, int type)
		{
			List<base_four_lamp_association> result = null;

			using (var context = new zenraren_vip_proEntitiesConn())
			{
				// A row must match the device id, the vendor number and the type all at once.
				result = context.base_four_lamp_association.Where(p => p.v_device_id == v_device_id && p.v_vendor_no == v_vendor_no && p.i_type == type).ToList();
				if (result == null)
				{
					return null;
				}
			}

			return result;
		}
	}
}
