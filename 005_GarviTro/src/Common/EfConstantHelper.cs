/*
 * Reads and writes the application's settings across several INI-style files, and turns the
 * database settings into an Entity Framework connection string for MySQL. The static constructor
 * fixes the file paths and opens the database, legacy, client and step files. InitConfigByVersion
 * must run before any member that reaches IniConfigFile or loginInfoConfig, because both stay null
 * until it picks the per-version folder. Many getters search the files in a fixed order and copy a
 * value they find into a file that lacked it, so later reads stop at the first file. Some values
 * go through CEncoder.Encode before writing and CEncoder.Decode after reading, and each getter and
 * setter pair must agree on which form each file holds. All state is static and shared by every
 * caller in the process.
 */
namespace GarviTro.Common 
{
    using MySql.Data.MySqlClient;
    using System;
    using System.Data.Entity.Core.EntityClient;
    using System.IO;
    using GarviTro;
    using GarviTro.ConfigManagment;
    using GarviTro.VersionManager;
    using QuaviNex.Common;

    public partial class EfConstantHelper
    {

        /// <summary>
        /// Path of the legacy settings file; this class only reads it, as the last fallback in
        /// GetInitDBStatus and GetDBPath.
        /// </summary>
        private static string old_ini_configPath = null;
        
        /// <summary>
        /// Path of the per-version settings file; the constructor gives it a default, and
        /// InitConfigByVersion may replace it before IniConfigFile is opened on it.
        /// </summary>
        private static string ini_configPath = null;

        /// <summary>
        /// Database settings file that holds the initialised-status marker and the stored database
        /// path; GetInitDBStatus and GetDBPath look here first.
        /// </summary>
        private static string ini_db_config = null;

        /// <summary>
        /// client.config beside the executable; it works as a local cache that most getters read
        /// first or fill in from the other files.
        /// </summary>
        private static string ini_local_config = null;

        /// <summary>
        /// LoginInfo.config beside the executable, opened by InitConfigByVersion rather than by the
        /// constructor.
        /// </summary>
        private static string ini_login_info_config = null;

        
        /// <summary>
        /// Per-version settings file, null until InitConfigByVersion runs; any member that reaches
        /// it earlier (host and port fallbacks, backup, version, account, site number and XYPD
        /// login settings) throws NullReferenceException.
        /// </summary>
        public static IniFileManager IniConfigFile = null;
        /// <summary>
        /// Opened in the static constructor; the database status and path methods read it first and
        /// write their repairs back into it.
        /// </summary>
        private static IniFileManager dbConfigFile = null;

 
        /// <summary>
        /// Opened on the constructor's default per-version path, so it does not follow the folder
        /// that InitConfigByVersion later chooses.
        /// </summary>
        public static IniFileManager old_ini_ConfigFile = null;
        public static IniFileManager localConfigFile = null;
        /// <summary>
        /// Null until InitConfigByVersion; the LoginInfo, Dtld and Xyqh getters and setters
        /// dereference it.
        /// </summary>
        public static IniFileManager loginInfoConfig = null;


        /// <summary>
        /// Step settings file directly under the shared folder rather than under a version
        /// subfolder; SetServerHost writes the host into it and GetServerHost uses it as the last
        /// fallback.
        /// </summary>
        private static string ini_step_configPath = null;
        public static IniFileManager stepIniConfigFile = null;


        /// <summary>
        /// Created by the first boss or hand status call, at BossIni.ini beside the executable, and
        /// then reused by all four of those methods.
        /// </summary>
        public static IniFileManager bossIniConfigFile = null;

        /// <summary>
        /// Runs once, before the class is first used. Static field initializers such as conn_str =
        /// null run before this body, so the assignments at its end decide the starting values.
        /// </summary>
        static EfConstantHelper() 
		{
            // This path and the default ini_configPath below name the same file, so until
            // InitConfigByVersion picks another folder the legacy and per-version lookups read one
            // file.
            old_ini_configPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenrarenCloud", "VsPower", "ZenrarenCloudVsPower.ini");
            ini_configPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenrarenCloud", "VsPower", "ZenrarenCloudVsPower.ini");
            ini_db_config = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenrarenCloud", "VSPowerDB", "VsPowerDB.config");
            // BaseDirectory is the application folder, so client.config and LoginInfo.config
            // belong to the install rather than to the user's local profile.
            ini_local_config = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "client.config");

            ini_login_info_config =  System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LoginInfo.config");

            // Left null here; InitConfigByVersion opens it once the version folder is known, and
            // loginInfoConfig below is handled the same way.
            IniConfigFile= null;
            dbConfigFile =new IniFileManager(ini_db_config);
            old_ini_ConfigFile = new IniFileManager(old_ini_configPath);
            localConfigFile = new IniFileManager(ini_local_config);
            loginInfoConfig =null;


            ini_step_configPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenrarenCloud", "ZenrarenStepCloudVsPower.ini");
            // The step file is opened now, so SetServerHost and GetServerHost can use it without
            // waiting for InitConfigByVersion.
            stepIniConfigFile = new IniFileManager(ini_step_configPath);



            // Stays null until a boss or hand status method creates it on demand.
            bossIniConfigFile = null;


            // An empty value makes IsNullOrEmpty true in ConnectionString, so the first read
            // builds the string.
            conn_str = "";
            ServcerHost = "";
        }
              

        private static string conn_str=null;
        /// <summary>
        /// Built from DatabaseConfig on first read and cached in conn_str; later changes to
        /// DatabaseConfig or the INI files do not show here until ResetConnection rebuilds it.
        /// </summary>
        public static string ConnectionString
        {
            // NoInlining stops the JIT from inlining this accessor, as with every method in the
            // class; it does not change any result.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (string.IsNullOrEmpty(conn_str))
                {
                    conn_str = DataBaseConnectionString();

               
                }
                return conn_str;
            }
        }

        public static string ServcerHost = "";

        /// <summary>
        /// Refreshes the shared host in DatabaseConfig from the INI files, then rebuilds the cached
        /// string. The order matters: DataBaseConnectionString reads DatabaseConfig.STR_DB_HOST, so
        /// swapping the two lines would cache the old host. GetServerHost can reach IniConfigFile,
        /// so InitConfigByVersion must have run when client.config has no host.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static  void ResetConnection()
        {
            DatabaseConfig.STR_DB_HOST = GetServerHost();
            conn_str = DataBaseConnectionString();
        }
 

        /// <summary>
        /// Builds a MySQL provider string from DatabaseConfig and EfConstantIni values, then wraps
        /// it in an entity connection string that names the provider and the three mapping
        /// resources. It only reads static values and writes nothing, so callers decide whether to
        /// cache the result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string DataBaseConnectionString()
        {

            string serverHost = DatabaseConfig.STR_DB_HOST;
            // An empty host falls back to EfConstantIni.MACHINE_LOCALNAME, so a client with no
            // configured server connects to the name held there.
            if(string.IsNullOrEmpty(serverHost))
            {
                serverHost = EfConstantIni.MACHINE_LOCALNAME;
            }
            // Invariant provider name Entity Framework uses to find the MySQL ADO.NET provider; it
            // has to match the provider the application registers.
            string PROVIDER = "MySql.Data.MySqlClient";

            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
            builder.Server = serverHost;
            // The user name comes from EfConstantIni, while the port, password and database name
            // come from DatabaseConfig, so both must be set before the string is built.
            builder.UserID = EfConstantIni.DATA_USERNAME;
            builder.Port = DatabaseConfig.STR_DB_PORT;
            builder.Password = DatabaseConfig.STR_DB_PWD;
            builder.Database = DatabaseConfig.STR_DB_NAME;
            // Both zero-date options are on, which changes how MySQL zero date values reach .NET
            // DateTime properties; changing either one changes how such rows load.
            builder.AllowZeroDateTime = true;
            builder.ConvertZeroDateTime = true;
            // Connector/NET refuses integrated security anywhere but on Windows.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                builder.IntegratedSecurity = true;

            // utf8 is the session character set; the timeout of 200 is in seconds and applies to
            // each command that does not set its own.
            builder.CharacterSet = "utf8";
            builder.DefaultCommandTimeout = 200;
            // Lets SQL text use @name session variables; without it the connector treats @name as
            // a parameter and fails when none is supplied.
            builder.AllowUserVariables = true;
            EntityConnectionStringBuilder sb = new EntityConnectionStringBuilder();
            sb.Provider = PROVIDER;
            sb.ProviderConnectionString = builder.ToString();
            sb.Metadata = @"res://*/" + EfConstantIni.EF_MAPPING_CSDL + "|res://*/" + EfConstantIni.EF_MAPPING_SSDL + "|res://*/" + EfConstantIni.EF_MAPPING_MSL;

            return sb.ToString();
        }
        

        /// <summary>
        /// Writes the valid marker only into the database file; GetInitDBStatus reads that file
        /// first, so this value wins over the other files and yields true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetInitDBStatus()
        {
            dbConfigFile.iniWriteValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_STATUS, EfConstantIni.CS_INI_DB_STATUS_VALID);
        }
        /// <summary>
        /// Writing the invalid marker does not settle GetInitDBStatus: that method then checks
        /// client.config and the backup folder, so it can still return true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetInitDBStatusInvalid()
        {
            dbConfigFile.iniWriteValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_STATUS, EfConstantIni.CS_INI_DB_STATUS_INVALD);
        }
        /// <summary>
        /// Stores the path encoded, in the database file only; null or empty input keeps the old
        /// value. GetDBPath decodes it and copies the encoded form into client.config on the next
        /// read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetDBPath(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                string home_path_encrypt = QuaviNex.Common.CEncoder.Encode(path);
                dbConfigFile.iniWriteValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_PATH, home_path_encrypt);
            }
        }

        /// <summary>
        /// Writes the host to three files in three forms: plain in client.config, encoded in the
        /// per-version file, and plain in the step file under its own section. Null or empty input
        /// changes nothing. IniConfigFile must be open, and ConnectionString keeps the old host
        /// until ResetConnection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetServerHost(string ipAddress)
        {
            if (!string.IsNullOrEmpty(ipAddress))
            {

                localConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_HOST, ipAddress);
                string  update_ipAddress_encrypt = QuaviNex.Common.CEncoder.Encode(ipAddress);
                IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_HOST, update_ipAddress_encrypt);


                stepIniConfigFile.iniWriteValue(EfConstantIni.CS_INI_CLOUD_VPOWER, EfConstantIni.CS_CONN_DB_HOST, ipAddress);
            }
        }

        /// <summary>
        /// Writes the plain port to client.config and the encoded port to the per-version file;
        /// unlike the host, the step file is not updated. Null or empty input is ignored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetServerPort(string port)
        {
            if (!string.IsNullOrEmpty(port))
            {
                localConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_PORT, port);
                string update_port_ipAddress_encrypt = QuaviNex.Common.CEncoder.Encode(port);
                IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_PORT, update_port_ipAddress_encrypt);
            }


        }



        /// <summary>
        /// Returns true when the database is marked initialised, and repairs markers in other files
        /// as it goes. The status is the first non-empty value from the database, per-version and
        /// legacy files. Any non-empty value other than the invalid marker counts as valid, is
        /// copied to client.config, and gives true. Otherwise client.config decides, together with
        /// the backup folder check below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetInitDBStatus()
        {
            string dbstatus = "";

            dbstatus = dbConfigFile.iniReadValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_STATUS);

            if (string.IsNullOrEmpty(dbstatus))
            {
                // Reaching this read needs IniConfigFile, so InitConfigByVersion must have run
                // whenever the database file has no status.
                dbstatus = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_STATUS);
            }

            if (string.IsNullOrEmpty(dbstatus))
            {
                dbstatus = old_ini_ConfigFile.iniReadValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_STATUS);
            }


            // An invalid marker found in an earlier file does not end the search; client.config
            // still gets the final say.
            if (dbstatus == EfConstantIni.CS_INI_DB_STATUS_INVALD || string.IsNullOrEmpty(dbstatus))
            {
                dbstatus = localConfigFile.iniReadValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_STATUS);
                // Empty or invalid in client.config gives false with no write; any other value
                // gives true only if a VspowerDbBak folder exists under the database path.
                if (dbstatus == EfConstantIni.CS_INI_DB_STATUS_INVALD || string.IsNullOrEmpty(dbstatus))
                {
                    return false;
                }
                else
                {
                    // If GetDBPath returns an empty string, Path.Combine yields just
                    // "VspowerDbBak", which Directory.Exists resolves against the current working
                    // directory.
                    string dbPath = System.IO.Path.Combine(GetDBPath(), "VspowerDbBak");
                    if (Directory.Exists(dbPath))
                    {
                        // Storing the outcome in the database file decides the next call: valid
                        // returns true at once, and invalid sends it back through this branch.
                        dbConfigFile.iniWriteValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_STATUS, EfConstantIni.CS_INI_DB_STATUS_VALID);
                        return true;
                    }
                    else
                    {
                        dbConfigFile.iniWriteValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_STATUS, EfConstantIni.CS_INI_DB_STATUS_INVALD);
                        return false;
                    }
                }
            }

            // Reached only when an earlier file gave a non-empty value other than the invalid
            // marker; client.config gets the valid marker so the two agree.
            localConfigFile.iniWriteValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_STATUS, EfConstantIni.CS_INI_DB_STATUS_VALID);
            return true;
        }


        /// <summary>
        /// Returns the decoded database path. The encoded form is looked up in the database,
        /// per-version and legacy files in that order, then in client.config. A hit from the first
        /// three is copied, still encoded, into client.config, and a hit only in client.config is
        /// copied back into the database file. So every file stores the encoded form and only the
        /// return value is decoded; with no hit anywhere, the empty result of the last read is
        /// returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetDBPath()
        {
            string dbPath = "";

            dbPath = dbConfigFile.iniReadValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_PATH);

            if (string.IsNullOrEmpty(dbPath))
            {
                dbPath = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_PATH);
            }
            if (string.IsNullOrEmpty(dbPath))
            {
                dbPath = old_ini_ConfigFile.iniReadValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_PATH);
            }


            // Copying happens before Decode, so client.config receives the encoded text, the same
            // form SetDBPath writes into the database file.
            if (!string.IsNullOrEmpty(dbPath))
            {
                localConfigFile.iniWriteValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_PATH, dbPath);
                dbPath = QuaviNex.Common.CEncoder.Decode(dbPath);
            }
            else
            {
                dbPath = localConfigFile.iniReadValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_PATH);
                if (!string.IsNullOrEmpty(dbPath))
                {
                    dbConfigFile.iniWriteValue(EfConstantIni.CS_INI_DB, EfConstantIni.CS_INI_DB_PATH, dbPath);
                    dbPath = QuaviNex.Common.CEncoder.Decode(dbPath);
                }
            }

            return dbPath;
        }

        /// <summary>
        /// Looks for the host in client.config (plain), then the per-version file (encoded), then
        /// the step file, and returns the first value found. A value from a later file is written
        /// plain into client.config, so later calls stop at the first read. When all three are
        /// empty the result is empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetServerHost()
        {
            string ipAddress = "";

            ipAddress = localConfigFile.iniReadValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_HOST);

            if (string.IsNullOrEmpty(ipAddress))
            {
                // Decoding before the copy keeps client.config in the same plain form that
                // SetServerHost writes there.
                ipAddress = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_HOST);
                if (!string.IsNullOrEmpty(ipAddress))
                {
                    ipAddress = QuaviNex.Common.CEncoder.Decode(ipAddress);

                    localConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_HOST, ipAddress);
                }
            }

        
            // The step file is reached only when both earlier sources are empty, including a
            // per-version entry that decoded to an empty string.
            if (string.IsNullOrEmpty(ipAddress))
            { 
                ipAddress = stepIniConfigFile.iniReadValue(EfConstantIni.CS_INI_CLOUD_VPOWER, EfConstantIni.CS_CONN_DB_HOST);
                if (!string.IsNullOrEmpty(ipAddress))
                {
                    // The step value goes through Decode; the result replaces the stored text only
                    // when it is non-empty and not the literal text "null", otherwise the raw
                    // stored text is kept and returned.
                    string Serveraddress = QuaviNex.Common.CEncoder.Decode(ipAddress);
                    if (!string.IsNullOrEmpty(Serveraddress) && Serveraddress != "null")
                    {
              
                        ipAddress = Serveraddress;
                    }
                    // Either form is cached in client.config, so this branch runs at most once
                    // while that entry stays set.
                    localConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_HOST, ipAddress);
                }
            }

            return ipAddress;
        }
        /// <summary>
        /// Reads the port from client.config and falls back to the per-version file. On a fallback
        /// hit the stored text is copied into client.config before Decode, so client.config gets
        /// the per-version file's form while this call returns the decoded port; later calls return
        /// client.config's copy as stored, without decoding.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetServerPort()
        {
            string port = "";
            port = localConfigFile.iniReadValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_PORT);

            if (string.IsNullOrEmpty(port))
            {
                port = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_PORT);
                if (!string.IsNullOrEmpty(port))
                {
                    localConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_PORT, port);

                    port = QuaviNex.Common.CEncoder.Decode(port);
                }
            }
            return port;
        }



        /// <summary>
        /// Writes the same plain site number to client.config and the per-version file; null or
        /// empty input is ignored, and IniConfigFile must be open.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetClientSiteNum(string SiteNum)
        {
            if (!string.IsNullOrEmpty(SiteNum))
            {
                localConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CLIENT_SITENUM, SiteNum);
                 IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CLIENT_SITENUM, SiteNum);
            }
        }

        /// <summary>
        /// Reads client.config first, then the per-version file, and copies a value found only
        /// there into client.config. Neither side is decoded, which matches SetClientSiteNum.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetClientSiteNum()
        {
            string ipAddress = "";

            ipAddress = localConfigFile.iniReadValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CLIENT_SITENUM);

            if (string.IsNullOrEmpty(ipAddress))
            {
                ipAddress = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CLIENT_SITENUM);
                if (!string.IsNullOrEmpty(ipAddress))
                {
                    localConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CLIENT_SITENUM, ipAddress); 
                }
            }
            return ipAddress;
        }


        /// <summary>
        /// Same two-file lookup as the site number, but a value from the per-version file is not
        /// copied back, so every call with an empty client.config entry reads both files.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetLockTestMode()
        {
            string ipAddress = "";
            
            ipAddress = localConfigFile.iniReadValue(EfConstantIni.CS_INI_CLIENT_SETTING, EfConstantIni.CS_CLIENT_SYSTEM_LOCK);

            if (string.IsNullOrEmpty(ipAddress))
            {
                ipAddress = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_CLIENT_SETTING, EfConstantIni.CS_CLIENT_SYSTEM_LOCK);
             
            }
            return ipAddress;
        }

        /// <summary>
        /// Read only from client.config with no fallback, so a missing entry returns whatever
        /// iniReadValue gives for a missing key.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetHostEnvirment()
        {
            return localConfigFile.iniReadValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_Environment);            
        }

        /// <summary>
        /// Like GetHostEnvirment, this reads client.config only, from the debug section.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetDebugMode()
        {
            return localConfigFile.iniReadValue(EfConstantIni.CS_INI_DEBUG, EfConstantIni.CS_DEBUG_ISDEBUG);
        }


        /// <summary>
        /// Like GetHostEnvirment, this reads client.config only, from the QR code section.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetQRCodeMode()
        {
            return localConfigFile.iniReadValue(EfConstantIni.CS_INI_QRCODE, EfConstantIni.CS_QRCODE_ISENABLE);
        }

        /// <summary>
        /// Here the key is encoded, not the value: CALL_INI_CONN_VertionsId goes through Encode and
        /// the result names the entry in client.config, so whatever writes this entry must encode
        /// the key the same way. The value is returned as stored, and ToString on a string returns
        /// that same string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetAboutStatus()
        {
            string Vertions_Info_Des = QuaviNex.Common.CEncoder.Encode(EfConstantIni.CALL_INI_CONN_VertionsId);
            return localConfigFile.iniReadValue(EfConstantIni.CS_CLIENT_SETINFO, Vertions_Info_Des.ToString());

        }

        /// <summary>
        /// Writes the encoded path into the per-version file's backup section; null or empty input
        /// keeps the existing value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetBackupFilePath(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                string home_path_encrypt = QuaviNex.Common.CEncoder.Encode(path);
                IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_BACKUP, EfConstantIni.CS_BACKUP_PATH, home_path_encrypt);
            }
        }

        /// <summary>
        /// Decodes only a non-empty value, so a missing entry comes back as read, without decoding.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetBackupFilePath()
        {
            string filePath = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_BACKUP, EfConstantIni.CS_BACKUP_PATH);
            if (!string.IsNullOrEmpty(filePath))
            {
                filePath = QuaviNex.Common.CEncoder.Decode(filePath);
            }

            return filePath;
        }

        /// <summary>
        /// bool.ToString writes "True" or "False", which GetBackupAuto parses back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetBackupAuto(bool flag )
        {
            IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_BACKUP, EfConstantIni.CS_BACKUP_AUTO_FLAG, flag.ToString());
        }

        /// <summary>
        /// A missing or empty entry gives false, and automatic backup counts as off.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetBackupAuto()
        {
            bool flag = false;
            string tempFlag = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_BACKUP, EfConstantIni.CS_BACKUP_AUTO_FLAG);
            if (!string.IsNullOrEmpty(tempFlag))
            {
                // Convert.ToBoolean accepts "True" or "False" in any case, with surrounding
                // spaces, so a hand-edited "true" works, but text such as "1" throws
                // FormatException.
                flag =  Convert.ToBoolean(tempFlag); ;
            }

            return flag;
        }

        /// <summary>
        /// The time text is stored as given with no check; GetBackupTime returns the same text
        /// unparsed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetBackupTime(string time)
        {
            IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_BACKUP, EfConstantIni.CS_BACKUP_TIME,time);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetBackupTime()
        {
            return IniConfigFile.iniReadValue(EfConstantIni.CS_INI_BACKUP, EfConstantIni.CS_BACKUP_TIME);
        }


        /// <summary>
        /// Writes the encoded value into the per-version file's connection section; null or empty
        /// input is ignored, so clearing the entry needs SetServerAccountEmpty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetServerAccount(string strValue)
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                string encryptValue = QuaviNex.Common.CEncoder.Encode(strValue);
                IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_ADMIN_HOST, encryptValue);
            }
        }
        /// <summary>
        /// Writes an empty string directly; GetServerAccount then returns it without decoding.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetServerAccountEmpty()
        {
          
                string encryptValue = "";
                IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_ADMIN_HOST, encryptValue);
          
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetServerAccount()
        {
            // Only a non-empty value is decoded, so a cleared entry comes back as an empty string.
            string strValue = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_ADMIN_HOST);
            if (!string.IsNullOrEmpty(strValue))
            {
                strValue = QuaviNex.Common.CEncoder.Decode(strValue);
            }
            return strValue;
        }

        /// <summary>
        /// The version text is stored as given; GetDBVersion is the only reader here and parses it
        /// as an integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetDBVersion(string value)
        {
            IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN_VERTION, EfConstantIni.CS_INI_CONN_VERTION_DBVERTIONS, value);
        }


        /// <summary>
        /// TryParse leaves 0 when parsing fails, so a missing entry, text such as "abc" or a number
        /// outside the Int32 range all give 0, while "12" gives 12.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetDBVersion()
        {
            int dbVersion = 0;
            string value = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_CONN_VERTION, EfConstantIni.CS_INI_CONN_VERTION_DBVERTIONS);
            if (!string.IsNullOrEmpty(value))
            {
                Int32.TryParse(value, out dbVersion);               
            }

            return dbVersion;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetLastBackupTime(string time)
        {
            IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_BACKUP, EfConstantIni.CS_BACKUP_LAST_TIME, time);
        }

        /// <summary>
        /// A missing entry is first set to today's date in yyyy-MM-dd form, and then DateTime.Now,
        /// with the current time of day, is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DateTime GetLastBackupTime()
        {
            string time = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_BACKUP, EfConstantIni.CS_BACKUP_LAST_TIME);
               DateTime dt = DateTime.Now;
            if (string.IsNullOrEmpty(time))
            {
                SetLastBackupTime(DateTime.Now.ToString("yyyy-MM-dd"));
            }
            else
            {
                // Parsing uses the current culture; on failure TryParse sets dt to
                // DateTime.MinValue, so the DateTime.Now assigned above is not what comes back.
                DateTime.TryParse(time, out dt);
            }
            return dt;
        }



        
        /// <summary>
        /// Opens the per-version settings file and the login-info file, and has to run before any
        /// member that uses IniConfigFile or loginInfoConfig. The folder under LocalApplicationData
        /// depends on the current SoftVersionType. A type with no case keeps the path from the last
        /// assignment, either the constructor's default or an earlier call's choice. Each call
        /// replaces both managers with new instances.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitConfigByVersion()
        {
            VersionManage vm = new VersionManage();

            SoftVersionType vet = vm.CurrentSoftVersion;
            switch (vet)
            {
                case SoftVersionType.SoftVersionTypeVipPro:
                    // This case resolves to the same file as old_ini_ConfigFile, so for this
                    // version the per-version and legacy lookups read one file.
                    ini_configPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenrarenCloud", "VsPower", "ZenrarenCloudVsPower.ini");
                    break;
                case SoftVersionType.SoftVersionTypeFootBath:
                    ini_configPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenrarenCloud", "FootBath", "ZenrarenCloudVsPower.ini");
                    break;
                case SoftVersionType.SoftVersionTypeBeautySalons:
                    ini_configPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenrarenCloud", "Beauty", "ZenrarenCloudVsPower.ini");
                    break;
                case SoftVersionType.SoftVersionTypeBathCenter:
                    ini_configPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenrarenCloud", "BathCenter", "ZenrarenCloudVsPower.ini");
                    break;
                case SoftVersionType.SoftVersionGuestRoom:
                    ini_configPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenrarenCloud", "GuestRoomPower", "ZenrarenCloudVsPower.ini");
                    break;
                case SoftVersionType.SoftVersionBilliards:
                    ini_configPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenrarenCloud", "Billiards", "ZenrarenCloudVsPower.ini");
                    break;

            }
            
            
            // Every setting stored in IniConfigFile, such as backup, account, version and XYPD
            // login values, follows the folder chosen above.
            IniConfigFile = new IniFileManager(ini_configPath);



            loginInfoConfig = new IniFileManager(ini_login_info_config);
        }



        /// <summary>
        /// Returns the account from the LoginInfo section of LoginInfo.config, with null or empty
        /// mapped to "". The password, remember-password and automatic-login pairs below follow the
        /// same pattern with their own keys.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetLoginInfoAccount()
        {
            string loginInfo = loginInfoConfig.iniReadValue(EfConstantIni.CS_INI_LoginInfo, EfConstantIni.CS_CONN_DB_ACCOUNT);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }

            return loginInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetLoginInfoAccount(string value)
        {
            // The value is written unchanged with no encoding, and loginInfoConfig must already
            // exist, so InitConfigByVersion must have run.
            loginInfoConfig.iniWriteValue(EfConstantIni.CS_INI_LoginInfo, EfConstantIni.CS_CONN_DB_ACCOUNT, value);
        }


       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetLoginInfoPwd()
        {
            string loginInfo = loginInfoConfig.iniReadValue(EfConstantIni.CS_INI_LoginInfo, EfConstantIni.CS_CONN_DB_PWD);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }
            return loginInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetLoginInfoPwd(string value)
        {
            // No encoding happens here; the password is stored in whatever form the caller passes.
            loginInfoConfig.iniWriteValue(EfConstantIni.CS_INI_LoginInfo, EfConstantIni.CS_CONN_DB_PWD, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetLoginInfoRemberPwd()
        {
            string loginInfo = loginInfoConfig.iniReadValue(EfConstantIni.CS_INI_LoginInfo, EfConstantIni.CS_CONN_DB_RemberPWD);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }
            return loginInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetLoginInfoRemberPwd(string value)
        {
            loginInfoConfig.iniWriteValue(EfConstantIni.CS_INI_LoginInfo, EfConstantIni.CS_CONN_DB_RemberPWD,  value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetLoginInfoAutomaticLoead()
        {
            string loginInfo =loginInfoConfig.iniReadValue(EfConstantIni.CS_INI_LoginInfo, EfConstantIni.CS_CONN_LocadLogin);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }
            return loginInfo;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetLoginInfoAutomaticLoead(string value)
        {
            loginInfoConfig.iniWriteValue(EfConstantIni.CS_INI_LoginInfo, EfConstantIni.CS_CONN_LocadLogin, value);
        }



       /// <summary>
       /// Uses the same keys as the LoginInfo methods but under the DTLD section of the same file,
       /// so the two sets keep separate entries.
       /// </summary>
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetDtldLoginInfoAccount()
        {
            string loginInfo =loginInfoConfig.iniReadValue(EfConstantIni.CS_INI_DTLDLoginInfo, EfConstantIni.CS_CONN_DB_ACCOUNT);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }

            return loginInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetDtldLoginInfoAccount(string value)
        {
            loginInfoConfig.iniWriteValue(EfConstantIni.CS_INI_DTLDLoginInfo, EfConstantIni.CS_CONN_DB_ACCOUNT, value);
        }


       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetDtldLoginInfoPwd()
        {
            string loginInfo = loginInfoConfig.iniReadValue(EfConstantIni.CS_INI_DTLDLoginInfo, EfConstantIni.CS_CONN_DB_PWD);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }
            return loginInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetDtldLoginInfoPwd(string value)
        {
            loginInfoConfig.iniWriteValue(EfConstantIni.CS_INI_DTLDLoginInfo,
                EfConstantIni.CS_CONN_DB_PWD, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetDtldLoginInfoRemberPwd()
        {
            string loginInfo = loginInfoConfig.iniReadValue(EfConstantIni.CS_INI_DTLDLoginInfo, EfConstantIni.CS_CONN_DB_RemberPWD);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }

            return loginInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetDtldLoginInfoRemberPwd(string value)
        {
            loginInfoConfig.iniWriteValue(EfConstantIni.CS_INI_DTLDLoginInfo, EfConstantIni.CS_CONN_DB_RemberPWD, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetDtldLoginInfoAutomaticLoead()
        {
            string loginInfo =loginInfoConfig.iniReadValue(EfConstantIni.CS_INI_DTLDLoginInfo, EfConstantIni.CS_CONN_LocadLogin);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }

            return loginInfo;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetDtldLoginInfoAutomaticLoead(string value)
        {
            loginInfoConfig.iniWriteValue(EfConstantIni.CS_INI_DTLDLoginInfo,  EfConstantIni.CS_CONN_LocadLogin, value);
        }

        /// <summary>
        /// Each boss and hand method builds the path again but creates the manager only while
        /// bossIniConfigFile is null, so the first of the four to run opens the file for the rest
        /// of the process. It returns the mobile-phone entry of the boss status section, or "".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetBossRoomInfoStatus()
        {
            string strPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BossIni.ini");

            if (bossIniConfigFile == null)
            {
                bossIniConfigFile = new IniFileManager(strPath);
            }

            string loginInfo = bossIniConfigFile.iniReadValue(EfConstantIni.CS_INI_BOSS_STATUS, EfConstantIni.CS_INI_BOSS_MOBILEPHONE);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }

            return loginInfo;
        }

        /// <summary>
        /// Writes the value unchanged into the boss status section of the shared BossIni.ini
        /// manager.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetBossRoomInfoStatus(string value)
        {
            string strPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BossIni.ini");

            if (bossIniConfigFile == null)
            {
                bossIniConfigFile = new IniFileManager(strPath);
            }
            bossIniConfigFile.iniWriteValue(EfConstantIni.CS_INI_BOSS_STATUS, EfConstantIni.CS_INI_BOSS_MOBILEPHONE, value);
        }

        /// <summary>
        /// Uses the same file and manager as the boss methods, but reads the hand status section
        /// instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetBossHandInfoStatus()
        {
            string strPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BossIni.ini");

            if (bossIniConfigFile == null)
            {
                bossIniConfigFile = new IniFileManager(strPath);
            }

            string loginInfo = bossIniConfigFile.iniReadValue(EfConstantIni.CS_INI_HAND_STATUS, EfConstantIni.CS_INI_HAND_MOBILEPHONE);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }

            return loginInfo;
        }

        /// <summary>
        /// Writes into the hand status section, so it never overwrites the boss entry with the same
        /// key name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetBossHandInfoStatus(string value)
        {
            string strPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BossIni.ini");

            if (bossIniConfigFile == null)
            {
                bossIniConfigFile = new IniFileManager(strPath);
            }
            bossIniConfigFile.iniWriteValue(EfConstantIni.CS_INI_HAND_STATUS, EfConstantIni.CS_INI_HAND_MOBILEPHONE, value);
        }




         /// <summary>
         /// Unlike the LoginInfo, Dtld and Xyqh sets, the XYPD login settings live in the
         /// per-version file, so they change with the folder InitConfigByVersion picks and need it
         /// to have run.
         /// </summary>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static string GetXYPDLoginInfoAccount ()
            {
            string loginInfo = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_XYPLoginInfo, EfConstantIni.CS_CONN_DB_ACCOUNT);
                if (string.IsNullOrEmpty(loginInfo))
                {
                    loginInfo = "";
                }

                return loginInfo;
            }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetXYPDLoginInfoAccount (string value)
            {
            // Written unchanged, with no encoding, into the XYPD section of the per-version file.
            IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_XYPLoginInfo, EfConstantIni.CS_CONN_DB_ACCOUNT, value);
            }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXYPDLoginInfoPwd()
        {
            string loginInfo = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_XYPLoginInfo, EfConstantIni.CS_CONN_DB_PWD);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }
            return loginInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetXYPDLoginInfoPwd(string value)
        {
            IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_XYPLoginInfo, EfConstantIni.CS_CONN_DB_PWD, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXYPDLoginInfoRemberPwd()
        {
            string loginInfo = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_XYPLoginInfo, EfConstantIni.CS_CONN_DB_RemberPWD);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }

            return loginInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetXYPDLoginInfoRemberPwd(string value)
        {
            IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_XYPLoginInfo, EfConstantIni.CS_CONN_DB_RemberPWD, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GeXYPDLoginInfoAutomaticLoead()
        {
            string loginInfo = IniConfigFile.iniReadValue(EfConstantIni.CS_INI_XYPLoginInfo, EfConstantIni.CS_CONN_LocadLogin);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }

            return loginInfo;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetXYPDLoginInfoAutomaticLoead(string value)
        {
            IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_XYPLoginInfo, EfConstantIni.CS_CONN_LocadLogin, value);
        }


        /// <summary>
        /// Back in LoginInfo.config, under its own XYQH section, so this set shares the file with
        /// the LoginInfo and Dtld sets but not their entries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXyqhLoginInfoAccount()
        {
            string loginInfo = loginInfoConfig.iniReadValue(EfConstantIni.CS_INI_XYQHLoginInfo, EfConstantIni.CS_CONN_DB_ACCOUNT);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }

            return loginInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetXyqhLoginInfoAccount(string value)
        {
            // Written unchanged; like the other login setters, it needs loginInfoConfig to have
            // been opened by InitConfigByVersion.
            loginInfoConfig.iniWriteValue(EfConstantIni.CS_INI_XYQHLoginInfo, EfConstantIni.CS_CONN_DB_ACCOUNT, value);
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXyqhLoginInfoPwd()
        {
            string loginInfo = loginInfoConfig.iniReadValue(EfConstantIni.CS_INI_XYQHLoginInfo, EfConstantIni.CS_CONN_DB_PWD);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }
            return loginInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetXyqhLoginInfoPwd(string value)
        {
            loginInfoConfig.iniWriteValue(EfConstantIni.CS_INI_XYQHLoginInfo, EfConstantIni.CS_CONN_DB_PWD, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXyqhLoginInfoRemberPwd()
        {
            string loginInfo = loginInfoConfig.iniReadValue(EfConstantIni.CS_INI_XYQHLoginInfo, EfConstantIni.CS_CONN_DB_RemberPWD);
            if (string.IsNullOrEmpty(loginInfo))
            {
                loginInfo = "";
            }

            return loginInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetXyqhLoginInfoRemberPwd(string value)
        {
            loginInfoConfig.iniWriteValue(EfConstantIni.CS_INI_XYQHLoginInfo, EfConstantIni.CS_CONN_DB_RemberPWD, value);
        }
            
    }
}
