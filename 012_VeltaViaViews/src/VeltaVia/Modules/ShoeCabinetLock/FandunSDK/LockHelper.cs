/*
 * Opens shoe-cabinet boxes by sending UDP commands to lock servers. InitLock loads the hand,
 * hand-type and box-setting lists from HandManager into static caches. On its first call it also
 * captures the current Dispatcher and starts a background receive loop; OpenShoeBox runs InitLock
 * itself if needed. GetHandBox turns a hand number into a server, port, area, unit and box index
 * using only the cached lists. OpenShoeBox builds an open-single-box command from that and sends
 * it through a short-lived UdpLockerClient bound to local port 18031. All state is static and
 * shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Modules.ShoeCabinetLock.FandunSDK
{

    /// <summary>
    /// One box address, as built by GetHandBox: the lock server endpoint plus area, unit and box
    /// number.
    /// </summary>
    public class BoxInfo
    {
        public string Server;//锁服务器IP        
        public int Port;// 锁服务器端口

        public int Area;  //区域,    
        public int Unit;  //单元号,
        public int Box;   //箱号


    }
    public  class LockHelper
    {
        private static UdpClient udpReceiveClient;
        private static IPEndPoint receivePoint;
        /// <summary>
        /// While true, a second listener is not started and the receive loop keeps running.
        /// </summary>
        private static bool isReceiveUdp = false;
        private static Dispatcher mDispatcher;
        private static bool isLockInited = false;
        /// <summary>
        /// Set after the first successful send, so only the first command in the process is logged.
        /// </summary>
        private static bool isDebugArmInput = false;
        /// <summary>
        /// Filled by InitLock; GetHandBox reads only these, so data changed later is not seen until
        /// InitLock runs again.
        /// </summary>
        private static List<hand_box_setting> handBoxList = new List<hand_box_setting>();
        private static List<base_hand_info> handModelList = new List<base_hand_info>();
        private static List<base_hand_type> handTypeList = new List<base_hand_type>();

        /// <summary>
        /// The lists reload on every call, but the dispatcher, receive client and listener are set
        /// up only once.
        /// </summary>
        public static void InitLock()
        {
            handBoxList = HandManager.Instance.GetHandBoxList();
            handModelList = HandManager.Instance.GetHandModelList();
            handTypeList = HandManager.Instance.GetHandTypeModelList();
            //开始监听锁相关udp命令
            if (!isLockInited)
            {
                mDispatcher = Dispatcher.CurrentDispatcher;
                udpReceiveClient = new UdpClient();
                ListenerReceivePoint();
                isLockInited = true;
            }            
        }

        /// <summary>
        /// 开箱
        /// </summary>
        /// <param name="handNo"></param>
        /// <returns></returns>
        public static bool OpenShoeBox(string handNo)
        {
            //开始监听锁相关udp命令
            if (!isLockInited)
            {
                InitLock();
            }
            bool iRet = true;
            try
            {
                // Null when the hand number, its type or its box setting is missing. That returns
                // false before anything is sent.
                BoxInfo box = GetHandBox(handNo);
                if (box == null)
                {
                    return false;
                }
                // 创建客户端实例, 建立连接（注意：远程 IP 与 端口号不是本机的）
                var client = new UdpLockerClient(box.Server, box.Port, 18031);
                //目前测试采用1区 1单元
                byte area = 1;
                // Areas 1 to 3 pass through unchanged; any other value is sent as area 1. Example:
                // Area 5 gives area 1.
                if (box.Area == 1)
                {
                    area = 1;
                }
                else if (box.Area == 2)
                {
                    area = 2;
                }
                else if (box.Area == 3)
                {
                    area = 3;
                }

                // The command takes the unit as a byte and the box index as a ushort, so the
                // stored values must fit those ranges.
                var groupAddress = (byte)box.Unit;
                var singleBoxIndex = (ushort)box.Box;
                var command = LockerCommandBuilder.BuildOpenSingleBox(area, groupAddress, singleBoxIndex);

                // A negative result is UdpLockerClient's -1, which it returns when the send
                // throws.
                int sendResult = client.SendCommand(command);
                if (sendResult < 0)
                {
                    iRet = false;
                }
                else
                {
                    if (!isDebugArmInput)
                    {
                        string bufStr = "";
                        foreach (byte num in command)
                        {
                            // Hex without padding, so 0x05 is logged as "5 " and 0x1A as "1A ".
                            string str = num.ToString("X") + " ";
                            bufStr += str;
                        }
                        LogHelper.WriteInfoLog(typeof(LockHelper), "当前箱服务器：" + box.Server + ", Port : " + box.Port.ToString() +
                            "锁为：" + box.Area.ToString() + " 组：" + box.Unit.ToString() + " 箱号：" + singleBoxIndex.ToString() +
                            "发送命令：：" + bufStr);
                        isDebugArmInput = true;
                    }

                }
                // Frees local port 18031, which every new UdpLockerClient binds again.
                client.Close();
            }
            catch
            {
                iRet = false;
            }
            // Exceptions are swallowed and iRet is set to false, so a thrown error reports
            // failure to the caller.
            return iRet;
        }

        /// <summary>
        /// 开启全部箱子
        /// </summary>
        /// <returns></returns>
        public static bool OpenAllBox(string lockServer,int port)
        {

            bool iRet = true;
            try
            {                
                // 创建客户端实例, 建立连接（注意：远程 IP 与 端口号不是本机的）
                var client = new UdpLockerClient(lockServer, port, 18031);
                //目前测试采用1区 1单元                            
                var command = LockerCommandBuilder.BuildOpenAllBoxes(1,1);                
                // Area and unit are fixed at 1, whatever server is passed in.
                int sendResult = client.SendCommand(command);
                if (sendResult < 0)
                {
                    iRet = false;
                }                
                client.Close();
            }
            catch
            {
                iRet = false;
            }
            return iRet;
        }

        /// <summary>
        /// 监听udp指令
        /// </summary>
        private static void ListenerReceivePoint()
        {
            if (isReceiveUdp)
                return;
            isReceiveUdp = true;
            // Runs on a thread-pool task. An exception ends the loop, and because isReceiveUdp
            // stays true, no new loop is started.
            Task.Run(async () =>
            {
                try
                {
                    while (isReceiveUdp)
                    {
                        var result = await udpReceiveClient.ReceiveAsync();
                        var message = Encoding.UTF8.GetString(result.Buffer);
                    }
                }
                catch (Exception ex)
                {

                }
            });
        }

        /// <summary>
        /// 根据硬件编号获取箱子编号信息（服务器IP，区，组，箱号）
        /// </summary>
        /// <param name="handNo">硬件编号</param>
        /// <returns></returns>
        public static BoxInfo GetHandBox(string handNo)
        {
            BoxInfo newBoxInfo = null;
            // The first hand with this number wins if there are duplicates.
            var info = handModelList.FirstOrDefault(a => a.v_no == handNo);
            if (info == null)
            {
                return newBoxInfo;
            }

            var type = handTypeList.FirstOrDefault(a => a.pk == info.i_type_pk);
            if (type == null)
            {
                return newBoxInfo;
            }


            //分为A付和B付
            var boxInfo = handBoxList.FirstOrDefault(a => a.v_hand_type_no == type.v_no);
            if (boxInfo == null)
            {
                return newBoxInfo;
            }

            newBoxInfo = new BoxInfo();
            newBoxInfo.Server = boxInfo.v_box_server;
            // These nullable columns are read with .Value, so a null throws
            // InvalidOperationException. OpenShoeBox's catch turns that into false.
            newBoxInfo.Port = boxInfo.i_box_server_port.Value;
            newBoxInfo.Area = boxInfo.i_box_area.Value;
            newBoxInfo.Unit = boxInfo.i_box_unit_no.Value;

            // The box number is this hand's position among all hands of its type, sorted by
            // i_sort_num, plus the type's start index. Example: hands A1, A2, A3 with start index
            // 10; A3 is at index 2, so box 12.
            var listHand = handModelList.Where(a => a.i_type_pk == type.pk).OrderBy(e => e.i_sort_num).ToList();
            if (listHand != null)
            {
                newBoxInfo.Box = listHand.FindIndex(a => a.v_no == handNo) + boxInfo.i_hand_box_start_index.Value;
            }

            return newBoxInfo;

        }

    }



}
