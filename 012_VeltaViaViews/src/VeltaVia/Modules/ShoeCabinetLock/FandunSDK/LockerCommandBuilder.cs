/*
 * Builds outgoing command frames for a locker controller: the two header bytes 0x50 0x43, a
 * function code, gender and cabinet number, for one box a two-byte box number, and finally a
 * one-byte additive checksum. Each builder fills a fixed-size array, sums it with
 * CalculateChecksum, then copies it into a one-byte-longer packet with AppendChecksum.
 */
using System;
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.ShoeCabinetLock.FandunSDK
{
    public static class LockerCommandBuilder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        // 构造开单箱锁的数据包
        public static byte[] BuildOpenSingleBox(byte gender, byte cabinetNo, ushort boxNo)
        {
            var data = new byte[7];
            data[0] = 0x50; // 'P'
            data[1] = 0x43; // 'C'
            data[2] = 0x06; // 功能码：开单箱锁
            data[3] = gender; // 00:女, 01:男
            data[4] = cabinetNo; // 柜组编号
            // The box number goes out big-endian: boxNo 300 (0x012C) gives data[5] = 0x01 and
            // data[6] = 0x2C.
            data[5] = (byte)(boxNo >> 8); // 箱号高字节
            data[6] = (byte)(boxNo & 0xFF); // 箱号低字节
            byte checksum = CalculateChecksum(data, data.Length);
            return AppendChecksum(data, checksum);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        // 构造一键开柜的数据包
        public static byte[] BuildOpenAllBoxes(byte gender, byte cabinetNo)
        {
            var data = new byte[5];
            data[0] = 0x50; // 'P'
            data[1] = 0x43; // 'C'
            data[2] = 0x07; // 功能码：一键开柜
            data[3] = gender; // 00:女, 01:男
            data[4] = cabinetNo; // 柜组编号
            byte checksum = CalculateChecksum(data, data.Length);
            return AppendChecksum(data, checksum);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        // 计算校验码
        private static byte CalculateChecksum(byte[] data, int length)
        {
            int sum = 0;
            for (int i = 0; i < length; i++) sum += data[i];
            // Only the low 8 bits of the byte sum are kept. For example, bytes summing to 0x1A3
            // give a checksum of 0xA3.
            return (byte)(sum & 0xFF);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        // 将校验码附加到数据包后面
        private static byte[] AppendChecksum(byte[] data, byte checksum)
        {
            // A new array one byte longer receives the copy, so the input array is left unchanged
            // and the checksum lands at the last index.
            var packet = new byte[data.Length + 1];
            Buffer.BlockCopy(data, 0, packet, 0, data.Length);
            packet[packet.Length - 1] = checksum;
            return packet;
        }
    }
}
