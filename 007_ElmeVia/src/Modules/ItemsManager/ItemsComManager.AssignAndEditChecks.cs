/*
 * Moves a prestore item to another bill, room or hand number, and checks whether an item may be
 * edited, may change staff, or is a service item flagged in bells. assignPrestoreItem rewrites the
 * item and, for a package, each child item, saves them through BillsManager, pushes the change to
 * the merchant app through SyncPrestoreItem, and recalculates both the new and the old bill. The
 * check methods only read the item; each returns false with a resource message, and the order of
 * their tests decides which message is given.
 */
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
                // An empty target bill leaves the item untouched and saves nothing.
                return false;
            }

            // The old room and hand numbers are taken before the room and hand blocks overwrite
            // them, because the mark text appended below names the old location.
            string tempOldTableNum = m_PrestoreItem.v_room_no;
            string tempOldHandNum = m_PrestoreItem.v_sp_no;

            bool result = false;

            // Every move sets this type code and marks the item unpaid again, whatever its earlier
            // state.
            m_PrestoreItem.i_chuda_type = 8;
            m_PrestoreItem.i_pay_status = 0;

            if (m_PrestoreItem.i_op_status == 0)
            {
                // The order time is stamped only on the first move out of status 0; items already
                // in status 1 keep their time.
                m_PrestoreItem.i_op_status = 1;
                //自动操作
                m_PrestoreItem.t_place_order_time = DateTime.Now;
            }

            // Only the first move records the origin bill. Later moves keep it, so v_zz_dd_no
            // always points at the bill the item started on.
            if (String.IsNullOrEmpty(m_PrestoreItem.v_zz_dd_no))
            {
                m_PrestoreItem.v_zz_dd_no = m_PrestoreItem.v_bills_no;
            }
            // The old bill number is kept so that bill's total can be recalculated after the item
            // leaves it.
            string tempOldBillNo = m_PrestoreItem.v_bills_no;
            m_PrestoreItem.v_bills_no = billNo;

            // The prefix is added only if it is not already there, so repeated moves do not stack
            // it; v_op_flag must not be null here.
            if (!m_PrestoreItem.v_op_flag.StartsWith(StringTable.Get(RES.ResZiXunYeWuLib_Lan97)))
            {
                m_PrestoreItem.v_op_flag = StringTable.Get(RES.ResZiXunYeWuLib_Lan97) + m_PrestoreItem.v_op_flag;
            }

            //房间信息
            if (roomInfoModel != null)
            {
                // The transfer text is built from the item's current room values before they are
                // replaced, so it must run before the next two assignments.
                m_PrestoreItem.v_zc_info = String.Concat(new string[] {
                    m_PrestoreItem.v_room_name, StringTable.Get(RES.ResZiXunYeWuLib_Lan16),
                    m_PrestoreItem.v_room_no, StringTable.Get(RES.ResZiXunYeWuLib_Lan17),
                    roomInfoModel.v_name, StringTable.Get(RES.ResZiXunYeWuLib_Lan16),
                    roomInfoModel.v_no, StringTable.Get(RES.ResZiXunYeWuLib_Lan18) });
                m_PrestoreItem.v_room_name = roomInfoModel.v_name;
                m_PrestoreItem.v_room_no = roomInfoModel.v_no;
            }

            //手牌信息
            if (handInfoModel != null)
            {
                // This block runs after the room block, so when both models are given, its
                // transfer text and the room taken from the hand record replace what the room
                // block wrote.
                m_PrestoreItem.v_zc_info = String.Concat(new string[] {
                    m_PrestoreItem.v_sp_name, StringTable.Get(RES.ResZiXunYeWuLib_Lan16),
                    m_PrestoreItem.v_sp_no, StringTable.Get(RES.ResZiXunYeWuLib_Lan17),
                    handInfoModel.v_name, StringTable.Get(RES.ResZiXunYeWuLib_Lan16),
                    handInfoModel.v_no, StringTable.Get(RES.ResZiXunYeWuLib_Lan18) });
                m_PrestoreItem.v_sp_no = handInfoModel.v_no;
                m_PrestoreItem.v_sp_name = handInfoModel.v_name;
                m_PrestoreItem.v_room_name = handInfoModel.v_room_name;
                m_PrestoreItem.v_room_no = handInfoModel.v_room_no;
            }

            //如果不为空
            if (memModel != null)
            {
                // The returned object replaces the local reference, so every later write and the
                // save act on whatever SetMemberDiscount returned.
                m_PrestoreItem = ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetMemberDiscount(memModel, m_PrestoreItem);
            }

            // With no hand number after the move, the mark records the old room number; otherwise
            // it records the old hand number.
            if (String.IsNullOrEmpty(m_PrestoreItem.v_sp_no))
            {
                m_PrestoreItem.v_mark = m_PrestoreItem.v_mark
                    + String.Format(StringTable.Get(RES.ResZiXunYeWuLib_Lan12), tempOldTableNum);
            }
            else
            {
                m_PrestoreItem.v_mark = m_PrestoreItem.v_mark
                    + String.Format(StringTable.Get(RES.ResZiXunYeWuLib_Lan99), tempOldHandNum);
            }

            // The returned result reflects only this parent update; child updates below do not
            // change it.
            result = new BillsManager().UpdatePrestoreItem(m_PrestoreItem);

            //判断为套餐的情况
            if (result && m_PrestoreItem.i_item_classify == 2)
            {
                //更新套餐子项目
                List<bill_prestore_item> prestoreItemModels
                    = new BillsManager().GetPrestoreItemsTaoCanModel(m_PrestoreItem.v_dishes_key);

                // Children of a package (classify 2) are found by the parent's v_dishes_key and
                // copy its bill, origin bill, location, transfer text and times.
                foreach (var xiaoxiangItem in prestoreItemModels)
                {
                    string tempChildTableNum = xiaoxiangItem.v_room_no;
                    string tempChildHandNum = xiaoxiangItem.v_sp_no;

                    xiaoxiangItem.i_chuda_type = m_PrestoreItem.i_chuda_type;
                    xiaoxiangItem.i_op_status = 1;
                    xiaoxiangItem.i_pay_status = 0;
                    xiaoxiangItem.t_create_time = m_PrestoreItem.t_create_time;
                    xiaoxiangItem.t_place_order_time = m_PrestoreItem.t_place_order_time;
                    xiaoxiangItem.v_bills_no = m_PrestoreItem.v_bills_no;
                    xiaoxiangItem.v_zz_dd_no = m_PrestoreItem.v_zz_dd_no;
                    xiaoxiangItem.v_room_name = m_PrestoreItem.v_room_name;
                    xiaoxiangItem.v_room_no = m_PrestoreItem.v_room_no;
                    xiaoxiangItem.v_sp_no = m_PrestoreItem.v_sp_no;
                    xiaoxiangItem.v_sp_name = m_PrestoreItem.v_sp_name;
                    xiaoxiangItem.v_zc_info = m_PrestoreItem.v_zc_info;

                    // The branch follows the parent's hand number, so all children pick the same
                    // branch as the parent, but each appends its own old room or hand number.
                    if (String.IsNullOrEmpty(m_PrestoreItem.v_sp_no))
                    {
                        xiaoxiangItem.v_mark = xiaoxiangItem.v_mark
                            + String.Format(StringTable.Get(RES.ResZiXunYeWuLib_Lan12), tempChildTableNum);
                    }
                    else
                    {
                        xiaoxiangItem.v_mark = xiaoxiangItem.v_mark
                            + String.Format(StringTable.Get(RES.ResZiXunYeWuLib_Lan99), tempChildHandNum);
                    }

                    new BillsManager().UpdatePrestoreItem(xiaoxiangItem);
                    ItemsComManager.SyncPrestoreItem(xiaoxiangItem);
                }
            }

            // Sync sends only the item's current bill number, which at this point is the new bill.
            ItemsComManager.SyncPrestoreItem(m_PrestoreItem);
            Instance.calculateBillMoeny(billNo);
            // Both bills are recalculated; when the target equals the old bill, the same bill is
            // calculated twice.
            Instance.calculateBillMoeny(tempOldBillNo);
            return result;
        }

        /// <summary>
        /// Returns true only for a non-null item that passes every check; a null item gives the
        /// Lan6 message, and the first failing check sets the message, e.g. a paid item with
        /// i_status 1 reports Lan2, not Lan0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsModifyItemRow(bill_prestore_item prestoreItemModel, out string message)
        {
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

                // A bill number that contains the literal "销售" blocks editing; v_bills_no must not
                // be null.
                if (prestoreItemModel.v_bills_no.Contains("销售"))
                {
                    message = StringTable.Get(RES.ResZiXunYeWuLib_Lan4);
                    return false;
                }
                // 正常可修改和删除
                return true;
            }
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
            if (prestoreItemModel.v_bills_no.Contains(StringTable.Get(RES.ResZiXunYeWuLib_Lan53))
                || prestoreItemModel.v_bills_no.Contains("销售"))
            {
                message = "非计时类项目,不能更换员工";
                return false;
            }
            // Without isEmpFlag, passing the state checks is enough; the employee lookup below
            // runs only when the flag is set.
            if (!isEmpFlag)
            {
                return true;
            }

            // The item's technician is looked up among employees by matching the item's
            // non-specified staff number against the employee number.
            var jsEmpModelList = new EmployeeManager()
                 .GetJSEmployeeInfoModelLists(0).Where(p => p.v_no == prestoreItemModel.v_no_specify_guest_no).ToList();
            // Exactly one match is accepted only if it has i_type 1 and no t_alone_time; one match
            // otherwise gives Lan9, several give Lan8, and none gives Lan10.
            if (jsEmpModelList != null && jsEmpModelList.Count == 1)
            {
                var loadBallModels = jsEmpModelList[0];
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


        /// <summary>
        /// 同步预存项目：项目的变更按账单号转给商户 APP
        /// </summary>
        public static void SyncPrestoreItem(bill_prestore_item prestoreItem)
        {
            // Only the bill number is passed, so the sync works on that bill rather than on the
            // single item.
            ElmeVia.Modules.WebManager.WebAppServiceManager.Instance.SyncMerchantAppUpdateItem(prestoreItem.v_bills_no);
        }

        /// <summary>
        /// Returns true only for a non-null item with classify 0 whose service record exists and
        /// whose i_item_in_bells is not 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsServerModelInBells(bill_prestore_item prestoreItem)
        {

            if (prestoreItem == null)
            {
                return false;
            }

            if (prestoreItem.i_item_classify != 0)
            {
                return false;
            }

            // i_item_pk must hold a value here; reading Value on an empty nullable throws.
            int tempItemPkId = prestoreItem.i_item_pk.Value;


            base_server_item_info server_item_info_model = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(tempItemPkId);
            if (server_item_info_model == null)
            {
                return false;
            }

            int tempValue = 0;
            int? tempResult = server_item_info_model.i_item_in_bells;
            // This is a lifted comparison, so a null i_item_in_bells is not equal to 0 and the
            // method returns true; for example, null gives true, 0 gives false, and 1 gives true.
            if (tempResult == tempValue)
            {
                return false;
            }
            return true;
        }

        #endregion


    }
}
