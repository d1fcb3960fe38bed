/*
 * Holds one parent entry of a permission tree as a bindable view model. Each property setter
 * stores the value and then raises OnPropertyChanged with the property's name, so bound views
 * refresh. The entry carries a back-end function code, a front-end function code and an
 * ObservableCollection of OperAuthSubsetInfo children. The constructor makes the entry shown and
 * gives it an empty child list, while IsChecked and both codes are left at their defaults.
 */
using System.Collections.ObjectModel;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Authority
{
    /// <summary>
    /// 权限设置的父节点
    /// </summary>
    public class OperAuthInfo : ViewModelBase
    {
        //是否选中
        private bool? _IsChecked;

        /// <summary>
        /// The parent's checked state: true when every child is ticked, false when none, null when
        /// partly ticked (shown as the three-state box).
        /// </summary>
        public bool? IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                // The string passed must match the property name exactly, or bindings on IsChecked
                // will not update.
                OnPropertyChanged("IsChecked");
            }
        }

        //是否显示
        private bool _IsShow;

        public bool IsShow
        {
            get { return _IsShow; }
            set
            {
                _IsShow = value;
                OnPropertyChanged("IsShow");
            }
        }

        //后台功能码
        private sys_back_func_code _FuncCode;
        public sys_back_func_code FuncCode
        {
            get { return _FuncCode; }
            set
            {
                _FuncCode = value;
                OnPropertyChanged("FuncCode");
            }
        }

        //前台功能码
        private sys_front_func_code _FrontfuncCode;
        public sys_front_func_code FrontfuncCode
        {
            get { return _FrontfuncCode; }
            set
            {
                _FrontfuncCode = value;
                OnPropertyChanged("FrontfuncCode");
            }
        }

        //权限设置下的子节点功能码
        private ObservableCollection<OperAuthSubsetInfo> _ChildFuncCodeList;
        public ObservableCollection<OperAuthSubsetInfo> ChildFuncCodeList
        {
            get { return _ChildFuncCodeList; }
            set
            {
                // Replacing the whole list notifies bindings here, while adding or removing
                // children on the existing list is reported by the ObservableCollection itself.
                _ChildFuncCodeList = value;
                OnPropertyChanged("ChildFuncCodeList");
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public OperAuthInfo()
        {
            _IsShow = true;
            // Creating the list up front lets callers add children without checking for null
            // first.
            _ChildFuncCodeList = new ObservableCollection<OperAuthSubsetInfo>();
        }
    }
}
