namespace VeltaVia.Modules.ZenrarenPayManager
{
    /// <summary>
    /// 支付类型
    /// </summary>
    public enum ZENRARENPayType
    {
        ZENRARENPayType_Auto = 0,        //自动,所有功能都支持
        ZENRARENPayType_Checkout = 1,    //只做消台支付
        ZENRARENPayType_Member = 2,      //只做发卡支付
        /// <summary>
        /// Quit is 255, so every value fits in one byte. Auto is 0 and is the default.
        /// </summary>
        ZENRARENPayType_Quit = 255       //不做支付
    }


    /// <summary>
    /// 反结算验证类型
    /// </summary>
    public enum ZenrarenReCheckoutVerityType
    {
        /// <summary>
        /// NoneVerity is 0, so a default value means no verification.
        /// </summary>
        NoneVerity = 0, //无任何验证
        SystemCodeVerity = 1, //系统号码验证
        SMSCodeVerity = 2 //验证码验证
    }
}
