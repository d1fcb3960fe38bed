/*
 * Holds one room record as public string fields, and the constructor sets each to the empty string
 * so a new instance has no null fields. Nothing here parses or checks the values; callers fill and
 * read the fields directly.
 */
using System;

namespace ObleTra.API.DataManager.Param
{
    // ----------(客房管理)房间管理----------
    public class RoomInfoParam
    {
        public String id;

        public String no;

        public String name;

        public String version;

        public String czlxNo;

        public String czlxName;

        public String czqyNo;

        public String czqyName;

        /// <summary>
        /// Counts and amounts such as this one and the money fields below are kept as text, so a
        /// caller doing arithmetic must parse them and handle the empty default.
        /// </summary>
        public String numberPeople;

        public String mrJfgzId; //默认计费规则

        public String mrJfgzName;

        public String mrKtRoomMoney; //默认开台金额

        public String mfjMoney;

        public String pxxh;

        public String ktFjfDiscount;

        public String disable;

        public String qingsao;

        public String lampSwitchNo;

        public RoomInfoParam()
        {
            this.id = "";

            this.no = "";

            this.name = "";

            this.version = "";

            this.czlxNo = "";

            this.czlxName = "";

            this.czqyNo = "";

            this.czqyName = "";

            this.numberPeople = "";

            this.mrJfgzId = "";

            this.mrJfgzName = "";

            this.mrKtRoomMoney = "";

            this.mfjMoney = "";

            this.pxxh = "";

            this.ktFjfDiscount = "";

            this.disable = "";

            this.qingsao = "";

            this.lampSwitchNo = "";
        }
    }
}
