/*
 * Parses one incoming status frame and hands the result to a callback as a single formatted
 * string. A frame starts with 0x54 0x4B 0x80, then has type, result, content-type and
 * content-length bytes, the content, and an additive checksum over every byte before it. Frames
 * that are too short, carry another header, or are cut short relative to their length byte are
 * dropped with no callback. A checksum mismatch reports a failure string instead.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.ShoeCabinetLock.FandunSDK
{
    public static class LockerEventParser
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Parse(byte[] data, Action<string> onEvent)
        {
            // Eight bytes is the smallest possible frame: seven fixed bytes plus the checksum,
            // with zero content.
            if (data.Length < 8) return;

            // 检查帧头 'TK' (T=0x54, K=0x4B) 和协议标识 0x80
            if (data[0] == 0x54 && data[1] == 0x4B && data[2] == 0x80)
            {
                byte cmdType = data[3];   // 业务类型
                byte result = data[4];    // 操作结果
                byte contentType = data[5]; // 内容类型
                byte contentLen = data[6]; // 内容长度

                int expectedLength = 7 + contentLen + 1; // 帧头(2) + 命令标识(1) + 业务类型(1) + 操作结果(1) + 内容类型(1) + 内容长度(1) = 7 + Len + 1(校验码)
                // Take contentLen 4: expectedLength is 12 and the checksum sits at index 11. Bytes
                // past that index are ignored.
                if (data.Length < expectedLength) return;

                byte receivedChecksum = data[7 + contentLen]; // 校验码
                // The checksum covers indices 0 through 6 + contentLen, so the header bytes are
                // included.
                byte calculatedChecksum = CalculateChecksum(data, 7 + contentLen);

                if (receivedChecksum != calculatedChecksum)
                {
                    onEvent?.Invoke("校验失败");
                    return;
                }

                byte[] contentBytes = new byte[contentLen];
                Array.Copy(data, 7, contentBytes, 0, contentLen);

                string contentStr = "";
                // 转换内容类型为文本
                if (contentType == 0x00) // 十六进制
                {
                    // The hex text has its dashes stripped, so the bytes 0x0A 0xFF become "0AFF".
                    contentStr = BitConverter.ToString(contentBytes).Replace("-", "");
                }
                else if (contentType == 0x01) // ASCII
                {
                    contentStr = Encoding.ASCII.GetString(contentBytes);
                }

                // The success or failure text depends on data[3] (cmdType) equalling 0x01. data[4]
                // is the value printed in the cabinet-group slot.
                string res = cmdType == 0x01 ? "成功" : "失败";
                string contentTypeText = contentType == 0x00 ? "十六进制" : "ASCII";

                onEvent?.Invoke(string.Format("操作结果: {0}, 柜组号: {1}, 内容类型: {2}, 内容: {3}", res, result, contentTypeText, contentStr));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte CalculateChecksum(byte[] data, int length)
        {
            int sum = 0;
            for (int i = 0; i < length; i++) sum += data[i];
            // Casting to byte keeps the low 8 bits, the same result as the builder's & 0xFF.
            return (byte)sum;
        }
    }
}
