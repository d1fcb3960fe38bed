namespace ElmeVia.Models.Model
{
    /// <summary>
    ///   优惠券验证的时机
    /// </summary>
    public enum CouponVerificationTime
    {
        /// <summary>
        ///   开台时的优惠券（打包类型优惠券）
        /// </summary>
        kaiTaiCoupon = 1,

        /// <summary>
        ///   结算时的优惠券（时长优惠券）
        /// </summary>
        checkOutCoupon = 2,

        /// <summary>
        ///   中间考虑支持（卡项抵扣券）
        /// </summary>
        middleCoupon = 3,

        /// <summary>
        ///   付款前验券
        /// </summary>
        BeforePayment = 4,

        /// <summary>
        ///   单品计价时验券
        /// </summary>
        PricingOfIndividualProducts = 5,

        /// <summary>
        ///   入场验券
        /// </summary>
        Induction = 6,

        /// <summary>
        ///   前台加券
        /// </summary>
        FrontDeskCouponAdd = 7,

        /// <summary>
        ///   查询超额付款
        /// </summary>
        QueryBeyondPayment = 8
    }

    /// <summary>
    ///   优惠券验证的类型
    /// </summary>
    public enum CouponVerificationType
    {
        /// <summary>
        ///   打包类型:抵扣套餐
        /// </summary>
        taoCanCoupon = 1,

        /// <summary>
        ///   折扣类型：按结算金折扣计 折扣金额
        /// </summary>
        daiJinCoupon = 2,

        /// <summary>
        ///   卡券类型:按卡券中项目抵扣次数计算
        /// </summary>
        ciKaCoupon = 3,

        /// <summary>
        ///   全免券
        /// </summary>
        QuanMian = 4,

        /// <summary>
        ///   单品券
        /// </summary>
        DanPin = 5,

        /// <summary>
        ///   开房券
        /// </summary>
        OpendRoom = 6,

        /// <summary>
        ///   不验证来源
        /// </summary>
        NotVerifySource = 7,

        /// <summary>
        ///   手牌码券
        /// </summary>
        THandCode = 8,

        /// <summary>
        ///   按券类型
        /// </summary>
        CounponType = 9,

        /// <summary>
        ///   查询卡内余额
        /// </summary>
        QueryCardMoneyTwo = 10
    }
}

namespace ElmeVia.Modules.APPManager
{
    public enum InfoStatusType
    {
        /// <summary>
        ///   成功
        /// </summary>
        success = 0,

        /// <summary>
        ///   失败
        /// </summary>
        fail = 1
    }
}

namespace ElmeVia.Modules.AudioDevicesManager
{
    /// <summary>
    ///   播放音频设备
    /// </summary>
    public enum EAudioDevices
    {
        /// <summary>
        ///   佛山市欧尔克
        /// </summary>
        [System.ComponentModel.Description("佛山市欧尔克")]
        FoshanOerk = 0,

        /// <summary>
        ///   深圳市捷信达软件有限公司
        /// </summary>
        [System.ComponentModel.Description("深圳市捷信达软件有限公司")]
        JXDVoiceElectric = 1
    }
}

namespace ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager
{
    public enum CheckOutPrintSource
    {
        /// <summary>
        ///   收银端
        /// </summary>
        CheckOutSource_CS = 0,

        /// <summary>
        ///   手机端
        /// </summary>
        CheckOutSource_APP = 1,

        /// <summary>
        ///   补打小票
        /// </summary>
        OrderPrintCopy = 2
    }

    /// <summary>
    ///   结算小票打印类型
    /// </summary>
    public enum CheckoutPrintType
    {
        /// <summary>
        ///   正常结算
        /// </summary>
        CheckoutTypeNormal = 0,

        /// <summary>
        ///   清台结算
        /// </summary>
        CheckoutTypeClearTable = 1,

        /// <summary>
        ///   立即买单
        /// </summary>
        CheckoutTypeNowPayment = 2
    }
}

namespace ElmeVia.Modules.CheckoutManager
{
    public enum BillsStatus
    {
        /// <summary>
        ///   开台未下单
        /// </summary>
        BillsStatusKaiTai = 0,

        /// <summary>
        ///   已下单（买单时 需要判断有没有产品已经下单 下单了才可以买单）
        /// </summary>
        BillsStatusXiaDan = 1,

        /// <summary>
        ///   已结账（系列清空）
        /// </summary>
        BillsStatusJieZhang = 2,

        /// <summary>
        ///   已退单
        /// </summary>
        BillsStatusTuiDan = 3,

        /// <summary>
        ///   挂单
        /// </summary>
        BillsStatusGuaDan = 4,

        /// <summary>
        ///   微信预点餐
        /// </summary>
        BillsStarusWXDC = 5
    }

    public enum CommodityStatus
    {
        /// <summary>
        ///   正常
        /// </summary>
        CommodityStatusNormal = 0,

        /// <summary>
        ///   已退菜
        /// </summary>
        CommodityStatusTuiCai = 1,

        /// <summary>
        ///   已赠送
        /// </summary>
        CommodityStatusZengSong = 2
    }


    public enum CommodityType
    {
        /// <summary>
        ///   快消
        /// </summary>
        fastConsumption = -1,

        /// <summary>
        ///   服务(时间)
        /// </summary>
        service = 0,

        /// <summary>
        ///   商品（果盘）
        /// </summary>
        commodity = 1,

        /// <summary>
        ///   套餐
        /// </summary>
        package = 2,

        /// <summary>
        ///   规格商品
        /// </summary>
        SpecificationType = 3
    }
}

namespace ElmeVia.Modules.ClockTelegraph
{
    public enum TechnicianType
    {
        DISP_TYPE_PAI_ZHONG = 1,
        DISP_TYPE_DIAN_ZHONG = 2,
        DISP_TYPE_XUAN_ZHONG = 3,
        DISP_TYPE_CALL_ZHONG = 4,
        DISP_TYPE_CANCEL_ZHONG = 5,
        DISP_TYPE_JIA_ZHONG = 6,
        DISP_TYPE_JIABan_ZHONG = 7
    }
}

namespace ElmeVia.Modules.DeviceManager
{
    /// <summary>
    ///   PC连接的门铃设备类型
    /// </summary>
    public enum BellDeviceType
    {
        None_Device = -1,
        FXT_Device = 0,
        JXD_Device = 1,
        Undefind = 2,
        /// <summary>
        ///   三合一
        /// </summary>
        TriPro = 3,
        /// <summary>
        ///   方正
        /// </summary>
        Square = 4,
        /// <summary>
        ///   钟宝
        /// </summary>
        ClockTreasure = 5,
        /// <summary>
        ///   各类呼叫器
        /// </summary>
        VariousBell = 6,
        /// <summary>
        ///   支持休息提醒
        /// </summary>
        Rest = 7,
        /// <summary>
        ///   不支持休息提醒
        /// </summary>
        NoRest = 8
    }

    public enum FourHardwareOperateEnum
    {
        /// <summary>
        ///   开灯
        /// </summary>
        OpenLamp = 1,

        /// <summary>
        ///   关灯
        /// </summary>
        CloseLamp = 2,

        /// <summary>
        ///   开桌
        /// </summary>
        OpenTable = 3,

        /// <summary>
        ///   关桌
        /// </summary>
        CloseTable = 4,

        /// <summary>
        ///   到钟语音
        /// </summary>
        ArriveTimeVoice = 5,

        /// <summary>
        ///   余额不足语音
        /// </summary>
        YEBalanceVoice = 6,

        /// <summary>
        ///   LED屏幕显示
        /// </summary>
        LEDSX = 7,

        /// <summary>
        ///   爆闪
        /// </summary>
        DodgeLamp = 8,

        /// <summary>
        ///   LED底部倒计时显示
        /// </summary>
        LEDBotViewShow = 9,

        /// <summary>
        ///   一体机命令
        /// </summary>
        一体机命令 = 10
    }
}

namespace ElmeVia.Modules.DeviceManager
{
    /// <summary>
    ///   PC连接的识别卡设备类型 暂定 6
    /// </summary>
    public enum IDCardDeviceType
    {
        /// <summary>
        ///   华视CVR100UD
        /// </summary>
        [System.ComponentModel.Description("华视CVR100UD")]
        HSCVR100UD = 0
    }
}

namespace ElmeVia.Modules.FaceDeviceManager
{
    /// <summary>
    ///   人脸识别设备厂商
    /// </summary>
    public enum FaceDeviceType
    {
        /// <summary>
        ///   臻识科技发展有限公司
        /// </summary>
        [System.ComponentModel.Description("成都臻识科技发展有限公司")]
        VisionZenith = 0
    }
}

namespace ElmeVia.Modules.HandManagers
{
    /// <summary>
    ///   手牌类型
    /// </summary>
    public enum PatternType
    {
        /// <summary>
        ///   房牌
        /// </summary>
        RoomPattern = 0,

        /// <summary>
        ///   手牌
        /// </summary>
        HandPattern = 1,

        /// <summary>
        ///   消费模式
        /// </summary>
        ConsumptionPattern = 2,

        /// <summary>
        ///   自助大厅模式
        /// </summary>
        SelfHelPattern = 3,

        /// <summary>
        ///   开台模式
        /// </summary>
        OpenTable = 4,

        /// <summary>
        ///   账单查看模式
        /// </summary>
        BillPatternType = 5,

        /// <summary>
        ///   结账模式
        /// </summary>
        Check = 6,

        /// <summary>
        ///   联合支付模式
        /// </summary>
        UnionPay = 7,

        /// <summary>
        ///   录入判断模式
        /// </summary>
        inputDecide = 8,

        /// <summary>
        ///   房台操作模式
        /// </summary>
        RoomTableOpration = 9,

        /// <summary>
        ///   房台补录操作模式
        /// </summary>
        RoomTableFillOpration = 10
    }
}

namespace ElmeVia.Modules.ItemsManager
{
    public enum operationItemType
    {
        /// <summary>
        ///   赠送
        /// </summary>
        ZengSong = 0,

        /// <summary>
        ///   退项
        /// </summary>
        ReturnItem = 1
    }
}

namespace ElmeVia.Modules.OutsideDevice
{
    /// <summary>
    ///   声电宝 的 电器类型
    /// </summary>
    public enum LightControlDeviceManufacturers
    {
        /// <summary>
        ///   浙江弘锦
        /// </summary>
        [System.ComponentModel.Description("浙江弘锦电气有限公司")]
        浙江弘锦电气智能照明 = 0,

        /// <summary>
        ///   云易通
        /// </summary>
        [System.ComponentModel.Description("烟台市易通软件有限公司")]
        云易通 = 1,

        /// <summary>
        ///   零星科技
        /// </summary>
        [System.ComponentModel.Description("杭州零星科技有限公司")]
        零星科技 = 2,

        /// <summary>
        ///   捷信科技
        /// </summary>
        [System.ComponentModel.Description("深圳市捷信达软件有限公司")]
        声电宝 = 3,

        [System.ComponentModel.Description("None")] None = 1000
    }

    /// <summary>
    ///   声电宝 的 电器型号
    /// </summary>
    public enum LightControlDeviceModelEnum
    {
        [System.ComponentModel.Description("塑料外壳")]
        普通型 = 0,

        [System.ComponentModel.Description("铁制外壳")]
        专业型 = 1
    }
}

namespace ElmeVia.Modules.RoomManager
{
    public enum RoomOperationType
    {
        /// <summary>
        ///   锁定
        /// </summary>
        lockTOperation = 0,

        /// <summary>
        ///   解锁
        /// </summary>
        unlockTOperation = 1,

        /// <summary>
        ///   报修
        /// </summary>
        repairOperation = 2,

        /// <summary>
        ///   解除报修
        /// </summary>
        relieveRepairOperation = 3,

        /// <summary>
        ///   脏房
        /// </summary>
        Dirty = 4,

        /// <summary>
        ///   脏房维修
        /// </summary>
        DirtyMaintenance = 5,

        /// <summary>
        ///   打扫房间
        /// </summary>
        SanitationRoom = 6,

        /// <summary>
        ///   打扫维修
        /// </summary>
        SanitationMaintenance = 7,

        /// <summary>
        ///   结账
        /// </summary>
        JZ = 8,

        /// <summary>
        ///   续住
        /// </summary>
        YJ = 9,

        /// <summary>
        ///   预订
        /// </summary>
        BookingOperation = 10,

        /// <summary>
        ///   转房
        /// </summary>
        RoomChange = 11,

        /// <summary>
        ///   换房
        /// </summary>
        ChangeRoom = RoomChange,

        /// <summary>
        ///   开房
        /// </summary>
        OpeningOperation = 12,

        /// <summary>
        ///   预订开房
        /// </summary>
        ReserveOpen = 13,

        /// <summary>
        ///   轮班交班
        /// </summary>
        轮班交班 = 14
    }
}

namespace ElmeVia.Modules.SMSFunction
{
    /// <summary>
    ///   短信参数标记列表
    /// </summary>
    public struct SMSParameterList
    {
        /// <summary>
        ///   客户姓名标记
        /// </summary>
        public const string m_strParameterName = "<姓名>";

        /// <summary>
        ///   性别标记
        /// </summary>
        public const string m_strParameterSex = "<性别>";

        /// <summary>
        ///   卡号标记
        /// </summary>
        public const string m_strParameterCardNo = "<卡号>";

        /// <summary>
        ///   充值金额
        /// </summary>
        public const string m_strParameterChongZhiJinEr = "<充值金额>";

        /// <summary>
        ///   剩余金额
        /// </summary>
        public const string m_strParameterShengYuJinEr = "<剩余金额>";

        /// <summary>
        ///   消费金额 本次消费金额
        /// </summary>
        public const string m_strParameterXiaoFeiJinEr = "<消费金额>";

        /// <summary>
        ///   本次积分
        /// </summary>
        public const string m_strParameterBenCiJiFen = "<本次积分>";

        /// <summary>
        ///   累计积分
        /// </summary>
        public const string m_strParameterLeiJiJiFen = "<累计积分>";

        /// <summary>
        ///   当日消费金额
        /// </summary>
        public const string m_strParameterDayXiaoFeiJinEr = "<当日消费金额>";

        /// <summary>
        ///   当月消费金额
        /// </summary>
        public const string m_strParameterMonthXiaoFeiJinEr = "<当月消费金额>";

        /// <summary>
        ///   卡扣款金额
        /// </summary>
        public const string m_strParameterKouKuanMoney = "<卡扣款金额>";

        /// <summary>
        ///   充值在实充中的金额
        /// </summary>
        public const string m_strParameterShiChongMoney = "<充值实充金额>";

        /// <summary>
        ///   充值在赠送中的金额
        /// </summary>
        public const string m_strParameterZengSongMoney = "<充值赠送金额>";

        /// <summary>
        ///   卡剩余实充金额
        /// </summary>
        public const string m_strParameterRemainingShiChongMoney = "<剩余实充金额>";

        /// <summary>
        ///   卡剩余赠送金额
        /// </summary>
        public const string m_strParameterRemainingZengSongMoney = "<剩余赠送金额>";

        /// <summary>
        ///   消费在实充中的金额
        /// </summary>
        public const string m_strParameterConsumptionShiChongMoney = "<消费实充金额>";

        /// <summary>
        ///   消费在赠送中的金额
        /// </summary>
        public const string m_strParameterConsumptionZengSongMoney = "<消费赠送金额>";

        /// <summary>
        ///   卡剩余项目总次数
        /// </summary>
        public const string m_strParameterRemainingItemAndTotalTime = "<剩余项目和次数>";

        /// <summary>
        ///   短信签名
        /// </summary>
        public const string m_strParameterMessageSignatures = "【<短信签名>】";

        /// <summary>
        ///   充次信息
        /// </summary>
        public const string m_strParameterTimes = "<项目名称：充次数量>";

        /// <summary>
        ///   卡剩余总次数
        /// </summary>
        public const string m_strParameterTotalTimes = "<剩余总次数>";

        /// <summary>
        ///   扣次信息(项目名称，扣次数)
        /// </summary>
        public const string m_strParameterDeductionTimesNameAndTimes = "<项目名称，次数>";

        /// <summary>
        ///   验证码
        /// </summary>
        public const string m_strVerificationCode = "<验证码>";

        /// <summary>
        ///   充次信息(套餐名称(子项名称：充次数量))
        /// </summary>
        public const string m_strParameterPackageRechageTime = "<套餐名称(子项名称：充次数量)>";

        /// <summary>
        ///   变动金额
        /// </summary>
        public const string m_strChangeMoney = "<变动金额>";

        /// <summary>
        ///   变动前余额
        /// </summary>
        public const string m_strBeforeChangeMoney = "<变动前余额>";

        /// <summary>
        ///   当前时间
        /// </summary>
        public const string m_strCurrentTime = "<当前时间>";
    }

    /// <summary>
    ///   短信分类
    /// </summary>
    public enum SMSType
    {
        /// <summary>
        ///   反结账发送短信
        /// </summary>
        ReverseCheckoutSMS = 0,

        /// <summary>
        ///   提现发送短信
        /// </summary>
        WithdrawMoneySMS = 1
    }
}

namespace ElmeVia.Modules.SchedulingManager
{
    /// <summary>
    ///   上下钟类型
    /// </summary>
    public enum StaffClockType
    {
        /// <summary>
        ///   上钟
        /// </summary>
        addStaffClockType = 0,

        /// <summary>
        ///   退钟
        /// </summary>
        tuiStaffClockType = 1,

        /// <summary>
        ///   修改钟
        /// </summary>
        modifyStaffClockType = 2,

        /// <summary>
        ///   下钟
        /// </summary>
        closeStaffClockType = 3,

        /// <summary>
        ///   跳钟
        /// </summary>
        aboutStaffClockType = 4,

        /// <summary>
        ///   点钟
        /// </summary>
        Clock = 5,

        /// <summary>
        ///   排第一
        /// </summary>
        First = 6,

        /// <summary>
        ///   落牌
        /// </summary>
        LandingLag = 7,

        /// <summary>
        ///   轮钟
        /// </summary>
        Normal = 8,

        /// <summary>
        ///   下钟员工
        /// </summary>
        dowmStaff = 9,

        /// <summary>
        ///   订钟
        /// </summary>
        订钟 = 10,

        /// <summary>
        ///   预排技师上钟
        /// </summary>
        plsUpClock = 11,

        /// <summary>
        ///   预排技师下钟
        /// </summary>
        plsDownClock = 12,

        /// <summary>
        ///   保留轮牌
        /// </summary>
        waterScheduling = 13,

        /// <summary>
        ///   退回轮牌
        /// </summary>
        drawBackScheduling = 14,

        /// <summary>
        ///   无（只清除班次加钟时间）
        /// </summary>
        None = 15,

        /// <summary>
        ///   结账普通下钟
        /// </summary>
        ClockGeneral = 16,

        /// <summary>
        ///   停钟（有薪）
        /// </summary>
        停有薪 = 17,

        /// <summary>
        ///   上钟中
        /// </summary>
        uClocking = 18,

        /// <summary>
        ///   员工报钟
        /// </summary>
        员工报钟 = 19,

        /// <summary>
        ///   计数
        /// </summary>
        计数 = 20,

        /// <summary>
        ///   手工
        /// </summary>
        HandWork = 21
    }
}

namespace ElmeVia.Modules.VendingMachineDeviceManager
{
    /// <summary>
    ///   自助设备类型
    /// </summary>
    public enum VendingMachineType
    {
        /// <summary>
        ///   捷乐
        /// </summary>
        [System.ComponentModel.Description("捷乐自助售货机(手机手牌型)")]
        JieLeMachine = 0
    }
}
