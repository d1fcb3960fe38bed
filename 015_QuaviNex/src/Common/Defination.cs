using System;
using System.Web;
using System.Management;
using System.Windows.Forms;

namespace QuaviNex.Common
{
    /// <summary>
    /// SUCCESS is 1 and FAILED is 0, so a cast from an int or bool-like flag maps directly;
    /// CANCELLED is the only negative value.
    /// </summary>
    public enum ResultID
    {
        SUCCESS = 1,
        FAILED = 0,
        CANCELLED = -1
    }

    public enum MenuType
    {
        /// <summary>
        /// Zero is the default, so an unset menu type reads as Unknow.
        /// </summary>
        Unknow = 0,
        Module,
        DataForm,
        ItemOwner,
        Report,
        Action,
        Dialog
    }

    public enum UpdateType
    {
        None = 0,
        Add = 1,
        Modify = 2
    }

    public enum LogLevel
    {
        /// <summary>
        /// Ordered by severity, so a minimum level can be checked with a plain numeric comparison.
        /// </summary>
        DEBUG = 0,
        NORMAL = 1,
        WARNING = 2,
        ERROR = 3,
        CRITICAL = 4,
        /// <summary>
        /// The names the device and upload logs write with: Debug is DEBUG, Info is NORMAL.
        /// </summary>
        Debug = DEBUG,
        Info = NORMAL,
    }

    public enum LoginAuthType
    {
        LocalSystemAuth = 1,
        NovellUserAuth = 2,
        WindowsDomainAuth = 3,
    }
}
