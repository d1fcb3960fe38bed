/*
 * Handles the room list's actions: opening a room, recording a deposit against a bill, switching
 * room lights when a room's status changes, flagging rooms whose bills have stayed unsettled too
 * long, removing those flags when web or API orders are deleted, and saving cleaning records. The
 * flagged rooms live in static lists on DataExtensions: StopTableNoListForSJ, StopTableNoListForFX
 * and EmployClearTimeList, which other code reads between calls. ModifyRoomLightStatus picks the
 * open or the close path from the room status, and both paths end in OpenLightControlDevice. Order
 * deletion runs deleteRemindTableFromList, then deleteRemindTable, then either DeleteWebPayOrder
 * or DelRemindTableAndMoveRemindTable, which refreshes every room it returns through
 * CheckOutManager.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.CloudServerHelper;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.WebManager;
using GarviTro.BLL.FrontSettingManagement;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Modules.OutsideDevice;

namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 包房列表操作业务管理类
    /// </summary>
    public partial class TableInfoManager
    {
        #region 房间开台点击操作
        /// <summary>
        /// 手牌管理实例
        /// </summary>
        HandManager handManager = HandManager.Instance;

        /// <summary>
        /// 门店管理实例
        /// </summary>
        SoftShopManagement softShopManager = SoftShopManagement.Instance;

        /// <summary>
        /// 执行房台开台操作
        /// </summary>
        /// <param name="iTableNoPk"></param>
        /// <param name="tableNo"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public bool doTableInStutas(int iTableNoPk, string tableNo, string tableName)
        {
            // The result stays false unless the hand manager reports success, so callers can only
            // tell success from failure; the message filled in through resultMsg is not passed
            // back.
            bool bResult = false;
            string resultMsg = "";
            #region 进行普通开台操作

            // Opening the room is handed entirely to HandManager with NormalAccess, which checks
            // the room and records the opening.
            if (!handManager.DoHandInTableOut(HandAccessTypeEnum.NormalAccess, iTableNoPk, tableNo, tableName, ref resultMsg))
            {
                return bResult;
            }
            #endregion

            bResult = true;
            return bResult;
        }

        #endregion

        #region 执行定金操作截获

        /// <summary>
        /// 订单管理
        /// </summary>
        BillsManager billsManager = new BillsManager();

        /// <summary>
        /// 执行点击操作，返回是否完成操作
        /// </summary>
        /// <param name="updateParameter"></param>
        /// <returns></returns>
        public bool DoClickDipositHandle(Dictionary<string, object> updateParameter)
        {
            bool bResult = false;
            // A null dictionary is rejected before any bill or deposit data is touched.
            if (updateParameter == null)
            {
                return bResult;
            }

            int billpk = 0;
            if (updateParameter.ContainsKey("pk"))
            {
                // The pk value is parsed from its string form, so a non-numeric value throws here
                // rather than returning false; a missing key leaves billpk at 0.
                billpk = int.Parse(updateParameter["pk"].ToString());
            }
            // A missing, zero or negative pk rejects the request, for example "pk" = "0" returns
            // false with nothing written.
            if (billpk <= 0)
            {
                return bResult;
            }

            string bill_no = "";
            // The bill number is optional here; without v_dd_no the deposit record and the deposit
            // slip get an empty bill number.
            if (updateParameter.ContainsKey("v_dd_no"))
            {
                bill_no = updateParameter["v_dd_no"].ToString();
            }

            #region 进行账单修改操作

            // The bill is updated first with the whole dictionary, and the deposit is only
            // recorded after that succeeds, so a failed update writes no deposit.
            if (!billsManager.UpdateBillOrderData(updateParameter))
            {
                return bResult;
            }

            #endregion

            //记录操作信息
            decimal iPrice = 0;
            if (updateParameter.ContainsKey("f_price"))
            {
                // decimal.Parse throws on a non-numeric f_price; a missing or non-positive price
                // skips the deposit step but the method still returns true once the bill update
                // has succeeded.
                iPrice = decimal.Parse(updateParameter["f_price"].ToString());
            }
            if (iPrice > 0)
            {
                string cashier_way_no = "";
                if (updateParameter.ContainsKey("v_cashier_way_no"))
                {
                    cashier_way_no = updateParameter["v_cashier_way_no"].ToString();
                }
                string cashier_way_name = "";
                if (updateParameter.ContainsKey("v_cashier_way_name"))
                {
                    cashier_way_name = updateParameter["v_cashier_way_name"].ToString();
                }
                string shift_no = "";
                if (updateParameter.ContainsKey("v_shift_pos_no"))
                {
                    shift_no = updateParameter["v_shift_pos_no"].ToString();
                }
                string shift_name = "";
                if (updateParameter.ContainsKey("v_shift_name"))
                {
                    shift_name = updateParameter["v_shift_name"].ToString();
                }

                // The deposit record joins the shop serial number, the bill number, the current
                // employee and the cashier way and shift taken from the dictionary.
                bill_deposit_data entity = new bill_deposit_data();
                entity.v_serial_no = SoftShopManagement.Instance.GetShopInfoModel().v_serial_no;
                entity.v_dd_no = bill_no;
                // The operator is stored as employee number and name joined by a slash, for
                // example "E01" and a name give "E01/" followed by the name.
                entity.v_operater = SystemInformation.CurrentEmpModel.v_no + "/" + SystemInformation.CurrentEmpModel.v_name;
                entity.v_cashier_way_no = cashier_way_no;
                entity.v_cashier_way_name = cashier_way_name;
                entity.v_shift_name = shift_name;
                // The payment way is copied from the matching cashier way record; if no record
                // matches cashier_way_no, v_payment_way keeps its default value.
                base_cashier_way model = new CashierWayManager().GetCashierWayModel(cashier_way_no);
                if (model != null)
                {
                    entity.v_payment_way = model.v_payment_way;
                }
                entity.i_deposit_type = 0;
                // The amount due and the amount paid are both set to the full price, so a price of
                // 200 gives should-pay 200 and paid 200, and the deposit type is 0.
                entity.f_should_pay_number = iPrice;
                entity.f_pay_number = iPrice;
                entity.v_pos_data = shift_no;
                entity.v_pxje = 0;
                entity.i_IsDel = 0;
                entity.t_save_time = DateTime.Now;
               
                // If storing the deposit fails the method returns false, but the bill update made
                // above stays saved.
                if (!billsManager.AddBillDeposit(entity))
                {
                    return false;
                }
                // The deposit slip prints only when the shop's print switch is "0"; any other
                // value skips printing and still returns true.
                if (SoftShopManagement.Instance.GetShopInfoModel().v_print_switch == "0")
                {
                    PrintManager.OpenTableDepositPrint(bill_no);
                }
            }

            bResult = true;
            return bResult;
        }

        #endregion

        #region 修改房间灯光状态信息

        /// <summary>
        /// 修改房间灯光状态信息
        /// </summary>
        /// <param name="modifyModel"></param>
        public void ModifyRoomLightStatus(ref GarviTro.base_room_Info modifyModel)
        {
            // Rooms whose pk is not known to RoomInfoManager are left alone, and the lights are
            // not switched.
            if (RoomInfoManager.Instance.GetRoomInfoModel(modifyModel.pk) == null)
            {
                return;
            }
            // Lights are switched on for an opened or temporarily opened room, or for a cleared
            // room with sz_open_flag "1"; the else branch turns them off for CALLCLEAR or for a
            // cleared room with flag "2", and any other status switches nothing.
            if (modifyModel.i_status == (int)RoomStatus.Opened || modifyModel.i_status == (int)RoomStatus.TempOpened||
            (modifyModel.i_status == (int)RoomStatus.Clear && modifyModel.sz_open_flag == "1"))
            {
                //开台操作，打开房间灯光
                if (OpenRoomLightOperate(ref modifyModel))
                {
                    #region 写入LOG操作
                    try
                    {
                        string operateType = "开台操作";
                        if (modifyModel.i_status == (int)RoomStatus.TempOpened )
                        {
                            operateType = "临时开台";
                        }
                        if (modifyModel.i_status == (int)RoomStatus.Clear && modifyModel.sz_open_flag == "1")
                        {
                            operateType = "软开台操作";
                        }  
                        string logContent = operateType+"-打开房间灯光：" + modifyModel.v_no + "/" + modifyModel.v_name;
                        if (!string.IsNullOrEmpty(modifyModel.v_op_dd_no))
                        {
                            logContent = "账单号：" + modifyModel.v_op_dd_no + "-" + logContent;
                        }
                        
                    }
                    catch
                    {
                    }
                    #endregion
                }
            }

            else if (modifyModel.i_status == (int)RoomStatus.CALLCLEAR || (modifyModel.i_status == (int)RoomStatus.Clear && modifyModel.sz_open_flag == "2"))
            {
                // 叫钟或下班/关台,  关闭房间灯光
                if (CloseRoomLightOperate(ref modifyModel))
                {
                    #region 写入LOG操作
                    try
                    {
                        string operateType = "下班/关台";
                        if (modifyModel.i_status == (int)RoomStatus.CALLCLEAR)
                        {
                            operateType = "叫钟操作";
                        }
                        if (modifyModel.i_status == (int)RoomStatus.Clear)
                        {
                            operateType = "软开台关闭";
                        }
                        string oldLogContent = modifyModel.v_no + "/" + modifyModel.v_name;
                        string MessageObj2 = "{0}{1}。关闭房间灯光：{2}";
                        bool bResult;
                        if (modifyModel.i_status == (int)RoomStatus.CALLCLEAR)
                        {
                            // For a CALLCLEAR room a clear-table message is sent with the room's
                            // number/name text and pk; whether it fails or succeeds, nothing after
                            // it changes the room.
                            bResult = SendMessageManager.Instance.SendClenTable(oldLogContent, modifyModel.pk);
                            if (!bResult)
                            {
                                // A null v_restore_dd_no throws on Length here, and the empty
                                // catch below swallows it, so the method simply ends.
                                if (modifyModel.v_restore_dd_no.Length < 20)
                                {
                                    return;
                                }
                                else
                                {
                                    string v_tcdd_pos_ord_no = modifyModel.v_restore_dd_no;
                                    if (MessageObj2.Contains("{0}"))
                                    {
                                        MessageObj2 = MessageObj2.Replace("{0}", "遗单：" + v_tcdd_pos_ord_no + "/");
                                    }
                                    return;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// 开房间灯光操作
        /// </summary>
        /// <returns></returns>
        private bool OpenRoomLightOperate(ref GarviTro.base_room_Info roomInfoModel)
        {
            // The result is false only when the device call throws; any exception is caught and
            // turned into false.
            bool bResult = false;
            //开房间灯光
            if (!string.IsNullOrEmpty(roomInfoModel.v_lamp_facility_no) && !string.IsNullOrEmpty(roomInfoModel.v_lamp_switch_no))
            {
                #region 对设备进行操作控制
                try
                {
                    TimeSpan ts1 = new TimeSpan(DateTime.Now.Ticks);
                    // The device call is timed with tick-based TimeSpans around it.
                    OpenLightControlDevice(roomInfoModel.v_lamp_facility_no, roomInfoModel.v_lamp_switch_no, true);
                    TimeSpan ts2 = new TimeSpan(DateTime.Now.Ticks);
                    TimeSpan ts = ts2.Subtract(ts1);
                    if (ts.TotalSeconds > 1)
                    {
                        string opDinfo = "";
                        if (!string.IsNullOrEmpty(roomInfoModel.v_op_dd_no))
                        {
                            opDinfo = "账单号：【" + roomInfoModel.v_op_dd_no + "】";
                        }
                    }
                    bResult = true;
                }
                catch (Exception ex)
                {
                    bResult = false;
                }
                #endregion
            }
            else
            {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// 关房间灯光操作
        /// </summary>
        /// <returns></returns>
        private bool CloseRoomLightOperate(ref GarviTro.base_room_Info roomInfoModel)
        {

            // Unlike the open path there is no try here, so an exception from the device passes up
            // through ModifyRoomLightStatus to its caller.
            bool bResult = false;
            //关房间灯光
            if (!string.IsNullOrEmpty(roomInfoModel.v_lamp_facility_no) && !string.IsNullOrEmpty(roomInfoModel.v_lamp_switch_no))
            {
                #region 对设备进行操作控制
                TimeSpan ts1 = new TimeSpan(DateTime.Now.Ticks);
                // The same device call is used for closing, with false as the on/off flag.
                OpenLightControlDevice(roomInfoModel.v_lamp_facility_no, roomInfoModel.v_lamp_switch_no, false);
                TimeSpan ts2 = new TimeSpan(DateTime.Now.Ticks);
                TimeSpan ts = ts2.Subtract(ts1);

                bResult = true;
                #endregion
            }
            else
            {
                // A room without both lamp numbers is reported as closed without contacting any
                // device.
                bResult = true;
            }
            return bResult;
        }
        #endregion

        #region 开关灯光设备

        /// <summary>
        /// 开关灯设备，带开灯/关灯调用下位机模式切换 2014-09-10
        /// </summary>
        /// <param name="device_no">灯光设备编号</param>
        /// <param name="switch_no">灯光开关编号</param>
        /// <param name="IsOpenLight">开灯还是关灯（true：开灯/false：关灯）</param>
        private static void OpenLightControlDevice(string device_no, string switch_no, bool IsOpenLight)
        {
            // Both switching on and switching off go through this single static call, with
            // IsOpenLight choosing the direction.
            ElmeVia.Modules.OutsideDevice.LightControlDeviceManager.IsOpenLightControlDevice(device_no, switch_no, IsOpenLight);
        }

        #endregion
        
        #region 修改包房取整方式（或者在灯亮时修改取整方式）
        /// <summary>
        /// 修改包房取整方式
        /// </summary>
        /// <returns></returns>
        public void modifyZTtype()
        {
            // Returns at once when there is no current TMS info; the info is fetched again on the
            // next line instead of being kept.
            if (BillsManager.Instance.GetCurrentTMSInfo() == null)
            {
                return;
            }
            int i_qzsj = BillsManager.Instance.GetCurrentTMSInfo().i_qzsj;
            string sz_qzsj = SystemInformation.GetIntQzsjString(i_qzsj);

        }
        #endregion


        #region 获取开牌可显示房台类型

        /// <summary>
        /// 获取可显示的房台类型
        /// </summary>
        /// <returns></returns>
        public static List<int> getShowSelectRoomType()
        {
            // An empty list means "no filter" to some callers and "nothing to show" to others, so
            // callers check Count before using it.
            List<int> roomTypeList = new List<int>();
            // When the room-type selection page is off, no types are loaded and the cached
            // CanSelectTableTypeList is left unchanged.
            if (DataExtensions.IsShowSelectTableTypePage == false)
            {
                        return roomTypeList;
            }

            List<base_room_type> roomTypeData;
            List<base_room_Info> roomData = RoomInfoManager.Instance.GetAllRoomInfoList();

            roomTypeData = RoomInfoManager.Instance.GetAllCanSelectRoomTypeList();
            // The selectable types are cached on DataExtensions before the null check, so a null
            // result is also stored there.
            DataExtensions.CanSelectTableTypeList = roomTypeData;
            if (roomTypeData == null)
            {
                return roomTypeList;
            }

            // Only types used by at least one room are kept, in the order of roomTypeData; for
            // example types 1, 2 and 3 with rooms of types 1 and 3 give [1, 3].
            foreach (base_room_type typeData in roomTypeData)
            {
                bool iSExsist = false;
                foreach (base_room_Info data in roomData)
                {
                    if (data.i_type == typeData.pk)
                    {
                        iSExsist = true;
                        break;
                    }
                }
                if (iSExsist)
                {
                    roomTypeList.Add(typeData.pk);
                }
            }
            return roomTypeList;
        }
        #endregion



        #region 停止14小时、16小时挂单
        /// <summary>
        /// 停止14小时、16小时挂单
        /// </summary>
        /// <returns></returns>
        public static void findStopTableBilling()
        {
            //查询房间数据
            List<GarviTro.base_room_Info> dataList;
            // Without the type page every room is scanned; with it, only rooms whose type is in
            // the selectable list are scanned.
            if (!DataExtensions.IsShowSelectTableTypePage)
            {
                dataList = (GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetAllRoomInfoList());
            }
            else
            {
                // An empty selectable-type list ends the scan; the where clause below calls
                // getShowSelectRoomType again for each room, and each call reloads both lists and
                // rewrites the cached type list.
                if (TableInfoManager.getShowSelectRoomType().Count == 0)
                {
                    return;
                }
                dataList = (from r in (GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetAllRoomInfoList())
                            where TableInfoManager.getShowSelectRoomType().Contains(r.i_type)
                            select r).ToList<base_room_Info>();
            }
            if (dataList == null || dataList.Count == 0)
            {
                return;
            }

            // Only the first room's status is checked: if it is a TMS status, the whole scan is
            // skipped for every room.
            if (TMSUtility.IsTMSRoomStatus(TMSUtility.ConvertNumObjToInt(dataList[0].i_status)))
            {
                return;
            }

            // Each room is checked on its own by the single-room overload, which adds to the stop
            // lists.
            foreach (base_room_Info item in dataList)
            {
                findStopTableBilling(item);
            }
        }
        /// <summary>
        /// 判断14小时、16小时挂单
        /// </summary>
        /// <param name="roomInfoModel">房间信息模型</param>
        public static void findStopTableBilling(base_room_Info roomInfoModel)
        {
            // A room in a TMS status is never flagged.
            if (TMSUtility.IsTMSRoomStatus(TMSUtility.ConvertNumObjToInt(roomInfoModel.i_status)))
            {
                return;
            }
            // Only rooms with an open bill number whose order source does not start with "Web" are
            // checked.
            if (!string.IsNullOrEmpty(roomInfoModel.v_op_dd_no) &&
                    !roomInfoModel.v_order_source.StartsWith("Web"))
            {
                bill_order_data billdata = BillsManager.Instance.GetBillCheckoutInfoModel(roomInfoModel.v_op_dd_no);
                // Only bills in the finished state are flagged, and only once their pay time is at
                // least PauseTime hours old.
                if (billdata.i_status == (int)BillOrderStatuEnum.BillStatuxFinish)
                {
                    // PauseTime is in hours and is compared in seconds; for example PauseTime 14
                    // gives 50400 seconds, so a bill paid 15 hours ago is flagged.
                    if ((DateTime.Now - billdata.t_pay_time).TotalSeconds >= DataExtensions.PauseTime*3600)
                    {
                        // The room number goes into both stop lists with no duplicate check, so
                        // repeated scans can add the same room again.
                        DataExtensions.StopTableNoListForSJ.Add(roomInfoModel.v_no);
                        DataExtensions.StopTableNoListForFX.Add(roomInfoModel.v_no);                       
                    }
                }
            }
        }
        /// <summary>
        /// 判断固定时间挂单
        /// </summary>
        public static void fiexdRemindTableOfSD()
        {
            // The fixed-time scan runs only when FixedTimeParuseServerMessage is on.
            if (!DataExtensions.FixedTimeParuseServerMessage)
            {
                return;
            }
            //查询房间数据
            List<GarviTro.base_room_Info> dataList;
            if (!DataExtensions.IsShowSelectTableTypePage)
            {
                // Candidate rooms have i_open_sd equal to the jsd button type and a status of
                // Clear, TempOpened or Opened.
                dataList = (GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetAllRoomInfoList()).FindAll(e => (e.i_open_sd == (int)Running_State.btnType.jsd) && (e.i_status == (int)RoomStatus.Clear ||e.i_status == (int)RoomStatus.TempOpened || e.i_status == (int)RoomStatus.Opened));
            }
            else
            {
                if (TableInfoManager.getShowSelectRoomType().Count == 0)
                {
                    return;
                }
                dataList = (from r in (GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetAllRoomInfoList().FindAll(e => (e.i_open_sd == (int)Running_State.btnType.jsd)))
                            where (r.i_status == (int)RoomStatus.Clear ||r.i_status == (int)RoomStatus.TempOpened || r.i_status == (int)RoomStatus.Opened)
                            where TableInfoManager.getShowSelectRoomType().Contains(r.i_type)
                            select r).ToList<base_room_Info>();
            }
            // The type-page branch can also produce an empty list, which ends the scan here.
            if (dataList.Count == 0)
            {
                return;
            }
            // As in findStopTableBilling, a TMS status on the first candidate skips the whole
            // scan.
            if (TMSUtility.IsTMSRoomStatus(TMSUtility.ConvertNumObjToInt(dataList[0].i_status)))
            {
                return;
            }
            // The rooms are read again and kept when their number is among the candidates, their
            // source is not "web" in any letter case, and i_open_sd is 1. The second orderby sorts
            // last, so the list ends up ordered by v_table_no, with v_table_group_no only breaking
            // ties; for example group 16 table 01 comes before group 14 table 02.
            List<GarviTro.base_room_Info> sdUnStopDataList =
                (from r in GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetAllRoomInfoList()
                 where dataList.Select(x => x.v_no).Contains(r.v_no)
                                 where r.v_order_source.ToLower() != "web"
                                 where (r.i_open_sd == 1)
                                 orderby r.v_table_group_no ascending
                                 orderby r.v_table_no ascending
                                 select r).ToList<GarviTro.base_room_Info>();
            if (sdUnStopDataList.Count == 0)
            {
                return;
            }
            dataList = sdUnStopDataList;
            if (dataList.Count == 0)
            {
                return;
            }

            foreach (base_room_Info item in dataList)
            {
                #region 判断是否为固定时间挂单
                bool RemindIsParuse = false;
                // Groups "14" and "16" apply the same test, and rooms in any other group are never
                // flagged.
                if (item.v_table_group_no == "14")
                {
                    if (!string.IsNullOrEmpty(item.v_op_dd_no) && !item.v_order_source.StartsWith("Web"))
                    {
                        bill_order_data billdata = BillsManager.Instance.GetBillCheckoutInfoModel(item.v_op_dd_no);
                        // A bill qualifies when its status is BillStatuxNormal or the enum value
                        // right after it.
                        if (billdata.i_status == (int)BillOrderStatuEnum.BillStatuxNormal   || ((int)BillOrderStatuEnum.BillStatuxNormal+1) == billdata.i_status)
                        {
                            // The time is counted from the bill's save time; for example a bill
                            // saved 25 hours ago gives 1.04 days and is flagged, while one saved
                            // 23 hours ago is not.
                            if ((DateTime.Now - billdata.t_save_time).TotalDays >= 1)
                            {
                                //上次的操作太长时间没有结账（超过24小时的按下一天计算），需要提示提醒 
                                RemindIsParuse = true;
                            }
                        }
                    }
                }
                else if (item.v_table_group_no == "16")
                {
                    if (!string.IsNullOrEmpty(item.v_op_dd_no) && !item.v_order_source.StartsWith("Web"))
                    {
                        bill_order_data billdata = BillsManager.Instance.GetBillCheckoutInfoModel(item.v_op_dd_no);
                        if (billdata.i_status == (int)BillOrderStatuEnum.BillStatuxNormal || ((int)BillOrderStatuEnum.BillStatuxNormal + 1) == billdata.i_status)
                        {
                            if ((DateTime.Now - billdata.t_save_time).TotalDays >= 1)
                            {
                                //上次的操作太长时间没有结账（超过24小时的按下一天计算），需要提示提醒 
                                RemindIsParuse = true;
                            }
                        }
                    }
                }
                #endregion
                
                if (RemindIsParuse)
                {
                    // Unlike the hour-based check, a room is added only when it is not already
                    // listed, and only to the SJ list; the FX list is not touched.
                    if (DataExtensions.StopTableNoListForSJ.IndexOf(item.v_no) < 0)
                    {
                        DataExtensions.StopTableNoListForSJ.Add(item.v_no);
                    }
                }
            }


        }
        /// <summary>
        /// 删除固定时间挂单
        /// </summary>
        /// <param name="orderNo">账单号</param>
        public static void deleteFixedRemindTableOfSD(string orderNo)
        {
            // Nothing happens while the SJ stop list is empty.
            if (DataExtensions.StopTableNoListForSJ.Count > 0)
            {
                // The room is found in DataExtensions.TableInfoList by its open bill number; rooms
                // without a bill number are skipped, so an empty orderNo matches no room.
                GarviTro.base_room_Info tempModel = DataExtensions.TableInfoList.FirstOrDefault(e => (!string.IsNullOrEmpty(e.v_op_dd_no)) && (e.v_op_dd_no == orderNo));
                if (tempModel != null)
                {
                    if (DataExtensions.StopTableNoListForSJ.IndexOf(tempModel.v_no) >= 0)
                    {
                        // Remove deletes only the first matching entry, so if the room number was
                        // added twice, one copy stays.
                        DataExtensions.StopTableNoListForSJ.Remove(tempModel.v_no);
                    }

                }
            }


        }
        #endregion


        #region 房型操作

        public static void deleteRemindTable(string orderNo)
        {
            // The order number is mapped to a room number with an empty provider id; an empty
            // result means no room is tied to the order and nothing is deleted.
            string v_no = ElmeVia.Modules.WebManager.WebServiceManager.Instance.checkNetOrderOutHead(orderNo, "");
            if (!string.IsNullOrEmpty(v_no))
            {
                if (DataExtensions.IsHaveWebPara)
                {
                    // In web mode the deletion goes through DeleteWebPayOrder without starting the
                    // payer fill.
                    DeleteWebPayOrder(orderNo, false);
                }
                else{////非WEB模式未选择房台时候直接删除

                    // Outside web mode the room is looked up by number and its flagged bill is
                    // removed directly.
                    int tempRoomPk = RoomInfoManager.Instance.GetRoomInfoModelByNo(v_no).pk;
                    DelRemindTableAndMoveRemindTable(tempRoomPk);
                }
            }
        }
        //API删除挂单专用方法
        public static void deleteRemindTableByAPI(string orderNo, int providerId)
        {
            try
            {
                // The API path passes the provider id to the lookup and always deletes directly,
                // whatever the web mode.
                string v_no = ElmeVia.Modules.WebManager.WebServiceManager.Instance.checkNetOrderOutHead(orderNo, providerId.ToString());
                if (!string.IsNullOrEmpty(v_no))
                {                   
                    int tempRoomPk = RoomInfoManager.Instance.GetRoomInfoModelByNo(v_no).pk;
                    // Any exception from the lookup or the deletion is swallowed, so the API
                    // caller gets no failure signal.
                    DelRemindTableAndMoveRemindTable(tempRoomPk);
                }
            }
            catch
            {

            }
        }
        public static void deleteRemindTableFromList(string orderNO)
        {
            //删除挂单房台
            if (DataExtensions.PageType == 2 && !string.IsNullOrEmpty(orderNO))
            {
                deleteRemindTable(orderNO);
            }
        }

        private static void DelRemindTableAndMoveRemindTable(int roomPk)
        {
            // DelSDRemindTable returns the numbers of the rooms it changed, joined by the
            // full-width vertical bar, not the ASCII '|'.
            string opRoomNoList = RoomInfoManager.Instance.DelSDRemindTable(roomPk);
            //刷新列表
            if (!string.IsNullOrEmpty(opRoomNoList))
            {
                // Empty pieces are skipped, so "A01｜A02｜" refreshes A01 and A02 only.
                List<string> roomNoArr = opRoomNoList.Split(new char[] { '｜' }).ToList();
               
                foreach (string roomNo in roomNoArr)
                {
                    if (!string.IsNullOrEmpty(roomNo))
                    {
                        // Each changed room has its checkout status refreshed one at a time.
                        CheckOutManager.GetInstance().CheckOutStatusChanged(roomNo);
                    }
                }
            }
        }
        #endregion

        #region 网站取消订单处理方式

        /// <summary>
        /// 网站取消订单处理方式
        /// </summary>
        /// <param name="orderNo">账单号</param>
        /// <param name="fillPayResult">填充支付方式bool值</param>
        /// <returns></returns>
        public static void DeleteWebPayOrder(string orderNo, bool fillPayResult)
        {
            // The room number is resolved before the fill thread starts, so the thread gets the
            // same v_no, even when it is empty.
            string v_no = ElmeVia.Modules.WebManager.WebServiceManager.Instance.checkNetOrderOutHead(orderNo, "");
            if (fillPayResult)
            {
                // The payer fill runs on its own new thread, so this method goes on to the
                // deletion without waiting for the fill, and the two can overlap.
                new Thread(() => FillWebOrderPayer(orderNo, v_no)).Start();
            }
            if (!string.IsNullOrEmpty(v_no))
            {
                if (DataExtensions.IsHaveWebPara)
                {
                    if (!string.IsNullOrEmpty(RoomInfoManager.Instance.GetRoomInfoModelByNo(v_no).v_op_dd_no))
                    {//二次检验为空，防止结账解锁后台并发
                        // The checkout status is refreshed only when OrderNoOperationHandle
                        // reports that it handled the room.
                        if (CheckOutManager.GetInstance().OrderNoOperationHandle(v_no))
                        {
                            CheckOutManager.GetInstance().CheckOutStatusChanged(v_no);
                        }
                    }
                }
                else
                {
                    int tempRoomPk = RoomInfoManager.Instance.GetRoomInfoModelByNo(v_no).pk;
                    // Outside web mode the flagged bill is removed only when the room is confirmed
                    // to have a deleted web order.
                    if (WebManager.UpdateRoomPublish.Instance.IsHaveWebOrderHaveDelete(tempRoomPk))
                    {
                        DelRemindTableAndMoveRemindTable(tempRoomPk);
                    }
                }
            }
        }


        /// <summary>
        /// 填充网站订单支付方式
        /// </summary>
        /// <param name="orderNo"></param>
        private static void FillWebOrderPayer(string orderNo, string v_no)
        {
            // An empty order number ends the fill before any lookup.
            if (string.IsNullOrEmpty(orderNo))
            {
                return;
            }
            try
            {
                bill_order_data orderInfo = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(orderNo);
                if (orderInfo != null )
                {
                    // Any money already on the order (pay money, the sum of f_ssk and f_ysk, or
                    // f_mfje) means the payer is known, so no fill is done.
                    if( orderInfo.f_pay_money > 0 || orderInfo.f_ssk + orderInfo.f_ysk >0 || orderInfo.f_mfje > 0 )
                    {
                        return;
                    }
                    // Only orders in the stop-hand state are filled.
                    if (orderInfo.i_status != (int)GarviTro.BillOrderStatuEnum.BillStatuxStopHand) 
                    {
                        return;
                    }
                    // The fill runs only when the boss web address begins with the API server's
                    // base URL.
                    if (!DataExtensions.BossWebInfo.translateModel.v_ip_address.StartsWith(DataExtensions.APIWebServer.wsbase_url))
                    {
                        return;
                    }
                    // 发送获取挂单信息请求
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.BossUpdateOrderInfo(orderNo);
                    int send_count = 0;
                    // The order is polled every 50 ms while i_cy_person is 0 and no more than 300
                    // ms have passed since the order's pay time, not since the poll began; a pay
                    // time older than 300 ms skips the loop.
                    while (orderInfo.i_cy_person == 0 && (DateTime.Now - orderInfo.t_pay_time).TotalMilliseconds <= 300)
                    {
                        Thread.Sleep(50);
                        orderInfo = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(orderNo);
                        // The update request is sent again when send_count reaches 5, 10 and so
                        // on, that is after every fifth poll after the first.
                        if( send_count >0 && send_count % 5 == 0 )
                        {
                            // 发送获取挂单信息请求
                            ElmeVia.Modules.WebManager.WebServiceManager.Instance.BossUpdateOrderInfo(orderNo);
                        }
                        send_count ++;
                    }
                    // The money and status checks are repeated on the freshly polled order,
                    // because the update request may have changed it.
                    if (orderInfo.f_pay_money > 0 || orderInfo.f_ssk + orderInfo.f_ysk > 0 || orderInfo.f_mfje > 0 )
                    {
                        return;
                    }
                    if (orderInfo.i_status != (int)GarviTro.BillOrderStatuEnum.BillStatuxStopHand)
                    {
                        return;
                    }

                    // A new TableInfoManager instance runs the fill with the label "WEB订单填充" and 0
                    // as the last argument; any exception in the fill is swallowed by the catch
                    // below.
                    TableInfoManager tableInfoManager = new TableInfoManager();
                    string logContent = "WEB订单填充";
                    // 执行填充操作信息
                    tableInfoManager.WEBOrderCheckFillInfo(orderNo, logContent, 0);
                }
            }
            catch
            {

            }
        }
        #endregion


        #region 温馨打扫判断
        /// <summary>
        /// 判断是否需要进行温馨打扫操作
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private bool EmpClearJudage(emp_clear_record warningModel, ref GarviTro.emp_clear_record modifyModel, string cleanTime)
        {
            // Either model being null makes the check fail without reading or writing any
            // cleaning-time data.
            if (modifyModel == null)
            {
                return false;
            }
            else if (warningModel == null)
            {
                return false;
            }



            // A cleaning window already stored for the same checkout bill is reused, so repeated
            // calls for one bill keep the first window and its rates.
            emp_clear_time tempER = DataExtensions.EmployClearTimeList.Find(e => e.v_ck_dd_no == modifyModel.v_ck_dd_no);
            if (tempER != null)
            {
                modifyModel.t_clear_start_time = tempER.dt_begin_time;
                modifyModel.t_clear_end_time = tempER.dt_end_time;
                modifyModel.f_ticheng_percent = tempER.f_clear_ticheng_m;
                // The performance rate is filled from the same f_clear_ticheng_m as the commission
                // rate.
                modifyModel.f_jxtc_percent = tempER.f_clear_ticheng_m;
                modifyModel.f_jjtc_percent = tempER.f_clear_jiangjin_m;
            }
            else
            {
                // A new window starts now and lasts clearMinute minutes; for example clearMinute
                // 15 at 10:00 gives 10:00 to 10:15, and the rates come from the warning model.
                modifyModel.t_clear_start_time = DateTime.Now;
                modifyModel.t_clear_end_time = DateTime.Now.AddMinutes(DataExtensions.clearMinute);
                modifyModel.f_ticheng_percent = warningModel.f_ticheng_percent;
                modifyModel.f_jxtc_percent = warningModel.f_ticheng_percent;
                modifyModel.f_jjtc_percent = warningModel.f_jjtc_percent;

                emp_clear_time cleanTimeInfo = new emp_clear_time();
                cleanTimeInfo.v_pk = Guid.NewGuid().ToString();
                cleanTimeInfo.v_ck_dd_no = modifyModel.v_ck_dd_no;
                cleanTimeInfo.dt_begin_time = modifyModel.t_clear_start_time;
                cleanTimeInfo.dt_end_time = modifyModel.t_clear_end_time;
                cleanTimeInfo.i_clear_min = DataExtensions.clearMinute;
                cleanTimeInfo.f_clear_ticheng_m = warningModel.f_ticheng_percent;
                cleanTimeInfo.f_clear_jiangjin_m = warningModel.f_jjtc_percent;

                // The window goes into the in-memory list before the database insert, so if the
                // insert throws the method returns false but the list entry stays and is reused on
                // the next call.
                DataExtensions.EmployClearTimeList.Add(cleanTimeInfo);

                try
                {
                    GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.AddEmployeeClearTime(cleanTimeInfo);
                }
                catch{
                    return false;
                }                
            }

            return true;
        }

        #endregion

        #region 数据库操作
        /// <summary>
        /// 修改或添加温馨打扫数据
        /// </summary>
        /// <param name="modifyModel"></param>
        /// <returns></returns>
        private bool addToDatabase(ref GarviTro.emp_clear_record modifyModel)
        {
            bool bResult = false;

            // The record is looked up by its pk: a stored pk above zero means the record exists
            // and is updated, otherwise it is inserted as a new record.
            int pk = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmpClearRecordModel(modifyModel.pk).pk;
            if ((pk > 0))
            {
                bResult = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmpClearRecord(modifyModel);
            }
            else
            {

                bResult = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.AddEmpClearRecord(modifyModel);
            }

            // The result is whatever the update or insert reported; no retry is made.
            return bResult;
        }

        #endregion


    }
}
