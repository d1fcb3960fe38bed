/*
 * A 30-second dispatcher timer starts background passes that bill time-based consumption items for
 * open hands. Each pass checks hands with status 1 whose role has consumption rules switched on.
 * It works out how many whole rule blocks have passed after the role's exceed minutes, subtracts
 * the overtime prestore items the order already has, and adds one prestore item for each missing
 * block, stopping at the role's capping money. AddDispatcherTimerRule must be called to start
 * billing. A static task field stops passes from overlapping. CreateRolesPrestoreItem checks the
 * hand and order again before it writes the item and the new hand totals.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;

namespace ElmeVia.Modules.ItemsManager
{
    public class HandConsumptionRuleManager
    {
        /// <summary>
        /// 定时开台按规则消费
        /// </summary>
        public static DispatcherTimer m_handTimer;
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so this
        /// should be called from a thread that has a running dispatcher.
        /// </summary>
        public static void AddDispatcherTimerRule()
        {
            if (m_handTimer == null)
            {
                m_handTimer = new DispatcherTimer();
                // The interval is 30 s, and the first tick comes one interval after Start.
                m_handTimer.Interval = TimeSpan.FromMilliseconds(30000);
                m_handTimer.Tick += HandConsumptionRule;
                m_handTimer.Start();
                return;
            }
        }

        /// <summary>
        /// Holds the task for the latest pass. The tick handler reads it to decide whether a new
        /// pass may begin.
        /// </summary>
        private static Task m_handTask;

        private static void HandConsumptionRule(object sender, EventArgs e)
        {
            // The work runs on a pool task so database calls do not block the dispatcher thread; a
            // tick is skipped while the previous run is still going.
            if (m_handTask != null && !m_handTask.IsCompleted) { return; }
            var task = new Task(HandConsumptionRuleTheard);
            m_handTask = task;
            task.Start();
        }

        /// <summary>
        /// The body runs synchronously up to the final await, so the wrapping Task in
        /// HandConsumptionRule finishes only after every hand has been processed.
        /// </summary>
        public static async void HandConsumptionRuleTheard()
        {
            var handList = HandManager.Instance.GetHandStatusList();
            // If any of the three lookup lists is null or empty, the whole pass ends and nothing
            // is billed.
            if (handList == null || handList.Count == 0) { return; }
            var handTypeList = HandManager.Instance.GetHandTypeModelList();
            if (handTypeList == null || handTypeList.Count == 0) { return; }
            var handRoleList = HandManager.Instance.GetHandRolesList();
            if (handRoleList == null || handRoleList.Count == 0) { return; }
            var serviceItemList = GoodsManagement.Instance.GetServiceItemModelList();
            foreach (var handInfo in handList)
            {
                // Only hands with status 1 are billed.
                if (handInfo.i_status != 1) { continue; }
                var handType = handTypeList.Where(r => r.pk == handInfo.i_type_pk).FirstOrDefault();
                if (handType == null) { continue; }
                var handRole = handRoleList.Where(r => r.pk == handType.i_hand_role).FirstOrDefault();
                if (handRole == null) { continue; }
                if (handRole.i_enable_consumption_roles == 0) { continue; }
                //计算加钟时间
                var openHandTime = handInfo.t_deal_time.Value;
                // A deal time later than the current clock would give a negative duration, so that
                // hand is skipped.
                if (openHandTime > DateTime.Now) { continue; }
                var useTime = DateTime.Now - handInfo.t_deal_time.Value;
                var useTotalMinute = useTime.TotalMinutes;
                if (useTotalMinute < handRole.i_consumption_exceed_minute.Value) { continue; }
                var roleTotalMinute = useTotalMinute - handRole.i_consumption_exceed_minute.Value;
                if (roleTotalMinute < handRole.i_consumption_roles_minute.Value) { continue; }
                var item = serviceItemList.FirstOrDefault(r => r.pk == handRole.i_consumption_server_pk.Value);
                if (item == null) { continue; }
                // Example: with 10 exceed minutes and 30 rule minutes, a hand open 75 minutes
                // gives 65 rule minutes, so floor(65/30) = 2 blocks. At 39 minutes the check above
                // skips the hand, because 29 is less than 30.
                var exceedCount = GarviTro.Common.DataExtensions.ConvertObjectToInt(Math.Floor(roleTotalMinute / handRole.i_consumption_roles_minute.Value));
                var prestoreItemsList = BillsManager.Instance.GetPrestoreItemsDDModelForOberTimeItem(handInfo.v_dd_no);
                if (prestoreItemsList != null && prestoreItemsList.Count > 0)
                {
                    // Existing overtime items for the order count as blocks already billed. With 2
                    // blocks and 1 existing item, 1 item is added. With 2 or more existing items,
                    // the hand is skipped.
                    if (exceedCount <= prestoreItemsList.Count) { continue; }
                    exceedCount -= prestoreItemsList.Count;
                }
                for (int i = 0; i < exceedCount; i++)
                {
                    decimal totalAmount = 0;
                    // The list is fetched again on each iteration, so the sum includes items added
                    // on earlier iterations of this loop.
                    prestoreItemsList = BillsManager.Instance.GetPrestoreItemsDDModelForOberTimeItem(handInfo.v_dd_no);
                    //计算金额
                    if (prestoreItemsList != null && prestoreItemsList.Count > 0)
                    {
                        totalAmount += prestoreItemsList.Sum(r => r.f_total_money.Value);
                    }
                    //检测封顶折扣
                    if (handRole.f_consumption_capping_money > 0 &&
                        totalAmount >= handRole.f_consumption_capping_money)
                    {
                        // Once the order's overtime total reaches the cap, nothing more is added.
                        // The remaining iterations query again and skip.
                        continue;
                    }
                    CreateRolesPrestoreItem(item, handInfo, handType, handRole, totalAmount);
                }
            }
            // This only adds a 20 ms delay after all items have been written.
            await tDiv();
        }

        private static async Task tDiv()
        {
            await Task.Delay(20);
        }

        private static void CreateRolesPrestoreItem(GarviTro.base_server_item_info item, GarviTro.base_hand_info handInfo, GarviTro.base_hand_type handType, GarviTro.base_hand_role handRole, decimal totalAmount)
        {
            // The hand list may be stale by now, so the current hand is read again and must still
            // have status 1.
            var currentHand = HandManager.Instance.GetHandModel(handInfo.pk);
            if (currentHand == null) { return; }
            if (currentHand.i_status != 1) { return; }
            decimal price = item.f_retail_price.Value;
            decimal newTotalAmount = item.f_retail_price.Value + totalAmount;
            // A null or zero cap means no capping, because a lifted comparison with null is false.
            // Example: price 50, existing total 180, cap 200 gives a new total of 230, so the
            // price is cut to 20.
            if (handRole.f_consumption_capping_money > 0 &&
                newTotalAmount > handRole.f_consumption_capping_money)
            {
                //总金额 大于 封顶 则自动截至计费项
                price = handRole.f_consumption_capping_money.Value - totalAmount;
            }
            var dd_info = BillsManager.Instance.GetBillOrderDataModel(handInfo.v_dd_no);
            if (dd_info != null)
            {
                // If the order has status -2 or 2, no item is created.
                if (dd_info.i_status == -2) { return; }
                if (dd_info.i_status == 2) { return; }
            }
            //创建加钟预存消费项
            var addItem = new GarviTro.bill_prestore_item();

            addItem.v_bills_no = handInfo.v_dd_no;
            addItem.i_item_classify = 0;
            addItem.i_item_pk = item.pk;
            addItem.v_item_no = item.v_no;
            addItem.v_item_name = item.v_name;
            addItem.f_amount = 1;
            addItem.v_item_type_no = item.v_type_no;
            addItem.v_item_type_name = item.v_type_name;
            addItem.f_price = price;
            addItem.v_specs = null;
            addItem.t_place_order_time = DateTime.Now;
            addItem.i_status = 0;
            addItem.i_op_status = 1;
            addItem.v_operator_name = PublicVariables.CurrentUser.v_name;
            addItem.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
            addItem.t_dc_time = DateTime.Now;
            addItem.i_pay_status = 0;
            addItem.i_tcry_pk = null;
            addItem.v_tcry_name = null;
            addItem.i_salesman_pk = 0;
            addItem.v_salesman_no = null;
            addItem.v_salesman_name = null;
            addItem.v_specify_guest_pk = null;
            addItem.v_specify_guest_no = null;
            addItem.v_specify_guest_name = null;
            addItem.v_overtime_pk = null;
            addItem.v_overtime_no = null;
            addItem.v_overtime_name = null;
            addItem.v_call_clock_pk = null;
            addItem.v_call_clock_no = null;
            addItem.v_call_clock_name = null;
            addItem.v_select_clock_pk = null;
            addItem.v_select_clock_no = null;
            addItem.v_select_clock_name = null;
            addItem.v_addbell_clock_pk = null;
            addItem.v_addbell_clock_no = null;
            addItem.v_addbell_clock_name = null;
            addItem.t_create_time = DateTime.Now;
            addItem.v_waiter_status = null;
            addItem.v_hand_no = handInfo.v_dd_no;
            addItem.v_sp_no = handInfo.v_no;
            addItem.v_sp_name = handInfo.v_name;
            addItem.v_tcyy = null;
            // The mark text depends on the hand type's ticket service cycle. The role's exceed
            // minutes are passed as a format argument.
            if (handType.i_tickets_server_cycle == 0)
            {
                addItem.v_mark = $"[故障7]";
            }
            else
            {
                addItem.v_mark = MultiLanguages.Instance.GetLanguageByID(71774, handRole.i_consumption_exceed_minute);
            }
            addItem.v_zz_dd_no = null;
            addItem.i_czqy_pk = handInfo.i_room_area_pk.ToString();
            addItem.i_ldpc = null;
            addItem.i_kq_dstx = null;
            addItem.i_kq_yybb = null;
            // The item is one unit at full price with no discount. Modify price and total money
            // both equal the capped price.
            addItem.i_discount = 100;
            addItem.i_ydc = 0;
            addItem.v_zc_info = null;
            addItem.f_modify_price = price;
            addItem.f_total_money = price;
            addItem.i_fkpc = null;
            addItem.i_jfjz = null;
            addItem.i_chuda = null;
            addItem.i_chuda_type = 0;
            addItem.i_cpzs_type = 0;
            addItem.f_return_amount = 0;
            addItem.f_member_price = 0;
            // Each item gets a new GUID key.
            addItem.v_dishes_key = System.Guid.NewGuid().ToString();
            addItem.t_tc_time = DateTime.Now;
            addItem.i_dstx_time = null;
            addItem.i_service_duration = 0;
            addItem.f_salesman_money = 0;
            addItem.f_item_integral = 0;
            addItem.i_item_list_type = MultiLanguages.Instance.GetLanguageByID(24520);
            addItem.v_danwei_name = item.v_unit_name;
            addItem.v_no_specify_guest_pk = null;
            addItem.v_no_specify_guest_no = null;
            addItem.v_no_specify_guest_name = null;
            addItem.v_room_no = handInfo.v_room_no;
            addItem.v_room_name = handInfo.v_room_name;

            // handInfo is the same object on every iteration of the caller's loop, so these totals
            // build up with each item added in this pass.
            handInfo.f_sp_money = handInfo.f_sp_money + addItem.f_price;
            handInfo.f_dd_money = handInfo.f_dd_money + addItem.f_price;
            var latestHand = HandManager.Instance.GetHandModel(handInfo.pk);
            // If the hand's order number has changed since the list was read, the mismatch is
            // logged and neither the item nor the money is saved.
            if (handInfo.v_dd_no != latestHand.v_dd_no)
            {
                SystemLogger.InsertLoggerToSystem(MultiLanguages.Instance.GetLanguageByID(71902), MultiLanguages.Instance.GetLanguageByID(71814, handInfo.v_dd_no, latestHand.v_dd_no), 0);
                return;
            }

            // The item is written first. The hand totals computed above are saved next, and then
            // the addition is logged.
            BillsManager.Instance.AddPrestoreItem(addItem);
            HandManager.Instance.UpdateHandItemMoney(handInfo.pk, handInfo.f_sp_money.Value, handInfo.f_dd_money.Value);
            SystemLogger.InsertLoggerToSystem(MultiLanguages.Instance.GetLanguageByID(71902), MultiLanguages.Instance.GetLanguageByID(71918, addItem.v_bills_no, DateTime.Now), 0);
        }


    }
}
