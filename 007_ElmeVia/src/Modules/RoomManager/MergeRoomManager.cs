/*
 * Checks whether a table may join a merge, then links a selected table and a list of tables into
 * one group, with one parent table and children that store the parent's number in v_gl_no.
 * MergeTablesMessage reloads the table by its key and rejects it at the first failing rule,
 * returning a user-facing message. MergeUsingSelectTable picks the parent from the list or the
 * selected table and saves each changed table through RoomInfoManager. The merge method does not
 * run the check itself.
 */
using System.Collections.Generic;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;

namespace ElmeVia.Modules.RoomManager
{
    public class MergeRoomManager
    {
        /// <summary>
        /// Returns true only when every rule passes, and message is then empty; flag lets a table
        /// with no order pass.
        /// </summary>
        public static bool MergeTablesMessage(base_room_Info roomInfo, out string message, bool flag = false)
        {
            message = "";
            if (roomInfo == null)
            {
                message = "请指定桌位！";
                return false;
            }

            // The passed object is used only for its pk, so the rules below read freshly loaded
            // data rather than the caller's copy.
            roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(roomInfo.pk);
            if (roomInfo == null)
            {
                message = "请确认桌台状态!";
                return false;
            }

            if (roomInfo.i_status == 0)
            {
                message = "桌台还未开台不允许合并!";
                return false;
            }

            // Since status 0 was already rejected, any status other than 1 or 2 is reported as a
            // reservation.
            if (roomInfo.i_status != 1 && roomInfo.i_status != 2)
            {
                message = "预订桌位不允许合并!";
                return false;
            }

            if (roomInfo.i_temp == 1)
            {
                message = "旧版系统临时桌位不允许并台！";
                return false;
            }

            if (roomInfo.i_op_type == 1)
            {
                message = "临时桌不允许并台！";
                return false;
            }

            bill_order_data orderData = BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
            if (orderData == null)
            {
                // With flag set, a missing order returns true at once, skipping the member-card
                // and settled-bill rules.
                if (flag)
                {
                    return true;
                }
                message = "未找到桌台订单不允许合并!";
                return false;
            }

            if (orderData.i_member_pk > 0)//会员卡原小票是否有会员卡信息
            {
                message = "会员卡订单不允许并台";
                return false;
            }

            if (orderData.i_leave_order > 0)
            {
                message = "埋单后不允许并台";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 主动合并
        /// </summary>
        /// <param name="roomInfo"></param>
        /// <param name="roomInfoLists"></param>
        public static void MergeUsingSelectTable(base_room_Info roomInfo, List<base_room_Info> roomInfoLists)
        {
            string str = $"持台5主动合并桌台：{roomInfo.v_no}，{roomInfoLists.Count}";
            LogHelper.WriteInfoLog(typeof(MergeRoomManager), str);

            //桌台序号
            string parentRoomNo = null;
            // Only the first list entry already in a group decides the parent: for entries [None,
            // Child of A, Parent B], parentRoomNo becomes A.
            foreach (base_room_Info item in roomInfoLists)
            {
                if (item.i_op_status == (int)RoomOpStatus.Parent)
                {
                    parentRoomNo = item.v_no;
                    break;
                }
                else if (item.i_op_status == (int)RoomOpStatus.Child)
                {
                    parentRoomNo = item.v_gl_no;
                    break;
                }
            }

            // When no listed table is grouped, the selected table becomes or stays the parent; a
            // status matching none of the three cases leaves parentRoomNo null.
            if (string.IsNullOrEmpty(parentRoomNo))
            {
                switch (roomInfo.i_op_status)
                {
                    case (int)RoomOpStatus.None:
                        roomInfo.i_op_status = (int)RoomOpStatus.Parent;
                        roomInfo.i_op_type = (int)RoomOpType.Merge;
                        RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
                        parentRoomNo = roomInfo.v_no;
                        break;
                    case (int)RoomOpStatus.Parent:
                        parentRoomNo = roomInfo.v_no;
                        break;
                    case (int)RoomOpStatus.Child:
                        parentRoomNo = roomInfo.v_gl_no;
                        break;
                    default:
                        break;
                }
            }
            else if (parentRoomNo != roomInfo.v_no)
            {
                roomInfo.v_gl_no = parentRoomNo;
                roomInfo.i_op_status = (int)RoomOpStatus.Child;
                roomInfo.i_op_type = (int)RoomOpType.Merge;
                RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
            }


            foreach (base_room_Info item in roomInfoLists)
            {
                // Parents and tables already linked to any number are left unchanged, so a table
                // in another group is not moved.
                if(item.i_op_status != (int)RoomOpStatus.Parent && string.IsNullOrEmpty(item.v_gl_no))
                {
                    item.v_gl_no = parentRoomNo;
                    item.i_op_status = (int)RoomOpStatus.Child;
                    item.i_op_type = (int)RoomOpType.Merge;
                    RoomInfoManager.Instance.UpdateRoomInfo(item);
                }
            }

            str = $"持台5主动合并桌台结束：{roomInfo.v_no}，{roomInfoLists.Count}";
            LogHelper.WriteInfoLog(typeof(MergeRoomManager), str);
        }
    }
}
