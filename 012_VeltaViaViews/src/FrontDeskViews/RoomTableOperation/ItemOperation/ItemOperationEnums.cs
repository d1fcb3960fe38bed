namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// 状态取值（房间暂停计时 i_ztjf：0 计时，1 暂停，与 TimeManageWindow 写入的取值一致）
    /// </summary>
    public static class EnumStatus
    {
        public enum RoomPauseTimerStatus
        {
            No = 0,
            Yes = 1
        }
    }

    /// <summary>
    /// 数据上传方式（web_sjscjl.i_way，普通上传为 1，与 TimeManageWindow 写入的取值一致）
    /// </summary>
    public enum UploadWay
    {
        General = 1
    }

    /// <summary>
    /// 消费项目的列表类型（bill_prestore_item.i_item_list_type 的取值）：1 为搭配/套餐的主项，3 为点单写入的物品与服务
    /// </summary>
    public enum ConsumeType
    {
        套餐消费 = 1,
        物品消费 = 3
    }

    /// <summary>
    /// 消费项目的类别（bill_prestore_item.i_item_classify：0 服务，1 商品，2 套餐）
    /// </summary>
    public enum StockItemType
    {
        ChargepettyItemType = 0,
        PackageItemType = 0,
        SaleItemType = 1,
        CommonItemType = 2
    }

    /// <summary>
    /// 开关类参数的取值：1 为开启
    /// </summary>
    public enum HandleResult
    {
        信息正确处理 = 1
    }

    /// <summary>
    /// 房台使用状态（base_room_Info.i_status：0 空台，TableInfoManager 清台时写回 0）
    /// </summary>
    public enum RoomWorkState
    {
        Frees = 0
    }

    /// <summary>
    /// 收银方式的支付类型（base_cashier_way.i_payment_type）：15 为经聚合支付窗口收取的方式（与 DepositWindow 同一取值）
    /// </summary>
    public enum CashierWayPayTypeEnum
    {
        DJQ = 15
    }

    /// <summary>
    /// 套包明细行的列表类型（i_item_list_type，与 ConsumeType.套餐消费 同一取值）
    /// </summary>
    public enum ConsumerPackageType
    {
        套包明细 = 1
    }

    /// <summary>
    /// 消费项目的赠送状态（bill_prestore_item.i_status：0 正常，-2 已赠送，取数时按“非赠送”排除 -2）
    /// </summary>
    public enum Item_SaleStatus
    {
        Normal = 0,
        Som = -2
    }

    /// <summary>
    /// 消费项目的下单状态（bill_prestore_item.i_op_status：0 未下单，1 已下单）
    /// </summary>
    public enum Item_Operation_status
    {
        None = 0,
        PlaceOrder = 1
    }

    /// <summary>
    /// 消费项目的类别（bill_prestore_item.i_item_classify：0 服务项目）
    /// </summary>
    public enum Item_Classify
    {
        服务项目 = 0
    }

    /// <summary>
    /// 项目是否需要服务人员（bill_prestore_item.i_item_emp_serve：1 需要）
    /// </summary>
    public enum Is_action
    {
        有效 = 1
    }

    /// <summary>
    /// 是否标志：1 为是
    /// </summary>
    public enum YNTYPE
    {
        N = 0,
        Y = 1
    }

    /// <summary>
    /// 消费项目是否有效：1 为有效
    /// </summary>
    public enum Prestore_ItemActive
    {
        有效 = 1
    }

    /// <summary>
    /// 点单项目的列表类型（i_item_list_type：1 正常商品与服务，2 套餐，与 BathHallAloneWindow 写入的取值一致）
    /// </summary>
    public enum PackageItemTypeEnum
    {
        正常商品 = 1,
        套外套餐 = 2
    }

    /// <summary>
    /// 消费项目的列表类型文本（bill_prestore_item.i_item_list_type：服务项目 "1"，套餐 "2"，与 PackageItemTypeEnum 同一取值）
    /// </summary>
    public static class ItemsKind
    {
        public const string SERVICE = "1";
        public const string PACKAGE = "2";
    }

    /// <summary>
    /// 商品类型的级别（base_goods_type.i_level：1 大类，与 RoomTableConsumptionWindow 取顶级分类的取值一致）
    /// </summary>
    public enum GoodsTypeGradeEnum
    {
        大类 = 1
    }

    /// <summary>
    /// 消费项目的类别（bill_prestore_item.i_item_classify：0 服务项目，2 套餐，与 StockItemType 同一取值）
    /// </summary>
    public enum PrestoreItemClassify
    {
        Prestore = 0,
        Package = 2
    }

    /// <summary>
    /// 设备租借记录状态（base_equipment_record.i_state：1 为租借开始、尚未核销，结账前须为其他状态，与 RoomTableModelFrontMainWindow 写入和结账检查的取值一致）
    /// </summary>
    public enum EquipmentCheckoutStatus
    {
        凭券未核销 = 1
    }

    /// <summary>
    /// 退单时的下钟提醒参数（WorkParamenterSetting.i_back_clock_hint：0 关闭，1 开启，与 SystemSettingsWindow 勾选写入的取值一致）
    /// </summary>
    public static class PubDropUpClockStr
    {
        public const string CallbackWatchStatus = "1";
    }

    /// <summary>
    /// 打印请求的键名（与 VallaNia 打印参数的字段同名：小票 BeAlonePrintParam/GoodTypePrintParam 读 ddno、prestoreItemList，
    /// 上钟单 FrontUpClockPrintParam 读 ddNo、prestoreList、isReprint、isOrderPrint）
    /// </summary>
    public static class PubPrintKey
    {
        public const string BillsNo = "ddno";
        public const string ItemsList = "prestoreItemList";
        public const string RoomNo = "ddNo";
        public const string ReprintTypeName = "isReprint";
        public const string OpenNewWindow = "isOrderPrint";
    }
    /// <summary>
    /// 消费项目的删项状态（bill_prestore_item.i_op_status；0、1 已是未下单、已下单，删项取 100 起，不与已存的取值相撞）
    /// </summary>
    public enum PrestoreItemOpStatus
    {
        Delete = 100
    }

    /// <summary>
    /// 服务项目的开单状态（bill_prestore_item.i_status；0、1、2、3、-2 已有用处，开单未生成消费与技师上钟取 100 起）
    /// </summary>
    public enum ProductStatus
    {
        SerItemAndUnUsered = 100,
        SerItemAndForTheService = 101
    }

    /// <summary>
    /// 消费项目的列表类型（bill_prestore_item.i_item_list_type；1、2、3 已有用处，自控品取 100）
    /// </summary>
    public enum PrestoreItemTable
    {
        Cpntrol_Sum = 100
    }

    /// <summary>
    /// 系统默认的取值
    /// </summary>
    public static class SystemDefaultConstant
    {
        /// <summary>
        /// 返单项目的列表类型（i_item_list_type，与 PrestoreItemTable 同样取 100 起，不与已存的取值相撞）
        /// </summary>
        public const string DefaultGiveBackItemListTypeCode = "101";
    }
}
