namespace ElmeVia.Common
{
    /// <summary>
    /// 公共定义
    /// </summary>
    public class PublicDefine
    {
        /// <summary>
        /// 广告项目的项目标识（bill_prestore_item.v_id）：广告项目不计业绩。本版本没有配置广告项目，
        /// 为 null 时没有项目与之相同
        /// </summary>
        public static string AdvertiseID = null;
    }
}
