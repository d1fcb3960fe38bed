using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace EvlaVan.Common
{
    /// <summary>
    /// Unzips a downloaded update package with SharpZipLib, then calls back with "ok" and the
    /// folder it unzipped to, or with the error text when unzipping failed.
    /// </summary>
    public class SharpZipHelper
    {
        public delegate void UnZipDelegate(string resmsg, string unZipPath);

        public static void UnZip(string zipFilePath, string unZipPath, UnZipDelegate callBack, bool overWrite)
        {
            string resmsg = "ok";
            try
            {
                if (!Directory.Exists(unZipPath))
                {
                    Directory.CreateDirectory(unZipPath);
                }
                FastZip fastZip = new FastZip();
                fastZip.ExtractZip(zipFilePath, unZipPath, overWrite ? FastZip.Overwrite.Always : FastZip.Overwrite.Never, null, null, null, true);
            }
            catch (Exception ex)
            {
                resmsg = ex.Message;
            }
            if (callBack != null)
            {
                callBack(resmsg, unZipPath);
            }
        }
    }
}
