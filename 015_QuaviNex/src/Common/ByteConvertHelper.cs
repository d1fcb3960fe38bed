/*
 * Converts between objects and raw bytes in three ways: structures through marshalling into pinned
 * arrays, objects to and from JSON with Newtonsoft.Json, and strings through the system default
 * encoding. Every method is static and keeps no state. The structure pair is symmetric, so bytes
 * from Object2Bytes can be read back by Bytes2Object with the same type.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace QuaviNex.Common
{
    public class ByteConvertHelper
    {
        /// <summary>
        /// 结构体转byte数组
        /// </summary>
        /// <param name="obj">要转换的结构体</param>
        /// <returns>转换后的byte数组</returns>
        public static byte[] Object2Bytes(
            object obj)
        {
            // The size is the unmanaged layout size, which can differ from the managed one; a type
            // without a marshallable layout throws here.
            int size = Marshal.SizeOf(obj);
            byte[] bytes = new byte[size];
            // Pinning keeps the garbage collector from moving the array while the marshaller
            // writes through its address.
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                IntPtr structPtr = Marshal.UnsafeAddrOfPinnedArrayElement(bytes, 0);
                Marshal.StructureToPtr(obj, structPtr, true);
            }
            finally
            {
                // Freed in finally so the pin is released even when marshalling throws.
                handle.Free();
            }
            return bytes;
        }

        /// <summary>
        /// byte数组转结构体
        /// </summary>
        /// <param name="buff">byte数组</param>
        /// <param name="typ">结构体类型</param>
        /// <returns>转换后的结构体</returns>
        public static object Bytes2Object(byte[] buff, System.Type typ)
        {
            GCHandle handle = GCHandle.Alloc(buff, GCHandleType.Pinned);
            try
            {
                IntPtr bytesPtr = Marshal.UnsafeAddrOfPinnedArrayElement(buff, 0);
                // buff must hold at least the unmanaged size of typ; the result is a boxed object
                // the caller must cast.
                return Marshal.PtrToStructure(bytesPtr, typ);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// 自定义对象转为JSON字符串
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string ToJSON(object o)
        {
            // A null input gives null back rather than the JSON text "null".
            if (o != null)
            {
                return JsonConvert.SerializeObject(o);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// JSON字符为对象
        /// </summary>
        public static T FromJSON<T>(string input)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(input);
            }
            catch
            {
                // Any parse error is swallowed, so callers cannot tell bad input from a value that
                // really is null or zero.
                return default(T);
            }
        }

        /// <summary>
        /// 字符串转字节数组，解决了语音合成汉字读错的问题
        /// </summary>
        /// <param name="str">要转换的字符串</param>
        /// <returns>转换后的字节数组</returns>
        public static byte[] ConvertStringToByte(string str)
        {
            // Encoding.Default depends on the machine, so the bytes only round-trip through
            // ConvertByteToString on a machine with the same default encoding.
            byte[] b = Encoding.Default.GetBytes(str);//不要使用Encoding.Unicode.GetBytes(str),避免汉字被编码成gb2312后读错
            return b;
        }

        /// <summary>
        /// 字节数组转字符串，解决了语音合成汉字读错的问题
        /// </summary>
        /// <param name="byteArray">待转换的字节数组</param>
        /// <returns>转换后的字符串</returns>
        public static string ConvertByteToString(byte[] byteArray)
        {
            string str = Encoding.Default.GetString(byteArray);//不要使用Encoding.Unicode.GetString(Byte[])
            return str;
        }
    }
}
