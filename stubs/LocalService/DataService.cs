// Stands in for the operations of the product's local data/licence service ("DataService", the
// ILocalService contract of QuaviNex.ZenrarenMemLocalServiceProxy), which is not here. Each method
// has the name and parameters of its contract operation and does the plain work the name says:
// - licence: every answer refuses (LicenseStatus Invalid, SoftVersion InvalidVersion); no station
//   is logged in, so the keep-alive is refused and the online list stays empty; no shop is bound
//   to the cloud;
// - site bills and member locks: kept in memory, as the stations notice them;
// - time, version and files: this machine's clock, the client version it was started with, and
//   the update package "<version>.zip" from its folder;
// - devices (gates, lamps, audio, bells, face, vending, lockers): none is attached, so device
//   operations do nothing and report offline / not done;
// - the technician queue and goods inventory come from the database, which this service does not
//   hold: they answer empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaviNex.ZenrarenMemLocalServiceProxy;

namespace LocalService
{
    public class DataService
    {
        private const string NoDevice = "No device is attached to this server.";

        private readonly object m_lock = new object();
        private readonly string m_folder;
        private readonly string m_clientVersion;
        private readonly List<SiteBillStateModel> m_siteBills = new List<SiteBillStateModel>();
        private readonly Dictionary<string, SiteMemberModel> m_memberLocks = new Dictionary<string, SiteMemberModel>();
        private readonly Dictionary<string, List<string>> m_dataUpdates = new Dictionary<string, List<string>>();
        private string m_bussinessStartTime = "";
        private string m_bussinessEndTime = "";

        public DataService(string folder, string clientVersion)
        {
            m_folder = folder;
            m_clientVersion = clientVersion ?? "";
        }

        #region licence and stations

        public LicenseData GetLicense(ClientStation station)
        {
            return Refused();
        }

        public LicenseData LoginServer(ClientStation station)
        {
            return Refused();
        }

        private static LicenseData Refused()
        {
            LicenseData license = new LicenseData();
            license.LicenseStatus = ELicenseStatus.Invalid;
            license.SoftVersion = ESoftRegisterState.InvalidVersion;
            license.LicenseInfo = "";
            return license;
        }

        public void LogoutServer(ClientStation station)
        {
        }

        public bool KeepLiveToServer(string mac_address)
        {
            return false;
        }

        public ClientStation[] GetOnlineClient()
        {
            return new ClientStation[0];
        }

        public void ClearAllStation()
        {
        }

        public ShopInfoData AddShopToZenrarenCloud(ShopInfoData sourceshopInfo)
        {
            return null;
        }

        public ShopInfoData BingdingShopInfo(string shopNo, string agentTelphone)
        {
            return null;
        }

        public bool RemoveBingdingShop()
        {
            return false;
        }

        public ZenrarenAgentInfo GetShopAgentInfo()
        {
            return null;
        }

        public void GetShopInfo()
        {
        }

        public void StartCheckShopStatus(string dogId)
        {
        }

        public void StartCheckWebSystemStatus(string scode)
        {
        }

        #endregion

        #region time, version, files, server

        public DateTime GetServerDateTime()
        {
            return DateTime.Now;
        }

        public string GetTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public string GetSvrClientVersion()
        {
            return m_clientVersion;
        }

        /// <summary>
        /// Hands out the update package of the configured version in pieces: the bytes from
        /// position on (at most 8 KB, as the client's reader takes arrays under 16384 bytes) and
        /// the package's whole length.
        /// </summary>
        public byte[] TransferFileByte(out long length, long position)
        {
            length = 0;
            string path = Path.Combine(m_folder, m_clientVersion + ".zip");
            if (m_clientVersion == "" || !File.Exists(path))
            {
                return new byte[0];
            }
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                length = fs.Length;
                if (position >= length)
                {
                    return new byte[0];
                }
                byte[] buffer = new byte[Math.Min(8 * 1024, length - position)];
                fs.Seek(position, SeekOrigin.Begin);
                int read = 0;
                while (read < buffer.Length)
                {
                    read += fs.Read(buffer, read, buffer.Length - read);
                }
                return buffer;
            }
        }

        public ServerInfo GetServerDeviceInfo()
        {
            ServerInfo info = new ServerInfo();
            info.DiskInfoList = new List<DiskInfo>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType != DriveType.Fixed || !drive.IsReady)
                {
                    continue;
                }
                DiskInfo disk = new DiskInfo();
                disk.ServerDBPath = drive.RootDirectory.FullName;
                disk.DiskTotalSpace = drive.TotalSize;
                disk.DiskFreeSpace = drive.TotalFreeSpace;
                info.DiskInfoList.Add(disk);
            }
            return info;
        }

        public void SetBussinessTime(string startTime, string endTime)
        {
            lock (m_lock)
            {
                m_bussinessStartTime = startTime;
                m_bussinessEndTime = endTime;
            }
        }

        #endregion

        #region site bills and member locks

        /// <summary>
        /// Keeps the bill the station is working on (one per station MAC) and answers the status
        /// the same bill has at another station, or NoneBill when no other station holds it.
        /// </summary>
        public EBillStatus NoticeSiteOperate(SiteBillStateModel siteBillState)
        {
            lock (m_lock)
            {
                SiteBillStateModel other = m_siteBills.FirstOrDefault(o => o.SiteBillNo == siteBillState.SiteBillNo && o.SiteBillMac != siteBillState.SiteBillMac);
                m_siteBills.RemoveAll(o => o.SiteBillMac == siteBillState.SiteBillMac);
                m_siteBills.Add(siteBillState);
                return other == null ? EBillStatus.NoneBill : other.SiteBillStatus;
            }
        }

        public void DeleteSiteBill(string mac)
        {
            lock (m_lock)
            {
                m_siteBills.RemoveAll(o => o.SiteBillMac == mac);
            }
        }

        public SiteBillStateModel[] GetSiteBills()
        {
            lock (m_lock)
            {
                return m_siteBills.ToArray();
            }
        }

        public void LockMember(SiteMemberModel siteMemberModel)
        {
            lock (m_lock)
            {
                m_memberLocks[siteMemberModel.MemberNo ?? ""] = siteMemberModel;
            }
        }

        /// <summary>
        /// Releases every member the station (by its MAC or GUID) holds.
        /// </summary>
        public void UnlockMember(string siteMac)
        {
            lock (m_lock)
            {
                foreach (string memberNo in m_memberLocks.Where(o => o.Value.SiteMemeberMac == siteMac).Select(o => o.Key).ToList())
                {
                    m_memberLocks.Remove(memberNo);
                }
            }
        }

        public SiteMemberModel GetSiteMemberStatus(string memNo)
        {
            lock (m_lock)
            {
                SiteMemberModel model;
                return m_memberLocks.TryGetValue(memNo ?? "", out model) ? model : null;
            }
        }

        /// <summary>
        /// The data types changed since the station last acknowledged them; a station is known
        /// from its first call on, and nothing on this server changes data, so none are pending.
        /// </summary>
        public string[] GetDataUpdateStatus(string localMac, string type)
        {
            lock (m_lock)
            {
                List<string> pending;
                if (!m_dataUpdates.TryGetValue(localMac + type, out pending))
                {
                    m_dataUpdates[localMac + type] = pending = new List<string>();
                }
                return pending.ToArray();
            }
        }

        public void SetDataUpdateStatus(string localMac, string signaling, string type)
        {
            lock (m_lock)
            {
                List<string> pending;
                if (!m_dataUpdates.TryGetValue(localMac + type, out pending))
                {
                    m_dataUpdates[localMac + type] = pending = new List<string>();
                }
                if (signaling == "ALL")
                {
                    pending.Clear();
                }
                else
                {
                    pending.Remove(signaling);
                }
            }
        }

        public void OpenTable(string ddNo)
        {
        }

        public void UpDispatchSequenceEmpInfo(int empPk)
        {
        }

        public void upDataEmpInfo(int staffPk)
        {
        }

        #endregion

        #region technician queue and inventory (held in the database)

        public Dictionary<int, ServerStaffWorkModel[]> GetCurrentUserWork()
        {
            return new Dictionary<int, ServerStaffWorkModel[]>();
        }

        public void StartCurrentUserWork()
        {
        }

        public ServerStaffWorkModel[] GetServerWordUserSort(int i_server_pk)
        {
            return new ServerStaffWorkModel[0];
        }

        public ServerStaffWorkModel GetNextWordUser(int i_server_pk)
        {
            return null;
        }

        public void SetWordUserBell(ERowClock eRowClock, int staff_pk, int i_server_pk, bool isChooseClock)
        {
        }

        public bool ResetWordUserBell(int i_server_pk, int staff_pk, int index)
        {
            return false;
        }

        public bool AdjustmentWordUserQueue(int i_server_pk, int staff_pk, bool upperQueue)
        {
            return false;
        }

        public Dictionary<int, decimal> GetGoodsInventory(int[] goods)
        {
            return new Dictionary<int, decimal>();
        }

        #endregion

        #region devices (none attached)

        public void OpenAccessGate(string deviceNo, string gateNo, ref string errorMsg)
        {
            errorMsg = NoDevice;
        }

        public void ManualOperateGate(string deviceNo, string gateNo, int operateType, ref string errorMsg)
        {
            errorMsg = NoDevice;
        }

        public string MakeAccessGateQrData(string card, ref string errorMsg)
        {
            errorMsg = NoDevice;
            return "";
        }

        public TurnstileModel[] GetTurnstileGates()
        {
            return new TurnstileModel[0];
        }

        public bool GetAccessGateConnStatus()
        {
            return false;
        }

        public void InitAccessGate()
        {
        }

        public void OperateLightsDevice(string deviceNo, string switchNo, bool isOpenLight)
        {
        }

        public void OperateLampControl(string moduleNumber, string switchNo, bool isOpenLight, string reserved1, string reserved2)
        {
        }

        public void InitAudoDevice()
        {
        }

        public void SendAudioDeviceData(AudioDeviceTask audioDeviceModel)
        {
        }

        public bool GetAudioDeviceOnLineState(AudioDevice audioDevice)
        {
            return false;
        }

        public Dictionary<string, bool> GetAllAudoDeviceState(AudioDevice[] audioDevices)
        {
            Dictionary<string, bool> states = new Dictionary<string, bool>();
            foreach (AudioDevice device in audioDevices ?? new AudioDevice[0])
            {
                states[device.DeviceIP ?? ""] = false;
            }
            return states;
        }

        public void StartVendingMachineService()
        {
        }

        public bool FacePass(string memNo, ref DateTime dateTime)
        {
            return false;
        }

        public void OpenOnlineBox(string handNo)
        {
        }

        public bool InstallBellDevice()
        {
            return false;
        }

        public bool UnInstallBellDevice()
        {
            return false;
        }

        public bool ConnectionBellDevice(string ipAddress)
        {
            return false;
        }

        public void UpdateBellDeviceList()
        {
        }

        public void DownloadData(int dateType, string[] deviceNos)
        {
        }

        public void DownWelcom(string[] deviceNos)
        {
        }

        public void DownRecommend(string[] deviceNos)
        {
        }

        public bool SendText(string deviceNo, string content)
        {
            return false;
        }

        public bool SendSound(string deviceNo, string content)
        {
            return false;
        }

        public void SendBZQSoundRemind(object bzqInfo, string content)
        {
        }

        /// <summary>
        /// With no bell device there is nothing to download: the download is reported finished,
        /// with a note saying why it is empty.
        /// </summary>
        public BellDrviceDataRetrunModel GetBellDrviceDataDownloadRes()
        {
            BellDrviceDataRetrunModel result = new BellDrviceDataRetrunModel();
            result.DownloadCompleted = true;
            result.DownloadProcess = 100;
            result.DownloadContent = NoDevice;
            return result;
        }

        #endregion
    }
}
