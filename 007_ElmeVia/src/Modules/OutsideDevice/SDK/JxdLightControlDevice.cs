/*
 * Builds byte frames for a networked light and voice controller and sends each one to a given IP
 * address. Each public control or play method writes a text command from the device number, a
 * switch number and a state or value list. It hands that text, with the parsed device number, to
 * one of three frame builders, which scan it back into fixed-position bytes ending in a summed
 * checksum. SendToDevice checks that the address is reachable before passing the frame to
 * SocketHelper, and callers log only when it returns 0 or more. For speech, GetSoundChar and
 * GetSoundNoTipChar look up every substring of the input in the shared CurrentSoundDic, which
 * InitSoundDicData fills on first use, and build a list of numeric sound ids.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using QuaviNex.Log;
using ElmeVia.Common;

namespace ElmeVia.Modules.OutsideDevice.SDK
{

    /// <summary>
    /// 交信达灯光设备开关
    /// </summary>
    public class JxdLightControlDevice
    {
        /// <summary>
        /// Shared, public table from text fragments to sound id strings. It stays empty until
        /// GetSoundChar or GetSoundNoTipChar finds it with no entries and calls InitSoundDicData.
        /// Values that do not parse to a positive number are ignored by those lookups.
        /// </summary>
        public static Dictionary<string, string> CurrentSoundDic = new Dictionary<string, string>();

        private static Socket clientSocket = null;

        #region 开关灯光设备

        /// <summary>
        /// 控制灯光设备开关
        /// </summary>
        /// <param name="ip">IP地址</param>
        /// <param name="deviceNo">设备号</param>
        /// <param name="switchNo">开关号</param>
        /// <param name="openLight">true 开,false,关</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ControlLightDevice(string ip, string deviceNo, string switchNo, bool openLight)
        {
            int result;
            string open;
            StringBuilder sb;
            int switchIndex;
            string log;
            string content;
            int m_deviceNo;
            byte[] sendData;

            result = 0;
            open = "";
            sb = new StringBuilder();
            // Device part of the command text; every command in this class opens with it.
            // BuildSwitchFrame later finds the switch groups by scanning for delimiter bytes, so
            // the layout of these pieces must keep matching that scan.
            sb.Append(GetText(69426) + deviceNo + GetText(69438));
            // int.Parse throws FormatException or OverflowException for a non-numeric switchNo;
            // this happens before any send and is not caught here.
            switchIndex = int.Parse(switchNo);
            // Numbers below 10 get the GetText(9648) text in front, while 10 and above are used as
            // they are; BuildSwitchFrame reads each switch number back from two digit bytes.
            if (switchIndex < 10)
            {
                open = GetText(9648) + switchIndex.ToString();
            }
            else
            {
                open = switchIndex.ToString();
            }

            // The state text is chosen by openLight. BuildSwitchFrame copies the fourth byte of
            // each five-byte group into the frame unchanged.
            if (openLight)
            {
                log = GetText(1842);
            }
            else
            {
                log = GetText(9648);
            }
            sb.Append(string.Concat(GetText(69444), open, GetText(69454), log, GetText(69438)));
            content = sb.ToString();

            // A non-numeric deviceNo leaves m_deviceNo at 0, so the frame is addressed to device 0
            // while the text and the log still carry the original string.
            int.TryParse(deviceNo, out m_deviceNo);
            sendData = BuildSwitchFrame(m_deviceNo, content);

            // SendToDevice returns 0 once the frame is handed to the socket, and -1 when the
            // address is unreachable or sending threw; only the first case is logged.
            result = JxdLightControlDevice.SendToDevice(ip, deviceNo, sendData);
            if (result >= 0)
            {
                LogHelper.WriteInfoLog(typeof(JxdLightControlDevice), GetText(69460) + deviceNo + GetText(69532) + content);
            }
            return result;
        }


        /// <summary>
        /// 灯光整设备开关
        /// </summary>
        /// <param name="ip">IP地址</param>
        /// <param name="deviceNo">设备号</param>
        /// <param name="openLight">true 开,false,关</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ControlLightStateDevice(string ip, string deviceNo, bool openLight)
        {
            int result;
            string content;
            StringBuilder sb;
            StringBuilder control;
            int m_deviceNo;
            byte[] sendData;

            result = 0;
            control = new StringBuilder();
            sb = new StringBuilder();
            sb.Append(GetText(69426) + deviceNo + GetText(69438));
            sb.Append(GetText(69444) + control.ToString());
            content = sb.ToString();

            // As in the other methods, a non-numeric deviceNo becomes device 0 in the frame.
            int.TryParse(deviceNo, out m_deviceNo);

            sendData = BuildSwitchFrame(m_deviceNo, content);
            result = JxdLightControlDevice.SendToDevice(ip, deviceNo, sendData);
            if (result >= 0)
            {
                LogHelper.WriteInfoLog(typeof(JxdLightControlDevice), GetText(69460) + deviceNo + GetText(69532) + content);
            }
            return result;
        }


        /// <summary>
        /// 灯光全部开关
        /// </summary>
        /// <param name="ip">IP地址</param>
        /// <param name="deviceNo">设备号</param>
        /// <param name="openLight">true 开,false,关</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ControlAllLightDevice(string ip, string deviceNo, bool openLight)
        {
            int result;
            StringBuilder sb;
            int m_deviceNo;
            byte[] sendData;
            StringBuilder control;
            int switchIndex;
            string switchStr;
            string log;
            string content;

            result = 0;
            control = new StringBuilder();
            sb = new StringBuilder();
            sb.Append(GetText(69426) + deviceNo + GetText(69438));

            // The do-while runs for switches 1 through 32, so every switch gets an entry with the
            // same state; switches 1 to 9 get the same prefix as in ControlLightDevice.
            switchIndex = 1;

            do
            {
                if (switchIndex < 10)
                {
                    switchStr = GetText(9648) + switchIndex.ToString();
                }
                else
                {
                    switchStr = switchIndex.ToString();
                }
                if (openLight)
                {
                    log = GetText(1842);
                }
                else
                {
                    log = GetText(9648);
                }

                control.Append(string.Concat(switchStr, GetText(69454), log, GetText(69438)));
                switchIndex += 1;

            } while (switchIndex <= 32);

            // All 32 entries go into one command. If each entry fills the five bytes
            // BuildSwitchFrame steps over, the frame has 6 header bytes and 64 pair bytes, then a
            // checksum, 42 and a zero, well inside its 1024-byte buffer.
            sb.Append(GetText(69444) + control.ToString());
            content = sb.ToString();

            int.TryParse(deviceNo, out m_deviceNo);
            sendData = BuildSwitchFrame(m_deviceNo, content);
            result = JxdLightControlDevice.SendToDevice(ip, deviceNo, sendData);
            if (result >= 0)
            {
                LogHelper.WriteInfoLog(typeof(JxdLightControlDevice), GetText(69460) + deviceNo + GetText(69532) + content);
            }
            return result;
        }

        /// <summary>
        /// 配置灯光设备网络参数
        /// </summary>
        /// <param name="ip">IP地址</param>
        /// <param name="deviceNo">设备号</param>
        /// <param name="paramString">网络参数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ConfigLightDeviceNetworkParams(string ip, string deviceNo, string paramString)
        {
            int result = 0;
            byte[] sendData;
            int m_deviceNo;

            // paramString skips the text building used by the switch methods and goes straight
            // into the frame as its payload bytes.
            int.TryParse(deviceNo, out m_deviceNo);

            sendData = BuildNetworkParamFrame(m_deviceNo, paramString);
            result = JxdLightControlDevice.SendToDevice(ip, deviceNo, sendData);

            if (result >= 0)
            {
                LogHelper.WriteInfoLog(typeof(JxdLightControlDevice), GetText(69460) + deviceNo + GetText(69532) + paramString);
            }
            return result;
        }

        #endregion 开关灯光设备

        #region 播放语音

        /// <summary>
        /// 设置语音设备
        /// </summary>
        /// <param name="ip">设备IP地址</param>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="switchNo">开关编号</param>
        /// <param name="playContent">播放内容</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int PlayLightDevice(string ip,string deviceNo, string switchNo, string playContent) {
            var result = -1;
            string open;
            StringBuilder sb;
            int switchIndex;
            string message;
            int m_deviceNo;
            byte[] sendData;
            var content = playContent;
            // content becomes the sound id list from GetSoundChar, and any commas at either end
            // are then cut off. A null playContent throws inside GetSoundChar before anything is
            // sent.
            content = GetSoundChar(content);
            if (!string.IsNullOrEmpty(content))
            {
                content = content.Trim(',');
            }

            open = "";
            sb = new StringBuilder();
            sb.Append(GetText(69426) + deviceNo + GetText(69438));
            // "0" maps straight to 0; any other value goes through int.Parse and throws if it is
            // not a number.
            switchIndex = switchNo == "0" ? 0:int.Parse(switchNo);

            if (switchIndex < 10)
            {
                open = GetText(9648) + switchIndex.ToString();
            }
            else
            {
                open = switchIndex.ToString();
            }

            // Voice command text: the GetText(69558) text, the padded switch number, the
            // GetText(69568) text, then the id list. BuildVoiceFrame parses this text back into
            // bytes.
            sb.Append(string.Concat(GetText(69558), open, GetText(69568), content));
            message = sb.ToString();

            int.TryParse(deviceNo, out m_deviceNo);
            sendData = BuildVoiceFrame(m_deviceNo, message);
            result = JxdLightControlDevice.SendToDevice(ip, deviceNo, sendData);
            if (result >= 0)
            {
                LogHelper.WriteInfoLog(typeof(JxdLightControlDevice), GetText(69460) + deviceNo + GetText(69532) + message);
            }

            return result;
        }

        /// <summary>
        /// 按语音序号设置语音设备
        /// </summary>
        /// <param name="ip">设备IP地址</param>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="switchNo">开关编号</param>
        /// <param name="playContent">播放内容</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int PlayLightDeviceVoiceNum(string ip, string deviceNo, string switchNo, string playContent)
        {
            var result = -1;
            string open;
            StringBuilder sb;
            int switchIndex;
            string message;
            int m_deviceNo;
            byte[] sendData;
            // playContent is used as given, with no GetSoundChar mapping, so the caller supplies
            // the number list directly. BuildVoiceFrame turns each comma- or space-separated value
            // into one byte.
            string content = playContent;

            open = "";
            sb = new StringBuilder();
            sb.Append(GetText(69426) + deviceNo + GetText(69438));
            switchIndex = switchNo == "0" ? 0 : int.Parse(switchNo);
            if (switchIndex < 10)
            {
                open = GetText(9648) + switchIndex.ToString();
            }
            else
            {
                open = switchIndex.ToString();
            }

            // Differs from PlayLightDevice only in the text between the switch number and the
            // content: GetText(69582) instead of GetText(69568).
            sb.Append(string.Concat(GetText(69558), open, GetText(69582), content));
            message = sb.ToString();
            int.TryParse(deviceNo, out m_deviceNo);
            sendData = BuildVoiceFrame(m_deviceNo, message);
            result = JxdLightControlDevice.SendToDevice(ip, deviceNo, sendData);
            if (result >= 0)
            {
                LogHelper.WriteInfoLog(typeof(JxdLightControlDevice), GetText(69460) + deviceNo + GetText(69532) + message);
            }

            return result;
        }

        #endregion 播放语音

        #region Socket

        /// <summary>
        /// 发送数据到设备
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int SendToDevice(object ip, object deviceNo, object sendData)
        {
            int result;
            result = 0;
            try
            {
                // Reachability is checked first, so an unreachable address returns -1 without
                // calling SocketHelper at all.
                if (WinodwsIPUtils.GetIPConnectionState((string)ip) == false)
                {
                    return -1;
                }

                // InitSocket is called with the target address on every send, before SendData. Any
                // exception from either call is caught and reported only as -1.
                SocketHelper.InitSocket((string)ip);
                SocketHelper.SendData((byte[])sendData);
            }
            catch
            {
                result = -1;

            }
            return result;
        }


        #endregion Socket

        #region 发送报文

        /// <summary>
        /// 灯光开关报文
        /// </summary>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="content">开关参数,C# string 数据格式</param>
        /// <returns>byte[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] BuildSwitchFrame(int deviceNo, object content)
        {
            // Frame layout: byte 0 is 36, bytes 1–2 are the device number big-endian, byte 3 is
            // 48, byte 4 is 0, byte 5 is a length, and two bytes per switch follow from byte 6.
            // Then come a checksum, 42 and a zero. Example: deviceNo 300 gives 1 and 44 in bytes 1
            // and 2; a device number above 65535 loses its high bits.
            byte[] frame = new byte[1024];
            byte[] data = Encoding.Default.GetBytes((string)content);
            int length = data.Length;
            int pos = 0;
            int index;
            long checksum = 0L;

            // The scan skips to the first byte 58 (':' in ASCII), stepping two bytes over any byte
            // above 128 as the lead of a double-byte character. It then finds the next byte 59
            // (';') and moves six bytes past it. If either delimiter is missing, the index runs
            // past the array and throws IndexOutOfRangeException.
            while (data[pos] != 58)
            {
                if (data[pos] > 128)
                {
                    pos += 2;
                }
                else
                {
                    pos++;
                }
            }
            pos++;
            while (data[pos] != 59)
            {
                pos++;
            }
            pos++;
            pos += 5;

            frame[0] = 36;
            frame[1] = (byte)(deviceNo / 256);
            frame[2] = (byte)(deviceNo % 256);
            frame[3] = 48;
            frame[4] = 0;
            index = 6;
            // Reads five-byte groups: the fourth byte is copied first, then the first two bytes
            // are combined as decimal digits (digits '1','2' give 12). The loop stops when fewer
            // than four bytes remain, so a last group may lack its fifth byte.
            while (pos + 3 < length)
            {
                frame[index] = data[pos + 3];
                frame[index + 1] = (byte)((data[pos] - 48) * 10 + data[pos + 1] - 48);
                index += 2;
                pos += 5;
            }
            // Length byte is the header and pair bytes plus two; for example, three groups make
            // index 12 and this byte 14.
            frame[5] = (byte)(index + 2);

            // Checksum is the sum of every byte before it, modulo 256; bytes summing to 300 give
            // 44.
            for (int i = 0; i < index; i++)
            {
                checksum += frame[i];
            }
            frame[index] = (byte)(checksum % 256);
            // The returned array is the whole 1024-byte buffer; bytes after this zero stay zero.
            frame[index + 1] = 42;
            frame[index + 2] = 0;
            return frame;
        }

        /// <summary>
        /// 网络参数报文
        /// </summary>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="paramString">网络参数,C# string 数据格式</param>
        /// <returns>byte[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] BuildNetworkParamFrame(int deviceNo, object paramString)
        {
            byte[] frame = new byte[1024];
            // Command word written big-endian: 24864 gives 97 in byte 5 and 32 in byte 6.
            int command = 24864;
            byte[] data = Encoding.Default.GetBytes((string)paramString);
            int length = data.Length;
            byte checksum;
            int i;

            frame[0] = 36;
            frame[1] = (byte)(deviceNo / 256);
            frame[2] = (byte)(deviceNo % 256);
            frame[3] = 1;
            // checksum is a byte, so each addition wraps modulo 256; it covers bytes 0 to 6 and
            // every payload byte. Example: deviceNo 5 starts it at 36+0+5+1 = 42.
            checksum = (byte)(36 + deviceNo / 256 + deviceNo % 256 + 1);
            // Byte 4 is the payload length plus the two command bytes. A payload over 253 bytes
            // wraps this value, and one over 1014 bytes runs past the buffer and throws
            // IndexOutOfRangeException.
            frame[4] = (byte)(length + 2);
            checksum += (byte)(length + 2);
            frame[5] = (byte)(command / 256);
            checksum += (byte)(command / 256);
            frame[6] = (byte)(command % 256);
            checksum += (byte)(command % 256);

            for (i = 0; i < length; i++)
            {
                frame[7 + i] = data[i];
                checksum += data[i];
            }

            // After the payload come the checksum, 42 and command/256/256, which is 0 for 24864.
            frame[7 + i] = checksum;
            frame[8 + i] = 42;
            frame[9 + i] = (byte)(command / 256 / 256);

            return frame;
        }

        /// <summary>
        /// 语音播放报文
        /// </summary>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="content">播放参数,C# string 数据格式</param>
        /// <returns>byte[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] BuildVoiceFrame(int deviceNo, object content)
        {
            byte[] frame = new byte[1024];
            byte[] data = Encoding.Default.GetBytes((string)content);
            int length = data.Length;
            int pos = 0;
            int count = 0;
            int checksum = 0;

            // Same delimiter scan as BuildSwitchFrame, also ending six bytes past the byte 59.
            while (data[pos] != 58)
            {
                if (data[pos] > 128)
                {
                    pos += 2;
                }
                else
                {
                    pos++;
                }
            }
            pos++;
            while (data[pos] != 59)
            {
                pos++;
            }
            pos++;
            pos += 5;

            frame[0] = 36;
            frame[1] = (byte)(deviceNo / 256);
            frame[2] = (byte)(deviceNo % 256);
            // Byte 3 is 47 here, against 48 in switch frames. Bytes 6 and 7 are two two-digit
            // numbers read at pos and pos+3; digits '0','3' and '1','2' give 3 and 12.
            frame[3] = 47;
            frame[6] = (byte)((data[pos] - 48) * 10 + data[pos + 1] - 48);
            frame[7] = (byte)((data[pos + 3] - 48) * 10 + data[pos + 4] - 48);
            // Skips the two fields and the byte after them. The rest is read as decimal numbers
            // separated by byte 44 or 32 (comma or space).
            pos += 6;

            // Each value builds up digit by digit in one byte, so values above 255 wrap: "300"
            // becomes 44. Example: "3,15" gives 3 and 15 in bytes 8 and 9, and count 2. Two
            // separators in a row yield a zero entry.
            while (pos < length)
            {
                frame[8 + count] = 0;
                while (pos < length && data[pos] != 44 && data[pos] != 32)
                {
                    frame[8 + count] = (byte)(frame[8 + count] * 10 + data[pos] - 48);
                    pos++;
                }
                pos++;
                count++;
            }

            frame[4] = 0;
            // Byte 5 is the value count plus 10, for example 12 for two values; byte 4 stays zero.
            frame[5] = (byte)(10 + count);
            // Checksum sums bytes 0 to 7+count modulo 256. It is stored right after the values and
            // followed by 42 and a zero.
            for (int i = 0; i < 8 + count; i++)
            {
                checksum += frame[i];
            }
            frame[8 + count] = (byte)(checksum % 256);
            frame[9 + count] = 42;
            frame[10 + count] = 0;
            return frame;
        }

        #endregion 发送报文

        #region 播放语音助手

        /// <summary>
        /// 初始化语音序号字典
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitSoundDicData()
        {
            // Add throws ArgumentException on a key already present, so this must run only on an
            // empty table; GetSoundChar and GetSoundNoTipChar call it only when Count is 0.
            // Several values also appear as keys on other lines, but lookups take one step and
            // follow no chain.
            CurrentSoundDic.Add(GetText(69594), GetText(1842));
            CurrentSoundDic.Add(GetText(69600), GetText(1848));
            CurrentSoundDic.Add(GetText(69606), GetText(5620));
            CurrentSoundDic.Add(GetText(69612), GetText(23708));
            CurrentSoundDic.Add(GetText(69618), GetText(27454));
            CurrentSoundDic.Add(GetText(69624), GetText(24520));
            CurrentSoundDic.Add(GetText(69630), GetText(24526));
            CurrentSoundDic.Add(GetText(69636), GetText(24532));
            CurrentSoundDic.Add(GetText(69642), GetText(69648));
            CurrentSoundDic.Add(GetText(69654), GetText(69660));
            CurrentSoundDic.Add(GetText(9648), GetText(1842));
            CurrentSoundDic.Add(GetText(1842), GetText(1848));
            CurrentSoundDic.Add(GetText(1848), GetText(5620));
            CurrentSoundDic.Add(GetText(5620), GetText(23708));
            CurrentSoundDic.Add(GetText(23708), GetText(27454));
            CurrentSoundDic.Add(GetText(27454), GetText(24520));
            CurrentSoundDic.Add(GetText(24520), GetText(24526));
            CurrentSoundDic.Add(GetText(24526), GetText(24532));
            CurrentSoundDic.Add(GetText(24532), GetText(69648));
            CurrentSoundDic.Add(GetText(69648), GetText(69660));
            CurrentSoundDic.Add(GetText(69668), GetText(69676));
            CurrentSoundDic.Add(GetText(69684), GetText(28020));
            CurrentSoundDic.Add(GetText(69692), GetText(69700));
            CurrentSoundDic.Add(GetText(69708), GetText(69718));
            CurrentSoundDic.Add(GetText(69726), GetText(69738));
            CurrentSoundDic.Add(GetText(17106), GetText(69746));
            CurrentSoundDic.Add(GetText(14914), GetText(69754));
            CurrentSoundDic.Add(GetText(69762), GetText(28028));
            CurrentSoundDic.Add(GetText(69774), GetText(69782));
            CurrentSoundDic.Add(GetText(51324), GetText(27460));
            CurrentSoundDic.Add(GetText(69790), GetText(69798));
            CurrentSoundDic.Add(GetText(69806), GetText(69816));
            CurrentSoundDic.Add(GetText(69824), GetText(69832));
            CurrentSoundDic.Add(GetText(69840), GetText(69848));
            CurrentSoundDic.Add(GetText(69856), GetText(69862));
            CurrentSoundDic.Add(GetText(69870), GetText(69876));
            CurrentSoundDic.Add(GetText(69884), GetText(69890));
            CurrentSoundDic.Add(GetText(69898), GetText(69904));
            CurrentSoundDic.Add(GetText(69912), GetText(69920));
            CurrentSoundDic.Add(GetText(69928), GetText(27468));
            CurrentSoundDic.Add(GetText(69936), GetText(69944));
            CurrentSoundDic.Add(GetText(69952), GetText(69962));
            CurrentSoundDic.Add(GetText(69970), GetText(69978));
            CurrentSoundDic.Add(GetText(69986), GetText(69994));
            CurrentSoundDic.Add(GetText(70002), GetText(70010));
            CurrentSoundDic.Add(GetText(70018), GetText(27392));
            CurrentSoundDic.Add(GetText(70026), GetText(70034));
            CurrentSoundDic.Add(GetText(70042), GetText(70050));
            CurrentSoundDic.Add(GetText(70058), GetText(70066));
            CurrentSoundDic.Add(GetText(70074), GetText(70082));
            CurrentSoundDic.Add(GetText(70090), GetText(70098));
            CurrentSoundDic.Add(GetText(70106), GetText(70118));
            CurrentSoundDic.Add(GetText(70126), GetText(70136));
            CurrentSoundDic.Add(GetText(70144), GetText(17308));
            CurrentSoundDic.Add(GetText(70154), GetText(70164));
            CurrentSoundDic.Add(GetText(70172), GetText(70182));
            CurrentSoundDic.Add(GetText(70190), GetText(70198));
            CurrentSoundDic.Add(GetText(70206), GetText(70214));
            CurrentSoundDic.Add(GetText(70222), GetText(70232));
            CurrentSoundDic.Add(GetText(70240), GetText(27364));
            CurrentSoundDic.Add(GetText(70248), GetText(70258));
            CurrentSoundDic.Add(GetText(70266), GetText(70274));
            CurrentSoundDic.Add(GetText(70282), GetText(70290));
            CurrentSoundDic.Add(GetText(70298), GetText(70308));
            CurrentSoundDic.Add(GetText(70316), GetText(70328));
            CurrentSoundDic.Add(GetText(70336), GetText(70342));
            CurrentSoundDic.Add(GetText(70350), GetText(70360));
            CurrentSoundDic.Add(GetText(70368), GetText(70374));
            CurrentSoundDic.Add(GetText(4940), GetText(70382));
            CurrentSoundDic.Add(GetText(70390), GetText(27486));
            CurrentSoundDic.Add(GetText(70400), GetText(70408));
            CurrentSoundDic.Add(GetText(70416), GetText(70424));
            CurrentSoundDic.Add(GetText(70432), GetText(70440));
            CurrentSoundDic.Add(GetText(70448), GetText(70456));
            CurrentSoundDic.Add(GetText(70464), GetText(70472));
            CurrentSoundDic.Add(GetText(70480), GetText(70488));
            CurrentSoundDic.Add(GetText(70496), GetText(70504));
            CurrentSoundDic.Add(GetText(70512), GetText(70520));
            CurrentSoundDic.Add(GetText(70528), GetText(70536));
            CurrentSoundDic.Add(GetText(70544), GetText(27536));
            CurrentSoundDic.Add(GetText(70556), GetText(70564));
            CurrentSoundDic.Add(GetText(70572), GetText(70580));
            CurrentSoundDic.Add(GetText(70588), GetText(70596));
            CurrentSoundDic.Add(GetText(70604), GetText(70612));
            CurrentSoundDic.Add(GetText(70620), GetText(70628));
            CurrentSoundDic.Add(GetText(70636), GetText(17300));
            CurrentSoundDic.Add(GetText(70642), GetText(70652));
            CurrentSoundDic.Add(GetText(70660), GetText(70668));
            CurrentSoundDic.Add(GetText(70676), GetText(70686));
            CurrentSoundDic.Add(GetText(70694), GetText(70702));
            CurrentSoundDic.Add(GetText(70710), GetText(70720));
            CurrentSoundDic.Add(GetText(70728), GetText(70736));
            CurrentSoundDic.Add(GetText(70744), GetText(70756));
            CurrentSoundDic.Add(GetText(70764), GetText(70772));
            CurrentSoundDic.Add(GetText(70780), GetText(70788));
            CurrentSoundDic.Add(GetText(70796), GetText(70804));
            CurrentSoundDic.Add(GetText(70812), GetText(70822));
            CurrentSoundDic.Add(GetText(70830), GetText(70838));
            CurrentSoundDic.Add(GetText(70846), GetText(70854));
            CurrentSoundDic.Add(GetText(70862), GetText(70872));
            CurrentSoundDic.Add(GetText(70880), GetText(70888));
            CurrentSoundDic.Add(GetText(70896), GetText(70904));
            CurrentSoundDic.Add(GetText(70912), GetText(70918));
            CurrentSoundDic.Add(GetText(70926), GetText(70934));
            CurrentSoundDic.Add(GetText(70942), GetText(70950));
            CurrentSoundDic.Add(GetText(70958), GetText(27518));
            CurrentSoundDic.Add(GetText(70966), GetText(70972));
            CurrentSoundDic.Add(GetText(70980), GetText(70988));
            CurrentSoundDic.Add(GetText(70996), GetText(66232));
            CurrentSoundDic.Add(GetText(71014), GetText(27372));
            CurrentSoundDic.Add(GetText(71022), GetText(71030));
            CurrentSoundDic.Add(GetText(71040), GetText(71048));
            CurrentSoundDic.Add(GetText(71058), GetText(71066));
            CurrentSoundDic.Add(GetText(71076), GetText(71084));
            CurrentSoundDic.Add(GetText(71094), GetText(71100));
            CurrentSoundDic.Add(GetText(71110), GetText(71118));
            CurrentSoundDic.Add(GetText(71128), GetText(71136));
            CurrentSoundDic.Add(GetText(71146), GetText(71156));
            CurrentSoundDic.Add(GetText(71166), GetText(71188));
            CurrentSoundDic.Add(GetText(71198), GetText(27526));
            CurrentSoundDic.Add(GetText(71206), GetText(71214));
            CurrentSoundDic.Add(GetText(71224), GetText(71234));
            CurrentSoundDic.Add(GetText(71244), GetText(71252));
            CurrentSoundDic.Add(GetText(71262), GetText(71272));
            CurrentSoundDic.Add(GetText(71282), GetText(71290));
            CurrentSoundDic.Add(GetText(71300), GetText(65140));
            CurrentSoundDic.Add(GetText(71308), GetText(71316));
            CurrentSoundDic.Add(GetText(71326), GetText(71334));
            CurrentSoundDic.Add(GetText(71344), GetText(71352));
            CurrentSoundDic.Add(GetText(71362), GetText(71370));
            CurrentSoundDic.Add(GetText(71380), GetText(71388));
            CurrentSoundDic.Add(GetText(71398), GetText(17366));
            CurrentSoundDic.Add(GetText(71408), GetText(71416));
        }

        /// <summary>
        /// 数字转换为大写处理
        /// </summary>
        /// <param name="x">需要转换的文本</param>
        /// <returns>转换完成的文本</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NumToChinese(string x)
        {
            // digits[d] is the text for digit d, from 0 to 9; digits[0] also serves as the zero
            // placeholder.
            string[] digits = {
                GetText(69594),
                GetText(69600),
                GetText(69606),
                GetText(69612),
                GetText(69618),
                GetText(69624),
                GetText(69630),
                GetText(69636),
                GetText(69642),
                GetText(69654)
            };
            // units is indexed by the place inside a four-digit group, and groupUnits by the group
            // counted from the right. So at most four groups, 16 digits, can be named before
            // groupUnits runs out of entries.
            string[] units = { "", GetText(69856), GetText(69870), GetText(69884) },
                     groupUnits = { "", GetText(70966), GetText(71426), GetText(71432) };
            string result;
            int position, remainder, groupCount, group, size;
            string part;
            int partLength, index, digit;

            result = "";
            position = 0;
            // The leftmost group takes the remainder: "123456" has length 6, remainder 2 and
            // groupCount 2, so the groups are "12" and "3456". An empty string gives zero groups
            // and returns "".
            remainder = x.Length % 4;
            if (remainder > 0)
            {
                groupCount = x.Length / 4 + 1;
            }
            else
            {
                groupCount = x.Length / 4;
            }

            group = groupCount;
            while (group > 0)
            {
                size = 4;
                if (group == groupCount && remainder != 0)
                {
                    size = remainder;
                }
                part = x.Substring(position, size);
                partLength = part.Length;
                // A nonzero digit adds its name and its place unit, units[partLength-index-1]. A
                // zero adds digits[0] only when the next digit in the group is nonzero and result
                // does not already end with it. Convert.ToInt32 throws FormatException on any
                // non-digit character.
                for (index = 0; index < partLength; index++)
                {
                    digit = Convert.ToInt32(part.Substring(index, 1));
                    if (digit != 0)
                    {
                        // A 1 in the tens place drops its digit name when result is empty or ends
                        // with the zero placeholder: "12" yields units[1] then digits[2], with no
                        // digits[1].
                        if (digit == 1 && (result.EndsWith(digits[0]) || result.Length == 0) && index == partLength - 2)
                        {
                            result += units[partLength - index - 1];
                        }
                        else
                        {
                            result += digits[digit];
                            result += units[partLength - index - 1];
                        }
                    }
                    else if (index < partLength - 1
                        && Convert.ToInt32(part.Substring(index + 1, 1)) > 0
                        && !result.EndsWith(digits[0]))
                    {
                        result += digits[0];
                    }
                }
                position += size;
                // The leftmost group always gets its group unit; later groups get one only when
                // they are not all zeros. Example: "10000" splits into "1" and "0000", and only
                // the first group's unit is added.
                if (group >= groupCount || Convert.ToInt32(part) != 0)
                {
                    result += groupUnits[group - 1];
                }
                group--;
            }
            return result;
        }

        /// <summary>
        /// 播放多语言设置
        /// </summary>
        /// <param name="content">需要播放的字符</param>
        /// <returns>转换完成的语音序号</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSoundChar(string content)
        {
            string result;
            StringBuilder s;
            List<string> list;
            int SoundNum;

            // Each replacement yields a text that is itself a dictionary key (ids 69884, 69870,
            // 69856). A null content throws NullReferenceException here.
            content = content.Replace(GetText(71440), GetText(69884));
            content = content.Replace(GetText(27372), GetText(69870));
            content = content.Replace(GetText(69660), GetText(69856));

            s = new StringBuilder();
            // The result starts with the GetText(17284) text and adds the GetText(6732) text after
            // each id; that trailing text is not trimmed here.
            s.Append(GetText(17284));

            // Fills the shared table on first use when it has no entries.
            if (CurrentSoundDic == null)
            {
                InitSoundDicData();
            }
            else
            {
                if (CurrentSoundDic.Count == 0)
                {
                    InitSoundDicData();
                }
            }

            // Every contiguous substring is looked up, ordered by start position and then length,
            // so overlapping keys all count: for "ab" the order is "a", "ab", "b". Repeated
            // substrings add their id again.
            list = GetSubstrings(content);

            foreach (string entry in list)
            {
                // These checks test the whole substring list, not the current entry. If
                // GetText(70896) is anywhere in it, GetText(70636) entries are skipped, and
                // GetText(71094) is skipped likewise when GetText(17106) is present.
                if (list.Contains(GetText(70896)))
                {
                    if (entry == GetText(70636))
                    {
                        continue;
                    }
                }

                if (list.Contains(GetText(17106)))
                {
                    if (entry == GetText(71094))
                    {
                        continue;
                    }
                }

                if (CurrentSoundDic.ContainsKey(entry))
                {
                    SoundNum = 0;
                    // Values that fail to parse, or parse to 0 or less, add nothing.
                    int.TryParse(CurrentSoundDic[entry], out SoundNum);
                    if (SoundNum > 0)
                    {
                        s.Append(SoundNum);
                        s.Append(GetText(6732));
                    }
                }
            }
            result = s.ToString();
            return result;
        }


        /// <summary>
        /// 动态获取语音库硬件序号，不带提示信息
        /// </summary>
        /// <param name="content">需要播放的字符</param>
        /// <returns>转换完成的语音序号</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSoundNoTipChar(string content)
        {
            string result;
            StringBuilder s;
            List<string> list;
            int SoundNum;

            content = content.Replace(GetText(71440), GetText(69884));
            content = content.Replace(GetText(27372), GetText(69870));
            content = content.Replace(GetText(69660), GetText(69856));
            // Same lookup as GetSoundChar, but with no GetText(17284) prefix and with trailing
            // commas cut; input with no matches returns "".
            result = "";

            s = new StringBuilder();

            if (CurrentSoundDic == null)
            {
                InitSoundDicData();
            }
            else
            {
                if (CurrentSoundDic.Count == 0)
                {
                    InitSoundDicData();
                }
            }

            list = GetSubstrings(content);

            foreach (string entry in list)
            {
                if (list.Contains(GetText(70896)))
                {
                    if (entry == GetText(70636))
                    {
                        continue;
                    }
                }

                if (list.Contains(GetText(17106)))
                {
                    if (entry == GetText(71094))
                    {
                        continue;
                    }
                }

                if (CurrentSoundDic.ContainsKey(entry))
                {
                    SoundNum = 0;
                    int.TryParse(CurrentSoundDic[entry], out SoundNum);
                    if (SoundNum > 0)
                    {
                        s.Append(SoundNum);
                        s.Append(GetText(6732));
                    }
                }
            }
            result = s.ToString();
            result = result.TrimEnd(',');
            return result;
        }

        /// <summary>
        /// 取出文本的全部子串
        /// </summary>
        /// <param name="source">需要拆分的文本</param>
        /// <returns>子串列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> GetSubstrings(object source)
        {
            // A string of length n yields n(n+1)/2 entries, for example 10 for length 4, so the
            // lookup work in the callers grows with the square of the input length; an empty
            // string gives an empty list.
            List<string> list = new List<string>();
            int sourceLength = ((string)source).Length;
            for (int index1 = 0; index1 < sourceLength; ++index1)
            {
                int substringLength = 1;
                // substringLength runs from 1 up to the characters left after index1, so
                // every contiguous substring is added exactly once.
                for (int index2 = index1; index2 <= sourceLength; ++index2)
                {
                    if (substringLength <= sourceLength - index1)
                    {
                        string str = ((string)source).Substring(index1, substringLength);
                        if (!string.IsNullOrEmpty(str))
                            list.Add(str);
                    }
                    else
                        break;
                    ++substringLength;
                }
            }
            return list;
        }


        #endregion 播放语音助手

        /// <summary>
        /// Every fixed text in this class is fetched by numeric id through this call. The result is
        /// cast to string, which throws InvalidCastException if the lookup returns another type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetText(int id)
        {
            return (string)VxD7baY7Ab3TZhuo4x8.fh9VKdYqUooUTNT3Tmd.fqVfoPEHkE(id);
        }
    }
}
