using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace ElmeVia.Common
{
    /// <summary>
    /// 图片数据的转换（人脸照片上传用）
    /// </summary>
    public static class ImageSourceHelper
    {
        /// <summary>
        /// 字节数组转为图片；不是可读的图片数据时返回 null
        /// </summary>
        public static Image BitToImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }
            try
            {
                return Image.FromStream(new MemoryStream(data));
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// 字节数组转为 WPF 位图
        /// </summary>
        public static BitmapImage ByteArrayToBitmapImages(byte[] data)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(data);
            image.EndInit();
            return image;
        }

        /// <summary>
        /// 把图片文件按指定格式编码为 Base64 字符串；文件不存在或不可读时返回空字符串
        /// </summary>
        public static string ImageToBase64(string imagePath, ImageFormat format)
        {
            if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
            {
                return "";
            }
            try
            {
                using (Image image = Image.FromFile(imagePath))
                using (MemoryStream stream = new MemoryStream())
                {
                    image.Save(stream, format);
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
