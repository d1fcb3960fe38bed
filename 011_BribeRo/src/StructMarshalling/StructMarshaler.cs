/*
 * Converts between raw bytes, structs and text in the system default encoding. BytesToStruct
 * copies an exact-size byte array into unmanaged memory and reads it back as T. The encoded-byte
 * helpers measure strings and copy them into byte buffers, and the numeric checks validate short
 * codes.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
namespace StructMarshalling
{
    class StructMarshaler
    {
        public static T BytesToStruct<T>(object bytes)
        {
            if (((Array)bytes).Length != Marshal.SizeOf(typeof(T)))
            {
                throw new ArgumentException(ObjectFactory.StringTable.NjHTpf4qSg(0));
            }

            IntPtr intPtr = Marshal.AllocHGlobal(((Array)bytes).Length);
            for (int i = 0; i < ((Array)bytes).Length; i++)
            {
                Marshal.WriteByte(intPtr, i, ((byte[])bytes)[i]);
            }

            T birds17sTrans = (T)Marshal.PtrToStructure(intPtr, typeof(T));
            Marshal.FreeHGlobal(intPtr);
            return birds17sTrans;
        }

        /// <summary>
        /// Counts each character as 1 if it encodes to at most one byte, otherwise 2. For example,
        /// one ASCII letter plus one character that encodes to three bytes gives 1 + 2 = 3. Null or
        /// empty text gives 0.
        /// </summary>
        public static int CountEncodedBytes(object text)
        {
            int result = 0;
            string value = (string)text;
            if (string.IsNullOrEmpty(value))
            {
                return result;
            }

            for (int i = 0; i < value.Length; i++)
            {
                if (Encoding.Default.GetBytes(value.Substring(i, 1)).Length <= 1)
                {
                    result++;
                    continue;
                }

                result += 2;
            }

            return result;
        }

        /// <summary>
        /// Writes into target from index offset onward, stopping at whichever ends first: the
        /// encoded text or length bytes.
        /// </summary>
        public static void CopyEncodedBytes(object target, int offset, object text, int length)
        {
            byte[] array = Encoding.Default.GetBytes((string)text);
            for (int i = 0; i < array.Length; i++)
            {
                if (i >= length)
                {
                    return;
                }

                ((byte[])target)[offset + i] = array[i];
            }
        }

        public static bool TryParseInt(object text, int value)
        {
            return int.TryParse((string)text, out value);
        }

        /// <summary>
        /// Accepts at most four characters that int.TryParse can read, so "1234" and "-12" pass,
        /// while "12345" fails before any parsing.
        /// </summary>
        public static bool IsValidNumericCode(object text)
        {
            int value = default;
            if (((string)text).Length > 4)
            {
                return false;
            }

            return TryParseInt(text, value);
        }
    }
}
