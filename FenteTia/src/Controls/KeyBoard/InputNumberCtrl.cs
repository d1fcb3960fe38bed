using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace FenteTia.Controls.KeyBoard
{
    /// <summary>
    /// 屏幕数字键盘：数字键输入到当前有焦点的文本框，“清除”发 ClearClick，“确定”发 ConfirmClick。
    /// </summary>
    public class InputNumberCtrl : UserControl
    {
        public static readonly RoutedEvent ConfirmClickEvent = EventManager.RegisterRoutedEvent("ConfirmClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(InputNumberCtrl));

        public static readonly RoutedEvent ClearClickEvent = EventManager.RegisterRoutedEvent("ClearClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(InputNumberCtrl));

        public InputNumberCtrl()
        {
            UniformGrid grid = new UniformGrid { Columns = 3 };
            foreach (string key in new string[] { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", "." })
            {
                Button button = new Button { Content = key, Focusable = false, Margin = new Thickness(2) };
                button.Click += NumberButton_Click;
                grid.Children.Add(button);
            }
            Button buttonClear = new Button { Content = "清除", Focusable = false, Margin = new Thickness(2) };
            buttonClear.Click += delegate { RaiseEvent(new RoutedEventArgs(ClearClickEvent, this)); };
            grid.Children.Add(buttonClear);
            Button buttonConfirm = new Button { Content = "确定", Focusable = false, Margin = new Thickness(2) };
            buttonConfirm.Click += delegate { RaiseEvent(new RoutedEventArgs(ConfirmClickEvent, this)); };
            grid.Children.Add(buttonConfirm);
            Content = grid;
        }

        /// <summary>按下确定</summary>
        public event RoutedEventHandler ConfirmClick
        {
            add { AddHandler(ConfirmClickEvent, value); }
            remove { RemoveHandler(ConfirmClickEvent, value); }
        }

        /// <summary>按下清除</summary>
        public event RoutedEventHandler ClearClick
        {
            add { AddHandler(ClearClickEvent, value); }
            remove { RemoveHandler(ClearClickEvent, value); }
        }

        private void NumberButton_Click(object sender, RoutedEventArgs e)
        {
            TextBox textBox = Keyboard.FocusedElement as TextBox;
            if (textBox != null)
            {
                textBox.SelectedText = (string)((Button)sender).Content;
                textBox.SelectionStart += textBox.SelectionLength;
                textBox.SelectionLength = 0;
            }
        }
    }
}
