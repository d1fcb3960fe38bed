/*
 * Reads, writes and clears guest hand cards and reads a card's physical number through the Cdecl
 * exports of GSSDK_A1.dll, always passing mode 1. Each public method allocates the native output
 * buffers, calls one export, and treats a return of 0 as success; ReadGuestHandCard also accepts
 * 33 as a read of a cancelled card. On success the 8-byte card id buffer is decoded with
 * Encoding.Default. On any other code ErrInfo maps the code to a message, and the caller gets an
 * empty string or a LockCardInfo whose m_bReadSuccess is false. Every method catches all
 * exceptions, so a throw inside the call gives the same empty result as a failed call.
 */
using System.IO.Ports;
using System.Text;
using System.Runtime.InteropServices;
namespace VeltaVia.Modules.SmartCabinetLock.SDK
{
    /// <summary>
    /// 锁控卡信息
    /// </summary>
    public class LockCardInfo
    {
        /// <summary>
        /// Filled from pLockSN by ReadGuestHandCard; stays empty when the read fails.
        /// </summary>
        public string m_strCtrlLockCode ;         //客房门锁编号
        public string m_strCtrlEndTime ;         //客房门锁失效时间
        /// <summary>
        /// Holds all 8 bytes of pCardID decoded with Encoding.Default, so zero bytes the native
        /// side did not write also become characters.
        /// </summary>
        public string m_strCtrlCardSn ;          //锁控卡物理卡号
        /// <summary>
        /// Set true for both a normal read (return 0) and a cancelled-card read (return 33); check
        /// m_bCancelledCard to tell them apart.
        /// </summary>
        public bool m_bReadSuccess ;        //读卡成功标志
        public bool m_bCancelledCard ;      //是否为注销卡

        /// <summary>
        /// 构造函数
        /// </summary>
        public LockCardInfo()
        {
            // These defaults describe a failed read: empty strings and both flags false.
            // ReadGuestHandCard returns them as they are when the native call fails or throws.
            m_strCtrlLockCode   = "";
            m_strCtrlEndTime    = "";
            m_strCtrlCardSn     = "";
            m_bReadSuccess      = false;
            m_bCancelledCard    = false;
        }
    }
    /// <summary>
    /// 锐码酒店门锁SDK
    /// </summary>
    public class GalbeRenGSA1SDK
    {
        #region 锐码SDK动态链接库
        /// <summary>
        /// All six imports use Cdecl, which has to match how GSSDK_A1.dll exports them. The
        /// trailing ref byte receives the card id, and callers pass the first element of an 8-byte
        /// array so the native side writes into that array.
        /// </summary>
        [DllImport("GSSDK_A1.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GSSDK_ReadGuestCard(
            StringBuilder pLockSN,                              //输出参数，这里为客户门锁编号
            StringBuilder pEndTime,                             //输出参数，这里为客户门锁失效时间
            int mode, 
            ref byte pCardID);                                  //输出参数，锁控卡物理卡号


        [DllImport("GSSDK_A1.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GSSDK_WriteGuestCard(
            StringBuilder pEndTime, 
            int mode, 
            ref byte pCardID);                                  //输出参数，这里为锁控卡物理卡号


        [DllImport("GSSDK_A1.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GSSDK_ClearGuestCard(
            int mode, 
            ref byte pCardID);                                  //输出参数，这里为锁控卡物理卡号


        [DllImport("GSSDK_A1.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GSSDK_GetPubCabinetNo(
            StringBuilder pNumber, 
            ref int pType, 
            int mode, 
            ref byte pCardID);                                  //输出参数，这里为锁控卡物理卡号


        [DllImport("GSSDK_A1.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GSSDK_UnlockPubCabinet(
            int mode, 
            ref byte pCardID);                                  //输出参数，这里为锁控卡物理卡号


        [DllImport("GSSDK_A1.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GSSDK_ReadCardID(
            int mode, 
            ref byte pCardID);                                  //输出参数，这里为锁控卡物理卡号

        #endregion

        #region 动态链接库返回错误定义

        /// <summary>
        /// Maps native return codes 21 to 41 to user messages; any other code, including 0, yields
        /// an empty string. Codes 21–24, 25–28 and 29–32 repeat the same four messages in the same
        /// order, so a message alone does not identify the exact code.
        /// </summary>
        private static void ErrInfo(int iError, out string errInfo)
        {
            switch (iError)
            {
                case 21:
                    errInfo = "鉴权失败";
                    break;
                case 22:
                    errInfo = "写卡失败";
                    break;
                case 23:
                    errInfo = "读卡号失败";
                    break;
                case 24:
                    errInfo = "请将卡片靠近锁控卡编码位置，并在铃声停止后再读卡";
                    break;
                case 25:
                    errInfo = "鉴权失败";
                    break;
                case 26:
                    errInfo = "写卡失败";
                    break;
                case 27:
                    errInfo = "读卡号失败";
                    break;
                case 28:
                    errInfo = "请将卡片靠近锁控卡编码位置，并在铃声停止后再读卡";
                    break;
                case 29:
                    errInfo = "鉴权失败";
                    break;
                case 30:
                    errInfo = "写卡失败";
                    break;
                case 31:
                    errInfo = "读卡号失败";
                    break;
                case 32:
                    errInfo = "请将卡片靠近锁控卡编码位置，并在铃声停止后再读卡";
                    break;
                // This is the same code that ReadGuestHandCard treats as a successful read with
                // m_bCancelledCard set, so it never reaches ErrInfo from that method.
                case 33:
                    errInfo = "此卡为注销卡";
                    break;
                case 34:
                    errInfo = "未找到设备的密钥信息，请确认设备已经受权";
                    break;
                case 35:
                    errInfo = "设备受权信息与设备不匹配，请重新受权设备";
                    break;
                case 36:
                    errInfo = "控制卡时间信息错误";
                    break;
                case 37:
                    errInfo = "串口打开失败，请检查串口权限";
                    break;
                case 38:
                    errInfo = "写密钥失败";
                    break;
                case 39:
                    errInfo = "读卡器错误";
                    break;
                case 40:
                    errInfo = "没有找到串口";
                    break;
                case 41:
                    errInfo = "读写卡器连接错误，请检查串口连接";
                    break;
                default:
                    errInfo = "";
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 读取住客手牌
        /// </summary>
        /// <returns></returns>
        public static LockCardInfo ReadGuestHandCard()
        {
            var LockCardInfo = new LockCardInfo();
            try
            {
                int iRet            = 0;
                // The native call writes the lock number and end time into these buffers, sized by
                // their capacities of 18 and 8.
                StringBuilder strLockSN = new StringBuilder(18);
                StringBuilder strEndTime = new StringBuilder(8);
                // A zero-filled 8-byte buffer; passing ref pCardID[0] gives the native side the
                // address of its first byte.
                var pCardID         = new byte[8];

                //读取住客手牌
                iRet = GSSDK_ReadGuestCard(strLockSN, strEndTime, 1, ref pCardID[0]);
                // 33 is the cancelled-card code. The card was still read, so all fields are filled
                // as in the success branch but m_bCancelledCard is set. This test has to come
                // before the generic non-zero test, or cancelled cards would be reported as failed
                // reads.
                if (iRet == 33)
                {
                    LockCardInfo.m_strCtrlLockCode = strLockSN.ToString();
                    LockCardInfo.m_strCtrlEndTime = strEndTime.ToString();
                    LockCardInfo.m_strCtrlCardSn = Encoding.Default.GetString(pCardID, 0, pCardID.Length);
                    LockCardInfo.m_bReadSuccess = true;
                    LockCardInfo.m_bCancelledCard = true;
                }
                else if (iRet != 0)
                {
                    string errInfo = "";
                    ErrInfo(iRet, out errInfo);
                }
                else
                {
                    LockCardInfo.m_strCtrlLockCode = strLockSN.ToString();
                    LockCardInfo.m_strCtrlEndTime = strEndTime.ToString();
                    LockCardInfo.m_strCtrlCardSn = Encoding.Default.GetString(pCardID, 0, pCardID.Length);
                    LockCardInfo.m_bReadSuccess = true;
                    LockCardInfo.m_bCancelledCard = false;
                }
            }
            catch
            {

            }
            // Returned even after an exception, so m_bReadSuccess is the only success signal.
            return LockCardInfo;
       }

        /// <summary>
        /// 写住客手牌
        /// </summary>
        /// <param name="strCtrlEndTimeFormat"></param>
        /// <returns></returns>
        public static string WriteGuestHandCard(string strCtrlEndTimeFormat)
        {
            string strSendCode = "";
            try
            {
                int iRet;
                // The trimmed strCtrlEndTimeFormat is copied in as the end time. A null argument
                // throws inside the try, and the method then returns an empty string.
                StringBuilder strEndTime = new StringBuilder(10);
                var pCardID = new byte[8];
                strEndTime.Append(strCtrlEndTimeFormat.Trim());
                // On success the native side writes the card id into pCardID, which becomes the
                // return value; any non-zero code leaves the result empty.
                iRet = GSSDK_WriteGuestCard(strEndTime, 1, ref pCardID[0]);
                if (iRet != 0)
                {
                    string errInfo = "";
                    ErrInfo(iRet, out errInfo);
                }
                else
                {
                    strSendCode = Encoding.Default.GetString(pCardID, 0, pCardID.Length);
                }
            }
            catch
            {

            }
            return strSendCode;
        }

        /// <summary>
        /// 清除住客手牌
        /// </summary>
        /// <returns></returns>
        public static string CleanGuestHandCard()
        {
            string strReadHandInfo = "";
            try
            {
                int iRet;
                var pCardID = new byte[8];
                // The cleared card's id comes back in pCardID.
                iRet = GSSDK_ClearGuestCard(1, ref pCardID[0]);
                if (iRet != 0)
                {
                    string errInfo = "";
                    ErrInfo(iRet, out errInfo);
                }
                else
                {
                    strReadHandInfo = Encoding.Default.GetString(pCardID, 0, pCardID.Length);
                }
            }
            catch
            {

            }
            // Empty when the clear failed or threw; otherwise the 8 decoded id bytes.
            return strReadHandInfo;
        }

        /// <summary>
        /// 取得并返回手牌卡号
        /// </summary>
        /// <returns></returns>
        public static string ReadHandCardNo()
        {
            string strReadHandInfo = "";
            try
            {
                int iRet;
                var pCardID = new byte[8];
                // Only the physical id is read here, with no lock number or end time. Any non-zero
                // return, 33 included, gives an empty string.
                iRet = GSSDK_ReadCardID(1, ref pCardID[0]);
                if (iRet != 0)
                {
                    string errInfo = "";
                    ErrInfo(iRet, out errInfo);
                }
                else
                {
                    strReadHandInfo = Encoding.Default.GetString(pCardID, 0, pCardID.Length);
                }
            }
            catch
            {

            }
            return strReadHandInfo;
        }
    }
   


}
