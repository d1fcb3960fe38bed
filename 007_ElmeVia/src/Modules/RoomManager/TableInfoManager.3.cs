using System;
using System.Collections.Generic;
using GarviTro;
using System.Dynamic;
using QuaviNex;
using ElmeVia.Modules.StaticVariables;
using WebSocketSharp;
using Newtonsoft.Json;

namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 房间信息操作类
    /// </summary>
    public partial class TableInfoManager
    {
        /// <summary>
        /// 打印补录记录
        /// </summary>
        /// <param name="e">房间实体</param>
        /// <param name="o">订单实体</param>
        /// <param name="isOpenTable">是否开台</param>
        private static void SupplementTheRecord(object e, object o, bool isOpenTable)
        {
            // Printing is best-effort: any exception here, including a failed cast of e or o, is
            // swallowed so a print failure never interrupts opening or supplementing a table.
            try
            {
                // Supplementary records are printed only under the CGJH soft version; every other
                // version returns before any cast or print.
                if (PublicVariables.CurrentVersion.CurrentSoftVersion != VersionManager.SoftVersionType.CGJH)
                {
                    return;
                }

                base_room_Info roomInfo = (base_room_Info)e;
                string m = "开台<br>";
                string title = "开台记录";
                if (!isOpenTable)
                {
                    m = "补录<br>";
                    title = "补录记录";
                }

                // A null control type means no record is printed at all, unlike type 0, which
                // still prints a "not controlled" line.
                int? recordType = roomInfo.i_czkz_type;
                if (!recordType.HasValue)
                {
                    return;
                }

                switch (recordType.GetValueOrDefault())
                {
                    case 0:
                        {
                            m += string.Format("房台:{0} 编号:{1} 设备:{2} 不控制<br>", roomInfo.room_name, roomInfo.room_no, roomInfo.mac_code);
                            PrinteHelper.PrintHelper.printSupplementRecord(title, m, 0);
                            break;
                        }

                    case 1:
                        {
                            m += string.Format("房台:{0} 编号:{1} 设备:{2} 插卡控制", roomInfo.room_name, roomInfo.room_no, roomInfo.mac_code);
                            m += "<br>停止计费时长:" + roomInfo.i_tzjfsc.ToString();
                            m += roomInfo.i_tzjf == 1 ? "<br>停止计费:是<br>" : "<br>停止计费:否<br>";
                            m += roomInfo.i_gbdk == 1 ? "关闭电控:是<br>" : "关闭电控:否<br>";
                            m += "提醒:" + roomInfo.i_remind.ToString() + "分钟<br>";
                            m += roomInfo.i_front_msg_tips == 1 ? "前台消息提示:是<br>" : "前台消息提示:否<br>";
                            m += roomInfo.i_room_flash_light_tips == 1 ? "房台闪亮：是<br>" : "房台闪亮：否<br>";
                            PrinteHelper.PrintHelper.printSupplementRecord(title, m, 0);
                            break;
                        }

                    case 2:
                        {
                            m += string.Format("房台:{0} 编号:{1} 设备:{2} 押金控制", roomInfo.room_name, roomInfo.room_no, roomInfo.mac_code);
                            // Only the deposit-control branch reads the order, so o must be a
                            // bill_order_data here; in cases 0 and 1 it may be null.
                            m += "<br>预付:" + ((bill_order_data)o).f_deposit_money.ToString() + " 元";
                            m += roomInfo.i_tzjf == 1 ? "<br>停止计费:是<br>" : "<br>停止计费:否<br>";
                            m += roomInfo.i_gbdk == 1 ? "关闭电控:是<br>" : "关闭电控:否<br>";
                            m += "离店提醒:" + roomInfo.i_remind.ToString() + "分钟<br>";
                            m += roomInfo.i_front_msg_tips == 1 ? "前台消息提示:是<br>" : "前台消息提示:否<br>";
                            m += roomInfo.i_room_flash_light_tips == 1 ? "房台闪亮：是<br>" : "房台闪亮：否<br>";
                            PrinteHelper.PrintHelper.printSupplementRecord(title, m, 0);
                            break;
                        }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 保存预付款记录
        /// </summary>
        /// <param name="e">房间实体</param>
        /// <param name="depositMoney">预付款</param>
        /// <param name="s">支付方式</param>
        private static void SaveDepositRecord(object e, decimal depositMoney, object s)
        {
            // A zero deposit, a missing room or a missing payment way saves nothing and sends
            // nothing to the server.
            if (e == null || depositMoney == decimal.Zero || s == null)
            {
                return;
            }

            try
            {
                base_room_Info roomInfo = (base_room_Info)e;
                base_cashier_way cashierWay = (base_cashier_way)s;
                bill_deposit_data depositData = new bill_deposit_data();
                depositData.mac_code = roomInfo.mac_code;
                depositData.f_deposit_money = depositMoney;
                depositData.i_operater_pk = roomInfo.i_operator_pk;
                depositData.i_type = 0;
                depositData.t_create_time = DateTime.Now;
                depositData.operater_name = PublicVariables.CurrentUser.user_name;
                depositData.deposit_payment_name = cashierWay.payment_name;
                depositData.i_deposit_payment_type = cashierWay.i_payment_type;
                depositData.i_cashier_way_pk = cashierWay.i_id;
                // Without an open shift the record is saved with no shift key or shift number.
                if (PublicVariables.CurrentShiftModel != null)
                {
                    depositData.i_shift_pk = PublicVariables.CurrentShiftModel.i_id;
                    depositData.shift_no = PublicVariables.CurrentShiftModel.shift_no;
                }

                // The local insert comes before the server report, so if serialization or the
                // request throws, the deposit row is already saved and the catch only shows an
                // error.
                BillDepositDataManager.GetInstance().Insert(depositData);
                sys_shop_reg_info shopRegInfo = ShopRegInfoManager.GetInstance().GetShopRegInfo();
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                // The original room object e is serialized, not a copy, so whatever fields it
                // holds at this moment are what the server receives.
                dictionary.Add("room_info", e);
                dictionary.Add("shop_info", shopRegInfo);
                dictionary.Add("money", depositMoney);
                dictionary.Add("i_deposit_payment_type", cashierWay.i_payment_type);
                dictionary.Add("p_itype", "");
                RequestServer.ExecTableIntegrate(JsonConvert.SerializeObject(dictionary));
            }
            catch (Exception ex)
            {
                MessageBoxHelper.MessageBoxShow_error(PublicFunction.GetMultiLanguage(50), "开台补录记录出错" + ex.ToString());
            }
        }

        /// <summary>
        ///  检测是否可以启台
        /// </summary>
        /// <param name="roomInfoModel">房间实体</param>
        /// <param name="message">信息</param>
        /// <returns></returns>
        public static bool IsStartOpenTable(base_room_Info roomInfoModel, out string message)
        {
            message = "";
            if (roomInfoModel == null)
            {
                message = "房台信息不存在！";
                return false;
            }

            // Statuses 3 and 5 block opening; every other status, including unknown values, is
            // allowed.
            if (roomInfoModel.i_status == 3)
            {
                message = "房台当前状态不能启台！";
                return false;
            }

            if (roomInfoModel.i_status == 5)
            {
                message = "房台已停用，不能启台！";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 切下线
        /// </summary>
        /// <param name="roomInfo"></param>
        /// <returns></returns>
        public static bool CutTableMessage(base_room_Info roomInfo, out string message)
        {
            message = "";
            if (roomInfo == null)
            {
                message = "房台信息为空！";
                return false;
            }

            // The room is reloaded by id so the checks below use stored status rather than the
            // possibly stale object passed in; a room deleted meanwhile gives the same "empty"
            // message.
            roomInfo = RoomManager.GetInstance().GetRoomInfoByID(roomInfo.i_id);
            if (roomInfo == null)
            {
                message = "房台信息为空！";
                return false;
            }

            // Status 0 gets its own message before the general status check, although that check
            // would also reject it.
            if (roomInfo.i_status == 0)
            {
                message = "房台未启用！";
                return false;
            }

            // Only statuses 1 and 2 may be taken offline; the online flag and temporary flag are
            // checked only for rooms that pass this.
            if (roomInfo.i_status != 1 && roomInfo.i_status != 2)
            {
                message = "房台当前状态不能切下线！";
                return false;
            }

            if (roomInfo.i_op_status == 0)
            {
                message = "房台未上线，不能切下线！";
                return false;
            }

            if (roomInfo.i_temp == 1)
            {
                message = "临时房台不能切下线！";
                return false;
            }

            return true;
        }
    }
}
