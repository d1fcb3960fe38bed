/*
 * Creates, updates, deletes and reads rows of base_face_device_info through Entity Framework,
 * using one short-lived zenraren_vip_proEntitiesConn per call. Writes report success when
 * SaveChanges wrote at least one row. Entities returned by the reads are detached from the
 * disposed context, so changes to them are stored only through UpdateFaceDeviceInfoSet.
 */
using System.Collections.Generic;
using System.Linq;


using System.Data;

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 人脸门禁设备信息维护
    /// </summary>
    public class FaceDeviceManager
    {
        /// <summary>
        /// Created once on first use. The class keeps no other fields, so the shared instance
        /// carries no data between callers.
        /// </summary>
        private static FaceDeviceManager instance = new FaceDeviceManager();
        public static FaceDeviceManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// 添加人脸门禁设备信息
        /// </summary>
        public bool AddFaceDeviceInfoSet(base_face_device_info model)
        {
            bool retult = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.base_face_device_info.Add(model);
                // True only when SaveChanges reports a written row. Database errors are thrown,
                // not turned into false.
                retult = db.SaveChanges() > 0;
            }
            return retult;
        }

        /// <summary>
        /// 修改人脸门禁设备信息
        /// </summary>
        public bool UpdateFaceDeviceInfoSet(base_face_device_info model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Marking the attached entity Modified updates every mapped column from the model,
                // so unset fields overwrite stored values. A key that matches no row makes EF
                // throw rather than return false.
                db.base_face_device_info.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 删除人脸门禁设备信息
        /// </summary>
        public bool DeleteFaceDeviceInfoSet(int pk)
        {
            bool result = false;
            base_face_device_info model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Loads the row so Remove has a tracked entity. An unknown pk returns false with
                // nothing deleted.
                model = db.base_face_device_info.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return false;
                }
                db.base_face_device_info.Remove(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 获取人脸门禁设备信息
        /// </summary>
        public base_face_device_info GetFaceDeviceInfoSetModel(int pk)
        {
            base_face_device_info model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Null when no device has this pk.
                model = db.base_face_device_info.FirstOrDefault(p=>p.pk==pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取人脸门禁设备信息
        /// </summary>
        public List<base_face_device_info> GetFaceDeviceInfoSetModelList()
        {
            List<base_face_device_info> listModel = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Reads the whole table into memory, with no filter or ordering.
                listModel = db.base_face_device_info.ToList();
                if (listModel == null)
                {
                    return null;
                }
            }
            return listModel;
        }
    }
}
