/*
 * Carries four string properties that callers set and read directly; it holds no logic, validation
 * or derived state.
 */
using System.Security.Cryptography;

namespace ObleTra.API.BossUploadManager
{
    public class BossRoomStatusInfo
    {
        public string czzlNo { get; set; }

        /// <summary>
        /// Stored as a string, not a number, so no numeric check happens here.
        /// </summary>
        public string ddMoney { get; set; }
        public string status { get; set; }

        public string ddNo { get; set; }

        #region ************构造函数********************
#pragma warning disable CS0162 // 检测到无法访问的代码
#pragma warning disable CS0219 // 变量已被赋值，但从未使用过它的值
        /// <summary>
        /// Sets nothing, so every property stays null until assigned.
        /// </summary>
        public BossRoomStatusInfo()
        {

        }
#pragma warning restore CS0219 // 变量已被赋值，但从未使用过它的值
#pragma warning restore CS0162 // 检测到无法访问的代码
        #endregion
    }
}
