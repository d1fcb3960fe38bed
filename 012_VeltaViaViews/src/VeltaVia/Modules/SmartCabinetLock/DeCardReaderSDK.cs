/*
 * Wraps a native card-issuing reader library behind static methods that return strings. On success
 * they return a card number. On failure they return either a message text or an empty string. A
 * private static flag records whether the native configuration call has run, and each public card
 * operation makes that call first if the flag is still false, so callers need not call
 * InitConfigSDK first. Issuing and clearing a card both end by re-reading the card serial through
 * the private ReadHandCard helper, and native result 1 counts as success throughout.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace VeltaVia.Modules.SmartCabinetLock
{
    public class DeCardReaderSDK
    {
        /// <summary>
        /// Shared by all callers. It is set to true after the first configuration call whatever
        /// code that call returns, so later calls never repeat configuration.
        /// </summary>
        private static bool _isInitSdk;
        public const string DLLFile = "SnMakeCard.dll";


        /// <summary>
        ///  1 成功
        ///  -1 未知错误；
        ///  -2 未连接USB线；
        ///  -3 没有默认USB设备；
        ///  -4 打开通讯口出错；
        ///  -5 串口不能设置波特率、数据长度等；
        ///  -8 被定义的函数没有执行。
        /// </summary>
        /// <returns></returns>
        [DllImport(DLLFile)]
        private static extern int TP_Configration();

        /// <summary>
        /// Fills the passed StringBuilder with the card serial and returns 1 on success.
        /// </summary>
        [DllImport(DLLFile)]
        private static extern int TP_ReadCardSnr(StringBuilder CardNo);

        /// <summary>
        /// 函数功能：发卡函数，读手牌卡号发手牌，MAX_LEN为长度未使用可以随便定义
        ///  1 成功
        ///  -1 未知错误；
        ///  -2 未连接USB线；
        ///  -3 没有默认USB设备；
        ///  -4 打开通讯口出错；
        ///  -5 串口不能设置波特率、数据长度等；
        ///  -8 被定义的函数没有执行。
        ///  -30读卡失败
        /// </summary>
        /// <param name="Endtime"></param>
        /// <param name="Card"></param>
        /// <param name="MAX_LEN"></param>
        /// <returns></returns>
        [DllImport(DLLFile)]
        private static extern int TP_MakeGuestCard_Ex(int Endtime, StringBuilder Card, ref int MAX_LEN);

        /// <summary>
        /// 函数功能：清卡函数，读手牌卡号清手牌，MAX_LEN未使用
        ///  1 成功
        ///  -1 未知错误；
        ///  -2 未连接USB线；
        ///  -3 没有默认USB设备；
        ///  -4 打开通讯口出错；
        ///  -5 串口不能设置波特率、数据长度等；
        ///  -8 被定义的函数没有执行。
        ///  -30读卡失败
        /// </summary>
        /// <param name="Card"></param>
        /// <param name="MAX_LEN"></param>
        /// <returns></returns>
        [DllImport(DLLFile)]
        private static extern int TP_CancelGuestCard(StringBuilder Card, ref int MAX_LEN);

        /// <summary>
        /// 蜂鸣器提示一声函数，测试用
        /// </summary>
        /// <returns></returns>
        [DllImport(DLLFile)]
        private static extern int TP_BeepOk();

        /// <summary>
        /// Runs native configuration only while the flag is false and returns its result translated
        /// by GetMsgCode, for example "成功" for 1. Once the flag is set, every later call returns an
        /// empty string.
        /// </summary>
        public static string InitConfigSDK()
        {
            string result = "";

            if (!_isInitSdk)
            {
                int sdkResult = TP_Configration();
                _isInitSdk = true;
                result = GetMsgCode(sdkResult);
            }

            return result;
        }

        /// <summary>
        /// 读取手牌内容
        /// </summary>
        /// <returns></returns>
        public static string ReadHandCardNo()
        {
            if (!_isInitSdk)
            {
                TP_Configration();
                _isInitSdk = true;
            }
            string result = "";
            //读手牌卡号示例
            StringBuilder cardNo = new StringBuilder();
            int sdkResult = TP_ReadCardSnr(cardNo);
            if (sdkResult == 1)
            {
                // A beep confirms a successful read. On failure the caller gets the message text
                // from GetMsgCode instead of a card number, so both outcomes arrive as a string.
                TP_BeepOk();
                result = cardNo.ToString();
            }
            else
            {
                result = GetMsgCode(sdkResult);
            }
            return result;
        }

        /// <summary>
        /// 发手牌带时间
        /// </summary>
        /// <returns></returns>
        public static string SendGuestHandCard()
        {
            if (!_isInitSdk)
            {
                TP_Configration();
                _isInitSdk = true;
            }
            string result = "";
            int length = 0;
            StringBuilder cardNo = new StringBuilder();
            int iEndTime = 0;

            // The validity period is read from system parameter settings as text. A value that
            // fails to parse, or parses to zero or a negative number, leaves iEndTime at 0.
            var valueEndTimeMinute = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_Lock_Cabinet_Enable_Time);
            int iValueEndTimeMinute;
            int.TryParse(valueEndTimeMinute, out iValueEndTimeMinute);

            if (iValueEndTimeMinute > 0)
            {
                iEndTime = iValueEndTimeMinute;
            }

            // length is passed by reference but not read afterwards, and the number written into
            // cardNo is not used here.
            int sdkResult = TP_MakeGuestCard_Ex(iEndTime, cardNo, ref length);
            if (sdkResult == 1)
            {
                // On success the result is the serial read back after issuing. On any other code
                // the method returns an empty string rather than a message.
                result = ReadHandCard();
            }

            return result;
        }

        public static string CleanGuestHandCard()
        {
            if (!_isInitSdk)
            {
                TP_Configration();
                _isInitSdk = true;
            }
            string result = "";
            int retValue = 0;
            int length = 0;
            StringBuilder cardNo = new StringBuilder();
            // Success returns the re-read serial and failure returns an empty string, the same
            // pattern as issuing.
            retValue = TP_CancelGuestCard(cardNo, ref length);

            if (retValue == 1)
            {
                result = ReadHandCard();
            }

            return result;
        }

        /// <summary>
        /// Beeps once per count, so zero or a negative count does nothing.
        /// </summary>
        public static void TPBeep(int times)
        {
            for (int i = 0; i < times; i++)
            {
                TP_BeepOk();
            }
        }

        /// <summary>
        /// 读手牌卡号
        /// </summary>
        /// <returns></returns>
        private static string ReadHandCard()
        {
            string result = "";
            StringBuilder cardNo = new StringBuilder();
            // The result code is not checked. A failed read returns whatever the builder holds,
            // which is an empty string if the native call wrote nothing.
            TP_ReadCardSnr(cardNo);
            result = cardNo.ToString();
            return result;
        }

        /// <summary>
        /// Maps native result codes to message text. Codes without a case, such as -30, fall to the
        /// default text.
        /// </summary>
        private static string GetMsgCode(int error)
        {
            string result = "";
            switch (error)
            {
                case -29:
                    result = "错误代码-29";
                    break;
                case 1:
                    result = "成功";
                    break;
                case -1:
                    result = "未知错误";
                    break;
                case -2:
                    result = "未连接USB线";
                    break;
                case -3:
                    result = "没有默认USB设备";
                    break;
                case -4:
                    result = "打开通讯口出错";
                    break;
                case -5:
                    result = "串口不能设置波特率、数据长度等";
                    break;
                case -8:
                    result = "被定义的函数没有执行";
                    break;
                default:
                    result = "未知";
                    break;
            }
            return result;
        }
    }
}
