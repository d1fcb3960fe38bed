using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace QuaviNex.Common
{
    /// <summary>
    /// Zips one file (an exported data script, a log) with SharpZipLib.
    /// </summary>
    public class SharpZipHelper
    {
        /// <summary>
        /// Writes fileToZip as the single entry of zipFile. password protects the entry when not
        /// empty; compressionLevel is 0 (store) to 9 (best); blockSize is the copy buffer size.
        /// An existing zipFile is replaced only when overWrite is true. False when the file could
        /// not be zipped.
        /// </summary>
        public static bool ZipFile(string fileToZip, string zipFile, string password, int compressionLevel, int blockSize, bool overWrite)
        {
            if (!File.Exists(fileToZip) || (!overWrite && File.Exists(zipFile)))
            {
                return false;
            }
            try
            {
                using (FileStream input = File.OpenRead(fileToZip))
                using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipFile)))
                {
                    zip.SetLevel(compressionLevel);
                    if (!string.IsNullOrEmpty(password))
                    {
                        zip.Password = password;
                    }
                    ZipEntry entry = new ZipEntry(Path.GetFileName(fileToZip));
                    entry.DateTime = File.GetLastWriteTime(fileToZip);
                    entry.Size = input.Length;
                    zip.PutNextEntry(entry);
                    byte[] buffer = new byte[blockSize > 0 ? blockSize : 4096];
                    int count;
                    while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        zip.Write(buffer, 0, count);
                    }
                    zip.CloseEntry();
                    zip.Finish();
                }
                return true;
            }
            catch (Exception ex)
            {
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(SharpZipHelper), "zip " + fileToZip + " failed", ex);
                return false;
            }
        }
    }
}
