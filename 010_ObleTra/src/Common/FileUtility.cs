using System.IO;
using System.IO.Compression;

namespace ObleTra.Common
{
    /// <summary>
    /// 文件压缩
    /// </summary>
    public static class FileUtility
    {
        /// <summary>
        /// 把一个文件压缩成zip，文件放在zip内以目录名命名的文件夹下
        /// </summary>
        public static void CompressFile(string sourceFile, string zipFile, string directoryName)
        {
            if (File.Exists(zipFile))
            {
                File.Delete(zipFile);
            }
            using (ZipArchive zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(sourceFile, directoryName + "/" + Path.GetFileName(sourceFile));
            }
        }
    }
}
