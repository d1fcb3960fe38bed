using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;

namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// 项目业务通用类
    /// </summary>
    public partial class ItemsComManager
    {

        #region Prestore

        /// <summary>
        /// 根据房间信息和手牌信息，更新预存项目
        /// </summary>
        /// <param name="m_PrestoreItem"></param>
        /// <param name="billNo"></param>
        /// <param name="roomInfoModel"></param>
        /// <param name="handInfoModel"></param>
        /// <param name="memModel"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool assignPrestoreItem(bill_prestore_item m_PrestoreItem, string billNo,
            base_room_Info roomInfoModel, base_hand_info handInfoModel, mem_data memModel)
        {
            //账单编号
            if (String.IsNullOrEmpty(billNo))
            {
                return false;
            }

            // Capture the old table and hand numbers before they are overwritten. The remark
            // appended later must name where the item came from.
            string tempOldTableNum = m_PrestoreItem.f_op_table_num;
            string tempOldHandNum = m_PrestoreItem.f_op_hand_num;

            bool result = false;

            m_PrestoreItem.i_chuda_type = 8;
            m_PrestoreItem.i_pay_status = 0;

            if (m_PrestoreItem.i_op_status == 0)
            {
                m_PrestoreItem.i_op_status = 1;
                //自动操作
                m_PrestoreItem.t_place_order_time = DateTime.Now;
            }

            // Only the first move records the origin bill. Later moves keep it, so f_old_bill_num
            // always points at the bill the item started on.
            if (String.IsNullOrEmpty(m_PrestoreItem.f_old_bill_num))
            {
                m_PrestoreItem.f_old_bill_num = m_PrestoreItem.f_bill_num;
            }
            // Keep the bill being left so its totals can be recalculated after the item is removed
            // from it.
            string tempOldBillNo = m_PrestoreItem.f_bill_num;
            m_PrestoreItem.f_bill_num = billNo;

            // Add the prefix only once, so repeated moves do not stack it onto the flag.
            if (!m_PrestoreItem.f_op_flag.StartsWith(StringTable.Get(RES.ResZiXunYeWuLib_Lan97)))
            {
                m_PrestoreItem.f_op_flag = StringTable.Get(RES.ResZiXunYeWuLib_Lan97) + m_PrestoreItem.f_op_flag;
            }

            //房间信息
            if (roomInfoModel != null)
            {
                // The text is built from the current table before it is replaced, so it reads old
                // location, then new location.
                m_PrestoreItem.f_change_desc = String.Concat(new string[] {
                    m_PrestoreItem.f_op_table, StringTable.Get(RES.ResZiXunYeWuLib_Lan16),
                    m_PrestoreItem.f_op_table_num, StringTable.Get(RES.ResZiXunYeWuLib_Lan17),
                    roomInfoModel.f_room_name, StringTable.Get(RES.ResZiXunYeWuLib_Lan16),
                    roomInfoModel.f_room_num, StringTable.Get(RES.ResZiXunYeWuLib_Lan18) });
                m_PrestoreItem.f_op_table = roomInfoModel.f_room_name;
                m_PrestoreItem.f_op_table_num = roomInfoModel.f_room_num;
            }

            //手牌信息
            if (handInfoModel != null)
            {
                // This runs after the room block. When both a room and a hand are passed, the
                // hand's text and the hand's room replace what the room block set.
                m_PrestoreItem.f_change_desc = String.Concat(new string[] {
                    m_PrestoreItem.f_op_hand, StringTable.Get(RES.ResZiXunYeWuLib_Lan16),
                    m_PrestoreItem.f_op_hand_num, StringTable.Get(RES.ResZiXunYeWuLib_Lan17),
                    handInfoModel.f_hand_name, StringTable.Get(RES.ResZiXunYeWuLib_Lan16),
                    handInfoModel.f_hand_num, StringTable.Get(RES.ResZiXunYeWuLib_Lan18) });
                m_PrestoreItem.f_op_hand_num = handInfoModel.f_hand_num;
                m_PrestoreItem.f_op_hand = handInfoModel.f_hand_name;
                m_PrestoreItem.f_op_table = handInfoModel.f_room_name;
                m_PrestoreItem.f_op_table_num = handInfoModel.f_room_num;
            }

            //如果不为空
            if (memModel != null)
            {
                // The returned model replaces the local reference. Everything below, including the
                // save, uses that instance.
                m_PrestoreItem = ItemsComManager.updatePrestoreItemByMemInfo(m_PrestoreItem, memModel);
            }

            // Choose the remark by whether a hand number is set after the move. The remark is
            // appended rather than replaced, so it grows by one entry per move.
            if (String.IsNullOrEmpty(m_PrestoreItem.f_op_hand_num))
            {
                m_PrestoreItem.f_remark = m_PrestoreItem.f_remark
                    + String.Format(StringTable.Get(RES.ResZiXunYeWuLib_Lan12), tempOldTableNum);
            }
            else
            {
                m_PrestoreItem.f_remark = m_PrestoreItem.f_remark
                    + String.Format(StringTable.Get(RES.ResZiXunYeWuLib_Lan99), tempOldHandNum);
            }

            // The method's result is this parent save only. The child saves below do not change
            // it.
            result = new BillsManager().UpdatePrestoreItem(m_PrestoreItem);

            //判断为套餐的情况
            if (result && m_PrestoreItem.i_item_classify == 2)
            {
                //更新套餐子项目
                List<bill_prestore_item> prestoreItemModels
                    = new BillsManager().GetPrestoreItemsTaoCanModel(m_PrestoreItem.f_prestore_num);

                foreach (var xiaoxiangItem in prestoreItemModels)
                {
                    // Read each child's own old location first. Its remark names the child's
                    // previous table or hand, not the parent's.
                    string tempChildTableNum = xiaoxiangItem.f_op_table_num;
                    string tempChildHandNum = xiaoxiangItem.f_op_hand_num;

                    xiaoxiangItem.i_chuda_type = m_PrestoreItem.i_chuda_type;
                    xiaoxiangItem.i_op_status = 1;
                    xiaoxiangItem.i_pay_status = 0;
                    xiaoxiangItem.t_create_time = m_PrestoreItem.t_create_time;
                    xiaoxiangItem.t_place_order_time = m_PrestoreItem.t_place_order_time;
                    xiaoxiangItem.f_bill_num = m_PrestoreItem.f_bill_num;
                    xiaoxiangItem.f_old_bill_num = m_PrestoreItem.f_old_bill_num;
                    xiaoxiangItem.f_op_table = m_PrestoreItem.f_op_table;
                    xiaoxiangItem.f_op_table_num = m_PrestoreItem.f_op_table_num;
                    xiaoxiangItem.f_op_hand_num = m_PrestoreItem.f_op_hand_num;
                    xiaoxiangItem.f_op_hand = m_PrestoreItem.f_op_hand;
                    xiaoxiangItem.f_change_desc = m_PrestoreItem.f_change_desc;

                    // Branch on the parent's hand number, not the child's, so the parent and its
                    // children always get the same kind of remark.
                    if (String.IsNullOrEmpty(m_PrestoreItem.f_op_hand_num))
                    {
                        xiaoxiangItem.f_remark = xiaoxiangItem.f_remark
                            + String.Format(StringTable.Get(RES.ResZiXunYeWuLib_Lan12), tempChildTableNum);
                    }
                    else
                    {
                        xiaoxiangItem.f_remark = xiaoxiangItem.f_remark
                            + String.Format(StringTable.Get(RES.ResZiXunYeWuLib_Lan99), tempChildHandNum);
                    }

                    new BillsManager().UpdatePrestoreItem(xiaoxiangItem);
                    // Each child is synced right after its own save.
                    ItemsComManager.SyncPrestoreItem(xiaoxiangItem);
                }
            }

            // The parent is synced after its children, and this happens even when the save failed.
            ItemsComManager.SyncPrestoreItem(m_PrestoreItem);
            // Recalculate both bills, since one gains the item and the other loses it. When the
            // target is the same bill, it is simply recalculated twice.
            new BillsComManager().RecalcBillMoney(billNo);
            new BillsComManager().RecalcBillMoney(tempOldBillNo);
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsModifyItemRow(bill_prestore_item prestoreItemModel, out string message)
        {
            // Checks run in a fixed order. Only the first matching rule's message is returned.
            message = "";
            if (prestoreItemModel != null)
            {
                if (prestoreItemModel.i_status == 1)
                {
                    message = StringTable.Get(RES.ResZiXunYeWuLib_Lan2);
                    return false;
                }

                if (prestoreItemModel.i_status == 2)
                {
                    message = StringTable.Get(RES.ResZiXunYeWuLib_Lan3);
                    return false;
                }

                if (prestoreItemModel.i_ydc == 2)
                {
                    message = StringTable.Get(RES.ResZiXunYeWuLib_Lan5);
                    return false;
                }

                if (prestoreItemModel.i_pay_status == 1)
                {
                    //已支付
                    message = StringTable.Get(RES.ResZiXunYeWuLib_Lan0);
                    return false;
                }

                // This is a literal text match on the source bill number, not a resource string.
                if (prestoreItemModel.f_source_bill_num.Contains("销售"))
                {
                    message = StringTable.Get(RES.ResZiXunYeWuLib_Lan4);
                    return false;
                }
                // 正常可修改和删除
                return true;
            }
            // A null item is not editable and gets its own message.
            message = StringTable.Get(RES.ResZiXunYeWuLib_Lan6);
            return false;
        }


        /// <summary>
        /// 判断项目项目是否可换员工
        /// </summary>
        /// <param name="prestoreItemModel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsItemChangeEmployee(bill_prestore_item prestoreItemModel, out string message
            , bool isEmpFlag = false)
        {
            message = "";
            if (prestoreItemModel == null)
            {
                message = StringTable.Get(RES.ResZiXunYeWuLib_Lan6);
                return false;
            }
            if (prestoreItemModel.i_status == 1)
            {
                message = StringTable.Get(RES.ResZiXunYeWuLib_Lan2);
                return false;
            }
            if (prestoreItemModel.i_status == 2)
            {
                message = StringTable.Get(RES.ResZiXunYeWuLib_Lan3);
                return false;
            }
            if (prestoreItemModel.i_pay_status == 1)
            {
                message = StringTable.Get(RES.ResZiXunYeWuLib_Lan0);
                return false;
            }
            // Items whose source bill matches either marker are treated as non-timed and cannot
            // change staff.
            if (prestoreItemModel.f_source_bill_num.Contains(StringTable.Get(RES.ResZiXunYeWuLib_Lan53))
                || prestoreItemModel.f_source_bill_num.Contains("销售"))
            {
                message = "非计时类项目,不能更换员工";
                return false;
            }
            // Without isEmpFlag, only the item state is checked and the employee lookup is
            // skipped.
            if (!isEmpFlag)
            {
                return true;
            }

            // The item's operator is looked up among employees by matching i_op_emp against
            // f_emp_num.
            var jsEmpModelList = new EmployeeManager()
                 .GetJSEmployeeInfoModelLists(0).Where(p => p.f_emp_num == prestoreItemModel.i_op_emp).ToList();
            // Exactly one match is required. Several matches and no match are rejected with
            // different messages.
            if (jsEmpModelList != null && jsEmpModelList.Count == 1)
            {
                var loadBallModels = jsEmpModelList[0];
                // Only an employee with i_type 1 and no t_alone_time value may be swapped.
                if (loadBallModels.i_type == 1 && !loadBallModels.t_alone_time.HasValue)
                {
                    return true;
                }
                message = StringTable.Get(RES.ResZiXunYeWuLib_Lan9);
                return false;
            }
            if (jsEmpModelList != null && jsEmpModelList.Count > 1)
            {
                message = StringTable.Get(RES.ResZiXunYeWuLib_Lan8);
                return false;
            }
            message = StringTable.Get(RES.ResZiXunYeWuLib_Lan10);
            return false;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsServerModelInBells(bill_prestore_item prestoreItem)
        {

            if (prestoreItem == null)
            {
                return false;
            }

            // Only items with classify 0 can be reached by the bell. All other classifies return
            // false.
            if (prestoreItem.i_item_classify != 0)
            {
                return false;
            }

            // .Value throws InvalidOperationException when i_item_pk has no value.
            int tempItemPkId = prestoreItem.i_item_pk.Value;


            base_server_item_info server_item_info_model = CacheDataFunction.Instance.GetItemServerInfo(tempItemPkId);
            if (server_item_info_model == null)
            {
                return false;
            }

            int tempValue = 0;
            int? tempResult = server_item_info_model.i_item_in_bells;
            // A null flag does not equal 0 in a lifted comparison. So a null i_item_in_bells
            // counts as reachable, and only an explicit 0 excludes the item.
            if (tempResult == tempValue)
            {
                return false;
            }
            return true;
        }

        #endregion


    }
}
