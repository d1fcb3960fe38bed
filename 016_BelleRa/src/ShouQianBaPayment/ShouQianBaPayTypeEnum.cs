namespace BelleRa.ShouQianBaPayment
{
    /// <summary>
    /// 收钱吧生成二维码的支付方式，值即接口的payway(与支付结果解析一致)
    /// </summary>
    enum ShouQianBaPayTypeEnum
    {
        ShouQianBaPayType_WeChat = 3,
        ShouQianBaPayType_Alipay = 5
    }
}
