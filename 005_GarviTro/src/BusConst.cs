namespace GarviTro
{
    public class BusConst
    {
        /// <summary>
        /// 员工选择列表中“全部”一项的编号
        /// </summary>
        public const string EmpPKChoseNameAll = "全部";
    }
}
