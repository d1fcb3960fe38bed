// Stands in for the iCanUPass5 USB dongle COM library (epassMain5 / epassMain5Class), which is
// not served. No dongle is ever present: InitUDrv, ReadKey and WriteKey fail, the key number and
// stored text stay empty and Get_strErr says why.
namespace iCanUPass5
{
    public interface epassMain5
    {
        string Get_strErr { get; }
        string Get_StrDrvKeyNumber { get; }
        string Get_StrDrvSavedText { get; }
        string Get_StrCurUseDiskWord { get; }

        bool InitUDrv(ref string developerPassword, ref string userPassword, ref System.DateTime curDate, ref bool show, ref string drvId, ref string softdogCode);

        bool ReadKey(ref bool show, ref string inputPassword, ref bool inputPasswordShown);

        bool WriteKey(ref string writeText, ref string writeNumber, ref bool writeShow, ref string useDiskWord, ref int printCount,
            ref int countRepeatEncrypt, ref int countValidLimit, ref bool isBackupActived, ref int groupNum, ref string groupPassword,
            ref int drvKeyAlgType, ref bool isEncryptId, ref string confirmGMDQ, ref string confirmHTGM, ref string confirmHTGMArithmetic,
            ref string confirmHTGMType, ref string confirmWindowsUID);
    }

    /// <summary>
    /// Dongle driver. Never finds a dongle.
    /// </summary>
    public class epassMain5Class : epassMain5
    {
        private const string NoDongle = "No dongle found.";

        private string m_strErr = "";

        public string Get_strErr { get { return m_strErr; } }

        public string Get_StrDrvKeyNumber { get { return ""; } }

        public string Get_StrDrvSavedText { get { return ""; } }

        public string Get_StrCurUseDiskWord { get { return ""; } }

        public bool InitUDrv(ref string developerPassword, ref string userPassword, ref System.DateTime curDate, ref bool show, ref string drvId, ref string softdogCode)
        {
            m_strErr = NoDongle;
            return false;
        }

        public bool ReadKey(ref bool show, ref string inputPassword, ref bool inputPasswordShown)
        {
            m_strErr = NoDongle;
            return false;
        }

        public bool WriteKey(ref string writeText, ref string writeNumber, ref bool writeShow, ref string useDiskWord, ref int printCount,
            ref int countRepeatEncrypt, ref int countValidLimit, ref bool isBackupActived, ref int groupNum, ref string groupPassword,
            ref int drvKeyAlgType, ref bool isEncryptId, ref string confirmGMDQ, ref string confirmHTGM, ref string confirmHTGMArithmetic,
            ref string confirmHTGMType, ref string confirmWindowsUID)
        {
            m_strErr = NoDongle;
            return false;
        }
    }
}
