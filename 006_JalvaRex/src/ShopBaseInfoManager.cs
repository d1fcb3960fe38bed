/*
 * Queues full-sync requests as boss_data_update_records rows through GarviTro's BossManager. Each
 * method builds a new record marked unprocessed, stamped with the current local time and given op
 * type 增加或更新, then stores it with AddBossRecord. Nothing here sends any data.
 */
using System;
using QuaviNex;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using GarviTro;

namespace JalvaRex
{
    public class ShopBaseInfoManager
    { 
        /// <summary>
        /// The static initializer creates this before first use, so Instance never returns null,
        /// and all callers share one object that holds no state.
        /// </summary>
        static ShopBaseInfoManager instance = new ShopBaseInfoManager();
        static public ShopBaseInfoManager Instance
        {
            get
            {
                return instance;
            }
        }
        
         
          
        public void addUploadAllMemberData()
        {
           
  
           
            GarviTro.boss_data_update_records jlModel = new GarviTro.boss_data_update_records();
            // The two methods differ only in i_type: this one stores 同步店铺基本信息, and
            // addUploadAllTableData stores 同步桌台基本信息.
            jlModel.i_type = (int)DatabaseEntityEnumeration.BossDataUpdateTypeList.同步店铺基本信息;
            jlModel.i_status = (int)WebMessageModelCommon.DataUpdateStatus.未处理;
            jlModel.t_create_time = DateTime.Now;
            jlModel.i_op_type = (int)WebMessageModelCommon.ProtocolOptype.增加或更新;
            GarviTro.BLL.BossManagerment.BossManager.Instance.AddBossRecord(jlModel);

             
           
        }

        public void addUploadAllTableData()
        {

            


            GarviTro.boss_data_update_records jlModel = new GarviTro.boss_data_update_records();
            // Each call adds one more pending row, and this code does not merge repeated calls.
            jlModel.i_type = (int)DatabaseEntityEnumeration.BossDataUpdateTypeList.同步桌台基本信息;
            jlModel.i_status = (int)WebMessageModelCommon.DataUpdateStatus.未处理;
            jlModel.t_create_time = DateTime.Now;
            jlModel.i_op_type = (int)WebMessageModelCommon.ProtocolOptype.增加或更新;
            GarviTro.BLL.BossManagerment.BossManager.Instance.AddBossRecord(jlModel);



        }
    }
}
