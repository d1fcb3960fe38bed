/*
 * Books service staff for a room through its bell device, or refuses the request. The room is
 * found from the device IP address and the supervisor from a card ID. A room that is serving or
 * finished is first returned to idle. The service item and dispatch type are picked from the model
 * number and the customer card. Staff are then pulled from the scheduling queues in AI or AO mode,
 * and each one is booked as a one-unit prestored item. A finally block writes logMsg to operation
 * tracking on every exit, so the last text put into logMsg is the one recorded.
 */
using System;
using System.Linq;
using System.Data.Entity;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using GarviTro;






using Newtonsoft.Json;

using WebSocketSharp;

using ElmeVia.Modules.ClockTelegraph;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.SchedulingManager;
using ElmeVia.Modules.MemberManager;

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 报钟器业务类
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 给报钟器增加一个派钟记录
        /// </summary>
        /// <param name="strDeviceID"/>
        /// <param name="strDeviceIPAddress"/>
        /// <param name="strBzCardID"></param>
        /// <param name="strTechnicianStaffCardID"/>
        /// <param name="strKeRenCardID"></param>
        /// <param name="strModelNo"></param>
        /// <param name="type">0、正常派钟 1、随机派钟 2、点钟</param>
        /// <param name="model"></param>
        /// <param name="isWaitClockItem"></param>
        /// <param name="errorMsg"></param>
        /// <returns>
        /// true、成功 false、失败
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddDISPTYPEPAIZHONG(string strDeviceID, string strDeviceIPAddress, string strBzCardID, string strTechnicianStaffCardID, string strKeRenCardID, string strModelNo, int type,TechnicianArrangementModel model, out bool isWaitClockItem, out string errorMsg)
        {
            bool ret = false;
            string logMsg = "";
            isWaitClockItem = false;
            errorMsg = "";

            // Starts as null because the finally block runs on every exit, including the early
            // returns below, and it passes whatever item has been resolved by then.
            GarviTro.base_server_item_info pItemDesc = null;

            try
            {
                // The supervisor staff record is needed for idleRoom, getHandInfo, the gender
                // tests and every booking. If it is missing, the method returns false with
                // errorMsg left empty.
                GarviTro.emp_staff_info pBZStaffInfo = this.getBzOperation(strBzCardID,ref logMsg,true);
                if (pBZStaffInfo == null)
                {
                    isWaitClockItem = false;
                    errorMsg = "";
                    return false;
                }

                string strStaffID = "";

                GarviTro.emp_staff_info pKRStaffInfo;
                int M_DISPTYPE;
                int nDispType = 0;
                GarviTro.base_hand_info pHandInfo = null;
                string strHandName;

                string strDispCenterSeat;
                bool mixOperationMode;
                // The room is looked up by the device IP address. If none is found, the method
                // returns false further down with errorMsg still empty.
                GarviTro.base_room_Info pRoomInfo = this.getBzqRoomInfo(strDeviceIPAddress,ref logMsg);
                if (pRoomInfo != null)
                {
                    // A room that is serving or finished is cleared through idleRoom. Its
                    // in-memory status is then set to RS_IDLE, so the busy check later accepts it.
                    if (pRoomInfo.i_status == (int)RoomItemsStatusDefine.RS_SERVERING || pRoomInfo.i_status == (int)RoomItemsStatusDefine.RS_OVER)
                    {
                        string logMsgTmmp = "清除本房间项目状态";
                        idleRoom(pRoomInfo, ref logMsgTmmp, pBZStaffInfo);
                        pRoomInfo.i_status = (int)RoomItemsStatusDefine.RS_IDLE;
                    }
                    if(pRoomInfo.i_status == (int)RoomItemsStatusDefine.RS_IDLE)
                    {
                        //空闲房间、检查当前是否有技师进行了排钟
                        int d = SchedulingWorkManager.getEmpLoadedCount(this.getClockItemType(pRoomInfo), (int)SchedulingEmpStatusDefine.WAIT_CLOCK);
                        if (d > 0)
                        {
                            //有技师等待服务
                            int neesEmpCount = this.getModelRequireEmpSelectCount(model);
                            if (neesEmpCount > d)
                            {
                                errorMsg = "该房间所有技师在排钟状态等待服务";
                                return false;
                            }
                        }
                    }

                    strHandName = pRoomInfo.str_hand_name;
                    // The dispatch seat is read from the room's str_phone. If it is null, the call
                    // ends below with the "no matching device room" message.
                    strDispCenterSeat = pRoomInfo.str_phone;
                    mixOperationMode = pRoomInfo.i_mix_operation_mode == 1;
                }
                else
                {
                    return false;
                }

                // The wait-for-clock flag only sets isWaitClockItem. When it is true, the block
                // below stops right after building the arrival message and books nobody.
                if (ItemsComManager.getWaitforClockFlag(null))
                {
                    isWaitClockItem = true;
                }
                else
                {
                    isWaitClockItem = false;
                }

                // nClockerQuantity is lowered by one for each booked staff member. The loops below
                // stop once it reaches zero.
                int nClockerQuantity = this.getModelRequireEmpSelectCount(model);  //数量 需要排钟总钟数
                int nClockerType = this.getModelRequireEmpSelectType(model);

                int nClockerJSQuantity = 0;
                int nClockerKRQuantity = 0;

                if (strDispCenterSeat == null)
                {
                    errorMsg = "没有对应设备房间号！！";
                    return false;
                }

                // A do/while(false) block used so that break can leave it. Every break lands on
                // ret = true, so a true result can still come with errorMsg explaining why nobody
                // was booked. Callers need to check both values.
                do
                {
                    if ((pHandInfo = this.getHandInfo(strKeRenCardID, pRoomInfo,ref errorMsg, pBZStaffInfo)) == null)
                    {
                        break;
                    }

                   // logMsg is replaced here with the remote broadcast text. The finally block
                   // records this text unless a later step overwrites logMsg.
                   logMsg = $"+REMOTEMSG+{strDeviceID}<FNI>{pRoomInfo.str_room_name}<FNO>{pRoomInfo.str_card_id}<HAND>{this.getHandName(pRoomInfo)}<MSG>#播报患者已经到达服务区域" + "<$E>";
                    if (isWaitClockItem)
                    {
                        break;
                    }

                    strHandName = pHandInfo.str_hand_name;

                    if (strHandName == null)
                    {
                        strHandName = "";
                    }

                    // Only IDLE or LOCK rooms continue. Rooms that were serving or finished were
                    // already set to idle above.
                    if (pRoomInfo.i_status != (int)RoomItemsStatusDefine.RS_IDLE &&
                            pRoomInfo.i_status != (int)RoomItemsStatusDefine.RS_LOCK)
                    {
                        errorMsg = "该房间当前有服务项目";
                        break;
                    }

                    if ((nClockerQuantity == 0) && (nClockerType == 0))
                    {
                        errorMsg = "没有设置排钟方式";
                        break;
                    }
                    //如果列队优先指令的值小于0，说明后台在关闭状态，就没考虑智能策略

                    if (SchedulingWorkManager.getLineUpModel() >= 0)
                    {
                        // When the line-up model is non-negative and the LINE_UP count meets the
                        // required count, the method leaves without booking. For example, it needs
                        // 2 and 2 or more are lined up.
                        int empCount = SchedulingWorkManager.getEmpLoadedCount(this.getClockItemType(pRoomInfo), (int)SchedulingEmpStatusDefine.LINE_UP);
                        if (empCount >= this.getModelRequireEmpSelectCount(model))
                        {
                            break;
                        }
                    }

                    //双人房只可以点钟，模式1视为全部点钟,

                    nDispType = 0;

                    // Item and nDispType are chosen as follows. A null model number or an
                    // isHnadInfo match gives 04_HJ with type 2. An empty model number with a
                    // customer card gives 10_XW, its price set to 10 on the fetched object, with
                    // type 2. An empty model number without a card gives 01_ZC with type 0. Any
                    // other model number gives its own item with type 1.
                    if (strModelNo == null || this.isHnadInfo(strKeRenCardID))
                    {
                        pItemDesc = this.getServerInfo(CommonDefine.M_AB_SCHID_04_HJ,ref logMsg);
                        nDispType = 2;

                    }
                    else if (NetFunctionV3.IsEmpty(strModelNo))
                    {
                        if (strKeRenCardID != null && strKeRenCardID.Trim().Count() != 0)
                        {
                            nDispType = 2;
                            pItemDesc = this.getServerInfo(CommonDefine.M_AB_SCHID_10_XW,ref logMsg);
                            pItemDesc.i_price = 10;
                        }
                        else
                        {
                            pItemDesc = this.getServerInfo(CommonDefine.M_AB_SCHID_01_ZC,ref logMsg);
                        }
                    }
                    else
                    {
                        pItemDesc = this.getServerInfo(strModelNo,ref logMsg);
                        nDispType = 1;
                    }

                    if (pItemDesc == null)
                    {
                        logMsg = "没有找到对应服务项目";
                        errorMsg = "没有找到对应服务项目";
                        break;
                    }

                    // A second breakable block. When the model's select type is 0, the
                    // gender-aware path runs and ends with its own break. Any other value falls
                    // through to the plain loop after it.
                    do
                    {

                        strStaffID = "";
                        M_DISPTYPE = this.getModelRequireEmpSelectType(model);
                        if (M_DISPTYPE == 0)
                        {
                            // In mode 0, a point-clock request (type 2) or a required count of
                            // zero books nobody, and the method still returns true.
                            if (nClockerQuantity == 0 || type == 2)
                            {
                                break;
                            }

                            // nClockerJSQuantity is the number of WAIT_CLOCK staff for this item
                            // plus the required count. For example, 0 waiting and 1 required gives
                            // 1. Each booking lowers it together with nClockerQuantity.
                            nClockerJSQuantity = SchedulingWorkManager.getEmpLoadedCount(pItemDesc.i_server_id, (int)SchedulingEmpStatusDefine.WAIT_CLOCK);

                            nClockerJSQuantity += this.getModelRequireEmpSelectCount(model);
                            nClockerKRQuantity = 0;

                            // Staff are pulled from the AI queue. Each one whose gender differs
                            // from the supervisor is booked and the pull repeats while staff are
                            // still required. The first one of the same gender stops the loop and
                            // is not booked here.
                            do
                            {
                                if (nClockerQuantity <= 0)
                                {
                                    break;
                                }
                                if ((strStaffID = SchedulingWorkManager.getEmpLoaded(pItemDesc.i_server_id, strBzCardID, (int)SchedulingWorkModel.AI, mixOperationMode)) == null || strStaffID.Trim().Count() == 0)
                                {
                                    break;
                                }

                                pKRStaffInfo = this.getEmployeeInfo(strStaffID,ref logMsg, 1, true, true);
                                if (pKRStaffInfo == null)
                                {
                                    break;
                                }

                                if (pKRStaffInfo.i_gender != pBZStaffInfo.i_gender)
                                {
                                    AddServerPrestoreItem(pItemDesc, pKRStaffInfo, pRoomInfo, pHandInfo, new decimal(1), type, ref logMsg, pBZStaffInfo, nDispType,true);
                                    --nClockerJSQuantity;
                                    --nClockerQuantity;
                                    continue;
                                }
                                nClockerKRQuantity = 1;
                                logMsg = "";
                                break;
                            } while (true);

                            // The AO queue gets the same gender test. For example, with 1 required
                            // and 0 waiting, suppose the AI pull returns the same gender: nobody
                            // is booked and the JS count stays 1. If the AO pull then returns a
                            // different gender, that person is booked, both counts drop to 0, and
                            // the loop exits on the quantity check.
                            if (nClockerJSQuantity > 0)
                            {
                                do
                                {
                                    if (nClockerQuantity <= 0)
                                    {
                                        break;
                                    }
                                    if ((strStaffID = SchedulingWorkManager.getEmpLoaded(pItemDesc.i_server_id, strBzCardID, (int)SchedulingWorkModel.AO, mixOperationMode)) == null || strStaffID.Trim().Count() == 0)
                                    {
                                        break;
                                    }
                                    pKRStaffInfo = this.getEmployeeInfo(strStaffID,ref logMsg, 1, true, true);
                                    if (pKRStaffInfo == null)
                                    {
                                        break;
                                    }
                                    if (pKRStaffInfo.i_gender != pBZStaffInfo.i_gender)
                                    {
                                        AddServerPrestoreItem(pItemDesc, pKRStaffInfo, pRoomInfo, pHandInfo, new decimal(1), type, ref logMsg, pBZStaffInfo, nDispType,true);
                                        --nClockerJSQuantity;
                                        --nClockerQuantity;
                                        continue;
                                    }
                                    else
                                    {
                                        nClockerKRQuantity += 1;
                                    }
                                    break;
                                } while (true);
                            }
                            // Each pass makes one AI pull and books the result without a gender
                            // test. An empty pull or unknown staff ends only that pass, so the
                            // loop tries again for up to MAXSTAFFNUM passes. It stops early once
                            // the JS count reaches zero or the quantity is used up.
                            for (int i = 0; (i < (int)SchedulingWorkDefine.MAXSTAFFNUM) && (nClockerQuantity > 0); i++)
                            {
                                do
                                {
                                    strStaffID = "";

                                    if ((strStaffID = SchedulingWorkManager.getEmpLoaded(pItemDesc.i_server_id, strBzCardID, (int)SchedulingWorkModel.AI, mixOperationMode)) == null || strStaffID.Trim().Length == 0)
                                    {
                                        break;
                                    }

                                    pKRStaffInfo = this.getEmployeeInfo(strStaffID,ref logMsg, 1, true, true);
                                    if (pKRStaffInfo == null)
                                    {
                                        break;
                                    }

                                    AddServerPrestoreItem(pItemDesc, pKRStaffInfo, pRoomInfo, pHandInfo, new decimal(1), type, ref logMsg, pBZStaffInfo, nDispType,true);
                                    --nClockerJSQuantity;
                                    --nClockerQuantity;
                                    break;
                                } while (true);

                                if (nClockerJSQuantity == 0)
                                {
                                    break;
                                }
                            }

                            // A single extra AO pull, booked without a gender test. It runs only
                            // while nClockerJSQuantity is above zero.
                            if (nClockerJSQuantity > 0)
                            {
                                do
                                {
                                    strStaffID = "";

                                    if ((strStaffID = SchedulingWorkManager.getEmpLoaded(pItemDesc.i_server_id, strBzCardID, (int)SchedulingWorkModel.AO, mixOperationMode)) == null || strStaffID.Trim().Length == 0)
                                    {
                                        break;
                                    }
                                    pKRStaffInfo = this.getEmployeeInfo(strStaffID,ref logMsg, 1, true, true);
                                    if (pKRStaffInfo == null)
                                    {
                                        break;
                                    }
                                    AddServerPrestoreItem(pItemDesc, pKRStaffInfo, pRoomInfo, pHandInfo, new decimal(1), type, ref logMsg, pBZStaffInfo, nDispType,true);
                                    --nClockerJSQuantity;
                                    --nClockerQuantity;
                                    break;
                                } while (true);

                                if (nClockerJSQuantity == 0)
                                {
                                    break;
                                }
                            }

                            // If staff are still needed, errorMsg reports that no suitable staff
                            // were found. The break then leads to ret = true.
                            if (nClockerQuantity > 0)
                            {
                                logMsg = (String)("没有找到符合条件的服务人员");
                                errorMsg = "没有找到符合条件的服务人员";
                            }
                            break;
                        }

                        // Used when the select type is not 0. Type 2 draws from the AI queue and
                        // every other type from AO. No gender test is made. The loop stops at the
                        // first empty pull or unknown staff, when the quantity reaches zero, or
                        // after MAXSTAFFNUM passes.
                        for (int i = 0; i < (int)SchedulingWorkDefine.MAXSTAFFNUM && nClockerQuantity > 0; i++)

                        {
                            strStaffID = "";

                            if (type == 2)
                            {
                                strStaffID = SchedulingWorkManager.getEmpLoaded(pItemDesc.i_server_id, strBzCardID, (int)SchedulingWorkModel.AI, mixOperationMode);
                            }
                            else 
                            {
                                strStaffID = SchedulingWorkManager.getEmpLoaded(pItemDesc.i_server_id, strBzCardID, (int)SchedulingWorkModel.AO, mixOperationMode);
                            }

                            if (strStaffID == null || strStaffID.Trim().Length <= 0)
                            {
                                break;
                            }

                            pKRStaffInfo = this.getEmployeeInfo(strStaffID,ref logMsg, 1, true, true);
                            if (pKRStaffInfo == null)
                            {
                                break;
                            }

                            // Each booking is one unit (decimal 1). It carries the caller's type,
                            // the chosen nDispType and the supervisor record. The final true
                            // argument matches every other booking call in this method.
                            AddServerPrestoreItem(pItemDesc, pKRStaffInfo, pRoomInfo, pHandInfo, new decimal(1), type, ref logMsg, pBZStaffInfo, nDispType,true);
                            --nClockerQuantity;
                        }
                    } while (false);

                }while (false);

                ret = true;
            }
            catch (Exception ex)
            {
                // errorMsg takes logMsg before the exception text is added. So the caller sees the
                // last step's log text, and only the tracked logMsg contains ex.Message.
                errorMsg = logMsg;
                logMsg = logMsg + ex.Message;
                ret = false;
            }
            finally
            {
                // Runs after every return in the try block, after success and after exceptions.
                // pItemDesc is null unless a service item was resolved before the exit.
                this.saveOperateTrackingServer(pItemDesc,ref logMsg,true);
            }

            return ret;
        }

    }
}
