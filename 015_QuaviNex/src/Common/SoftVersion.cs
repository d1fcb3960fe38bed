/*
 * Declares the shared enumerations nested in SoftVersion for client kinds, software editions and
 * log targets, plus a plain data holder for one disk's name and sizes. None of these types holds
 * logic or state; callers only read, store and compare their values.
 */
using System.Windows.Forms;

namespace QuaviNex.Common
{
    public class SoftVersion
    {
        #region Declares

        /// <summary>
        /// Values 0 through 12 run without gaps, and the second block starts at 100, so the two
        /// blocks never share a number; an integer from 13 to 99 cast to ClientType matches no
        /// named member.
        /// </summary>
        public enum ClientType
        {
            后台管理 = 0,
            触摸前台 = 1,
            前台管理 = 2,
            挂屏前台 = 3,
            独立会员 = 4,
            厨房划菜 = 5,
            正常模式 = 6,
            房台模式 = 7,
            大厅落单 = 8,
            钟房管理 = 9,
            鞋吧管理 = 10,
            排队管理 = 11,
            客房管理=12,

            // Client kinds the modules and views compare against; this build runs as none of them.
            BackClient = 100,
            Ccm = 101,
            ChainBranch = 102,
            ChainHeadquarters = 103,
            Checkout = 104,
            CloudBranch = 105,
            CloudHeadquarters = 106,
            DESKTOP = 107,
            ExOss = 108,
            ExPos = 109,
            FrontClient = 110,
            HZDESKTOP = 111,
            HuiYuan = 112,
            Internet = 113,
            InternetTerminalClient = 114,
            Iptv = 115,
            Kiosk_1 = 116,
            Max = 117,
            MobileTZX = 118,
            None = 119,
            OrderCenter = 120,
            OrdinaryTZX = 121,
            PAD = 122,
            PET = 123,
            PaidTerminalClient = 124,
            Pos = 125,
            Professional = 126,
            QueueClient = 127,
            SQUARE = 128,
            SZBH = 129,
            SZTZX = 130,
            SZWN3 = 131,
            SingleStore = 132,
            TOLLEN = 133,
            TmallTerminalClient = 134,
            ga = 135,
            ta = 136,
            一体化收银机 = 137,
            前台 = 138,
            前台充值 = 139,
            单机版 = 140,
            客户端 = 141,
            小票机 = 142,
            微商城 = 143,
            收银 = 144,
            收银PC = 145,
            独立充值 = 146,
            管理平台 = 147,
            自助展示机 = 148,
            自助消费机_银通 = 149,
            集中充值 = 150,
        }

        /// <summary>
        /// Values run without gaps from 0 to 14, so a stored integer in that range maps back to
        /// exactly one named edition.
        /// </summary>
        public enum SoftType
        {
            餐饮软件快餐普及版 = 0,
            餐饮软件快餐完整版 = 1,
            餐饮软件中餐版 = 2,
            衣行天下大众版 = 3,
            衣行天下专业版 = 4,
            超市收银软件 = 5,
            奶茶收银软件 = 6,
            烘焙收银软件 = 7,
            会员管理系统通用版=8,
            茶楼收银软件=9,
            酒吧收银软件 = 10,
            餐饮软件美食广场版 = 11,
            会员管理系统专业版 = 12,
            足浴管理系统标准版=13,
            美容美发管理系统专业版=14,
        }

        /// <summary>
        /// Numbering starts at 1, so default(LoggerType), which is 0, matches no named member.
        /// </summary>
        public enum LoggerType
        {
            ClientLog = 1,
            ServerHostLog = 2,
            ScsyndataLog = 3,
            RabbitmqLog = 4,
            HttpRequestLog=5,
            AppMainScreenLog = 6
        }

        #endregion
    }

    /// <summary>
    /// Public fields and no constructor, so a new instance holds null for the name and 0 for both
    /// sizes until a caller sets them.
    /// </summary>
    public class HardDiskInfo
    {
        public string HardDiskName;        //硬盘名称
        /// <summary>
        /// Both sizes are long, so counts above int.MaxValue still fit; this code fixes no unit for
        /// them.
        /// </summary>
        public long HardDiskTotalSpace;     //总大小
        public long HardDiskFreeSpace;      //剩余空间
    }
}
