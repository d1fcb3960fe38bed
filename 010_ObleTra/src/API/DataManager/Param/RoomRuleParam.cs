/*
 * Holds one room rule record as public string fields, each set to the empty string by the
 * constructor; time values are kept as text, so a caller comparing them must parse them first.
 */
using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 6.11、客房规则 QueryGuestRoomRule
    /// </summary>
    public class RoomRuleParam
    {
        public String id;

        public String name;

        public String version;

        public String kfTime;

        public String timeBt;

        public String timeZt;

        public String kxTime;

        public String pxNoBt;

        public RoomRuleParam()
        {
            this.id = "";

            this.name = "";

            this.version = "";

            this.kfTime = "";

            this.timeBt = "";

            this.timeZt = "";

            this.kxTime = "";

            this.pxNoBt = "";
        }
    }
}
