/*
 * Routes bell-device work to one of two vendor back ends and holds a set of application callbacks
 * for device events. InitBellDevice records the vendor and port in static fields.
 * UpdateInfoToDevice, SendTextMsg, SendSoundMsg and UpdateBellDeviceState then switch on that
 * recorded vendor, so Init should run before them. The Set methods each store one callback in a
 * matching protected internal static field. The class itself never invokes these callbacks. All
 * state is static and shared by every caller in the process, and UnInitBellDevice can change the
 * selected vendor again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using QuaviNex;
using BribeRo.Model;
using BribeRo.DelegateModel;
using BribeRo.MelbeToDevice;
using BribeRo.SelvoDorDevice;
using BribeRo.StaticVariables;
using SmartBellDiagnostics;



namespace BribeRo
{
    /// <summary>
    /// Every member is static, but the class is not declared static, so it can still be
    /// instantiated and derived from. A derived type can reach the protected internal callback
    /// fields directly.
    /// </summary>
    public class MiriRix
    {
        #region 成员变量
        /// <summary>
        /// Selects the vendor branch in every send and update method below. Until InitBellDevice or
        /// UnInitBellDevice runs, calls go to the MelbeTo branch by default.
        /// </summary>
        public static ZENRARENBellDeviceManufacturerEnum m_BellDeviceManufacturer = ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_MelbeTo;
        /// <summary>
        /// Port of the active vendor, set by InitBellDevice. The SelvoDor branch of
        /// UpdateInfoToDevice copies it into each device entry, so it must be set before that call.
        /// </summary>
        public static uint CurrentBellPort = 0;
        #endregion

        #region 委托类型
        /// <summary>
        /// Each out parameter in these delegates must be assigned by the handler on every return
        /// path, as C# requires for out, before control returns to the code that invoked it.
        /// </summary>
        public delegate int BellDeviceOpenRoomDelegate(BellDeviceOpenRoomResult bellDeviceOpenRoomResult, out string result);/**关机/开灯/开空调/开电视 事件委托回调函数**/
        /// <summary>
        /// Shares its first two parameter types with BellDeviceDownBellDelegate below. That one
        /// adds a third out string, so a single handler method can't serve both.
        /// </summary>
        public delegate int BellDeviceOperationClockDelegate(ZENRARENClockTypeEnum eZENRARENClockTypeEnum, BellOperationClockResult bellOperationClockResult, out string errorMsg,out string waitClockStr);/**操作时钟事件委托回调函数**/
        /// <summary>
        /// Adds the out waitDeviceNo to the operation-clock shape, so a handler reports a device
        /// number along with the error and waiting-clock strings.
        /// </summary>
        public delegate int BellDeviceDownBellDelegate(ZENRARENClockTypeEnum eZENRARENClockTypeEnum, BellOperationClockResult bellOperationClockResult, out string errorMsg, out string waitClockStr, out string waitDeviceNo);/**落铃事件委托回调函数**/
        public delegate int BellDeviceGoodsBillDelegate(GoodsOrderRes listGoodsInfo, out string errorMsg);/**操作酒水账单事件委托回调函数**/
        public delegate int BellDeviceDispatchingTechnicianDelegate(ZENRARENDispatchingTechnicianTypeEnum zenraRenDispatchingTechnicianTypeEnum, DispatchingTechnicianResult dispatchingTechnicianResult, out bool isWaitClockItem, out string errorMsg);/**派工事件委托回调函数**/
        public delegate int BellDeviceChangeTechnicianDelegate(ChangeTechnicianResult changeTechnicianResult);/**换人事件委托回调函数**/
        public delegate int BellDeviceCleanDelegate(CleanInfoResult cleanInfoResult);/**清台事件委托回调函数**/
        public delegate int BellDeviceServiceCallDelegate(ServiceCallInfoResult serviceCallInfoResult);/**牌局信息事件委托回调函数**/
        /// <summary>
        /// The ref string must hold a value before the delegate is invoked. The handler can read it
        /// and replace it, and the invoker sees the replacement after the call.
        /// </summary>
        public delegate int BellDevicePayBillNotificationDelegate(NotifyCheckoutInfoResult notifyCheckoutInfoResult, ref string strBillContent);/**买单通知事件委托回调函数**/
        public delegate int BellDeviceChangeModeDelegate(ChangeModeResult changeModeResult);/**换方案事件委托回调函数**/
        /// <summary>
        /// Unlike the out-based delegates, the ref address keeps whatever the invoker put in if the
        /// handler leaves it unchanged.
        /// </summary>
        public delegate int BellDeviceToCallDeviceDelegate(DeviceCallDeviceInfo deviceCallDeviceInfo, ref string strDstRoomIPAddress);/**呼叫设备事件委托回调函数**/
        public delegate int BellDeviceQueryConsumptionDelegate(QueryConsumptionInfo queryConsumptionInfo, ref string strConsumptionInfo);/**查询当前房台消费事件委托回调函数**/
        public delegate int BellDeviceQueryVIPInfoDelegate(QueryVIPInfo queryVIPInfo, ref string strVIPInfo);/**查询会员卡号事件委托回调函数**/
        public delegate int BellDeviceQueryCardTypeInfoDelegate(QueryCardTypeInfo queryCardTypeInfo, ref string strCheckCardTypeName);/**查询房卡类型事件委托回调函数**/
        public delegate int BellDeviceBackTechnicianDelegate(ReturnTechnicianResult returnTechnicianResult);/**技师返佣事件委托回调函数**/
        public delegate int BellDeviceBackRoomDelegate(ReturnRoomResult returnRoomResult, out string error);/**房台返佣事件委托回调函数**/
        public delegate int BellDeviceBackGoodsDelegate(ReturnGoodsResult returnGoodsResult);/**消费返佣事件委托回调函数**/
        /// <summary>
        /// The only callback whose sole data is an out byte list, and it takes no input at all. The
        /// handler must assign the list, though it may assign null.
        /// </summary>
        public delegate int BellDeviceQueryRoomStatusDelegate(out List<byte> statusBytes);/**查房事件委托回调函数**/
        public delegate int BellDeviceTechnicianStatusDelegate(TechnicianStatusResult technicianStatusResult, out int status, out string result);/**技师状态事件委托回调函数**/
        public delegate int BellDeviceQueryGoodsDelegate(BellDeviceInfo bellDeviceInfo, out List<GoodsInfo> goodsInfos);/**商品条码查询事件委托回调函数**/
        public delegate int BellDeviceQueryShoupaiGroupDelegate(QueryConsumptionInfo queryConsumptionInfo, out List<ShouPaiInfo> goodsInfos);/**手牌组查询事件委托回调函数**/
        public delegate int BellDeviceQueryComingSoonDownBellDelegate(TechnicianStatusResult technicianStatusResult, out string result);/**查询即将下钟技师事件委托回调函数**/
        public delegate int BellDeviceQueryDispatchedTechDelegate(TechnicianStatusResult technicianStatusResult, out List<TechnicianInfoResult> result);/**查询已派工技师事件委托回调函数**/
        public delegate int BellDeviceQueryUpperBellDelegate(TechnicianStatusResult technicianStatusResult, out string result);/**查询已上钟技师事件委托回调函数**/
        public delegate int BellDeviceQueryReservationTechDelegate(TechnicianStatusResult technicianStatusResult, out List<TechnicianInfoResult> result);/**查询即将预约技师事件委托回调函数**/
        public delegate int BellDeviceUpdateTimeDelegate(BellDeviceInfo bellDeviceInfo);/**对时事件委托回调函数**/
        /// <summary>
        /// Takes no out or ref parameters, so the int return is the handler's only way to report
        /// back.
        /// </summary>
        public delegate int BellDeviceChangeRoomDelegate(TechnicianStatusResult technicianStatusResult,string oldRoomNo, string newRoomNo,string strKerenShouPaiNo);/**顾客换台事件委托回调函数**/
        public delegate int BellFirstTechDelegate(TechnicianStatusResult technicianStatusResult, out string result);/**指定首显技师事件委托回调函数**/
        public delegate int BellSortTechDelegate(TechnicianStatusResult technicianStatusResult, out string result);/**技师上下钟排序事件委托回调函数**/
        public delegate int BellFastServiceDelegate(BellDeviceInfo bellDeviceInfo, out string result);/**设置快速服务铃事件委托回调函数**/
        /// <summary>
        /// Returns two results at once through outs, a flag and a message, as well as the int
        /// status.
        /// </summary>
        public delegate int BellFunctionDelegate(BellDeviceOpenRoomResult bellDeviceInfo, out bool isBzCard,out string result);/**获取全局设置事件委托回调函数**/
        public delegate int BellRoomManagerDelegate(BellDeviceOpenRoomResult bellDeviceInfo, out bool roomUseState, out string result);/**服务员管理事件委托回调函数**/
        public delegate int BellFloorDelegate(BellDeviceOpenRoomResult bellDeviceInfo, out bool roomUseState, out string result);/**楼层设置事件委托回调函数**/
        /// <summary>
        /// Unlike the two delegates above it, the middle out here is an int, not a bool, so a
        /// handler can report more than two states.
        /// </summary>
        public delegate int BellMainScreenDelegate(BellDeviceOpenRoomResult bellDeviceInfo, out int roomUseState, out string result);/**获取服务员插卡之后的主界面显示事件委托回调函数**/
        public delegate int BellMessageDelegate(string deviceNo, string msgContent);/**给闹钟发送消息事件委托回调函数**/
        public delegate int BellDownloadDataDelegate(string deviceNo, int type, string content);/**下载数据给闹钟的事件委托回调函数**/
        /// <summary>
        /// The only callback in this group that returns void. It just receives a bool and gives
        /// nothing back.
        /// </summary>
        public delegate void DeviceStartStatusDelegate(bool res);/**闹钟启动状态的事件委托回调函数**/
        public delegate int BellResetMsgDelegate(string deviceNo);/**[服务员重置密码]事件委托回调函数**/
        #endregion

        #region 静态事件
        /// <summary>
        /// Each field holds at most one handler and stays null until its setter runs. Invoking one
        /// while it is still null throws NullReferenceException, so null checks belong at the point
        /// of use.
        /// </summary>
        protected internal static BellDeviceOpenRoomDelegate delegateBellDeviceOpenRoom;
        protected internal static BellDeviceOperationClockDelegate delegateBellDeviceOperationClock;
        protected internal static BellDeviceDownBellDelegate delegateDownBellClock;
        protected internal static BellDeviceGoodsBillDelegate delegateBellDeviceGoodsBill;
        protected internal static BellDeviceDispatchingTechnicianDelegate delegateBellDeviceDispatchingTechnician;
        protected internal static BellDeviceChangeTechnicianDelegate delegateBellDeviceChangeTechnician;
        protected internal static BellDeviceCleanDelegate delegateBellDeviceClean;
        protected internal static BellDeviceServiceCallDelegate delegateBellDeviceServiceCall;
        protected internal static BellDevicePayBillNotificationDelegate delegateBellDevicePayBill;
        protected internal static BellDeviceChangeModeDelegate delegateBellDeviceChangeMode;
        protected internal static BellDeviceToCallDeviceDelegate delegateBellDeviceToCallDevice;
        protected internal static BellDeviceQueryConsumptionDelegate delegateBellDeviceQueryConsumption;
        protected internal static BellDeviceQueryVIPInfoDelegate delegateBellDeviceQueryVIPInfo;
        protected internal static BellDeviceQueryCardTypeInfoDelegate delegateBellDeviceQueryCardTypeInfo;
        protected internal static BellDeviceBackTechnicianDelegate delegateBellBackTechnician;
        protected internal static BellDeviceBackRoomDelegate delegateBellBackRoom;
        protected internal static BellDeviceBackGoodsDelegate delegateBellBackGoods;
        protected internal static BellDeviceQueryRoomStatusDelegate delegateQueryRoomStatusDelegate;
        protected internal static BellDeviceTechnicianStatusDelegate delegateTechnicianStatusDelegate;
        /// <summary>
        /// Filled by SetBellDeviceQueryGoodsDelegate, although that setter's parameter carries a
        /// technician-status name.
        /// </summary>
        protected internal static BellDeviceQueryGoodsDelegate bellDeviceQueryGoodsDelegate;
        /// <summary>
        /// The setter is SetBellDeviceQueryShoupaiGroupDelegate, but this field's name leaves out
        /// "Query". Search by the field name when tracing reads.
        /// </summary>
        protected internal static BellDeviceQueryShoupaiGroupDelegate bellDeviceShoupaiGroupDelegate;
        protected internal static BellDeviceQueryComingSoonDownBellDelegate bellDeviceQueryComingSoonDownBellDelegate;
        protected internal static BellDeviceQueryDispatchedTechDelegate bellDeviceQueryDispatchedTechDelegate;
        protected internal static BellDeviceQueryUpperBellDelegate bellDeviceQueryUpperBellDelegate;
        protected internal static BellDeviceQueryReservationTechDelegate bellDeviceQueryReservationTechDelegate;
        protected internal static BellDeviceUpdateTimeDelegate bellDeviceUpdateTimeDelegate;
        protected internal static BellDeviceChangeRoomDelegate bellDeviceChangeRoomDelegate;
        protected internal static BellFirstTechDelegate bellFirstTechDelegate;
        protected internal static BellSortTechDelegate bellSortTechDelegate;
        protected internal static BellFastServiceDelegate bellFastServiceDelegate;
        protected internal static BellFunctionDelegate bellFunctionDelegate;
        protected internal static BellRoomManagerDelegate bellRoomManagerDelegate;
        protected internal static BellFloorDelegate bellFloorDelegate;
        protected internal static BellMainScreenDelegate bellMainScreenDelegate;
        protected internal static BellMessageDelegate bellMessageDelegate;
        protected internal static BellDownloadDataDelegate bellDownloadDataDelegate;
        protected internal static DeviceStartStatusDelegate deviceStartStatusDelegate;
        protected internal static BellResetMsgDelegate bellResetMsgDelegate;
        #endregion

        #region 设置TzxSmartBellClock的事件回调处理函数
        /// <summary>
        /// 设置房间闹钟消息的委托
        /// </summary>
        /// <param name="delegateOpenRoom">房间闹钟消息委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceOpenRoomDelegate(BellDeviceOpenRoomDelegate delegateOpenRoom)
        {          
            // A plain assignment, not +=, so a second call drops the earlier handler and passing
            // null clears the slot. Every setter below works the same way. NoInlining stops the
            // JIT from folding these small methods into their callers.
            delegateBellDeviceOpenRoom = delegateOpenRoom;            
        }

        /// <summary>
        /// 设置时钟闹钟消息的委托
        /// </summary>
        /// <param name="delegateOperationClock">时钟闹钟消息委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceOperationClockDelegate(BellDeviceOperationClockDelegate delegateOperationClock)
        {
            delegateBellDeviceOperationClock = delegateOperationClock;
        }

        /// <summary>
        /// 设置落铃闹钟消息的委托
        /// </summary>
        /// <param name="m_delegateDownBellClock">落铃闹钟消息委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceDownBellDelegate(BellDeviceDownBellDelegate m_delegateDownBellClock)
        {
            // The parameter's m_ prefix doesn't make it a member. It is only copied into the
            // static delegateDownBellClock field.
            delegateDownBellClock = m_delegateDownBellClock; 
        }

        /// <summary>
        /// 设置酒水账闹钟消息的委托
        /// </summary>
        /// <param name="delegateGoodsBill">酒水账闹钟消息委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceGoodsBillDelegate(BellDeviceGoodsBillDelegate delegateGoodsBill)
        {
            delegateBellDeviceGoodsBill = delegateGoodsBill;
        }

        /// <summary>
        /// 设置派工波动铃消息委托
        /// </summary>
        /// <param name="delegateDispatchingTechnician"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceDispatchingDelegate(BellDeviceDispatchingTechnicianDelegate delegateDispatchingTechnician)
        {
            // The stored delegate returns its result through out isWaitClockItem and out errorMsg,
            // along with the int.
            delegateBellDeviceDispatchingTechnician = delegateDispatchingTechnician;
        }

        /// <summary>
        /// 设置换人铃消息委托
        /// </summary>
        /// <param name="delegateChangeTechnician"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceChangeTechnicianDelegate(BellDeviceChangeTechnicianDelegate
            delegateChangeTechnician)
        {
            delegateBellDeviceChangeTechnician = delegateChangeTechnician;
        }

        /// <summary>
        /// 设置清台铃消息委托
        /// </summary>
        /// <param name="delegateClean"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceCleanDelegate(BellDeviceCleanDelegate delegateClean)
        {
            delegateBellDeviceClean = delegateClean;
        }

        /// <summary>
        /// 设置牌局信息铃消息委托
        /// </summary>
        /// <param name="delegateServiceCall"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceServiceCallDelegate(BellDeviceServiceCallDelegate delegateServiceCall)
        {
            delegateBellDeviceServiceCall = delegateServiceCall;
        }

        /// <summary>
        /// 设置买单通知铃消息委托
        /// </summary>
        /// <param name="delegatePayBill"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDevicePayBillNotificationDelegate(BellDevicePayBillNotificationDelegate
            delegatePayBill)
        {
            // Stores the handler whose ref strBillContent lets a handler rewrite bill text
            // supplied by the invoker.
            delegateBellDevicePayBill = delegatePayBill;
        }

        /// <summary>
        /// 设置换方案铃消息委托
        /// </summary>
        /// <param name="delegateChangeMode"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceChangeModeDelegate(BellDeviceChangeModeDelegate
            delegateChangeMode)
        {
            delegateBellDeviceChangeMode = delegateChangeMode;
        }

        /// <summary>
        /// 设置呼叫设备消息委托
        /// </summary>
        /// <param name="delegateToCallDevice"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceToCallDeviceDelegate(BellDeviceToCallDeviceDelegate
            delegateToCallDevice)
        {
            delegateBellDeviceToCallDevice = delegateToCallDevice;
        }

        /// <summary>
        /// 设置获取当前房台消费消息委托
        /// </summary>
        /// <param name="delegateQueryConsumption"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceQueryConsumptionDelegate(BellDeviceQueryConsumptionDelegate
            delegateQueryConsumption)
        {
            delegateBellDeviceQueryConsumption = delegateQueryConsumption;
        }

        /// <summary>
        /// 设置查询会员卡号消息委托
        /// </summary>
        /// <param name="delegateQueryVIPInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceQueryVIPInfoDelegate(BellDeviceQueryVIPInfoDelegate
            delegateQueryVIPInfo)
        {
            delegateBellDeviceQueryVIPInfo = delegateQueryVIPInfo;
        }

        /// <summary>
        /// 设置查询房卡类型消息委托
        /// </summary>
        /// <param name="delegateQueryCardTypeInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceQueryCardTypeInfoDelegate(
            BellDeviceQueryCardTypeInfoDelegate delegateQueryCardTypeInfo)
        {
            // Stores the card-type query handler. Its ref string carries the card type name in
            // both directions.
            delegateBellDeviceQueryCardTypeInfo = delegateQueryCardTypeInfo;
        }

        /// <summary>
        /// 设置技师返佣消息委托
        /// </summary>
        /// <param name="bellDelegateBellBackTechnician">委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceBackTechnicianDelegate(BellDeviceBackTechnicianDelegate bellDelegateBellBackTechnician)
        {
            delegateBellBackTechnician = bellDelegateBellBackTechnician;
        }

        /// <summary>
        /// 设置房台返佣消息委托
        /// </summary>
        /// <param name="bellDelegateBellBackRoom">委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceBackRoomDelegate(BellDeviceBackRoomDelegate bellDelegateBellBackRoom)
        {
            delegateBellBackRoom = bellDelegateBellBackRoom;
        }

        /// <summary>
        /// 设置消费返佣消息委托
        /// </summary>
        /// <param name="bellDelegateBellBackGoods">委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceBackGoodsDelegate(BellDeviceBackGoodsDelegate bellDelegateBellBackGoods)
        {
            delegateBellBackGoods = bellDelegateBellBackGoods;
        }

        /// <summary>
        /// 设置查房的消息委托
        /// </summary>
        /// <param name="bellDeviceQueryRoomStatusDelegate">查房的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceQueryRoomStatusDelegate(BellDeviceQueryRoomStatusDelegate bellDeviceQueryRoomStatusDelegate)
        {
            // Stores into delegateQueryRoomStatusDelegate. Here the parameter's name, not the
            // field's, matches the setter name.
            delegateQueryRoomStatusDelegate = bellDeviceQueryRoomStatusDelegate;
        }

        /// <summary>
        /// 设置技师状态消息委托
        /// </summary>
        /// <param name="bellDeviceTechnicianStatusDelegate">技师状态的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceTechnicianStatusDelegate(BellDeviceTechnicianStatusDelegate bellDeviceTechnicianStatusDelegate)
        {
            delegateTechnicianStatusDelegate = bellDeviceTechnicianStatusDelegate;
        }

        /// <summary>
        /// 设置商品条码消息委托
        /// </summary>
        /// <param name="bellDeviceTechnicianStatusDelegate">商品条码的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceQueryGoodsDelegate(BellDeviceQueryGoodsDelegate bellDeviceTechnicianStatusDelegate)
        {
             // Despite the parameter name, the value stored is a BellDeviceQueryGoodsDelegate. The
             // argument type decides what can be passed.
             bellDeviceQueryGoodsDelegate = bellDeviceTechnicianStatusDelegate;
        }

        /// <summary>
        /// 设置手牌组消息委托
        /// </summary>
        /// <param name="bellDeviceQueryShoupaiGroupDelegate">手牌组的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceQueryShoupaiGroupDelegate(BellDeviceQueryShoupaiGroupDelegate bellDeviceQueryShoupaiGroupDelegate)
        {
            // The parameter shares the setter's naming, while the field it fills is
            // bellDeviceShoupaiGroupDelegate.
            bellDeviceShoupaiGroupDelegate = bellDeviceQueryShoupaiGroupDelegate;
        }

        /// <summary>
        /// 设置查询即将下钟技师消息委托
        /// </summary>
        /// <param name="bellDeviceComingSoonDownBellDelegate">即将下钟的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceQueryComingSoonDownBellDelegate(BellDeviceQueryComingSoonDownBellDelegate bellDeviceComingSoonDownBellDelegate)
        {
            bellDeviceQueryComingSoonDownBellDelegate = bellDeviceComingSoonDownBellDelegate;
        }

        /// <summary>
        /// 设置查询已派工技师消息委托
        /// </summary>
        /// <param name="bellDeviceDispatchedTechDelegate">已派工技师的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceQueryDispatchedTechDelegate(BellDeviceQueryDispatchedTechDelegate bellDeviceDispatchedTechDelegate)
        {
            bellDeviceQueryDispatchedTechDelegate = bellDeviceDispatchedTechDelegate;
        }

        /// <summary>
        /// 设置查询已上钟技师消息委托
        /// </summary>
        /// <param name="bellDeviceUpperBellDelegate">已上钟技师的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceQueryUpperBellDelegate(BellDeviceQueryUpperBellDelegate bellDeviceUpperBellDelegate)
        {
            bellDeviceQueryUpperBellDelegate = bellDeviceUpperBellDelegate;
        }

        /// <summary>
        /// 设置查询即将预约技师消息委托
        /// </summary>
        /// <param name="bellReservationTechDelegate">即将预约技师的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceQueryReservationTechDelegate(BellDeviceQueryReservationTechDelegate bellReservationTechDelegate)
        {
            bellDeviceQueryReservationTechDelegate = bellReservationTechDelegate;
        }

        /// <summary>
        /// 设置闹钟对时消息委托
        /// </summary>
        /// <param name="updatetimeDelegate">对时的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceUpdateTimeDelegate(BellDeviceUpdateTimeDelegate updatetimeDelegate)
        {
            bellDeviceUpdateTimeDelegate = updatetimeDelegate;
        }

        /// <summary>
        /// 设置顾客换台消息委托
        /// </summary>
        /// <param name="changeRoomDelegate">顾客换台的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellDeviceChangeRoomDelegate(BellDeviceChangeRoomDelegate changeRoomDelegate)
        {
            // Stores a handler that receives the old and new room numbers as plain strings, plus a
            // third string, and reports back only through its int return.
            bellDeviceChangeRoomDelegate = changeRoomDelegate;
        }


        /// <summary>
        /// 设置指定首显技师消息委托
        /// </summary>
        /// <param name="bellFirstTech">指定首显技师的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellFirstTechDelegate(BellFirstTechDelegate bellFirstTech)
        {
            bellFirstTechDelegate = bellFirstTech;
        }

        /// <summary>
        /// 设置技师上下钟排序消息委托
        /// </summary>
        /// <param name="bellSortTech">技师上下钟排序的委托</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellSortTechDelegate(BellSortTechDelegate bellSortTech)
        {
            bellSortTechDelegate = bellSortTech;
        }

        /// <summary>
        /// 快速服务铃委托
        /// </summary>
        /// <param name="bellFastService"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellFastServiceDelegate(BellFastServiceDelegate bellFastService)
        {
            bellFastServiceDelegate = bellFastService;
        }

        /// <summary>
        /// 网关的基础功能,函数的委托
        /// </summary>
        /// <param name="bellFunction"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellFunctionDelegate(BellFunctionDelegate bellFunction)
        {
            bellFunctionDelegate = bellFunction;
        }

        /// <summary>
        /// 服务员管理操作的吊顶接口
        /// </summary>
        /// <param name="sBellRoomManagerFunction"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellRoomManagerDelegate(BellRoomManagerDelegate sBellRoomManagerFunction)
        {
            bellRoomManagerDelegate = sBellRoomManagerFunction;
        }

        /// <summary>
        /// 楼层设置的吊顶接口
        /// </summary>
        /// <param name="sBellFloorFunction"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellFloorDelegate(BellFloorDelegate sBellFloorFunction)
        {
            bellFloorDelegate = sBellFloorFunction;
        }

        /// <summary>
        /// 获取服务员插卡之后的吊顶接口
        /// </summary>
        /// <param name="sBellMainScreenFunction"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellMainScreenDelegate(BellMainScreenDelegate sBellMainScreenFunction)
        {
            bellMainScreenDelegate = sBellMainScreenFunction;
        }

        /// <summary>
        /// 给闹钟发送消息
        /// </summary>
        /// <param name="sBellMessageDelegate"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellMessageDelegate(BellMessageDelegate sBellMessageDelegate)
        {
            bellMessageDelegate = sBellMessageDelegate;
        }

        /// <summary>
        /// 下发数据给闹钟的接口回调
        /// </summary>
        /// <param name="sBellDownloadDelegate"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDownloadDataBellDelegate(BellDownloadDataDelegate sBellDownloadDelegate)
        {
            // Stores a handler that takes a device number, an int type and a content string for
            // download to a device.
            bellDownloadDataDelegate = sBellDownloadDelegate;
        }

        /// <summary>
        /// 监测闹钟启动状态
        /// </summary>
        /// <param name="sDeviceStartStatusDelegate"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDeviceStartStatusDelegate(DeviceStartStatusDelegate sDeviceStartStatusDelegate)
        {
            // The stored callback only receives a bool, because DeviceStartStatusDelegate returns
            // nothing.
            deviceStartStatusDelegate = sDeviceStartStatusDelegate;
        }

        /// <summary>
        /// 服务员重置密码
        /// </summary>
        /// <param name="sBellReserMsgFunction"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBellResetMsgDelegate(BellResetMsgDelegate sBellReserMsgFunction)
        {
            // Stores a handler that receives only a device number string.
            bellResetMsgDelegate = sBellReserMsgFunction;
        }

        #endregion

        #region 闹钟厂家资源管理
        /// <summary>
        /// 初始化闹钟设备
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitBellDevice(ZENRARENBellDeviceManufacturerEnum zenraRenBellDeviceManufacturer, int fxtPort, object pContextHandle)
        {
            // The vendor is recorded before any setup. On the default branch, or if setup throws,
            // the field still changes. With an unrecognized value, later sends return false,
            // UpdateBellDeviceState returns false and UpdateInfoToDevice returns true without
            // touching the devices.
            m_BellDeviceManufacturer = zenraRenBellDeviceManufacturer;
            // Only the two named vendors get a setup step. Any other value returns before the
            // shared port is recorded.
            switch (m_BellDeviceManufacturer)
            {
                case ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_MelbeTo:
                    // Unboxing cast. pContextHandle must be a boxed IntPtr for the MelbeTo
                    // vendor. Any other type throws InvalidCastException, and null throws
                    // NullReferenceException.
                    IntPtr contextHandle = (IntPtr)pContextHandle;
                    // Runs only after the unboxing cast succeeds, so a bad context object leaves
                    // the old MelbeTo port in place. The int-to-uint cast wraps negatives in the
                    // default unchecked context, for example -1 becomes 4294967295.
                    MelbeToDeviceAPI.MelbeTo_Port = (uint)fxtPort;
                    // Takes the port just stored and casts it back to int, so AdvertiseService
                    // gets the same value fxtPort supplied, and UpdateInfoToDevice later reads the
                    // same MelbeTo_Port.
                    DeviceDiagnostics.GetInstance().AdvertiseService(contextHandle, (int)MelbeToDeviceAPI.MelbeTo_Port);
                    // Kept equal to the MelbeTo port so CurrentBellPort reports the active port
                    // whichever vendor is chosen.
                    CurrentBellPort = MelbeToDeviceAPI.MelbeTo_Port;
                    break;

                // No cast happens in this branch. pContextHandle and the int port go to
                // SelvoDorBellManager unchanged, in that order.
                case ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_SelvoDor:
                    // For SelvoDor the context object is passed through without a cast, so its
                    // expected type is decided by SelvoDorBellManager.
                    SelvoDorBellManager.Instance.InitJXDBellDevice(pContextHandle, fxtPort);
                    // Set only after InitJXDBellDevice returns, so if that call throws,
                    // CurrentBellPort keeps its earlier value.
                    CurrentBellPort = (uint)fxtPort;
                    break;

                default:
                    // Leaves PublicVariables.BellPort, CurrentBellPort and MelbeTo_Port untouched,
                    // but m_BellDeviceManufacturer has already been set.
                    return;
            }

            // Shared by both vendor branches and reached only when their setup finishes without
            // throwing. It stores the same wrapped uint value as the branch did.
            PublicVariables.BellPort = (uint)fxtPort;
        }

        /// <summary>
        /// 释放闹钟设备
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnInitBellDevice(ZENRARENBellDeviceManufacturerEnum zenraRenBellDeviceManufacturer)
        {
            // Switching vendor here also redirects later send and update calls, even though only
            // the MelbeTo branch performs any release step.
            m_BellDeviceManufacturer = zenraRenBellDeviceManufacturer;
            // Switches on the argument, which has just been copied into m_BellDeviceManufacturer,
            // so the two values are the same here.
            switch (zenraRenBellDeviceManufacturer)
            {
                case ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_MelbeTo:
                    // Only MelbeTo has a step on release. For SelvoDor this method changes
                    // nothing except the selected vendor.
                    DeviceDiagnostics.GetInstance().LogStatus();
                    // Any value other than MelbeTo falls to the default branch and does nothing
                    // beyond the vendor change above.
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 更新信息到闹钟设备通知函数接口
        /// </summary>       
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateInfoToDevice(Equs equs)
        {
            // Stays false only if an exception is thrown inside the try. Every path that completes
            // sets it to true.
            bool result = false;
            // The catch swallows every exception, including a NullReferenceException when equs or
            // its EquList is null. A false return is then the only sign of failure.
            try
            {
                // Reads the static vendor field, so a later UnInitBellDevice with another vendor
                // sends updates down that other branch.
                switch (m_BellDeviceManufacturer)
                {
                    case ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_MelbeTo:
                        //给闹钟端口赋值写入配置文件的端口
                        foreach (var item in equs.EquList)
                        {
                            // Overwrites every entry's port, so any per-device port already in
                            // equs is replaced. For example, with MelbeTo_Port 6000, every entry
                            // ends up with 6000.
                            item.m_nEquPort = MelbeToDeviceAPI.MelbeTo_Port;
                        }
                        // Called after the loop so Start sees the rewritten ports. If the loop
                        // throws partway, Start doesn't run and the method returns false.
                        equs.Start();
                        break;

                    case ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_SelvoDor:
                        foreach (var item in equs.EquList)
                        {
                            item.m_nEquPort = CurrentBellPort;
                        }
                        // Receives the whole equs object after every entry's port has been set to
                        // CurrentBellPort.
                        SelvoDorBellManager.Instance.UpdateInfoToJXDBellDevice(equs);
                        break;
                }
                // Also reached when the vendor matches neither case, so an unrecognized vendor
                // returns true even though nothing was updated.
                result = true;
            }
            catch (Exception)
            {
            }
            // True means no exception reached the catch. It does not confirm that any device took
            // the update.
            return result;
        }

        /// <summary>
        /// 给闹钟发送文本信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SendTextMsg(string dstIPAddress, int nDeviceID, string strSoundTextContent, int nPort = 6000)
        {
            // Unlike UpdateInfoToDevice there is no try/catch here, so exceptions from either
            // vendor call reach the caller.
            bool result = false;
            switch (m_BellDeviceManufacturer)
            {
                case ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_MelbeTo:
                    // The MelbeTo call takes no port, so nPort, including its default 6000, is
                    // ignored in this branch.
                    result = MelbeToDeviceAPI.SendTextMsg(dstIPAddress, nDeviceID, strSoundTextContent);
                    break;

                case ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_SelvoDor:
                    // The final true is passed through to SelvoDorBellManager.SendTextMsg on every
                    // call from this method.
                    result = SelvoDorBellManager.Instance.SendTextMsg(dstIPAddress, nDeviceID, nPort, strSoundTextContent, true);
                    break;
            }
            // False when the vendor matches neither case. Otherwise it is whatever the vendor call
            // returned.
            return result;
        }

        /// <summary>
        /// 给闹钟发送语音信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SendSoundMsg(string dstIPAddress, int nDeviceID, string strSoundTextContent, int nPort = 6000)
        {
            // Same routing as SendTextMsg. An unrecognized vendor returns false and exceptions are
            // not caught.
            bool result = false;
            switch (m_BellDeviceManufacturer)
            {
                case ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_MelbeTo:
                    result = MelbeToDeviceAPI.SendSoundMsg(dstIPAddress, nDeviceID, strSoundTextContent);
                    break;

                case ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_SelvoDor:
                    // Unlike the text path, no trailing bool is passed. nPort is used here only,
                    // and the MelbeTo branch above ignores it.
                    result = SelvoDorBellManager.Instance.SendSoundMsg(dstIPAddress, nDeviceID, nPort, strSoundTextContent);
                    break;
            }
            return result;
        }

        /// <summary>
        /// 刷新闹钟设备在线状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateBellDeviceState(string deviceIpAddress, int deviceId)
        {
            // Stays false for an unrecognized vendor and for a SelvoDor address with no recent
            // heartbeat.
            bool result = false;
            switch (m_BellDeviceManufacturer)
            {
                case ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_MelbeTo:
                    //刷新闹钟在线状态
                    DeviceDiagnostics.GetInstance().ForwardRecord(deviceIpAddress, MelbeToDeviceAPI.MelbeTo_Port, deviceId);
                    // Returns true once ForwardRecord returns, without checking whether the device
                    // answered. An exception there reaches the caller.
                    return true;

                case ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_SelvoDor:
                    // The SelvoDor lookup is keyed by IP address only. Two devices at one address
                    // share one heartbeat entry, and deviceId plays no part in this branch.
                    var onlineDevicesDic = SelvoDorBellManager.Instance.OnlineDevicesDic;
                    // Needs two lookups, one to test and one to read, and an address that isn't in
                    // the dictionary leaves result false.
                    if (onlineDevicesDic.ContainsKey(deviceIpAddress))
                    {
                        DateTime prevHbTime = onlineDevicesDic[deviceIpAddress];
                        // 180000 ms is three minutes, compared against local time. A heartbeat at
                        // 10:00:00 counts as online up to just before 10:03:00. At exactly
                        // 10:03:00 the comparison is not strictly greater, so the result is false.
                        if (prevHbTime.AddMilliseconds(180000) > DateTime.Now)
                        {
                            result = true;
                        }
                    }
                    break;
            }
            // Only reached by the SelvoDor branch and by an unrecognized vendor. MelbeTo returns
            // early.
            return result;
        }

        /// <summary>
        /// 设置捷信达闹钟的 Mode 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetJXDBellMsgMode(bool isDbMode = false)
        {
            // Stores the flag regardless of the selected vendor. Calling with no argument sets it
            // back to false.
            PublicVariables.SendMsgDBMode = isDbMode;
        }
        #endregion
    }
}
