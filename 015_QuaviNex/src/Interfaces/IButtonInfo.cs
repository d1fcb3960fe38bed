/*
 * Defines the toolbar button contract, a click callback that receives the clicked button, and a
 * list that bulk-loads buttons and finds one by name.
 */
using System.Collections;
using System.Windows.Forms;

namespace QuaviNex.Interfaces
{
    public delegate void OnButtonClick(IButtonInfo sender);

    /// <summary>
    /// A toolbar button as ButtonList holds it and NullButton stands for it.
    /// </summary>
    public interface IButtonInfo
    {
        string Name { get; set; }
        string Caption { get; set; }
        System.Drawing.Image Image { get; set; }
        int Index { get; set; }
        /// <summary>
        /// Typed as object, so any toolbar control can back the button and callers cast it.
        /// </summary>
        object Button { get; set; }
        bool Enable { get; set; }
        int Authority { get; set; }
        object Tag { get; set; }
    }

    public interface IButtonList
    {
        void AddRange(IButtonInfo[] buttons);
        void AddRange(IList buttons);
        IButtonInfo GetButtonByName(string name);
        IButtonInfo[] ToArray();
        IList ToList();
    }

}
