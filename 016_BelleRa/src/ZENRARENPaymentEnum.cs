namespace BelleRa
{
    /// <summary>
    /// 在线支付平台
    /// </summary>
    public enum ZENRARENPaymentPlatformEnum
    {
        ZENRARENPay_SaoBei = 0,             //扫呗
        ZENRARENPay_QianFang,               //钱方
        ZENRARENPay_ShouQianBa,             //收钱吧
        ZENRARENPay_SuiXingFu,              //随行付
        ZENRARENPay_SuiXingFuDuiJie,        //随行付(对接)
        ZENRARENPay_AnHuiNongJin,           //安徽农金
        ZENRARENPay_HaoMaQi,                //好码齐
        ZENRARENPay_HeZiHaoDa,              //盒子好哒
        ZENRARENPay_JingDong,               //京东
        ZENRARENPay_QinHuangDaoBank,        //秦皇岛银行
        ZENRARENPay_CaiKeDuo,               //彩客多
        ZENRARENPay_FuYou,                  //富友
        ZENRARENPay_LiMaFu,                 //立码富
        ZENRARENPay_YiXinZhiFu,             //翼支付
        ZENRARENPay_LaKaLa,                 //拉卡拉
        ZENRARENPay_ZhangYin,               //掌银
        ZENRARENPay_KaiDianBao,             //开店宝
        ZENRARENPay_YiShengZhiFu,           //易生支付
        ZENRARENPay_XingYiFu,               //星驿付
        ZENRARENPay_WangPuGuanJia,          //网谱管家
        ZENRARENPay_YiBao,                  //易宝
        ZENRARENPay_LeShua,                 //乐刷
        ZENRARENPay_FuXiaoMan,              //富小满
        ZENRARENPay_ShengFuTong,            //盛付通
        ZENRARENPay_AiShouYin,              //爱收银
        ZENRARENPay_HaiKeTongRong,          //海科融通

        // 授权密码选择的平台；本版本没有这些平台的支付实现，取值在以上平台之后
        OneCard,
        ActivateGift,
        FreeGift,
        One,
        YoushengGift,
        LiuxingRefund,
        Jifenbao,
        Yuyin,
        Chuangwei,
        Ningying,
        Iyou,
        XinghuiGift,
        Jilie,
        Zhuanwang,
        Xinka,
        Youka,
        Cukia,

        // 会员充值支付窗口按旧平台名分支；本版本没有这些平台的设置与支付实现，取值在以上平台之后
        ZENRARENPaymentPlatformEnum_BaiduAlipay,
        ZENRARENPaymentPlatformEnum_BaiduWX,
        ZENRARENPaymentPlatformEnum_BalaBalaQR,
        ZENRARENPaymentPlatformEnum_BesttoneAlipay,
        ZENRARENPaymentPlatformEnum_BesttoneWX,
        ZENRARENPaymentPlatformEnum_BesttoneWX_ZM,
        ZENRARENPaymentPlatformEnum_ChooseGood,
        ZENRARENPaymentPlatformEnum_ChooseGoods,
        ZENRARENPaymentPlatformEnum_JXYL,
        ZENRARENPaymentPlatformEnum_JiLiYang,
        ZENRARENPaymentPlatformEnum_KaiPaiBankCard,
        ZENRARENPaymentPlatformEnum_KaiPaiWX,
        ZENRARENPaymentPlatformEnum_LvshuaQB,
        ZENRARENPaymentPlatformEnum_MSWY_Alipay,
        ZENRARENPaymentPlatformEnum_MSWY_DCEPAY,
        ZENRARENPaymentPlatformEnum_MSWY_JDPayment,
        ZENRARENPaymentPlatformEnum_MSWY_TDUAC,
        ZENRARENPaymentPlatformEnum_MSWY_WX,
        ZENRARENPaymentPlatformEnum_PanuPos,
        ZENRARENPaymentPlatformEnum_RaisBoy,
        ZENRARENPaymentPlatformEnum_TRT,
        ZENRARENPaymentPlatformEnum_TTQB_AHZF,
        ZENRARENPaymentPlatformEnum_WaterQB,
        ZENRARENPaymentPlatformEnum_YZPosVipNo,
        ZENRARENPaymentPlatformEnum_ZFB_ZM,

        // 收银支付与退款窗口按旧平台名分支；本版本没有这些平台的设置与支付实现，取值在以上平台之后
        ZENRARENPaymentPlatform_Wx,
        ZENRARENPaymentPlatform_AliPay,
        ZENRARENPaymentPlatform_KL,
        ZENRARENPaymentPlatform_ZLB,
        ZENRARENPaymentPlatform_ZLB_Other,
        ZENRARENPaymentPlatform_ZLB_S,
        ZENRARENPaymentPlatform_ZLB_Wx,
        ZENRARENPaymentPlatform_ZLB_Ali,
        ZENRARENPaymentPlatform_ZLB_Union,
        ZENRARENPaymentPlatform_WXYS,
        ZENRARENPaymentPlatform_BBQ_NEW,
        ZENRARENPaymentPlatform_UOUPAY,
        ZENRARENPaymentPlatform_UOUPAY_ALI,
        ZENRARENPaymentPlatform_UOUPAY_WX,
        ZENRARENPaymentPlatform_UOUPAY_UNION,
        ZENRARENPaymentPlatform_UOUPAY_QQ,
        ZENRARENPaymentPlatform_GATEWAY,
        ZENRARENPaymentPlatform_CMB,
        ZENRARENPaymentPlatform_CMB_WX,
        ZENRARENPaymentPlatform_CMB_NCB,
        ZENRARENPaymentPlatform_CMB_QQ,
        ZENRARENPaymentPlatform_CMB_CUP,
        ZENRARENPaymentPlatform_CMB_PUCMPAY,
        ZENRARENPaymentPlatform_HFZFB,
        ZENRARENPaymentPlatform_HFZWX,
        ZENRARENPaymentPlatformDsfJs,
        ZENRARENPaymentPlatformKTSkmWV,
        ZENRARENPaymentPlatformHeNaV2,
        ZENRARENPaymentPlatformJNDS,
        ZENRARENPaymentPlatformSkm,
        ZENRARENPaymentPlatformDS,
        ZENRARENPaymentPlatformRuiLi,
        ZENRARENPaymentPlatformGdsnx,
        ZENRARENPaymentPlatformHengXiangZY,
        ZENRARENPaymentPlatformXDCJ,
        ZENRARENPaymentPlatformXFY,
        ZENRARENPaymentPlatformYLDS,
        ZENRARENPaymentPlatformYZ,
        ZENRARENPaymentPlatformYZ_ZFB,
        ZENRARENPaymentPlatformTYWeChatAndAlipay,
        ZENRARENPaymentPlatformYSF,
        ZENRARENPaymentPlatformDQ,
        ZENRARENPaymentPlatformDQZFB,
        ZENRARENPaymentPlatformNY,
        ZENRARENPaymentPlataXDL,
        ZENRARENPaymentChainPosAliTongFoo,
        ZENRARENPaymentZhongxingWechat,
        ZENRARENPaymentSemaxaltecZFB
    }

    /// <summary>
    /// 用户支付方式
    /// </summary>
    public enum PayType
    {
        PayType_WeChat = 1,                 //微信
        PayType_Alipay = 2,                 //支付宝
        PayType_Cash = 3,                   //现金
        PayType_UnionpayQRCode,             //银联二维码
        PayType_QQWallet,                   //QQ钱包
        PayType_JDWallet,                   //京东钱包
        PayType_BestPay,                    //翼支付
        PayType_UNION,                      //银联
        PayType_DCPAY,                      //数字人民币
        PayType_ENTPAY,                     //微企付
        PayType_PublicPraise,               //口碑
        PayType_SUNING,                     //苏宁
        PayType_ACCOUNT,                    //账户
        PayType_RED_PACKET,                 //红包
        PayType_ICBC,                       //工商银行
        PayType_AnHuiNongJin,               //安徽农金
        PayType_CommunityEBank,             //社区e银行
        PayType_OwnBankCard,                //本行卡
        PayType_OtherBankCard               //他行卡
    }

    /// <summary>
    /// 在线支付错误码
    /// </summary>
    public enum ZENRARENPaymentErrorCode
    {
        ZENRARENPayErrorCode_None = 0,      //无错误
        ZENRARENPayErrorCode_Timeout,       //支付超时
        ZENRARENPayErrorCode_NetWorkError   //网络错误
    }
}
