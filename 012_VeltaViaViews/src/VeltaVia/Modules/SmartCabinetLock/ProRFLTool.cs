/*
 * Drives a USB card encoder through native proRFL.dll exports to read, write and erase guest door
 * cards. Thin static wrappers call the exports with the device byte fixed at 1 and turn a status
 * of 0 into true. Some of them also pause after the call. GetGuestDoorCardInfo reads the card as
 * text, cuts hex fields out of it, asks the DLL to decode the room number and departure time, and
 * returns both a log text in msg and the values in a DoorCardContentModel. MarkGuestDoorCard
 * formats dates and the room number as text bytes and writes a guest card through GuestCardInfo.
 * openDevice opens the port with the same device byte.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using VeltaVia.Modules.SmartDoorCardLock;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Modules.SmartCabinetLock
{
    /// <summary>
    /// Holds only static members and keeps no state of its own, so the order of calls depends on
    /// the encoder and the DLL alone.
    /// </summary>
    public class ProRFLTool
    {
        //获取动态链接库版本号
        [DllImport("proRFL.dll", SetLastError = true)]
        public static extern int GetDLLVersion(StringBuilder cardHexStr);

        //打开USB口 成功返回0 ,失败返回其他值 一般为非0的36
        [DllImport("proRFL.dll", SetLastError = true)]
        public static extern int initializeUSB(byte d12=1);

        //关闭USB口
        [DllImport("proRFL.dll", SetLastError = true)]
        public static extern void CloseUSB(byte d12);

        //蜂鸣器
        [DllImport("proRFL.dll", SetLastError = true)]
        public static extern int Buzzer(byte d12=1, byte t = 10);

        //客房卡
        [DllImport("proRFL.dll")]
        public static extern int GuestCard(byte d12, int dlsCoID,
                                                byte[] CardNo, byte dai,
                                                byte LLock, byte pdoors,
                                                byte[] BDate, byte[] EDate,
                                                byte[] LockNo,
                                                StringBuilder cardHexStr);
        //读卡
        [DllImport("proRFL.dll")]
        public static extern int ReadCard(byte d12, byte[] buffData);

        /** * 功  能: * 解析根据卡内数据解析客人房间号 
         * 参  数: * 
         * param dlsCoID_     医疗单位代码，保留参数 
         * param buffRead     卡片内容（32字节和64字节两种类型）
         * param GuestLockNo  客人入账房间 
         * 返回值: 
         * 1--写卡时生成的DLL和现有DLL不匹配； 
         * 2--卡片数据CRC校验码不正确； 
         * 3--卡片内容不是客房卡格式 
         * 0--正确 */
        [DllImport("proRFL.dll", EntryPoint = "GetGuestLockNoByCardDataStr")]
        private static extern int GetGuestLockNoByCardDataStr(int p0, StringBuilder p1, StringBuilder p2);

        //销卡
        [DllImport("proRFL.dll")]
        public static extern int CardErase(byte d12, int dlsCoID, StringBuilder cardHexStr);

        //获取客人离开时间
        [DllImport("proRFL.dll", EntryPoint = "GetGuestETimeByCardDataStr")]
        private static extern int GetGuestETimeByCardDataStr(int p0, StringBuilder p1, StringBuilder p2);


        ///<summary>
        //获取DLL版本号
        ///</summary>
        public static string GetDLLVersion()
        {
            StringBuilder cardHexStr = new StringBuilder("");
            // The builder's text is returned whatever status code this call gives.
            int result = GetDLLVersion(cardHexStr);
            return cardHexStr.ToString();
        }


        ///<summary>
        ///客人卡
        ///</summary>
        public static bool GuestCardInfo(int dlsCoID,
                                                byte[] CardNo, byte dai,
                                                byte LLock, byte pdoors,
                                                byte[] BDate, byte[] EDate,
                                                byte[] LockNo,
                                                StringBuilder sb)
        {
            bool isSucceed = false;
            try
            {
                // The device byte is 1 here, as in openDevice and every other wrapper.
                int result = GuestCard(1, dlsCoID, CardNo, dai, LLock, pdoors, BDate, EDate, LockNo, sb);
                // The 800 ms wait runs before the result is checked, so a failed write blocks the
                // caller just as long as a successful one.
                System.Threading.Thread.Sleep(800);
                if (result == 0)
                {
                    // Sounds a 50-unit beep only when the write returned 0.
                    Buzzer(1, 50);
                }
                if (result == 0)
                {
                    isSucceed = true;
                }
            }
            catch 
            {
                isSucceed = false;
            }

            return isSucceed;
        }

        ///<summary>
        ///读卡
        ///</summary>
        public static bool ReadCardInfo(StringBuilder s)
        {
            // Fixed 128-byte buffer for the card contents.
            byte[] btCanReceive = new byte[128];

            var res = ReadCard(1, btCanReceive);

            // GetString decodes all 128 bytes, so unused zero bytes at the end stay in the text as
            // NUL characters. The text is appended, so the builder should be empty for the field
            // offsets used later to line up.
            s.Append(Encoding.UTF8.GetString(btCanReceive));

            return res == 0;
        }


        ///<summary>
        ///注销卡：按酒店标识擦除发卡器上的门卡
        ///</summary>
        public static bool ScrapLockCard(int dlsCoID, StringBuilder cardHexStr)
        {
            // Same erase as CardEraseInfo but without the 800 ms wait, so it returns as soon as
            // the DLL does.
            return CardErase(1, dlsCoID, cardHexStr) == 0;
        }


        ///<summary>
        ///打开 usb
        ///</summary>
        public static bool openDevice()
        {
            int st = initializeUSB(1);
           
            // The 400 ms pause happens even when initialisation failed. True comes only from
            // status 0.
            System.Threading.Thread.Sleep(400);
            return st == 0;
        }


        ///<summary>
        /// 解析根据卡内数据解析客人房间号 
        ///</summary>
        public static int loadGuestLockNoByCardDataStr(int dlsCoID, StringBuilder cardHexStr, StringBuilder LockNo)
        {
            // Returns the DLL's raw code (0 to 3 per the export's comment) and leaves the room
            // number in LockNo.
            int i = GetGuestLockNoByCardDataStr(dlsCoID, cardHexStr, LockNo);
            return i;
        }


        ///<summary>
        ///销卡
        ///</summary>
        internal static bool CardEraseInfo(int dlsCoID, StringBuilder cardHexStr)
        {
            int result = CardErase(1,dlsCoID, cardHexStr);
            System.Threading.Thread.Sleep(800);
            return result == 0;
        }

        ///<summary>
        ///返回客人离开时间
        ///</summary>
        public static int LoadGuestETimeByCardDataStr(int dlsCoId, StringBuilder cardHexStr, StringBuilder ETime)
        {
            // Returns the raw DLL status. The departure time text is written into ETime.
            return GetGuestETimeByCardDataStr(dlsCoId, cardHexStr, ETime);
        }


        //análise de informação no cartão; guest card
        public static DoorCardContentModel GetGuestDoorCardInfo(out string msg)
        {
            // A failed read leaves the model at its defaults and only notes the failure in msg.
            // Any exception inside the try, such as a Substring past the end of the text or a
            // non-numeric hotel number, sets State to -1.
            msg = "";
            DoorCardContentModel doorCard = new DoorCardContentModel();
            StringBuilder result = new StringBuilder();

            try
            {
                result.Append("-----Ler as informações do cartão-----\r\n");

                StringBuilder cardHexStr = new StringBuilder("");

                // cardHexStr is fresh and empty, so the character offsets below count from the
                // start of the card text.
                bool Isok = ReadCardInfo(cardHexStr);

                result.Append(Isok == true ? "Ler com sucesso " : "Falha de leitura ");

                if (Isok)
                {
                    result.Append("\r\nInformações do cartão:" + cardHexStr.ToString());

                    result.Append("\r\n-------------प");

                    // The configured hotel code takes priority over the one derived from the card.
                    string hotelNo = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code);
                    doorCard.HotelNo = hotelNo;

                    // Only text whose first six characters are "000000" goes on to be parsed. Any
                    // other prefix is only logged.
                    string CardNo = cardHexStr.ToString().Substring(0, 6);
                    if (CardNo != "000000")
                    {
                        result.Append("cartão inválido" + CardNo);
                    }
                    else
                    {
                        // An all-zero card number at characters 24 to 31 ends parsing early. msg
                        // is set here because the assignment at the end is skipped on this return.
                        if (cardHexStr.ToString().Substring(24, 8) == "00000000")
                        {
                            result.Append("\r\n Tipo de cartão:cartão romm");

                            doorCard.Message = ("Tipo de cartão:cartão romm");

                            msg= (result.ToString());
                            if (!string.IsNullOrEmpty(hotelNo))
                            {
                                doorCard.HotelNo = hotelNo;
                            }

                            return doorCard;
                        }

                        if (string.IsNullOrEmpty(hotelNo))
                        {
                            // Hex characters 10 to 13 are reduced modulo 16384, then characters 8
                            // to 9 are added as the high part. For example, "01" and "4005" give
                            // 16389 % 16384 = 5, plus 1 × 65536, for 65541.
                            int SNo = (Convert.ToInt32(cardHexStr.ToString().Substring(10, 4), 16) % 16384);
                            SNo += Convert.ToInt32(cardHexStr.ToString().Substring(8, 2), 16) * 65536;
                            string HotelNo = Convert.ToString(SNo, 10);
                            doorCard.HotelNo = HotelNo;
                        }
                        else
                        {
                            doorCard.HotelNo = hotelNo;
                        }

                        //根据卡片内容解析客人卡号
                        result.Append("\r\nn° cartão:     " + cardHexStr.ToString().Substring(24, 8));
                        // The card number is the same 8-character slice that was tested for zeros
                        // above.
                        doorCard.CardNo = cardHexStr.ToString().Substring(24, 8);

                        StringBuilder LockNo = new StringBuilder("");
                        //根据卡内数据解析客人房间号
                        int iLockNo = loadGuestLockNoByCardDataStr(System.Convert.ToInt32(doorCard.HotelNo), cardHexStr, LockNo);

                        // Codes 1 to 3 only add a log line, and any other code adds nothing. In
                        // every case other than 0, LockNo on the model stays unset.
                        if (iLockNo == 0)
                        {
                            result.Append("\r\nNúmero do quarto:"+LockNo.ToString());
                            doorCard.LockNo = LockNo.ToString();
                        }
                        else if (iLockNo == 1)
                        {
                            result.Append("\r\nn° volte a criar(-1)");
                        }
                        else if (iLockNo == 2)
                        {
                            result.Append("\r\nÍndice CRC anormal（-2)");
                        }
                        else if (iLockNo == 3)
                        {
                            result.Append("\r\nO cartão não é um cartão de sala de hóspedes(-3)");
                        }


                        StringBuilder ETimeStr = new StringBuilder("");
                        // The departure time is logged and stored whatever code iETime holds. It
                        // is an empty string if the DLL wrote nothing.
                        int iETime = LoadGuestETimeByCardDataStr(System.Convert.ToInt32(doorCard.HotelNo), cardHexStr, ETimeStr);
                        result.Append("\r\n" + "hora da partida:" + ETimeStr.ToString());
                        doorCard.OutTimeStr = ETimeStr.ToString();
                    }

                    result.Append("\r\n--Fim da análise do cartão--");
                }
            }
            catch (Exception ex)
            {
                result.Append("\r\nLeitura de dados do cartão de controle");
                result.Append(ex.Message);

                // State -1 marks an exception. A plain read failure leaves State at its default.
                doorCard.State = -1;
                doorCard.Message = "Leitura de dados do cartão de controle";
            }

            // Overwrites msg with the whole log for every path except the early room-card return.
            msg = result.ToString();

            return doorCard;
        }

        /// <summary>
        /// 标记退房卡信息
        /// </summary>
        /// <param name="hotelNo">酒店编号</param>
        /// <param name="lockNo">房号</param>
        /// <param name="leaveTime">退房时间</param>
        /// <param name="antilock">是否反锁:true反，flase否</param>
        public static bool MarkGuestDoorCard(string hotelNo, string lockNoStr, DateTime leaveTime, bool antilock)
        {
            // Gives ten digits: two-digit year, month, day, hour and minute. They are passed as
            // their UTF-8 character bytes, not as binary values.
            string dateFormatStr = "yyMMddHHmm";
            StringBuilder sb = new StringBuilder(128);
            // The card's begin time is always the current local time, not a caller-supplied value.
            DateTime dtNow = DateTime.Now;
            byte[] bDate = Encoding.UTF8.GetBytes(dtNow.ToString(dateFormatStr));
            byte[] EDate = Encoding.UTF8.GetBytes(leaveTime.ToString(dateFormatStr));
            byte[] LockNo = Encoding.UTF8.GetBytes(lockNoStr);
            try
            {
                //卡号可设置为任意12位字符，0~9A~F
                if (string.IsNullOrEmpty(hotelNo))
                {
                    // Falls back to the configured hotel code when the caller passes none.
                    hotelNo = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code);
                }
                // Writes a card number of twelve '0' characters, dai 0, LLock 1 for antilock or 0
                // otherwise, and pdoors 1. A non-numeric hotelNo throws in ToInt32 before the
                // write is attempted.
                bool isSucceed = GuestCardInfo(System.Convert.ToInt32(hotelNo), Encoding.UTF8.GetBytes("000000000000"),
                                  System.Convert.ToByte(0), System.Convert.ToByte(antilock ? 1 : 0),
                                  System.Convert.ToByte(1), bDate, EDate, LockNo, sb);
                return isSucceed;
            }
            catch
            {
                // Conversion failures return false. Failures inside the native write are already
                // turned into false by GuestCardInfo.
                return false;
            }
        }

    }
}
