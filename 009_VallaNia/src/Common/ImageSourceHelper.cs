using System;
using System.Windows.Media.Imaging;
using System.Windows;
using System.IO;
using System.Windows.Interop;
using System.Drawing;

namespace VallaNia.Common
{
  /// <summary>
  /// Turns image files or GDI+ bitmaps into WPF BitmapSource objects; any failure returns null
  /// instead of throwing.
  /// </summary>
  public class ImageSourceHelper
    {
        public static BitmapSource BitmapToBitmapImage(string imgPath)
        {
            BitmapSource bitmapImage = null;
            // A missing file returns null without trying to load anything.
            if (File.Exists(imgPath))
            {
                try
                {
                    // The GDI+ bitmap is disposed after conversion; the BitmapSource holds its own
                    // copy of the pixels.
                    using (var b = new System.Drawing.Bitmap(imgPath))
                    {
                        try

                        {
                            bitmapImage = (BitmapSource)System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(b.GetHbitmap(),
                                IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                        }
                        catch
                        {
                            bitmapImage = null;
                        }
                    }
                }
                catch
                {
                    bitmapImage = null;
                }
            }
            return bitmapImage;
        }


        /// <summary>
        /// The caller keeps ownership of the bitmap, and a null bitmap gives null through the
        /// catch.
        /// </summary>
        public static BitmapSource BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            try
            {
                return (BitmapSource)System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(),
                                               IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch
            {
                return null;
            }
        }
    }
}
