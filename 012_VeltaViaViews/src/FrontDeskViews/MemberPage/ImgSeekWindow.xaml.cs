/*
 * Shows an image in a preview window that sizes itself to the image plus a margin, but never
 * beyond 90% of the primary screen. The parameterless constructor computes that cap before the
 * image-taking constructor, chained through this(), uses it to size both the window and the
 * ImagePreview panel. The window can be dragged with the left mouse button and shut with a close
 * button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VeltaVia.Views.FrontDeskViews.MemberPage
{/// <summary>
 /// ImgSeekWindow.xaml 的交互逻辑
 /// </summary>
    public partial class ImgSeekWindow : Window
    {
        bool IsWindowOpen { get; set; } = true;

        private double maxImageWidth;
        private double maxImageHeight;

        public ImgSeekWindow()
        {
            IsWindowOpen = true;
            // The cap is 90% of the primary screen, e.g. 1920×1080 gives 1728×972.
            maxImageWidth = SystemParameters.PrimaryScreenWidth - (SystemParameters.PrimaryScreenWidth * 0.1);
            maxImageHeight = SystemParameters.PrimaryScreenHeight - (SystemParameters.PrimaryScreenHeight * 0.1);
            InitializeComponent();

        }

        public ImgSeekWindow(ImageSource imgSource) : this()
        {
            ImagePreview.VerticalAlignment = VerticalAlignment.Center;
            ImagePreview.HorizontalAlignment = HorizontalAlignment.Center;

            // If either dimension exceeds the cap, the window takes the full cap, and Uniform
            // stretch shrinks the image to fit while keeping its aspect ratio.
            if (imgSource.Width > maxImageWidth || imgSource.Height > maxImageHeight)
            {
                var maxImg = new Image
                {
                    Source = imgSource,
                    Stretch = Stretch.Uniform,
                    StretchDirection = StretchDirection.Both
                };
                ImagePreview.Width = this.Width = maxImageWidth;
                ImagePreview.Height = this.Height = maxImageHeight;
                ImagePreview.Children.Add(maxImg);
            }
            else
            {
                var img = new Image
                {
                    Source = imgSource,
                    Stretch = Stretch.Uniform,
                    StretchDirection = StretchDirection.Both,
                };
                // The image fits, but the image plus a 10% screen margin may not. For example, on
                // 1920 wide a 1600-wide image gives 1600+192=1792 > 1728, so both dimensions
                // clamp.
                if (imgSource.Width + (SystemParameters.PrimaryScreenWidth * 0.1) > maxImageWidth || imgSource.Height + (SystemParameters.PrimaryScreenHeight * 0.1) > maxImageHeight)
                {
                    ImagePreview.Width = this.Width = maxImageWidth;
                    ImagePreview.Height = this.Height = maxImageHeight;
                }
                else
                {
                    // For example, an 800×600 image on 1920×1080 gives a 992×708 window.
                    ImagePreview.Width = this.Width = imgSource.Width + (SystemParameters.PrimaryScreenWidth * 0.1);
                    ImagePreview.Height = this.Height = imgSource.Height + (SystemParameters.PrimaryScreenHeight * 0.1);
                }
                ImagePreview.Children.Add(img);
            }
        }

        private void gridRoot_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only called while the left button is down.
            if (e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {

        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
