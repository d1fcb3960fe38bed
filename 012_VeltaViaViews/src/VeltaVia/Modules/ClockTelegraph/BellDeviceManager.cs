/*
 * Connects a bell-device library (BribeRo.MiriRix) to the ClockTelegraphOperation layer.
 * InitBellDevice starts the library for CurrentDeviceType and registers one private static handler
 * per kind of device request. Each handler unpacks the device ID, the device IP address and the
 * card or staff numbers from the request. It then calls the matching
 * ClockTelegraphOperation.Instance method and turns that method's boolean into 0 on success or 238
 * otherwise. Init also hands OnItemListDataPrint to the operation layer, so receipts are printed
 * from there. HasInitBellDevice and CurrentDeviceType are shared static state, and
 * UnInstallBellDevice releases the library for the same device type.
 */
using System;
using System.Collections.Generic;
using VeltaVia.Modules.Common;
using ElmeVia.Modules.ClockTelegraph;
using ElmeVia.Modules.PrintManagerHelper;
using GarviTro;
using GarviTro.Common;
using BribeRo.Model;
using QuaviNex.Common;

namespace VeltaVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 智能钟系统对接服务
    /// </summary>
    public class BellDeviceManager
    {
        #region 私有方法
        /// <summary>
        /// 开房清台报钟
        /// </summary>
        /// <param name="e"></param>
        private static int OnBellDeviceOpenRoom(BribeRo.DelegateModel.BellDeviceOpenRoomResult e)
        {
            // strState receives the state text from StartOpenTable, but only the boolean outcome
            // is reported back to the device.
            string strState = "";
            // Opens the room from the device identity plus the strBzCardID and strKeRenCardID
            // cards; true becomes 0 and false becomes 238, the same mapping every operation-backed
            // handler here uses.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.StartOpenTable(e.bellDeviceInfo.strDeviceID, e.bellDeviceInfo.strDeviceIPAddress, e.strBzCardID, e.strKeRenCardID, out strState) ? 0 : 238;
        }
        /// <summary>
        /// 更改项目
        /// </summary>
        private static int OnChangeMode(BribeRo.DelegateModel.ChangeModeResult e)
        {
            // The technician card, guest card and strNewModelNo go to ChangeServiceItemProject,
            // which switches the service item on that device's room.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.ChangeServiceItemProject(e.bellDeviceInfo.strDeviceID, e.bellDeviceInfo.strDeviceIPAddress, e.strJishiCardID, e.strKeRenCardID, e.strNewModelNo) ? 0 : 238;
        }
        /// <summary>
        /// 换技师
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static int OnChangeTechnician(BribeRo.DelegateModel.ChangeTechnicianResult e)
        {
            bool done = false;
            emp_staff_info staff = null;
            GarviTro.base_room_Info room = null;
            // The technician lookup fills staff and room through out from the device and the
            // technician card.
            var preItems = ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.getEmpPrestoreItemList(e.bellDeviceInfo.strDeviceID, e.bellDeviceInfo.strDeviceIPAddress, e.strTechnicianStaffCardID, out staff, out room);
            if (preItems != null && preItems.Count > 0)
            {

            }
            return done ? 0 : 238;
        }
        /// <summary>
        /// 清台
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static int OnCleanTable(BribeRo.DelegateModel.CleanInfoResult e)
        {
            // Clearing the table needs only the device identity and the waiter card; no guest card
            // is sent.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.CleanTableRoom(e.bellDeviceInfo.strDeviceID, e.bellDeviceInfo.strDeviceIPAddress, e.strWaiterCardID) ? 0 : 238;
        }
        /// <summary>
        /// 派钟
        /// </summary>
        /// <param name="e"></param>
        /// <param name="info"></param>
        /// <param name="resultCallBack"></param>
        /// <returns></returns>
        private static int OnDispatchingTechnician(BribeRo.ZENRARENDispatchingTechnicianTypeEnum e, BribeRo.DelegateModel.DispatchingTechnicianResult info, out bool resultCallBack)
        {
            // isHaque starts false, so an enum value matched by no case below reaches the return
            // with 238.
            bool isHaque = false;
            string msg = "";
            // As an out parameter, resultCallBack must be set on every path; it stays false for
            // the cancel branch and for unmatched values, and only the two add calls may change
            // it.
            resultCallBack = false;
            switch (e)
            {
                // The three selection variants share one call; the enum value itself is passed as
                // an int so the operation layer can tell them apart.
                case BribeRo.ZENRARENDispatchingTechnicianTypeEnum.HaveDispatchingTechnician:
                case BribeRo.ZENRARENDispatchingTechnicianTypeEnum.MaleDispatchingTechnician:
                case BribeRo.ZENRARENDispatchingTechnicianTypeEnum.FemaleDispatchingTechnician:
                    isHaque = ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.AddDISPTYPEXUANZHONG(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strBzCardID, info.strTechnicianStaffCardID, info.strKeRenCardID, info.strModelNo, (int)e, out msg, out resultCallBack);
                    break;
                case BribeRo.ZENRARENDispatchingTechnicianTypeEnum.NotDispatchingTechnician:
                    int strcomfirmstate;
                    int strorderstate;
                    // Cancelling yields confirm and order states that are kept only in these
                    // locals; the device sees just the 0/238 result.
                    isHaque = ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.cancelDispatching(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strBzCardID, info.strTechnicianStaffCardID, info.strKeRenCardID, out strcomfirmstate, out strorderstate);
                    break;
                case BribeRo.ZENRARENDispatchingTechnicianTypeEnum.AllDispatchingTechnician:
                    // Dispatch-all sends its technician counts as strings, so they are converted
                    // to ints and gathered in a TechnicianArrangementModel.
                    TechnicianArrangementModel paiZhongList = new TechnicianArrangementModel();
                    paiZhongList.FeMaleJiShiCount = GarviTro.Common.DataExtensions.ConvertObjectToInt(info.strFeMaleJiShiCount);
                    paiZhongList.MaleJiShiCount = GarviTro.Common.DataExtensions.ConvertObjectToInt(info.strMaleJiShiCount);
                    paiZhongList.AnyJiShiCount = GarviTro.Common.DataExtensions.ConvertObjectToInt(info.strAnyJiShiCount);
                    // The total is the sum of the three counts; for example, 2 female, 1 male and
                    // 3 of any gender give AllJiShiCount 6.
                    paiZhongList.AllJiShiCount = paiZhongList.FeMaleJiShiCount + paiZhongList.MaleJiShiCount + paiZhongList.AnyJiShiCount;
                    // Unlike AddDISPTYPEXUANZHONG, this call takes resultCallBack before msg, so
                    // keep that order when editing the arguments.
                    isHaque = ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.AddDISPTYPEPAIZHONG(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strBzCardID, info.strTechnicianStaffCardID, info.strKeRenCardID, info.strModelNo, (int)e, paiZhongList, out resultCallBack, out msg);

                    break;
            }

            // msg is filled by the add calls but is not passed back, because this handler has no
            // message parameter.
            return isHaque ? 0 : 238;
        }
        /// <summary>
        /// 加商品
        /// </summary>
        /// <param name="e"></param>
        /// <param name="msg"></param>
        private static int OnGoodsBill(BribeRo.Model.GoodsOrderRes e, out string msg)
        {
            // orderNo and items are filled by AddGoodsItem and used only inside this method; the
            // caller gets msg and the 0/238 code.
            string orderNo = "";
            msg = "";
            // AddGoodsItem takes items as an out argument and must assign it, so this initial list
            // is replaced by the callee's value.
            List<GarviTro.bill_prestore_item> items = new List<GarviTro.bill_prestore_item>();
            // The goods list comes straight from the request's GoodsInfos and is added to the bill
            // that the strBzCardID and strKeRenCardID cards identify.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.AddGoodsItem(e.bellDeviceInfo.strDeviceID, e.bellDeviceInfo.strDeviceIPAddress, e.strBzCardID, e.strKeRenCardID, e.GoodsInfos, out orderNo, out items, out msg) ? 0 : 238;
        }
        /// <summary>
        /// 钟操作（上钟、加钟、下钟）
        /// </summary>
        /// <param name="e"></param>
        /// <param name="msg"></param>
        private static int OnOperationClock(BribeRo.ZENRARENClockTypeEnum e, BribeRo.DelegateModel.BellOperationClockResult bribeRo, out string msg, out string strJiShiCardID)
        {
            // Both out strings are cleared first, so an unmatched clock type returns empty text,
            // and strJiShiCardID stays empty except on the off-clock path.
            strJiShiCardID = "";
            msg = "";
            bool item = false;

            switch (e)
            {
                case BribeRo.ZENRARENClockTypeEnum.CLOCK_TYPE_SHANG_ZHONG:
                    // Starting the clock without a model number uses RiseClock on the technician
                    // and guest cards; with a model number, AddServerItemBellClock also adds that
                    // service item and receives strOperationClockType.
                    if (string.IsNullOrEmpty(bribeRo.strModelNo))
                    {
                        item = ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.RiseClock(bribeRo.bellDeviceInfo.strDeviceID, bribeRo.bellDeviceInfo.strDeviceIPAddress, bribeRo.strTechnicianStaffCardID, bribeRo.strGuestCardID, out msg);
                    }
                    else
                    {
                        item = ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.AddServerItemBellClock(bribeRo.bellDeviceInfo.strDeviceID, bribeRo.bellDeviceInfo.strDeviceIPAddress, bribeRo.strTechnicianStaffCardID, bribeRo.strGuestCardID, bribeRo.strModelNo, out msg, bribeRo.strOperationClockType);
                    }
                    break;
                case BribeRo.ZENRARENClockTypeEnum.CLOCK_TYPE_JIA_ZHONG:
                    // Adding clock time passes strAddClockTimes along with the model number for
                    // the technician and guest pair.
                    item = ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.AddClockServerItem(bribeRo.bellDeviceInfo.strDeviceID, bribeRo.bellDeviceInfo.strDeviceIPAddress, bribeRo.strTechnicianStaffCardID, bribeRo.strGuestCardID, bribeRo.strModelNo, bribeRo.strAddClockTimes, out msg);
                    break;
                case BribeRo.ZENRARENClockTypeEnum.CLOCK_TYPE_XIA_ZHONG:
                    // back takes xiaClock's third out value, which this path leaves unreported.
                    string back = "";
                    // Going off clock needs only the technician card; xiaClock reports the
                    // technician card ID, which is returned to the caller through strJiShiCardID.
                    item = ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.xiaClock(bribeRo.bellDeviceInfo.strDeviceID, bribeRo.bellDeviceInfo.strDeviceIPAddress, bribeRo.strTechnicianStaffCardID, out msg, out strJiShiCardID, out back);
                    break;
            }
            return item ? 0 : 238;

        }
        /// <summary>
        /// 下钟
        /// </summary>
        /// <param name="e"></param>
        /// <param name="msg"></param>
        private static int OnDownClock(BribeRo.ZENRARENClockTypeEnum e, BribeRo.DelegateModel.BellOperationClockResult bribeRo, out string msg, out string strJiShiCardID, out string deviceid)
        {
            // The out values are assigned first to satisfy the compiler, and xiaClock below
            // assigns them all again.
            deviceid = "";
            msg = "";
            strJiShiCardID = "";
            bool item = false;

            // Makes the same xiaClock call as the off-clock branch of OnOperationClock, but
            // ignores the clock type e and returns the third out value as deviceid.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.xiaClock(bribeRo.bellDeviceInfo.strDeviceID, bribeRo.bellDeviceInfo.strDeviceIPAddress, bribeRo.strTechnicianStaffCardID, out msg, out strJiShiCardID, out deviceid) ? 0 : 238;

        }
        /// <summary>
        /// 结算通知
        /// </summary>
        private static int OnPayBillNotification(BribeRo.DelegateModel.NotifyCheckoutInfoResult info, ref string resultMessage)
        {
            // Checkout notifications are acknowledged with 0 and resultMessage is left as the
            // caller passed it.
            return 0;
        }

        private static int OnQueryCardTypeInfo(BribeRo.DelegateModel.QueryCardTypeInfo info, ref string resultMessage)
        {
            // Card-type queries are answered with 0 and no text is added to resultMessage.
            return 0;
        }
        private static int OnQueryConsumption(BribeRo.DelegateModel.QueryConsumptionInfo info, ref string resultMessage)
        {
            // Consumption is looked up by the guest hand-card ID, and ConsumerQueries writes its
            // text into resultMessage by reference.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.ConsumerQueries(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strKeRenShouPaiID, ref resultMessage) ? 0 : 238;

        }
        private static int OnQueryVIPInfo(BribeRo.DelegateModel.QueryVIPInfo info, ref string resultmessage)
        {
            // The message is emptied before the VIP query, so text the caller passed in is not
            // sent back when the query writes nothing.
            resultmessage = "";
            // The VIP card ID and password both go to QueryMemberVIPInfo, which decides success
            // and fills the reply text.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.QueryMemberVIPInfo(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strVIPCardID, info.strVIPCardPassword, ref resultmessage) ? 0 : 238;
        }
        private static int OnServiceCall(BribeRo.DelegateModel.ServiceCallInfoResult info)
        {
            // Service calls from the device are acknowledged with 0 and no further action.
            return 0;
        }

        private static int OnDeviceToCallDevice(BribeRo.DelegateModel.DeviceCallDeviceInfo deviceCallDeviceInfo, ref string resultMessage)
        {
            // Device-to-device messages are acknowledged with 0 and resultMessage is left
            // unchanged.
            return 0;
        }

        private static int OnBackGoods(BribeRo.DelegateModel.ReturnGoodsResult info)
        {
            // Goods are returned by strBuZhangNumber and guest card, using the goods list carried
            // in the request.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.ReturnGoods(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strBuZhangNumber, info.strKeRenCardID, info.listGoods) ? 0 : 238;
        }

        private static int OnBackRoom(BribeRo.DelegateModel.ReturnRoomResult info, out string resultmessage)
        {
            resultmessage = "";
            // ReturnRoom takes resultmessage as an out argument, so the text the device gets is
            // whatever that call assigns.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.ReturnRoom(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strBuZhangNumber, info.strKeRenCardID, out resultmessage) ? 0 : 238;
        }

        private static int OnBackTechnician(BribeRo.DelegateModel.ReturnTechnicianResult info)
        {
            int strcomfirmstate;
            int strorderstate;
            // Returning a technician is keyed by strBuZhangNumber and strJiShiNumber rather than
            // card IDs; the two state outputs are kept only locally.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.ReturnTechnician(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strBuZhangNumber, info.strJiShiNumber, out strcomfirmstate, out strorderstate) ? 0 : 238;
        }

        private static int OnQueryRoomStatus(out List<byte> states)
        {
            // The byte list from QueryRoomsStatus is handed to the device as it is; no device
            // identity is needed for this query.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.QueryRoomsStatus(out states) ? 0 : 238;
        }

        private static int OnTechnicianStatus(BribeRo.DelegateModel.TechnicianStatusResult info, out int result, out string jiShiCardID)
        {
            // The technician status query uses no device identity, and its result and jiShiCardID
            // go straight out to the library.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.QueryTechnicianStatus(info.strBuZhangNumber, info.strJiShiNumber, out result, out jiShiCardID) ? 0 : 238;
        }
        private static int OnQueryGoods(BribeRo.DelegateModel.BellDeviceInfo e, out List<BribeRo.Model.GoodsInfo> listGoods)
        {
            // The request carries no guest card, so no hand card is passed: QueryGoodsInfoList then
            // lists the goods of the bill of the room the bell device is installed in.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.QueryGoodsInfoList(e.strDeviceID, e.strDeviceIPAddress, string.Empty, out listGoods) ? 0 : 238;
        }
        private static int OnQueryComingSoonDownBell(BribeRo.DelegateModel.TechnicianStatusResult info, out string resultMessage)
        {
            resultMessage = "";
            // The coming-soon query is keyed by strBuZhangNumber, while the upper-bell query below
            // uses strJiShiNumber.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.QueryComingSoonDownBell(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strBuZhangNumber, out resultMessage) ? 0 : 238;
        }
        private static int OnQueryUpperBell(BribeRo.DelegateModel.TechnicianStatusResult info, out string resultMessage)
        {
            resultMessage = "";
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.QueryUpperBell(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strJiShiNumber, out resultMessage) ? 0 : 238;
        }
        private static int OnQueryDispatchedTech(BribeRo.DelegateModel.TechnicianStatusResult info, out List<BribeRo.DelegateModel.TechnicianInfoResult> items)
        {
            // items is created before the query, so the device always receives a list, which is
            // empty when no technician matches.
            items = new List<BribeRo.DelegateModel.TechnicianInfoResult>();

            List<emp_staff_info> ems = ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.QueryDispatchedTech(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strKeRenCardID);

            BribeRo.DelegateModel.TechnicianInfoResult item = null;
            foreach (var temp in ems)
            {
                item = new BribeRo.DelegateModel.TechnicianInfoResult();
                // Each staff row becomes a TechnicianInfoResult with its number converted to
                // UInt32 and its gender read through i_gender.Value, so rows need a gender value.
                item.uintJiShiNumber = Convert.ToUInt32(temp.v_no);
                item.ISex = temp.i_gender.Value;
                items.Add(item);
            }
            bool isHave = false;
            // Success means at least one technician was found; for example, two dispatched staff
            // give 0 and none give 238.
            if (items != null && items.Count > 0)
            {
                isHave = true;
            }
            return isHave ? 0 : 238;
        }
        private static int OnQueryReservationTech(BribeRo.DelegateModel.TechnicianStatusResult info, out List<BribeRo.DelegateModel.TechnicianInfoResult> items)
        {
            // Mirrors the dispatched-technician query but asks QueryReservationTech for the
            // technicians reserved for the guest card.
            items = new List<BribeRo.DelegateModel.TechnicianInfoResult>();
            List<emp_staff_info> ems = ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.QueryReservationTech(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, info.strKeRenCardID);

            BribeRo.DelegateModel.TechnicianInfoResult item = null;
            foreach (var temp in ems)
            {
                item = new BribeRo.DelegateModel.TechnicianInfoResult();
                item.uintJiShiNumber = Convert.ToUInt32(temp.v_no);
                // As in the dispatched query, i_gender.Value is read for each row, so reserved
                // staff rows need a gender value.
                item.ISex = temp.i_gender.Value;
                items.Add(item);
            }
            bool isHave = false;
            // An empty reservation list returns 238, so the device cannot tell "none reserved"
            // from a failed lookup.
            if (items != null && items.Count > 0)
            {
                isHave = true;
            }
            return isHave ? 0 : 238;
        }
        private static int OnChangeRoom(BribeRo.DelegateModel.TechnicianStatusResult info, string strRoomID, string strroomnumber, string roomname)
        {
            // Moves the guest identified by strKeRenCardID and strBuZhangNumber to the room given
            // by strRoomID and strroomnumber.
            return ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.changeRoom(info.bellDeviceInfo.strDeviceID, info.bellDeviceInfo.strDeviceIPAddress, strRoomID, strroomnumber, info.strKeRenCardID, info.strBuZhangNumber) ? 0 : 238;
        }
        private static void OnItemListDataPrint(int strTm, base_room_Info Room, base_hand_info hangInfo, List<GarviTro.bill_prestore_item> items, emp_staff_info emp)
        {
            // Printing happens only for a non-empty list; several cases read items[0], and this
            // guard keeps that index valid.
            if (items == null || items.Count == 0)
            {

            }
            else
            {
                // strTm picks the receipt layout from 0 to 5; any other value prints nothing.
                switch (strTm)
                {
                    //钟表              
                    case 0:
                        // Each case packs named values into a dictionary and serializes it with
                        // JsonHelper, so these key names form the JSON that the PrintManager
                        // method receives.
                        Dictionary<string, dynamic> dics = new Dictionary<string, dynamic>();
                        dics.Add("items", items);
                        // The staff status on the clock receipt is taken from the first item's
                        // v_waiter_status.
                        dics.Add("empStatus", items[0].v_waiter_status);
                        dics.Add("room", Room);
                        PrintManager.BellSendClockPrint(JsonHelper.ToJson(dics));
                        break;
                    // Cases 1 and 3 build identical payloads (bill number from the first item,
                    // items, room, hand info) and both print through BellUpClockPrint.
                    case 1:
                        Dictionary<string, dynamic> dict = new Dictionary<string, dynamic>();
                        dict.Add("billno", items[0].v_bills_no);
                        dict.Add("items", items);
                        dict.Add("room", Room);
                        dict.Add("hangInfo", hangInfo);
                        PrintManager.BellUpClockPrint(JsonHelper.ToJson(dict));
                        break;
                    //时钟下场
                    case 2:
                        // Case 2 sends only the first item, under billInfor, together with the
                        // room and the staff record emp.
                        Dictionary<string, dynamic> dAcc = new Dictionary<string, dynamic>();
                        dAcc.Add("room", Room);
                        dAcc.Add("emp", emp);
                        dAcc.Add("billInfor", items[0]);
                        PrintManager.BellClockNextPrint(JsonHelper.ToJson(dAcc));
                        break;
                    case 3:
                        Dictionary<string, dynamic> dis = new Dictionary<string, dynamic>();
                        dis.Add("billno", items[0].v_bills_no);
                        dis.Add("items", items);
                        dis.Add("room", Room);
                        dis.Add("hangInfo", hangInfo);
                        PrintManager.BellUpClockPrint(JsonHelper.ToJson(dis));
                        break;
                    //商品钟
                    case 4:
                        // Cases 4 and 5 both print through BellGoodsPrint; case 4 sends the list
                        // as items, and case 5 sends it as billInfor.
                        Dictionary<string, dynamic> aachs = new Dictionary<string, dynamic>();
                        aachs.Add("items", items);
                        aachs.Add("room", Room);
                        PrintManager.BellGoodsPrint(JsonHelper.ToJson(aachs));
                        break;
                    //商品结算           
                    case 5:
                        Dictionary<string, dynamic> abbbc = new Dictionary<string, dynamic>();
                        abbbc.Add("room", Room);
                        abbbc.Add("billInfor", items);
                        PrintManager.BellGoodsPrint(JsonHelper.ToJson(abbbc));
                        break;
                }
            }
        }
        #endregion
        /// <summary>
        /// 是否已经初始化
        /// </summary>
        public static bool HasInitBellDevice = false;
        /// <summary>
        /// 当前定义的智能钟厂家
        /// </summary>
        public static BribeRo.ZENRARENBellDeviceManufacturerEnum CurrentDeviceType = BribeRo.ZENRARENBellDeviceManufacturerEnum.ChongQingZKDianZiKeJi;
        /// <summary>
        /// 开始订阅及注册系统
        /// </summary>
        public static void InitBellDevice()
        {
            // The library is started for CurrentDeviceType with the constant 8900 and the
            // application's ContextHandle; the flag is set only after this call returns, so it
            // stays false if the call throws.
            BribeRo.MiriRix.InitBellDevice(CurrentDeviceType, 8900, VeltaVia.Modules.StaticVariables.PublicVariables.ContextHandle);
            //已初始化
            HasInitBellDevice = true;

            // Each Set call below gives one handler to MiriRix, which then routes the matching
            // device request into the private methods above.
            BribeRo.MiriRix.BellDeviceChangeModeDelegate nt1 = new BribeRo.MiriRix.BellDeviceChangeModeDelegate(OnChangeMode);

            //注册收到更改项目代理
            BribeRo.MiriRix.SetBellDeviceChangeModeDelegate(OnChangeMode);

            BribeRo.MiriRix.BellDeviceChangeTechnicianDelegate nt3 = new BribeRo.MiriRix.BellDeviceChangeTechnicianDelegate(OnChangeTechnician);

            //注册收到换技师代理
            BribeRo.MiriRix.SetBellDeviceChangeTechnicianDelegate(OnChangeTechnician);

            BribeRo.MiriRix.BellDeviceCleanDelegate nt5 = new BribeRo.MiriRix.BellDeviceCleanDelegate(OnCleanTable);

            //注册收到清台指令代理
            BribeRo.MiriRix.SetBellDeviceCleanDelegate(OnCleanTable);

            BribeRo.MiriRix.BellDeviceGoodsBillDelegate nt9 = new BribeRo.MiriRix.BellDeviceGoodsBillDelegate(OnGoodsBill);

            //注册收到商品单代理
            BribeRo.MiriRix.SetBellDeviceGoodsBillDelegate(OnGoodsBill);

            // OnOperationClock is registered for all clock operations, so going on clock, adding
            // clock and going off clock all arrive through its switch.
            BribeRo.MiriRix.BellDeviceOperationClockDelegate nt11 = new BribeRo.MiriRix.BellDeviceOperationClockDelegate(OnOperationClock);
           
            //注册钟操作代理
            BribeRo.MiriRix.SetBellDeviceOperationClockDelegate(OnOperationClock);

            BribeRo.MiriRix.BellDevicePayBillNotificationDelegate nt13 = new BribeRo.MiriRix.BellDevicePayBillNotificationDelegate(OnPayBillNotification);

            //注册结算通知回调代理
            BribeRo.MiriRix.SetBellDevicePayBillNotificationDelegate(OnPayBillNotification);

            BribeRo.MiriRix.BellDeviceQueryCardTypeInfoDelegate nt15 = new BribeRo.MiriRix.BellDeviceQueryCardTypeInfoDelegate(OnQueryCardTypeInfo);
            //注册查询卡类型
            BribeRo.MiriRix.SetBellDeviceQueryCardTypeInfoDelegate(OnQueryCardTypeInfo);

            BribeRo.MiriRix.BellDeviceQueryConsumptionDelegate nt17 = new BribeRo.MiriRix.BellDeviceQueryConsumptionDelegate(OnQueryConsumption);

            //消费查询
            BribeRo.MiriRix.SetBellDeviceQueryConsumptionDelegate(OnQueryConsumption);

            BribeRo.MiriRix.BellDeviceQueryVIPInfoDelegate nt19 = new BribeRo.MiriRix.BellDeviceQueryVIPInfoDelegate(OnQueryVIPInfo);

            //注册VIP信息查询代理  
            BribeRo.MiriRix.SetBellDeviceQueryVIPInfoDelegate(OnQueryVIPInfo);

            BribeRo.MiriRix.BellDeviceServiceCallDelegate nt21 = new BribeRo.MiriRix.BellDeviceServiceCallDelegate(OnServiceCall);

            //注册服务员呼叫消息代理
            BribeRo.MiriRix.SetBellDeviceServiceCallDelegate(OnServiceCall);

            BribeRo.MiriRix.BellDeviceToCallDeviceDelegate nt23 = new BribeRo.MiriRix.BellDeviceToCallDeviceDelegate(OnDeviceToCallDevice);

            //注册从钟发送信息给客显回调代理
            BribeRo.MiriRix.SetBellDeviceToCallDeviceDelegate(OnDeviceToCallDevice);

            BribeRo.MiriRix.BellDeviceBackGoodsDelegate nt25 = new BribeRo.MiriRix.BellDeviceBackGoodsDelegate(OnBackGoods);

            //退商品
            BribeRo.MiriRix.SetBellDeviceBackGoodsDelegate(OnBackGoods);

            BribeRo.MiriRix.BellDeviceBackRoomDelegate nt27 = new BribeRo.MiriRix.BellDeviceBackRoomDelegate(OnBackRoom);

            //退房
            BribeRo.MiriRix.SetBellDeviceBackRoomDelegate(OnBackRoom);

            BribeRo.MiriRix.BellDeviceBackTechnicianDelegate nt29 = new BribeRo.MiriRix.BellDeviceBackTechnicianDelegate(OnBackTechnician);

            //退技师
            BribeRo.MiriRix.SetBellDeviceBackTechnicianDelegate(OnBackTechnician);

            // The remaining handlers are registered the same way: room status, technician status,
            // goods, coming-soon and upper-bell queries, dispatched and reserved technicians, room
            // change and time update.
            BribeRo.MiriRix.BellDeviceQueryRoomStatusDelegate nt31 = new BribeRo.MiriRix.BellDeviceQueryRoomStatusDelegate(OnQueryRoomStatus);
            BribeRo.MiriRix.SetBellDeviceQueryRoomStatusDelegate(OnQueryRoomStatus);
            BribeRo.MiriRix.BellDeviceTechnicianStatusDelegate nt33 = new BribeRo.MiriRix.BellDeviceTechnicianStatusDelegate(OnTechnicianStatus);
            BribeRo.MiriRix.SetBellDeviceTechnicianStatusDelegate(OnTechnicianStatus);
            BribeRo.MiriRix.BellDeviceQueryGoodsDelegate nt35 = new BribeRo.MiriRix.BellDeviceQueryGoodsDelegate(OnQueryGoods);
            BribeRo.MiriRix.SetBellDeviceQueryGoodsDelegate(OnQueryGoods);
            BribeRo.MiriRix.BellDeviceQueryComingSoonDownBellDelegate nt37 = new BribeRo.MiriRix.BellDeviceQueryComingSoonDownBellDelegate(OnQueryComingSoonDownBell);
            BribeRo.MiriRix.SetBellDeviceQueryComingSoonDownBellDelegate(OnQueryComingSoonDownBell);
            BribeRo.MiriRix.BellDeviceQueryDispatchedTechDelegate nt39 = new BribeRo.MiriRix.BellDeviceQueryDispatchedTechDelegate(OnQueryDispatchedTech);
            BribeRo.MiriRix.SetBellDeviceQueryDispatchedTechDelegate(OnQueryDispatchedTech);
            BribeRo.MiriRix.BellDeviceQueryUpperBellDelegate nt41 = new BribeRo.MiriRix.BellDeviceQueryUpperBellDelegate(OnQueryUpperBell);
            BribeRo.MiriRix.SetBellDeviceQueryUpperBellDelegate(OnQueryUpperBell);
            BribeRo.MiriRix.BellDeviceQueryReservationTechDelegate nt43 = new BribeRo.MiriRix.BellDeviceQueryReservationTechDelegate(OnQueryReservationTech);
            BribeRo.MiriRix.SetBellDeviceQueryReservationTechDelegate(OnQueryReservationTech);
            BribeRo.MiriRix.BellDeviceChangeRoomDelegate nt45 = new BribeRo.MiriRix.BellDeviceChangeRoomDelegate(OnChangeRoom);
            BribeRo.MiriRix.SetBellDeviceChangeRoomDelegate(OnChangeRoom);
            BribeRo.MiriRix.BellDeviceUpdateTimeDelegate nt47 = new BribeRo.MiriRix.BellDeviceUpdateTimeDelegate(UpdateBellDeviceDateTime);
             // UpdateBellDeviceDateTime is public but is registered like the private handlers, and
             // it answers each time-update request with 0.
             BribeRo.MiriRix.SetBellDeviceUpdateTimeDelegate(UpdateBellDeviceDateTime);
    
           

            // Assigning the print handler to the static ItemListDataDalegateMothod lets
            // ClockTelegraphOperation trigger receipt printing through OnItemListDataPrint with
            // the room, hand info, items and staff it has.
            ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.ItemListDataDalegateMothod = OnItemListDataPrint;

        }
        /// <summary>
        /// 自动更新智能钟时间
        /// </summary>
        public static int UpdateBellDeviceDateTime(BribeRo.DelegateModel.BellDeviceInfo bellDeviceInfo)
        {
            // Returns 0 for any device and changes nothing.
            return 0;
        }
        /// <summary>
        /// 卸载对接智能钟系统
        /// </summary>
        public static void UnInstallBellDevice()
        {
            // Uninitializes the device type currently in CurrentDeviceType, so that field should
            // still hold the value used by InitBellDevice; the flag is cleared only after this
            // call returns.
            BribeRo.MiriRix.UnInitBellDevice(CurrentDeviceType);
            //取消已初始化标识
            HasInitBellDevice = false;
        }
    }
}
