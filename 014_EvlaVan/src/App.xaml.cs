/*
 * Runs as a WPF updater that only proceeds when elevated: without administrator rights it
 * relaunches its own executable through the "runas" verb with the same arguments and shuts down.
 * When elevated it reads "-key::value" arguments, shows a completion alert and exits if "-res" is
 * present, and exits unless "-from" names the expected caller. It then holds a session-wide named
 * mutex so a second elevated copy shuts down, and starts logging. Next it shows either
 * ServerUpdate or ClientUpdate as MainWindow and hooks that window's messages. OnExit releases the
 * mutex through Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using EvlaVan.Common;
using EvlaVan.Views;
using Logger = QuaviNex.Common.Logger;

namespace EvlaVan
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Window message id that HandleMessages reacts to; any other message passes through
        /// untouched.
        /// </summary>
        int m_Message;
        /// <summary>
        /// Single-instance mutex, owned by the startup thread from creation until Dispose releases
        /// it; null when this process does not own it.
        /// </summary>
        System.Threading.Mutex m_Mutex;

        /// <summary>
        /// Window hook added in OnStartup; returning IntPtr.Zero without setting handled leaves
        /// every message to normal processing.
        /// </summary>
        private IntPtr HandleMessages(IntPtr handle, int message, IntPtr wParameter, IntPtr lParameter, ref bool handled)
        {
            if (message == m_Message)
            {
                var top= MainWindow.Topmost;
                // Prevent WPF from moving our window behind other windows.
                MainWindow.Topmost = true;
                // Restoring the saved value means only the z-order changes, not the window's
                // lasting Topmost setting.
                MainWindow.Topmost = top;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Dispose implementierung
        /// </summary>
        /// <param name="disposing">true wenn wird von Code von aussen aufgerufen,
        /// 						false wenn wird vom GC der Finalize-Methode aufgerufen.</param>
        void Dispose(bool disposing)
        {
            // Only the explicit path touches the mutex; there is no finalizer path that releases
            // anything.
            if (disposing)
            {
                if (m_Mutex != null)
                {
                    // Bei Beendigung Mutex entfernen
                    m_Mutex.ReleaseMutex();
                    // ReleaseMutex precedes Close because releasing needs the still-open handle,
                    // and it must run on the thread that took ownership at startup.
                    m_Mutex.Close();
                    // Cleared so a second Dispose call skips the release instead of releasing
                    // twice.
                    m_Mutex = null;
                }
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            // 判断是否是管理员身份启动，是则直接执行更新、否则提示用户再次启动
            System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent());
            if (principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
            {
                // 管理员身份启动
                List<string> lstArgs = new List<string>();
                lstArgs.Add("-url::http://192.168.31.72:17105/SingletonServer.rem");
                lstArgs.Add("-updatetype::1");
                lstArgs.Add("-from::ixdevia");
                lstArgs.Add("- softtype::tzxmem");

                //更新的url
                string strUrl = "";
                //更新成功标志
                int iSucc = 0;
                //请求更新的peer
                string strFrom = "";

                bool bUpdateToServerVersion = false;

                //客户端更新or服务更新
                int iUpdateType = 0;
                try
                {
                    foreach (string strvalue in e.Args)
                    {
                        // The whole argument is lowercased before splitting, so keys and values
                        // are case-insensitive and values such as the URL arrive lowercased; for
                        // example "-UpdateType::1" gives ["-updatetype", "1"].
                        string[] retstr = strvalue.ToLower().Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                        // Arguments without exactly one "::" separator, or with an empty side, are
                        // ignored.
                        if (retstr.Length == 2)
                        {
                            if (retstr[0] == "-url")
                            {
                                strUrl = retstr[1].ToString();
                            }
                            if (retstr[0] == "-updatetype")
                            {
                                // A non-numeric value throws here, the catch below swallows it,
                                // and any arguments after it are not read.
                                iUpdateType = Convert.ToInt32(retstr[1]);
                            }
                            if (retstr[0] == "-res")
                            {
                                // Only the presence of "-res" counts; its value is not inspected.
                                iSucc = 1;
                            }
                            if (retstr[0] == "-from")
                            {
                                strFrom = retstr[1].ToString();
                            }
                            if (retstr[0] == "-update")
                            {
                                // Any value other than "true"/"false" leaves the flag false.
                                bool.TryParse(retstr[1].ToString(), out bUpdateToServerVersion);
                            }
                        }
                    }
                }
                catch 
                {
                    
                }
                if (iSucc == 1)
                {
                    // The sleeps bracket the modal alert, which blocks until closed; the process
                    // then exits without creating a main window.
                    System.Threading.Thread.Sleep(10000);
                    new Views.MessageAlert(0, "友情提示", "软件已经更新到最新版本！") { Topmost = true }.ShowDialog();
                    System.Threading.Thread.Sleep(3000);
                    System.Environment.Exit(0);
                }
                // 添加一点，只允许ixdevia启动
                if (string.IsNullOrEmpty(strFrom) || strFrom.ToLower() != "ixdevia")
                {
                    // Runs before the mutex is taken, so rejected launches never block a later
                    // valid one.
                    System.Environment.Exit(0);
                }
                //只能一个实例
                var _guid = System.Reflection.Assembly.GetExecutingAssembly().GetType().GUID;
                var _name = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                var _boolNew_created = false;
                // Doubled braces emit literal braces, giving a name such as Local\{guid}{name};
                // the Local prefix limits the mutex to the current session.
                var _mutex_name = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Local\\{{{0}}}{{{1}}}", _guid, _name);
                // With initiallyOwned true, the creating thread owns the mutex only when
                // createdNew comes back true.
                m_Mutex = new System.Threading.Mutex(true, _mutex_name, out _boolNew_created);
                if (!_boolNew_created)
                {
                    // Cleared because this process does not own an existing mutex, so Dispose on
                    // exit must not call ReleaseMutex, which would throw.
                    m_Mutex = null;
                    Application.Current.Shutdown();
                    return;
                }
                // Base startup and logging run only after all early exits have passed.
                base.OnStartup(e);
                startInitLog();

                //此处 可分类型启动更新器 0为服务更新 1为客户端更新
                if (iUpdateType == 0)
                {
                    // 服务更新    
                    ServerUpdate _view = null;
                    if (bUpdateToServerVersion)
                    {
                        _view = new ServerUpdate(true);
                    }
                    else
                    {
                        _view = new ServerUpdate();
                    }
                    // Assigning MainWindow before Show makes this window the one the hook below
                    // attaches to.
                    MainWindow = _view;
                    _view.Show();
                }
                else
                {
                    // 客户端更新
                    ClientUpdate _view = new ClientUpdate(strUrl);
                    MainWindow = _view;
                    _view.Show();
                   
                }
                // The handle only exists after Show, so the hook has to be added after a window
                // has been shown.
                System.Windows.Interop.HwndSource hwndSource =
                System.Windows.Interop.HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(MainWindow).Handle);
                hwndSource.AddHook(HandleMessages);
            }
            else
            {
                // 非管理员身份启动
                try
                {
                    System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
                    processStartInfo.FileName = System.Windows.Forms.Application.ExecutablePath;
                    string arg = "";
                    foreach (string strvalue in e.Args)
                    {
                        // Each argument is wrapped in quotes with inner quotes escaped, e.g. a"b
                        // becomes "a\"b" followed by a space, so arguments containing spaces
                        // survive the relaunch.
                        arg += "\"" + strvalue.Replace("\"", "\\\"") + "\" ";
                    }
                    processStartInfo.Arguments = arg;
                    // "runas" asks Windows for elevation; if the user declines, Process.Start
                    // throws and the catch exits.
                    processStartInfo.Verb = "runas";
                    System.Diagnostics.Process.Start(processStartInfo);
                    // The unelevated instance ends once the elevated copy has been started.
                    Application.Current.Shutdown();
                }
                catch
                {
                    System.Environment.Exit(0);
                }
            }
        }
        protected override void OnExit(ExitEventArgs e)
        {
            // Releases the single-instance mutex before the base exit handling runs.
            Dispose();
            base.OnExit(e);
        }
        void fun(object obj)
        {
        }
        private void checkServer(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                url = "http://192.168.31.153:9800/SingletonServer.rem";
            }
            string retMsg = "";
            // Only a successful connection leads to the version check; a failed connect does
            // nothing.
            if (DataServerHelper.Connect(url, true, out retMsg))
            {
                //连接server成功
                string sver = DataServerHelper.IServer.GetSvrClientVersion();
                string cver = VersionHelper.GetLoaclVersion();
                // Any difference in the version strings, not only an older local one, opens the
                // client updater.
                if (sver != cver)
                {
                    ClientUpdate _view = new ClientUpdate();
                    MainWindow = _view;
                    _view.Show();
                }
            }
        }
        /// <summary>
        /// Initialises the shared logger once under the name "Update"; exceptions are swallowed so
        /// a logging failure cannot stop startup.
        /// </summary>
        private void startInitLog()
        {
            try
            {
                if (!Logger.IsInitLogger)
                {
                    Logger.InitLogger("Update");
                }
            }
            catch
            {
            }
        }
    }
}
