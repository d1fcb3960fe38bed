/*
 * Checks the server for a newer client package, downloads it and installs it over the application
 * directory. Window_Loaded calls checkServer, which reads the local version, connects through one
 * of two server interfaces chosen by verid, and ends the process if the connection fails or the
 * versions match. Otherwise a background task runs downloadZip, which pulls the zip in
 * offset-based chunks into ZenrarenUpdateFiles and sends progress to the UI through the
 * dispatcher. It then calls unZip, whose callback stops the Windows service, kills executables,
 * moves the extracted files into place, records the new version and restarts the service. Fields
 * set early (clientVersionModel, svrVersion, currentVersionFileName, unZipFilePath) are read by
 * the later steps, so those steps must keep this order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.IO;

using EvlaVan.Common;
using EvlaVan.Model;
using Logger = QuaviNex.Common.Logger;

using Newtonsoft.Json;
using System.Threading;


namespace EvlaVan.Views
{
    /// <summary>
    /// ClientUpdate.xaml 的交互逻辑
    /// </summary>
    public partial class ClientUpdate : Window
    {
        private DispatcherTimer m_time = new DispatcherTimer();
        /// <summary>
        /// Filled by getClientVersion; its verid decides which server connection and transfer
        /// interface both checkServer and downloadZip use.
        /// </summary>
        private ClientVersionModel clientVersionModel = null;

        /// <summary>
        /// Progress as a fraction from 0 to 1, written by the download thread and read by
        /// dispatcher callbacks that show it as a whole percent.
        /// </summary>
        private double m_Percent = 0;

        /// <summary>
        /// Version string reported by the server; it names the downloaded zip and is written to the
        /// ini file after a complete install.
        /// </summary>
        private string svrVersion = "";

        /// <summary>
        /// Extraction folder set in unZip; the callback strips it from each extracted path to get
        /// the path relative to the application directory.
        /// </summary>
        private string unZipFilePath = "";

        private string appPath = AppDomain.CurrentDomain.BaseDirectory;

        private string svrUrl = "";

        /// <summary>
        /// Zip name of the version being installed; deleteDownloadFile skips files with this name.
        /// </summary>
        private string currentVersionFileName = "";

        public ClientUpdate()
        {
            InitializeComponent();
            circleProgressBar.CurrentValue1 = 0;
        }

        /// <summary>
        /// A non-empty url replaces the built-in server endpoint that checkServer falls back to.
        /// </summary>
        public ClientUpdate(string url):
            this()
        {
            svrUrl = url;
        }


        /// <summary>
        /// Each tick adds 0.01, so about 100 ticks reach 1.0; past 1 the value is clamped, the
        /// timer stops and the window closes.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            m_Percent +=0.1 / 10;
            if (m_Percent > 1)
            {
                m_Percent = 1;
                m_time.Stop();
                this.Close();
            }
            circleProgressBar.CurrentValue1 = m_Percent;
            // The int cast truncates, so 0.379 is shown as "37%".
            var percent = (int)(m_Percent * 100) + "%";
            this.lblStartMeg.Content = "升级中" + percent;
        }

        private void checkServer()
        {
            string clientVer = getClientVersion();
            var dataServerConfUrl = svrUrl;  
            if (string.IsNullOrEmpty(svrUrl)) 
            {
                dataServerConfUrl = "http://192.168.31.153:9800/SingletonServer.rem"; 
            }
            var retServerMsg = "";
            bool isEnable = true;
            // These verid values connect through ConnectServer and ILocalServer, and all others
            // through Connect and IServer. downloadZip repeats the same list, so both lists must
            // change together.
            if (clientVersionModel.verid == "12" || clientVersionModel.verid == "13" || clientVersionModel.verid == "14" || clientVersionModel.verid == "15" || clientVersionModel.verid == "19" || clientVersionModel.verid == "21")
            {
                isEnable = DataServerHelper.ConnectServer(dataServerConfUrl);
                if (isEnable)
                {
                    svrVersion = DataServerHelper.ILocalServer.GetSvrClientVersion();
                }
            }
            else
            {
                isEnable = DataServerHelper.Connect(dataServerConfUrl, true, out retServerMsg);
                if (isEnable)
                {
                    svrVersion = DataServerHelper.IServer.GetSvrClientVersion();
                }
            }

            // Environment.Exit ends the whole process, not only this window.
            if (isEnable == false)
            {
                System.Environment.Exit(0);
                return;
            }
            if (clientVersionModel == null)
            {
                System.Environment.Exit(0);
            }
            // The versions are compared as plain strings, so any difference starts a download, not
            // only a newer server version.
            if(svrVersion != clientVer)
            {
                // The download runs on a thread-pool task so the Loaded handler returns; from
                // there every control update has to go through the dispatcher.
                Task.Factory.StartNew(() => {
                    this.downloadZip();
                });
            }
            else
            {
                System.Environment.Exit(0);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            checkServer();
        }

        /// <summary>
        /// Returns an empty string when no model is found, and stores the model in the field as a
        /// side effect that checkServer relies on before it reads verid.
        /// </summary>
        private string getClientVersion()
        {
            string version = "";

            clientVersionModel = VersionHelper.GetClientVersionModel();

            if (clientVersionModel != null)
            {
                version = clientVersionModel.ver;
            }

            return version;
        }

        private void downloadZip()
        {
            var verZipFileName = this.svrVersion + ".zip";
            var downloadFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenrarenUpdateFiles");
            if (!Directory.Exists(downloadFilePath)) 
            {
                Directory.CreateDirectory(downloadFilePath);
            }
            currentVersionFileName = verZipFileName;
            var newFile = Path.Combine(downloadFilePath, verZipFileName);
            // FileMode.Create truncates an existing zip of the same name, so every download starts
            // again from offset zero.
            FileStream fs = new FileStream(newFile, FileMode.Create);

            long svrFileSize = 0;  //文件总大小
            long clientFileSize = 0; //原有文件大小
            // clientFileSize is the offset passed to the server, which returns the next chunk and
            // the total size. With a total of 2500 and chunks of 1000, the offsets are 0, 1000 and
            // 2000, and the loop stops at 2500.
            do
            {
                Byte[] dataBytes = null;
                if (clientVersionModel.verid == "12" || clientVersionModel.verid == "13" || clientVersionModel.verid == "14" || clientVersionModel.verid == "15" || clientVersionModel.verid == "19" || clientVersionModel.verid == "21")
                {
                    dataBytes = DataServerHelper.ILocalServer.TransferFileByte(out svrFileSize, clientFileSize);
                }
                else
                {
                    dataBytes = DataServerHelper.IServer.TransferFileByte(out svrFileSize, clientFileSize);
                }
                fs.Seek(clientFileSize, SeekOrigin.Begin);
                fs.Write(dataBytes, 0, dataBytes.Length);
                clientFileSize = clientFileSize + dataBytes.Length;
                //进度
                m_Percent =(double) clientFileSize / (double)svrFileSize;
                // BeginInvoke queues the update without waiting, so the callback reads m_Percent
                // when it runs and may show a later value.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => {  //在hanadler中直接使用主线程Dispatcher  
                     //处理控件,Application.Current.Dispatcher也可换成控件Dispatcher
                        circleProgressBar.CurrentValue1 = m_Percent;
                        var percent = (int)(m_Percent * 100) + "%";
                        this.lblStartMeg.Content = "下载中" + percent;
                 }));
                
            } while (clientFileSize < svrFileSize);
            // The stream is closed before extraction so the zip can be opened by the unzip helper.
            fs.Close();

            // Logging failures are swallowed so they cannot stop the install.
            try
            {
                Logger.Write(@"Start Update Client Program !");
            }
            catch 
            { 
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            { 
                this.lblStartMeg.Content = "升级中";
                int tempInt = 0;
                while (true)
                {
                    Thread.Sleep(1000);
                    System.Windows.Forms.Application.DoEvents();
                    tempInt = tempInt + 1;
                    if (tempInt % 4 == 0)
                    {
                        this.lblStartMeg.Content = "升级中";
                    }
                    else
                    {
                        this.lblStartMeg.Content += ".";
                    }
                }
            }));
            // Extraction runs on the background thread, and the file installation happens inside
            // unZipCallbackRes.
            unZip(newFile);

            // This is queued after unZip returns, whether or not extraction succeeded.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            { 
                this.lblStartMeg.Content = "升级完成";
            }));
        }

        private void unZip(string filePath) 
        {
            try
            {
                SharpZipHelper.UnZipDelegate unZipCallback = new SharpZipHelper.UnZipDelegate(unZipCallbackRes);

                // Extracts into an UpdateFiles folder beside the zip; the field keeps that path
                // for the callback.
                unZipFilePath = Path.Combine(Path.GetDirectoryName(filePath), "UpdateFiles");
                // Any exception from extraction is swallowed here, and downloadZip goes on to show
                // the completion text.
                SharpZipHelper.UnZip(filePath, unZipFilePath, unZipCallback,true);
            }
            catch 
            {
            }
        }

        private void unZipCallbackRes(string resmsg, string unZipPath) 
        {
            // The result text is compared case-insensitively with "ok"; any other result installs
            // nothing.
            if (resmsg.ToLower() == "ok")
            {
                try
                {
                    Logger.Write("Update Zip Has Download OK！Now We Start Move Update Client File……");
                }
                catch 
                { 
                }
                // Removes zips of other versions and keeps the one just downloaded.
                deleteDownloadFile();
                List <string> allFiles = new List <string>();
                // The package has to contain an Update_All_Files folder; if no files are gathered
                // from it, nothing is replaced and the service is left alone.
                string updateUnzipFilePath = Path.Combine(unZipPath, "Update_All_Files");
                FileOperate.GetAllFilesDir(allFiles, updateUnzipFilePath);
                if (allFiles != null && allFiles.Count > 0) 
                {
                    // Stops the service before files are replaced; the matching
                    // OperateWindowsServer(true) below restarts it.
                    VersionHelper.OperateWindowsServer(false);
                    List<string> AllclientAllFiles = new List<string>();
                    FileOperate.GetAllFilesDir(AllclientAllFiles, appPath);
                    // Every file under the application directory whose path contains ".exe" is
                    // passed to KillProcess, and failures for single files are ignored, followed
                    // by a two-second pause before any file is touched.
                    var killProcessList =  AllclientAllFiles.Where(s => s.ToLower().Contains(".exe")).ToList();
                    foreach (var exefile in killProcessList)
                    {
                        try
                        {
                            VersionHelper.KillProcess(exefile);
                        }
                        catch 
                        { 
                        }
                    }
                    Thread.Sleep(2000);
                    // Cleared by any exception in the loop; only a pass with no exception records
                    // the new version.
                    bool allMoved = true;
                    foreach (var item in allFiles)
                    {
                        try
                        {
                            var fileDirPath = Path.Combine(unZipFilePath, "Update_All_Files");
                            // Example: item ...\UpdateFiles\Update_All_Files\sub\a.dll becomes
                            // sub\a.dll, and the target is appPath\sub\a.dll.
                            var uppdatePath = item.Replace(fileDirPath + "\\", string.Empty);
                            var fileName = Path.GetFileName(item);
                            var clientFileZipPath = Path.Combine(appPath, uppdatePath);
                            if (File.Exists(clientFileZipPath))
                            {
                                fileName = fileName.ToLower();
                                // The listed reader DLLs keep their local copy; the package copy
                                // is deleted and the item skipped.
                                if (fileName == "rf003reader.dll" || fileName == "rf008reader_pub.dll" || fileName == "rf008reader_pub_jy.dll" || fileName == "rf009reader_pub.dll" || fileName == "d12.dll" || fileName == "d12c.dll" || fileName == "prorfl.dll")
                                {
                                    if (File.Exists(item))
                                    {
                                        File.Delete(item);
                                        Logger.Write("The File Is Not To Replace Copy! File Name Is :" + fileName);
                                    }
                                    continue;
                                }
                                else
                                {
                                    // The existing local file is deleted so that File.Move below
                                    // can move the new one into its place.
                                    File.Delete(clientFileZipPath);
                                    Logger.Write("Update Zip Has Download OK！File Local File:" + fileName);
                                }
                            }
                            else
                            {
                                // For a new file such as a\b\c.dll, the directory part a\b is
                                // taken and appPath\a and appPath\a\b are created if missing.
                                if (uppdatePath.Contains("\\"))
                                {
                                    uppdatePath = uppdatePath.Substring(0, uppdatePath.LastIndexOf('\\'));
                                    var dirArr = uppdatePath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
                                    if (dirArr != null)
                                    {
                                        var newdirPath = appPath;
                                        foreach (var dirname in dirArr)
                                        {
                                            newdirPath = Path.Combine(newdirPath, dirname);
                                            if (!Directory.Exists(newdirPath))
                                            {
                                                Directory.CreateDirectory(newdirPath);
                                            }
                                        }
                                    }
                                }
                            }
                            // Files of these service libraries are not installed: both the local
                            // copy and the package copy are deleted.
                            if (item.ToLower().Contains("tzxmemprolocalserverlib") || item.Contains("tzxmemprolocalservice"))
                            {
                                try
                                {
                                    if (File.Exists(clientFileZipPath))
                                    {
                                        Logger.Write("Client Update!Server File Need Delete!File :" + clientFileZipPath);
                                        File.Delete(clientFileZipPath);
                                    }
                                    File.Delete(item);
                                    Logger.Write("Client Update!Server File Need Delete!File :" + item);  
                                                                    
                                }
                                catch 
                                { 
                                }
                                continue;
                            }

                            if (item.ToLower().Contains("restaurantlocalservice") || item.Contains("tzxlocalserverlib"))
                            {
                                try
                                {
                                    if (File.Exists(clientFileZipPath))
                                    {
                                        Logger.Write("Client Update!Server File Need Delete!File :" + clientFileZipPath);
                                        File.Delete(clientFileZipPath);
                                    }
                                    Logger.Write("Client Update!Server File Need Delete!File :" + item);
                                    File.Delete(item);
                                }
                                catch { }
                                continue;
                            }
                            if (File.Exists(item))
                            {
                                File.Move(item, clientFileZipPath);
                            }
                        }
                        catch 
                        { 
                            allMoved = false;
                        }
                    }
                    // The version and date are written only after a pass with no exception, while
                    // ignoreversion is cleared in every case.
                    if (allMoved)
                    {
                        VersionHelper.WriteIniFile("Info", "ver", svrVersion);
                        VersionHelper.WriteIniFile("Info", "time", System.DateTime.Now.ToString("yyyy-MM-dd"));
                    }
                    VersionHelper.WriteIniFile("Other", "ignoreversion", "");

                    VersionHelper.OperateWindowsServer(true);
                    // Cleans up the download folder again after the install.
                    deleteDownloadFile();
                }
            }
        }

        /// <summary>
        /// Deletes every file in the download folder whose lowercased name differs from
        /// currentVersionFileName, ignoring failures for single files.
        /// </summary>
        private void deleteDownloadFile()
        {
            var downfiles = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenrarenUpdateFiles")).ToList();
            if (downfiles == null && downfiles.Count == 0)
            {
                return;
            }
            foreach (var item in downfiles)
            {
                if (Path.GetFileName(item).ToLower() != currentVersionFileName)
                {
                    try
                    {
                        if (File.Exists(item))
                        {
                            File.Delete(item);
                        }
                    }
                    catch 
                    { 
                    }
                }
            }
        }


    }
}
