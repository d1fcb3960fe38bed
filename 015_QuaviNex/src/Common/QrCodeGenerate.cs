using System.Drawing;
using ZXing;
using ZXing.QrCode;

namespace QuaviNex.Common
{
    /// <summary>
    /// 二维码生成
    /// </summary>
    public static class QrCodeGenerate
    {
        /// <summary>
        /// 生成文字的二维码图片（ZXing.Net 绘制）
        /// </summary>
        /// <param name="text">二维码内容</param>
        /// <returns>二维码图片</returns>
        public static Image GenerateQRByThoughtWorks(string text)
        {
            BarcodeWriter writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions { CharacterSet = "UTF-8", Margin = 1, Width = 200, Height = 200 }
            };
            return writer.Write(text);
        }
    }
}
