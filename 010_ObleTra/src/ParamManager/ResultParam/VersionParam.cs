namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 版本参数类
    /// </summary>
    public class VersionParam
    {
        /// <summary>
        /// 表编号
        /// </summary>
        public string no;
        /// <summary>
        /// 版本号
        /// </summary>
        public string version;
        /// <summary>
        /// 参数key
        /// </summary>
        public string paramKey;
        /// <summary>
        /// webId
        /// </summary>
        public string webId;
        /// <summary>
        /// 参数名称
        /// </summary>
        public string name;
        /// <summary>
        /// 重复数据处理（0不处理，1开启）
        /// </summary>
        public string repeat;
        /// <summary>
        /// 站点
        /// </summary>
        public string site;
        /// <summary>
        /// 状态
        /// </summary>
        public string status;
        /// <summary>
        /// 默认支付方式
        /// </summary>
        public string defaultPay;
        /// <summary>
        /// 券名称
        /// </summary>
        public string v_coupon_name;
        /// <summary>
        /// 员工名称
        /// </summary>
        public string v_staff_name;

        /// <summary>
        /// Text fields start empty, but repeat does not. It gets a non-empty default taken from the
        /// enum.
        /// </summary>
        public VersionParam()
        {
            no = "";
            version = "";
            paramKey = "";
            webId = "";
            name = "";
            // An enum's GetHashCode returns its underlying integer value, so this stores the
            // numeric value of dataRepeatOn as text. New instances therefore default to duplicate
            // handling switched on; per the field comment, "1" means on and "0" means off.
            // Reordering or renumbering repeatEnum changes this default.
            repeat = GetSysValue.repeatEnum.dataRepeatOn.GetHashCode().ToString();
            site = "";
        }
    }
}
