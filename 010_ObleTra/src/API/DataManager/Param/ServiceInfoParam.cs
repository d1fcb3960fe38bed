/*
 * Holds one item record as public string fields that the constructor sets to the empty string, so
 * a fresh instance has no nulls. Prices, durations and flags are all text with no format fixed
 * here, and the class neither parses nor validates them. The mix of String and string declarations
 * is the same System.String type.
 */
using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 6.5、商品项目 QueryInfo
    /// </summary>
    public class ServiceInfoParam
    {
        public String id;

        public String no;

        public String name;

        public String shortCode;

        public String barcode;

        /// <summary>
        /// typeNo/typeName, unitNo/unitName and workRoleNo/workRoleName are independent pairs; the
        /// class does not keep them consistent, so updating one side means updating the other.
        /// </summary>
        public String typeNo;

        public String typeName;

        public String unitNo;

        public String unitName;

        /// <summary>
        /// Retail and member prices are text; a caller computing with them must parse each one and
        /// allow for the empty default.
        /// </summary>
        public String retailPrice;

        public String memPrice1;

        public String memPrice2;

        public String memPrice3;

        public String duration;

        public String txyTcMoney;

        public String pxxh;

        public String remark;

        public String employeeAmount;

        public String workRoleNo;

        public String workRoleName;

        public String addBellDuration;

        public String addbellPrice;

        public String editPriceSale;

        public String rebateSale;

        public String selectEmp;

        public String txyTcModify;

        public String memZsmoney;

        public String derateTicketsFlag;

        public String itemInBells;

        public String synchronousBzq;

        public String zdxf;

        public String costPremise;

        public String kqDstx;

        public String dstxTime; //倒数提醒时间

        public String kqYybb;

        /// <summary>
        /// From here on, settings come as Type and Params string pairs, and each Params value is
        /// text whose shape this class does not define.
        /// </summary>
        public String fzdktcType;

        public string fzdktcParams;

        public string callType;

        public string callParams;

        public string zdktcType;

        public string zdktcParams;

        public string selectType;

        public string selectParams;

        public string addbellType;

        public string addbellParams;

        public string overtimeTcType;

        public string overtimeParams;

        public String version;

        /// <summary>
        /// The constructor assigns the empty string field by field, so a field added above but left
        /// out of this list would start as null.
        /// </summary>
        public ServiceInfoParam()
        {
            this.id = "";

            this.no = "";

            this.name = "";

            this.shortCode = "";

            this.barcode = "";

            this.typeNo = "";

            this.typeName = "";

            this.unitNo = "";

            this.unitName = "";

            this.retailPrice = "";

            this.memPrice1 = "";

            this.memPrice2 = "";

            this.memPrice3 = "";

            this.duration = "";

            this.txyTcMoney = "";

            this.pxxh = "";

            this.remark = "";

            this.employeeAmount = "";

            this.workRoleNo = "";

            this.workRoleName = "";

            this.addBellDuration = "";

            this.addbellPrice = "";

            this.editPriceSale = "";

            this.rebateSale = "";

            this.selectEmp = "";

            this.txyTcModify = "";

            this.memZsmoney = "";

            this.derateTicketsFlag = "";

            this.itemInBells = "";

            this.synchronousBzq = "";

            this.zdxf = "";

            this.costPremise = "";

            this.kqDstx = "";

            this.dstxTime = "";

            this.kqYybb = "";

            this.fzdktcType = "";

            this.fzdktcParams = "";

            this.callType = "";

            this.callParams = "";

            this.zdktcType = "";

            this.zdktcParams = "";

            this.selectType = "";

            this.selectParams = "";

            this.addbellType = "";

            this.addbellParams = "";

            this.overtimeTcType = "";

            this.overtimeParams = "";

            this.version = "";

        }
    }
}
