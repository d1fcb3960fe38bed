/*
 * Runs a store's background sync with a web back end. One entry point logs a store code and
 * triggers a connection check. Another starts seven long-running threads on its first call that
 * has upload permission. Four of them poll room, hand, staff status and staff skill updates every
 * 5 seconds, one sends an MQ heartbeat at a configured interval, and one calls
 * CheckoutDataManager.getWebInfoAPI every 5 seconds. The seventh is an async loop that keeps
 * trying to create four MQ queues, whose success flags gate the heartbeat, and then fetches change
 * records, counts the rounds each record keeps coming back and dispatches each record by its type
 * code to one handler. Records that come back too often, have an unknown type or make their
 * handler throw are written back with status 2 and a reason text.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro;
using QuaviNex.Log;
using ObleTra.ZenrarenMQManager;
using static ObleTra.Common.RCSynEnum;
using System.Threading.Tasks;

namespace ObleTra.EvsaNo
{
    /// <summary>
    /// Holds only static state and methods, so every caller shares the same flags and the same
    /// counter dictionary. The record loop writes the four queue flags and the heartbeat loop reads
    /// them. The startup flag lets startFixedWebSystemDataThread create its threads only on the
    /// first call that passes the permission check.
    /// </summary>
    public class WebSystemServiceTask
    {
        /// <summary>
        /// Becomes true once MQCreateQueueBASE returns true. No code in this class sets it back to
        /// false. Together with the next two flags it decides whether the heartbeat thread sends,
        /// and one true flag of the three is enough.
        /// </summary>
        private static bool InitMqCherkFirst = false;
        /// <summary>
        /// Result flag for MQCreateQueueMEM, kept the same way: the creation call is repeated each
        /// round only while this flag is false.
        /// </summary>
        private static bool InitMqCherkSecond = false;
        /// <summary>
        /// Result flag for MQCreateQueueAPP. The record loop stops attempting queue setup only once
        /// this flag, the two above and the order flag are all true.
        /// </summary>
        private static bool InitMqCherkThird = false;
        /// <summary>
        /// Result flag for MQCreateQueueORDER. Unlike the other three, the heartbeat check does not
        /// read it, so heartbeats can go out while the order queue is still missing.
        /// </summary>
        private static bool InitMqCherkOrder = false;
        /// <summary>
        /// Set by the first call of startFixedWebSystemDataThread that passes the upload permission
        /// check. Later calls that see it set return before creating any thread. Nothing in this
        /// class resets it.
        /// </summary>
        private static bool webSystemDataFisrtFlg = false;
        /// <summary>
        /// Maps a change record's pk to the number of extra times that record has been seen
        /// pending. Access in the polling loop goes through lock on this dictionary. Every 200
        /// polling rounds, counters of records not seen pending in those rounds are dropped.
        /// </summary>
        private static Dictionary<int, int> webUploadRecordDicList = new Dictionary<int, int>();

        #region 检测门店联网状态

        /// <summary>
        /// 门店连网状态启动（任务一）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void startCheckShopStatus(string scode)
        {
            // A null or empty store code ends the call with no log line and no connection check.
            if (string.IsNullOrEmpty(scode))
            {
                return;
            }

            // The store code is only written to the debug log. The check that follows does not
            // receive it, so every non-empty code leads to the same check.
            LogHelper.WriteDebugLog(typeof(WebSystemServiceTask), "门店发送门店联网状态:" + scode);

            // Each non-empty call triggers this check again, and nothing in this method limits how
            // often that happens.
            WebSystemManager.Instance.checkOpenWebSystem();
        }

        #endregion

        #region 门店上传数据工作任务

        /// <summary>
        /// 启动线程任务：处理Web端上传记录、同步包间/手牌/员工状态、发送心跳、获取结账信息
        /// </summary>
        public static void startFixedWebSystemDataThread()
        {
            // Either permission is enough. The method goes on when isAllowUpload or
            // isBossAllowUpload returns true and returns only when both are false. A refused call
            // does not set the startup flag, so a later call can still start the threads once
            // permission is granted.
            if (!WebSystemManager.Instance.isAllowUpload() && !WebSystemManager.Instance.isBossAllowUpload())
            {
                return;
            }

            // Stops any call that comes after the threads have already been started.
            if (webSystemDataFisrtFlg)
            {
                return;
            }

            // The flag is set before any thread starts. A call arriving after this line therefore
            // returns at the check above, even while the threads are still being created.
            webSystemDataFisrtFlg = true;

            // ThreadWebSystemSjcjlTask is async void, so this Thread runs it only up to its first
            // await that does not finish at once. A new Thread has no synchronization context, so
            // everything after that await continues on thread-pool threads and this Thread ends.
            Thread thread = new Thread(new ThreadStart(ThreadWebSystemSjcjlTask));

            thread.Start();

            // The room, hand, staff status and staff skill threads each load a baseline list once
            // and then poll every 5 seconds. They read and write none of this class's fields.
            Thread thread_room = new Thread(new ThreadStart(ThreadRoomStatusTask));

            thread_room.Start();

            Thread thread_hand = new Thread(new ThreadStart(ThreadHandStatusTask));

            thread_hand.Start();

            Thread thread_emp = new Thread(new ThreadStart(ThreadEmpStatusTask));

            thread_emp.Start();

            Thread thread_skill = new Thread(new ThreadStart(ThreadEmpSkillTask));

            thread_skill.Start();

            // The heartbeat thread reads the queue flags that the record loop sets. It sends
            // nothing until at least one of the BASE, MEM or APP queues has been created.
            Thread thread_checkshopserver = new Thread(new ThreadStart(ThreadtStatusTask));

            thread_checkshopserver.Start();

            // Calls CheckoutDataManager.getWebInfoAPI about every 5 seconds. Unlike the status
            // polling threads, it logs each failure message.
            Thread thread3 = new Thread(new ThreadStart(ThreadRcTimeTask));

            // Threads created this way are foreground threads by default. The six loops that stay
            // on their own thread never exit, so they keep the process alive. After its first
            // await, the record loop runs on pool threads instead.
            thread3.Start();
        }

        /// <summary>
        /// 同步包间状态
        /// </summary>
        private static void ThreadRoomStatusTask()
        {
            // InitLastRoomList runs once, before this thread's first UpdateRoomInfo call.
            ObleTra.API.BossUploadManager.APIUpdateTableStatusManager.InitLastRoomList();

            // Pushes room status about every 5 seconds, forever. The Sleep sits after the try, so
            // the wait also runs when UpdateRoomInfo throws.
            while (true)
            {
                try
                {
                    ObleTra.API.BossUploadManager.APIUpdateTableStatusManager.UpdateRoomInfo();
                }
                catch
                {
                }

                Thread.Sleep(5000);

                // A full garbage collection is forced after each 5-second wait, so this thread
                // alone triggers one roughly every 5 seconds. The hand, heartbeat and checkout
                // loops force collections as well.
                GC.Collect();
            }
        }

        /// <summary>
        /// 同步手牌状态
        /// </summary>
        private static void ThreadHandStatusTask()
        {
            // Loads the baseline hand list once, before this thread's first UpdateHandInfo call.
            ObleTra.API.BossUploadManager.APIUpdateHandStatusManager.InitLastHandList();

            // Same pattern as the room loop: the 5-second Sleep also runs when UpdateHandInfo
            // throws.
            while (true)
            {
                try
                {
                    // Failures are dropped with no log line, as in the room loop.
                    ObleTra.API.BossUploadManager.APIUpdateHandStatusManager.UpdateHandInfo();
                }
                catch
                {
                }

                Thread.Sleep(5000);

                // Forces a collection each round, like the room loop.
                GC.Collect();
            }
        }

        /// <summary>
        /// 同步员工状态
        /// </summary>
        private static void ThreadEmpStatusTask()
        {
            // Loads the baseline staff list once before polling. This loop, like the skill loop,
            // does not call GC.Collect.
            ObleTra.API.BossUploadManager.APIEmpStatusManager.InitLastStaffList();

            while (true)
            {
                try
                {
                    // Any exception is dropped with no log line. The 5-second wait still runs, so
                    // polling continues at the same pace after a failure.
                    ObleTra.API.BossUploadManager.APIEmpStatusManager.UpdateEmpStatus();
                }
                catch (Exception)
                {
                }

                // A fixed 5000 ms wait between rounds, with no forced collection after it.
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// 同步员工技能
        /// </summary>
        private static void ThreadEmpSkillTask()
        {
            // Loads the baseline skill list once, before this thread's first UpdateEmpSkill call.
            ObleTra.API.BossUploadManager.APIEmpSkillManager.InitLastStaffSkillList();

            while (true)
            {
                try
                {
                    // Same failure handling as the staff status loop: the exception is dropped
                    // without a log and the usual 5-second wait follows.
                    ObleTra.API.BossUploadManager.APIEmpSkillManager.UpdateEmpSkill();
                }
                catch (Exception)
                {
                }

                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// 门店心跳
        /// </summary>
        private static void ThreadtStatusTask()
        {
            while (true)
            {
                // Each round tries at most one send and then sleeps heartbeatInterval seconds. For
                // 30, the thread sleeps 30000 ms. For 0, Thread.Sleep(0) only gives up the rest of
                // the time slice and the next round starts at once.
                try
                {
                    // Sends only after at least one of the BASE, MEM or APP queue creations has
                    // returned true; the ORDER flag is not read. For example, with only
                    // InitMqCherkSecond true, a heartbeat goes out each interval. With all three
                    // false, the thread just sleeps.
                    if (InitMqCherkFirst || InitMqCherkSecond || InitMqCherkThird)
                    {
                        // A failing send is dropped without a log line, and the next attempt waits
                        // a full interval.
                        ZenrarenMQManager.ZenrarenMQManager.HeartSendMessage();
                    }
                }
                catch
                {
                }

                // 发送定时

                Thread.Sleep(WebSystemManager.heartbeatInterval * 1000);
                // Forces a garbage collection after every heartbeat wait, whether or not a
                // heartbeat was sent.
                GC.Collect();
            }
        }

        /// <summary>
        /// 获取Web端结账信息
        /// </summary>
        private static void ThreadRcTimeTask()
        {
            // Runs without end. Each round calls getWebInfoAPI once and then waits 5 seconds, so
            // rounds start 5 seconds plus the call's own duration apart.
            while (true)
            {
                try
                {
                    ObleTra.Modules.CheckoutDataManager.getWebInfoAPI();
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, not the stack trace. The loop then
                    // goes on to its usual wait.
                    LogHelper.WriteDebugLog(typeof(WebSystemServiceTask), "获取客户端记录报错：" + ex.Message);
                }

                // 获取间隔
                Thread.Sleep(5000);
                // Forces a collection after each wait, as the room and hand loops do.
                GC.Collect();
            }
        }

        /// <summary>
        /// 初始化MQ队列并处理服务端的日志记录
        /// </summary>
        private static async void ThreadWebSystemSjcjlTask()
        {
            // Counts finished rounds since the last cleanup of the retry counters. It is local, so
            // it lives as long as this single loop and goes back to 0 only when the cleanup runs.
            int clearCount = 0;
            // Collects every pk returned in the rounds since the last cleanup, including records
            // that were marked as timed out. The cleanup keeps counters only for pks found here.
            // Only this one async flow uses it, so one round at a time touches it, even though
            // rounds may resume on different pool threads.
            HashSet<int> seenPkList = new HashSet<int>();

            while (true)
            {
                try
                {
                    #region 初始化MQ队列
                    // Queue setup is attempted while any of the four queues is missing. With BASE,
                    // MEM and APP done but ORDER not, the test reads !(true) || true, which is
                    // true, so only MQCreateQueueORDER is tried again. Once all four flags are
                    // true, every later round skips the whole block.
                    if (!(InitMqCherkFirst && InitMqCherkSecond && InitMqCherkThird) || !InitMqCherkOrder)
                    {
                        // Nothing is created unless getCCodeAndSCode returns true. When it returns
                        // false, this round skips setup, goes straight to the record fetch and
                        // tries again after the 10-second wait.
                        if (ZenrarenMQManager.ZenrarenMQManager.getCCodeAndSCode())
                        {
                            try
                            {
                                // Queues are tried in the order BASE, MEM, APP, ORDER, each only
                                // while its flag is false, so a queue that succeeded is not
                                // created again. A false result leaves the flag false for the next
                                // round. An exception skips the queues after it in this round: a
                                // throw in MEM leaves APP and ORDER for a later round.
                                if (!InitMqCherkFirst)
                                {
                                    InitMqCherkFirst = ZenrarenMQManager.ZenrarenMQManager.MQCreateQueueBASE();
                                }

                                if (!InitMqCherkSecond)
                                {
                                    InitMqCherkSecond = ZenrarenMQManager.ZenrarenMQManager.MQCreateQueueMEM();
                                }

                                if (!InitMqCherkThird)
                                {
                                    InitMqCherkThird = ZenrarenMQManager.ZenrarenMQManager.MQCreateQueueAPP();
                                }

                                if (!InitMqCherkOrder)
                                {
                                    InitMqCherkOrder = ZenrarenMQManager.ZenrarenMQManager.MQCreateQueueORDER();
                                }
                            }
                            catch (Exception ex)
                            {
                                // The full exception text, stack included, is logged. Flags
                                // already set this round stay set, and record processing still
                                // runs in this round.
                                LogHelper.WriteDebugLog(typeof(WebSystemServiceTask), "创建MQ队列失败：" + ex.ToString());
                            }
                        }
                    }
                    #endregion

                    // Fetches this round's change records. They are handled one at a time in list
                    // order, with a 50 ms pause after each dispatched record, so a round of 100
                    // records adds at least 5 seconds before the 10-second wait.
                    List<web_sjscjl> web_sjscjlList = WebUploadRecordManager.Instance.GetWebSjscjlList(0);

                    // A null or empty list skips straight to the 10-second wait.
                    if (web_sjscjlList != null && web_sjscjlList.Count > 0)
                    {
                        foreach (var web_sjscjl in web_sjscjlList)
                        {
                            #region 同一记录，最多200次，则出错
                            // The retry count is kept under a lock on the shared dictionary, and
                            // any exception thrown inside this block is swallowed.
                            try
                            {
                                lock (webUploadRecordDicList)
                                {
                                    // The pk is marked as seen before the timeout check. That
                                    // keeps its counter alive through the next cleanup even when
                                    // this sighting times the record out.
                                    seenPkList.Add(web_sjscjl.pk);
                                    // The first sighting stores 0 and each later one adds 1, so
                                    // the value is the number of sightings minus one. For example,
                                    // a record returned in rounds 1, 2 and 3 holds 0, 1 and 2
                                    // after each of those rounds. The count grows once per round
                                    // in which the record is returned, whatever its handler did
                                    // the round before.
                                    if (!webUploadRecordDicList.ContainsKey(web_sjscjl.pk))
                                    {
                                        webUploadRecordDicList.Add(web_sjscjl.pk, 0);
                                    }
                                    else
                                    {
                                        int currCount = webUploadRecordDicList[web_sjscjl.pk];

                                        webUploadRecordDicList[web_sjscjl.pk] = currCount + 1;
                                    }

                                    // A record times out on its 202nd sighting, when the count
                                    // first reaches 201. Rounds are at least 10 seconds apart, so
                                    // this takes at least 201 waits, about 2010 seconds. The
                                    // record is written back with status 2 and the timeout text,
                                    // and its handler is not called. If the record keeps being
                                    // returned, each later sighting marks it again.
                                    if (webUploadRecordDicList[web_sjscjl.pk] > 200)
                                    {
                                        web_sjscjl.i_status = 2;
                                        // 更改字段状态 
                                        web_sjscjl.v_return = "请求超时";
                                        // The save runs while the lock is still held, so the
                                        // dictionary stays locked for as long as the write takes.
                                        WebUploadRecordManager.Instance.UpdateWebSjscjl(web_sjscjl);
                                        // continue leaves the lock, because lock releases its
                                        // monitor in a finally block, and moves on to the next
                                        // record. A timed-out record also skips the 50 ms pause at
                                        // the end of the loop body.
                                        continue;
                                    }
                                }
                            }
                            catch
                            {
                            }
                            #endregion

                            #region 根据类型 处理上传
                            // Each record goes to exactly one handler, chosen by i_type. An
                            // exception from any handler is caught below, so one failing record
                            // does not stop the rest of the list.
                            try
                            {
                                // i_type is a nullable int. A null type matches no case and falls
                                // to default, where it is rejected as unknown.
                                switch (web_sjscjl.i_type)
                                {
                                    #region 主体管理

                                    // Each case passes the whole record object to one handler and
                                    // uses no result from it. Only the checkout case below reads
                                    // an outcome back.
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateMerchantInfo:
                                        ObleTra.API.MerchantInfoManager.APIUpdateMerchantInfo.UpdateMerchantInfo(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 门店管理

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateShopInfo:
                                        ObleTra.API.ShopInfoManager.APIUpdateShopInfo.UpdateShopInfo(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 收银机管理

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteCashier:
                                        ObleTra.API.CashierManager.APIDeleteCashier.DeleteCashier(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_Cashier:
                                        ObleTra.API.CashierManager.APIAddCashier.AddCashier(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateCashier:
                                        ObleTra.API.CashierManager.APIUpdateCashier.UpdateCashier(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 单位管理

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteUnit:
                                        ObleTra.API.UnitManager.APIDeleteUnit.DeleteUnit(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_Unit:
                                        ObleTra.API.UnitManager.APIAddUnit.AddUnit(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateUnit:
                                        ObleTra.API.UnitManager.APIUpdateUnit.UpdateUnit(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 包间类型

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteRoomType:
                                        ObleTra.API.RoomTypeManager.APIDeleteRoomType.DeleteRoomType(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_RoomType:
                                        ObleTra.API.RoomTypeManager.APIAddRoomType.AddRoomType(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateRoomType:
                                        ObleTra.API.RoomTypeManager.APIUpdateRoomType.UpdateRoomType(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 包间信息

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteRoomInfo:
                                        ObleTra.API.RoomInfoManager.APIDeleteRoomInfo.DeleteRoomInfo(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_RoomInfo:
                                        ObleTra.API.RoomInfoManager.APIAddRoomInfo.AddRoomInfo(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateRoomInfo:
                                        ObleTra.API.RoomInfoManager.APIUpdateRoomInfo.UpdateRoomInfo(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 包厢结账规则

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteRoomRule:
                                        ObleTra.API.RoomRuleManager.APIDeleteRoomRule.DeleteRoomRule(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_RoomRule:
                                        ObleTra.API.RoomRuleManager.APIAddRoomRule.AddRoomRule(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateRoomRule:
                                        ObleTra.API.RoomRuleManager.APIUpdateRoomRule.UpdateRoomRule(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 手牌类型

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteHandType:
                                        ObleTra.API.HandTypeManager.APIDeleteHandType.DeleteHandType(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_HandType:
                                        ObleTra.API.HandTypeManager.APIAddHandType.AddHandType(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateHandType:
                                        ObleTra.API.HandTypeManager.APIUpdateHandType.UpdateHandType(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 手牌信息

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteHandInfo:
                                        ObleTra.API.HandInfoManager.APIDeleteHandInfo.DeleteHandInfo(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_HandInfo:
                                        ObleTra.API.HandInfoManager.APIAddHandInfo.AddHandInfo(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateHandInfo:
                                        ObleTra.API.HandInfoManager.APIUpdateHandInfo.UpdateHandInfo(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 手牌结账规则

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteHandRule:
                                        ObleTra.API.HandRuleManager.APIDeleteHandRule.DeleteHandRule(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_HandRule:
                                        ObleTra.API.HandRuleManager.APIAddHandRule.AddHandRule(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateHandRule:
                                        ObleTra.API.HandRuleManager.APIUpdateHandRule.UpdateHandRule(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 部门管理 

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteDepartment:
                                        ObleTra.API.DepartmentManager.APIDeleteDepartment.DeleteDepartment(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_Department:
                                        ObleTra.API.DepartmentManager.APIAddDepartment.AddDepartment(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateDepartment:
                                        ObleTra.API.DepartmentManager.APIUpdateDepartment.UpdateDepartment(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 操作员部门管理

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteOperDepartment:
                                        ObleTra.API.DepartmentManager.APIDeleteOperDepartment.DeleteOperDepartment(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_AddOperDepartment:
                                        ObleTra.API.DepartmentManager.APIAddOperDepartment.AddOperDepartment(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateOperDepartment:
                                        ObleTra.API.DepartmentManager.APIUpdateOperDepartment.UpdateOperDepartment(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 用户管理

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteOper:
                                        ObleTra.API.OperManager.APIDeleteOper.DeleteOper(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_AddOper:
                                        ObleTra.API.OperManager.APIAddOper.AddOper(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateOper:
                                        ObleTra.API.OperManager.APIUpdateOper.UpdateOper(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 岗位管理

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteDuty:
                                        ObleTra.API.DutyManager.APIDeleteDuty.DeleteDuty(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_Duty:
                                        ObleTra.API.DutyManager.APIAddDuty.AddDuty(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateDuty:
                                        ObleTra.API.DutyManager.APIUpdateDuty.UpdateDuty(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 小区管理

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteArea:
                                        ObleTra.API.AreaManager.APIDeleteArea.DeleteArea(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_Area:
                                        ObleTra.API.AreaManager.APIAddArea.AddArea(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateArea:
                                        ObleTra.API.AreaManager.APIUpdateArea.UpdateArea(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 技师类型管理

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteServiceType:
                                        ObleTra.API.ServiceTypeManager.APIDeleteServiceType.DeleteServiceType(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_ServiceType:
                                        ObleTra.API.ServiceTypeManager.APIAddServiceType.AddServiceType(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateServiceType:
                                        ObleTra.API.ServiceTypeManager.APIUpdateServiceType.UpdateServiceType(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 技师资料管理

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteServiceInfo:
                                        ObleTra.API.ServiceInfoManager.APIDeleteServiceInfo.DeleteServiceInfo(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_ServiceInfo:
                                        ObleTra.API.ServiceInfoManager.APIAddServiceInfo.AddServiceInfo(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateServiceInfo:
                                        ObleTra.API.ServiceInfoManager.APIUpdateServiceInfo.UpdateServiceInfo(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BatchUpdateServiceInfo:
                                        ObleTra.API.ServiceInfoManager.APIBatchUpdateServiceInfo.BatchUpdateServiceInfo(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 经营类别管理

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteGoodType:
                                        ObleTra.API.GoodTypeManager.APIDeleteGoodType.DeleteGoodType(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_GoodType:
                                        ObleTra.API.GoodTypeManager.APIAddGoodType.AddGoodType(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateGoodType:
                                        ObleTra.API.GoodTypeManager.APIUpdateGoodType.UpdateGoodType(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 商品资料管理

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteGoodInfo:
                                        ObleTra.API.GoodInfoManager.APIDeleteGoodInfo.DeleteGoodInfo(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADD_GoodInfo:
                                        ObleTra.API.GoodInfoManager.APIAddGoodInfo.AddGoodInfo(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateGoodInfo:
                                        ObleTra.API.GoodInfoManager.APIUpdateGoodInfo.UpdateGoodInfo(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BatchUpdateGoodInfo:
                                        ObleTra.API.GoodInfoManager.APIBatchUpdateGoodInfo.BatchUpdateGoodInfo(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 服务类别修改服务指标

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateServerCommission:
                                        ObleTra.API.ServiceInfoManager.APIServerCommission.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 修改员工默认提成

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_AutoUpdateServerCommission:
                                        ObleTra.API.EmpInfoManager.APIEmpAutoServerCommission.APIEmpAutoUpdateServerCommission.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 服务类别批量修改服务指标

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BatchUpdateServerCommission:
                                        ObleTra.API.ServiceInfoManager.APIBatchUpdateServerCommissionInfo.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 服务类别复制指标到其它类别

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ServerCommissionCopy:
                                        ObleTra.API.ServiceInfoManager.APIServerCommissionCopy.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 商品类别修改商品提成指标

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateGoodCommission:
                                        ObleTra.API.GoodInfoManager.APIGoodCommission.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 商品类别复制指标到其它类别

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_GoodCommissionCopy:
                                        ObleTra.API.GoodInfoManager.APIGoodCommissionCopy.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region  新增修改员工业绩提成
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADDPerformanceCommission://新增修改员工业绩提成
                                        ObleTra.API.EmpInfoManager.APIEmpAchievementCom.APIAddEmpAchievementComminssion.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdatePerformanceCommission://批量修改员工业绩提成
                                        ObleTra.API.EmpInfoManager.APIEmpAchievementCom.APIUpdateEmpAchievementComminssion.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeletePerformanceCommission://删除员工业绩提成
                                        ObleTra.API.EmpInfoManager.APIEmpAchievementCom.APIDeleteEmpAchievementComminssion.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_PerformanceCommissionCopy://复制到其它员工 业绩提成
                                        ObleTra.API.EmpInfoManager.APIEmpAchievementCom.APIUpdateEmpAchievementComminssionCopy.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADDMemCardRechargeCommission://修改员工充值卡提成
                                        ObleTra.API.EmpInfoManager.APIEmpCardCom.APIAddEmpCardRechargeCommission.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 新增修改员工充值提成

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateMemCardRechargeCommission:
                                        ObleTra.API.EmpInfoManager.APIEmpCardCom.APIUpdateEmpCardRechargeCommission.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteMemCardRechargeCommission:
                                        ObleTra.API.EmpInfoManager.APIEmpCardCom.APIDeleteEmpCardRechargeCommission.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemCardRechargeCommissionCopy:
                                        ObleTra.API.EmpInfoManager.APIEmpCardCom.APIUpdateEmpCardRechargeCommissionCopy.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 批量修改员工服务指标

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_EmpBatchUpdateEnabledServerCommission:
                                        ObleTra.API.EmpInfoManager.APIEmpBatchUpdateEnabledServerCommission.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 批量修改员工商品指标

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_EmpBatchUpdateEnabledGoodsCommission:
                                        ObleTra.API.EmpInfoManager.APIEmpBatchUpdateEnabledGoodsCommission.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 系统支付设置UPDATE

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ZenrarenPayXzfUpdate:
                                        ObleTra.API.ZenrarenPayManager.APIZenrarenPay.APIUpdateBaseZenrarenPay.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 系统支付设置-附加UPDATE

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ZenrarenPayOtherUpdate:
                                        ObleTra.API.ZenrarenPayManager.APIZenrarenOther.APIUpdateBaseZenrarenOther.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 员工上下班记录

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_EmpTechnicianClockIn:
                                        ObleTra.API.EmpInfoManager.APIEmpClockIn.APIEmpTechnicianClockIn.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    #endregion

                                    #region 员工提成记录
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_AddEmpCommissionRecord:
                                        ObleTra.API.EmpInfoManager.APIEmpComMoney.APIEmpCommissionRecord.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteEmpCommissionRecord:
                                        ObleTra.API.EmpInfoManager.APIEmpComMoney.APIDeleteEmpCommissionRecord.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 结账
                                    // Checkout is the only case that reads an outcome back.
                                    // CheckoutBills sets checkoutSuccess through its out
                                    // parameter, which starts as false.
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BossCheckOutBill:
                                        bool checkoutSuccess = false;
                                        ObleTra.API.BossUploadManager.APICheckoutBills.CheckoutBills(web_sjscjl, out checkoutSuccess);
                                        // On success, the record's retry count goes back to 0. For
                                        // example, a checkout record at count 5 that succeeds is
                                        // reset to 0. If the next fetch still returns it, that
                                        // sighting makes it 1, so it needs 201 more sightings
                                        // before it times out.
                                        if (checkoutSuccess)
                                        {
                                            try
                                            {
                                                // Uses the same lock as the counting step. The
                                                // ContainsKey test matters because assigning through
                                                // the Dictionary indexer would otherwise add a new
                                                // entry for a pk that has none.
                                                lock (webUploadRecordDicList)
                                                {
                                                    if (webUploadRecordDicList.ContainsKey(web_sjscjl.pk))
                                                    {
                                                        webUploadRecordDicList[web_sjscjl.pk] = 0;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        break;
                                    #endregion

                                    #region 反结账
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BossReCheckOutBill:
                                        ObleTra.API.BossUploadManager.APIRecheckoutBills.RecheckoutBills(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 开台
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BossOpenTable:
                                        ObleTra.API.BossUploadManager.APIOpenTable.OpenTable(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 交班+交班备份
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BossShift:
                                        ObleTra.API.BossUploadManager.APIShift.ShiftWork(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 门店修改订单状态
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BossUpdateOrderInfo:
                                        ObleTra.API.BossUploadManager.APIUpdateOrderInfo.UpdateOrderInfo(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 修改房间状态
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BossUpdateRoomInfo:
                                        ObleTra.API.BossUploadManager.APIUpdateRoomInfo.UpdateRoomInfo(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 百事通预约同步
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BossReservationInfo:
                                        ObleTra.API.BossUploadManager.APIReservationInfo.UpdateReservationInfo(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 添加清洁记录
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BossRoomClearInfo:
                                        ObleTra.API.BossUploadManager.APIRoomClear.UpdateRoomClear(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 更改支付状态
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BossUpdatePaymentInfo:
                                        ObleTra.API.BossUploadManager.ApiUpdatePaymentInfo.UpdatePaymentInfo(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 添加修改会员档案
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemberProfileAdd:
                                        ObleTra.API.MemberManager.MemberData.APIAddMemberProfile.UploadDataInfoWeb(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemberProfileUpdate:
                                        ObleTra.API.MemberManager.MemberData.APIUpdateMemberProfile.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    #endregion

                                    #region  刷新会员档案的金额
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemberProfileMoneyUpdate:
                                        ObleTra.API.MemberManager.MemberData.APIUpdateMemberProfileMoney.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 删除会员档案
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemberProfileDelete:
                                        ObleTra.API.MemberManager.MemberData.APIDeleteMemberProfile.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 修改会员档案积分
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemberIntegralUpdate:
                                        ObleTra.API.MemberManager.MemberData.APIUpdateMemberIntegral.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 修改会员充值时间
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemberProfileTimeUpdate:
                                        ObleTra.API.MemberManager.MemberData.APIUpdateMemberProfileTime.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 修改还原会员充值
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemberProfileReverseTimeUpdate:
                                        ObleTra.API.MemberManager.MemberData.APIMemberProfileReverseTime.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 添加规则
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BaseDataRuleAdd:
                                        ObleTra.API.BaseDataRule.APIRuleAdd.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 修改规则
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BaseDataRuleUpdate:
                                        ObleTra.API.BaseDataRule.APIRuleUpdate.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 删除规则
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BaseDataRuleDelete:
                                        ObleTra.API.BaseDataRule.APIRuleDelete.UploadDataInfoWeb(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 券限制类型设置
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateCouponsAstrict:
                                        ObleTra.API.CouponsAstrictManager.APIUpdateCouponsAstrict.UpdateCouponsAstrict(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 折扣套餐信息删除
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteDiscountPackage:
                                        ObleTra.API.DiscountPackageManager.APIDeleteDiscountPackage.DeleteDiscountPackage(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 折扣套餐信息添加
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_AddDiscountPackage:
                                        ObleTra.API.DiscountPackageManager.APIAddDiscountPackage.AddDiscountPackage(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 折扣套餐信息修改
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateDiscountPackage:
                                        ObleTra.API.DiscountPackageManager.APIUpdateDiscountPackage.UpdateDiscountPackage(web_sjscjl);
                                        break;
                                    #endregion
                                    #region 时价套餐信息删除
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteTimePackage:
                                        ObleTra.API.PackageManager.APIDeleteTimePackage.DeleteTimePackage(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 时价套餐信息添加
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_AddTimePackage:
                                        ObleTra.API.PackageManager.APIAddTimePackage.AddTimePackage(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 时价套餐信息修改
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateTimePackage:
                                        ObleTra.API.PackageManager.APIUpdateTimePackage.UpdateTimePackage(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 组合套餐信息分类删除
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteCombinationPackage:
                                        ObleTra.API.PackageManager.APIDeleteCombinationPackage.DeleteCombinationPackage(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 组合套餐信息分类添加
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_AddCombinationPackage:
                                        ObleTra.API.PackageManager.APIAddCombinationPackage.AddCombinationPackage(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 组合套餐信息分类修改
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateCombinationPackage:
                                        ObleTra.API.PackageManager.APIUpdateCombinationPackage.UpdateCombinationPackage(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 修改开台订单信息
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateOpenOrderInfo:
                                        ObleTra.API.OrderInfoManager.APIUpdateOrderInfo.UpdateOpenOrderInfo(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 分真修改员工信息
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateEmpStaffStatus:
                                        ObleTra.API.BossUploadManager.APIUpdateStaffStatusInfo.UpdateStaffStatusInfo(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 分真结账
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateWebOrderInfo:
                                        ObleTra.API.CheckoutManager.APIUpdateWebOrderInfo.UpdateWebOrderInfo(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 分真结账
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_CheckoutProtocolBill:
                                        ObleTra.API.CheckoutManager.APICheckoutProtocolBill.CheckoutProtocolBill(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 新增团队
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ADDTeachingAssistant:
                                        ObleTra.API.BossUploadManager.TeachingAssistantManager.APIADDTeachingAssistant.ADDTeachingAssistant(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 删除团队
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteTeachingAssistant:
                                        ObleTra.API.BossUploadManager.TeachingAssistantManager.APIDeleteTeachingAssistant.DeleteTeachingAssistant(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 修改团队
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateTeachingAssistant:
                                        ObleTra.API.BossUploadManager.TeachingAssistantManager.APIUpdateTeachingAssistant.UpdateTeachingAssistant(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 修改团队状态
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateEmpWorkClock:
                                        ObleTra.API.BossUploadManager.APIUpdateStaffClock.UpdateStaffClockInfo(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 删除钟小记
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DeleteEmpWorkClock:
                                        ObleTra.API.BossUploadManager.APIDelStaffClock.DelStaffClock(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 换绑设备
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_Add_SysParamsHardwareSerial:
                                        ObleTra.API.SysParamsHardwareManager.HardwareSerial.APIUpdateDeviceParameter.updateDeviceParamData(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 修改员工技能
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_UpdateEmpServerSkill:
                                        ObleTra.API.EmpInfoManager.APIEmpServerSkill.APIUpdateEmpServerSkill.UpdateEmpServerSkill(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 清空前十月之前无用数据
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ClearWebTenMonthBefore:
                                        ObleTra.API.SystemManager.APIDataBaseClearManager.DataBaseClearManager(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 清空当天零点之前订单
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_ClearWebOrderBefore:
                                        ObleTra.API.SystemManager.APIDataBaseOrderClearManager.DataBaseOrderClearManager(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 第三方-券关联信息维护
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_CouponRelationSave:
                                        ObleTra.API.ThirdPartyPlatformManager.APICouponRelationSave.UpdateCouponRelation(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 第三方-券关联信息删除
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_CouponRelationDelete:
                                        ObleTra.API.ThirdPartyPlatformManager.APICouponRelationDelete.DeleteCouponRelation(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 系统设置参数
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_Add_SysParams:
                                        ObleTra.API.SysParamsManager.APIAddSysParams.AddSysParams(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 短信基础信息保存
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_sms_save:
                                        ObleTra.API.SysParamsManager.APISmsSaveManager.SmsSaveManager(web_sjscjl);
                                        break;
                                    #endregion
                                    #region 硬件系统设置更改
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_Add_SysParamsHardware:
                                        ObleTra.API.SysParamsHardwareManager.APIAddSysParamsHardware.AddSysParamsHardware(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 硬件系统设置机械手链接电脑
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_Add_MdzSysParamsHardware:
                                        ObleTra.API.SysParamsHardwareManager.MdzHardware.APIAddMdzSysParamsHardware.AddMdzSysParamsHardware(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MdzSysParamsHardwareUpdate:
                                        ObleTra.API.SysParamsHardwareManager.MdzHardware.APIUpdateMdzSysParamsHardware.UpdateMdzSysParamsHardware(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MdzSysParamsHardwareDelete:
                                        ObleTra.API.SysParamsHardwareManager.MdzHardware.APIDeleteMdzSysParamsHardware.DeleteMdzSysParamsHardware(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 硬件系统设置机械手门开闭
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_Add_DoorMdzSysParamsHardware:
                                        ObleTra.API.SysParamsHardwareManager.MdzDoorHardware.APIAddDoorMdzSysParamsHardware.AddDoorMdzSysParamsHardware(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DoorMdzSysParamsHardwareUpdate:
                                        ObleTra.API.SysParamsHardwareManager.MdzDoorHardware.APIUpdateDoorMdzSysParamsHardware.UpdateDoorMdzSysParamsHardware(web_sjscjl);
                                        break;

                                    case (int)RCSynUploadEnum.RCSynUploadEnum_DoorMdzSysParamsHardwareDelete:
                                        ObleTra.API.SysParamsHardwareManager.MdzDoorHardware.APIDeleteDoorMdzSysParamsHardware.DeleteDoorMdzSysParamsHardware(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 会员参数修改
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemberParamsUpdate:
                                        ObleTra.API.MemberManager.MemberParams.APIUpdateMemberParams.UpdateMemberParams(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 会员类型修改
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemberTypeUpdate:
                                        ObleTra.API.MemberManager.MemberType.APIUpdateMemberType.UpdateMemberType(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 会员类型新增
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemberTypeAdd:
                                        ObleTra.API.MemberManager.MemberType.APIAddMemberType.AddMemberType(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 会员类型删除
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_MemberTypeDelete:
                                        ObleTra.API.MemberManager.MemberType.APIDeleteMemberType.DeleteMemberType(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 员工基本资料插入
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BaseEmpParamsAdd:
                                        ObleTra.API.EmpInfoManager.APIAddBaseEmpParams.AddBaseEmpParams(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 员工工作资料信息插入
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BusinessEmpInfoAdd:
                                        // An added employee goes up as a changed one does: the whole record, by its number.
                                        ObleTra.API.EmpInfoManager.APIUpdateBusinessEmpInfo.UpdateBusinessEmpInfo(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 修改员工工作资料信息
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BusinessEmpInfoUpdate:
                                        ObleTra.API.EmpInfoManager.APIUpdateBusinessEmpInfo.UpdateBusinessEmpInfo(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 删除员工工作资料
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BusinessEmpInfoDelete:
                                        ObleTra.API.EmpInfoManager.APIEmployeeInfo.APIDeleteBusinessEmpInfo.DeleteBusinessEmpInfo(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 更新员工工作资料状态
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BusinessEmpInfoStateTypeUpdate:
                                        ObleTra.API.EmpInfoManager.APIEmployeeInfo.APIUpdateBusinessEmpInfoStateType.UpdateBusinessEmpInfoStateType(web_sjscjl);
                                        break;
                                    #endregion

                                    #region 员工师傅底薪
                                    case (int)RCSynUploadEnum.RCSynUploadEnum_BusinessEmpOtherSalaryUpdate:
                                        ObleTra.API.EmpOtherSalaryManager.APIEmployeeInfo.APIUpdateBusinessEmpOtherSalary.UpdateBusinessEmpOtherSalary(web_sjscjl);
                                        break;
                                    #endregion

                                    // Any type code not listed above, and a null type, is written
                                    // back at once as failed with status 2. The reason text
                                    // carries the code in brackets, which are empty for a null
                                    // type.
                                    default:
                                        web_sjscjl.i_status = 2;
                                        web_sjscjl.v_return = "未知的上传类型[" + web_sjscjl.i_type.ToString() + "]";
                                        WebUploadRecordManager.Instance.UpdateWebSjscjl(web_sjscjl);
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A throwing handler leads to the record being marked failed with
                                // status 2 and a fixed failure text, then saved and logged with
                                // the type name. The loop then moves on to the 50 ms pause and the
                                // next record.
                                web_sjscjl.i_status = 2;
                                // 更改字段状态 
                                web_sjscjl.v_return = "处理失败";

                                WebUploadRecordManager.Instance.UpdateWebSjscjl(web_sjscjl);

                                // Casting i_type to RCSynUploadEnum puts the member name in the
                                // log. A code with no matching member prints as its number.
                                LogHelper.WriteDebugLog(typeof(WebSystemServiceTask), "处理失败" + ex.Message + ((RCSynUploadEnum)web_sjscjl.i_type.Value).ToString());
                            }
                            #endregion

                            // 缓冲

                            await Task.Delay(50);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches anything that escapes the per-record blocks, which ends this round's
                    // list early. An exception from getCCodeAndSCode or GetWebSjscjlList also
                    // lands here, so that round processes no records. The 10-second wait and the
                    // cleanup step still follow.
                    LogHelper.WriteDebugLog(typeof(WebSystemServiceTask), "处理失败" + ex.Message);
                }
                //调节间隔
                await Task.Delay(10000);

                // Counts rounds, not records. After 200 rounds, roughly 2000 seconds or more,
                // retry counters of records not seen pending in those rounds are dropped. Records
                // still pending keep their counts.
                clearCount++;

                // The cleanup has its own try, so a failure here cannot stop the next round from
                // starting.
                try
                {
                    // Runs on the 200th round since the last cleanup. For example, a pk seen only
                    // in round 150 of one window survives this cleanup, because it is in the seen
                    // set. It is dropped at the end of the next window if it does not show up
                    // again during that window.
                    if (clearCount >= 200)
                    {
                        // Iterates over a copy of the keys, because removing entries from a
                        // Dictionary while enumerating its own Keys would throw
                        // InvalidOperationException.
                        foreach (int pk in new List<int>(webUploadRecordDicList.Keys))
                        {
                            // A dropped pk that shows up again later starts over at 0, as on a
                            // first sighting, so it again needs 202 sightings to time out.
                            if (!seenPkList.Contains(pk))
                            {
                                webUploadRecordDicList.Remove(pk);
                            }
                        }
                        // Emptying the seen set starts a fresh window, so each cleanup judges only
                        // the last 200 rounds, and the round counter restarts with it.
                        seenPkList.Clear();
                        clearCount = 0;
                    }
                }
                catch
                {
                }
            }
        }

        #endregion
    }
}
