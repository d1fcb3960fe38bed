/*
 * Plain data holder of three public string fields, with no logic.
 */
namespace GarviTro.BLL.BillsManagement
{
    public class EmpOrderMode
    {
        public string OrderNo;
        public string OrderHandNo;
        public string OrderTableInfo;
    } 
}
