/*
 * Queues commands for the four-in-one lamp/LED devices bound to rooms and sends them one at a time
 * from a single background worker. Callers go through IsToFourHardware, either directly or through
 * KtLEDFourHardware, which turns usage seconds into minutes and picks the display mode.
 * IsToFourHardware appends a FourHardwarePaeam to a locked list and creates the worker if none
 * exists yet. Once a second, the worker takes the head item, checks the device binding again,
 * calls the web service, updates the room's lamp status after a successful open or close lamp
 * command, and then removes the item. All of this runs only while the fourGControl setting
 * converts to 1, and the singleton Instance shares one list and one thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QuaviNex.Log;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;

namespace ElmeVia.Modules.DeviceManager
{
    /// <summary>
    /// 四合一的类
    /// </summary>
    public class FourHardwarePaeam
    {
        /// <summary>
        /// 操作的灯控板
        /// </summary>
        public base_room_Info czzlLbModel;

        /// <summary>
        /// 操作的枚举
        /// </summary>
        public FourHardwareOperateEnum OperateEnum;

        /// <summary>
        /// 亮度等级
        /// </summary>
        public int ledControlType = 1;

        /// <summary>
        /// 下发文本的类型
        /// </summary>
        public int showType = 1;

        /// <summary>
        /// 下发文本的显示时长
        /// </summary>
        public int showTime = 0;

    }


    /// <summary>
    /// 四合一的操作类
    /// </summary>
    public class FourHardwareClass
    {
        #region 相关变量

        /// <summary>
        /// 存储需要操作四合一的实体类
        /// </summary>
        private List<FourHardwarePaeam> FourParamList = new List<FourHardwarePaeam>();

        /// <summary>
        /// 当前灯控板的操作线程
        /// </summary>
        private Thread FourHardwareThread = null;

        /// <summary>
        /// 静态实例
        /// </summary>
        private static FourHardwareClass _Instance = new FourHardwareClass();

        /// <summary>
        /// 当前的实例
        /// </summary>
        public static FourHardwareClass Instance => _Instance;
        #endregion

        #region 四合一线程初始化
        /// <summary>
        /// 初始化线程组件
        /// </summary>
        public void InitFourInfoThread()
        {
            /////////////////////////////
            /// 1：判断是否开启了四合一设备
            /// 2：初始化线程
            /////////////////////////////

            /// 如果不是四合一设备，直接退出
            if (DeviceParamenterSettingManager.Instance.GetJccsValueByKey(DeviceParamenterSetting.fourGControl).ConvertStringToInt() != 1)
                return;
            /// 初始化线程
            if (this.FourHardwareThread == null)
            {
                // Start() is called without an argument, so the worker's obj parameter is null.
                // Because it is a background thread, it does not keep the process alive.
                this.FourHardwareThread = new Thread(new ParameterizedThreadStart(startFourHardwareThread));
                this.FourHardwareThread.IsBackground = true;
                this.FourHardwareThread.Start();
            }
            else if (this.FourHardwareThread.ThreadState == ThreadState.Stopped)
            {
                /// 重新初始化线程
                this.FourHardwareThread = new Thread(new ParameterizedThreadStart(startFourHardwareThread));
                // A terminated Thread object cannot be started again, so a fresh one replaces it.
                this.FourHardwareThread.IsBackground = true;
                this.FourHardwareThread.Start();
            }
        }

        /// <summary>
        /// 四合一线程
        /// </summary>
        /// <param name="obj"></param>
        public void startFourHardwareThread(object obj)
        {
            ///1：如果延迟操作的集合的数量小于0
            ///2：延迟时间
            ///3：操作四合一设备，并且判断是否操作成功

            while (true)
            {
                /// 确认集合是否存在数据
                FourHardwarePaeam m_Param = null;
                // The head item is only read here, not removed, so it stays first in the queue
                // until it has been handled. New calls append behind it, which keeps commands in
                // FIFO order at roughly one per second.
                lock (this.FourParamList)
                {
                    if (FourParamList.Count > 0)
                        m_Param = FourParamList[0];
                }
                // With an empty queue the loop skips straight to the one-second sleep.
                if (m_Param != null)
                {
                    // If this outer block throws, for example during the binding lookup or with a
                    // null room model, the item is not removed. It stays at the head and is tried
                    // again on the next pass.
                    try
                    {
                        /// 查询当前房间是否绑定了四合一设备
                        var m_FourModel = (base_four_lamp_association)BaseDeviceInfoManager.Instance.GetDksbModelByCzzlNo(m_Param.czzlLbModel.v_no);

                        /// 如果对应的四合一设备不存在，则重新开开始
                        if (m_FourModel == null)
                        {
                            // When the room no longer has a bound device, the command is dropped
                            // without calling the web service.
                            lock (this.FourParamList) this.FourParamList.RemoveAt(0);
                        }
                        else
                        {
                            //////////////////////////////////////////////////
                            /// 请求webservice接口，更改对应四合一的状态
                            //////////////////////////////////////////////////
                            try
                            {
                                // reCode is filled through ref by the service call and is used
                                // only in the failure log message.
                                var reCode = "";
                                // FourParamList is a plain List shared with IsToFourHardware on
                                // caller threads, so adds and RemoveAt(0) here are
                                // synchronized by locking the list.
                                var b_result = WebServiceManager.Instance.formalHardwareFourControl(m_Param.czzlLbModel.v_no, (int)m_Param.OperateEnum,
                                    m_Param.ledControlType, m_Param.showType, m_Param.showTime, ref reCode);
                                /// 存储当前的操作状态
                                if (b_result)
                                {
                                    // Only lamp open and close commands change the stored room
                                    // state. Display commands such as LEDSX leave i_lamp_status
                                    // untouched.
                                    if (m_Param.OperateEnum == FourHardwareOperateEnum.OpenLamp || m_Param.OperateEnum == FourHardwareOperateEnum.CloseLamp)
                                    {
                                        // OpenLamp maps to 1 and CloseLamp to 0. The updated room
                                        // model is then passed on so the screen data is refreshed.
                                        m_Param.czzlLbModel.i_lamp_status = m_Param.OperateEnum == FourHardwareOperateEnum.OpenLamp ? 1 : 0;
                                        /// 更新界面数据
                                        RoomInfoManager.Instance.UpdateCzzlBktKdkz(m_Param.czzlLbModel);
                                    }
                                }
                                else
                                {
                                    /// 记录操作失败
                                    var message = string.Format("73010-001-{0}-{1}", reCode, m_Param.czzlLbModel.v_no);
                                    // A failed call is logged with the service code and the room
                                    // number. The item is still removed below, so it is not
                                    // retried.
                                    SystemLogger.InsertLoggerToSystem(ConstantLogTitle.FourOperateTitle, message, 0);
                                }
                            }
                            catch (Exception e)
                            {
                                /// 记录日志
                                LogHelper.WriteErrorLog(typeof(WebServiceManager), ConstantLogTitle.FourOperateTitle + e.Message, e);
                            }

                            /// 从存储命令中将该项移除
                            lock (this.FourParamList) this.FourParamList.RemoveAt(0);
                        }
                    }
                    catch (Exception e)
                    {
                        /// 记录日志
                        LogHelper.WriteErrorLog(typeof(WebServiceManager), ConstantLogTitle.FourOperateTitle + e.Message, e);
                    }
                }

                /// 等待
                Thread.Sleep(1000);
            }
        }
        #endregion

        #region 操作对四合一设备的操作
        /// <summary>
        /// 向四合一灯控下发指令信息
        /// </summary>
        /// <param name="czzlModel"></param>
        /// <param name="typeEnum"></param>
        /// <param name="ledControlType">亮度等级，1：高 2：中 3：低</param>
        /// <param name="showType">叫号显示类型，1：循环滚动显示叫号图文信息 2：快速闪动显示</param>
        /// <param name="showTime">显示时长，单位s秒</param>
        public void IsToFourHardware(base_room_Info czzlModel, FourHardwareOperateEnum typeEnum, int ledControlType = 1, int showType = 1, int showTime = 0)
        {
            /// 如果是关闭台位状态，强制开灯状态
            if (typeEnum == FourHardwareOperateEnum.CloseTable)
            {
                // CloseTable is never queued as such: it is rewritten to LEDSX at medium
                // brightness (2), overriding whatever brightness the caller passed. This happens
                // before the device check.
                typeEnum = FourHardwareOperateEnum.LEDSX;
                ledControlType = 2;
            }

            /// 如果不是四合一设备，直接退出
            if (!IsFourHardware(czzlModel))
                return;

            /// 如果当前的线程未创建，则创建线程
            if (FourHardwareThread == null)
            {
                // The worker is created only when no thread object exists at all.
                // InitFourInfoThread itself returns early unless fourGControl is 1.
                this.InitFourInfoThread();
            }

            // One parameter object is built per call, holding the room model that was passed in.
            // The worker later writes i_lamp_status onto this same model.
            FourHardwarePaeam hardwarePaeam = new FourHardwarePaeam();
            hardwarePaeam.czzlLbModel = czzlModel;
            hardwarePaeam.OperateEnum = typeEnum;
            hardwarePaeam.ledControlType = ledControlType;  /// 亮度等级，1：高 2：中 3：低
            hardwarePaeam.showType = showType;  /// 叫号显示类型，1：循环滚动显示叫号图文信息 2：快速闪动显示
            hardwarePaeam.showTime = showTime;  /// 显示时长，单位s秒

            /// 放在集合等待操作
            lock (this.FourParamList) this.FourParamList.Add(hardwarePaeam);
        }

        #endregion

        #region 判断当前的灯控板是否有四合一设备
        /// <summary>
        /// 判断当前的灯控板是否有四合一设备
        /// </summary>
        /// <param name="czzlMode"></param>
        /// <returns></returns>
        public bool IsFourHardware(base_room_Info czzlMode)
        {
            /// 如果灯控板为空，直接返回否
            if (czzlMode == null)
                return false;
            /// 相关的表设置生效 
            if (czzlMode.i_temp != 0)
                return false;
            /// 条件是如果不为四合一设备，直接退出
            if (DeviceParamenterSettingManager.Instance.GetJccsValueByKey(DeviceParamenterSetting.fourGControl).ConvertStringToInt() != 1)
                return false;
            /// 确认灯控板器上是否绑定了四合一设备
            var fourModel = (base_four_lamp_association)BaseDeviceInfoManager.Instance.GetDksbModelByCzzlNo(czzlMode.v_no);
            /// 如果灯控板上绑定的四合一设备不存在
            if (fourModel == null)
                return false;


            // True only when the room is non-null, its i_temp is 0, fourGControl equals 1 and a
            // four-in-one association is found for its number.
            return true;
        }
        #endregion

        #region 操作四合一设备或散排插排设备
        /// <summary>
        /// 操作四合一或散排插排
        /// </summary>
        /// <param name="czzlMode"></param>
        /// <param name="jfgzModel"></param>
        /// <param name="i_jfsc">使用时长</param>
        public void KtLEDFourHardware(base_room_Info czzlMode, base_time_rules jfgzModel, int i_jfsc = 0)
        {

            // Every exception is swallowed here, so callers never see a failure from this method.
            try
            {
                // A null room model queues nothing.
                if (czzlMode == null)
                    return;
                // Whole minutes of usage. It stays 0 if the conversion below throws.
                var time = 0;
                /// 当小于1小时分钟数
                try
                {
                    // i_jfsc is taken as seconds. Any leftover seconds below a full minute are
                    // dropped by the conversion.
                    var m_time = new TimeSpan(0, 0, i_jfsc);
                    // Example: 2700 s gives TotalHours 0.75, which is under one hour, so time =
                    // 45.
                    if (m_time.TotalHours < 1)
                    {
                        time = m_time.Minutes;
                    }
                    else
                    {
                        // Example: 5400 s gives TotalHours 1.5, so time = 1 * 60 + 30 = 90.
                        time = ((int)m_time.TotalHours) * 60 + m_time.Minutes;
                    }
                }
                catch (Exception)
                {
                }

                /// 如果计费规则为空的时候，直接开台
                if (jfgzModel == null && i_jfsc == 0)
                {
                    // With no billing rule and no usage time, the device shows LEDSX at medium
                    // brightness, in scrolling mode, with time 0.
                    this.IsToFourHardware(czzlMode, FourHardwareOperateEnum.LEDSX, 2, 1, 0);
                }
                else
                {
                    /// 如果存在不限时上机的模式,直接开台
                    if (czzlMode.i_czkz_type == 1)
                    {
                        // The show time is i_tzjfsc minus the elapsed minutes; for example, 120 −
                        // 45 = 75. If i_tzjfsc is null, .Value throws, the outer catch swallows
                        // it, and nothing is queued.
                        this.IsToFourHardware(czzlMode, FourHardwareOperateEnum.LEDBotViewShow, 1, 0, czzlMode.i_tzjfsc.Value - time);
                    }
                    else
                    {
                        // Any other case shows LEDSX at high brightness in scrolling mode, with
                        // the elapsed minutes as the show time.
                        this.IsToFourHardware(czzlMode, FourHardwareOperateEnum.LEDSX, 1, 1, time);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
