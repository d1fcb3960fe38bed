/*
 * Sends text commands to bell equipment over wifiControl. AutoCheckTimer starts SendMessageToBell,
 * an endless loop that each second takes the oldest unsent entry of PendingMessages, sends it, and
 * removes it once senddata returns 1. SendMsgTimer runs SendToAllEquipments, which sends one
 * command per entry of Equipments, either through SendJXDMessage or straight to wifiControl,
 * depending on PublicVariables.SendMsgDBMode. IsWorking, set in AutoCheckTimer, keeps a second
 * send loop from starting.
 */
using AxAldeTec;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using BribeRo.StaticVariables;

namespace BribeRo.Model.SelvoDor
{

    public partial class JXDBellBusinessManager
    {

        public delegate void MESSAGE_CALLBACK_IF8Config(return_state sender);

        #region 业务方法

        /// <summary>
        /// 向设备发送消息  
        /// </summary>
        private async Task SendMessageToBell()
        {
            // The loop has no exit, so the awaiting AutoCheckTimer call never finishes and
            // IsWorking stays true.
            while (true)
            {
                try
                {
                    await Task.Delay(1000);
                    // Picks the oldest message by MsgTime that is not yet sent, so messages go
                    // out in arrival order. An empty queue just waits for the next one-second
                    // tick.
                    var sendMessage = PendingMessages.OrderBy(p => p.MsgTime).FirstOrDefault(p => !p.SendFlag);
                    if (sendMessage == null)
                    {
                        continue;
                    }
                    if (wifiControl != null)
                    {
                        int intResault = wifiControl.senddata(sendMessage.MsgContent, sendMessage.MsgLen);
                        // Only a result of 1 counts as sent; any other result, or a null
                        // wifiControl, leaves the message pending for a retry on the next tick.
                        if (intResault == 1)
                        {
                            sendMessage.SendFlag = true;
                            // If removal throws, SendFlag is already true, so later picks still
                            // skip this message.
                            try
                            {
                                PendingMessages.Remove(sendMessage);
                            }
                            catch { }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 向所有设备发送消息
        /// </summary>
        private async Task SendToAllEquipments()
        {
            try
            {
                foreach (Equipment equ in Equipments)
                {
                    // Queued mode waits 1 second per device; direct mode writes at once and waits
                    // 5 seconds between devices.
                    if (PublicVariables.SendMsgDBMode)
                    {
                        SendJXDMessage(equ.EquipmentNumber.ToString(), (string)ObjectFactory.StringTable.NjHTpf4qSg(7288));
                        await Task.Delay(1000);
                    }
                    else
                    {
                        string strCmd = string.Format((string)ObjectFactory.StringTable.NjHTpf4qSg(10722), equ.m_nEquPort, equ.EquipmentNumber) + (string)ObjectFactory.StringTable.NjHTpf4qSg(7288);
                        // The byte count in the default encoding, not the character count, is
                        // passed as the length.
                        int intLen = Encoding.Default.GetByteCount(strCmd);

                        //发送消息给设备.
                        wifiControl.senddata(strCmd, intLen);
                        await Task.Delay(5000);
                    }
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// 定时发送进程
        /// </summary>
        public async void SendMsgTimer()
        {
            try
            {
                // Any exception that reaches this call from the broadcast is swallowed here, since
                // callers of this async void method cannot observe it.
                await SendToAllEquipments();
            }
            catch
            {

            }
        }


        /// <summary>
        /// 自动检测进程
        /// </summary>
        public async void AutoCheckTimer()
        {
            try
            {
                if (IsWorking)
                {
                    return;
                }
                IsWorking = true;

                await SendMessageToBell();
            }
            catch
            {

            }
        }



        #endregion

    }
}
