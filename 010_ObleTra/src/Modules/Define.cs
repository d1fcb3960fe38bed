// Names EmpDataManager.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each text constant holds its own name;
// Item is the item mode GetItemPushMoneyListWebVersion takes (1, as EmpDataManager.CommissionVersions passes it).
namespace ObleTra.Modules
{
    public static class Define
    {
        public const string EMP_TYPE_COMMISSION_LEVEL = "EMP_TYPE_COMMISSION_LEVEL";
        public static class emp_goods_push_mode
        {
            public const int Item = 1;
        }
        public const string logMessageHead_employee = "logMessageHead_employee";
        public const string moduleEmployee_result_deleteEmp_strExtend = "moduleEmployee_result_deleteEmp_strExtend";
    }
}
