/*
 * Holds one room type record as public string fields that the constructor sets to the empty
 * string, so none is null on a fresh instance.
 */
using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 6.2 房型管理  QueryRoomType
    /// </summary>
    public class RoomTypeParam
    {
        public String id;
        //编码
        public String scode;

        public String no;

        public String name;

        public String version;

        /// <summary>
        /// Each rule is carried as a separate Id string and Name string; nothing here keeps the two
        /// in step, so a caller changing one must also set the other.
        /// </summary>
        public String mrJfgzId; //默认计费规则

        public String mrJfgzName;

        public String kxJfgzId; //开钟计费规则

        public String kxJfgzName;

        public String mrJfgzAddWay;

        public String mrJfgzAddWaitTime;

        public String consumRuleName;

        public String guestRoomRuleNo;

        public RoomTypeParam()
        {
            this.id = "";
            this.scode = "";
            this.no = "";

            this.name = "";

            this.version = "";

            this.mrJfgzId = "";

            this.mrJfgzName = "";

            this.kxJfgzId = "";

            this.kxJfgzName = "";

            this.mrJfgzAddWay = "";

            this.mrJfgzAddWaitTime = "";

            this.consumRuleName = "";

            this.guestRoomRuleNo = "";
        }
    }
}
