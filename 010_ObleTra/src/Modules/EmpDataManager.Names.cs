// Names DataManager.EmpManager.cs uses for its log texts and the commission type of a duty. The
// texts of the log entries are not in this program's sources, so each text constant holds its
// own name, followed by the places of the values it is formatted with; the duty type is the one the same file writes as i_type (0 staff, otherwise duty).
using QuaviNex.Log;

namespace ObleTra.Modules
{
    public partial class EmpDataManager
    {
        private const string CARD_RECHARGE_COMMISSION_TYPE = "1";
        private const string LOG_CODE_WARNING = "LOG_CODE_WARNING";
        private const string EMPLOYEE = "EMPLOYEE";
        private const string DUTY_ID = "DUTY_ID";
        private const string I18N_EMPCOMMI_WARN_UPDATE_EMPCOMM_CCRC_IS_DELETE = "I18N_EMPCOMMI_WARN_UPDATE_EMPCOMM_CCRC_IS_DELETE {0}";
        private const string I18N_EMPCOMMI_MSG_DELETE_OTHER_GRADE_FORMAT = "I18N_EMPCOMMI_MSG_DELETE_OTHER_GRADE_FORMAT {0} {1} {2} {3} {4} {5} {6} {7}";
        private const string I18N_EMPCOMMI_MSG_INSERT_NEW_FORMAT = "I18N_EMPCOMMI_MSG_INSERT_NEW_FORMAT {0} {1} {2} {3} {4} {5} {6} {7}";
        private const string I18N_EMPLOYEE_MSG_DELETE_FORMAT = "I18N_EMPLOYEE_MSG_DELETE_FORMAT {0} {1}";

        // A warning about one received item, written to the operation log.
        private static void AddErrorTime(string code, string format, string id)
        {
            LogHelper.WriteOperateLog(code, string.Format(format, id), 0);
        }

        // The text of a change made to the local data, written to the operation log.
        private static void DeleteSqlData(string text)
        {
            LogHelper.WriteOperateLog("ObleTra.Modules.EmpDataManager", text, 0);
        }
    }
}
