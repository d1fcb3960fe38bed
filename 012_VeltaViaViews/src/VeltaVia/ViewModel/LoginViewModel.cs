/*
 * Provides a property-change notification base for view models and a delegate-backed ICommand for
 * binding controls to view model methods. LoginViewModel inherits the notification support and
 * adds nothing. RelayCommand runs the supplied action on Execute and consults the optional
 * predicate in CanExecute.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace VeltaVia.ViewModel
{
    public class LoginViewModel:ViewModelBase
    {
     
    }


    public class ViewModelBase : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no argument, CallerMemberName supplies the calling member's name; nothing is raised
        /// when no handler is attached.
        /// </summary>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 视图模型构造时先调用的初始化，基类不做事
        /// </summary>
        protected virtual void InitViewModel()
        {
        }
    }

    /// <summary>
    /// 自定义实现ICommand指令
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields

        readonly Action _execute;
        readonly Func<bool> _canExecute;

        #endregion // Fields

        #region Constructors

        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            // The action is required; the predicate may be null.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion // Constructors

        #region ICommand Members

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Handlers are attached to CommandManager.RequerySuggested only when a predicate
                // exists, so WPF re-asks CanExecute whenever a requery is suggested. Without a
                // predicate, subscribers never receive the event.
                if (_canExecute != null) CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (_canExecute != null) CommandManager.RequerySuggested -= value;
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            return _canExecute == null ? true : _canExecute();
        }

        public void Execute(object parameter)
        {
            // The command parameter is ignored.
            _execute();
        }
        #endregion // ICommand Members 
    }
}
