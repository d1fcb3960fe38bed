// Stands in for WPFMediaKit's DirectShow camera element (WPFMediaKit.DirectShow.Controls.VideoCaptureElement),
// which NuGet does not serve here. There is no DirectShow on this platform, so no camera is ever
// found: MultimediaUtil lists no video input, and the element shows nothing. Play, Pause and Stop
// only record the state the member screens switch between.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WPFMediaKit.DirectShow.Controls
{
    /// <summary>
    /// A video input device as MultimediaUtil lists it.
    /// </summary>
    public class DsDevice
    {
        public DsDevice(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// The video input devices of this machine.
    /// </summary>
    public static class MultimediaUtil
    {
        public static DsDevice[] VideoInputDevices
        {
            get { return new DsDevice[0]; }
        }

        public static string[] VideoInputNames
        {
            get
            {
                DsDevice[] devices = VideoInputDevices;
                string[] names = new string[devices.Length];
                for (int i = 0; i < devices.Length; i++)
                {
                    names[i] = devices[i].Name;
                }
                return names;
            }
        }
    }

    /// <summary>
    /// Shows the picture of a video capture device.
    /// </summary>
    public class VideoCaptureElement : FrameworkElement
    {
        public static readonly DependencyProperty VideoCaptureDeviceProperty =
            DependencyProperty.Register("VideoCaptureDevice", typeof(DsDevice), typeof(VideoCaptureElement), new PropertyMetadata(null));

        public static readonly DependencyProperty StretchProperty =
            DependencyProperty.Register("Stretch", typeof(Stretch), typeof(VideoCaptureElement), new PropertyMetadata(Stretch.Uniform));

        public DsDevice VideoCaptureDevice
        {
            get { return (DsDevice)GetValue(VideoCaptureDeviceProperty); }
            set { SetValue(VideoCaptureDeviceProperty, value); }
        }

        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }

        /// <summary>
        /// True while Play has been called and neither Pause nor Stop since.
        /// </summary>
        public bool IsPlaying { get; private set; }

        public void Play()
        {
            // Without a device there is nothing to show.
            IsPlaying = VideoCaptureDevice != null;
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        public void Stop()
        {
            IsPlaying = false;
        }
    }
}
