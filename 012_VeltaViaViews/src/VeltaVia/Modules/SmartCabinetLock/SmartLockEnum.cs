using System.ComponentModel;

namespace VeltaVia.Modules.SmartCabinetLock
{
    /// <summary>
    /// 智能柜锁的操作模式
    /// </summary>
    public enum CabinetLockType {
        /// <summary>
        /// These numbers are stored, so don't reorder or insert members before NFCLock. The
        /// implicit values run from 0 (GalbeRenLock) to 16 (NFCLock).
        /// </summary>
        [Description("睿玛智能锁柜")] GalbeRenLock = 0, //在数据库中存储的枚举值
        [Description("帝派RF008智能锁柜")] RF008Lock, 
        [Description("胜利者4305智能锁柜")] RF008Lock_WINER, 
        [Description("佳月RF008智能锁柜")] RF008Lock_JY,
        [Description("常州爱沙智能锁柜")] RF003Lock,
        [Description("天之星柜锁RF009")] RF009Lock, //在数据库中存储的枚举值
        [Description("天之星柜锁RF009+")] RF009ProLock,
        [Description("德卡智能柜锁")] DeCardLock, 
        [Description("泰格洗浴柜锁")] TigerLock,
        [Description("威斯顿智能柜锁")] WestonLock,
        [Description("帝派M1智能柜锁")] IACMELock,
        [Description("凯旋门离线二维码柜锁")] RF008QRLock,
        [Description("耀安T57柜锁")] T57Lock,
        [Description("帝派RF003二维码柜锁")] RF003QRLock,
        [Description("睿玛V21柜锁")] GalbeRenV21,
        [Description("耀安T57柜锁V2")] T57YALock,
        [Description("得卡柜锁")] NFCLock,
        /// <summary>
        /// The explicit 100 and 1000 leave room for new implicit members after NFCLock, which take
        /// 17 onward. They stay clear of 100 only while fewer than 84 are added.
        /// </summary>
        [Description("帝派有线锁")] DiPaiUDPLock = 100,
        [Description("Custom")] CustomLock = 1000,
        /// <summary>
        /// 未选择柜锁厂家
        /// </summary>
        [Description("无")] Null = -1
    };

    /// <summary>
    /// 通道闸机类型
    /// </summary>
    public enum passageGate {
        [Description("微耕云控制器")] WeiGengYunController = 0
    };

    /// <summary>
    /// 智能柜锁的操作模式
    /// </summary>
    public enum SmartLockOperMode {
        /// <summary>
        /// None is last, so its value is 5, not 0. default(SmartLockOperMode) is HandLocKMode.
        /// </summary>
        HandLocKMode = 0,       //手牌模式（）
        GroupModel,             //组模式(劳保凉鞋的星呈状态一键设置)
        CheckoutReadMode,       //消台时的开锁
        CheckoutClearMode,      //消费结账时的强制清台开锁
        SingleReadMode,         //单个开锁（专门用来在消费时的读卡器开锁）
        None
    };
}
