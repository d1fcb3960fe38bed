// Stands in for the ZKTeco fingerprint reader SDK (libzkfpcsharp.dll, zkfp2/zkfp/zkfperrdef),
// which is not served. No reader is ever attached: Init succeeds, GetDeviceCount is 0, opening
// a device or a template cache gives IntPtr.Zero and every capture, match or identify fails.
// The template conversions (Base64 <-> blob, byte array -> int) do their real work.
using System;

namespace libzkfpcsharp
{
    public static class zkfperrdef
    {
        public const int ZKFP_ERR_OK = 0;
        public const int ZKFP_ERR_INITLIB = -1;
        public const int ZKFP_ERR_INIT = -2;
        public const int ZKFP_ERR_NO_DEVICE = -3;
        public const int ZKFP_ERR_INVALID_HANDLE = -7;
        public const int ZKFP_ERR_CAPTURE = -8;
    }

    public class zkfp
    {
        public const int ZKFP_ERR_OK = zkfperrdef.ZKFP_ERR_OK;
    }

    public static class zkfp2
    {
        public static int Init()
        {
            return zkfperrdef.ZKFP_ERR_OK;
        }

        public static int Terminate()
        {
            return zkfperrdef.ZKFP_ERR_OK;
        }

        public static int GetDeviceCount()
        {
            return 0;
        }

        public static IntPtr OpenDevice(int index)
        {
            return IntPtr.Zero;
        }

        public static int CloseDevice(IntPtr devHandle)
        {
            return devHandle == IntPtr.Zero ? zkfperrdef.ZKFP_ERR_INVALID_HANDLE : zkfperrdef.ZKFP_ERR_OK;
        }

        public static int GetParameters(IntPtr devHandle, int code, byte[] paramValue, ref int size)
        {
            return zkfperrdef.ZKFP_ERR_INVALID_HANDLE;
        }

        public static int AcquireFingerprint(IntPtr devHandle, byte[] imgBuffer, byte[] template, ref int size)
        {
            return zkfperrdef.ZKFP_ERR_CAPTURE;
        }

        public static IntPtr DBInit()
        {
            return IntPtr.Zero;
        }

        public static int DBFree(IntPtr dbHandle)
        {
            return zkfperrdef.ZKFP_ERR_OK;
        }

        public static int DBClear(IntPtr dbHandle)
        {
            return zkfperrdef.ZKFP_ERR_OK;
        }

        public static int DBAdd(IntPtr dbHandle, int fid, byte[] template)
        {
            return zkfperrdef.ZKFP_ERR_INVALID_HANDLE;
        }

        public static int DBMerge(IntPtr dbHandle, byte[] temp1, byte[] temp2, byte[] temp3, byte[] regTemp, ref int regTempLen)
        {
            return zkfperrdef.ZKFP_ERR_INVALID_HANDLE;
        }

        public static int DBMatch(IntPtr dbHandle, byte[] template1, byte[] template2)
        {
            return 0;
        }

        public static int DBIdentify(IntPtr dbHandle, byte[] template, ref int fid, ref int score)
        {
            return zkfperrdef.ZKFP_ERR_INVALID_HANDLE;
        }

        public static bool ByteArray2Int(byte[] buf, ref int value)
        {
            if (buf == null || buf.Length < 4)
            {
                return false;
            }
            value = BitConverter.ToInt32(buf, 0);
            return true;
        }

        public static string BlobToBase64(byte[] blob, int len)
        {
            return Convert.ToBase64String(blob, 0, len);
        }

        public static byte[] Base64ToBlob(string base64)
        {
            return Convert.FromBase64String(base64);
        }
    }
}
