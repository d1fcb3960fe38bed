namespace GarviTro.Common
{
    /// <summary>
    /// Names EfConstantHelper reads and writes in the settings files: INI sections (CS_INI_*),
    /// keys, the values of the database status key, the EF mapping resources and the defaults of
    /// the database connection.
    /// </summary>
    public class EfConstantIni
    {
        public const string MACHINE_LOCALNAME = "127.0.0.1";

        public const string DATA_USERNAME = "root";

        public const string EF_MAPPING_CSDL = "ZenrarenDatabase.csdl";

        public const string EF_MAPPING_SSDL = "ZenrarenDatabase.ssdl";

        public const string EF_MAPPING_MSL = "ZenrarenDatabase.msl";

        public const string CS_INI_CONN = "Connection";

        public const string CS_CONN_DB_HOST = "Host";

        public const string CS_CONN_DB_PORT = "Port";

        public const string CS_CONN_DB_Environment = "Environment";

        public const string CS_CONN_ADMIN_HOST = "ServerAccount";

        public const string CS_CLIENT_SITENUM = "SiteNum";

        public const string CS_INI_DB = "DataBase";

        public const string CS_INI_DB_STATUS = "Status";

        public const string CS_INI_DB_STATUS_VALID = "1";

        public const string CS_INI_DB_STATUS_INVALD = "0";

        public const string CS_INI_DB_PATH = "Path";

        public const string CS_INI_CLOUD_VPOWER = "CloudVsPower";

        public const string CS_INI_CLIENT_SETTING = "ClientSetting";

        public const string CS_CLIENT_SYSTEM_LOCK = "SystemLock";

        public const string CS_INI_DEBUG = "Debug";

        public const string CS_DEBUG_ISDEBUG = "IsDebug";

        public const string CS_INI_QRCODE = "QRCode";

        public const string CS_QRCODE_ISENABLE = "IsEnable";

        public const string CS_CLIENT_SETINFO = "SetInfo";

        public const string CALL_INI_CONN_VertionsId = "VertionsId";

        public const string CS_INI_BACKUP = "Backup";

        public const string CS_BACKUP_PATH = "Path";

        public const string CS_BACKUP_AUTO_FLAG = "AutoFlag";

        public const string CS_BACKUP_TIME = "Time";

        public const string CS_BACKUP_LAST_TIME = "LastTime";

        public const string CS_INI_CONN_VERTION = "Version";

        public const string CS_INI_CONN_VERTION_DBVERTIONS = "DBVersion";

        public const string CS_INI_LoginInfo = "LoginInfo";

        public const string CS_INI_DTLDLoginInfo = "DtldLoginInfo";

        public const string CS_INI_XYPLoginInfo = "XypdLoginInfo";

        public const string CS_INI_XYQHLoginInfo = "XyqhLoginInfo";

        public const string CS_CONN_DB_ACCOUNT = "Account";

        public const string CS_CONN_DB_PWD = "Password";

        public const string CS_CONN_DB_RemberPWD = "RememberPassword";

        public const string CS_CONN_LocadLogin = "AutoLogin";

        public const string CS_INI_BOSS_STATUS = "BossRoomStatus";

        public const string CS_INI_BOSS_MOBILEPHONE = "MobilePhone";

        public const string CS_INI_HAND_STATUS = "BossHandStatus";

        public const string CS_INI_HAND_MOBILEPHONE = "MobilePhone";
    }
}
