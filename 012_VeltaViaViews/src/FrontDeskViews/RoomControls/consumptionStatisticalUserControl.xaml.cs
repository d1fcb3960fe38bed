namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using VeltaVia.Modules.StaticVariables;

    public class consumptionStatisticalUserControl :
        System.Windows.Controls.UserControl,
        System.Windows.Markup.IComponentConnector
    {
        internal System.Windows.Controls.Label labelConsumptionStatistics;

        internal System.Windows.Controls.Label labelConsumptioUnmberPeople;

        internal System.Windows.Controls.Label labelKnotAmount;

        internal System.Windows.Controls.Label labelOutstandingAmount;

        private bool _contentLoaded;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public consumptionStatisticalUserControl()
        {
            this.InitializeComponent();
            this.ResetControlValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetControlValue()
        {
            this.labelConsumptionStatistics.Content = "0.00";
            this.labelConsumptioUnmberPeople.Content = "0";
            this.labelKnotAmount.Content = "0.00";
            this.labelOutstandingAmount.Content = "0.00";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void refreshConsumptionStatistical()
        {
            await this.refreshConsumptionStatisticalTask();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task refreshConsumptionStatisticalTask()
        {
            try
            {
                Task refreshTask = Task.Run(
                    new Action(this.RefreshConsumptionStatisticalData));
                await Task.Delay(1);
                refreshTask = null;
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }

            this._contentLoaded = true;
            Uri resourceLocater = new Uri(
                "/VeltaVia;component/views/frontdeskviews/roomcontrols/consumptionstatisticaluserc" +
                "ontrol.xaml",
                UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.labelConsumptionStatistics = (System.Windows.Controls.Label)target;
                    return;
                case 2:
                    this.labelConsumptioUnmberPeople = (System.Windows.Controls.Label)target;
                    return;
                case 3:
                    this.labelKnotAmount = (System.Windows.Controls.Label)target;
                    return;
                case 4:
                    this.labelOutstandingAmount = (System.Windows.Controls.Label)target;
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshConsumptionStatisticalData()
        {
            if (PublicVariables.CurrentShiftModel == null)
            {
                return;
            }

            List<bill_order_data> models = BillsManager.Instance.GetBillOrderDataModelListByJBPk(
                PublicVariables.CurrentShiftModel.pk);

            List<base_room_Info> list =
                RoomInfoManager.Instance.GetRoomInfoModelList();

            if (list == null ||
                list.Count == 0)
            {
                return;
            }

            List<base_room_Info> activeRooms = (from e in RoomInfoManager.Instance.GetRoomInfoModelList()
                                          where e.i_disable.GetValueOrDefault() != 1 && !(e.i_temp.GetValueOrDefault() == 1)
                                          select e).ToList();

            List<base_hand_info> hands = HandManager.Instance.GetStatusHandInfoModelList(
                0,
                1);

            decimal outstandingAmount = 0.0m;
            if (activeRooms != null)
            {
                outstandingAmount += (from e in activeRooms
                         where e.i_status.GetValueOrDefault() == 1 || e.i_status.GetValueOrDefault() == 2
                         select e).Sum((base_room_Info e) => e.f_dd_money).Value;
            }

            if (hands != null)
            {
                outstandingAmount += hands.Sum((base_hand_info e) => e.f_dd_money).Value;
            }

            Application.Current.Dispatcher.BeginInvoke(
                new Action(
                    delegate
                    {
                        this.labelConsumptioUnmberPeople.Content = models.Sum(
                            (bill_order_data e) => e.i_people).Value.ToString("0");
                        this.labelKnotAmount.Content = models.Where((bill_order_data e) => e.i_status >= 2).Sum(
                            (bill_order_data e) => e.f_money).Value.ToString("0.00");
                        this.labelOutstandingAmount.Content = outstandingAmount.ToString("0.00");
                        this.labelConsumptionStatistics.Content =
                            (Convert.ToDecimal(this.labelKnotAmount.Content) +
                             Convert.ToDecimal(
                                 this.labelOutstandingAmount.Content)).ToString("0.00");
                    }),
                new object[0]);
        }
    }
}
