/*
 * Describes one door entry, the item type of MdzParam.doorList, with door, vendor and version
 * strings.
 */
namespace ObleTra.ParamManager.ResultParam
{
    public class MdzDoorListParam
    {
        public string id;
        public string mdzId;
        public string doorNo;
        public string doorFlag;
        public string venderNo;
        /// <summary>
        /// 每个单据对应版本号
        /// </summary>
        public string version;
    }
}
