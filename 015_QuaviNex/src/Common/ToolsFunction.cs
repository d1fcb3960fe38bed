using System;
using System.Drawing.Imaging;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuaviNex.Log;

namespace QuaviNex.Common
{
    /// <summary>
    /// Static helpers. Most return null, -1 or 0 on empty input instead of throwing, but malformed
    /// input still throws from the parse calls.
    /// </summary>
    public class ToolsFunction
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void simplePrompt(string prompString)
        {
            MessageBox.Show(prompString,"系统消息");
        }

        /*
            获取当前本地时间字符串(yyyyMMddHHmmssfff)并附加三位随机数，长度：20
        */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getUniquenessIDString()
        {
            // Seventeen time digits plus a three-digit random suffix from 001 to 999 always give a
            // 20-character string.
            string str_now = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            Random rd = new Random();
            string sRandom = string.Format("{0}{1:D3}", str_now, rd.Next(1, 1000));

            return sRandom;
        }

        /*
         * 将C#的long类型转为日期格式
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime timeStampToTime(string timeStamp)
        {
            // The epoch is shifted by the current local offset, so results are local time.
            // Appending seven zeros turns seconds into ticks (1 s = 10,000,000 ticks), so "60"
            // becomes 600000000 ticks, one minute. Non-digit text throws, and more than 12 digits
            // overflows long.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return startTime.Add(toNow);
        }

        /*
         * 将C#的long类型转为日期格式
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string timeStampToFormatString(string timeStamp)
        {
            // Null or empty input gives null instead of throwing. Any other invalid text still
            // throws from timeStampToTime.
            if(timeStamp == null || timeStamp.Length == 0)
            {
                return null;
            }

            DateTime lTime = timeStampToTime(timeStamp);
            string formatString;
            formatString = lTime.ToString("yyyy-MM-dd HH:mm:ss");
            return formatString;
        }
        /*
         * 将c# DateTime时间格式转换为Unix时间戳格式
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string timeToTimeStamp(DateTime time)
        {
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // Whole seconds since the local-time epoch. The int cast drops fractions and caps the
            // range at about 2.1 billion seconds.
            return ((int)(time - startTime).TotalSeconds).ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string timeToTimeStampForMilliseconds(DateTime time)
        {
            // Dividing the tick difference by 10,000 ticks per millisecond gives milliseconds, so
            // a time one second after the epoch yields "1000".
            long ticks = time.Ticks;

            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
            return ((ticks - startTime.Ticks) / 10000).ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int stringToInt(string convertString)
        {
            // Null or empty gives -1, the same value a parsed "-1" gives. Non-numeric or
            // out-of-range text throws.
            if (convertString == null || convertString.Length == 0)
            {
                return -1;
            }

            int i = int.Parse(convertString);
            return i;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal stringToDecimal(string convertString)
        {
            // Null or unparseable text returns 0, because TryParse leaves the out value at zero
            // when it fails.
            decimal dTemp = new decimal();
            if (convertString != null)
            {
                decimal.TryParse(convertString, out dTemp);
            }
            return dTemp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long stringToLong(string convertString)
        {
            // Same rule as stringToInt, for long values.
            if (convertString == null || convertString.Length == 0)
            {
                return -1;
            }

            long i = long.Parse(convertString);
            return i;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void copyFile(string sourceFilePath,string destFilePath)
        {
            // Any null or empty path makes this return silently. An existing destination file is
            // replaced.
            if (sourceFilePath == null || destFilePath == null || sourceFilePath.Length == 0 || destFilePath.Length == 0)
            {
                return;
            }

            bool overwrite = true;
            File.Copy(sourceFilePath, destFilePath, overwrite);
        }

        /************************************************************************
        // 函数名称:    CreateLocalCacheFileDirectory
        // 函数功能:    创建不同版本的本地缓存文件目录
        // 函数入参:    
        //              sVersionInfo -> 缓存目录版本信息
        // 返 回 值:	创建成功，返回创建的目录的路径；创建失败，null
        // 修改记录：   1. 09/22/2017 -> Initial version
        //
        //
        //************************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateLocalCacheFileDirectory(string strVersionInfo)
        {
            // The cache sits under the per-user LocalApplicationData folder, with one subfolder
            // per version string. The returned path ends in a backslash so callers can append file
            // names.
            string strCachePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Zenraren\\";
            if (!Directory.Exists(strCachePath))
            {
                DirectoryInfo directoryInfo = Directory.CreateDirectory(strCachePath);
            }
            strCachePath = strCachePath + strVersionInfo + "\\";
            if (!Directory.Exists(strCachePath))
            {
                DirectoryInfo directoryInfo = Directory.CreateDirectory(strCachePath);
            }
            LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, "CreateLocalCacheFileDirectory() return sPath = " + strCachePath);
            return strCachePath;
        }

        //Base64字符串转图片
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Bitmap GetImageFromBase64(string base64string)
        {
            if (base64string == null || base64string.Length == 0)
            {
                return null;
            }

            // Invalid Base64 throws FormatException. The stream stays open because a GDI+ Bitmap
            // needs its source stream for as long as the bitmap lives.
            byte[] bytebase64 = Convert.FromBase64String(base64string);
            MemoryStream ms6 = new MemoryStream(bytebase64);
            System.Drawing.Bitmap bmp6 = new System.Drawing.Bitmap(ms6);
            return bmp6;
        }

        /// <summary>
        /// 图片转Base64字符串
        /// </summary>
        /// <param name="imagefile">图片对象</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetBase64FromImage(System.Drawing.Image imagefile)
        {
            string strbaser64 = "";
            try
            {
                // The image is always re-encoded as JPEG, whatever its source format. Any failure
                // is rethrown as a plain Exception, so the original type and message are lost.
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(imagefile);
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, ImageFormat.Jpeg);
                // Save leaves the position at the end, so it is reset before the bytes are read
                // back.
                byte[] arr = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();
                strbaser64 = Convert.ToBase64String(arr);
            }
            catch (Exception)
            {
                throw new Exception("Something wrong during convert!");
            }
            return strbaser64;
        }


        // <summary>
        /// 除了ASCII字符串，将所有字符串转换为Base64字符串。
        /// </summary>
        /// <param name="code_type">编码类型。ASCII, Unicode, UTF7, UTF8, UTF32</param>
        /// <param name="code">要转换的字符串</param>
        /// <returns>转换得到的Base64字符串</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncodeBase64(string code_type, string code)
        {
            string encode = "";
            // GetEncoding and GetBytes run outside the try, so an unknown encoding name or null
            // text throws. Only a Base64 failure falls back to returning the input unchanged.
            byte[] bytes = Encoding.GetEncoding(code_type).GetBytes(code);
            try
            {
                encode = Convert.ToBase64String(bytes);
            }
            catch
            {
                encode = code;
            }
            return encode;
        }

        /// <summary>
        /// Base64编码的字符串转换为其他编码的字符串
        /// </summary>
        /// <param name="code_type">编码类型。ASCII, Unicode, UTF7, UTF8, UTF32</param>
        /// <param name="code">要转换的Base64字符串</param>
        /// <returns>转换得到的字符串</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string code_type, string code)
        {
            string decode = "";
            // Invalid Base64 throws here, while a failure to decode the bytes returns the Base64
            // text unchanged.
            byte[] bytes = Convert.FromBase64String(code);
            try
            {
                decode = Encoding.GetEncoding(code_type).GetString(bytes);
            }
            catch
            {
                decode = code;
            }
            return decode;
        }

        /// <summary>
        /// 图片对象转为字节流
        /// </summary>
        /// <param name="image">图片对象</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ImageToBytes(System.Drawing.Image image)
        {
            if (image == null)
                return null;

            // The image's own format is kept when it is one of five listed formats. Any other
            // RawFormat, such as a TIFF or an in-memory bitmap, is saved as BMP.
            ImageFormat format = image.RawFormat;
            using (MemoryStream ms = new MemoryStream())
            {
                if (format.Equals(ImageFormat.Jpeg))
                {
                    image.Save(ms, ImageFormat.Jpeg);
                }
                else if (format.Equals(ImageFormat.Png))
                {
                    image.Save(ms, ImageFormat.Png);
                }
                else if (format.Equals(ImageFormat.Bmp))
                {
                    image.Save(ms, ImageFormat.Bmp);
                }
                else if (format.Equals(ImageFormat.Gif))
                {
                    image.Save(ms, ImageFormat.Gif);
                }
                else if (format.Equals(ImageFormat.Icon))
                {
                    image.Save(ms, ImageFormat.Icon);
                }
                else
                {
                    image.Save(ms, ImageFormat.Bmp);
                }
                byte[] buffer = new byte[ms.Length];
                //Image.Save()会改变MemoryStream的Position，需要重新Seek到Begin
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }

        /// <summary>
        /// 字节流转为图片对象
        /// </summary>
        /// <param name="buffer">字节流</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Image BytesToImage(byte[] buffer)
        {
            if (buffer == null || buffer.Length == 0)
            {
                return null;
            }
            // The stream is not disposed because Image.FromStream needs it open for the image's
            // lifetime.
            MemoryStream ms = new MemoryStream(buffer);
            System.Drawing.Image image = System.Drawing.Image.FromStream(ms);
            return image;
        }

        /// <summary>
        /// 正则匹配判断是否为手机号码
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMobilePhone(string input)
        {
            // This matches 11 digits that start with 1, followed by 3, 4, 5, 7 or 8. Null input
            // throws ArgumentNullException from IsMatch.
            Regex regex = new Regex(@"^1[34578]\d{9}$");
            return regex.IsMatch(input);
        }

        //ping指定IP地址或者域名地址，如果成功返回true，else false
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PingIpOrDomainName(string strIpOrDName)
        {
            bool bReturn = false;

            try
            {
                // The ping sends an empty payload, forbids fragmentation and waits at most 120 ms.
                // Any exception, such as an unresolvable name, counts as unreachable.
                Ping pingSender = new Ping();
                PingOptions pingOption = new PingOptions();
                pingOption.DontFragment = true;
                string str = "";

                byte[] buffer = Encoding.UTF8.GetBytes(str);
                int iTimeOut = 120;
                PingReply pingReply = pingSender.Send(strIpOrDName, iTimeOut, buffer, pingOption);

                string strState = pingReply.Status.ToString();   //   获取用户Ping指客户端的状态   

                // Comparing the enum name gives the same result as checking IPStatus.Success.
                if (strState == "Success")
                {
                    bReturn = true;
                }
                else
                {
                    bReturn = false;
                }
            }
            catch (Exception)
            {
                bReturn = false;
            }
            return bReturn;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartApplication(string strExeName,string strExePath = null)
        {
            bool bSuccess = false;
            // A bare name resolves against the application's startup folder. A given path wins
            // over the name. A missing file returns false, and exceptions from Process.Start
            // propagate.
            if(strExeName == null && strExePath == null)
            {
                return bSuccess;
            }
            string strAppPath = null;
            if (strExeName != null && strExePath == null)
            {
                string str = @"\" + strExeName;
                strAppPath = Application.StartupPath + str;
            }
            else if (strExePath != null)
            {
                strAppPath = strExePath;
            }

            if (File.Exists(strAppPath))
            {
                System.Diagnostics.Process.Start(strAppPath);
                bSuccess = true;
            }

            return bSuccess;
        }
    }

}
