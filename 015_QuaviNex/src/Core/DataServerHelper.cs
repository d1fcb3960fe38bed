/*
 * Keeps one process-wide client channel to the data service in a static field, along with the
 * address it was built from. Connect turns a bare "host:port" into a full address, builds an HTTP
 * binding with MTOM encoding and ten-minute timeouts, and creates and opens the channel. It then
 * starts three background jobs and returns without waiting for them: one deletes old log files,
 * one prunes the temp folder, and one sets the local clock from the server's time.
 * CreateServerProxy repeats Connect with the stored address, and the background jobs swallow every
 * error they meet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using System.ServiceModel;
using QuaviNex.Common;

namespace QuaviNex.Core
{
    public class DataServerHelper
    {
        /// <summary>
        /// Address from the last Connect, already expanded; it is stored before the binding is
        /// built, so it is kept even when that Connect then fails. It is empty until Connect first
        /// runs.
        /// </summary>
        public static string strURL = "";
        /// <summary>
        /// Replaced by each Connect and read by the time-sync job; if Open throws, this already
        /// holds the new channel, which was never opened.
        /// </summary>
        public static QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService IServer = null;
        
        /// <summary>
        /// Returns true once the channel object is created; no call reaches the server here, so a
        /// bad address or unreachable service surfaces only on the first real call. url is either
        /// the full service address or "host:port", which stands for http://host:port/DataService.
        /// </summary>
        public static bool Connect(string url, bool httpBinary, ref string err)
        {
            try
            {
                if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    url = "http://" + url + "/DataService";
                }
                strURL = url;

                BasicHttpBinding binding = new BasicHttpBinding();
                binding.Security.Mode = BasicHttpSecurityMode.None;
                binding.MessageEncoding = WSMessageEncoding.Mtom;
                // Lets the client accept responses of any size up to int.MaxValue bytes, about 2
                // GB.
                binding.MaxReceivedMessageSize = int.MaxValue; ;
                binding.ReceiveTimeout = new TimeSpan(0, 10, 0);
                binding.OpenTimeout = new TimeSpan(0, 10, 0);
                binding.SendTimeout = new TimeSpan(0, 10, 0);
                binding.CloseTimeout = new TimeSpan(0, 10, 0);
                var address = new EndpointAddress(url);
                var pointFactory = new ChannelFactory<ILocalService>(binding, address);
                IServer = pointFactory.CreateChannel();
                // Opened here, before the background calls below and the caller's own calls race to
                // open it on first use (Mono's client refuses a second open while one is running).
                ((ICommunicationObject)IServer).Open();
                err = "";

                // Each job is queued to a thread-pool thread and none is awaited, so Connect
                // returns before they finish and they may run in any order.
                new System.Windows.Forms.MethodInvoker(DeleteLog).BeginInvoke(null, null);
                new System.Windows.Forms.MethodInvoker(DeleteTemp).BeginInvoke(null, null);
                new System.Windows.Forms.MethodInvoker(SyncTimeInner).BeginInvoke(null, null);
                return true;
            }
            catch (Exception ex)
            {
                // The message goes back to the caller, and false is returned.
                err = ex.Message;
            }

            return false;
        }

        /// <summary>
        /// Builds a new IServer channel to the address of the last Connect, for use after calls
        /// on the old channel failed.
        /// </summary>
        public static void CreateServerProxy()
        {
            string err = "";
            // The result and error text are dropped, so a failed rebuild is not reported here.
            Connect(strURL, false, ref err);
        }

        /// <summary>
        /// Age limit in days for log files. For example, a file last written 31 days ago gives
        /// LastWriteTime + 30 days = yesterday, which is earlier than now, so it is deleted.
        /// </summary>
        private static int keepDays = 30;

        /// <summary>
        /// Prunes only the top-level files of Log and then of Log\Host. If Log exists but holds no
        /// files directly, the early return skips the Host pass. If Log is missing, the exception
        /// is caught and the Host pass still runs.
        /// </summary>
        private static void DeleteLog()
        {
            try
            {
                string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                var files = System.IO.Directory.GetFiles(path);

                if (files == null || files.Length == 0)
                    return;

                foreach (string file in files)
                {
                    var fi = new System.IO.FileInfo(file);

                    if (fi == null)
                        continue;

                    if ((fi.LastWriteTime.AddDays(keepDays) < DateTime.Now))
                    {
                        try
                        {
                            // Caught per file, so a locked or read-only file does not stop the
                            // rest of the loop.
                            System.IO.File.Delete(file);
                        }
                        catch
                        {
                        }
                    }
                }

            }
            catch
            {
            }

            try
            {
                string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "Host");
                var files = System.IO.Directory.GetFiles(path);
                
                if (files == null || files.Length == 0)
                    return;

                foreach (string file in files)
                {
                    var fi = new System.IO.FileInfo(file);
                    
                    if (fi == null)
                        continue;
                    
                    if ((fi.LastWriteTime.AddDays(keepDays) < DateTime.Now))
                    {
                        try
                        {
                            System.IO.File.Delete(file);
                        }
                        catch
                        {
                        }
                    }
                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// Compares server and local time as text down to the second, so fractions are ignored. For
        /// example, 12:00:05 against 12:00:04 differ, and the local clock is set; any failure, such
        /// as an unreachable server, leaves the clock as it was.
        /// </summary>
        private static void SyncTimeInner()
        {
            try
            {
                if (IServer != null)
                {
                    DateTime serverTime = IServer.GetServerDateTime();
                    string strServerTime = serverTime.ToString("yyyy-MM-dd HH:mm:ss");
                    string localTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    if (strServerTime != localTime)
                    {
                        SystemTimeHelper.SetLocalTimeByStr(strServerTime);
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Prunes %TEMP%\tzxtemp together with its immediate subfolders. Files older than two days
        /// are deleted. Subfolders are removed only on a run that finds no files at all, and then
        /// only if they are empty, because Directory.Delete without recursion fails on a non-empty
        /// folder.
        /// </summary>
        private static void DeleteTemp()
        {
            try
            {
                List<string> dirs = new List<string>();
                string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tzxtemp");
                List<string> files = new List<string>();
                // If the folder does not exist, GetDirectories throws and the outer catch ends the
                // job silently.
                var d = new System.IO.DirectoryInfo(path);

                System.IO.DirectoryInfo[] subdir = d.GetDirectories();

                if (subdir != null && subdir.Length > 0)
                {
                    foreach (System.IO.DirectoryInfo info in subdir)
                    {
                       var dirfiles = System.IO.Directory.GetFiles(info.FullName);

                        if (dirfiles != null && dirfiles.Length > 0)
                        {
                            files.AddRange(dirfiles.ToList());
                        }
                        dirs.Add(info.FullName);
                        
                    }
                }
                var fs = System.IO.Directory.GetFiles(path);
                if (fs != null && fs.Length > 0)
                {
                    files.AddRange(fs.ToList());
                }
                
                

                if (files == null || files.Count == 0)
                {
                    if (dirs != null)
                    {
                        foreach (var item in dirs)
                        {
                            try
                            {
                                System.IO.Directory.Delete(item);
                            }
                            catch
                            {
                            }
                        }

                    }

                    return;
                }

                foreach (string file in files)
                {
                    try
                    {
                        var fi = new System.IO.FileInfo(file);

                        if (fi == null)
                            continue;

                        // Two-day limit: a file last written 49 hours ago is deleted, while one
                        // written 47 hours ago is kept.
                        if ((fi.LastWriteTime.AddDays(2) < DateTime.Now))
                        {
                            try
                            {
                                System.IO.File.Delete(file);
                            }
                            catch
                            {
                                // Skips the pause below when a delete fails.
                                continue;
                            }
                        }

                        // The pause follows every file that is checked without a failed delete, so
                        // 1000 files add about 10 seconds.
                        System.Threading.Thread.Sleep(10);
                    }
                    catch
                    {
                    }
                }

            }
            catch
            {
            }
        }
    }


}
