namespace BelleRa
{
    /// <summary>
    /// 钱方生成支付二维码的支付类型，值即接口的pay_type
    /// </summary>
    public enum QianFangPayTypeEnum
    {
        QianFangPayType_Alipay = 800101,    //支付宝扫码
        QianFangPayType_WeChat = 800201     //微信扫码
    }
}
