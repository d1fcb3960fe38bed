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
        EmpPaiGongZhong,      //  排钟状态

        // 技师状态窗口按另一套状态名分支；员工状态查询不给出这些值，取值在以上状态之后
        Free = 100,           //  离线
        Begin,                //  上钟
        Fluctuate,            //  晃钟
        End,                  //  自由
        CloseDown,            //  厢房
        HaveThat,             //  预约状态
        Preparation,          //  预约开钟
        UpClocking            //  上钟中
    }
}
