/*
 * Holds one child entry under an OperAuthInfo parent: a back-end function code, a front-end
 * function code and a two-state checked flag. Each property raises OnPropertyChanged with its own
 * name when set, so a bound view can show ticks.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Authority
{
    /// <summary>
    /// 权限设置的子节点
    /// </summary>
    public class OperAuthSubsetInfo : ViewModelBase
    {
        //子节点后台功能码
        private sys_back_func_code _ChildFuncCodeModel;
        public sys_back_func_code ChildFuncCodeModel
        {
            get { return _ChildFuncCodeModel; }
            set
            {
                _ChildFuncCodeModel = value;
                OnPropertyChanged("ChildFuncCodeModel");
            }
        }

        //子节点前台功能码
        private sys_front_func_code _ChildFrontFuncCodeModel;
        public sys_front_func_code ChildFrontFuncCodeModel
        {
            get { return _ChildFrontFuncCodeModel; }
            set
            {
                _ChildFrontFuncCodeModel = value;
                OnPropertyChanged("ChildFrontFuncCodeModel");
            }
        }

        //是否选中
        private bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Unlike the parent's bool?, this flag has no indeterminate state, and the setter
                // raises the notification even when the value is unchanged.
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public OperAuthSubsetInfo()
        {
            // False is already the bool default, so new children start unticked either way.
            _IsChecked = false;
        }
    }
}
