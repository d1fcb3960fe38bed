/*
 * A WPF dialog that lists every user account with a checkbox and returns the checked ones to the
 * caller. A caller can fill m_SelectItemInfo after construction and before showing the window, so
 * that matching users start checked when the window loads. The header checkbox handlers check or
 * uncheck all rows. Submit gathers the checked rows back into m_SelectItemInfo and closes with a
 * true DialogResult only if at least one row is checked.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Collections.ObjectModel;
using GarviTro.BLL.Login;
using FenteTia.Template;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Operator
{
    /// <summary>
    /// User selection
    /// </summary>
    public partial class OperatorListWindow : WindowBase
    {
        #region Variables

        /// <summary>
        /// User list
        /// </summary>
        public ObservableCollection<OperatorItemInfo> OperatorDataLists
        {
            get { return _OperatorDataLists; }
            // Raising the change notification lets bindings follow a replaced collection; the
            // constructor writes the backing field directly instead.
            set { _OperatorDataLists = value; OnPropertyChanged("OperatorDataLists"); }
        }
        private ObservableCollection<OperatorItemInfo> _OperatorDataLists;

        /// <summary>
        /// Serves as both input and output: the rows to pre-check on load, then the checked rows
        /// after submit.
        /// </summary>
        public List<OperatorItemInfo> m_SelectItemInfo;

        /// <summary>
        /// Store user pk
        /// </summary>
        public int m_OperatorPk;

        /// <summary>
        /// List of users that need to save information
        /// </summary>
        private List<base_user_account> _OperatorSaveList;

        /// <summary>
        /// List of selected users
        /// </summary>
        public List<base_user_account> m_OperatorSelectList;

        #endregion
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public OperatorListWindow()
        {
            // All collections exist before InitializeComponent, so bindings created there never
            // see null.
            _OperatorDataLists = new ObservableCollection<OperatorItemInfo>();
            m_SelectItemInfo = new List<OperatorItemInfo>();
            _OperatorSaveList = new List<base_user_account>();
            m_OperatorSelectList = new List<base_user_account>();
            InitializeComponent();

            CloseStoryBoard = true;
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Get all user collections
        /// </summary>
        private void GetAllUserList()
        {
            try
            {
                // A null or empty result leaves the grid empty without logging anything.
                List<base_user_account> operatorList = LoginManager.Instance.GetModelList();
                if (operatorList == null || operatorList.Count == 0)
                {
                    return;
                }
                OperatorItemInfo item = null;
                foreach (var operatorItem in operatorList)
                {
                    item = new OperatorItemInfo();
                    item.pk = operatorItem.pk;
                    item.v_no = operatorItem.v_no;
                    item.v_name = operatorItem.v_name;
                    
                    //Determine if the user is selected, then set it to selected
                    if (m_SelectItemInfo != null)
                    {
                        // A row is pre-checked only when both v_no and pk match; a selection with
                        // pk 5 and v_no "A01" does not check a user with pk 5 and v_no "A02".
                        foreach (OperatorItemInfo SelectItem in m_SelectItemInfo)
                        {
                            if (SelectItem == null || operatorItem == null)
                                continue;
                            if (SelectItem.v_no == operatorItem.v_no 
                                && SelectItem.pk == operatorItem.pk)
                            {
                                item.IsChecked = true;
                            }
                        }
                    }

                    // Rows are appended to whatever the collection already holds; it is not
                    // cleared first.
                    OperatorDataLists.Add(item);
                }
            }
            catch (System.Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message; the exception is not rethrown, so rows added before the failure stay
                // visible.
                string strErrorMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(OperatorListWindow), "Get User Exception：" + strErrorMessage, ex);
            }
        }



        #endregion

        #region RoutedEvent

        private void CheckBoxCheckAll_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBoxCheckAll_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBoxCheckAll_Checked_1(object sender, RoutedEventArgs e)
        {
            if (sender is FenteTia.Controls.CheckBoxs.ZenrarenCheckBox check)
            {
                // Keeps the header box itself shown as checked.
                check.IsChecked = true;
            }
            foreach (OperatorItemInfo groupInfoItem in OperatorDataLists)
            {
                groupInfoItem.IsChecked = true;
            }
            // Refresh makes the grid re-read every row so the checkbox cells show the new
            // IsChecked values.
            DataGridOperatorInfo.Items.Refresh();
        }

        private void CheckBoxCheckAll_Unchecked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                bool check = false;
                if (sender is FenteTia.Controls.CheckBoxs.ZenrarenCheckBox senderBtn)
                {
                    check = senderBtn.IsChecked.Value;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            foreach (OperatorItemInfo groupInfoItem in OperatorDataLists)
            {
                groupInfoItem.IsChecked = false;
            }

            DataGridOperatorInfo.Items.Refresh();
        }

        private void ButtonSubmit1_Click(object sender, RoutedEventArgs e)
        {
            // Replaces any pre-selection with a new list, so users unchecked in the dialog are
            // dropped.
            m_SelectItemInfo = OperatorDataLists.Where(s => s.IsChecked == true).ToList();

            // ToList never returns null, so in practice only the empty case applies; the message
            // is shown and the window stays open.
            if (m_SelectItemInfo == null || m_SelectItemInfo.Count == 0)
            {
                MessageBoxHelper.ShowMessageBox("Please select the user", "tip");
            }
            else
            {
                // Records the current user's name and number as the one starting the operation.
                var strLogInfo = string.Format("user: {0}({1}) Add collaborative user(s) to begin the operation", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("A new user operation has begun", strLogInfo, 0);
                // Setting DialogResult closes a window opened with ShowDialog, which then returns
                // true.
                DialogResult = true;
            }
        }

        #endregion

        #region Method Area

        private void DataGridItem_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Headers are 1-based, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        #endregion

        #region Window Loading

        private void WindowOperatorInfo_Loaded(object sender, RoutedEventArgs e)
        {
            // Building the list on Loaded rather than in the constructor lets a selection set by
            // the caller before showing the window decide the pre-checked rows.
            GetAllUserList();
        }

        #endregion

    }
}
