using System.Data;

namespace GarviTro.BLL.EmployeeManagement
{
    /// <summary>
    /// 操作员查询 for the shift report: finds an operator by its key given as text and returns its
    /// name as a one-row table (column v_real_name), or an empty table when the key is no number or
    /// no operator has it.
    /// </summary>
    public class OperatorManager
    {
        private static OperatorManager instance = new OperatorManager();

        public static OperatorManager Instance
        {
            get { return OperatorManager.instance; }
        }

        public DataTable GetOperatorById(string id)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("v_real_name", typeof(string));
            int pk;
            if (int.TryParse(id, out pk))
            {
                sys_oper_info model = SystemManagement.OperatorManager.Instance.GetOperatorModel(pk);
                if (model != null)
                {
                    dt.Rows.Add(model.v_name);
                }
            }
            return dt;
        }
    }
}
