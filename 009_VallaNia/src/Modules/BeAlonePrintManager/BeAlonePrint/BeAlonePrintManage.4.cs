using System.Windows;
using System.Windows.Controls;
using VallaNia.Common;
using VallaNia.Models.Model;
using static VallaNia.Models.Model.EnumManager;
using System.Windows.Interop;

namespace VallaNia.Modules.BeAlonePrintManager.BeAlonePrint {
    public partial class BeAlonePrintManage {
    }
}
