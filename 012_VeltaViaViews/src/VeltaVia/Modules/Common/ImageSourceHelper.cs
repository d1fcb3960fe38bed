/*
 * Converts images between GDI+ bitmaps, WPF image types, RenderTargetBitmap output, streams and
 * byte arrays. All methods are static and share no state. Some conversions round-trip through an
 * encoded PNG or BMP stream. The Bitmap-to-BitmapSource overloads go through a GDI HBITMAP handle,
 * which is always freed with the DeleteObject import at the bottom. RenderTargetBitmapToByte
 * relies on StreamToBytes to read the encoded stream it has just rewound.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Image = System.Drawing.Image;

namespace VeltaVia.Modules.Common
{
	public class ImageSourceHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ImageSource imageSourceConverter(Bitmap bitmap)
		{
			// The bitmap is encoded as PNG in memory, and ImageSourceConverter decodes that stream
			// into the returned ImageSource.
			MemoryStream memoryStream = new MemoryStream();
			bitmap.Save(memoryStream, ImageFormat.Png);
			ImageSourceConverter imageSourceConverter = new ImageSourceConverter();
			ImageSource result = (ImageSource)imageSourceConverter.ConvertFrom(memoryStream);
			memoryStream.Close();
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Bitmap ConvertByteArrayToBitmap(byte[] bytes)
		{
			Bitmap result = null;
			try
			{
				// Null or empty input skips decoding and returns null. A decode failure is printed
				// to the console and also yields null.
				if (bytes != null && bytes.Length != 0)
				{
					MemoryStream stream = new MemoryStream(bytes);
					result = new Bitmap(stream);
				}
			}
			catch (Exception value)
			{
				Console.WriteLine(value);
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static System.Drawing.Bitmap ImageSourceToBitmap(ImageSource imageSource)
		{
			BitmapSource bitmapSource = (BitmapSource)imageSource;
			// The target is always 32bpp premultiplied ARGB. CopyPixels with Int32Rect.Empty
			// copies the whole source straight into the locked buffer, with the buffer size taken
			// as height times stride. For example, a 100×50 image has a stride of 400 and a
			// 20000-byte buffer.
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new Rectangle(System.Drawing.Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			bitmapSource.CopyPixels(Int32Rect.Empty, bitmapData.Scan0, bitmapData.Height * bitmapData.Stride, bitmapData.Stride);
			bitmap.UnlockBits(bitmapData);
			return bitmap;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BitmapImage ConvertRenderTargetBitmapToBitmapImage(System.Windows.Media.Imaging.RenderTargetBitmap wbm)
		{
			System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
			using (MemoryStream stream = new MemoryStream())
			{
				// The render target is encoded as BMP. The bytes are copied into a fresh
				// MemoryStream through ToArray, so the image does not depend on the stream
				// disposed by the using block.
				BmpBitmapEncoder bmpBitmapEncoder = new BmpBitmapEncoder();
				bmpBitmapEncoder.Frames.Add(BitmapFrame.Create(wbm));
				bmpBitmapEncoder.Save(stream);
				bitmapImage.BeginInit();
				// OnLoad decodes the pixels during EndInit. Freeze then makes the finished image
				// read-only, so it can be used from other threads.
				bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
				bitmapImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
				bitmapImage.StreamSource = new MemoryStream(stream.ToArray());
				bitmapImage.EndInit();
				bitmapImage.Freeze();
			}
			return bitmapImage;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] RenderTargetBitmapToByte(RenderTargetBitmap rtb)
		{
			PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
			pngBitmapEncoder.Frames.Add(BitmapFrame.Create(rtb));
			byte[] result = null;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				pngBitmapEncoder.Save(memoryStream);
				// Save leaves the position at the end, and StreamToBytes reads from the current
				// position, so the stream is rewound first.
				memoryStream.Seek(0L, SeekOrigin.Begin);
				result = StreamToBytes(memoryStream);
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] StreamToBytes(Stream stream)
		{
			// The array is sized to the full stream length and filled by one Read call from the
			// current position. The stream is then rewound to 0 for the caller.
			byte[] array = new byte[stream.Length];
			stream.Read(array, 0, array.Length);
			stream.Seek(0L, SeekOrigin.Begin);
			return array;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BitmapSource BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
		{
			BitmapSource result;
			// Starting at zero lets the finally block tell whether GetHbitmap produced a handle
			// that must be released. Any conversion failure gives null.
			IntPtr hBitmap = IntPtr.Zero;
			try
			{
				hBitmap = bitmap.GetHbitmap();
				result = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}
			catch
			{
				result = null;
			}
			finally
			{
				if (hBitmap != IntPtr.Zero)
					DeleteObject(hBitmap);
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BitmapSource BitmapToBitmapImage(string imgPath)
		{
			// A missing file returns null before loading. The loaded GDI+ bitmap is disposed by
			// the using block, its HBITMAP is deleted in the finally block, and any failure gives
			// null.
			if (!File.Exists(imgPath))
			{
				return null;
			}
			BitmapSource result;
			try
			{
				using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imgPath))
				{
					IntPtr hBitmap = bitmap.GetHbitmap();
					try
					{
						result = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
					}
					catch
					{
						result = null;
					}
					finally
					{
						DeleteObject(hBitmap);
					}
				}
			}
			catch
			{
				result = null;
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] BitmapImageToByteArray(System.Windows.Media.Imaging.BitmapImage bmp)
		{
			byte[] array = null;
			try
			{
				Stream streamSource = bmp.StreamSource;
				// Only images loaded from a StreamSource produce bytes. The stream is rewound and
				// read in full, then closed. When StreamSource is null, the method returns null.
				if (streamSource != null && streamSource.Length > 0L)
				{
					streamSource.Position = 0L;
					using (BinaryReader binaryReader = new BinaryReader(streamSource))
					{
						array = binaryReader.ReadBytes((int)streamSource.Length);
					}
				}
				streamSource.Close();
			}
			catch
			{
			}
			return array;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static System.Windows.Media.Imaging.BitmapImage ByteArrayToBitmapImage(byte[] byteArray)
		{
			System.Windows.Media.Imaging.BitmapImage bitmapImage = null;
			try
			{
				bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
				bitmapImage.BeginInit();
				// The bytes are first decoded as image data.
				bitmapImage.StreamSource = new MemoryStream(byteArray);
				bitmapImage.EndInit();
				return bitmapImage;
			}
			catch
			{
				try
				{
					// If decoding fails, the bytes are read as UTF-8 text naming a relative or
					// absolute URI and loaded from there. If that also fails, the result is null.
					string @string = System.Text.Encoding.UTF8.GetString(byteArray);
					bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
					bitmapImage.BeginInit();
					bitmapImage.UriSource = new Uri(@string, UriKind.RelativeOrAbsolute);
					bitmapImage.EndInit();
					return bitmapImage;
				}
				catch (Exception)
				{
					bitmapImage = null;
				}
			}
			return bitmapImage;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BitmapImage ConvertBitmapSourceToBitmapImage(BitmapSource bitmapSource)
		{
			// An input that is already a BitmapImage is returned as the same instance.
			BitmapImage bitmapImage = bitmapSource as BitmapImage;
			if (bitmapImage == null)
			{
				bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
				BmpBitmapEncoder bmpBitmapEncoder = new BmpBitmapEncoder();
				bmpBitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));
				using (MemoryStream memoryStream = new MemoryStream())
				{
					bmpBitmapEncoder.Save(memoryStream);
					// Rewinding is needed before decoding. OnLoad reads all pixels during EndInit,
					// before the using block disposes the stream.
					memoryStream.Position = 0L;
					bitmapImage.BeginInit();
					bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
					bitmapImage.StreamSource = memoryStream;
					bitmapImage.EndInit();
				}
			}
			return bitmapImage;
		}

		/// <summary>
		/// Frees the GDI handles created by Bitmap.GetHbitmap.
		/// </summary>
		[DllImport("gdi32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool DeleteObject(IntPtr hObject);
	}
}
