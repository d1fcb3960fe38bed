using System;
using System.IO;

namespace QuaviNex.Device
{
    /// <summary>
    /// Turns a raw fingerprint image (one grey byte per pixel, rows from the top) into an 8-bit
    /// greyscale BMP file in memory.
    /// </summary>
    public static class BitmapFormat
    {
        public static void GetBitmap(byte[] buffer, int nWidth, int nHeight, ref MemoryStream ms)
        {
            // BMP rows are padded to 4 bytes and stored bottom-up.
            int rowSize = (nWidth + 3) / 4 * 4;
            int paletteSize = 256 * 4;
            int headerSize = 14 + 40 + paletteSize;
            int imageSize = rowSize * nHeight;

            BinaryWriter writer = new BinaryWriter(ms);
            // BITMAPFILEHEADER
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(headerSize + imageSize);
            writer.Write((short)0);
            writer.Write((short)0);
            writer.Write(headerSize);
            // BITMAPINFOHEADER
            writer.Write(40);
            writer.Write(nWidth);
            writer.Write(nHeight);
            writer.Write((short)1);
            writer.Write((short)8);
            writer.Write(0);
            writer.Write(imageSize);
            writer.Write(0);
            writer.Write(0);
            writer.Write(256);
            writer.Write(0);
            // Grey palette: entry i is (i, i, i).
            for (int i = 0; i < 256; i++)
            {
                writer.Write((byte)i);
                writer.Write((byte)i);
                writer.Write((byte)i);
                writer.Write((byte)0);
            }
            byte[] row = new byte[rowSize];
            for (int y = nHeight - 1; y >= 0; y--)
            {
                Array.Clear(row, 0, rowSize);
                Array.Copy(buffer, y * nWidth, row, 0, nWidth);
                writer.Write(row);
            }
            writer.Flush();
            ms.Position = 0;
        }
    }
}
