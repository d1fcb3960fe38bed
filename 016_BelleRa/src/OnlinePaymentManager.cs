/*
 * Routes online payment requests to the per-platform manager classes, running each request on a
 * background thread. Each public entry point first saves the caller's callback in a static
 * delegate field. It then calls a private Start... helper, which packs the arguments into a
 * PaymentInfo, PayQueryInfo or PayRefundInfo and switches on ZENRARENPaymentPlatformEnum to pick
 * the matching manager's thread method. Static Thread fields act as single-slot busy guards: while
 * the stored thread is alive, a new request of that kind is logged as busy and not started. The
 * Set...Parameter methods push credentials into the per-platform API and manager classes, and the
 * requests for those platforms are meant to run after them. All state is static, so only the most
 * recent callback and credentials of each kind are kept, across all callers.
 */
using Newtonsoft.Json;
using System.Threading;
using System.Runtime.CompilerServices;
using BelleRa.Model;
using QuaviNex.Common;

using BelleRa.SaoBeiPayment;
using BelleRa.QianFangPayment;
using BelleRa.ShouQianBaPayment;
using BelleRa.Model.ShouQianBa;
using BelleRa.SuiXingFuPayment;
using BelleRa.AnHuiNongJinPay;
using BelleRa.Model.AnHuiNongJin;
using BelleRa.HaoMaQiPayment;
using BelleRa.HeZiHaoDaPayment;
using BelleRa.JingDongPayment;
using BelleRa.QinHuangDaoBankPayment;
using BelleRa.CaiKeDuoPayment;
using BelleRa.FuYouPayment;
using BelleRa.LiMaFuPayment;
using BelleRa.YiXinZhiFuPayment;
using BelleRa.Model.YiXinZhiFu;
using BelleRa.Model.FuXiaoMan;
using BelleRa.LaKaLaPayment;
using System.Security.Cryptography;
using BelleRa.ShengFuTongPayment;
using BelleRa.ZhangYinPayment;
using BelleRa.AiShouYinPayment;
using BelleRa.XingYiFuPayment;
using BelleRa.HaiKeTongRongPayment;
using BelleRa.KaiDianBaoPayment;
using BelleRa.YiShengZhiFuPayment;
using BelleRa.WangPuGuanJiaPayment;
using BelleRa.LeShuaPayment;
using BelleRa.YiBaoPayment;
using BelleRa.FuXiaoManPayment;

using QuaviNex.Log;

namespace BelleRa
{
    /// <summary>
    /// 在线支付交易管理
    /// </summary>
    public partial class OnlinePaymentManager
    {
        #region thread

        /// <summary>
        /// 条码支付线程
        /// </summary>
        private static Thread m_threadBarCodePay;
        /// <summary>
        /// 用户扫码枪支付线程
        /// </summary>
        private static Thread m_threadUserScanQRCodeToPay;

        /// <summary>
        /// 支付查询线程
        /// </summary>
        private static Thread m_threadPayQuery;
        /// <summary>
        /// 交易退款线程
        /// </summary>
        private static Thread m_threadPayRefund;
        /// <summary>
        /// 商户查询线程
        /// </summary>
        private static Thread m_threadMerchantsQuery;

        /// <summary>
        /// 收钱吧服务商激活线程
        /// </summary>
        private static Thread m_threadShouQianBaPayActivate;
        /// <summary>
        /// 收钱吧终端签到线程
        /// </summary>
        private static Thread m_threadShouQianBaPayCheckIn;
        /// <summary>
        /// 安徽农金终端签到线程
        /// </summary>
        private static Thread m_threadAnHuiNongJinPayCheckIn;
        /// <summary>
        /// 翼支付激活线程
        /// </summary>
        private static Thread m_threadYiXinPayActivate;
        /// <summary>
        /// 富小满激活线程
        /// </summary>
        private static Thread m_threadFuXiaoManPayActivate;

        #endregion

        #region delegate

        /// <summary>
        /// 委托Delegate
        /// </summary>
        /// <param name="result">返回值</param>
        /// <param name="jsonData">支付结果信息</param>  
        public delegate void OnlinePaymentBarCodePayResultDelegate(DelegateModel.BarCodePayResult barCodePayResultInfo);

        /// <summary>
        /// 委托Delegate
        /// </summary>
        /// <param name="result">返回值</param>
        /// <param name="jsonData">支付结果信息</param>  
        public delegate void OnlinePaymentUserScanQRCodePayResultDelegate(DelegateModel.UserScanQRCodePayResult userScanQRCodePayResultInfo);

        /// <summary>
        /// 委托Delegate
        /// </summary>
        /// <param name="result">返回值</param>
        /// <param name="jsonData">支付结果信息</param>  
        public delegate void OnlinePaymentPayQueryResultDelegate(DelegateModel.BarCodePayResult barCodePayResultInfo);

        /// <summary>
        /// 委托Delegate
        /// </summary>
        /// <param name="result">返回值</param>
        /// <param name="jsonData">支付结果信息</param>  
        public delegate void OnlinePaymentPayRefundResultDelegate(DelegateModel.BarCodePayResult barCodePayResultInfo);

        /// <summary>
        /// 委托Delegate
        /// </summary>
        /// <param name="result">返回值</param>
        /// <param name="jsonData">支付结果信息</param>  
        public delegate void OnlinePaymentMerchantsQueryResultDelegate(DelegateModel.MerchantsQueryResult merchantsQueryResultInfo);

        /// <summary>
        /// 委托Delegate
        /// </summary>
        /// <param name="jsonData">支付结果信息</param>  
        public delegate void OnlinePaymentShouQianBaPayActivateResultDelegate(SQBTerminalInfo jsonData = null);

        /// <summary>
        /// 委托Delegate
        /// </summary>
        /// <param name="jsonData">支付结果信息</param>  
        public delegate void OnlinePaymentShouQianBaPayCheckInResultDelegate(SQBTerminalInfo jsonData = null);

        /// <summary>
        /// 委托Delegate
        /// </summary>
        /// <param name="jsonData">支付结果信息</param>  
        public delegate void OnlinePaymentAnHuiNongJinPayCheckInResultDelegate(AHNongJinTerminalInfo jsonData = null);

        /// <summary>
        /// 委托Delegate
        /// </summary>
        /// <param name="jsonData">支付结果信息</param>  
        public delegate void OnlinePaymentYiXinZhiFuPayActivateResultDelegate(SQBTerminalInfo jsonData = null);

        /// <summary>
        /// 委托Delegate
        /// </summary>
        /// <param name="jsonData">支付结果信息</param>  
        public delegate void OnlinePaymentFuXiaoManPayActivateResultDelegate(FXMPluginActive jsonData = null);

        /// <summary>
        /// 条码支付调用
        /// </summary>
        protected internal static OnlinePaymentBarCodePayResultDelegate delegateOnlinePaymentBarCodePayResult;
        /// <summary>
        /// 用户扫码支付
        /// </summary>
        protected internal static OnlinePaymentUserScanQRCodePayResultDelegate delegateOnlinePaymentUserScanQRCodePayResult;
        /// <summary>
        /// 交易查询
        /// </summary>
        protected internal static OnlinePaymentPayQueryResultDelegate delegateOnlinePaymentPayQueryResult;
        /// <summary>
        /// 交易退款
        /// </summary>
        protected internal static OnlinePaymentPayRefundResultDelegate delegateOnlinePaymentPayRefundResult;
        /// <summary>
        /// 商户查询
        /// </summary>
        protected internal static OnlinePaymentMerchantsQueryResultDelegate delegateOnlinePaymentMerchantsQueryResult;
        /// <summary>
        /// 收钱吧服务商激活
        /// </summary>
        protected internal static OnlinePaymentShouQianBaPayActivateResultDelegate delegateOnlinePaymentShouQianBaPayActivateResult;
        /// <summary>
        /// 收钱吧终端签到
        /// </summary>
        protected internal static OnlinePaymentShouQianBaPayCheckInResultDelegate delegateOnlinePaymentShouQianBaPayCheckInResult;
        /// <summary>
        /// 安徽农金终端签到
        /// </summary>
        protected internal static OnlinePaymentAnHuiNongJinPayCheckInResultDelegate delegateOnlinePaymentAnHuiNongJinPayCheckInResult;
        /// <summary>
        /// 翼支付激活
        /// </summary>
        protected internal static OnlinePaymentYiXinZhiFuPayActivateResultDelegate delegateOnlinePaymentYiXinZhiFuPayActivateResult;
        /// <summary>
        /// 富小满激活
        /// </summary>
        protected internal static OnlinePaymentFuXiaoManPayActivateResultDelegate delegateOnlinePaymentFuXiaoManPayActivateResult;

        #endregion

        #region SetParameter
        /// <summary>
        /// 设置千帆支付基础数据
        /// </summary>
        /// <param name="code">机构号</param>
        /// <param name="key">密钥</param>
        /// <param name="mchid">商户号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetQianFangParameter(string code, string key, string mchid)
        {
            // All three values are required. If any of them is null or empty, the method returns
            // before touching QianFangPayManager or QianFangPaymentAPI, so values stored by an
            // earlier call stay in force. For example, code "A", key "" and mchid "M" changes
            // nothing at all.
            if (string.IsNullOrEmpty(code) ||
                string.IsNullOrEmpty(key) ||
                string.IsNullOrEmpty(mchid))
            {
                // This is a silent return with no log entry and no exception, so a caller cannot
                // tell from here whether the parameters were applied.
                return;
            }

            // The three values go into the shared static m_QFParameterInfo.
            // StartMerchantsQueryThread later reads m_mchid from it, so a QianFang merchant query
            // only starts after this method has run with a non-empty merchant id.
            QianFangPayManager.m_QFParameterInfo.m_code = code;
            QianFangPayManager.m_QFParameterInfo.m_key = key;
            QianFangPayManager.m_QFParameterInfo.m_mchid = mchid;
            // Only code and key are handed to the API class. mchid is kept solely in
            // m_QFParameterInfo, where the merchant query guard reads it.
            QianFangPaymentAPI.SetQianFangCodeAndKey(code, key);
        }

        /// <summary>
        /// 设置盒子农金支付基础数据
        /// </summary>
        /// <param name="appID">渠道提供的AppID</param>
        /// <param name="appSecret">渠道提供的密钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetHeZiHaoDaParameter(string appID, string appSecret)
        {
            // Both the app id and the secret must be non-empty. A call with only one of them
            // returns early and leaves the previously stored pair untouched.
            if (string.IsNullOrEmpty(appID) ||
                string.IsNullOrEmpty(appSecret))
            {
                // Returning here skips both the manager fields and the API call, so the manager
                // state and the API state cannot end up holding different pairs.
                return;
            }

            // The fully qualified name writes into HeZiHaoDaPayManager's static m_HDParameterInfo.
            // The same two values are then sent to HeZiHaoDaPaymentAPI, so both places receive the
            // same pair.
            BelleRa.HeZiHaoDaPayment.HeZiHaoDaPayManager.m_HDParameterInfo.m_appID = appID;
            BelleRa.HeZiHaoDaPayment.HeZiHaoDaPayManager.m_HDParameterInfo.m_appSecret = appSecret;
            HeZiHaoDaPaymentAPI.SetHeZiHaoDaAppIDAndSecret(appID, appSecret);
        }

        /// <summary>
        /// 设置京东支付基础数据
        /// </summary>
        /// <param name="key">秘钥</param>
        /// <param name="terminalKey">秘钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetJingDongParameter(string key, string terminalKey)
        {
            // Both keys are required. If either is null or empty, nothing is stored and the
            // JingDong settings from any earlier call remain.
            if (string.IsNullOrEmpty(key) ||
                string.IsNullOrEmpty(terminalKey))
            {
                // The early exit happens before either key field is written, so a half-filled call
                // never leaves one new key next to one old key.
                return;
            }

            // The argument named terminalKey is stored as m_publicKeyPem and key is stored as
            // m_privateKeyPem. Callers must therefore pass the values in that sense, whatever the
            // parameter names suggest.
            JingDongPayManager.m_JDParameterInfo.m_publicKeyPem = terminalKey;
            JingDongPayManager.m_JDParameterInfo.m_privateKeyPem = key;
            // The API call receives terminalKey first and key second, the reverse of this method's
            // parameter order. Swapping the two arguments here would swap the values stored on the
            // API side.
            JingDongPaymentAPI.SetJingDongAppIDAndSecret(terminalKey, key);
        }

        /// <summary>
        /// 设置秦皇岛银行支付基础数据
        /// </summary>
        /// <param name="strChannelId">渠道号</param>
        /// <param name="strWlkjKey">秘钥</param>
        /// <param name="strCompanyName">服务商名称</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetQinHuangDaoBankPayParameter(string strChannelId, string strWlkjKey, string strCompanyName)
        {
            // All three strings must be present. Unlike the QianFang and HeZiHaoDa setters,
            // nothing is kept on a manager field in this method: the values only reach
            // QinHuangDaoBankPayAPI.
            if (string.IsNullOrEmpty(strChannelId) ||
                string.IsNullOrEmpty(strWlkjKey) ||
                string.IsNullOrEmpty(strCompanyName))
            {
                // An empty channel id, key or company name leaves whatever QinHuangDaoBankPayAPI
                // already holds.
                return;
            }

            // The three values are forwarded in the order channel id, key, company name.
            QinHuangDaoBankPayAPI.SetQinHuangDaoBankPayChannelIDAndWlkjKey(strChannelId, strWlkjKey, strCompanyName);
        }

        /// <summary>
        /// 设置卡富友支付基础数据
        /// </summary>
        /// <param name="strInstitutionId">机构号</param>
        /// <param name="strKey">秘钥</param>
        /// <param name="strCompanyName">服务商名称</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFuYouBankPayParameter(string strInstitutionId, string strKey, string strCompanyName)
        {
            // This setter does no emptiness check. Whatever strings arrive, null or empty ones
            // included, are passed straight to FuYouPaymentAPI, so validation is left to that
            // class.
            FuYouPaymentAPI.SetFuYouPayChannelIDAndKey(strInstitutionId, strKey, strCompanyName);
        }

        /// <summary>
        /// 设置随行付支付基础数据
        /// </summary>
        /// <param name="strInstitutionId">机构号</param>
        /// <param name="strPrivateKey">私钥</param>
        /// <param name="strPublicKey">公钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSuiXingFuPayParameter(string strInstitutionId, string strPrivateKey, string strPublicKey)
        {
            // The values are forwarded unchecked, in the order institution id, private key, public
            // key. The order must match SuiXingFuPaymentAPI's own parameters.
            SuiXingFuPaymentAPI.SetSuiXingFuPayChannelIDAndKey(strInstitutionId, strPrivateKey, strPublicKey);
        }

        /// <summary>
        /// 设置翼支付支付基础数据
        /// </summary>
        /// <param name="strCompanyName">服务商名称</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetYiXinZhiFuPayParameter(string strCompanyName)
        {
            // Only the service provider name is configured here. YiXin activation credentials are
            // set separately by YiXinPayActivate, which writes them into YiXinZhiFuPayManager.
            YiXinZhiFuPaymentAPI.SetYiXinZhiFuPayOtherInfo(strCompanyName);
        }

        /// <summary>
        /// 设置拉卡拉支付基础数据
        /// </summary>
        /// <param name="strCompanyName">服务商名称</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLaKaLaPayParameter(string strCompanyName)
        {
            // A single company-name value is forwarded with no validation. Null or empty passes
            // through unchanged.
            LaKaLaPaymentAPI.SetLaKaLaPayOtherInfo(strCompanyName);
        }

        /// <summary>
        /// 设置易生支付基础数据
        /// </summary>
        /// <param name="strCompanyName">服务商名称</param>
        /// <param name="orgId">机构号</param>
        /// <param name="puKey">公钥</param>
        /// <param name="prKey">私钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetYiShengZhiFuPayParameter(string strCompanyName, string orgId, string puKey, string prKey)
        {
            // The four values are forwarded unchecked, with the public key before the private key.
            // Mixing up puKey and prKey at the call site would not be caught here.
            YiShengZhiFuPaymentAPI.SetYiShengZhiFuPayOtherInfo(strCompanyName, orgId, puKey, prKey);
        }

        /// <summary>
        /// 设置开店宝支付基础数据
        /// </summary>
        /// <param name="channelCode">渠道标识</param>
        /// <param name="puKey">公钥</param>
        /// <param name="prKey">私钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetKaiDianBaoPayParameter(string channelCode, string puKey, string prKey)
        {
            // The channel code and the two keys go straight to KaiDianBaoPaymentAPI in the order
            // channel code, public key, private key.
            KaiDianBaoPaymentAPI.SetKaiDianBaoPayOtherInfo(channelCode, puKey, prKey);
        }

        /// <summary>
        /// 设置网谱管家支付基础数据
        /// </summary>
        /// <param name="organizNo">机构号</param>
        /// <param name="puKey">公钥</param>
        /// <param name="prKey">私钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetWangPuGuanJiaPayParameter(string organizNo, string puKey, string prKey)
        {
            // The organisation number and the key pair are passed through without checks, public
            // key first.
            WangPuGuanJiaPaymentAPI.SetWangPuGuanJiaPayOtherInfo(organizNo, puKey, prKey);
        }

        /// <summary>
        /// 设置易宝支付基础数据
        /// </summary>
        /// <param name="strCompanyName">服务商名称</param>
        /// <param name="appKey">服务商密钥</param>
        /// <param name="puKey">公钥</param>
        /// <param name="prKey">私钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetYiBaoPayParameter(string strCompanyName, string appKey, string puKey, string prKey)
        {
            // Four values go to YiBaoPaymentAPI unvalidated: company name, app key, public key,
            // private key.
            YiBaoPaymentAPI.SetYiBaoPayOtherInfo(strCompanyName, appKey, puKey, prKey);
        }
        #endregion

        #region SetOtherParameter

        /// <summary>
        /// 设置富小满激活基础数据
        /// </summary>
        /// <param name="strCompanyName">服务商名称</param>
        /// <param name="prKey">id_rsa.txt文件但不含换行符，直接复制到此处即可</param>
        /// <param name="cdKey">渠道识别码</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFuXiaoManPayParameter(string strCompanyName, string prKey, string cdKey, string provider)
        {
            // All four values, including provider, are forwarded unchanged. The channel code set
            // here is separate from the cdkey that FuXiaoManPayActivate stores in
            // FuXiaoManPayManager.m_cdkey.
            FuXiaoManPaymentAPI.SetFuXiaoManPayOtherInfo(strCompanyName, prKey, cdKey, provider);
        }

        /// <summary>
        /// 设置爱收银支付基础数据
        /// </summary>
        /// <param name="strCompanyName">服务商名称</param>
        /// <param name="prKey">密钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetAiShouYinPayParameter(string strCompanyName, string prKey)
        {
            // Only a company name and one key are configured for this platform, with no emptiness
            // check.
            AiShouYinPaymentAPI.SetAiShouYinPayOtherInfo(strCompanyName, prKey);
        }

        /// <summary>
        /// 设置盛付通支付基础数据
        /// </summary>
        /// <param name="strCompanyName">服务商名称</param>
        /// <param name="prKey">私钥</param>
        /// <param name="puKey">公钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetShengFuTongPayParameter(string strCompanyName, string prKey, string puKey)
        {
            // Note the order: the private key comes before the public key here, the reverse of the
            // YiSheng, KaiDianBao and WangPuGuanJia setters.
            ShengFuTongPaymentAPI.SetPayInfo(strCompanyName, prKey, puKey);
        }

        /// <summary>
        /// 设置海科融通支付基础数据
        /// </summary>
        /// <param name="strCompanyName">服务商名称</param>
        /// <param name="prKey">密钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetHaiKeTongRongPayParameter(string strCompanyName, string terminal, string prKey, string puKey)
        {
            // The terminal value sits between the company name and the keys, and the private key
            // precedes the public key.
            HaiKeTongRongPaymentAPI.SetPayInfo(strCompanyName, terminal, prKey, puKey);
        }
        #endregion

        #region SDK public method

        #region 条码支付 BarCodePay

        /// <summary>
        /// 条码支付方法
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="access_token">token</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <param name="auth_no">支付授权码</param>
        /// <param name="total_fee">交易金额</param>
        /// <param name="delegateBarCodePayResult">获取条码支付结果回调</param>
        /// <param name="isAlone">是否独立线程开启，默认false</param>
        /// <param name="platformPay">支付平台：默认扫呗支付</param>
        /// <param name="subject">商品描述</param>
        /// <param name="operatorIdAndName">操作员号与名称</param> 
        /// <param name="storeNum">门店号</param> 
        /// <param name="traceNo">追踪号</param> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BarCodePay(string merchant_no,
                                        string terminal_id,
                                        string access_token,
                                        string terminal_trace,
                                        string auth_no,
                                        string total_fee,
                                        OnlinePaymentBarCodePayResultDelegate delegateBarCodePayResult,
                                        bool isAlone = false,
                                        ZENRARENPaymentPlatformEnum platformPay = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei,
                                        string subject = "",
                                        string operatorIdAndName = "",
                                        string storeNum = "",
                                        string traceNo="")
        {
            // The static field keeps only the newest callback. If an earlier BarCodePay request is
            // still running, its delegate has already been replaced by this one.
            delegateOnlinePaymentBarCodePayResult = delegateBarCodePayResult;
            //开启条码支付流程
            StartBarCodePayThread(merchant_no, terminal_id, access_token, terminal_trace, auth_no, total_fee,
                                isAlone,
                                platformPay,
                                subject,
                                operatorIdAndName,
                                storeNum,
                                traceNo);
        }
        #endregion

        #region 支付订单查询 PayQuery

        /// <summary>
        /// 支付订单查询
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="access_token">token</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <param name="out_trade_no">外部订单号</param>
        /// <param name="delegatePayQueryResult">交易查询回调</param>
        /// <param name="isAlone">是否独立线程开启，默认false</param>
        /// <param name="platformPay">支付平台：默认扫呗支付</param>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PayQuery(string merchant_no,
                                    string terminal_id,
                                    string access_token,
                                    string terminal_trace,
                                    string out_trade_no,
                                    OnlinePaymentPayQueryResultDelegate delegatePayQueryResult,
                                    bool isAlone = false,
                                    ZENRARENPaymentPlatformEnum platformPay = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei,
                                    string traceNo="")
        {
            // The query callback lives in its own static slot, so it does not disturb the bar-code
            // or refund callbacks.
            delegateOnlinePaymentPayQueryResult = delegatePayQueryResult;
            // Whether a thread starts depends on the m_threadPayQuery guard. The bool from
            // StartPayQueryThread is dropped, so a busy refusal shows only as a warning in the
            // log.
            StartPayQueryThread(merchant_no, terminal_id, access_token, terminal_trace, out_trade_no, isAlone, platformPay, traceNo);
        }
        #endregion

        #region 交易退款 PayRefund

        /// <summary>
        /// 订单退款
        /// </summary> 
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="access_token">token</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <param name="refund_fee">退款金额，以分为单位取值</param>
        /// <param name="out_trade_no">外部订单号</param>
        /// <param name="delegatePayRefundResult">订单退款返回结果</param>
        /// <param name="platformPay">支付平台：默认扫呗支付</param>
        /// <param name="refund_request_no">退款请求号，重复请求不会重复退款，默认取当前时间</param>
        /// <param name="operatorIdAndName">操作员号与名称</param> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PayRefund(PayType pay_type,
                                    string merchant_no,
                                    string terminal_id,
                                    string access_token,
                                    string terminal_trace,
                                    string refund_fee,
                                    string out_trade_no,
                                    OnlinePaymentPayRefundResultDelegate delegatePayRefundResult,
                                    ZENRARENPaymentPlatformEnum platformPay = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei,
                                    string refund_request_no = "",
                                    string operatorIdAndName = "",
                                    string traceNo="")
        {
            // As with the other entry points, the callback is saved before the thread starts, so
            // it is in place before the refund thread starts running.
            delegateOnlinePaymentPayRefundResult = delegatePayRefundResult;
            // All arguments, including pay_type and the refund request number, are handed on in
            // the same order. The result of the start attempt is not returned to the caller.
            StartPayRefundThread(pay_type, merchant_no, terminal_id, access_token, terminal_trace, refund_fee, out_trade_no, platformPay, refund_request_no, operatorIdAndName, traceNo);
        }
        #endregion

        #region 用户扫商户二维码支付 UserScanQRCodeToPay

        /// <summary>
        /// 用户扫商户二维码支付
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="access_token">token</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <param name="total_fee">交易金额</param>
        /// <param name="delegateBarCodePayResult">获取扫码支付结果回调</param>
        /// <param name="platformPay">支付平台：默认扫呗支付</param>
        /// <param name="subject">商品描述</param>
        /// <param name="operatorIdAndName">操作员号与名称</param> 
        /// <param name="storeNum">门店号</param> 
        /// <returns>返回扫码信息</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UserScanQRCodeToPay(string merchant_no,
                                                string terminal_id,
                                                string access_token,
                                                string terminal_trace,
                                                string total_fee,
                                                OnlinePaymentBarCodePayResultDelegate delegateBarCodePayResult,
                                                ZENRARENPaymentPlatformEnum platformPay = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei,
                                                PayType userPayType = PayType.PayType_WeChat,
                                                OnlinePaymentUserScanQRCodePayResultDelegate delegateUserScanQRCodePayResult = null,
                                                string subject = "",
                                                string operatorIdAndName = "",
                                                string storeNum = "",
                                                string traceNo="")
        {
            // The bar-code callback slot is shared with BarCodePay. A scan-to-pay request
            // therefore replaces any callback a pending bar-code payment had stored.
            delegateOnlinePaymentBarCodePayResult = delegateBarCodePayResult;
            // The scan callback defaults to null. When the caller omits it, the static field is
            // set to null rather than keeping a previous delegate.
            delegateOnlinePaymentUserScanQRCodePayResult = delegateUserScanQRCodePayResult;

            // strSystemTime starts empty and only the SaoBei branch fills it through the out
            // parameter. For every other platform the thread receives an empty
            // m_terminal_trace_time.
            string strSystemTime = "";
            // This value is what the method returns. It stays empty unless the SaoBei branch below
            // produces it.
            string userScanQRCodeToPayInfo = "";
            // Only the SaoBei platform produces the scan information synchronously on the caller's
            // thread. Other platforms go straight to starting the thread.
            if (platformPay == ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei)
            {
                // The SaoBei call runs before the thread is created. The system time it reports is
                // then passed to StartUserScanQRCodeToPayThread, so the background request carries
                // the same time value as the information returned here.
                userScanQRCodeToPayInfo = SaoBeiPaymentAPI.SaoBeiWapSDKPayGetURL(merchant_no,
                                                                                        terminal_id,
                                                                                        access_token,
                                                                                        terminal_trace,
                                                                                        total_fee,
                                                                                        out strSystemTime);
            }
            //开启条码支付流程
            StartUserScanQRCodeToPayThread(merchant_no, terminal_id, access_token, terminal_trace, total_fee, strSystemTime,
                                            platformPay,
                                            userPayType,
                                            subject,
                                            operatorIdAndName,
                                            storeNum,
                                            traceNo);

            // This returns right after the thread start is attempted. The payment outcome is not
            // part of this value: callers get only the string built above, which is empty for
            // non-SaoBei platforms.
            return userScanQRCodeToPayInfo;
        }


        /// <summary>
        /// 停止当前正在进行的扫码支付请求（目前只支持扫呗支付平台）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StopCurrentUserScanQRCodeToPay()
        {
            // The result is true only when a live scan thread was found and aborted. With no
            // thread, or a finished one, it returns false.
            bool result = false;
            // The shared bar-code callback is cleared even when no thread is running. A later
            // BarCodePay or UserScanQRCodeToPay call sets it again from its own argument.
            delegateOnlinePaymentBarCodePayResult = null;
            // Only threads stored in m_threadUserScanQRCodeToPay are reachable here. That means
            // SaoBei, QianFang, ShouQianBa, both SuiXingFu values and AnHuiNongJin. A scan request
            // on any other platform makes this method return false.
            if (m_threadUserScanQRCodeToPay != null && m_threadUserScanQRCodeToPay.IsAlive)
            {
                // Abort asks the runtime to end the scan thread. The field is then cleared so the
                // next scan request passes the busy guard in StartUserScanQRCodeToPayThread.
                m_threadUserScanQRCodeToPay.Abort();
                m_threadUserScanQRCodeToPay = null;
                result = true;
            }
            // Callers can use the result to tell whether a running scan was actually cancelled.
            return result;
        }
        #endregion

        #region 商户查询 MerchantsQuery

        /// <summary>
        /// 商户查询
        /// </summary>
        /// <param name="inst_no">服务商编号</param>
        /// <param name="trace_no">交易流水号</param>
        /// <param name="merchant_no">商户号</param>
        /// <param name="access_token">服务商token，如果使用服务商模式，则必填</param>
        /// <param name="delegatePayQueryResult">交易查询回调</param>
        /// <param name="platformPay">支付平台：默认扫呗支付</param>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void QueryMerchants(string inst_no,
                                        string trace_no,
                                        string merchant_no,
                                        string access_token,
                                        OnlinePaymentMerchantsQueryResultDelegate delegatePayQueryResult,
                                        ZENRARENPaymentPlatformEnum platformPay = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei)
        {
            // The merchant query callback is stored even when the platform turns out to start no
            // thread. In that case it simply stays in the field.
            delegateOnlinePaymentMerchantsQueryResult = delegatePayQueryResult;
            // Only SaoBei and, with a stored merchant id, QianFang start a query thread. For every
            // other platform nothing runs and the returned false is discarded.
            StartMerchantsQueryThread(inst_no, trace_no, merchant_no, access_token, platformPay);
        }

        #endregion

        #region 服务商激活 ThreadShouQianBaPayActivate
        /// <summary>
        /// 收钱吧服务商激活
        /// </summary>
        /// <param name="vendor_sn">服务商SN</param>
        /// <param name="vendor_key">服务商KEY</param>
        /// <param name="appid">应用ID</param>
        /// <param name="code">应用密钥</param>
        /// <param name="device_id">可识别设备码</param>
        /// <param name="delegatePayActivateResult">服务商激活回调</param>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShouQianBaPayActivate(string vendor_sn,
                                                string vendor_key,
                                                string appid,
                                                string code,
                                                string device_id,
                                                OnlinePaymentShouQianBaPayActivateResultDelegate delegatePayActivateResult)
        {
            // The callback must be stored before the validation below, because the failure path
            // reports through this field.
            delegateOnlinePaymentShouQianBaPayActivateResult = delegatePayActivateResult;
            // vendor_sn, vendor_key, appid and code are required. device_id is not checked and may
            // be empty; it is still written to the provider info.
            if (string.IsNullOrEmpty(vendor_sn) ||
                string.IsNullOrEmpty(vendor_key) ||
                string.IsNullOrEmpty(appid) ||
                string.IsNullOrEmpty(code))
            {
                // On missing input, the callback is invoked with null synchronously on the
                // caller's thread, and nothing is stored or started. If the caller passed a null
                // delegate, this invocation throws a NullReferenceException.
                delegateOnlinePaymentShouQianBaPayActivateResult(null);
                return;
            }
            // The credentials go into the static m_SQBServiceProviderInfo before the thread
            // starts. StartShouQianBaPayActivateThread starts ThreadShouQianBaPayActivate without
            // an argument, so these fields already hold the new values when it runs.
            ShouQianBaPayManager.m_SQBServiceProviderInfo.vendor_sn = vendor_sn;
            ShouQianBaPayManager.m_SQBServiceProviderInfo.vendor_key = vendor_key;
            ShouQianBaPayManager.m_SQBServiceProviderInfo.appid = appid;
            ShouQianBaPayManager.m_SQBServiceProviderInfo.code = code;
            ShouQianBaPayManager.m_SQBServiceProviderInfo.device_id = device_id;
            // The four arguments are passed along, but the activation thread itself gets no
            // parameter. If an activation is still running, the fields above are already
            // overwritten and the new request is only logged.
            StartShouQianBaPayActivateThread(vendor_sn, vendor_key, appid, code);
        }
        #endregion

        #region 终端签到(收钱吧) ShouQianBaPayCheckIn
        /// <summary>
        /// 收钱吧平台终端签到
        /// </summary>
        /// <param name="terminal_sn">终端序列号</param>
        /// <param name="terminal_key">终端密钥</param>
        /// <param name="delegatePayCheckInResult">终端签到回调</param>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShouQianBaPayCheckIn(string terminal_sn,
                                                string terminal_key,
                                                OnlinePaymentShouQianBaPayCheckInResultDelegate delegatePayCheckInResult)
        {
            // The callback is saved first so the null-result path below can use it.
            delegateOnlinePaymentShouQianBaPayCheckInResult = delegatePayCheckInResult;
            // Both the terminal serial number and the terminal key must be non-empty before a
            // check-in thread is considered.
            if (string.IsNullOrEmpty(terminal_sn) ||
                string.IsNullOrEmpty(terminal_key))
            {
                // Invalid input is reported right away as a null SQBTerminalInfo, without starting
                // any thread.
                delegateOnlinePaymentShouQianBaPayCheckInResult(null);
                return;
            }
            // If a check-in thread is still alive, StartShouQianBaPayCheckInThread returns false
            // without logging. The callback is not invoked, so the caller hears nothing for that
            // request.
            StartShouQianBaPayCheckInThread(terminal_sn, terminal_key);
        }
        #endregion

        #region 终端签到(安徽农金) AnHuiNongJinPayCheckIn
        /// <summary>
        /// 安徽农金平台终端签到
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_no">终端号</param>
        /// <param name="terminal_key">终端密钥</param>
        /// <param name="delegatePayCheckInResult">终端签到回调</param>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AnHuiNongJinPayCheckIn(string merchant_no,
                                                string terminal_no,
                                                string terminal_key,
                                                OnlinePaymentAnHuiNongJinPayCheckInResultDelegate delegatePayCheckInResult)
        {
            // The check-in callback is stored up front. The same field is used by both the
            // validation failure and, later, the check-in result.
            delegateOnlinePaymentAnHuiNongJinPayCheckInResult = delegatePayCheckInResult;
            // Merchant number, terminal number and terminal key are all required. Any empty one
            // ends the request with a null result.
            if (string.IsNullOrEmpty(merchant_no) ||
                string.IsNullOrEmpty(terminal_no) ||
                string.IsNullOrEmpty(terminal_key))
            {
                // The null result is delivered synchronously, before any thread exists, so the
                // callback may run on the caller's own thread.
                delegateOnlinePaymentAnHuiNongJinPayCheckInResult(null);
                return;
            }
            // The three values are passed to the thread helper, which stores terminal_key in the
            // merchant_key field of AHNongJinTerminalInfo.
            StartAnHuiNongJinPayCheckInThread(merchant_no, terminal_no, terminal_key);
        }
        #endregion

        #region 服务商激活
        /// <summary>
        /// 翼支付服务商激活
        /// </summary>
        /// <param name="vendor_key">服务商KEY</param>
        /// <param name="appid">应用ID</param>
        /// <param name="code">应用密钥</param>
        /// <param name="device_id">可识别设备码</param>
        /// <param name="delegatePayActivateResult">服务商激活回调</param>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void YiXinPayActivate(string vendor_key,
                                            string appid,
                                            string code,
                                            string device_id,
                                            OnlinePaymentYiXinZhiFuPayActivateResultDelegate delegatePayActivateResult)
        {
            // The callback is stored before validation so that rejected input can still be
            // reported.
            delegateOnlinePaymentYiXinZhiFuPayActivateResult = delegatePayActivateResult;
            // vendor_key, appid and code are required. device_id is optional here and is stored
            // even when empty.
            if (string.IsNullOrEmpty(vendor_key) ||
                string.IsNullOrEmpty(appid) ||
                string.IsNullOrEmpty(code))
            {
                // The caller receives null immediately, and YiXinZhiFuPayManager's provider info
                // keeps its old values.
                delegateOnlinePaymentYiXinZhiFuPayActivateResult(null);
                return;
            }
            // The values are written to the static m_YXZFServiceProviderInfo. The activation
            // thread is started without a parameter, so these fields carry the request's data.
            YiXinZhiFuPayManager.m_YXZFServiceProviderInfo.vendor_key = vendor_key;
            YiXinZhiFuPayManager.m_YXZFServiceProviderInfo.appid = appid;
            YiXinZhiFuPayManager.m_YXZFServiceProviderInfo.code = code;
            YiXinZhiFuPayManager.m_YXZFServiceProviderInfo.device_id = device_id;
            // The helper receives the four values but starts the thread with no argument. If
            // another activation is still alive, the request is logged as busy and these fields
            // still hold the new values.
            StartYiXinPayActivateThread(vendor_key, appid, code, device_id);
        }
        #endregion

        #region 服务商激活
        /// <summary>
        /// 富小满服务商激活
        /// </summary>
        /// <param name="cdkey">渠道识别码</param>
        /// <param name="delegatePayActivateResult">服务商激活回调</param>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FuXiaoManPayActivate(string cdkey,
                                            OnlinePaymentFuXiaoManPayActivateResultDelegate delegatePayActivateResult)
        {
            // The callback slot is replaced before validation, as in the other activation methods.
            delegateOnlinePaymentFuXiaoManPayActivateResult = delegatePayActivateResult;
            // cdkey is the only input checked. A null or empty value returns a null result at
            // once.
            if (string.IsNullOrEmpty(cdkey))
            {
                // This invokes the new callback synchronously with null. A null delegate here
                // would raise a NullReferenceException.
                delegateOnlinePaymentFuXiaoManPayActivateResult(null);
                return;
            }
            // m_cdkey is updated before the busy check. A refused request therefore still changes
            // the stored key used by a later activation.
            FuXiaoManPayManager.m_cdkey = cdkey;
            // This inline guard plays the role that a separate Start... helper plays for the other
            // activations.
            if (m_threadFuXiaoManPayActivate != null && m_threadFuXiaoManPayActivate.IsAlive)
            {
                // A busy request is only logged. Unlike the validation failure above, the callback
                // is not called, so the caller gets no result for it.
                LogHelper.WriteWarningLog(typeof(OnlinePaymentManager), "当前进程繁忙", null);
                return;
            }
            // The thread is stored in the static field so the next call's busy check can see it.
            // It starts with no argument and relies on the static state set above.
            m_threadFuXiaoManPayActivate = new Thread(FuXiaoManPayManager.ThreadFuXiaoManPayActivate);
            m_threadFuXiaoManPayActivate.Start();
        }
        #endregion
        #endregion

        #region thread method

        #region #region 条码支付 BarCodePay线程

        /// <summary>
        /// 条码支付线程启动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool StartBarCodePayThread(string merchant_no,
                                                    string terminal_id,
                                                    string access_token,
                                                    string terminal_trace,
                                                    string auth_no,
                                                    string total_fee,
                                                    bool isAlone = false,
                                                    ZENRARENPaymentPlatformEnum platformPay = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei,
                                                    string subject = "",
                                                    string operatorIdAndName = "",
                                                    string storeNum = "",
                                                    string traceNo="")
        {
            // The value comes from whichever starter runs. In the isAlone branch it is false only
            // for an unlisted platform.
            bool result = false;
            // Each call builds a new PaymentInfo, so threads started by separate isAlone calls
            // never share one request object.
            PaymentInfo barCodePayInfo = new PaymentInfo();
            barCodePayInfo.m_merchant_no = merchant_no;
            barCodePayInfo.m_terminal_id = terminal_id;
            barCodePayInfo.m_access_token = access_token;
            barCodePayInfo.m_terminal_trace = terminal_trace;
            barCodePayInfo.m_auth_no = auth_no;
            barCodePayInfo.m_total_fee = total_fee;
            barCodePayInfo.m_platformPay = platformPay;
            barCodePayInfo.m_subject = subject;
            barCodePayInfo.m_operatorIdAndName = operatorIdAndName;
            // The terminal IP is read from the local machine at request time, not supplied by the
            // caller.
            barCodePayInfo.m_terminalIP = QuaviNex.Common.GetSystemInfo.GetIPAddress();
            // storeNum and traceNo are copied as given. Their empty-string defaults reach the
            // manager unchanged.
            barCodePayInfo.m_storeNum = storeNum;           //门店号 
            barCodePayInfo.m_trace_no = traceNo;            //追踪号
            // When isAlone is true, every call starts its own thread with no busy check, so
            // parallel payments are possible. When it is false, the single-slot guard in
            // SingleThreadStartBarCodePay applies.
            if (isAlone)
            {
                result = MultiThreadStartBarCodePay(barCodePayInfo);
            }
            else
            {
                result = SingleThreadStartBarCodePay(barCodePayInfo);
            }

            // The caller BarCodePay ignores this value, so it mainly matters to code that calls
            // this helper directly.
            return result;
        }

        /// <summary>
        /// 异步多线程开启条码支付流程
        /// </summary>
        /// <param name="barCodePayInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool MultiThreadStartBarCodePay(PaymentInfo barCodePayInfo)
        {
            // result stays false only when the platform matches no case below.
            bool result = false;

            //开启条码支付进程
            switch (barCodePayInfo.m_platformPay)
            {
                // Each case starts a thread on the manager's bar-code method and passes
                // barCodePayInfo as the start parameter. The thread object is kept only in a
                // local, so it cannot be checked or aborted later.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei:
                    {
                        Thread threadBarCodePay = new Thread(SaoBeiPayManager.ThreadSaoBeiBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                // The QianFang manager reads the request from the passed PaymentInfo. Its
                // credentials come from SetQianFangParameter, which should have run earlier.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    {
                        Thread threadBarCodePay = new Thread(QianFangPayManager.ThreadQianFangBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    {
                        Thread threadBarCodePay = new Thread(ShouQianBaPayManager.ThreadShouQianBaBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                // Both SuiXingFu enum values share one manager method. m_platformPay still holds
                // whichever of the two the caller chose.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                    {
                        Thread threadBarCodePay = new Thread(SuiXingFuPayManager.ThreadSuiXingFuBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                // The AnHuiNongJin case starts the AHNongJinPayManager method, the same manager
                // that owns the terminal check-in thread.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    {
                        Thread threadBarCodePay = new Thread(AHNongJinPayManager.ThreadAHNongJinBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                    {
                        Thread threadBarCodePay = new Thread(HaoMaQiPayManager.ThreadHaoMaQiBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                    {
                        Thread threadBarCodePay = new Thread(HeZiHaoDaPayManager.ThreadHeZiHaoDaBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                // This platform depends on the key pair stored by SetJingDongParameter.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                    {
                        Thread threadBarCodePay = new Thread(JingDongPayManager.ThreadJingDongBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank:
                    {
                        Thread threadBarCodePay = new Thread(QinHuangDaoBankPayManager.ThreadQinHuangDaoBankBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                    {
                        Thread threadBarCodePay = new Thread(CaiKeDuoPayManager.ThreadCaiKeDuoBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                    {
                        Thread threadBarCodePay = new Thread(FuYouPayManager.ThreadFuYouBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                    {
                        Thread threadBarCodePay = new Thread(LiMaFuPayManager.ThreadLiMaFuBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                    {
                        Thread threadBarCodePay = new Thread(YiXinZhiFuPayManager.ThreadYiXinZhiFuBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                    {
                        Thread threadBarCodePay = new Thread(LaKaLaPayManager.ThreadLaKaLaBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                    {
                        Thread threadBarCodePay = new Thread(ZhangYinPayManager.ThreadZhangYinBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                    {
                        Thread threadBarCodePay = new Thread(KaiDianBaoPayManager.ThreadKaiDianBaoBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                    {
                        Thread threadBarCodePay = new Thread(YiShengZhiFuPayManager.ThreadYiShengZhiFuBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                    {
                        Thread threadBarCodePay = new Thread(XingYiFuPayManager.ThreadXingYiFuBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                    {
                        Thread threadBarCodePay = new Thread(WangPuGuanJiaPayManager.ThreadWangPuGuanJiaBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                    {
                        Thread threadBarCodePay = new Thread(YiBaoPayManager.ThreadYiBaoBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                    {
                        Thread threadBarCodePay = new Thread(LeShuaPayManager.ThreadLeShuaBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                // The FuXiaoMan bar-code thread is independent of m_threadFuXiaoManPayActivate. An
                // activation in progress does not block it.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                    {
                        Thread threadBarCodePay = new Thread(FuXiaoManPayManager.ThreadFuXiaoManBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                    {
                        Thread threadBarCodePay = new Thread(ShengFuTongPayManager.ThreadShengFuTongBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                    {
                        Thread threadBarCodePay = new Thread(AiShouYinPayManager.ThreadAiShouYinBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    {
                        Thread threadBarCodePay = new Thread(HaiKeTongRongPayManager.ThreadHaiKeTongRongBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                // An unknown platform starts nothing and falls through, so the method returns
                // false.
                default:
                    break;
            }

            // True means a thread was started, not that the payment succeeded.
            return result;
        }

        /// <summary>
        /// 单线程异步开启条码支付流程
        /// </summary>
        /// <param name="barCodePayInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool SingleThreadStartBarCodePay(PaymentInfo barCodePayInfo)
        {
            // Only m_threadBarCodePay is checked. A bar-code thread from the isAlone path is never
            // stored there, so it does not block this path.
            if (m_threadBarCodePay != null && m_threadBarCodePay.IsAlive)
            {
                // When busy, the method returns false and logs a warning. No callback is invoked
                // for the refused request.
                bool result = false;
                LogHelper.WriteWarningLog(typeof(OnlinePaymentManager), "当前进程繁忙", null);
                return result;
            }
            //开启条码支付进程
            switch (barCodePayInfo.m_platformPay)
            {
                // The cases from SaoBei through HaoMaQi assign the new thread to
                // m_threadBarCodePay, so the guard above covers their later requests.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei:
                    {
                        m_threadBarCodePay = new Thread(SaoBeiPayManager.ThreadSaoBeiBarCodePayMethod);
                        m_threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    {
                        m_threadBarCodePay = new Thread(QianFangPayManager.ThreadQianFangBarCodePayMethod);
                        m_threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    {
                        m_threadBarCodePay = new Thread(ShouQianBaPayManager.ThreadShouQianBaBarCodePayMethod);
                        m_threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                // Both SuiXingFu values map to one manager method and share the guarded field.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                    {
                        m_threadBarCodePay = new Thread(SuiXingFuPayManager.ThreadSuiXingFuBarCodePayMethod);
                        m_threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    {
                        m_threadBarCodePay = new Thread(AHNongJinPayManager.ThreadAHNongJinBarCodePayMethod);
                        m_threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                    {
                        m_threadBarCodePay = new Thread(HaoMaQiPayManager.ThreadHaoMaQiBarCodePayMethod);
                        m_threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                // From HeZiHaoDa onward, the thread is held only in a local variable.
                // m_threadBarCodePay keeps whatever it held before, so the busy check does not see
                // these threads.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                    {
                        Thread threadBarCodePay = new Thread(HeZiHaoDaPayManager.ThreadHeZiHaoDaBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                    {
                        Thread threadBarCodePay = new Thread(JingDongPayManager.ThreadJingDongBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank:
                    {
                        Thread threadBarCodePay = new Thread(QinHuangDaoBankPayManager.ThreadQinHuangDaoBankBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                    {
                        Thread threadBarCodePay = new Thread(CaiKeDuoPayManager.ThreadCaiKeDuoBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                    {
                        Thread threadBarCodePay = new Thread(FuYouPayManager.ThreadFuYouBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                    {
                        Thread threadBarCodePay = new Thread(LiMaFuPayManager.ThreadLiMaFuBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                    {
                        Thread threadBarCodePay = new Thread(YiXinZhiFuPayManager.ThreadYiXinZhiFuBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                    {
                        Thread threadBarCodePay = new Thread(LaKaLaPayManager.ThreadLaKaLaBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                    {
                        Thread threadBarCodePay = new Thread(ZhangYinPayManager.ThreadZhangYinBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                    {
                        Thread threadBarCodePay = new Thread(KaiDianBaoPayManager.ThreadKaiDianBaoBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                    {
                        Thread threadBarCodePay = new Thread(YiShengZhiFuPayManager.ThreadYiShengZhiFuBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                    {
                        Thread threadBarCodePay = new Thread(XingYiFuPayManager.ThreadXingYiFuBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                    {
                        Thread threadBarCodePay = new Thread(WangPuGuanJiaPayManager.ThreadWangPuGuanJiaBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                    {
                        Thread threadBarCodePay = new Thread(YiBaoPayManager.ThreadYiBaoBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                    {
                        Thread threadBarCodePay = new Thread(LeShuaPayManager.ThreadLeShuaBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                    {
                        Thread threadBarCodePay = new Thread(FuXiaoManPayManager.ThreadFuXiaoManBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                    {
                        Thread threadBarCodePay = new Thread(ShengFuTongPayManager.ThreadShengFuTongBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                    {
                        Thread threadBarCodePay = new Thread(AiShouYinPayManager.ThreadAiShouYinBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    {
                        Thread threadBarCodePay = new Thread(HaiKeTongRongPayManager.ThreadHaiKeTongRongBarCodePayMethod);
                        threadBarCodePay.Start(barCodePayInfo);
                    }
                    break;
                // A platform with no case starts no thread.
                default:
                    break;
            }
            // This returns true after every non-busy pass, including the default case where
            // nothing was started. Only the busy path returns false.
            return true;
        }
        #endregion

        #region 支付订单查询 PayQuery线程

        /// <summary>
        /// 支付订单查询线程调用
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="access_token">token</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <param name="out_trade_no">外部订单号</param>
        /// <param name="isAlone">是否独立线程开启</param>
        /// <param name="platformPay">支付平台：默认扫呗支付</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool StartPayQueryThread(string merchant_no,
                                                string terminal_id,
                                                string access_token,
                                                string terminal_trace,
                                                string out_trade_no,
                                                bool isAlone = false,
                                                ZENRARENPaymentPlatformEnum platformPay = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei,
                                                string traceNo="")
        {
            // The guard uses m_threadPayQuery. The scan-to-pay cases for HaoMaQi, HeZiHaoDa and
            // JingDong also store their thread in this field, so a running scan on those platforms
            // blocks new queries.
            if (m_threadPayQuery != null && m_threadPayQuery.IsAlive)
            {
                // Busy queries get false and a warning log entry. The caller PayQuery discards
                // this value.
                bool result = false;
                LogHelper.WriteWarningLog(typeof(OnlinePaymentManager), "当前进程繁忙", null);
                return result;
            }

            // The PayQueryInfo constructor must leave m_paymentInfo non-null, because the next
            // lines write through it with no check.
            PayQueryInfo payQueryInfo = new PayQueryInfo();
            payQueryInfo.m_paymentInfo.m_merchant_no = merchant_no;
            payQueryInfo.m_paymentInfo.m_terminal_id = terminal_id;
            payQueryInfo.m_paymentInfo.m_access_token = access_token;
            payQueryInfo.m_paymentInfo.m_terminal_trace = terminal_trace;
            // traceNo goes into the nested payment info next to the terminal trace, while the
            // order number is set on the outer object.
            payQueryInfo.m_paymentInfo.m_trace_no = traceNo;
            // out_trade_no identifies the order being queried and sits on PayQueryInfo itself
            // rather than on m_paymentInfo.
            payQueryInfo.m_out_trade_no = out_trade_no;

            switch (platformPay)
            {
                // The cases from SaoBei through QinHuangDaoBank store their query thread in
                // m_threadPayQuery, which makes later queries wait for them.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei:
                    {
                        m_threadPayQuery = new System.Threading.Thread(SaoBeiPayManager.ThreadSaoBeiPayQueryMethod);
                        m_threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    {
                        m_threadPayQuery = new Thread(QianFangPayManager.ThreadQianFangPayQueryMethod);
                        m_threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    {
                        m_threadPayQuery = new Thread(ShouQianBaPayManager.ThreadShouQianBaPayQueryMethod);
                        m_threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                // Both SuiXingFu values use the same query method and the same guarded field.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                    {
                        m_threadPayQuery = new Thread(SuiXingFuPayManager.ThreadSuiXingFuPayQueryMethod);
                        m_threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    {
                        m_threadPayQuery = new Thread(AHNongJinPayManager.ThreadAHNongJinPayQueryMethod);
                        m_threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                    {
                        m_threadPayQuery = new Thread(HaoMaQiPayManager.ThreadHaoMaQiPayQueryMethod);
                        m_threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                    {
                        m_threadPayQuery = new Thread(HeZiHaoDaPayManager.ThreadHeZiHaoDaPayQueryMethod);
                        m_threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                    {
                        m_threadPayQuery = new Thread(JingDongPayManager.ThreadJingDongPayQueryMethod);
                        m_threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank:
                    {
                        m_threadPayQuery = new Thread(QinHuangDaoBankPayManager.ThreadQinHuangDaoBankPayQueryMethod);
                        m_threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                // From CaiKeDuo onward, the query thread is a local. m_threadPayQuery is not
                // updated, so these queries do not block one another.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                    {
                        Thread threadPayQuery = new Thread(CaiKeDuoPayManager.ThreadCaiKeDuoPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                    {
                        Thread threadPayQuery = new Thread(FuYouPayManager.ThreadFuYouPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                    {
                        Thread threadPayQuery = new Thread(LiMaFuPayManager.ThreadLiMaFuPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                    {
                        Thread threadPayQuery = new Thread(YiXinZhiFuPayManager.ThreadYiXinZhiFuPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                    {
                        Thread threadPayQuery = new Thread(LaKaLaPayManager.ThreadLaKaLaPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                    {
                        Thread threadPayQuery = new Thread(ZhangYinPayManager.ThreadZhangYinPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                    {
                        Thread threadPayQuery = new Thread(KaiDianBaoPayManager.ThreadKaiDianBaoPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                    {
                        Thread threadPayQuery = new Thread(YiShengZhiFuPayManager.ThreadYiShengZhiFuPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                    {
                        Thread threadPayQuery = new Thread(XingYiFuPayManager.ThreadXingYiFuPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                    {
                        Thread threadPayQuery = new Thread(WangPuGuanJiaPayManager.ThreadWangPuGuanJiaPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                    {
                        Thread threadPayQuery = new Thread(YiBaoPayManager.ThreadYiBaoPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                    {
                        Thread threadPayQuery = new Thread(LeShuaPayManager.ThreadLeShuaPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                    {
                        Thread threadPayQuery = new Thread(FuXiaoManPayManager.ThreadFuXiaoManPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                    {
                        Thread threadPayQuery = new Thread(ShengFuTongPayManager.ThreadShengFuTongPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                    {
                        Thread threadPayQuery = new Thread(AiShouYinPayManager.ThreadAiShouYinPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    {
                        Thread threadPayQuery = new Thread(HaiKeTongRongPayManager.ThreadHaiKeTongRongPayQueryMethod);
                        threadPayQuery.Start(payQueryInfo);
                    }
                    break;
                // An unmatched platform starts no thread.
                default:
                    break;
            }
            // True is returned whenever the guard passed, whether or not a case matched.
            return true;
        }
        #endregion

        #region 交易退款 PayRefund线程

        /// <summary>
        /// 交易退款线程调用
        /// </summary>     
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="access_token">token</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <param name="refund_fee">退款金额</param>
        /// <param name="out_trade_no">外部订单号</param>
        /// <param name="platformPay">支付平台：默认扫呗支付</param>
        /// <param name="refund_request_no">退款请求号</param>
        /// <param name="operatorIdAndName">操作员号与名称</param> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool StartPayRefundThread(PayType pay_type,
                                                 string merchant_no,
                                                 string terminal_id,
                                                 string access_token,
                                                 string terminal_trace,
                                                 string refund_fee,
                                                 string out_trade_no,
                                                 ZENRARENPaymentPlatformEnum platformPay = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei,
                                                 string refund_request_no = "",
                                                 string operatorIdAndName = "",
                                                 string traceNo="")
        {
            bool result = false;
            // Only threads stored in m_threadPayRefund are seen here, which covers SaoBei through
            // QinHuangDaoBank.
            if (m_threadPayRefund != null && m_threadPayRefund.IsAlive)
            {
                // The busy path keeps result false and logs a warning before returning.
                result = false;
                LogHelper.WriteWarningLog(typeof(OnlinePaymentManager), "当前进程繁忙", null);
                return result;
            }

            // PayRefundInfo is filled completely before the switch, so every manager receives the
            // same fields. Its m_paymentInfo must already exist after construction.
            PayRefundInfo payRefundInfo = new PayRefundInfo();
            // pay_type is the only refund input that has no counterpart in the query info.
            payRefundInfo.m_pay_type = pay_type;
            payRefundInfo.m_paymentInfo.m_merchant_no = merchant_no;
            payRefundInfo.m_paymentInfo.m_terminal_id = terminal_id;
            payRefundInfo.m_paymentInfo.m_access_token = access_token;
            payRefundInfo.m_paymentInfo.m_terminal_trace = terminal_trace;
            payRefundInfo.m_paymentInfo.m_trace_no = traceNo;
            // refund_fee is forwarded as the caller's string, in fen according to the public
            // method's documentation; it is not parsed or checked here.
            payRefundInfo.m_refund_fee = refund_fee;
            payRefundInfo.m_out_trade_no = out_trade_no;
            // An empty refund_request_no is passed through as empty. Any default value would have
            // to be filled in by the manager.
            payRefundInfo.m_refund_request_no = refund_request_no;
            payRefundInfo.m_operatorIdAndName = operatorIdAndName;
            // Unlike the query info, the refund info records the platform. A shared manager such
            // as the SuiXingFu one can therefore read which enum value was requested.
            payRefundInfo.m_platformPay = platformPay;
            switch (platformPay)
            {
                // SaoBei refunds set result true and occupy the single refund slot.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei:
                    {
                        m_threadPayRefund = new Thread(SaoBeiPayManager.ThreadSaoBeiPayRefundMethod);
                        m_threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    {
                        m_threadPayRefund = new Thread(QianFangPayManager.ThreadQianFangPayRefundMethod);
                        m_threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    {
                        m_threadPayRefund = new Thread(ShouQianBaPayManager.ThreadShouQianBaPayRefundMethod);
                        m_threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                // Both SuiXingFu enum values are routed to one refund method.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                    {
                        m_threadPayRefund = new Thread(SuiXingFuPayManager.ThreadSuiXingFuPayRefundMethod);
                        m_threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    {
                        m_threadPayRefund = new Thread(AHNongJinPayManager.ThreadAHNongJinPayRefundMethod);
                        m_threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                    {
                        // For HaoMaQi, HeZiHaoDa, JingDong and QinHuangDaoBank, the refund thread
                        // is stored in m_threadPayRefund, like the cases above.
                        m_threadPayRefund = new Thread(HaoMaQiPayManager.ThreadHaoMaQiPayRefundMethod);
                        m_threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                    {
                        m_threadPayRefund = new Thread(HeZiHaoDaPayManager.ThreadHeZiHaoDaPayRefundMethod);
                        m_threadPayRefund.Start(payRefundInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                    {
                        m_threadPayRefund = new Thread(JingDongPayManager.ThreadJingDongPayRefundMethod);
                        m_threadPayRefund.Start(payRefundInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank:
                    {
                        m_threadPayRefund = new Thread(QinHuangDaoBankPayManager.ThreadQinHuangDaoBankPayRefundMethod);
                        m_threadPayRefund.Start(payRefundInfo);
                    }
                    break;
                // From CaiKeDuo on, the refund thread is not stored in m_threadPayRefund, so
                // consecutive refunds on these platforms can run side by side.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                    {
                        Thread threadPayRefund = new Thread(CaiKeDuoPayManager.ThreadCaiKeDuoPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                    {
                        Thread threadPayRefund = new Thread(FuYouPayManager.ThreadFuYouPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                    {
                        Thread threadPayRefund = new Thread(LiMaFuPayManager.ThreadLiMaFuPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                    {
                        Thread threadPayRefund = new Thread(YiXinZhiFuPayManager.ThreadYiXinZhiFuPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                    {
                        Thread threadPayRefund = new Thread(LaKaLaPayManager.ThreadLaKaLaPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                    {
                        Thread threadPayRefund = new Thread(ZhangYinPayManager.ThreadZhangYinPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                    {
                        Thread threadPayRefund = new Thread(KaiDianBaoPayManager.ThreadKaiDianBaoPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                    {
                        Thread threadPayRefund = new Thread(YiShengZhiFuPayManager.ThreadYiShengZhiFuPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                    {
                        Thread threadPayRefund = new Thread(XingYiFuPayManager.ThreadXingYiFuPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                    {
                        Thread threadPayRefund = new Thread(WangPuGuanJiaPayManager.ThreadWangPuGuanJiaPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                    {
                        Thread threadPayRefund = new Thread(YiBaoPayManager.ThreadYiBaoPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                    {
                        Thread threadPayRefund = new Thread(LeShuaPayManager.ThreadLeShuaPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                    {
                        Thread threadPayRefund = new Thread(FuXiaoManPayManager.ThreadFuXiaoManPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                    {
                        Thread threadPayRefund = new Thread(ShengFuTongPayManager.ThreadShengFuTongPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                    {
                        Thread threadPayRefund = new Thread(AiShouYinPayManager.ThreadAiShouYinPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    {
                        Thread threadPayRefund = new Thread(HaiKeTongRongPayManager.ThreadHaiKeTongRongPayRefundMethod);
                        threadPayRefund.Start(payRefundInfo);
                        result = true;
                    }
                    break;
                // A platform with no case here starts no refund thread, and result stays false.
                default:
                    break;
            }
            // The value is dropped by PayRefund, so a refused refund surfaces only in the log.
            return result;
        }
        #endregion

        #region 用户扫码支付线程
        /// <summary>
        /// 扫码支付线程启动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool StartUserScanQRCodeToPayThread(string merchant_no,
                                                    string terminal_id,
                                                    string access_token,
                                                    string terminal_trace,
                                                    string total_fee,
                                                    string strSystemTime,
                                                    ZENRARENPaymentPlatformEnum platformPay = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei,
                                                    PayType userPayType = PayType.PayType_WeChat,
                                                    string subject = "",
                                                    string operatorIdAndName = "",
                                                    string storeNum = "",
                                                    string traceNo="")
        {
            bool result = false;
            // This guard covers only m_threadUserScanQRCodeToPay, which is the field
            // StopCurrentUserScanQRCodeToPay clears after aborting.
            if (m_threadUserScanQRCodeToPay != null && m_threadUserScanQRCodeToPay.IsAlive)
            {
                result = true;
                LogHelper.WriteWarningLog(typeof(OnlinePaymentManager), "当前进程繁忙", null);
                return result;
            }

            // A separate PaymentInfo is built here. Unlike the bar-code one, it carries
            // m_terminal_trace_time and m_userPayType and has no m_auth_no, since the customer
            // scans rather than presenting a code.
            PaymentInfo barCodePayInfo = new PaymentInfo();
            barCodePayInfo.m_merchant_no = merchant_no;
            barCodePayInfo.m_terminal_id = terminal_id;
            barCodePayInfo.m_access_token = access_token;
            barCodePayInfo.m_terminal_trace = terminal_trace;
            // This value holds the time that SaoBeiWapSDKPayGetURL returned, and an empty string
            // for every other platform.
            barCodePayInfo.m_terminal_trace_time = strSystemTime;
            barCodePayInfo.m_total_fee = total_fee;
            barCodePayInfo.m_platformPay = platformPay;
            // userPayType tells the manager which wallet the code is for. The default from the
            // public method is PayType_WeChat.
            barCodePayInfo.m_userPayType = userPayType;
            barCodePayInfo.m_subject = subject;
            barCodePayInfo.m_operatorIdAndName = operatorIdAndName;
            // As in the bar-code path, the local IP address is looked up fresh for each request.
            barCodePayInfo.m_terminalIP = QuaviNex.Common.GetSystemInfo.GetIPAddress();
            barCodePayInfo.m_storeNum = storeNum;
            barCodePayInfo.m_trace_no = traceNo;
            //开启条码支付进程
            switch (platformPay)
            {
                // The cases from SaoBei through AnHuiNongJin keep their thread in
                // m_threadUserScanQRCodeToPay. Those are the scans that
                // StopCurrentUserScanQRCodeToPay can abort and that the guard above sees.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei:
                    {
                        m_threadUserScanQRCodeToPay = new System.Threading.Thread(SaoBeiPayManager.ThreadSaoBeiUserScanQRCodeToPayMethod);
                        m_threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    {
                        m_threadUserScanQRCodeToPay = new Thread(QianFangPayManager.ThreadQianFangUserScanQRCodeToPayMethod);
                        m_threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    {
                        m_threadUserScanQRCodeToPay = new Thread(ShouQianBaPayManager.ThreadShouQianBaUserScanQRCodeToPayMethod);
                        m_threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                // Both SuiXingFu values share one scan method and the stoppable field.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                    {
                        m_threadUserScanQRCodeToPay = new Thread(SuiXingFuPayManager.ThreadSuiXingFuUserScanQRCodeToPayMethod);
                        m_threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    {
                        m_threadUserScanQRCodeToPay = new Thread(AHNongJinPayManager.ThreadAHNongJinUserScanQRCodeToPayMethod);
                        m_threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                // The HaoMaQi, HeZiHaoDa and JingDong scan threads are stored in m_threadPayQuery.
                // While they run, StartPayQueryThread reports busy, and
                // StopCurrentUserScanQRCodeToPay cannot reach them.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                    {
                        m_threadPayQuery = new Thread(HaoMaQiPayManager.ThreadHaoMaQiUserScanQRCodeToPayMethod);
                        m_threadPayQuery.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                    {
                        m_threadPayQuery = new Thread(HeZiHaoDaPayManager.ThreadHeZiHaoDaUserScanQRCodeToPayMethod);
                        m_threadPayQuery.Start(barCodePayInfo);
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                    {
                        m_threadPayQuery = new Thread(JingDongPayManager.ThreadJingDongUserScanQRCodeToPayMethod);
                        m_threadPayQuery.Start(barCodePayInfo);
                    }
                    break;
                // From CaiKeDuo onward, scan threads are locals. They can be neither stopped nor
                // checked for busy.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(CaiKeDuoPayManager.ThreadCaiKeDuoUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(FuYouPayManager.ThreadFuYouUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(LiMaFuPayManager.ThreadLiMaFuUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(YiXinZhiFuPayManager.ThreadYiXinZhiFuUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(LaKaLaPayManager.ThreadLaKaLaUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(ZhangYinPayManager.ThreadZhangYinUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(KaiDianBaoPayManager.ThreadKaiDianBaoUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(YiShengZhiFuPayManager.ThreadYiShengZhiFuUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(XingYiFuPayManager.ThreadXingYiFuUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(WangPuGuanJiaPayManager.ThreadWangPuGuanJiaUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(YiBaoPayManager.ThreadYiBaoUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(LeShuaPayManager.ThreadLeShuaUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(FuXiaoManPayManager.ThreadFuXiaoManUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(ShengFuTongPayManager.ThreadShengFuTongUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(AiShouYinPayManager.ThreadAiShouYinUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    {
                        Thread threadUserScanQRCodeToPay = new Thread(HaiKeTongRongPayManager.ThreadHaiKeTongRongUserScanQRCodeToPayMethod);
                        threadUserScanQRCodeToPay.Start(barCodePayInfo);
                        result = true;
                    }
                    break;
                // QinHuangDaoBank has no scan-to-pay case, so it lands here along with any unknown
                // value. No thread starts and the method returns false.
                default:
                    break;
            }
            return result;
        }
        #endregion

        #region 商户查询 MerchantsQuery线程

        /// <summary>
        /// 商户查询线程启动
        /// </summary>
        /// <param name="inst_no">服务商编号</param>
        /// <param name="trace_no">交易流水号</param>
        /// <param name="merchant_no">商户号</param>
        /// <param name="access_token">服务商token，如果使用服务商模式，则必填</param>
        /// <param name="platformPay">支付平台：默认扫呗支付</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool StartMerchantsQueryThread(string inst_no,
                                                    string trace_no,
                                                    string merchant_no,
                                                    string access_token,
                                                    ZENRARENPaymentPlatformEnum platformPay = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei)
        {
            bool result = false;
            // Merchant queries have their own slot, separate from the payment query slot.
            if (m_threadMerchantsQuery != null && m_threadMerchantsQuery.IsAlive)
            {
                result = false;
                LogHelper.WriteWarningLog(typeof(OnlinePaymentManager), "当前进程繁忙", null);
                return result;
            }

            // Only SaoBei and QianFang can start a thread. ShouQianBa, SuiXingFu, FuYou and LiMaFu
            // break with false, and any other value matches no case and also yields false.
            switch (platformPay)
            {
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei:
                    {
                        // The query parameters are written to SaoBeiPayManager's static
                        // m_merchantsQueryInfo, because the thread below starts with no argument.
                        SaoBeiPayManager.m_merchantsQueryInfo.m_merchant_no = merchant_no;
                        SaoBeiPayManager.m_merchantsQueryInfo.m_inst_no = inst_no;
                        SaoBeiPayManager.m_merchantsQueryInfo.m_access_token = access_token;
                        SaoBeiPayManager.m_merchantsQueryInfo.m_trace_no = trace_no;

                        m_threadMerchantsQuery = new System.Threading.Thread(SaoBeiPayManager.ThreadSaoBeiMerchantsQueryMethod);
                        m_threadMerchantsQuery.Start();
                        result = true;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    {
                        // QianFang merchant queries need the merchant id stored by
                        // SetQianFangParameter. If that setter never ran with valid input, no
                        // thread starts and false is returned.
                        if (!string.IsNullOrEmpty(QianFangPayManager.m_QFParameterInfo.m_mchid))
                        {
                            m_threadMerchantsQuery = new Thread(QianFangPayManager.ThreadQianFangMerchantsQueryMethod);
                            m_threadMerchantsQuery.Start();
                            result = true;
                        }
                        else
                        {
                            // No thread is started and the callback stored by QueryMerchants is
                            // not invoked from here.
                            result = false;
                        }
                    }
                    break;
                // These platforms are listed but start nothing, leaving result false.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                    break;
            }

            // True means a query thread was started for SaoBei or QianFang.
            return result;
        }
        #endregion

        #region 服务商激活 ThreadShouQianBaPayActivate线程

        /// <summary>
        /// 服务商激活线程启动
        /// </summary>
        /// <param name="vendor_sn">服务商SN</param>
        /// <param name="vendor_key">服务商KEY</param>
        /// <param name="appid">应用ID</param>
        /// <param name="code">应用密钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool StartShouQianBaPayActivateThread(string vendor_sn,
                                                            string vendor_key,
                                                            string appid,
                                                            string code)
        {
            // A running activation blocks a new one. The caller has already written new values
            // into m_SQBServiceProviderInfo by this point.
            if (m_threadShouQianBaPayActivate != null && m_threadShouQianBaPayActivate.IsAlive)
            {
                bool result = false;
                LogHelper.WriteWarningLog(typeof(OnlinePaymentManager), "当前进程繁忙", null);
                return result;
            }

            // The thread method takes no start parameter. Its data comes from the static provider
            // info set by ShouQianBaPayActivate.
            m_threadShouQianBaPayActivate = new Thread(ShouQianBaPayManager.ThreadShouQianBaPayActivate);
            m_threadShouQianBaPayActivate.Start();

            return true;
        }
        #endregion

        #region 终端签到(收钱吧) ThreadShouQianBaPayCheckIn线程

        /// <summary>
        /// 终端签到线程启动
        /// </summary>
        /// <param name="terminal_sn">终端序列号</param>
        /// <param name="terminal_key">终端密钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool StartShouQianBaPayCheckInThread(string terminal_sn,
                                                            string terminal_key)
        {
            // Unlike most guards here, the busy case returns false without writing a log entry.
            if (m_threadShouQianBaPayCheckIn != null && m_threadShouQianBaPayCheckIn.IsAlive)
            {
                return false;
            }

            // A new SQBTerminalInfo is built for each check-in and passed as the thread's start
            // parameter, so the credentials are not kept in shared static fields.
            SQBTerminalInfo sqbTerminalInfo = new SQBTerminalInfo();
            sqbTerminalInfo.terminal_sn = terminal_sn;
            sqbTerminalInfo.terminal_key = terminal_key;
            m_threadShouQianBaPayCheckIn = new Thread(ShouQianBaPayManager.ThreadShouQianBaPayCheckIn);
            m_threadShouQianBaPayCheckIn.Start(sqbTerminalInfo);

            return true;
        }
        #endregion

        #region 终端签到(安徽农金) ThreadAnHuiNongJinPayCheckIn线程

        /// <summary>
        /// 终端签到线程启动
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_no">终端号</param>
        /// <param name="terminal_key">终端密钥</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool StartAnHuiNongJinPayCheckInThread(string merchant_no,
                                                            string terminal_no,
                                                            string terminal_key)
        {
            // A running AnHuiNongJin check-in refuses the new one silently, with no log and no
            // callback.
            if (m_threadAnHuiNongJinPayCheckIn != null && m_threadAnHuiNongJinPayCheckIn.IsAlive)
            {
                return false;
            }

            AHNongJinTerminalInfo ahNongJinTerminalInfo = new AHNongJinTerminalInfo();
            ahNongJinTerminalInfo.merchant_no = merchant_no;
            // The terminal key is stored in the merchant_key field, while terminal_no goes to
            // terminal_no.
            ahNongJinTerminalInfo.merchant_key = terminal_key;
            ahNongJinTerminalInfo.terminal_no = terminal_no;
            // The thread receives the terminal info object as its start parameter.
            m_threadAnHuiNongJinPayCheckIn = new Thread(AHNongJinPayManager.ThreadAnHuiNongJinPayCheckIn);
            m_threadAnHuiNongJinPayCheckIn.Start(ahNongJinTerminalInfo);

            return true;
        }
        #endregion


        #region 服务商激活 ThreadYiXinZhiFuPayActivate线程

        /// <summary>
        /// 服务商激活线程启动
        /// </summary>
        /// <param name="vendor_key">服务商KEY</param>
        /// <param name="appid">应用ID</param>
        /// <param name="code">应用密钥</param>
        /// <param name="device_id">可识别设备码</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool StartYiXinPayActivateThread(string vendor_key,
                                                            string appid,
                                                            string code,
                                                            string device_id)
        {
            // A YiXin activation that is still running causes the new request to be logged and
            // refused.
            if (m_threadYiXinPayActivate != null && m_threadYiXinPayActivate.IsAlive)
            {
                bool result = false;
                LogHelper.WriteWarningLog(typeof(OnlinePaymentManager), "当前进程繁忙", null);
                return result;
            }

            // The thread starts with no parameter and depends on the m_YXZFServiceProviderInfo
            // fields written in YiXinPayActivate.
            m_threadYiXinPayActivate = new Thread(YiXinZhiFuPayManager.ThreadYiXinZhiFuPayActivate);
            m_threadYiXinPayActivate.Start();

            return true;
        }
        #endregion
        #endregion

        #region other

        /// <summary>
        /// 获取支付方式
        /// </summary>
        /// <param name="auth_code"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PayType getPayType(string auth_code)
        {
            // PayType_Alipay is the fallback. It is returned for null input, input shorter than
            // two characters and any unlisted prefix.
            PayType payType = PayType.PayType_Alipay;

            string strHead = "";
            // This check comes before Substring, which would throw ArgumentOutOfRangeException for
            // a length of 0 or 1.
            if (auth_code == null || auth_code.Length < 2)
            {
                return payType;
            }
            // Only the first two characters decide the result; the rest of the code is ignored.
            strHead = auth_code.Substring(0, 2);
            
            // Worked cases: "134567" gives PayType_WeChat, "281234" gives PayType_Alipay, "621234"
            // gives PayType_UnionpayQRCode, and "181234" or "991234" match no case and stay
            // PayType_Alipay.
            switch (strHead)
            {
                // Prefixes 10 through 15 map to PayType_WeChat.
                case "10":
                case "11":
                case "12":
                case "13":
                case "14":
                case "15":
                    {
                        payType = PayType.PayType_WeChat;
                    }
                    break;
                // Prefixes 25 through 30 map to PayType_Alipay. The result is the same as the
                // fallback, but here it is set explicitly.
                case "25":
                case "26":
                case "27":
                case "28":
                case "29":
                case "30":
                    {
                        payType = PayType.PayType_Alipay;
                    }
                    break;
                // Only the exact prefix 53 selects PayType_BestPay.
                case "53":
                    {
                        payType = PayType.PayType_BestPay;
                    }
                    break;
                // Prefix 89 selects PayType_QQWallet.
                case "89":
                    {
                        payType = PayType.PayType_QQWallet;
                    }
                    break;
                // Prefix 90 selects PayType_JDWallet.
                case "90":
                    {
                        payType = PayType.PayType_JDWallet;
                    }
                    break;
                // Prefix 62 selects PayType_UnionpayQRCode.
                case "62"://银联二维码
                    {
                        payType = PayType.PayType_UnionpayQRCode;
                    }
                    break;
                // Any other prefix keeps the Alipay default set at the top.
                default:
                    break;
            }
            return payType;
        }

        /// <summary>
        /// 返回值判断是否为查询
        /// </summary>
        /// <param name="return_msg"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPaymentQuery(string return_msg)
        {
            // The comparison is exact and ordinal. The text must match character for character,
            // including its full-width punctuation, so any other message, extra whitespace or null
            // returns false.
            if (return_msg == "已提交支付，正在查询结果，请稍等")
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        #endregion
    }
}
