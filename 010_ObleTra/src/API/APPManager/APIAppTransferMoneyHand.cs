using GarviTro;

namespace ObleTra.API.APPManager
{
    /// <summary>
    /// 转账户：把上传记录的内容发给APP接口
    /// </summary>
    public class APIAppTransferMoneyHand
    {
        /// <summary>
        /// 转账户
        /// </summary>
        /// <param name="jlModel">记录信息</param>
        public static void AppTransferMoneyHand(web_sjscjl jlModel)
        {
            APIAppGiftItem.PostRecord(jlModel, "transfer_money_hand", typeof(APIAppTransferMoneyHand), "转账户失败");
        }
    }
}
