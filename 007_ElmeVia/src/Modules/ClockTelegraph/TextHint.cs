namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 报钟器操作的日志与提示文字
    /// </summary>
    internal static class TextHint
    {
        /// <summary>报钟器信息（{0} IP 地址，{1} 设备号）</summary>
        public const string ClockTelegraphDeviceInfo = "报钟器IP:{0},设备号:{1},";
        public const string BellRoom_NotExist = "报钟器对应的房间不存在";
        public const string TechnicianNumber = "技师编号";
        public const string NotExist = "不存在";
        public const string ProjectNumber = "项目编号";
        public const string TechnicianNoServingItem = "技师没有正在服务的项目";
        public const string BillNumber = "账单号";
        public const string ItemAlreadyPaid = "的项目已结账";
        public const string MultiClockCannotChange = "多钟项目不能换钟";
        /// <summary>换钟信息（{0} 账单号，{1} 原项目，{2} 数量）</summary>
        public const string ChangeItemInfo = "换钟:账单号{0},原项目{1},数量{2};";
        public const string ChangeServiceItem = "项目换钟";
        public const string OperationFail = "操作失败";
    }
}
