/*
 * Moves hands in or out of rooms for incoming requests. Each method takes a RoomAndHandModelClass
 * and looks up every listed hand number through HandManageImpl. It keeps only hands found with
 * i_status 1, passes each one to ProjectLogicImpl.changeHandToRoom, and replies with a serialized
 * dictionary keyed by bizNo. The cancel path passes a null room and replies through
 * APIHelper.sendBackData. The bring path first resolves the room by number, passes that room, and
 * replies through setBackData.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Newtonsoft.Json;
using QuaviNex;
using BelleRa;
using ElmeVia.Models;
using ElmeVia.Models.Model;
using ElmeVia.Models.Model.APPManagerParameter;
using WebSocketSharp;
using GarviTro;

namespace ElmeVia.Modules.APPManager
{
    public partial class WebManagerAPP
    {

        /// <summary>
        /// The argument must be a RoomAndHandModelClass; any other type throws InvalidCastException
        /// at the first cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void cancelBringHandToRoomClick(object e)
        {
            string msg = "";
            Dictionary<string, object> dic = null;

            // A null or empty hand list ends the call with a fail reply and no hand changes.
            if (((RoomAndHandModelClass)e).handList == null || ((RoomAndHandModelClass)e).handList.Count == 0)
            {
                msg = decryptString(100460);
                dic = returnData(((RoomAndHandModelClass)e).bizNo, InfoStatusType.fail, msg);

                APIHelper.sendBackData(APISender.Instance, JsonConvert.SerializeObject(dic));
                return;
            }
            List<base_hand_info> li = new List<base_hand_info>();
            base_hand_info errorH = null;
            // Hand numbers that are not found, or whose i_status is not 1, are skipped silently;
            // requesting A, B and C, where B is unknown and C has i_status 0, moves only A.
            foreach (RoomAndHandModelClassList h in ((RoomAndHandModelClass)e).handList)
            {
                errorH = HandManageImpl.getInstance().getHandByNo(h.no);
                if (errorH != null && errorH.i_status == 1)
                {
                    li.Add(errorH);
                }
            }
            List<string> listHandNo = new List<string>();
            foreach (var item in li)
            {
                listHandNo.Add(item.no);
                // A null room is passed here, while the bring path passes the room it looked up.
                ProjectLogicImpl.getInstance().changeHandToRoom(item, null);
            }

            dic = returnData(((RoomAndHandModelClass)e).bizNo, InfoStatusType.success, decryptString(100512));
            // The room number is echoed from the request without any lookup.
            dic.Add(decryptString(13504), ((RoomAndHandModelClass)e).roomNo);
            // Only processed hand numbers are joined, so the earlier example replies with just A.
            dic.Add(decryptString(100492), string.Join(decryptString(6732), listHandNo));

            APIHelper.sendBackData(APISender.Instance, JsonConvert.SerializeObject(dic));

            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void toHandBringIntoRoomMethod(object e)
        {
            string msg = "";
            Dictionary<string, object> dic = null;

            // The room is resolved before the hand list is checked, so an unknown room number
            // fails even when the list is empty.
            base_room_Info r = RoomManageImpl.getInstance().getRoomByNo(((RoomAndHandModelClass)e).roomNo);
            if (r == null)
            {
                msg = InfoWarnMessages.LabelMessages.ZC_200004;
                dic = returnData(((RoomAndHandModelClass)e).bizNo, InfoStatusType.fail, msg);

                APIHelper.setBackData(APISender.Instance, JsonConvert.SerializeObject(dic));
                return;
            }
            if (((RoomAndHandModelClass)e).handList == null || ((RoomAndHandModelClass)e).handList.Count == 0)
            {
                msg = decryptString(100460);
                dic = returnData(((RoomAndHandModelClass)e).bizNo, InfoStatusType.fail, msg);

                APIHelper.setBackData(APISender.Instance, JsonConvert.SerializeObject(dic));
                return;
            }
            List<base_hand_info> li = new List<base_hand_info>();
            base_hand_info hS = null;
            foreach (RoomAndHandModelClassList h in ((RoomAndHandModelClass)e).handList)
            {
                hS = HandManageImpl.getInstance().getHandByNo(h.no);
                if (hS != null && hS.i_status == 1)
                {
                    li.Add(hS);
                }
            }

            List<string> la = new List<string>();
            foreach (var item in li)
            {
                la.Add(item.no);
                ProjectLogicImpl.getInstance().changeHandToRoom(item, r);
            }

            dic = returnData(((RoomAndHandModelClass)e).bizNo, InfoStatusType.success, decryptString(100476));
            // Replies with the resolved room's own number rather than the value from the request.
            dic.Add(decryptString(13504), r.no);
            dic.Add(decryptString(100492), string.Join(decryptString(6732), la));

            APIHelper.setBackData(APISender.Instance, JsonConvert.SerializeObject(dic));

            return;
        }
    }
}
