/*
 * Test window whose button starts the "loginStory" storyboard from its resources through the
 * dispatcher. If the resource is missing, the cast gives null and the resulting exception is
 * swallowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EvlaVan.Views
{
    /// <summary>
    /// Interaction logic for WindowTest.xaml
    /// </summary>
    public partial class WindowTest : Window
    {
        
        System.Windows.Media.Animation.Storyboard lgStory;
        public WindowTest()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(
            new Action(() =>
            {
                try
                {
                    // The storyboard is looked up again on every click and stored in lgStory.
                    this.lgStory = Resources["loginStory"] as System.Windows.Media.Animation.Storyboard;
                    lgStory.Begin();

                }
                catch (Exception)
                {

                }
            }));
        }
    }
}
