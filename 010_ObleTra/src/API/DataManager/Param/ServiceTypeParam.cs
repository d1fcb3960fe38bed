/*
 * Holds one item category record as public string fields set to the empty string by the
 * constructor; parentNode and sortNum are text, so building a tree or ordering by them means
 * parsing them or comparing them as strings.
 */
using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 6.6商品类别 QueryType
    /// </summary>
    public class ServiceTypeParam
    {
        public String id;

        public String no;

        public String name;

        public String parentNode;

        public String sortNum;

        public String supportMemCard;

        public String smallItems;

        public String version;

        public ServiceTypeParam()
        {
            this.id = "";

            this.no = "";

            this.name = "";

            this.parentNode = "";

            this.sortNum = "";

            this.supportMemCard = "";

            this.smallItems = "";

            this.version = "";
        }
    }
}
