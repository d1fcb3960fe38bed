/*
 * Flags open rooms and pending orders that are close to the end of the time their billing rule
 * covers, so they can be shown as reminders. Two DispatcherTimers drive it: every 5 seconds
 * calRoomCost walks the room list, and every 30 seconds calHandCost walks active pending orders.
 * Both reload the cached rule list ctrRules and pass each eligible item to calRemindTime. That
 * method compares consumed minutes with the minutes the rule covers, and records the order number
 * in CurrentRoom or CurrentHand and in the shared queue lastPayTimeList. Callers then query
 * remindTable, remindHand and the getCurrentRemind methods, which read the head of that queue, and
 * clear entries with deleteRemindTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.RoomManager;
using QuaviNex.Log;
using System.Windows.Threading;

namespace ElmeVia.Modules.RulesManager
{
    /// <summary>
    /// 计费规则提醒
    /// </summary>
    public class PaymentRuleRemindManager
    {
        /// <summary>
        /// 当前房间
        /// </summary>
        private Dictionary<string, base_room_Info> CurrentRoom;
        /// <summary>
        /// 当前挂单
        /// </summary>
        private Dictionary<string, base_hand_info> CurrentHand;
        /// <summary>
        /// 预提醒单号列表
        /// </summary>
        private List<string> lastPayTimeList;

        //计费规则
        private List<base_time_rules> ctrRules;

        /// <summary>
        /// Returns the object created at type initialization. The constructor is also public, and
        /// any object built with it keeps its own separate dictionaries and queue.
        /// </summary>
        public static PaymentRuleRemindManager Instance
        {
            get
            {
                return PaymentRuleRemindManager.sInstance;
            }
        }

        //计费规则
        private base_time_rules RuleOfcurrtentTime(int ruleNo)
        {
            base_time_rules rule;

            // Searches only the list cached by the latest calRoomCost or calHandCost pass. A
            // missing list, an empty list or an unmatched key yields null, which both callers
            // treat as a skip.
            if (ctrRules != null && ctrRules.Count>0)
            {
                rule = ctrRules.FirstOrDefault(pp => pp.pk == ruleNo);
            }
            else
            {
                rule = null;
            }
            return rule;
        }


        //计算房价定时器
        DispatcherTimer calRoomCostTimer;
        //添加房间计费定时器
        public void AddCalRoomMoneyTimer()
        {
            // Later calls do nothing, so this object only ever has one 5-second timer. A
            // DispatcherTimer ticks on the Dispatcher thread that created it.
            if (calRoomCostTimer != null)
                return;

            calRoomCostTimer = new DispatcherTimer();
            calRoomCostTimer.Interval = TimeSpan.FromMilliseconds(5000);
            calRoomCostTimer.Tick += CalRoomCostTimer_Tick;
            calRoomCostTimer.Start();

        }

        private void CalRoomCostTimer_Tick(object sender, EventArgs e)
        {
            calRoomCost();
        }

        /// <summary>
        /// 计算预提醒房价
        /// </summary>
        public void calRoomCost()
        {
            List<base_room_Info> infoList = RoomInfoManager.Instance.GetRoomInfoModelList();

            if (infoList == null || infoList.Count == 0)
                return;

            // When a room-type selection exists, every room type key above zero that is absent
            // from it is collected. That key list and the room list are handed to
            // TableInfoManager.getShowDeleteRoomInfo before any reminder check runs.
            string[] select = TableInfoManager.getShowSelectRoomType();
            if (select != null && select.Count() > 0)
            {
                List<base_room_type> roomtypes = RoomInfoManager.Instance.GetRoomTypeModelList();
                if (roomtypes != null)
                {
                    List<int> deleterooms = new List<int>();
                    foreach (base_room_type type in roomtypes)
                    {
                        if (type.pk > 0 && select != null && select.Count() > 0 && !select.Contains(type.pk.ToString()))
                        {
                            deleterooms.Add(type.pk);
                        }
                    }
                    //过滤显示删除客房信息
                    TableInfoManager.getShowDeleteRoomInfo(deleterooms, infoList);
                }
            }

            // Reloaded on each pass so that RuleOfcurrtentTime matches against the current rules.
            ctrRules = TimeRulesManager.Instance.GetTimeRulesModelList();
            base_time_rules rule = null;
            foreach (var item in infoList)
            {
                try
                {
                    // Comparing a null Nullable with 0 is false, so a null rule key passes this
                    // test and is caught by the null check two steps below.
                    if (item.i_jfgz_pk == 0)
                        continue;

                    if (item.i_ztjf == 1)
                    {
                        //暂停计价时不重新计算，保留计价
                        continue;
                    }

                    if (item.i_jfgz_pk == null || item.i_status == 0)
                        continue;

                    rule = RuleOfcurrtentTime(item.i_jfgz_pk.Value);

                    if (rule == null)
                        continue;

                    // i_jfgz_pk_wait is cleared on each room that reaches this point, before the
                    // reminder check runs.
                    item.i_jfgz_pk_wait = 0;
                    calRemindTime(rule, item, null, false);
                }
                catch (Exception ex)
                {
                    // A failing room is logged with its number and rule name, and the loop moves
                    // on to the next room.
                    string sError = string.Format("客房信息 {0}-{1}-价格信息--{2}",
                        item.v_no, item.v_jfgz_name, ex.ToString());
                    LogHelper.WriteInfoLog(typeof(PaymentRuleRemindManager), sError);
                }
            }
        }

        //定时器
        DispatcherTimer dispatcherTimerRule;

        //添加定时器规则计算挂单预提醒
        public void AddDispatcherTimerRule()
        {
            // Same single-creation guard as AddCalRoomMoneyTimer, here with a 30-second interval.
            if (dispatcherTimerRule != null)
                return;

            dispatcherTimerRule = new DispatcherTimer();
            dispatcherTimerRule.Interval = TimeSpan.FromMilliseconds(30000);
            dispatcherTimerRule.Tick += DispatcherTimerRule_Tick;
            dispatcherTimerRule.Start();
        }

        private void DispatcherTimerRule_Tick(object sender, EventArgs e)
        {
            calHandCost();
        }


        /// <summary>
        /// 计算预提醒挂单房价
        /// </summary>
        public async void calHandCost()
        {
            // Only orders with i_disable 0 and i_status 1 are considered, and an empty result ends
            // the pass.
            List<base_hand_info> handList = HandManager.Instance.GetHandModelList()
                .Where(pp => pp.i_disable == 0 && pp.i_status == 1).ToList();

            if (handList == null || handList.Count == 0)
                return;

            ctrRules = TimeRulesManager.Instance.GetTimeRulesModelList();
            base_time_rules rule = null;
            foreach (var hand in handList)
            {
                // Same skip rules as for rooms, but no wait field is reset here.
                if (hand.i_jfgz_pk == 0)
                    continue;

                if (hand.i_ztjf == 1)
                    continue;

                if (hand.i_jfgz_pk == null || hand.i_status == 0)
                    continue;

                rule = RuleOfcurrtentTime(hand.i_jfgz_pk.Value);

                if (rule == null)
                    continue;

                try
                {
                    calRemindTime(rule, null, hand, true);
                }
                catch (Exception ex)
                {
                    string sError = string.Format("挂单信息 {0}-价格信息--{1}",
                        hand.v_dd_no, ex.ToString());
                    LogHelper.WriteInfoLog(typeof(PaymentRuleRemindManager), sError);
                }
                // The 50 ms await after each order hands control back to the dispatcher between
                // orders, so a pass over 20 orders takes at least one second. Because the method
                // is async void, the timer tick does not wait for the pass to finish.
                await delayRemind();
            }
        }


        private async Task delayRemind()
        {
            await Task.Delay(50);
        }

        /// <summary>
        /// 计算预提醒
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="info"></param>
        /// <param name="hand"></param>
        /// <param name="isHand"></param>
        private void calRemindTime(base_time_rules rule, base_room_Info info, base_hand_info hand, bool isHand = false)
        {
            // Despite their names, leftTime holds consumed whole minutes and leftSecond holds
            // remaining minutes. db is the number of minutes the rule covers.
            long leftTime;
            string ddNo;
            long db, leftSecond;
            if (rule == null)
                return;

            // isHand picks whether info or hand is read. Only the matching argument must be
            // non-null; the other one is ignored.
            if (info == null && !isHand)
                return;

            if (hand == null && isHand)
                return;

            //未开启预提醒
            if (rule.i_kq_dstx == 0)
                return;

            // Only rule types 0, 1 and 4 get a covered-minutes value below. Every other type is
            // left alone.
            if (rule.i_jfgz_type != 0 && rule.i_jfgz_type != 1 && rule.i_jfgz_type != 4)
                return;

            //已消费时间（分）
            if (isHand)
            {
                // Integer division truncates to whole minutes, so 119 seconds count as 1 minute.
                // These .Value reads throw when either field is null; for rooms and pending orders
                // the caller's catch logs it.
                leftTime = (hand.i_ztsc.Value + hand.i_jfsc.Value) / 60;
                ddNo = hand.v_dd_no;
            }
            else
            {
                leftTime = (info.i_ztsc.Value + info.i_jfsc.Value) / 60;
                ddNo = info.v_dd_no;
            }

            //计费规则可用时间（分）
            db = 0;
            // Type 1 reads i_bd_xs as hours and converts it to minutes, type 4 reads i_fz_mfz as
            // minutes, and type 0 is fixed at 60. Example: type 1 with i_bd_xs 2 gives db 120, and
            // 7000 paused plus billed seconds give leftTime 116, so leftSecond is 4.
            if (rule.i_jfgz_type == 1)
            {
                db = rule.i_bd_xs.Value * 60;
            }
            else if (rule.i_jfgz_type == 4)
            {
                db = rule.i_fz_mfz.Value;
            }
            else if (rule.i_jfgz_type == 0)
            {
                db = 60;
            }

            leftSecond = db - leftTime;
            //剩余时间小于计费规则配置的预提醒时间生成预提醒表
            if (leftSecond < rule.i_dstx_time)
            {
                // With i_dstx_time 10, the example above (4 < 10) is queued. Once the item is past
                // its covered time the value stays negative and keeps passing this test, but the
                // add methods return early for numbers already in their dictionary.
                if (isHand)
                {
                    addRemindHand(hand.v_dd_no, hand);
                }
                else
                {
                    addRemindTable(info.v_dd_no, info);
                }
            }

            // Past the covered time (e.g. leftTime 121 against db 120 gives -1), the number leaves
            // lastPayTimeList but keeps its dictionary entry. The add methods therefore keep
            // returning early, and the number is not queued again unless deleteRemindTable clears
            // the entry first.
            if (leftSecond < 0)
            {
                deleteRemindTableFromList(ddNo);
            }
        }

        //添加预提醒客房表
        private void addRemindTable(string ddNo, base_room_Info info)
        {
            if (string.IsNullOrEmpty(ddNo))
            {
                return;
            }
            if (CurrentRoom.ContainsKey(ddNo))//存在预提醒表 不需预提醒
            {
                return;
            }
            // New numbers are appended to lastPayTimeList, which rooms and orders share, so queue
            // order is the order in which items first crossed the threshold. The stored room
            // object is the one from that pass and is not replaced later.
            if (!lastPayTimeList.Contains(ddNo))
            {
                lastPayTimeList.Add(ddNo);
            }
            CurrentRoom.Add(ddNo, info);
        }

        //添加预提醒挂单表
        private void addRemindHand(string ddNo, base_hand_info hand)
        {
            if (string.IsNullOrEmpty(ddNo))
            {
                return;
            }
            if (CurrentHand.ContainsKey(ddNo))
            {
                return;
            }
            // Same rules as addRemindTable, applied to CurrentHand. A number already queued by a
            // room is not added to the shared queue a second time.
            if (!lastPayTimeList.Contains(ddNo))
            {
                lastPayTimeList.Add(ddNo);
            }
            CurrentHand.Add(ddNo, hand);
        }


        //客房预提醒
        public void deleteRemindTable(string ddNo)
        {
            // Removes the number from both dictionaries but leaves lastPayTimeList unchanged.
            // While that number is still at the head of the queue, both getCurrentRemind methods
            // return null.
            if (string.IsNullOrEmpty(ddNo))
            {
                return;
            }
            if ((CurrentRoom != null) && (CurrentRoom.ContainsKey(ddNo)))
            {
                CurrentRoom.Remove(ddNo);
            }
            if ((CurrentHand != null) && (CurrentHand.ContainsKey(ddNo)))
            {
                CurrentHand.Remove(ddNo);
            }      
        }

        //包间预提醒提示
        public bool remindTable(string ddNo)
        {
            // True while the number has a CurrentRoom entry, including after an overrun has
            // removed it from the queue.
            if (string.IsNullOrEmpty(ddNo) || CurrentRoom == null || CurrentRoom.Count == 0)
            {
                return false;
            }
            
            if (CurrentRoom.ContainsKey(ddNo))
            {
                return true;
            }
            return false;
        }

        //预提醒单号删除
        public void deleteRemindTableFromList(string ddNo)
        {
            if (lastPayTimeList == null || (lastPayTimeList.Count) <= 0 || string.IsNullOrEmpty(ddNo))
            {
                return;
            }
            if (lastPayTimeList.Contains(ddNo))
            {
                lastPayTimeList.Remove(ddNo);
            }
        }

        //获取客房预提醒信息
        public base_room_Info getCurrentRemindTable()
        {
            if (lastPayTimeList == null || lastPayTimeList.Count==0)
            {
                return null;
            }

            // Only the head of the shared queue is examined, so a pending-order number at the head
            // makes this return null even if later entries are rooms. Queue entries are never null
            // or empty, because the add methods reject such numbers.
            string ddNo = lastPayTimeList.FirstOrDefault().ToString();
            if (string.IsNullOrEmpty(ddNo))
            {
                return null;
            }
            if (CurrentRoom == null || (CurrentRoom.Count == 0))
            {
                return null;
            }
            if (CurrentRoom.ContainsKey(ddNo))
            {
                return  CurrentRoom[ddNo];
            }
            return null;
        }

        //获取挂单预提醒信息
        public base_hand_info getCurrentRemindHand()
        {
            if (lastPayTimeList == null || lastPayTimeList.Count == 0)
            {
                return null;
            }

            // Mirror of getCurrentRemindTable for CurrentHand: a room number at the head of the
            // queue makes this return null.
            string ddNo = lastPayTimeList.FirstOrDefault().ToString();
            if (string.IsNullOrEmpty(ddNo))
            {
                return null;
            }
            if (CurrentHand == null || (CurrentHand.Count == 0))
            {
                return null;
            }
            if (CurrentHand.ContainsKey(ddNo))
            {
                return CurrentHand[ddNo];
            }
            return null;
        }



        //挂单预提醒提示
        public bool remindHand(string ddNo)
        {
            // True while the number has a CurrentHand entry, whether or not it is still queued.
            if (string.IsNullOrEmpty(ddNo) || CurrentHand == null || (CurrentHand.Count <= 0))
            {
                return false;
            }
            
            if (CurrentHand.ContainsKey(ddNo))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Created during static initialization, before any caller can read Instance.
        /// </summary>
        private static PaymentRuleRemindManager sInstance = new PaymentRuleRemindManager();

        public PaymentRuleRemindManager()
        {
            // All four collections start empty. ctrRules is replaced on every calRoomCost or
            // calHandCost pass.
            CurrentRoom = new Dictionary<string, base_room_Info>();
            CurrentHand = new Dictionary<string, base_hand_info>();
            lastPayTimeList = new List<string>();
            ctrRules = new List<base_time_rules>();
        }
    }
}
