/*
 * Checks a server for a newer program version and, once the user agrees, downloads the package and
 * installs it over the application folder. Window_Loaded reads the online and local version models
 * on a worker thread, then shows the update log and the buttons on the UI thread. btnUpdate_Click
 * starts an asynchronous download. Next, downloadFile saves and unzips the archive, and
 * unZipCallbackRes stops the Windows service, kills executables, moves the files and restarts the
 * service. The steps share state through fields: softVersionModel must be filled by a successful
 * check before the update path reads it, and unZipFilePath, downloadZipFilePath and
 * currentVersionFileName are set on the way for later steps to use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using HtmlAgilityPack;
using Html2Markdown;
using Html2Markdown.Scheme;
using EvlaVan.Common;
using EvlaVan.Model;
using Logger = QuaviNex.Common.Logger;
using static EvlaVan.Common.SharpZipHelper;

namespace EvlaVan.Views
{
    /// <summary>
    /// Interaction logic for ServerUpdate.xaml
    /// </summary>
    public partial class ServerUpdate : Window
    {
        /// <summary>
        /// These are passed to the shell's SHChangeNotify after unzipping: the
        /// file-association-changed event, with ID-list item flags and no items.
        /// </summary>
        private const uint SHCNE_ASSOCCHANGED = 0x08000000;
        private const uint SHCNF_IDLIST = 0;

        /// <summary>
        /// Set by getServerVersion. btnUpdate_Click, downloadFile, unZipCallbackRes and
        /// cbxIgnore_Checked all read it without a null check.
        /// </summary>
        ServerVersionModel softVersionModel;
        ClientVersionModel clientVersionModel;
        /// <summary>
        /// Set by unZip to the "UpdateFiles" folder next to the zip. The move loop removes this
        /// prefix from each file path to get the path relative to the application folder.
        /// </summary>
        string unZipFilePath = "";
        string downloadZipFilePath = "";
        /// <summary>
        /// Becomes true once the update starts. After that, isClickYes asks for confirmation before
        /// exiting.
        /// </summary>
        bool isUpdateFile = false;
        string appPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The lowercased zip name of the current download. deleteDownloadFile keeps this file and
        /// deletes the other files in the folder.
        /// </summary>
        string currentVersionFileName = "";
        /// <summary>
        /// When true, the update starts without a click as soon as the check finds a newer version
        /// that is not ignored.
        /// </summary>
        bool autoUpdate = false;

        public ServerUpdate()
        {
            InitializeComponent();
          
        }
        public ServerUpdate(bool startUpdate)
            : this()
        {
            autoUpdate = startUpdate;
        }

        /// <summary>
        /// The window can be dragged by pressing the left button anywhere on it.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed) DragMove();
        }
        /// <summary>
        /// The network and file reads run on a thread-pool thread, so the window stays responsive
        /// while "checking" is shown. Everything that touches controls is sent back through the
        /// dispatcher.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
          
            txtDes.Text = "正在检查更新...";
            
            System.Threading.ThreadPool.QueueUserWorkItem((s) =>
            {

                try
                {
                    string versionServer = getServerVersion();
                    string versionClient = getClientVersion();
                    // The log page is fetched only when the server check succeeded. getWebClient
                    // returns an empty string on any failure.
                    string logHtml = softVersionModel != null && !string.IsNullOrEmpty(versionServer) ? getWebClient(softVersionModel.update_log_url) : "";
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(
                    () =>
                    {

                        // The checks run in this order: no server data, identical version strings,
                        // CompareVersion false, and the ignored version. Only when all of them
                        // fail are the log and the update buttons shown.
                        if (softVersionModel == null || string.IsNullOrEmpty(versionServer))
                        {
                            txtDes.Text = "无法连接到网络，请稍后重试！";
                            this.btnCancle.Visibility = Visibility.Visible;
                            btnCancle.Content = "我知道了";
                            return;
                        }

                        this.lblMsg.Visibility = Visibility.Visible;

                        this.lblMsg.Content = "当前版本：V" + versionClient;


                        // An exact string match is tested first. Only a true result from
                        // CompareVersion(server, client) goes on to offer the update.
                        if (versionServer == versionClient)
                        {
                            txtDes.Text = "当前安装版本已经是最新版本，无需升级";
                            this.btnCancle.Visibility = Visibility.Visible;
                            btnCancle.Content = "我知道了";
                            this.lblMsg.Margin = new Thickness(30, 0, 0, 0);
                            return;
                        }

                        bool resComp = VersionHelper.CompareVersion(versionServer, versionClient);
                        if (!resComp)
                        {
                            txtDes.Text = "本地客户端已经是最新版本" + versionClient + "\r\n";
                            txtDes.Text += "没有检测到更新的版本需要升级";
                            this.btnCancle.Visibility = Visibility.Visible;
                            btnCancle.Content = "我知道了";
                            this.lblMsg.Margin = new Thickness(30, 0, 0, 0);
                            return;
                        }

                        // clientVersionModel.ignoreversion holds the version that
                        // cbxIgnore_Checked saved. It is cleared again after an install.
                        if (clientVersionModel != null && clientVersionModel.ignoreversion == versionServer)
                        {
                            txtDes.Text = "最新版" + versionServer + "\r\n";
                            txtDes.Text += "该版本已经忽略更新，没有检测到更新的版本需要升级";
                            this.btnCancle.Visibility = Visibility.Visible;
                            btnCancle.Content = "我知道了";
                            this.lblMsg.Margin = new Thickness(30, 0, 0, 0);
                            return;
                        }

                        string descUrl = softVersionModel.update_log_url;
                        string html = logHtml;

                        lbVersion.Content = "最新版本：V" + versionServer;

                        // Only the inner HTML of the element with id "write" is shown. It is
                        // converted to Markdown, and horizontal rules, "#" characters and span
                        // tags are stripped. If the element is missing or the text is empty, the
                        // earlier status text stays.
                        HtmlDocument doc = new HtmlDocument();
                        doc.LoadHtml(html);
                        HtmlNode node = doc.GetElementbyId("write");

                        if (node != null)
                        {
                            string replacedStr = node.InnerHtml;
                            Html2Markdown.Scheme.Markdown markdown = new Html2Markdown.Scheme.Markdown();
                            Converter converter = new Converter();
                            string markdownText = converter.Convert(replacedStr);
                            if (!string.IsNullOrEmpty(markdownText))
                            {
                                markdownText = markdownText.Replace("\r\n\r\n* * *", string.Empty);
                                markdownText = markdownText.Replace("#", "");
                                markdownText = markdownText.Replace("<span>", string.Empty);
                                markdownText = markdownText.Replace("</span>", string.Empty);
                                this.txtDes.Text = markdownText;
                            }
                        }

                        this.cbxIgnore.Visibility = Visibility.Visible;
                        this.btnCancle.Visibility = Visibility.Visible;
                        this.btnUpdate.Visibility = Visibility.Visible;

                        // Raising the Click event runs btnUpdate_Click exactly as a user click
                        // would.
                        if (autoUpdate)
                            btnUpdate.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

                    }));
                }
                catch (Exception e2)
                {

                    throw e2;
                }
            });

        }

        /// <summary>
        /// Exits the whole process, not just this window.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }


        /// <summary>
        /// Both handlers are detached and the buttons disabled, so a second click cannot start
        /// another download. Cancel can also no longer exit halfway through an update.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            this.btnUpdate.Click -= btnUpdate_Click;
            this.btnCancle.Click -= btnCancel_Click;

            this.btnUpdate.IsEnabled = false;
            this.btnCancle.IsEnabled = false;

            

            this.cbxIgnore.Visibility = Visibility.Hidden;
            this.btnUpdate.Opacity = 0.5;
            this.lblMsg.Visibility = Visibility.Visible;
            // The URL comes from the model filled in during Window_Loaded. This button is only
            // made visible after that check succeeded.
            string zipurl = softVersionModel.download_url;
            isUpdateFile = true;

            this.lblMsg.Margin = new Thickness(30, 0, 0, 0);

            try
            {
                // This calls getServerVersion again only to log the version. It also replaces
                // softVersionModel with a fresh fetch, and a failure here is ignored.
                string versionServer = getServerVersion();
                Logger.Write("Start Update Server Program !The  New Version Is:" + versionServer);
            }
            catch
            {

            }

            // The download is started from a pool thread so the UI thread returns at once. zipurl
            // was read beforehand on the UI thread.
            System.Threading.ThreadPool.QueueUserWorkItem((o) =>
            {
                update(zipurl);
            });

        }

        /// <summary>
        /// Downloads the whole package into memory. Progress events feed updateProcess, and
        /// downloadFile runs only when the download ended without an error and was not cancelled.
        /// Otherwise nothing further happens.
        /// </summary>
        private void update(string url)
        {
            var wc = new WebClient();
            wc.DownloadProgressChanged += (sender, e) => updateProcess(e.BytesReceived, e.TotalBytesToReceive);
            wc.DownloadDataCompleted += (sender, e) =>
            {
                if (e.Error == null && !e.Cancelled)
                    downloadFile(e.Result);
            };
            wc.DownloadDataAsync(new Uri(url));
        }

        private void downloadFile(byte[] bytes)
        {
            // The package is saved as "<newest_version>.zip" in a download folder under the
            // application base directory. The folder is created if it is missing.
            string strFileName = softVersionModel.newest_version + ".zip";
            string localPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenrarenUpdateFiles");

            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(localPath);
            }

            string zipFilePath = Path.Combine(localPath, strFileName);
            currentVersionFileName = strFileName.ToLower();

            byte[] b = bytes;
            // The downloaded bytes are written to the zip path and the writer is closed before
            // unzipping starts.
            var r = new BinaryWriter(new FileStream(zipFilePath, FileMode.OpenOrCreate));
            r.Write(b);
            r.Flush();
            r.Close();

            // Unzipping runs on another pool thread. Any exception while preparing folders or
            // unzipping ends this work without a message.
            System.Threading.ThreadPool.QueueUserWorkItem((s) =>
            {
                string tempFolderPath = Path.Combine(localPath, "temp");
                try
                {
                    if (!Directory.Exists(tempFolderPath))
                    {
                        Directory.CreateDirectory(tempFolderPath);
                    }
                    string currentPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    downloadZipFilePath = zipFilePath;
                    unZip(zipFilePath);
                }
                catch
                {
                    return;
                }

                try
                {
                    // After unZip returns, the shell is told on the UI thread that file
                    // associations have changed.
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                        () =>
                        {
                            FileOperate.SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
                        }));
                }
                catch
                {

                }

            });



        }


        /// <summary>
        /// Sets the progress bar width in proportion to bytes received. Example: 512 of 2048 bytes
        /// with bProcess 400 wide gives a width of 100. If the total is unknown (0 or less),
        /// nothing is drawn.
        /// </summary>
        private void updateProcess(long current, long total)
        {
            var pre = ((int)((current * 100.0f / total))).ToString() + "%";

            if (total <= 0)
            {
                return;
            }

            // Progress events arrive off the UI thread, so the width change is sent through the
            // rectangle's dispatcher.
            this.rectProcess.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    this.rectProcess.Width = ((float)current / (float)total) * bProcess.ActualWidth;
                }));

        }

        /// <summary>
        /// Reads the whole response as UTF-8 text. Any exception returns an empty string, so
        /// callers cannot tell a failure apart from an empty page.
        /// </summary>
        private string getWebClient(string url)
        {
            string htmlSource = "";
            try
            {
                WebClient webClient = new WebClient();
                Stream stream = webClient.OpenRead(url);
                StreamReader sr = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                htmlSource = sr.ReadToEnd();
                stream.Close();
            }
            catch
            {
            }

            return htmlSource;
        }

        /// <summary>
        /// Extracts into "UpdateFiles" beside the zip, with unZipCallbackRes as the callback. The
        /// zip path is then recorded in the ini file. Exceptions are swallowed.
        /// </summary>
        private void unZip(string filePath)
        {
            try
            {
                UnZipDelegate callBackRes = this.unZipCallbackRes;
                unZipFilePath = Path.Combine(Path.GetDirectoryName(filePath), "UpdateFiles");
                UnZip(filePath, unZipFilePath, callBackRes, true);
                VersionHelper.WriteIniFile("Files", "updateZipFiles", filePath);
            }
            catch
            {

            }


        }

        /// <summary>
        /// The install steps run only when the callback message equals "ok", ignoring case. Other
        /// results are dropped silently.
        /// </summary>
        private void unZipCallbackRes(string resmsg, string unZipPath)
        {
            if (resmsg.ToLower() == "ok")
            {
                try
                {
                    Logger.Write("Update Zip Has Download OK！Now We Start Move Update Server File……");
                }
                catch
                {

                }

                //删除下载的升级压缩包，只保留当前版本
                deleteDownloadFile();

                List<string> files = new List<string>();
                // Files are expected under "Update_All_Files" in the extracted folder. If there
                // are none, the method returns before the service is stopped.
                string upfilespath = Path.Combine(unZipPath, "Update_All_Files");

                FileOperate.GetAllFilesDir(files, (upfilespath));
                if (files == null || files.Count <= 0)
                    return;


                //stop windows service
                VersionHelper.OperateWindowsServer(false);

                #region do dll locked Files  copy

                // Every file under the application folder whose path contains ".exe" is passed to
                // KillProcess. The match is anywhere in the path, so a name like "app.exe.config"
                // is also passed. Failures are ignored.
                List<string> alldlls = new List<string>();

                FileOperate.GetAllFilesDir(alldlls, (appPath));

                var dllfiles = alldlls.Where(s => s.ToLower().Contains(".exe")).ToList();
                foreach (var import_item in dllfiles)
                {
                    try
                    {                      
                        VersionHelper.KillProcess(import_item);

                    }
                    catch
                    {

                    }

                }
                // A fixed 2-second pause comes between killing processes and moving files.
                System.Threading.Thread.Sleep(2000);


                // Any failed file sets this flag. The new version and date are written to the ini
                // file only if every file moved.
                bool moveFailed = false;
                foreach (var item in files)
                {
                    try
                    {
                        //处理压缩包里的所有文件
                        string UpdateFilesPath = Path.Combine(unZipFilePath, "Update_All_Files");

                        // Example: "...\UpdateFiles\Update_All_Files\plugins\a.dll" becomes
                        // "plugins\a.dll", so savepath is "<appPath>\plugins\a.dll" in lowercase.
                        string filepath = item.Replace(UpdateFilesPath + "\\", string.Empty);

                        string fileONly = Path.GetFileName(item).ToLower();

                        string savepath = Path.Combine(appPath, filepath);
                        savepath = savepath.ToLower();

                        // When the target exists, the seven listed DLL names are kept as they are:
                        // the extracted copy is deleted and the file is skipped. Other targets are
                        // deleted first, because File.Move throws if the destination exists.
                        if (File.Exists(savepath))
                        {
                            if (fileONly == "rf003reader.dll"
                                || fileONly == "rf008reader_pub.dll"
                                || fileONly == "rf008reader_pub_jy.dll"
                                || fileONly == "rf009reader_pub.dll"
                                || fileONly == "d12.dll"
                                || fileONly == "d12c.dll"
                                || fileONly == "prorfl.dll"
                                )
                            {
                                if (File.Exists(item))
                                {
                                    File.Delete(item);
                                }

                                Logger.Write("The File Is Not To Replace Copy! File Name Is :" + fileONly);
                                continue;
                            }

                            File.Delete(savepath);

                            Logger.Write("Update Zip Has Download OK！Now We Start Move Update Server File……");
                        }
                        else
                        {
                            // For a new file, each missing folder level is created. Example:
                            // "a\b\c.dll" becomes "a\b", so "<appPath>\a" and then "<appPath>\a\b"
                            // are created.
                            if (filepath.Contains(@"\"))
                            {
                                filepath = filepath.Substring(0, filepath.LastIndexOf('\\'));

                                string[] arr = filepath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                                if (arr != null)
                                {
                                    string tempPath = appPath;

                                    foreach (string pathitem in arr)
                                    {
                                        tempPath = Path.Combine(tempPath, pathitem);

                                        if (!Directory.Exists(tempPath))
                                        {
                                            Directory.CreateDirectory(tempPath);
                                        }
                                    }
                                }
                            }

                        }



                        File.Move(item, savepath);
                    }
                    catch
                    {
                        moveFailed = true;
                    }

                }

                if (!moveFailed)
                {
                    VersionHelper.WriteIniFile("Info", "ver", softVersionModel.newest_version);
                    VersionHelper.WriteIniFile("Info", "time", DateTime.Now.ToString("yyyy-MM-dd"));
                }

                // The ignored version is cleared and the zip path recorded whether or not every
                // move succeeded. The Windows service is then started again.
                VersionHelper.WriteIniFile("Other", "ignoreversion", "");

                VersionHelper.WriteIniFile("Files", "updateZipFiles", downloadZipFilePath);

                VersionHelper.OperateWindowsServer(true);


                #endregion

            }
        }


        /// <summary>
        /// Fetches the online version model and stores it in softVersionModel. Returns
        /// newest_version, or an empty string when nothing came back.
        /// </summary>
        private string getServerVersion()
        {
            string versionServer = "";
            softVersionModel = HttpHelper.GetSoftVersionOline();
            if (softVersionModel != null)
            {
                versionServer = softVersionModel.newest_version;
            }

            return versionServer;
        }

        /// <summary>
        /// Loads the local version model into clientVersionModel and returns its ver, or an empty
        /// string when there is none.
        /// </summary>
        private string getClientVersion()
        {
            string versionClient = "";
            clientVersionModel = VersionHelper.GetClientVersionModel();
            if (clientVersionModel != null)
            {
                versionClient = clientVersionModel.ver;
            }

            return versionClient;
        }

        /// <summary>
        /// Before an update starts, this returns true at once. During an update, it returns true
        /// only if the user confirms in the dialog.
        /// </summary>
        private bool isClickYes()
        {
            bool isClickYes = false;
            if (isUpdateFile)
            {
                var al = new MessageAlert(1, "更新提示", "正在更新程序,退出可能会引起更新失败，确认退出？")
                { Owner = this };

                al.ShowDialog();
                if (al.YesBtnSelected)
                {
                    isClickYes = true;
                }
            }
            else
            {
                isClickYes = true;
            }

            return isClickYes;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            if (isClickYes())
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// On confirm, the server version is saved as ignoreversion, so later checks in
        /// Window_Loaded skip it, and the update buttons are hidden. On decline, the box is
        /// unchecked again.
        /// </summary>
        private void cbxIgnore_Checked(object sender, RoutedEventArgs e)
        {
            if (cbxIgnore.IsChecked == true)
            {
                var al = new MessageAlert(1, "友情提示", "确认忽略该版本？确认后该版本将不再提示升级！")
                { Owner = this };

                al.ShowDialog();
                if (al.YesBtnSelected)
                {
                    VersionHelper.WriteIniFile("Other", "ignoreversion", softVersionModel.newest_version);

                    txtDes.Text = "最新版" + softVersionModel.newest_version + "\r\n";
                    txtDes.Text += "该版本已经忽略更新，没有检测到更新的版本需要升级";
                    this.btnCancle.Visibility = Visibility.Visible;
                    btnCancle.Content = "我知道了";
                    this.btnUpdate.Visibility = Visibility.Hidden;
                    this.cbxIgnore.Visibility = Visibility.Hidden;
                    this.lblMsg.Margin = new Thickness(30, 0, 0, 0);
                    return;
                }
                else
                {
                    cbxIgnore.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Deletes every file in the download folder except the one named by
        /// currentVersionFileName, compared in lowercase. downloadFile has already created the
        /// folder, and a file that cannot be deleted is skipped.
        /// </summary>
        private void deleteDownloadFile()
        {
            try
            {
                Logger.Write("Delete Dowload Local Zip File！Start……");
            }
            catch
            {

            }


            string dllocalzipfilespath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenrarenUpdateFiles");
            List<string> alldlllocalzipfiles = (Directory.GetFiles(dllocalzipfilespath)).ToList();
            if (alldlllocalzipfiles == null && alldlllocalzipfiles.Count == 0)
            {
                return;
            }

            try
            {
                Logger.Write("Local Download Zip Has " + alldlllocalzipfiles.Count.ToString() + " File ！Deleting……");
            }
            catch
            {

            }

            foreach (var localzip_item in alldlllocalzipfiles)
            {
                if (Path.GetFileName(localzip_item).ToLower() == currentVersionFileName)
                {
                    continue;
                }

                try
                {
                    if (File.Exists(localzip_item))
                    {
                        File.Delete(localzip_item);
                    }
                }
                catch
                {

                }
            }

        }


    }
}
