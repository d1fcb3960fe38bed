/*
 * Static file-system helpers: a recursive folder copy, a chunked single-file copy and a recursive
 * file listing, plus a declaration of the Windows shell change-notification function. The copy
 * methods swallow exceptions, CopyDirectory silently and FileCopy by returning false, while
 * GetAllFilesDir lets them reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvlaVan.Common
{
    public class FileOperate
    {
        /// <summary>
        /// Declares the Windows shell call that announces changed items; the event id, flags and
        /// item pointers are passed straight to shell32.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shell32.dll")]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);
        
        /// <summary>
        /// 文件夹复制
        /// </summary>
        /// <param name="sourceDirName">源文件夹</param>
        /// <param name="destDirName">目标文件夹</param>
        public static void CopyDirectory(string sourceDirName, string destDirName)
        {
            try
            {
                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                    // A newly created folder takes the source folder's attributes, such as hidden;
                    // a folder that already exists keeps its own.
                    File.SetAttributes(destDirName, File.GetAttributes(sourceDirName));
                }
                // Ensures a trailing separator so file and folder names can be appended by plain
                // concatenation.
                if (destDirName[destDirName.Length - 1] != Path.DirectorySeparatorChar)
                    destDirName = destDirName + Path.DirectorySeparatorChar;
                string[] files = Directory.GetFiles(sourceDirName);
                foreach (string file in files)
                {
                    File.Copy(file, destDirName + Path.GetFileName(file), true);
                    // Copied files are reset to Normal, which clears a read-only flag taken from
                    // the source so a later overwrite of the same copy is not refused.
                    File.SetAttributes(destDirName + Path.GetFileName(file), FileAttributes.Normal);
                }
                string[] dirs = Directory.GetDirectories(sourceDirName);
                foreach (string dir in dirs)
                {
                    // Each nested call catches its own exceptions, so a failure inside one
                    // subfolder abandons only that branch and copying goes on with the next
                    // sibling.
                    CopyDirectory(dir, destDirName + Path.GetFileName(dir));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="oldFilePathAndName"></param>
        /// <param name="newFilePathAndName"></param>
        public static bool FileCopy(string oldFilePathAndName, string newFilePathAndName)
        {
            bool issuccess = true;
            try
            {
                int Length = 1024 * 1024;
                byte[] buffer = new byte[Length];
                FileStream inFile = new FileStream(oldFilePathAndName, FileMode.Open);
                FileStream outFile = new FileStream(newFilePathAndName, FileMode.Create);
                long fileLength = inFile.Length;
                // Copies whole 1 MiB chunks first, then the remainder: a 2621440-byte file gives
                // two full chunks and a remainder of 524288 bytes; an existing target is truncated
                // by FileMode.Create.
                for (long i = 0; i < fileLength / Length; i++)
                {
                    inFile.Read(buffer, 0, Length);
                    outFile.Write(buffer, 0, Length);
                    outFile.Flush();
                }
                int mod = Convert.ToInt32(fileLength % Length);
                inFile.Read(buffer, 0, mod);
                outFile.Write(buffer, 0, mod);
                outFile.Flush();
                inFile.Close();
                outFile.Close();
            }
            catch (Exception)
            {
                issuccess = false;
            }

            return issuccess;
        }

        /// <summary>
        /// 解压缩文件
        /// </summary>
        /// <param name="zipFilePath"></param>
        /// <param name="targetDir"></param>
        public static void UnZipFile(string zipFilePath, string targetDir)
        {


        }

        /// <summary>
        /// 获取文件夹和文件
        /// </summary>
        /// <param name="list"></param>
        /// <param name="dirPath"></param>
        public static void GetAllFilesDir(List<string> list, string dirPath)
        {
            DirectoryInfo dir = new DirectoryInfo(dirPath);

            // Only files are collected; subfolders are walked but their own paths never enter the
            // list, and a folder's files come before those of its subfolders.
            List<string> folders = Directory.GetFiles(dirPath).ToList<string>();

            list.AddRange(folders);

            DirectoryInfo[] dirs = dir.GetDirectories();

            foreach (DirectoryInfo file in dirs)
            {
                GetAllFilesDir(list, file.FullName);
            }
        }

    }
}
