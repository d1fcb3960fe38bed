/*
 * Binds the bell SDK's exported functions to static C# methods that the rest of the program uses
 * to drive the devices. Going by the inline comments, Init runs at startup and UnInit at exit. In
 * between, a callback is registered (SetMessageCallback for COM-port devices,
 * SetMessageCallbackIF8 for addressed ones), devices are added, and messages are sent. Device
 * messages arrive as a command code plus a raw parameter pointer and length. Reply methods answer
 * with the address, port, receive port and equipment ID the IF8 callback supplies.
 * IF_SendConfigMessage is bound twice: once taking a CONFIGPARAM by ref, once taking a
 * caller-prepared pointer.
 */
using System;
using System.Runtime.InteropServices;
using BribeRo;

namespace SmartBellInterop
{
    /// <summary>
    /// Static P/Invoke surface over iSmartBellSDK.dll. The IF6 calls address a device by COM port
    /// and equipment ID. The IF8 calls address it by address string, port and equipment ID. Several
    /// IF8 replies have two forms on one entry point: one passes only the struct by ref and sends
    /// an empty buffer, the other adds a trailing message buffer whose length defaults to 0. CharSet.Auto marshals
    /// string arguments as UTF-16 on Windows NT. Each bool return is marshaled as a 4-byte Win32
    /// BOOL. Init and UnInit set no calling convention, so they use the platform default rather
    /// than Cdecl like the rest.
    /// </summary>
    class SmartBellNative
    {
        #region 智能门铃SDK命令函数

        // 初始化函数，在程序启动时调用，返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_Init")]
        public static extern bool Init();

        // 反初始化函数，程序退出时调用，返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_UnInit")]
        public static extern bool UnInit();

        // 打开SDK日志，调试时使用，返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_OpenLog", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool OpenLog(bool bIsOpen);

        // 设置回调函数，SDK通过该函数向上层返回消息数据，参数为回调函数地址和上下文地址，返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SetMessageCallback", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetMessageCallback(ComPortMessageCallback callback, IntPtr pContext);

        #region IF6 345 以及之前版本的接口函数

        // IF6 345 以及之前版本 新增设备接口 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_AddCOMPortEqu", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AddComPortEquipment(int nComPort, int nEquID = 0x01, int nBaud = 2400);

        // IF6 345 以及之前版本 发送文字消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendTextMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendTextMessage(int nComPort, int nEquID, IntPtr pMsg, int nLen);

        // IF6 345 以及之前版本 发送文字消息Unicode 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendTextMessageUnicode", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendTextMessageUnicode(int nComPort, int nEquID, IntPtr pMsg, int nLen);

        // IF6 345 以及之前版本 发送语音消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendSoundMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendSoundMessage(int nComPort, int nEquID, IntPtr pMsg, int nLen);

        // IF6 345 以及之前版本 发送语音消息Unicode 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendSoundMessageUnicode", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendSoundMessageUnicode(int nComPort, int nEquID, IntPtr pMsg, int nLen);

        // IF6 345 以及之前版本 发送配置消息
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendConfigMessage_IF6", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendConfigMessageIF6(int nComPort, int nEquID, int nIndex, int nValue0, int nValue1, IntPtr pMsg, int nLen);

        // IF6 345 以及之前版本 发送在线查询消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendOnlineCheckMessage_IF6", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendOnlineCheckMessageIF6(int nComPort, int nEquID);

        // IF6 345 以及之前版本 设置发送间隔
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SetIF6MinMsgTimeSpan", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetIf6MinMessageTimeSpan(int nComPort, int nEquID, int nTimeSpan);
        #endregion





        #region IF8  以及之后版本的接口函数

        // IF8  以及之后版本 设置回调函数   
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SetMessageCallback_IF8", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetMessageCallbackIF8(EquipmentMessageCallback callback, IntPtr pContext);

        // IF8  以及之后版本 发送对时消息    
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendUpdateTimeMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendUpdateTimeMessage(string lpszEquAddress, uint nEquPort, int nEquID);

        // IF8  以及之后版本 发送预约管理消息    
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendBookAttentionMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendBookAttentionMessage(string lpszEquAddress, uint nEquPort, int nEquID, IntPtr pMsg, int nLen);

        // IF8  以及之后版本 设置发送间隔
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SetIF8MinMsgTimeSpan", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetIf8MinMessageTimeSpan(int nTimeSpan);




        // IF8  以及之后版本 新增设备接口 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_AddEquIPPort", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AddEquipmentIpPort(uint pEquAddress, int nEquID);

        // IF8  以及之后版本 发送文字消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendTextMessage_IF8", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendTextMessageIF8(string lpszEquAddress, uint nEquPort, int nEquID, IntPtr pMsg, int nLen);

        // IF8  以及之后版本 发送语音消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendSoundMessage_IF8", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendSoundMessageIF8(string lpszEquAddress, uint nEquPort, int nEquID, IntPtr pMsg, int nLen);

        // IF8  以及之后版本 应答文字消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_ReplyTextMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReplyTextMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID, Int32 nRoomID,
                Int32 nLen, IntPtr pMsg, Int32 nSubRoomNo);

        // IF8  以及之后版本 应答核对房卡类型消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_ReplyCheckCardTypeMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReplyCheckCardTypeMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID, Int32 nRoomID);

        // IF8  以及之后版本 应答核对房间IP消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_ReplyCheckRoomIPMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReplyCheckRoomIPMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID,
           Boolean MsgIsOk, IntPtr pMsg, Int32 nLen=0);

        // IF8  以及之后版本 应答核对计时消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_ReplyCheckJiShiMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReplyCheckJiShiMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID,
                Boolean MsgIsOk,Int32 nTYPE,Int32 nFreeTime,IntPtr pMsg,Int32 nLen=0);

        // IF8  以及之后版本 应答核对预约计时消息 返回函数调用结果
        public static bool ReplyCheckBookJiShiMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID,
         Boolean MsgIsOk, ref T_COMMAND_PARAM_JI_SHI m_stParam_Ji_Shi)
        {
            // Six-argument form: it supplies IntPtr.Zero and 0 for the message buffer and forwards
            // to the extern overload. The extern requires pMsg, so a call with six arguments can
            // only bind here, and one with seven or eight binds to the extern; the two overloads
            // never compete. The struct is passed on by ref, so anything the native side writes
            // into it reaches the caller's own variable.
            return ReplyCheckBookJiShiMessage(lpszEquAddress, nEquPort, nRevPort, nEquID, MsgIsOk, ref m_stParam_Ji_Shi, IntPtr.Zero, 0);
        }

        // IF8  以及之后版本 应答核对预约计时消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_ReplyCheckBookJiShiMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReplyCheckBookJiShiMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID,
         Boolean MsgIsOk, ref T_COMMAND_PARAM_JI_SHI m_stParam_Ji_Shi, IntPtr pMsg, Int32 nLen=0);


        // IF8  以及之后版本 应答核对预约商品消息 返回函数调用结果
        public static bool ReplyCheckOrderShangPinMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID,
         Boolean MsgIsOk, ref T_COMMAND_PARAM_SHANG_PIN m_stOrderSP)
        {
            // Same short form for the order reply. T_COMMAND_PARAM_SHANG_PIN travels by ref
            // through both layers, so the caller must pass an assignable variable rather than a
            // property or temporary value, and it sees any write the native side makes. The SDK's
            // result is returned unchanged.
            return ReplyCheckOrderShangPinMessage(lpszEquAddress, nEquPort, nRevPort, nEquID, MsgIsOk, ref m_stOrderSP, IntPtr.Zero, 0);
        }

        // IF8  以及之后版本 应答核对预约商品消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_ReplyCheckOrderShangPinMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReplyCheckOrderShangPinMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID,
         Boolean MsgIsOk, ref T_COMMAND_PARAM_SHANG_PIN m_stOrderSP, IntPtr pMsg, Int32 nLen=0);


        // IF8  以及之后版本 应答核对客人团号消息 返回函数调用结果
        public static bool ReplyCheckKeRenGroupMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID,
         Boolean MsgIsOk, ref T_COMMAND_PARAM_KE_REN m_stKeRen)
        {
            // Short form for the group reply, built the same way as the two above.
            // ReplyCheckPaiGongJiShiMessage takes the same T_COMMAND_PARAM_JI_SHI argument but has
            // no six-argument form, so its callers always supply pMsg themselves.
            return ReplyCheckKeRenGroupMessage(lpszEquAddress, nEquPort, nRevPort, nEquID, MsgIsOk, ref m_stKeRen, IntPtr.Zero, 0);
        }

        // IF8  以及之后版本 应答核对客人团号消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_ReplyCheckKeRenGroupMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReplyCheckKeRenGroupMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID,
         Boolean MsgIsOk, ref T_COMMAND_PARAM_KE_REN m_stKeRen, IntPtr pMsg, Int32 nLen=0);

        // IF8  以及之后版本 应答核对客房状态消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_ReplyRoomStateMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReplyRoomStateMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID,
         Boolean MsgIsOk, IntPtr pMsg, Int32 nLen=0);

        // IF8  以及之后版本 应答计时服务消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_ReplyJiShiChuZhongMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReplyJiShiChuZhongMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID,
         Boolean MsgIsOk,Int32 nPrientType, IntPtr pMsg, Int32 nLen);




        // IF8  以及之后版本 应答查询派工计时消息消息 返回函数调用结果
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_ReplyCheckPaiGongJiShiMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReplyCheckPaiGongJiShiMessage(String lpszEquAddress, UInt32 nEquPort, UInt32 nRevPort, Int32 nEquID,
         Boolean MsgIsOk, ref T_COMMAND_PARAM_JI_SHI m_stParam_Ji_Shi, IntPtr pMsg, Int32 nLen=0);




        /// <summary>
        /// Signature the SDK calls for COM-port devices registered through SetMessageCallback. The
        /// delegate instance handed to the SDK must stay referenced from managed code for as long
        /// as the SDK can call it. The function pointer made from it does not keep it alive, and a
        /// collected delegate leaves the SDK holding a dangling pointer. pParam points to nLen
        /// bytes. Copying them into a byte array with Marshal.Copy gives input for
        /// StructMarshaler.BytesToStruct, which accepts it only when nLen equals the size of the
        /// target struct. The bool result goes back as a 4-byte BOOL.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool ComPortMessageCallback(int nComPort, int nEquID, int nCommand,
            IntPtr pParam, int nLen, IntPtr pContext);



        /// <summary>
        /// Signature for addressed devices, registered through SetMessageCallbackIF8.
        /// CharSet.Unicode makes the runtime read lpszEquAddress as a UTF-16 string. That is the
        /// same encoding the CharSet.Auto imports use for their address arguments on Windows NT, so
        /// the received address can be passed straight back. The first four parameters match the
        /// leading parameters of the Reply methods. The keep-alive rule of the COM-port delegate
        /// applies equally to the instance registered here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public delegate bool EquipmentMessageCallback(string lpszEquAddress, uint nEquPort, uint nRevPort,
            int nEquID, int nCommand, IntPtr pParam, int nLen, IntPtr pContext);



        // IF8  以及之后版本 发送配置相关信息
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendConfigMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendConfigMessage(string lpszEquAddress, uint nEquPort, uint nRevPort, int nEquID, Command_Type nCommandType, ref CONFIGPARAM pinf, int nInfLen);


        // IF8  以及之后版本 发送配置消息
        [DllImport("iSmartBellSDK.dll", EntryPoint = "IF_SendConfigMessage", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendConfigMessage(string lpszEquAddress, uint nEquPort, uint nRevPort, int nEquID, Command_Type nCommandType, IntPtr pInf, int nInfLen);



        #endregion
        #endregion
    }
}
