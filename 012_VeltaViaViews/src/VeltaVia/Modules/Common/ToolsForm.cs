/*
 * Opens a form by its short class name: the name is prefixed with the BusinessManage.WindowForm
 * namespace, created by reflection with its parameterless constructor, given the caller as owner
 * and shown modally. An unknown name yields null and nothing opens; a non-Form type makes the cast
 * throw.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace VeltaVia.Modules.Common
{
    public class ToolsForm
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void showDialogChildrenForm(Form baseForm,string childrenForm)
        {
            childrenForm = "VeltaVia.Modules.BusinessManage.WindowForm." + childrenForm;
            Form tmpWin = null;
            Assembly assembly = Assembly.GetExecutingAssembly();
            tmpWin = (Form)assembly.CreateInstance(childrenForm);
            if (tmpWin != null)
            {
                tmpWin.Owner = baseForm;
                tmpWin.ShowDialog();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void showChildrenForm(Form baseForm, string childrenForm)
        {
            childrenForm = "VeltaVia.Modules.BusinessManage.WindowForm." + childrenForm;
            Form tmpWin = null;
            Assembly assembly = Assembly.GetExecutingAssembly();
            tmpWin = (Form)assembly.CreateInstance(childrenForm);
            if (tmpWin != null)
            {
                tmpWin.Owner = baseForm;
                // Also modal, so this call blocks until the child closes.
                tmpWin.ShowDialog();
            }
        }
    }
}
