/*
 * A WPF dialog that waits for face-recognition results and shows the recognized member's photo,
 * name, card number, expiry date and record lists. On load it starts a scan animation, connects
 * FaceRecognitionClient and installs a result callback. Each result with a new traceId triggers a
 * member search. On the UI dispatcher, the photo then replaces the scan area and
 * Query_Model_1_Consumption_AND_Recharge fills the balance and time-package lists from a
 * background task. The callback lives in one static slot on FaceRecognitionClient, which the
 * window clears when it closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.Reports;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls.Primitives;
using FenteTia.Controls.TabControls;
using System.Collections.ObjectModel;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using FenteTia;
using ElmeVia.Modules.FaceDeviceManager;
using FenteTia.Controls.Buttons;

namespace VeltaVia.Views.FrontDeskViews.MemberPage
{
	public partial class FaceScanView : WindowBase
	{
		/// <summary>
		/// 当前会员数据
		/// </summary>
		public mem_data currentMemData;
		/// <summary>
		/// Assigning through this property raises the change notification; writing the public field
		/// currentMemData directly does not.
		/// </summary>
		public mem_data CurrentMemData
		{
			get
			{
				return currentMemData;
			}

			set
			{
				currentMemData = value;
				base.OnPropertyChanged("CurrentMemData");
			}
		}

        private System.Windows.Media.Imaging.BitmapImage _CurrentMemBitMap;
        public System.Windows.Media.Imaging.BitmapImage CurrentMemBitMap
        {
            get
            {
                return _CurrentMemBitMap;
            }

            set
            {
                _CurrentMemBitMap = value;
                base.OnPropertyChanged("CurrentMemBitMap");
            }
        }
        /// <summary>
        /// Traceid of the last result handled; it starts empty so the first result is processed.
        /// </summary>
        private string LastTraceID;
        /// <summary>
        /// Query_Model_1_Consumption_AND_Recharge replaces this collection through the property
        /// with a freshly built one, so bindings switch to the new instance.
        /// </summary>
        private ObservableCollection<MemConsumptionBase> _ConsumptionModelList;
        public ObservableCollection<MemConsumptionBase> ConsumptionModelList
        {
            get
            {
                return _ConsumptionModelList;
            }

            set
            {
                _ConsumptionModelList = value;
                base.OnPropertyChanged("ConsumptionModelList");
            }
        }
        /// <summary>
        /// A plain List raises no collection notifications, so the view refreshes only when the
        /// property is reassigned, not on Clear.
        /// </summary>
        private List<mem_recharge_time_detail_record> _RechargeTimeList;
        public List<mem_recharge_time_detail_record> RechargeTimeList
        {
            get
            {
                return _RechargeTimeList;
            }

            set
            {
                _RechargeTimeList = value;
                base.OnPropertyChanged("RechargeTimeList");
            }
        }

        /// <summary>
        /// Both lists are created before anything runs because
        /// Query_Model_1_Consumption_AND_Recharge calls Clear on them unconditionally.
        /// </summary>
        public FaceScanView()
		{
            LastTraceID = "";
            _ConsumptionModelList = new ObservableCollection<MemConsumptionBase>();
            _RechargeTimeList = new List<mem_recharge_time_detail_record>();
			InitializeComponent();

            this.Loaded += FaceScanView_Loaded;

            this.Closed += FaceScanView_Closed;

        }

        private void FaceScanView_Closed(object sender, EventArgs e)
        {
            // Clearing the static callback keeps later results from updating this closed window.
            FaceRecognitionClient.GetFaceResultEvent = null;
        }

        private void FaceScanView_Loaded(object sender, RoutedEventArgs e)
        {
            // ResourceDictionary returns null for a missing key, so Begin needs the
            // FaceScanLineEight storyboard to be defined in the window's resources.
            System.Windows.Media.Animation.Storyboard storyboard = (System.Windows.Media.Animation.Storyboard)this.Resources["FaceScanLineEight"];
            storyboard.Begin();

            FaceRecognitionClient.FaceWSClient();
            // Plain assignment replaces any earlier handler. The member search runs in the
            // callback itself, and only the UI changes are posted to the dispatcher.
            FaceRecognitionClient.GetFaceResultEvent = (string result) =>
            {
                try
                {
                    JObject obj = (JObject)JsonConvert.DeserializeObject(result);
                    // Messages that do not parse to an object, or that lack traceId, are ignored.
                    if (obj != null && obj["traceId"] != null)
                    {
                        string traceId = obj["traceId"].ToString();
                        // Only the latest id is remembered: for the sequence A, A, B, A, the
                        // second A is skipped but the last A is processed again.
                        if (LastTraceID == traceId)
                        {
                            return;
                        }
                        LastTraceID = traceId;
                        string bitmapBase64 = obj["photoBase64"].ToString();
                        string similary = obj["similary"].ToString();
                        bool isReturn = false;
                        // The search may set isReturn through the ref argument. Either that flag
                        // or a null member leaves the UI untouched, and the scan area stays up for
                        // the next result.
                        var memberData = MemberManager.searchFaceMember(LastTraceID, ref isReturn);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                           {
                               if (isReturn == true || memberData == null)
                               {
                                   return;
                               }
                               // The photo decodes on the UI thread. The scan area collapses and
                               // the image shows with Uniform stretch.
                               byte[] headPic = Convert.FromBase64String(bitmapBase64);
                               System.Windows.Media.Imaging.BitmapImage bitMap = ImageSourceHelper.ByteArrayToBitmapImage(headPic);
                               this.FaceScanArea.Visibility = Visibility.Collapsed;
                               this.imgMemPhoto.Visibility = Visibility.Visible;
                               this.imgMemPhoto.Stretch = System.Windows.Media.Stretch.Uniform;
                               this.imgMemPhoto.Source = bitMap;
                               this.lnMemInfo.Visibility = Visibility.Visible;
                               this.lbInfo.Content = "会员姓名:" + memberData.v_name + " 卡号:" + memberData.v_card_no;
                               this.CurrentMemData = memberData;
                               // This call comes after CurrentMemData is set because the method
                               // reads the expiry flag, card number and member number from it.
                               Query_Model_1_Consumption_AND_Recharge(this.CurrentMemData.v_card_no);
                               this.CurrentMemBitMap = bitMap;
                           }));
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            };
        }

        private void Btn_refresh_Click(object sender, RoutedEventArgs e)
        {

        }

     

        private void btnSave_Click(object sender, RoutedEventArgs e)
		{
            // Setting DialogResult closes a window opened with ShowDialog, which also runs the
            // Closed handler.
            this.DialogResult = true;
        }
        
        private void hlMemTimesCons_Click(object sender, RoutedEventArgs e)
        {
            // This handler relies on a member having been recognized, since CurrentMemData is null
            // until then. A member with zero or fewer times opens nothing.
            if (CurrentMemData.i_total_time <= 0)
            {
                return;
            }
            var currentWindow = Window.GetWindow(this);
            if (currentWindow != null)
            {
                MemberTimeInfoWindow frmMemTimeInfo = new MemberTimeInfoWindow();
                frmMemTimeInfo.memDataModel = this.CurrentMemData;
                // The time-detail window is owned by PublicVariables.CurrentWindow and shown
                // modally.
                frmMemTimeInfo.Owner = PublicVariables.CurrentWindow;
                frmMemTimeInfo.ShowDialog();
            }

        }

        private void hlMemTimesCons_Click_1(object sender, RoutedEventArgs e)
        {
            // Closing and then opening forces the popup to show again even when it is already
            // open.
            menuMemberPop.IsOpen = false;
            menuMemberPop.IsOpen = true;
        }

        /// <summary>
        /// The expiry text is set synchronously. A background task then loads type 1 detail records
        /// by card number and balance-change records by member number, and posts each UI change
        /// back to the dispatcher. The try covers only the synchronous steps.
        /// </summary>
        private void Query_Model_1_Consumption_AND_Recharge(string cardNo)
        {
            try
            {
                
                ConsumptionModelList.Clear();
                RechargeTimeList.Clear();
                if (CurrentMemData != null)
                {
                    // The expiry date is written only when expiry is enabled and a date exists;
                    // otherwise textValidTime is cleared.
                    if (CurrentMemData.i_qyyxq == 1 && CurrentMemData.t_youxiao_time != null)
                    {
                        textValidTime.Text = (CurrentMemData.t_youxiao_time.Value.ToShortDateString());
                    }
                    else
                    {
                        textValidTime.Text = "";
                    }
                }
                // The collection is filled inside the task before it is handed to the UI, so no
                // bound collection is modified off the UI thread.
                var vipCards = new ObservableCollection<MemConsumptionBase>();
                Task.Factory.StartNew(() =>
                {
                    //延时加载数据,优先展示会员资料和照片
                    //操作类型-充值记录查询
                    var consumption = MemberProfileManager.Instance.GetModelListDetailList(1, this.CurrentMemData.v_card_no);
                    //会员余额变动记录
                    var recordMoney = MemberProfileManager.Instance.GetMemberConsumptionModelList(this.CurrentMemData.v_no);
                    if (recordMoney != null && recordMoney.Count > 0)
                    {
                        // Sorting by t_create_time descending puts the newest records first.
                        recordMoney = recordMoney.OrderByDescending(e => e.t_create_time).ToList();
                        MemConsumptionBase consectories = null;
                        foreach (var item in recordMoney)
                        {
                            // Only records with a positive amount are kept, and each gets a
                            // derived value: f_total_money 50 and f_last_total_money 120 give
                            // f_last_sc_money 170.
                            if (item.f_total_money > 0)
                            {
                                item.f_last_sc_money = item.f_total_money + item.f_last_total_money;
                                consectories = new MemConsumptionBase();
                                consectories.MemConsumptionModel = item;
                                vipCards.Add(consectories);
                            }
                        }
                        // If the records exist but none is positive, neither branch dispatches, so
                        // the money tab keeps its previous visibility.
                        if (vipCards != null && vipCards.Count > 0)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                this.ConsumptionModelList = vipCards;
                                tbMemMoney.Visibility = Visibility.Visible;
                                ZenrarenDataGridMoney.Visibility = Visibility.Visible;
                                // The money tab is selected whenever money records are shown.
                                tabMemCons.SelectedItem = tbMemMoney;
                            }));
                        }
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(this.tbMemMoneyCollapsed));
                    }

                    if (consumption != null && consumption.Count > 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.tbMemTimes.Visibility = Visibility.Visible;
                            ZenrarenDataGridTimes.Visibility = Visibility.Visible;
                            this.RechargeTimeList = consumption;
                            // Both dispatches are posted in order, so the money update has already
                            // run. The times tab is selected only when the money tab is collapsed
                            // at that point.
                            if (tbMemMoney.Visibility == Visibility.Collapsed)
                            {
                                tabMemCons.SelectedItem = tbMemTimes;
                            }
                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(this.tbMemTimesCollapsed));
                    }
                });

            }

            catch
            {

            }
        }

        /// <summary>
        /// Each helper hides a tab together with its grid, so a tab never shows an empty grid.
        /// </summary>
        private void tbMemMoneyCollapsed()
        {
            tbMemMoney.Visibility = Visibility.Collapsed;
            ZenrarenDataGridMoney.Visibility = Visibility.Collapsed;
        }

        private void tbMemTimesCollapsed()
        {
            tbMemTimes.Visibility = Visibility.Collapsed;
            ZenrarenDataGridTimes.Visibility = Visibility.Collapsed;
        }


    }
}
