/*
 * Wraps a native NFC driver whose callnfc entry takes a comma-separated command string and hands
 * back a pointer to a text reply, which is parsed as JSON. The three public card operations share
 * one pattern. Each builds a command with a 10000 timeout value and a fixed cmd code, calls
 * callnfc, and reads the reply as an ANSI string. It returns the "cardno" field only when "result"
 * is "ok", and an empty string otherwise. None of the methods keeps state between calls, so they
 * can be called in any order.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.InteropServices;

namespace VeltaVia.Modules.SmartCabinetLock.SDK
{
    public class NFCLockSDK
    {
        /// <summary>
        /// The DllImport attributes below repeat this path as a literal instead of using the
        /// constant, so relocating the driver means editing each of them as well.
        /// </summary>
        public const string DLLFile = "Resources\\SmartCabinetLock\\NFCDRV.dll";
        /// <summary>
        /// Shape of the callback handed to TMcallback; the driver invokes it with a single pointer
        /// argument.
        /// </summary>
        public delegate void TCallBackFunc(IntPtr pp);

        private static void TCallFuncTest(IntPtr ipobj)
        {
            string tmp = Marshal.PtrToStringAuto(ipobj);
        }

        /// <summary>
        /// The out parameters return a pointer to the reply text in s and a length in l. The
        /// wrappers read the text up to its first NUL byte rather than by that length.
        /// </summary>
        [DllImport("Resources\\SmartCabinetLock\\NFCDRV.dll", EntryPoint = "callnfc")]
        public static extern UInt16 callnfc(string temp, out IntPtr s, out ushort l);

        [DllImport("Resources\\SmartCabinetLock\\NFCDRV.dll", EntryPoint = "autoupdata")]
        public static extern UInt16 autoupdata(IntPtr appHandle);
        [DllImport("Resources\\SmartCabinetLock\\NFCDRV.dll", EntryPoint = "TMcallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int TMcallback(TCallBackFunc callbackFunc);

        /// <summary>
        /// 初始化锁 类似初始化加载等功能
        /// </summary>
        public static void InitNFCLock()
        {
            try
            {
            }
            catch
            {
            }
        }

        /// <summary>
        /// 读取手牌号，失败返回空字符串
        /// </summary>
        /// <returns></returns>
        public static string ReadHandCardNo()
        {

            string handCardNo = "";
            string fCallBufS;
            // The command is flat key,value pairs; between the three wrappers only the cmd code
            // and the final pair differ.
            fCallBufS = "timeout,10000,cmd,32,mode,1";
            IntPtr outbuf;
            UInt16 outlen;
            callnfc(fCallBufS, out outbuf, out outlen);

            // PtrToStringAnsi returns null for a zero pointer, so a call that produced no reply
            // falls through to the empty result.
            string outtemp_mydevice = Marshal.PtrToStringAnsi(outbuf);
            if (!string.IsNullOrEmpty(outtemp_mydevice))
            {
                var json = (JObject)JsonConvert.DeserializeObject(outtemp_mydevice);
                // A reply such as {"result":"ok","cardno":"..."} yields the card number; any other
                // result value leaves the empty string in place.
                if (json != null && json["result"].ToString() == "ok")
                {
                    handCardNo = json["cardno"].ToString();
                }
            }
            return handCardNo;
        }

        /// <summary>
        /// 发行客人手牌 发卡用的，发成功了 就不能读取号码,
        /// </summary>
        /// <returns></returns>
        public static string SendGuestHandCard()
        {
            string handCardNo = "";
            string fCallBufS;
            fCallBufS = "timeout,10000,cmd,33,keytype,1";
            IntPtr outbuf;
            UInt16 outlen;
            callnfc(fCallBufS, out outbuf, out outlen);

            string outtemp_mydevice = Marshal.PtrToStringAnsi(outbuf);
            if (!string.IsNullOrEmpty(outtemp_mydevice))
            {
                var json = (JObject)JsonConvert.DeserializeObject(outtemp_mydevice);
                if (json != null && json["result"].ToString() == "ok")
                {
                    handCardNo = json["cardno"].ToString();
                }
            }
            return handCardNo;
        }
        /// <summary>
        /// 清除卡发出的卡
        /// </summary>
        /// <returns></returns>
        public static string CleanGuestHandCard()
        {
            string handCardNo = "";
            string fCallBufS;
            fCallBufS = "timeout,10000,cmd,49,keytype,1";
            IntPtr outbuf;
            UInt16 outlen;
            callnfc(fCallBufS, out outbuf, out outlen);

            string outtemp_mydevice = Marshal.PtrToStringAnsi(outbuf);
            if (!string.IsNullOrEmpty(outtemp_mydevice))
            {
                var json = (JObject)JsonConvert.DeserializeObject(outtemp_mydevice);
                if (json != null && json["result"].ToString() == "ok")
                {
                    handCardNo = json["cardno"].ToString();
                }
            }
            return handCardNo;
        }
    }
}
