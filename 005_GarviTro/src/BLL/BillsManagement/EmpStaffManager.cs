using System.Linq;

namespace GarviTro.BLL.BillsManagement
{
    /// <summary>
    /// 员工排钟（排队）状态
    /// </summary>
    public class EmpStaffManager
    {
        /// <summary>
        /// 员工在排钟队列中的状态
        /// </summary>
        public enum QueueConditionOrderType
        {
            /// <summary>不在排钟队列中</summary>
            NotInQueue,
            /// <summary>排队等待中</summary>
            Waiting,
            /// <summary>正常上钟</summary>
            NormalOperation,
            /// <summary>处理完成</summary>
            CountermeasureCompleted,
            /// <summary>申请单完成</summary>
            ApplicationOrderCompleted
        }

        private static EmpStaffManager instance = new EmpStaffManager();

        public static EmpStaffManager Instance
        {
            get { return EmpStaffManager.instance; }
        }

        /// <summary>
        /// 员工当前的排钟状态：取该员工的排钟记录（base_new_server_work），
        /// i_state 为 1（上钟中）是正常上钟，其它为排队等待；没有记录时不在队列中
        /// </summary>
        public QueueConditionOrderType JudgmentEmpCurrentQueuingState(int empPk)
        {
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                base_new_server_work work = context.base_new_server_work.FirstOrDefault(x => x.i_emp_pk == empPk);
                if (work == null)
                {
                    return QueueConditionOrderType.NotInQueue;
                }
                return work.i_state == 1 ? QueueConditionOrderType.NormalOperation : QueueConditionOrderType.Waiting;
            }
        }
    }
}
