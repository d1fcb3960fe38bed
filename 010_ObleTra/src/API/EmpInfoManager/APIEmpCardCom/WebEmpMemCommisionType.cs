namespace ObleTra.API.EmpInfoManager.APIEmpCardCom
{
    /// <summary>
    /// 会员卡提成类型：按职位比例提成为 1（其余按员工），与业绩提成的 type "1" 相同
    /// </summary>
    public enum WebEmpMemCommisionType
    {
        职位比例提成 = 1
    }
}
