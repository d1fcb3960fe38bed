/*
 * Polls a smart cabinet lock reader about once a second and passes each newly read lock code to
 * PublicDelegate.ReadSmartLockCompletedEvent. InitReadLock sets the on/off flag and the list of
 * allowed view names, then starts the loop. Each tick looks up the last visible product window
 * through GetLastShowView, and reads only when that window's lowercased name is in the list or
 * when no such window is shown. The static fields Allow_Read, bAwaitRun and start_auto_read form
 * the state shared by the loop, the init methods and outside callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Log;
using VeltaVia.Modules.HandInfoHelper;
using VeltaVia.Modules.StaticVariables;
using System.Windows;
using VeltaVia.Modules.SmartCabinetLock;
using System.Net.Sockets;
using System.Windows.Controls;
using VeltaVia.Modules.Common;
namespace VeltaVia.Modules.Common
{
    /// <summary>
    /// 自动读取手环卡工具类
    /// </summary>
    public class ReadHandLockHelper
    {
        public static UserControl CurrentControl = null;
        /// <summary>
        /// Lets one read run per tick; every path through a tick sets it back to true, so a failed
        /// read does not stop polling.
        /// </summary>
        private static bool Allow_Read = true;
        
        /// <summary>
        /// Names are stored lowercase because the loop compares them with the window name after
        /// ToLower.
        /// </summary>
        public static List<string> AutoReadHandLockCodeViews = new List<string>();

        private static bool start_auto_read = false;
        private static int m_iAwaitTime = 1000;
        /// <summary>
        /// True while a loop is running, so a second call to StartLoopReadHand returns instead of
        /// starting a parallel loop.
        /// </summary>
        private static bool bAwaitRun = false;
        private static bool bOfflineMode = false;

        /// <summary>
        /// Clearing before adding means repeated calls keep one copy of each name. If a loop is
        /// already running, the new StartLoopReadHand call returns at once and the running loop
        /// picks up the updated flag and list. Passing false lets a running loop leave its while
        /// after its current delay.
        /// </summary>
        public static void InitReadLock(bool startAutoRead, int m_iAwaitTime = 1000)
        {
            start_auto_read = startAutoRead;
            AutoReadHandLockCodeViews.Clear();
            AutoReadHandLockCodeViews.Add("handListusercontrol".ToLower());

            AutoReadHandLockCodeViews.Add("RoomTableListUCtrl".ToLower());
            AutoReadHandLockCodeViews.Add("RoomEmployeeListUC".ToLower());
            AutoReadHandLockCodeViews.Add("TouchDeskFastUCtrl".ToLower());
            AutoReadHandLockCodeViews.Add("CustomerHandControlUC".ToLower());

            StartLoopReadHand();
            ReadHandLockHelper.m_iAwaitTime = m_iAwaitTime;

            var shopModel = SoftShopManagement.Instance.GetShopInfoModel();

        }

        /// <summary>
        /// 开启自动读取进程
        /// </summary>
        private async static void StartLoopReadHand()
        {
            // Async void, so callers do not wait: control returns at the first await and later
            // steps resume on the caller's synchronization context, if there is one.
            if (bAwaitRun)
            {
                //等待上一个读取结束
                return;
            }
            bAwaitRun = true;

            while (start_auto_read)
            {
                // This fixed delay is the interval between polls.
                await Task.Delay(1000);
                if (Allow_Read == true)
                {
                    Allow_Read = false;
                    try
                    {
                        bool allow_exc = true;//系统是否允许操作
                        string lastShowViewName = "";

                        System.Windows.Window lastView = ReadHandLockHelper.GetLastShowView(true);

                        if (lastView != null)
                        {
                            try
                            {
                                // Lowercased to match the stored names; a visible view with an
                                // empty Name blocks reading for this tick.
                                var temp_view_name = lastView.Name.ToLower().ToString();
                                lastShowViewName = lastView.ToString();
                                //如果视图可见并且在发卡的控件中
                                if (lastView.Visibility == Visibility.Visible)
                                {
                                    if (string.IsNullOrEmpty(temp_view_name))
                                    {
                                        allow_exc = false;
                                    }
                                    else
                                    {
                                        if (!ReadHandLockHelper.AutoReadHandLockCodeViews.Contains(temp_view_name))
                                        {
                                            allow_exc = false;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Allow_Read = true;
                                PublicVariables.LastLockUniqueCode = "";
                            }
                            finally
                            {
                                Allow_Read = true;
                            }
                        }

                        if (allow_exc == false)
                        {
                            Allow_Read = true;
                        }
                        else
                        {
                            try
                            {
                                // An empty code means nothing is on the reader, so
                                // LastLockUniqueCode is cleared. The same code read on later ticks
                                // is ignored until that reset, so one presented card raises the
                                // event once, and a read that throws also clears the remembered
                                // code.
                                string txtLockID = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                                if (string.IsNullOrEmpty(txtLockID))
                                {
                                    Allow_Read = true;
                                    PublicVariables.LastLockUniqueCode = "";
                                }
                                else
                                {
                                    if (PublicVariables.LastLockUniqueCode == txtLockID)
                                    {
                                        Allow_Read = true;
                                    }
                                    else
                                    {
                                        ReadSmartLockCompletedEvent(txtLockID);
                                        Allow_Read = true;
                                    }
                                }
                            }
                            catch
                            {
                                Allow_Read = true;
                                PublicVariables.LastLockUniqueCode = "";
                            }
                            finally
                            {
                                Allow_Read = true;
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        Allow_Read = true;
                        QuaviNex.Log.LogHelper.WriteErrorLog(typeof(ReadHandLockHelper), "自动读取手环卡发生异常", ex);
                    }
                    finally
                    {
                        Allow_Read = true;
                    }
                }
            }
            // After the loop is switched off it waits one more interval, then clears bAwaitRun and
            // restarts itself if the flag was turned back on meanwhile. This way a quick off-on
            // toggle, whose own start call returned early, does not leave polling stopped.
            await Task.Delay(1000);
            bAwaitRun = false;
            if (start_auto_read)
            {
                StartLoopReadHand();
            }
        }

        /// <summary>
        /// If the code maps to a hand record whose type is not among the types to show, the code is
        /// dropped without being remembered, so it is read again on the next tick. A code with no
        /// hand record is still remembered and raised.
        /// </summary>
        private static void ReadSmartLockCompletedEvent(string control_number)
        {
            //根据智能锁编号获取手环卡信息
            base_hand_info base_hand_model = HandManager.Instance.GetLockHandModel(control_number);
            if (base_hand_model != null)
            {
                //判断手环类型是否需要显示
                var show_list = HandTypeManager.GetShowHandType();
                var current_hand_type = show_list.FirstOrDefault(t => t.pk == base_hand_model.i_type_pk);
                if (current_hand_type == null)
                {
                    return;
                }
            }


            // Remembered before the event is raised, so the following ticks treat the same code as
            // already handled.
            PublicVariables.LastLockUniqueCode = control_number;

            if (PublicDelegate.ReadSmartLockCompletedEvent != null)
            {
                PublicDelegate.ReadSmartLockCompletedEvent(control_number);
            }
        }

        /// <summary>
        /// 开启系统读取手环卡模式
        /// </summary>
        public static void InitHandReadMode()
        {
            // Re-opens the read gate so the next tick can read.
            Allow_Read = true;
            try
            {
                if (start_auto_read)
                {
                    Window TopView = GetLastShowView(true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获取最后一个显示的视图对象
        /// </summary>
        /// <param name="printLog">是否打印日志</param>
        /// <returns></returns>
        public static Window GetLastShowView(bool printLog = false)
        {
            // Keeps visible windows whose ToString text starts with one of the two view
            // namespaces, skipping any whose text contains MainWindow in any case. It returns the
            // last kept window in Application.Current.Windows order, or null when none qualifies
            // or enumeration throws.
            Window model = null;

            try
            {
                var windows = Application.Current.Windows;
                List<Window> viewList = new List<Window>();
                if (windows != null && windows.Count > 0)
                {
                    foreach (Window window in windows)
                    {
                        string viewname = window.ToString();
                          
                        if (viewname.StartsWith("VeltaVia.PageProduct.HandManagement.View.") || viewname.StartsWith("VeltaVia.PageFunction."))
                        {
                            if (window.Visibility == Visibility.Visible)
                            {
                                if (viewname.ToLower().Contains("MainWindow".ToLower()))
                                {
                                    continue;
                                }
                                viewList.Add((Window)window);
                            }
                        }
                    }
                    if (viewList != null && viewList.Count > 0)
                    {
                        model = viewList.LastOrDefault();
                    }
                }
            }
            catch
            {
            }
            return model;
        }
    }
}
