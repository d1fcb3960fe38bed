/*
 * Lets the user pick a display colour for each of four statuses (0 to 3) of one hand type by
 * sampling the screen under the cursor, and stores the colours through HandManager. On Loaded the
 * stored colours fill four labels (lbEmptyTag, lbUserTag, lbMaintainTag, lbLockTag). An edit
 * button records the target in editTag and shows GridColor. Moving over the ellipse repaints that
 * label live, and a confirmed click ends the edit. Save writes each label's brush back per status,
 * and handType must be assigned before the window loads because loading and saving both read
 * handType.pk.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    public partial class HandColorSettings : WindowBase
    {
        /// <summary>
        /// Two 32-bit ints in X then Y order, matching the Win32 POINT layout so GetCursorPos can
        /// fill it through the out parameter.
        /// </summary>
        public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                this.X = x;
                this.Y = y;
            }
        }

        /// <summary>
        /// Fills the point with the cursor position in screen coordinates, not coordinates relative
        /// to this window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out POINT lpPoint);

        /// <summary>
        /// Returns a COLORREF, laid out as 0x00BBGGRR, with red in the lowest byte.
        /// </summary>
        [DllImport("gdi32")]
        private static extern int GetPixel(int hDC, int nXPos, int nYPos);

        /// <summary>
        /// Passing 0 as the window handle gets a device context for the whole screen; handles are
        /// declared as int here.
        /// </summary>
        [DllImport("user32")]
        private static extern int GetWindowDC(int hwnd);

        [DllImport("user32")]
        private static extern int ReleaseDC(int hwnd, int hDC);


        /// <summary>
        /// Tells the mouse-move handler which label to repaint; None means no edit is active, and
        /// each edit button refuses to start while it is not None.
        /// </summary>
        private EditColorType editTag = EditColorType.None;

        /// <summary>
        /// Assigned by the caller after construction and before the window is shown;
        /// GetHandTypeColour dereferences it on Loaded.
        /// </summary>
        public base_hand_type handType;

        public HandColorSettings()
        {
            InitializeComponent();
            // Loading waits for Loaded so that a handType set after the constructor is the one
            // used.
            this.Loaded += HandColorSettings_Loaded;
        }

        private void HandColorSettings_Loaded(object sender, RoutedEventArgs e)
        {
            GetHandTypeColour();
        }

        private void btnEditEmptyColor_Click(object sender, RoutedEventArgs e)
        {
            // Only one colour can be edited at a time; the guard holds until the ellipse click is
            // confirmed.
            if (editTag != EditColorType.None)
            {
                MessageBoxHelper.ShowHintMessageOK("请先编辑完选中的颜色！");
                return;
            }
            editTag = EditColorType.EmptyColor;
            ShowColorSettings();
        }

        private void btnEditUserColor_Click(object sender, RoutedEventArgs e)
        {
            if (editTag != EditColorType.None)
            {
                MessageBoxHelper.ShowHintMessageOK("请先编辑完选中的颜色！");
                return;
            }
            editTag = EditColorType.UserColor;
            ShowColorSettings();
        }

        private void btnEditToolsColor_Click(object sender, RoutedEventArgs e)
        {
            if (editTag != EditColorType.None)
            {
                MessageBoxHelper.ShowHintMessageOK("请先编辑完选中的颜色！");
                return;
            }
            editTag = EditColorType.MaintainColor;
            ShowColorSettings();
        }

        private void btnEditLockColor_Click(object sender, RoutedEventArgs e)
        {
            if (editTag != EditColorType.None)
            {
                MessageBoxHelper.ShowHintMessageOK("请先编辑完选中的颜色！");
                return;
            }
            editTag = EditColorType.LockColor;
            ShowColorSettings();
        }

        /// <summary>
        /// Only reveals the picker; the target label was already chosen by the editTag set in the
        /// calling button handler.
        /// </summary>
        private void ShowColorSettings()
        {
            GridColor.Visibility = Visibility.Visible;
        }

        private SolidColorBrush GetPixelColor(Point point)
        {
            // The screen context is released straight after the single pixel read so it is not
            // held between mouse moves.
            int hdccanvase = GetWindowDC(0);
            int pixel = GetPixel(hdccanvase, (int)point.X, (int)point.Y);
            ReleaseDC(0, hdccanvase);
            // Despite the names, a holds blue, b green and c red, hence FromRgb(c, b, a); for
            // example pixel 0x00336699 gives red 0x99, green 0x66, blue 0x33, i.e. #996633 at full
            // opacity.
            byte a = (byte)(pixel >> 16 & 0xFF);
            byte b = (byte)(pixel >> 8 & 0xFF);
            byte c = (byte)(pixel & 0xFF);
            Color color = Color.FromRgb(c, b, a);
            SolidColorBrush color2 = new SolidColorBrush(color);
            return color2;
        }

        private void Ellipse_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            POINT pt;
            // The position comes from GetCursorPos rather than e, so the sampled colour is
            // whatever is drawn on screen under the cursor.
            GetCursorPos(out pt);
            Point pointerLocation = new Point(pt.X, pt.Y);
            SolidColorBrush color = GetPixelColor(pointerLocation);
            // Sampling runs on every move even when editTag is None; only the matching label's
            // background changes.
            switch (editTag)
            {
                case EditColorType.None:
                    break;
                case EditColorType.EmptyColor:
                    lbEmptyTag.Background = color;
                    break;
                case EditColorType.UserColor:
                    lbUserTag.Background = color;
                    break;
                case EditColorType.MaintainColor:
                    lbMaintainTag.Background = color;
                    break;
                case EditColorType.LockColor:
                    lbLockTag.Background = color;
                    break;
                default:
                    break;
            }
        }

        private void Ellipse_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The hovered colour is already on the label, so confirming just ends the edit;
            // declining keeps edit mode on and hovering keeps repainting.
            if (MessageBoxHelper.ShowConfirmMessage("请确认是否将此颜色设置该状态颜色？"))
            {
                GridColor.Visibility = Visibility.Collapsed;
                editTag = EditColorType.None;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveHandColorSettings();
        }

        private void GetHandTypeColour()
        {
            SolidColorBrush color = null;
            // Status 0 to 3 map to the empty, user, maintain and lock labels; a null list is
            // treated as empty.
            List<base_hand_type_colour> list = HandManager.Instance.GetHandTypeModelColourList(handType.pk);
            if (list == null)
            {
                list = new List<base_hand_type_colour>();
            }
            var model = list.FirstOrDefault(x => x.i_status == 0);
            // A missing record or empty v_colour leaves that label with its XAML background;
            // ConvertFromString expects a string such as "#FF996633".
            if (model != null && !string.IsNullOrEmpty(model.v_colour))
            {
                color = new SolidColorBrush((Color)ColorConverter.ConvertFromString(model.v_colour));
                if (color != null)
                {
                    lbEmptyTag.Background = color;
                }
            }
            model = list.FirstOrDefault(x => x.i_status == 1);
            if (model != null && !string.IsNullOrEmpty(model.v_colour))
            {
                color = new SolidColorBrush((Color)ColorConverter.ConvertFromString(model.v_colour));
                if (color != null)
                {
                    lbUserTag.Background = color;
                }
            }
            model = list.FirstOrDefault(x => x.i_status == 2);
            if (model != null && !string.IsNullOrEmpty(model.v_colour))
            {
                color = new SolidColorBrush((Color)ColorConverter.ConvertFromString(model.v_colour));
                if (color != null)
                {
                    lbMaintainTag.Background = color;
                }
            }
            model = list.FirstOrDefault(x => x.i_status == 3);
            if (model != null && !string.IsNullOrEmpty(model.v_colour))
            {
                color = new SolidColorBrush((Color)ColorConverter.ConvertFromString(model.v_colour));
                if (color != null)
                {
                    lbLockTag.Background = color;
                }
            }
        }

        private void SaveHandColorSettings()
        {
            bool result = true;
            // The stored records are fetched again so a status that already has a record is
            // updated rather than added twice.
            List<base_hand_type_colour> list = HandManager.Instance.GetHandTypeModelColourList(handType.pk);
            if (list == null)
            {
                list = new List<base_hand_type_colour>();
            }
            SolidColorBrush color = lbEmptyTag.Background as SolidColorBrush;
            // SolidColorBrush.ToString yields "#AARRGGBB", e.g. "#FF996633", the same form
            // GetHandTypeColour parses back.
            string colorValue = color.ToString();
            if (!string.IsNullOrEmpty(colorValue))
            {
                SaveModelHandTypeColour(colorValue, 0, list);
            }
            color = lbUserTag.Background as SolidColorBrush;
            colorValue = color.ToString();
            if (!string.IsNullOrEmpty(colorValue))
            {
                SaveModelHandTypeColour(colorValue, 1, list);
            }
            color = lbMaintainTag.Background as SolidColorBrush;
            colorValue = color.ToString();
            if (!string.IsNullOrEmpty(colorValue))
            {
                SaveModelHandTypeColour(colorValue, 2, list);
            }
            color = lbLockTag.Background as SolidColorBrush;
            colorValue = color.ToString();
            if (!string.IsNullOrEmpty(colorValue))
            {
                SaveModelHandTypeColour(colorValue, 3, list);
            }
            // The success message and Close follow all four saves.
            if (result)
            {
                MessageBoxHelper.ShowHintMessageOK("颜色设置成功！");
                Close();
            }
        }

        private void SaveModelHandTypeColour(string color, int i_status, List<base_hand_type_colour> modelList)
        {
            // Records are matched by status alone within this hand type's list; a new one gets the
            // current time as its creation time.
            var model = modelList.FirstOrDefault(x => x.i_status == i_status);
            if (model == null)
            {
                model = new base_hand_type_colour() { t_create_time = System.DateTime.Now };
            }
            // The hand type key and number are written on every save, for new and existing records
            // alike.
            model.i_hand_type_pk = handType.pk;
            model.v_hand_type_no = handType.v_no;
            model.i_status = i_status;
            model.v_colour = color;
            // A positive pk marks a record that is already stored, so it is updated; otherwise it
            // is added.
            if (model.pk > 0)
            {
                HandManager.Instance.UpdateHandTypeColour(model);
            }
            else
            {
                HandManager.Instance.AddHandTypeColour(model);
            }
        }

        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            // Reset only repaints the labels; nothing is stored until Save is clicked.
            bool resout = MessageBoxHelper.ShowConfirmMessage("确认重置颜色？");

            if (resout)
            {
                // Uses the EmptyRoomBackGround resource if it can be found; TryFindResource
                // returns null otherwise, leaving the label with no background.
                lbEmptyTag.Background = TryFindResource("EmptyRoomBackGround") as SolidColorBrush;
                lbUserTag.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F8A02C"));
                lbMaintainTag.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#81C9C9"));
                lbLockTag.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CDCBCB"));
            }
        }
    }
}
