/*
 * Exposes user32 GetCursorPos so drag-and-drop code can read the mouse position in screen
 * coordinates.
 */
namespace VeltaVia.Modules.DragDropHelper
{
    using System.Runtime.InteropServices;
    using System.Windows.Controls;
    using System.Windows;

    public static class Win32
    {
        //Declare POINT_API and GetCursorPos  
        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(ref POINT point);
        /// <summary>
        /// The fields must stay in the order X then Y to match the native POINT layout.
        /// </summary>
        public struct POINT
        {
            public int X;
            public int Y;
        }
    }
}
