/*
 * Holds one device's display state for data binding: a base_bzq_info record, status text, a
 * DateTime, a port and an IP. Each setter stores its value and then raises OnPropertyChanged,
 * without comparing it to the old value, so assigning an unchanged value still notifies.
 */
using System;
using GarviTro;
using VeltaVia.ViewModel;
using rx3yOOWEHP65iZQubr8;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure {
	public class ClockTelegraphData : ViewModelBase {
		private base_bzq_info dataSource;

		private string strStatus;

		private DateTime upData;

		private string devicePort;

		private string deviceIp;

		public base_bzq_info DataSource {
			get {
				return dataSource;
			}
			set {
				dataSource = value;
				// Each property passes its own fixed number to QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf to
				// get the name it notifies with.
				OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(356540));
			}
		}

		public string StrStatus {
			get {
				return strStatus;
			}
			set {
				strStatus = value;
				OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(356564));
			}
		}

		public DateTime UpData {
			get {
				return upData;
			}
			set {
				upData = value;
				OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(356586));
			}
		}

		public string DevicePort {
			get {
				return devicePort;
			}
			set {
				devicePort = value;
				OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(356602));
			}
		}

		public string DeviceIp {
			get {
				return deviceIp;
			}
			set {
				deviceIp = value;
				OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(356626));
			}
		}

		/// <summary>
		/// Until they are set, the string properties stay null and UpData stays DateTime.MinValue.
		/// </summary>
		public ClockTelegraphData() {
		}
	}
}
