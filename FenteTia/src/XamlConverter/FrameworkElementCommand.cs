using System.Windows;
using System.Windows.Input;

namespace FenteTia.XamlConverter
{
    /// <summary>
    /// 把元素的回车键和鼠标按下绑定到命令（参数为元素的 DataContext）。
    /// </summary>
    public static class FrameworkElementCommand
    {
        public static readonly DependencyProperty KeyDownEnterCommandProperty = DependencyProperty.RegisterAttached("KeyDownEnterCommand", typeof(ICommand), typeof(FrameworkElementCommand), new PropertyMetadata(null, OnKeyDownEnterCommandChanged));

        public static readonly DependencyProperty MouseDownCommandProperty = DependencyProperty.RegisterAttached("MouseDownCommand", typeof(ICommand), typeof(FrameworkElementCommand), new PropertyMetadata(null, OnMouseDownCommandChanged));

        public static ICommand GetKeyDownEnterCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(KeyDownEnterCommandProperty);
        }

        public static void SetKeyDownEnterCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(KeyDownEnterCommandProperty, value);
        }

        public static ICommand GetMouseDownCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(MouseDownCommandProperty);
        }

        public static void SetMouseDownCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(MouseDownCommandProperty, value);
        }

        private static void OnKeyDownEnterCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            if (element == null)
            {
                return;
            }
            element.KeyDown -= Element_KeyDown;
            if (e.NewValue != null)
            {
                element.KeyDown += Element_KeyDown;
            }
        }

        private static void OnMouseDownCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            if (element == null)
            {
                return;
            }
            element.MouseDown -= Element_MouseDown;
            if (e.NewValue != null)
            {
                element.MouseDown += Element_MouseDown;
            }
        }

        private static void Element_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Execute(GetKeyDownEnterCommand((DependencyObject)sender), (FrameworkElement)sender);
            }
        }

        private static void Element_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Execute(GetMouseDownCommand((DependencyObject)sender), (FrameworkElement)sender);
        }

        private static void Execute(ICommand command, FrameworkElement element)
        {
            if (command != null && command.CanExecute(element.DataContext))
            {
                command.Execute(element.DataContext);
            }
        }
    }
}
