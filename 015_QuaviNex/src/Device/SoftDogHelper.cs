/*
 * Wraps two kinds of USB protection key: one reached through SoftKeyYT88 by raw EPROM reads and
 * writes, and one through the iCanUPass5 object oPass built in the static constructor. For the
 * first kind, InitYT88Drv creates m_yt88SoftKey, scans ports for a device whose EPROM starts with
 * a length-prefixed marker string, keeps that device's path in m_deviceOutKeyPath, then reads the
 * stored key. ReadYT88Dog and WriteYT88Dog use that shared instance and path, so InitYT88Drv must
 * run first. For the second kind, InitUDrv opens the driver and ReadDog and WriteDog move the
 * saved text. Both read paths pass the stored text through CEncoder.Decode.
 */
using System;
using QuaviNex.Common;
using QuaviNex.Log;
namespace QuaviNex.Device
{
    public static class SoftDogHelper
    {
        private const string Yt88Password = "<YT88_PASSWORD>";
        /// <summary>
        /// Shared device object and path, assigned in InitYT88Drv and read by every YT88 method
        /// below, so both stay null until that method has run.
        /// </summary>
        public static SoftKeyYT88 m_yt88SoftKey = null;
        public static string m_deviceOutKeyPath = null;
        /// <summary>
        /// EPROM offset of the key's two-byte length: address 0 holds the marker's length byte and
        /// the 15-character marker fills addresses 1 to 15, so 1 + 15 = 16, and the key text itself
        /// starts at 18.
        /// </summary>
        static short key_write_begin = (short)(1 + "Zenraren2017626".Length);//第一位写入长度

        public static iCanUPass5.epassMain5 oPass = null;
        //icankey操作
        #region icankey操作
        static SoftDogHelper()
        {
            // Runs once, when the class is first used; every icankey method below goes through
            // this single instance.
            oPass = new iCanUPass5.epassMain5Class();
        }
        public static bool InitYT88Drv(out string err)
        {
            LogHelper.WriteDebugLog(typeof(SoftDogHelper), "InitYT88Drv(...)");
            err = "";
            DateTime Curdate = DateTime.Now;
            LogHelper.WriteDebugLog(typeof(SoftDogHelper), "InitYT88Drv(...), Curdate = " + Curdate.ToString());
            m_yt88SoftKey = new SoftKeyYT88();
            // A zero result leaves m_deviceOutKeyPath holding the path of the device whose marker
            // matched.
            if (CheckKeyByReadEpromForZenraren(ref m_deviceOutKeyPath) != 0)
            {
                err = "未找到加密锁，请插入加密锁后，再进行操作！";
                LogHelper.WriteDebugLog(typeof(SoftDogHelper), "InitYT88Drv(...), err = " + err);
                return false;//未找到加密锁
            }
            else
            {
                string str;
                // err receives ReadYT88Dog's return value, which is the decoded key on success or
                // the error text on failure, while str gets the error text; true is returned in
                // both cases once the marker matched.
                err = ReadYT88Dog(out str);
                return true;
            }
        }



        public static int CheckKeyByReadEpromForZenraren(ref string strOutDevicePath)
        {
            int i;
            int result;//函数返回值
            string strOutStr = "";
            // Probes indices 0 to 254 and returns at the first device whose marker matches;
            // devices that are found but fail the read or hold other text are skipped, and -92
            // means none matched.
            for (i = 0; i < 255; i++)
            {
                result = m_yt88SoftKey.FindPort(i, ref strOutDevicePath);
                if (result == 0)
                {
                    result = CheckKeyByReadEpromForZenraren2(0, ref strOutStr, strOutDevicePath);
                    if (result == 0 && strOutStr.CompareTo("Zenraren2017626") == 0) return 0;//0地址读到的是写入的Tzx2017626，为稳妥起见，不用加密锁的id判断
                }
            }
            return -92;
        }

        private static int CheckKeyByReadEpromForZenraren2(int dev, ref string outstr, string strDevicePath)
        {
            byte[] len = new byte[1];
            // One length byte at address dev caps the marker at 255 characters; a nonzero read
            // code is passed straight back.
            int ret = m_yt88SoftKey.YReadEx(len, (short)dev, 1, Yt88Password, Yt88Password, strDevicePath);
            if (ret != 0)
            {
                return ret;
            }
            int nStrLength = len[0];

            // With dev 0 the text is read from address 1 for len[0] bytes, and the caller compares
            // it with the marker.
            return m_yt88SoftKey.YReadString(ref outstr, dev + 1, nStrLength, Yt88Password, Yt88Password, strDevicePath);
        }


        public static string ReadYT88Dog(out string err)
        {
            LogHelper.WriteInfoLog(typeof(SoftDogHelper), "ReadYT88Dog()");
            string skey = "";
            err = "";
            int ret;
            short key_len;
            byte[] len = new byte[2];
            //读出秘钥值
            string strOutStr = "";
            short read_begin = key_write_begin;
            ret = m_yt88SoftKey.YReadEx(len, read_begin, 2, Yt88Password, Yt88Password, m_deviceOutKeyPath);

            // The length is stored low byte first: bytes 0x2C and 0x01 give 44 + (1 << 8) = 300
            // characters.
            key_len = (short)(len[0] + (len[1] << 8));
            // On failure the error text is both put in err and returned, so callers tell success
            // from failure by err being empty, not by the return value.
            if (0 != ret)
            {
                err = "读取字符串长度错误。错误码：" + ret.ToString();
                return err;//读字符串长度.readstr:out_str
            }
            else
            {
                ret = m_yt88SoftKey.YReadString(ref strOutStr, read_begin + 2, key_len, Yt88Password, Yt88Password, m_deviceOutKeyPath);
            }
            if (0 != ret)
            {
                err = "读取字符串错误。错误码：" + ret.ToString();
                return err;/* 读字符串错误*/
            }
            else
            {
                // The EPROM holds the encoded form, which is decoded here before being returned.
                skey = CEncoder.Decode(strOutStr);
                LogHelper.WriteDebugLog(typeof(SoftDogHelper), "ReadYT88Dog() success!");
                return skey;
            }
        }

        public static bool WriteYT88Dog(string skey, out string err)
        {
            err = "";
            int ret;
            int unInHiInt2;
            string str_in;
            byte[] len = new byte[2];
            int write_begin = key_write_begin;
            // skey is written as given, with no encoding, while ReadYT88Dog decodes what it reads,
            // so the caller supplies text in the form CEncoder.Decode expects.
            str_in = skey;
            // Only the low 16 bits of lstrlenA's result are kept, split low byte first to match
            // how ReadYT88Dog rebuilds them.
            unInHiInt2 = SoftKeyYT88.lstrlenA(str_in);

            len[0] = (byte)(unInHiInt2 & 0xFF);
            len[1] = (byte)((unInHiInt2 >> 8) & 0xFF);
            //写内容
            ret = m_yt88SoftKey.YWriteString(str_in, write_begin + 2, Yt88Password, Yt88Password, m_deviceOutKeyPath);

            if (0 != ret)
            {
                Console.WriteLine("写入字符串错误。错误码：" + ret.ToString());
                err = "写入字符串错误。错误码：" + ret.ToString();
                return false;
            }

            // The length is written only after the text write succeeds, so a failed text write
            // leaves the old length prefix in place.
            ret = m_yt88SoftKey.YWriteEx(len, write_begin, 2, Yt88Password, Yt88Password, m_deviceOutKeyPath);
            if (0 != ret)
            {
                Console.WriteLine("写入字符串长度错误。错误码：" + ret.ToString());
                err = "写入字符串长度错误。错误码：" + ret.ToString();
                return false;
            }
            Console.WriteLine("写入字符串成功。写入的字符串的长度是：" + SoftKeyYT88.lstrlenA(str_in).ToString());
            // On success err carries a status message rather than being left empty.
            err = "秘钥生成成功";
            return true;
        }


        #region icankeyusb的操作
        /// <summary>
        /// 初始化驱动
        /// </summary>
        /// <param name="err">错误信息</param>
        /// <returns>初始化结果（成功 | 失败）</returns>
        public static bool InitUDrv(out string err)
        {
            LogHelper.WriteDebugLog(typeof(SoftDogHelper), "InitUDrv(...)");
            err = "";
            DateTime Curdate = DateTime.Now;
            bool blnShow = false;
            string strDeveloperPassword = "<DEVELOPER_PASSWORD>";//开发商密码
            string strUserPassword = "<USER_PASSWORD>";              //用户密码
            string strDrvID = "<DRIVER_ID>";            //驱动 ID
            string strSoftdogCode = "<SOFTDOG_CODE>";              //加密锁中存储的加密后字符串
            LogHelper.WriteDebugLog(typeof(SoftDogHelper), "InitUDrv(...), Curdate = " + Curdate.ToString());
            // Opens the driver with fixed credentials and the current time, with blnShow false; on
            // failure oPass supplies the error text.
            if (oPass.InitUDrv(ref strDeveloperPassword, ref strUserPassword, ref Curdate, ref blnShow, ref strDrvID, ref strSoftdogCode) == false)
            {
                err = oPass.Get_strErr;
                LogHelper.WriteDebugLog(typeof(SoftDogHelper), "InitUDrv(...), err = " + err);
                return false;//未找到加密锁
            }

            // ReadDog's return value is discarded and err is reassigned in both branches below, so
            // this read's outcome does not reach the caller.
            ReadDog(out err);
            string strDrvKeyNumber = oPass.Get_StrDrvKeyNumber;
            // An empty key number counts as failure even though InitUDrv above succeeded.
            if (strDrvKeyNumber == "")
            {
                err = oPass.Get_strErr + "DrvKeyNumber == null";
                return false;
            }
            else
            {
                // On success err carries the key number instead of an error.
                err = oPass.Get_StrDrvKeyNumber;
                return true;
            }
        }
        /// <summary>
        /// 读取加密锁中的值 
        /// </summary>
        /// <param name="err">错误信息</param>
        /// <returns>string 加密锁中的值</returns>
        public static string ReadDog(out string err)
        {
            LogHelper.WriteInfoLog(typeof(SoftDogHelper), "ReadDog()");
            string skey = "";
            err = "";
            bool blnShow = false;
            string strInputPassword = "";
            bool blnInputPassword = false;
            // Calls ReadKey with an empty password and both flags false; on failure the error text
            // is returned as well as placed in err.
            if (oPass.ReadKey(ref blnShow, ref strInputPassword, ref blnInputPassword) == false)
            {
                err = oPass.Get_strErr;
                LogHelper.WriteErrorLog(typeof(SoftDogHelper), "ReadDog() err = " + err, null);
                return err;
            }
            skey = oPass.Get_StrDrvSavedText;
            // The saved text is decoded before it is returned, so WriteDog's input has to be in
            // the encoded form.
            skey = CEncoder.Decode(skey);
            LogHelper.WriteDebugLog(typeof(SoftDogHelper), "ReadDog() success!");
            return skey;
        }
        /// <summary>
        /// 将值跟32位混淆的字符串对应的二进制流写入u盾中，方便读取
        /// </summary>
        /// <param name="skey">用户id或者其他加密锁识别码</param>
        /// <param name="err">错误信息</param>
        /// <returns></returns>
        public static bool WriteDog(string skey, out string err)
        {
            LogHelper.WriteInfoLog(typeof(SoftDogHelper), "WriteDog(...)");
            err = "";
            string strWriteText = skey;                     // 写入的文本
            string strWirteNumber = @"";                    // 写入序列号
            bool blnWriteShow = false;                      // 写入Key 是否显示写入提示
            // The password comes from oPass's current state rather than a constant.
            string strUseDiskWord = oPass.Get_StrCurUseDiskWord;//用户密码
            int nPrintCount = 1;                            // 印数
            int nCountRepeatEncryptPro = 0;                 // 重复加密次数
            int nCountValidLmt = 0;                         // 有效次数，如果为0则不减
            bool IsBackupActived = false;                    // 是否备份
            int nGroupNum = 0;                              // 组编号
            string strGroupPassword = "";                   // 分组密码

            string strSoftdogData = "";                     // 自定义软锁设置数据
            int nDrvKeyAlgType = 0;                         // DESX=0 AES=1DES=2
            bool IsEncryptIDorNewGenerateMachineId = false; // 是否加密机器硬件设备信息或者重新生成机器ID
            string ConfirmGMDQ = "";                        // 确认生成设备的签名
            string ConfirmHTGM = "";                        // 确认好通管密
            string ConfirmHTGMArithemtic = "";              // 确认好通管密的算法
            string ConfirmHTGMType = "";                    // 确认好通管密的类型
            string ConfirmWindowsUID = "";                  // 确认的计算机uid


            // Every argument is passed by ref as WriteKey's signature requires, so locals are used
            // even where values are fixed.
            if (oPass.WriteKey(ref strWriteText,
                                        ref strWirteNumber,
                                        ref blnWriteShow,
                                        ref strUseDiskWord,
                                        ref nPrintCount,
                                        ref nCountRepeatEncryptPro,
                                        ref nCountValidLmt,
                                        ref IsBackupActived,
                                        ref nGroupNum,
                                        ref strGroupPassword,
                                        ref nDrvKeyAlgType,
                                        ref IsEncryptIDorNewGenerateMachineId,
                                        ref ConfirmGMDQ,
                                        ref ConfirmHTGM,
                                        ref ConfirmHTGMArithemtic,
                                        ref ConfirmHTGMType,
                                        ref ConfirmWindowsUID) == false)
            {
                err = oPass.Get_strErr;
                LogHelper.WriteErrorLog(typeof(SoftDogHelper), "WriteDog(...) return: " + err, null);
                // Only the failure path logs; success returns true with err left empty.
                return false;
            }
            return true;
        }
        #endregion

        #endregion
    }
}
