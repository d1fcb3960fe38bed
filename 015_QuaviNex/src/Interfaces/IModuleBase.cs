/*
 * A module exposes its identity, menu and container control, plus hooks that apply security and
 * build its buttons and menu.
 */
using System.Windows.Forms;
using QuaviNex.Common;

namespace QuaviNex.Interfaces
{
    public interface IModuleBase
    {
        ModuleID ModuleID { get; }
        string ModuleName { get; }
        MenuStrip GetModuleMenu();
        Control GetContainer();
        void SetSecurity(object securityInfo);
        void InitButton();
        void InitMenu();
    }
}
