using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenteTia.Controls.ToolTip
{
    /// <summary>
    /// 结果提示：一行标题、一行内容，成功为绿色、失败为红色。显示与隐藏由调用方设 Visibility。
    /// </summary>
    public class TooltipEx : UserControl
    {
        private readonly TextBlock textBlockTitle;

        private readonly TextBlock textBlockMessage;

        public TooltipEx()
        {
            textBlockTitle = new TextBlock { FontSize = 18, HorizontalAlignment = HorizontalAlignment.Center };
            textBlockMessage = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
            StackPanel panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(textBlockTitle);
            panel.Children.Add(textBlockMessage);
            Content = new Border { Background = Brushes.White, Child = panel };
        }

        /// <summary>显示成功提示</summary>
        public void ShowScuuess(string title, string message)
        {
            textBlockTitle.Foreground = Brushes.Green;
            textBlockTitle.Text = title;
            textBlockMessage.Text = message;
        }

        /// <summary>显示失败提示</summary>
        public void ShowFailure(string title, string message)
        {
            textBlockTitle.Foreground = Brushes.Red;
            textBlockTitle.Text = title;
            textBlockMessage.Text = message;
        }
    }
}
