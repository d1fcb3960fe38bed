using System.Windows;
using System.Windows.Controls;
using VallaNia.Common;
using VallaNia.Common.ZenrarenPrinter.Printer;
using VallaNia.Common.ZenrarenPrinter.Printer.RawPrint;
using VallaNia.Models.Model;
using VallaNia.Models.Model.EnumManager;
using VallaNia.Modules.PreferentialModule.Models;
using VallaNia.Modules.PreferentialModule.Models.BillGoodsOrderStatisticsModel;
using VallaNia.Modules.PreferentialModule.Models.FlyoutBanireModel;
using VallaNia.Modules.PreferentialModule.Models.QueryCounterItemInfoModel;
using VallaNia.Modules.PreferentialModule.Models.QueryServerItemInfoModel;
using VallaNia.ZenrarenUserControl.TcpSocket;
using QuaviNex.CommonClass;
using VallaNia.BuisnessEntity;
using System.Windows.Interop;
using VallaNia.Modules.ReadCardManager.Common;
using VallaNia.ZenrarenUserControl.Pay.WeixinPay;
using VallaNia.Common.Enum;
using VallaNia.ZenrarenUserControl.TcpSocket.Model.Header.CommunicationStructure.BeAloneCommunicationStructure.BeAlonePrintParam;
using VallaNia.TcpSocket;

namespace VallaNia.Modules.BeAlonePrintManager.BeAlonePrint {
    public partial class BeAlonePrintManage {
    }
}
