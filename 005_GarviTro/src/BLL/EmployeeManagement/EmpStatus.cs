namespace GarviTro.BLL.EmployeeManagement
{
    /// <summary>
    ///  员工状态
    /// </summary>

	//排钟用的员工状态
    public enum EmpStatus
    {
        /// <summary>
        /// EmpNull is 0, so an unset status reads as unknown. Members are numbered in order.
        /// </summary>
        EmpNull,              //  未知
        EmpLiZhi,             //  离职
        EmpXiaBan,            //  下班
        EmpXiuXi,             //  休息
        EmpQingJia,           //  请假
        EmpKongXian,          //  空闲
        EmpShiYong,           //  使用中
        EmpPaiGongZhong       //  排钟状态
    }
}
