/*
 * Static state for the partial TableInfoManager: a flag, a timer, and string-keyed collections,
 * declared without initializers, so each collection starts null and the flag false.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using GarviTro;
using System.Threading;

namespace ElmeVia.Modules.RoomManager
{
    public partial class TableInfoManager
    {
        private static bool _hasStart;
        /// <summary>
        /// This is System.Threading.Timer, whose callback runs on a thread-pool thread rather than
        /// the WPF dispatcher thread.
        /// </summary>
        private static Timer _timerRefreshCache;
        private static Dictionary<string, base_room_Info> m_tableInfoList;
        private static List<string> m_watchAreaRooms;
        private static Dictionary<string, int> m_loginInfoList;
        private static Dictionary<string, base_room_Info> m_currentAreaRooms;
        private static Dictionary<string, base_room_Info> m_watchingRooms;
    }
}
