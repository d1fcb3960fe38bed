using System.Collections;
using System.Windows.Forms;

namespace QuaviNex.Interfaces
{
    /// <summary>
    /// The handler receives the button that was clicked, so one handler can serve several buttons.
    /// </summary>
    public delegate void OnButtonClick(IButtonInfo sender);

    public interface IButtonList
    {
        void AddRange(IButtonInfo[] buttons);
        /// <summary>
        /// This overload takes an untyped list, so its items are expected to be IButtonInfo.
        /// </summary>
        void AddRange(IList buttons);
        IButtonInfo GetButtonByName(string name);
        IButtonInfo[] ToArray();
        IList ToList();
    }

}
