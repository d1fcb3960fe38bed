using System.Windows.Controls;

namespace FenteTia.Template
{
    public class ZenrarenLabel2 : Label
    {
    }
}
