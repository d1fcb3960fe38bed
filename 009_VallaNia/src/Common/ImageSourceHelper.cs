/*
 * Converts GDI+ bitmaps, taken either from a file path or from an existing Bitmap, into WPF
 * BitmapSource objects by going through a GDI HBITMAP, which is freed with gdi32's DeleteObject
 * after each conversion. Both overloads return null instead of throwing when loading or conversion
 * fails.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows;
using System.IO;
using System.Windows.Interop;
using System.Drawing;
using System.Runtime.InteropServices;

namespace VallaNia.Common
{
  public class ImageSourceHelper
    {
        /// <summary>
        /// Returns null for a missing file or any failure. The using block disposes the Bitmap, so
        /// the file is not held open after return.
        /// </summary>
        public static BitmapSource BitmapToBitmapImage(string imgPath)
        {
            BitmapSource bitmapImage = null;
            if (File.Exists(imgPath))
            {
                try
                {
                    using (var b = new System.Drawing.Bitmap(imgPath))
                    {
                        // GetHbitmap creates a GDI handle that garbage collection does not free,
                        // so the finally block deletes it even when conversion fails.
                        IntPtr hBitmap = b.GetHbitmap();
                        try

                        {
                            bitmapImage = (BitmapSource)System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                                IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                        }
                        catch
                        {
                            bitmapImage = null;
                        }
                        finally
                        {
                            DeleteObject(hBitmap);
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
        /// The passed Bitmap is not disposed; the caller keeps ownership of it.
        /// </summary>
        public static BitmapSource BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            IntPtr hBitmap = IntPtr.Zero;
            try
            {
                hBitmap = bitmap.GetHbitmap();
                return (BitmapSource)System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                                               IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch
            {
                return null;
            }
            finally
            {
                // Skips DeleteObject when GetHbitmap threw before a handle was made.
                if (hBitmap != IntPtr.Zero)
                    DeleteObject(hBitmap);
            }
        }

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);
    }
}
