/*
 * Drives background reporting of business records. Once upload is allowed, two endless worker
 * threads start: one drains pending update records and sends each to an upload call chosen by its
 * type, and the other refreshes room status on a fixed interval. startCheckShopStatus reaches the
 * thread start only after config initialisation, a non-empty dog id and an upload check. The
 * static isRun flag is the shared state that keeps a second start from spawning more threads.
 * SetBussinessDateTime forwards business hours only while upload is allowed.
 */
using System;
using JalvaRex.API.Checkout;
using JalvaRex.API.MemberRecharge;
using JalvaRex.API.UpdateTableStatus;
using JalvaRex.API.UploadMember;
using JalvaRex.API.UploadTable;
using GarviTro.BLL.BossManagerment;
using GarviTro.Common;

namespace JalvaRex
{
    public class BossDataServiceTask
    {
        /// <summary>
        /// Set when the worker threads are launched and never reset, so later start calls return
        /// early.
        /// </summary>
        private static bool isRun = false;
        
        /// <summary>
        /// 开启税屏会审线程
        /// </summary>
        public static void startCheckShopStatus(String dogId)
        {
            // Config is initialised before the dog id check, so it runs even when the method then
            // returns without starting anything.
            EfConstantHelper.InitConfigByVersion();
            if (String.IsNullOrEmpty(dogId))
            {
                return;
            }

            BossManager.Instance.checkOpenBossAssistant();

            // When upload is not allowed, nothing is started and the method simply ends.
            if (BossManager.Instance.isAllowUpload())//允许上报经营数据
            {
                startFixedBossDataThread();
                return;
            }
        }

		/// <summary>
		/// 开启税屏数据上传线程
		/// </summary>
		public static void startFixedBossDataThread()
        {
            if (isRun)
            {
                return;
            }

            isRun = true;
            
            // Neither loop exits, so these threads run until the process ends.
            new System.Threading.Thread(uploadBossData).Start();
			new System.Threading.Thread(uploadHeartBeat).Start();
        }
        
        
        private static void uploadBossData()
        {
            while (true)
            {
                try
                {

                    // A null or empty list skips straight to the 20 second wait.
                    System.Collections.Generic.List<GarviTro.boss_data_update_records> list = GarviTro.BLL.BossManagerment.BossManager.Instance.GetBossRecordModelList();
                    if (list != null && list.Count > 0)
                    {
                        foreach (GarviTro.boss_data_update_records records in list)
                        {
                            try
                            {
                                // Records with no type, type 5, or a type outside 0 to 13 match no
                                // handler and fall through to the 100 ms pause untouched.
                                if (records.i_type.HasValue)
                                {
                                    switch (records.i_type.Value)
                                    {
                                        case 0:
                                            API.ShiftWork.APIShiftWork.uploadShiftWorkData(records);
                                            break;
                                        // Types 1 and 6 both go to checkoutBills, and types 7 and
                                        // 8 both go to uploadAllTableData.
                                        case 1:
                                            JalvaRex.API.Checkout.APICheckoutBills.checkoutBills(records);
                                            break;
                                        case 2:
                                            JalvaRex.API.MemberRecharge.APIMemberRecharge.uploadMemberPaymentData(records);
                                            break;
                                        case 3://上传会员
                                            JalvaRex.API.UploadMember.AddMember.addMemberData(records);
                                            break;
                                        case 4://删除会员
                                            JalvaRex.API.UploadMember.APIUploadDelMember.UploadDelMember(records);
                                            break;
                                        case 5:
                                            break;
                                        case 6://结账
                                            JalvaRex.API.Checkout.APICheckoutBills.checkoutBills(records);
                                            break;
                                        case 7://开台
                                            JalvaRex.API.UploadTable.APIUploadTable.uploadAllTableData(records);
                                            break;
                                        case 8:
                                            JalvaRex.API.UploadTable.APIUploadTable.uploadAllTableData(records);
                                            break;
                                        case 9://取消开台
                                            JalvaRex.API.UploadTable.APIUploadDelTable.uploadAllDelTableData(records);
                                            break;
                                        case 10:
                                            JalvaRex.API.UploadTable.APIUploadUpdateTable.uploadAllUpdateTableData(records);
                                            break;
                                        case 11:
                                            JalvaRex.API.UpdateOrder.APIUpdateOrder.updateOrderInfo(records);
                                            break;
                                        case 12:
                                            JalvaRex.API.OpenTable.APIOpenTable.openTable(records.v_dd_no, records);
                                            break;
                                        case 13://更新订单状态
                                            JalvaRex.API.UpdateTableStatus.APIUpdateTableStatus.updateTableStatus(records);
                                            break;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // A record whose handler throws is deleted by its pk, so it is not
                                // retried on the next pass; continue also skips the pause below.
                                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(records.pk);
                                continue;
                            }
                            // Paces uploads: for three records that all succeed, the pass spends
                            // about 300 ms sleeping before the 20 s wait.
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure outside a single record, such as fetching the list, is written
                    // to the console and the loop carries on.
                    Console.WriteLine(DateTime.Now.ToString() + " :" + ex.ToString());
                }
                System.Threading.Thread.Sleep(20000);
            }
        }

        /// <summary>
        /// 开线程上传房台状态心跳
        /// </summary>
        private static void uploadHeartBeat()
        {
            JalvaRex.API.UpdateTableStatus.UpdateTableStatusManager.InitLastRoomList();//如果网络断掉会出现没反应的情况，手动启动重新初始化一遍

            while (true)
            {
                // Runs once per 30 second cycle, after the one-time initialisation above.
                JalvaRex.API.UpdateTableStatus.UpdateTableStatusManager.UpdateRoomInfo();
                
                System.Threading.Thread.Sleep(30000);
            }
        }

		/// <summary>
		/// 设置客户端营业开始时间和结束时间
		/// </summary>
		public static bool SetBussinessDateTime(String startTime, String endTime)
		{
			bool flag = false;

            if (BossManager.Instance.isAllowUpload())
            {
                flag = BossManager.Instance.SetBussinessTime(startTime, endTime);
            }

			// False both when upload is not allowed and when SetBussinessTime returns false, so
			// callers cannot tell these cases apart.
			return flag;
		}
    }
}
