/*
 * Provides database create, read, update and delete operations for IP sound devices and their
 * parameter settings, plus a spoken-announcement entry point that only writes to the log. All
 * callers share one instance through the static property. Each method opens its own
 * zenraren_vip_proEntitiesConn in a using block and disposes it before returning, so no context or
 * tracked state is shared between calls. Entities returned by the getters outlive their context,
 * so later changes must go back through UpdateIPSound or UpdateParameter to be saved.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;

namespace GarviTro.BLL.BaseDataManagement
{
    public class IPSoundManager
    {
        /// <summary>
        /// The field initializer creates the single instance when the class is initialized, so
        /// Instance never returns null.
        /// </summary>
        private static IPSoundManager instance = new IPSoundManager();
        public static IPSoundManager Instance
        {
            get
            {
                return IPSoundManager.instance;
            }
        }


        #region IPSound

        /// <summary>
        /// IP 音箱播报：参数占位符换成附加参数后播报。IP 音箱的播放协议不在本程序中（没有音箱设备），
        /// 此处只把播报内容记入日志。
        /// </summary>
        public void IpVoicePro(base_ip_sound_device device, string text, string replaceParam, string volume, string musicTips, string extra)
        {
            // A null device or an empty text means there is nothing to announce, so the method
            // returns without logging.
            if (device == null || string.IsNullOrEmpty(text))
            {
                return;
            }
            // The placeholder is replaced only when both the placeholder and its value are
            // non-empty; every occurrence is replaced, e.g. text "Room {0} please" with
            // replaceParam "{0}" and extra "305" becomes "Room 305 please".
            if (!string.IsNullOrEmpty(replaceParam) && !string.IsNullOrEmpty(extra))
            {
                text = text.Replace(replaceParam, extra);
            }
            // The volume and tip-tone values go into the log message exactly as given; nothing
            // here parses or checks them.
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(IPSoundManager), string.Format("IP音箱[{0}]播报(音量{1},提示音{2}):{3}", device.v_terminal_name, volume, musicTips, text));
        }

        public bool AddIPSound(base_ip_sound_device model)
        {
            bool result = false;

            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                edm.Set<base_ip_sound_device>().Add(model);

                // The method returns true only when SaveChanges reports at least one affected row.
                result = (edm.SaveChanges() > 0);
            }

            return result;
        }

        public bool UpdateIPSound(base_ip_sound_device model)
        {
            if (model == null)
            {
                return false;
            }

            bool result = false;

            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entity Modified writes every mapped column from
                // the given object without reading the row first, so the model must carry its key
                // and all current values, or those columns are overwritten.
                edm.Set<base_ip_sound_device>().Attach(model);
                edm.Entry<base_ip_sound_device>(model).State = EntityState.Modified;

                result = (edm.SaveChanges() > 0);
            }

            return result;
        }

        public bool DeleteIPSound(int pk)
        {
            bool result = false;

            base_ip_sound_device model = null;
            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity; a missing key
                // returns false without calling SaveChanges.
                model = edm.Set<base_ip_sound_device>().FirstOrDefault(p => p.pk == pk);

                if (model == null)
                {
                    return false;
                }

                edm.Set<base_ip_sound_device>().Remove(model);
                result = (edm.SaveChanges() > 0);
            }

            return result;
        }

        public base_ip_sound_device GetIPSoundModel(int pk)
        {
            base_ip_sound_device model = null;

            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                model = edm.Set<base_ip_sound_device>().FirstOrDefault(p => p.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        public base_ip_sound_device GetIPSoundModel(string no)
        {
            base_ip_sound_device model = null;

            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                // A single number is matched against both the room number and the callout number,
                // and the first row matching either one is returned; the query has no ordering, so
                // which row comes first is not defined when several rows match.
                model = edm.Set<base_ip_sound_device>().FirstOrDefault(p => p.v_room_no == no || p.v_callout_no == no);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        public List<base_ip_sound_device> GetIPSoundModelList()
        {
            List<base_ip_sound_device> list = null;

            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                list = edm.Set<base_ip_sound_device>().ToList();

                if (list == null)
                {
                    return null;
                }
            }

            return list;
        }


        /// <summary>
        /// 获取可用的IP话机的状态值列表
        /// </summary>
        /// <returns></returns>
        public List<base_ip_sound_device> GetIPSoundStatuesModelList()
        {
            List<base_ip_sound_device> list = null;

            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                // Only devices with i_flag equal to 1 are returned.
                list = edm.Set<base_ip_sound_device>().Where(p => p.i_flag == 1).ToList();

                if (list == null)
                {
                    return null;
                }
            }

            return list;
        }

        #endregion

        #region IP sound param

        public bool AddParameter(base_ip_sound_device_parameter_setting model)
        {
            bool result = false;

            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                edm.Set<base_ip_sound_device_parameter_setting>().Add(model);

                result = (edm.SaveChanges() > 0);
            }

            return result;
        }

        public bool UpdateParameter(base_ip_sound_device_parameter_setting model)
        {
            if (model == null)
            {
                return false;
            }

            bool result = false;

            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                edm.Set<base_ip_sound_device_parameter_setting>().Attach(model);
                // As in UpdateIPSound, every column is overwritten from the passed object.
                edm.Entry<base_ip_sound_device_parameter_setting>(model).State = EntityState.Modified;

                result = (edm.SaveChanges() > 0);
            }

            return result;
        }

        public bool DeleteParameter(int pk)
        {
            bool result = false;

            base_ip_sound_device_parameter_setting model = null;
            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                // Loads the row first so that a missing key returns false.
                model = edm.Set<base_ip_sound_device_parameter_setting>().FirstOrDefault(p => p.pk == pk);

                if (model == null)
                {
                    return false;
                }

                edm.Set<base_ip_sound_device_parameter_setting>().Remove(model);
                result = (edm.SaveChanges() > 0);
            }

            return result;
        }

        /// <summary>
        /// 清除IP话机的参数，仅仅保留一个
        /// </summary>
        /// <param name="v_key"></param>
        public bool DeleteParamByKey(string v_key)
        {
            bool result = false;
            try
            {
                List<base_ip_sound_device_parameter_setting> listModel = null;
                using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
                {
                    // All settings with this key are loaded, across every MAC value.
                    listModel = edm.Set<base_ip_sound_device_parameter_setting>().Where(p => p.v_key == v_key).ToList();

                    // When exactly one row exists there is nothing to trim, so the method returns
                    // false.
                    if (listModel == null || listModel.Count == 1)
                    {
                        return false;
                    }

                    // The first row is kept and the rest are removed; with no OrderBy, which row
                    // survives depends on the order the database returns. Example: three rows with
                    // the same key leave two to delete, so result becomes true. With zero rows
                    // nothing is deleted, SaveChanges affects no rows and the result is false.
                    listModel = listModel.Skip(1).ToList();
                    if (listModel.Count > 0)
                    {
                        edm.BulkDelete(listModel);
                        result = true;

                    }
                    // The result stays true after a bulk delete even if SaveChanges itself affects
                    // no rows.
                    result = (edm.SaveChanges() > 0) || result;
                }
            }
            catch
            {

            }

            return result;
        }


        /// <summary>
        /// 检测某个IP话机的某个参数是否已存在
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strMacAddress"></param>
        public bool IsExistParameterDataByKey(string strKey, string strMacAddress = null)
        {
            base_ip_sound_device_parameter_setting model = null;
            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                // Looks for the shared setting, which is stored with an empty MAC.
                model = edm.Set<base_ip_sound_device_parameter_setting>().FirstOrDefault(p => p.v_key == strKey && p.v_mac == string.Empty);

                // When a MAC is passed, the device-specific lookup replaces the shared one, so
                // only a row for that exact MAC counts; passing an empty string gives the same
                // check as the shared lookup.
                if (strMacAddress != null)
                {
                    model =
                        edm.Set<base_ip_sound_device_parameter_setting>()
                            .FirstOrDefault(p => p.v_key == strKey && p.v_mac == strMacAddress);
                }

                // Existence is decided only by whether the final lookup found a row.
                if (model == null)
                {
                    return false;
                }
            }

            return true;
        }

        public base_ip_sound_device_parameter_setting GetParameterModel(int pk)
        {
            base_ip_sound_device_parameter_setting model = null;

            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                model = edm.Set<base_ip_sound_device_parameter_setting>().FirstOrDefault(p => p.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        public List<base_ip_sound_device_parameter_setting> GetParameterModelList()
        {
            List<base_ip_sound_device_parameter_setting> list = null;

            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                // Returns settings for every device, shared rows included.
                list = edm.Set<base_ip_sound_device_parameter_setting>().ToList();
            }

            return list;
        }


        public List<base_ip_sound_device_parameter_setting> GetParameterModelList(string mac)
        {
            List<base_ip_sound_device_parameter_setting> list = null;

            using (zenraren_vip_proEntitiesConn edm = new zenraren_vip_proEntitiesConn())
            {
                // Returns the rows for this MAC together with all shared rows stored with an empty
                // MAC, so callers get both in one list and must tell them apart by v_mac.
                list =
                    edm.Set<base_ip_sound_device_parameter_setting>()
                        .Where(p => p.v_mac == mac || p.v_mac == string.Empty)
                        .ToList();
            }

            return list;
        }

        #endregion
    }
}
