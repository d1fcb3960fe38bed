/*
 * Wraps a native card-reader library for door locks behind static methods that open the serial
 * port, read card identifiers, read and write door cards, and clear them. Port state is shared
 * through the static comPort and hasInitComPort fields. InitConmPort opens the port once, and
 * later calls return early until CloseComPort clears the flag. Most card methods call the native
 * code, turn its integer result into a model or a boolean, and on a nonzero result log the text
 * from GetReturnMsg. In those methods a result of 16 also writes a line to a separate file log.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using VeltaVia.Modules.SmartDoorCardLock;
using VeltaVia.Modules.LogManager;
using QuaviNex.Log;

namespace VeltaVia.Modules.SmartCabinetLock
{
   /// <summary>
   /// All members are static, so every caller in the process shares one port number and one
   /// open/closed flag.
   /// </summary>
   public class RFTemicDoorLockSDK
    {
        //重庆美新通智能锁
        [DllImport("LCRFRW_SDK.dll", CharSet = CharSet.None, SetLastError = true)]
        public static extern int mif_selecom(int usbflag,int port);

        /// <summary>
        /// Closes the port opened by mif_selecom. It is called both by CloseComPort and after a
        /// failed open in InitConmPort.
        /// </summary>
        [DllImport("LCRFRW_SDK.dll", CharSet = CharSet.None, SetLastError = true)]
        public static extern int mif_closecom();


        /// <summary>
        /// The two byte arrays are output buffers that the native code fills. No length is passed,
        /// so the caller fixes their size (10 bytes each in ReadCardInnerInfo).
        /// </summary>
        [DllImport("LCRFRW_SDK.dll", CharSet = CharSet.None, SetLastError = true)]
        public static extern int tem_readdoorcard_sdk(byte[] buffData, byte[] buffTime,int p_nLockAP);

        /// <summary>
        /// With CharSet.None the two strings are marshaled as ANSI text. Callers here pass a lock
        /// number and a date string of the form yyyy-MM-dd.
        /// </summary>
        [DllImport("LCRFRW_SDK.dll", CharSet = CharSet.None, SetLastError = true)]
        public static extern int tem_writedoorcard_sdk(string buffData, string buffTime, int xh, int sjdw, int sjlength, int gs, int p_nLockAP, int tfzd, bool fs);

        //读定时卡部分信息（te_doorcheck帧，长度为21字节）
        [DllImport("LCRFRW_SDK.dll", CharSet = CharSet.None, SetLastError = true)]
        public static extern int tem_readtimercard_sdk(byte[] buffData, byte[] buffTime, int p_nLockAP);

        //写定时卡(型：0-持续开门；锁使用：1-老卡去时钟，0-老卡恢复时间;读取要通过协议)
        [DllImport("LCRFRW_SDK.dll", CharSet = CharSet.None, SetLastError = true)]
        public static extern int tem_writetimercard_sdk(byte[] buffData, int xh, byte[] buffTime, int p_nLockAP);

        /// <summary>
        /// Fills a buffer whose size the caller chooses, with no length argument. ReadCardInfo
        /// passes 10 bytes and ReadLockNo passes 128.
        /// </summary>
        [DllImport("LCRFRW_SDK.dll", CharSet = CharSet.None, SetLastError = true)]
        public static extern int tem_readidcard_sdk(byte[] buffData);

        //写或读时钟卡 13参数
        [DllImport("LCRFRW_SDK.dll", CharSet = CharSet.None, SetLastError = true)]
        public static extern int tem_readdatetime13_sdk(byte[] p_SDT, byte[] p_Unit, byte[] p_Times, byte[] p_CheckOutHour, byte[] p_OpenInner, int p_nLockAP);

        /// <summary>
        /// Port number passed to mif_selecom. It is set by SetComPort or by a nonzero argument to
        /// InitConmPort, and it is kept when 0 is passed.
        /// </summary>
        private static int comPort;


        /// <summary>
        /// 设置编号
        /// </summary>
        /// <param name="port"></param>
        public static void SetComPort(int port)
        {
            // Only stores the number. A port that is already open is not reopened on the new
            // number until CloseComPort clears hasInitComPort.
            comPort = port;
        }

        /// <summary>
        /// 是否已打开串口
        /// </summary>
        public static bool hasInitComPort;


        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public static int InitConmPort(int comPort = 0)
        {
            int nRes = 0;
            // A zero argument keeps the stored port, so InitConmPort() reuses whatever SetComPort
            // set. For example, SetComPort(3) followed by InitConmPort() opens port 3.
            if (comPort != 0)
            {
                RFTemicDoorLockSDK.comPort = comPort;
            }
            // Once a port is open, further calls return 0 without touching the device, even if a
            // different port number was just stored.
            if (hasInitComPort)
            {
                nRes = 0;
                return nRes;
            }
            // The stored port number and the constant 9600 are passed as the two arguments. A
            // result of 0 is treated as success.
            nRes = mif_selecom(RFTemicDoorLockSDK.comPort, 9600);

            if (nRes != 0)
            {
                LogHelper.WriteInfoLog(typeof(RFTemicDoorLockSDK), "美新通门锁打开串口 端口号是"+ RFTemicDoorLockSDK.comPort.ToString()+"  返回的值"+ nRes.ToString());
                // On failure the port is closed again and hasInitComPort stays false, so the next
                // call retries the open.
                mif_closecom();
            }
            else
            {
                LogHelper.WriteInfoLog(typeof(RFTemicDoorLockSDK), "美新通门锁打开串口成功 端口号是" + RFTemicDoorLockSDK.comPort.ToString() + "  返回的值" + nRes.ToString());
                // This is the only place the flag is set, and only on a zero result.
                hasInitComPort = true;

            }
            return nRes;
        }


        /// <summary>
        /// 关闭连接的串口
        /// </summary>
        /// <returns></returns>
        public static int CloseComPort()
        {

                // Clears hasInitComPort so a later InitConmPort opens the port again.
                hasInitComPort = false;
                // The flag is cleared before the native close, so it reads false even when
                // mif_closecom returns nonzero.
                return mif_closecom();
           
        }




        /// <summary>
        /// This is the only card method that opens the port itself. It returns true only when both
        /// the open and the read return 0.
        /// </summary>
        public static bool ReadCardInfo(StringBuilder s)
        {
            int nRes = InitConmPort(comPort);
            if (nRes == 0)
            {
                byte[] cardNo = new byte[10];
                nRes = tem_readidcard_sdk(cardNo);
                // The 10 bytes are decoded as UTF-8 without trimming, so trailing zero bytes
                // become '\0' characters in s. The text is appended even when the read returns
                // nonzero.
                s.Append(Encoding.UTF8.GetString(cardNo));
            }
            else
            {
                // Only a failed port open reaches this branch. A failed card read is reported only
                // through the false return.
                var strMsg = GetReturnMsg(nRes);
                SystemLogger.InsertLoggerToSystem("示例公司", strMsg, 0);
            }
            return nRes == 0;
        }

        /// <summary>
        /// 读内部信息卡  可以读取房间卡的内部信息卡或者离线卡
        /// </summary>
        /// <param name="p_nLockAP"></param>
        /// <returns></returns>
        public static DoorCardContentModel ReadCardInnerDoor(int p_nLockAP)
        {
            // The model fields are filled only on a zero result. State carries the native code in
            // every case, so callers must check it.
            DoorCardContentModel model = new DoorCardContentModel();
            int nRes = 0;
            if (nRes == 0)
            {
                byte[] t0 = new byte[10];
                byte[] t1 = new byte[10];
                byte[] t2 = new byte[10];
                byte[] t3 = new byte[10];
                byte[] t4 = new byte[10];
                // Five 10-byte output buffers, one per value, filled in the same order as the
                // model fields assigned below.
                nRes = tem_readdatetime13_sdk(t0, t1, t2, t3, t4, p_nLockAP);
                if (nRes == 0)
                {
                    string t0Result = Encoding.UTF8.GetString(t0);
                    string t1Result = Encoding.UTF8.GetString(t1);
                    string t2Result = Encoding.UTF8.GetString(t2);
                    string t3Result = Encoding.UTF8.GetString(t3);
                    string t4Result = Encoding.UTF8.GetString(t4);
                    // int.Parse throws FormatException if a buffer does not decode to an integer,
                    // and nothing in this method catches it.
                    model.StartTime = int.Parse(t0Result);
                    model.TimeUnit = int.Parse(t1Result);
                    model.TimeLength = int.Parse(t2Result);
                    model.ReturnTime = int.Parse(t3Result);
                    model.ReLock = int.Parse(t4Result);
                    model.HotelNo = p_nLockAP.ToString(); //门锁机号就是每个酒店的区分标志
                }
                else
                {
                    var strMsg = GetReturnMsg(nRes);
                    SystemLogger.InsertLoggerToSystem("示例公司", strMsg, 0);

                }

                LogHelper.WriteInfoLog(typeof(RFTemicDoorLockSDK), "美新通门锁读取卡 P_nLockAP=" + p_nLockAP.ToString() + "   返回的值" + nRes.ToString());
                // Code 16 is also written to a separate file log under Main\SmartDoorCardLog\, in
                // addition to the info log above.
                if (nRes == 16)
                {
                    QuaviNex.Log.LogHelper.WriteLogToFile("美新通门锁读时钟卡 返回 16  未知错误 疑似COM口没打开", "Main\\SmartDoorCardLog\\");
                }
            }
            model.State = nRes;
            return model;
        }



        /// <summary>
        ///读内部信息卡  可以读取房间卡的内部信息卡或者离线卡
        /// </summary>
        /// <param name="p_nLockAP"></param>
        /// <returns></returns>
        public static DoorCardContentModel ReadCardInnerInfo(int p_nLockAP)
        {
            // Returns a model whose State is the native code. LockNo and LockLSH are set only when
            // that code is 0, and ClearDoorCard writes only when LockNo is non-empty.
            DoorCardContentModel model = new DoorCardContentModel();

            int nRes = 0;

            if (nRes == 0)
            {
                byte[] nSName = new byte[10];
                byte[] nCName = new byte[10];
                // Reads the lock number and the card serial into two 10-byte buffers; trailing zero
                // bytes are trimmed from the lock number and left in the serial.
                nRes = tem_readdoorcard_sdk(nSName, nCName, p_nLockAP);
                if (nRes == 0)
                {
                    string c1 = Encoding.UTF8.GetString(nSName).TrimEnd('\0');
                    string c2 = Encoding.UTF8.GetString(nCName);
                    //房间锁信息
                    model.LockNo = c1;
                    model.LockLSH = c2;  //第几张卡   
                }
                else
                {
                    var strMsg = GetReturnMsg(nRes);
                    SystemLogger.InsertLoggerToSystem("示例公司", strMsg, 0);
                }
                LogHelper.WriteInfoLog(typeof(RFTemicDoorLockSDK), "美新通门锁读取卡 P_nLockAP=" + p_nLockAP.ToString() + "   返回的值" + nRes.ToString());
                if (nRes == 16)
                {
                    QuaviNex.Log.LogHelper.WriteLogToFile("美新通门锁读时钟卡 返回 16  未知错误 疑似COM口没打开", "Main\\SmartDoorCardLog\\");
                }
            }
            model.State = nRes;

            return model;
        }


        /// <summary>
        /// Returns true only when the native write returns 0. Failures are logged, not thrown.
        /// </summary>
        public static bool WriteLockCard(string lockNo, int xh, int sjdw, int sjlength, int p_nLockAP, int tfzd, bool fs)  //注意这里的第一个参数都是锁体编号  从TCard里面取出来
        {
            bool res = false;
            int nRes = 0;
            if (nRes == 0)
            {
                // The date sent to the card is today's local date in yyyy-MM-dd form.
                string s1 = DateTime.Now.ToString("yyyy-MM-dd");

                // The gs argument is fixed at 0, and the other arguments pass through unchanged
                // from the caller.
                nRes = tem_writedoorcard_sdk(lockNo, s1, xh, sjdw, sjlength, 0, p_nLockAP, tfzd, fs);
                if (nRes == 0)
                {
                    res = true;
                }
                else
                {
                    var strMsg = GetReturnMsg(nRes);
                    SystemLogger.InsertLoggerToSystem("示例公司", strMsg, 0);
                }

                LogHelper.WriteInfoLog(typeof(RFTemicDoorLockSDK), "美新通门锁写卡  LockNO=" + lockNo + "  S1=" + s1 + "  XH=" + xh.ToString() + "SJDW" + sjdw.ToString() + "  sjlength=" + sjlength.ToString() + "  p_nLockAP=" + p_nLockAP.ToString() + " 返回的值" + nRes.ToString());
                if (nRes == 16)
                {
                    QuaviNex.Log.LogHelper.WriteLogToFile("美新通门锁读时钟卡 返回 16  未知错误 疑似COM口没打开", "Main\\SmartDoorCardLog\\");
                }
            }
            return res;
        }



        /// <summary>
        /// 读取锁体编号
        /// </summary>
        /// <returns></returns>
        public static String ReadLockNo()
        {
            // Stays empty unless the native read returns 0.
            string res = "";
            int nRes = 0;
            if (nRes == 0)
            {
                // This uses a 128-byte buffer for the same native read that ReadCardInfo gives 10
                // bytes; unused trailing zero bytes are trimmed from the returned string.
                byte[] nOutput = new byte[128];
                nRes = tem_readidcard_sdk(nOutput);
                if (nRes == 0)
                {
                    res = Encoding.UTF8.GetString(nOutput).TrimEnd('\0');
                }
                else
                {
                    var strMsg = GetReturnMsg(nRes);
                    SystemLogger.InsertLoggerToSystem("示例公司", strMsg, 0);
                }
                // This line logs every result, including success.
                LogHelper.WriteInfoLog(typeof(RFTemicDoorLockSDK), "美新通门锁读锁编号 返回的值" + nRes.ToString());
                if (nRes == 16)
                {
                    QuaviNex.Log.LogHelper.WriteLogToFile("美新通门锁读时钟卡 返回 16  未知错误 疑似COM口没打开", "Main\\SmartDoorCardLog\\");
                }
            }


            return res;
        }


        /// <summary>
        /// 清除门锁卡
        /// </summary>
        /// <returns></returns>
        public static bool ClearDoorCard(int p_nLockAP)
        {
            // Returns false without writing when the card read yields no lock number. On that path
            // the only logging is what ReadCardInnerInfo already did.
            bool res = false;

            int nRes = 0;
            if (nRes == 0)
            {
                // The card is read first because its lock number is the first argument of the
                // clearing write.
                DoorCardContentModel lockInfo = ReadCardInnerInfo(p_nLockAP);
                if (lockInfo != null && !string.IsNullOrEmpty(lockInfo.LockNo))
                {
                    if (!string.IsNullOrEmpty(lockInfo.LockNo))
                    {
                        string s1 = DateTime.Now.ToString("yyyy-MM-dd");
                        // Writes the card back with its own lock number, today's date, and the
                        // fixed arguments 0, 0, 1, 0, 13 and false, in place of the
                        // caller-supplied values WriteLockCard uses.
                        nRes = tem_writedoorcard_sdk(lockInfo.LockNo, s1, 0, 0, 1, 0, p_nLockAP, 13, false);

                        if (nRes == 0)
                        {
                            res = true;
                        }
                        else
                        {
                            var strMsg = GetReturnMsg(nRes);
                            SystemLogger.InsertLoggerToSystem("示例公司", strMsg, 0);

                        }
                        LogHelper.WriteInfoLog(typeof(RFTemicDoorLockSDK), "美新通门锁清卡 返回的值" + nRes.ToString());
                        if (nRes == 16)
                        {
                            QuaviNex.Log.LogHelper.WriteLogToFile("美新通门锁读时钟卡 返回 16  未知错误 疑似COM口没打开", "Main\\SmartDoorCardLog\\");
                        }
                    }
                }
            }

            return res;
        }


        /// <summary>
        /// 返回的结果
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static string GetReturnMsg(int e)
        {
            // Maps native result codes to Chinese messages. Code 0 and any code not listed (for
            // example 6 or 257) give an empty string, and callers still pass that string to
            // SystemLogger.
            string strMsg = "";
            if (e == 0)
            {
            }
            else if (e == 1)
            {
                strMsg = "指示无法打开串口";
            }
            else if (e == 2)
            {
                strMsg = "指示无法关闭串口";
            }
            else if (e == 3)
            {
                strMsg = "复位错或失效";
            }
            else if (e == 4)
            {
                strMsg = "设置波特率错或失效";
            }
            else if (e == 5)
            {
                strMsg = "未配置";
            }
            else if (e == 16)
            {
                strMsg = "通讯错误";
            }
            else if (e == 17)
            {
                strMsg = "程序运行环境错误";
            }
            else if (e == 18)
            {
                strMsg = "没有命令成功操作";
            }
            else if (e == 19)
            {
                strMsg = "门锁错，读时钟卡住取放不到位，锁体编号不匹配";
            }
            else if (e == 20)
            {
                strMsg = "超时，未按指定时间插入时钟卡";
            }
            else if (e == 128)
            {
                strMsg = "（读门锁卡）无卡/门锁卡对于锁体编号不匹配";
            }
            else if (e == 129)
            {
                strMsg = "操作卡密码错或卡失效";
            }
            else if (e == 130)
            {
                strMsg = "卡片已经过期";
            }
            else if (e == 131)
            {
                strMsg = "时钟卡设置年月日错";
            }
            else if (e == 132)
            {
                strMsg = "时钟卡设置时分秒错";
            }
            else if (e == 133)
            {
                strMsg = "卡中有效年内过期时间超过缺省时间，应小于255";
            }
            else if (e == 134)
            {
                strMsg = "卡中超级密码错误";
            }
            else if (e == 135)
            {
                strMsg = "读门锁卡信息失败";
            }
            else if (e == 256)
            {
                strMsg = "此前进入开锁状态";
            }
            return strMsg;
        }
    }
}
