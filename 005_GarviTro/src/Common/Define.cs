namespace GarviTro.Common
{
    /// <summary>
    /// 默认服务项目: the number and name of the service item GoodsManagement creates once and
    /// leaves out of its service item lists.
    /// </summary>
    public class Define
    {
        public const string SERVER_ITEM_DEFAULT_NO = "000000";

        public const string SERVER_ITEM_DEFAULT_NAME = "默认项目";
    }
}
