/*
 * Holds the staff keys for one service-staff position, together with its priority and display
 * order; the constructor starts each instance with an empty staff list, so callers can add keys
 * right away.
 */
using System.Collections.Generic;

namespace VeltaVia.Modules.ClockRowRulesManager
{
    /// <summary>
    /// 按服务师职位配钟和人数分成
    /// </summary>
    public class ServerWordStaffInfo
    {
        //服务师职位主键
        public int server_pk;
        //服务师员工主键
        public List<int> staffs;
        //下钟优先级，序号，数字越大，越优先下
        public int index;
        //职位拼音
        public string v_key;
        //职位在项目下钟界面的排序号
        public int sortOrder;

        public ServerWordStaffInfo()
        {
            this.staffs = new List<int>();
        }
    }
}
