#if publish
#elif internaltest
#elif test
#elif debug
#elif trace
#define debug_or_trace_or_test_areas
#define internal_areas
#define excel_maker
#define areas_1804
#define debug_maker
#define debug_or_trace_or_test_internal_or_1804_or_maker_areas
#define debug_or_release_areas
#define debug_or_trace_or_test_internal_or_maker_areas
#define debug_or_trace_areas
#define trace_or_release_areas
#define debug_or_trace_or_test_or_internaltest_or_1804_or_maker_areas
#define internal_or_trace_or_debug_or_maker_areas
#else
#define publish_areas
#define release
#define releaseandcommontest
#define 额外测试
#define release_maker
#define debug_or_trace_or_test_internal_or_1804_or_maker_areas
#define debug_or_release_areas
#define debug_or_trace_or_test_internal_or_maker_areas
#define debug_or_trace_areas
#define trace_or_release_areas
#define debug_or_trace_or_test_or_internaltest_or_1804_or_maker_areas
#define internal_or_trace_or_debug_or_maker_areas
#endif


using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using FenteTia.Template;
using GarviTro;
using QuaviNex;
using FenteTia.Controls;
using System.Timers;
using System.Windows.Interop;
using BribeRo;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Windows.Resources;
using System.Drawing.Drawing2D;
using System.Speech.Synthesis;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using ElmeVia;
using WPFMediaKit.DirectShow.Controls;
namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// MemberAddWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberAddWindow : WindowBase
    {
        private int? commissionType = null;                  //提成类型
        private mem_data currentMember = null;               //当前会员
        private VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets.CashierWayModelBase CashierPointWayMct = null;   //积分付款方式

        private bool IsCommissionTypeMatched(GarviTro.emp_member_commission e)
        {
            return e.i_type == commissionType;
        }

        private bool IsIntroducer(GarviTro.mem_data e)
        {
            return e.v_name == currentMember.v_Introducer_name && e.v_no == currentMember.v_Introducer_no;
        }

        #region 指纹信息设置
        private void HandleSuccessfulCapture2()
        {
            Fingerprint2.IsEnabled = true;
        }

        private void HandleSuccessfulFingerNotRecognized1()
        {
            btnFingerprintCapture1.IsEnabled = true;
        }

        private void HandleSuccessfulFingerNotLowQuality1()
        {
            btnFingerprintCapture1.IsEnabled = true;
        }

        private void HandleFalseFingerCapture2()
        {
            Fingerprint3.IsEnabled = true;
        }

        private void HandleSuccessfulFingerNotLowQuality2()
        {
            btnFingerprintCapture2.IsEnabled = true;
        }

        private void HandleLowFingerNotRecognized2()
        {
            btnFingerprintCapture2.IsEnabled = true;
        }

        private void HandleSuccessfulCapture3()
        {
            btnFingerprintCapture3.IsEnabled = true;
        }

        private void HandleLowFingerNotRecognized3()
        {
            btnFingerprintCapture3.IsEnabled = true;
        }
        #endregion

        private bool IsCashierPointWay(VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets.CashierWayModelBase e)
        {
            return e.CashierWayModel.pk == CashierPointWayMct.CashierWayModel.pk;
        }

        private bool IsSelectPayWay(VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets.CashierWayModelBase e)
        {
            return e.CashierWayModel.pk == SelectPaymentWay.CashierWayModel.pk;
        }
    }
}
