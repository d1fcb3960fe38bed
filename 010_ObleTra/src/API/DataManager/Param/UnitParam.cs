/*
 * Holds one unit record as five public string fields, each set to the empty string by the
 * constructor so none starts out null.
 */
using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 6.7商品单位 QueryUnit
    /// </summary>
    public class UnitParam
    {
        public String id;

        public String no;

        public String name;

        public String remark;

        public String version;

        public UnitParam()
        {
            this.id = "";

            this.no = "";

            this.name = "";

            this.remark = "";

            this.version = "";
        }
    }
}
