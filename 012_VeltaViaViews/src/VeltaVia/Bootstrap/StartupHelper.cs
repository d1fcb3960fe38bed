/*
 * Startup helpers for the client, run while the application opens its main window. The station's
 * mode, read from local configuration, decides between the front-desk windows and the back-office
 * MainWindow. A per-station reception pattern from the database picks among the room-table
 * variants, and the same mode value sets the client type sent to the cloud connection. Results are
 * shared through static state in PublicVariables and App rather than returned. Many steps start
 * unawaited background tasks, and StartLocalMySqlService may launch a local database service,
 * preferring a registered scheduled task. Two static fields hold the cloud WebSocket and a guard
 * that keeps the database prompt from stacking.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml;
using rx3yOOWEHP65iZQubr8;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using QuaviNex.Common;
using static QuaviNex.Common.SoftVersion;
using QuaviNex.Core;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ShoeCabinetLock;
using VeltaVia.Views.BackgroundViews.MainView;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using VeltaVia.Views.Login;

namespace VeltaVia.Bootstrap
{
	/// <summary>
	/// Stateless apart from its two static fields, so every public method can be called directly
	/// during startup.
	/// </summary>
	internal class StartupHelper
	{
		/// <summary>
		/// Static socket read by ReceiveCloudMessageAsync; that method is an instance method, but
		/// every instance reads this same socket.
		/// </summary>
		private static ClientWebSocket cloudSocket;

		/// <summary>
		/// Set while the missing-service prompt is open so queued dispatcher calls do not open a
		/// second prompt; it is cleared only after the settings dialog closes.
		/// </summary>
		private static bool isDatabasePromptShown;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitClientStationType(bool isFrontDesk)
		{
			// The same configuration key is read in ShowMainWindow, and both methods map its
			// values to the same codes.
			string settingValueByKey = VeltaVia.Modules.Common.ConfigManager.Instance.GetSettingValueByKey(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3616));
			// Stays 0 for back-office stations and for a front-desk value that matches none of the
			// three strings.
			int num = 0;
			if (isFrontDesk)
			{
				// Example: a front-desk station whose value equals the 3684 string gets type 7.
				// This is the same code that ShowMainWindow passes to the cloud for the room-table
				// windows.
				if (settingValueByKey == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3482))
				{
					num = 6;
				}
				else if (settingValueByKey == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684))
				{
					num = 7;
				}
				else if (settingValueByKey == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(7284))
				{
					num = 1;
				}
			}
			// Written to the shared station object, so later code sees the type without calling
			// this again.
			VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientStation.ClientType = num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitParameterSettings()
		{
			// Each StartNew below is fire-and-forget. Nothing waits on the tasks or orders them
			// against each other, and exceptions thrown inside them are not observed here.
			Task.Factory.StartNew(() =>
			{
				// The form arguments must be copied before InitAllSettingToDatabase runs in this
				// same task, so the order inside the lambda matters.
				FrontOfficeParameterSetting.m_formArgs = App.m_formArgs;
				FrontOfficeParameterSetting.InitAllSettingToDatabase();
				string deviceSettingForKey = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_auto_merge_group);
				// An empty or missing device setting leaves the offset at 0; otherwise the stored
				// value is converted to an int.
				if (!string.IsNullOrEmpty(deviceSettingForKey))
				{
					VeltaVia.Modules.StaticVariables.PublicVariables.GroupHandOffset = DataExtensions.ConvertObjectToInt(deviceSettingForKey);
					return;
				}
				VeltaVia.Modules.StaticVariables.PublicVariables.GroupHandOffset = 0;
			});
			Task.Factory.StartNew(() => SystemParameterSetting.InitAllSystemParameterSettingToDatabase());
			Task.Factory.StartNew(() => EmployeeParameterSetting.InitAllStaffManagerSettingToDatabase());
			Task.Factory.StartNew(() => MemberManagerParameterSetting.InitAllMemberManagerSettingToDatabase());
			Task.Factory.StartNew(() => AuthorityManager.Instance.InitBackgroundAuthority());
			Task.Factory.StartNew(() => AuthorityManager.Instance.InitFrontAuthority());
			Task.Factory.StartNew(() => DeviceParamenterSetting.InitAllSystemParameterSettingToDatabase());
			Task.Factory.StartNew(() => WorkParamenterSetting.InitAllSystemParameterSettingToDatabase());
			Task.Factory.StartNew(() => GuestRoomParameterSetting.InitAllSystemParameterSettingToDatabase());
			Task.Factory.StartNew(() => IPSoundParamenterManager.IPSoundSettingToDatabase());
			// This task sleeps its own thread pool thread for 2000 ms before it starts the
			// marketing parameters. No other task waits for it.
			Task.Factory.StartNew(() =>
			{
				Task.Delay(2000).Wait();
				SystemParameterSetting.InitMarketingParameterSettingToDatabase();
			});
			Task.Factory.StartNew(() => ShoeCabinetLockManagment.InitOnlineLockType());
			// Runs on the calling thread, so the caller blocks on this lookup while the tasks
			// above run in parallel.
			App.m_strPuIp = SoftShopManagement.Instance.getLocalPubIp();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitShowMaxMainWindow()
		{
			// The read value is not used; ShowMaxMainWindow is set to true on the next line
			// whatever the setting holds.
			bool baseParamSetting = FrontOfficeParameterSetting.GetBaseParamSetting(FrontOfficeParameterSetting.i_front_window_max, "");
			VeltaVia.Modules.StaticVariables.PublicVariables.ShowMaxMainWindow = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ShowMainWindow(bool isFrontDesk, string cloudArgs)
		{
			// Front-desk path: it writes the mode marker, then picks one of several windows from
			// the configured mode. Each chosen window is stored in both
			// PublicVariables.CurrentWindow and a matching App field, so later code can reach it
			// either way.
			if (isFrontDesk)
			{
				VeltaVia.Modules.Common.ConfigManager.Instance.SetSettingValue(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(7200), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3482));
				string settingValueByKey = VeltaVia.Modules.Common.ConfigManager.Instance.GetSettingValueByKey(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3616));
				// Starts at 1. The touch-screen branch never changes it, so that mode reports 1 to
				// the cloud, which matches InitClientStationType.
				int cloudClientType = 1;
				// Applied to each window created in the branches below except the first
				// general-mode window.
				WindowState windowState = WindowState.Maximized;
				if (settingValueByKey == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3482))
				{
					GeneralModelFrontMainWindow generalModelFrontMainWindow = new GeneralModelFrontMainWindow();
					VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow = generalModelFrontMainWindow;
					App.m_GeneralModelFrontMainWindow = generalModelFrontMainWindow;
					generalModelFrontMainWindow.Show();
					cloudClientType = 6;
					VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientType = ClientType.正常模式;
				}
				else if (settingValueByKey == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684))
				{
					// Must run before the pattern is read on the next line, because the window
					// choice below depends on the pattern it stores.
					LoadReceptionPattern();
					VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern currentReceptionPattern = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentReceptionPattern;
					if (currentReceptionPattern == VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern.HandPattern)
					{
						HandManagementFrontMainWindow handManagementFrontMainWindow2 = new HandManagementFrontMainWindow();
						VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow = handManagementFrontMainWindow2;
						App.m_HandManagementFrontMainWindow = handManagementFrontMainWindow2;
						handManagementFrontMainWindow2.WindowState = windowState;
						handManagementFrontMainWindow2.Show();
						cloudClientType = 7;
					}
					else if (currentReceptionPattern == VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern.SelfHelPattern)
					{
						// The hall view is reused unless it is missing or its view state is
						// VideClosed. In either of those cases a new one is built, and App's
						// reference is replaced with it.
						if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentHallAloneView == null || VeltaVia.Modules.StaticVariables.PublicVariables.CurrentHallAloneView.CurrentViewState == ViewState.VideClosed)
						{
							VeltaVia.Modules.StaticVariables.PublicVariables.CurrentHallAloneView = new BathHallAloneWindow();
							App.m_bathHallAloneWindow = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentHallAloneView;
						}
						VeltaVia.Modules.StaticVariables.PublicVariables.CurrentHallAloneView.LoadBathHallAloneData(PatternType.SelfHelPattern, null, null, null, null, true, false);
						App.m_bathHallAloneWindow.WindowState = windowState;
						VeltaVia.Modules.StaticVariables.PublicVariables.CurrentHallAloneView.Show();
						cloudClientType = 7;
					}
					else if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Mixed && VeltaVia.Modules.StaticVariables.PublicVariables.CurrentReceptionPattern == VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern.RooomHandPattern)
					{
						HandManagementFrontMainWindow handManagementFrontMainWindow = new HandManagementFrontMainWindow();
						VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow = handManagementFrontMainWindow;
						App.m_HandManagementFrontMainWindow = handManagementFrontMainWindow;
						string arg = string.Format(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451312), VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(27410), arg, 0);
						handManagementFrontMainWindow.Show();
						cloudClientType = 7;
					}
					else
					{
						RoomTableModelFrontMainWindow roomTableModelFrontMainWindow = new RoomTableModelFrontMainWindow();
						VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow = roomTableModelFrontMainWindow;
						App.m_RoomTableModelFrontMainWindow = roomTableModelFrontMainWindow;
						roomTableModelFrontMainWindow.WindowState = windowState;
						roomTableModelFrontMainWindow.Show();
						cloudClientType = 7;
					}
					VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientType = ClientType.房台模式;
				}
				else if (settingValueByKey == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(7284))
				{
					TouchScreenModelFrontMainWindow touchScreenModelFrontMainWindow = new TouchScreenModelFrontMainWindow();
					VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow = touchScreenModelFrontMainWindow;
					App.m_TouchScreenModelFrontMainWindow = touchScreenModelFrontMainWindow;
					touchScreenModelFrontMainWindow.WindowState = windowState;
					touchScreenModelFrontMainWindow.Show();
					VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientType = ClientType.触摸前台;
				}
				else
				{
					GeneralModelFrontMainWindow generalModelFrontMainWindow2 = new GeneralModelFrontMainWindow();
					VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow = generalModelFrontMainWindow2;
					App.m_GeneralModelFrontMainWindow = generalModelFrontMainWindow2;
					generalModelFrontMainWindow2.WindowState = windowState;
					generalModelFrontMainWindow2.Show();
					cloudClientType = 6;
				}
				// The lambda captures cloudClientType after the branches above have set it, so the
				// cloud sees 6, 7 or 1. A missing shop record sends an empty shop number instead
				// of failing.
				Task.Factory.StartNew(() =>
				{
					sys_shop_reg_info shopInfoModel = SoftShopManagement.Instance.GetShopInfoModel();
					string s = (shopInfoModel != null) ? shopInfoModel.v_shop_no : "";
					ZenrarenCloudConnectionManager.ConnctionToZenrarenCloud(true, s, (int)VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion, cloudClientType, cloudArgs);
				});
				// The login log entry is built from the user's name and number. The site number
				// and name are added only when this machine's MAC matches a site record, and the
				// version string is added last.
				if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser != null)
				{
					string text = string.Format(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451372), VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
					base_client_site_info siteInfoModelByMac = ClientSiteManager.Instance.GetSiteInfoModelByMac(GetSystemInfo.GetMacAddress());
					if (siteInfoModelByMac != null)
					{
						text += string.Format(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451416), siteInfoModelByMac.v_no, siteInfoModelByMac.v_name);
					}
					text += string.Format(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451446), VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersionNumberStr);
					SystemLogger.InsertLoggerToSystem(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(7576), text, 0);
				}
			}
			else
			{
				// A false result from the single-instance check ends the process at once, so no
				// back-office window is created.
				if (!SingleInstance.IsBackGroundContinue())
				{
					Environment.Exit(0);
					return;
				}
				// The back office writes the 3684 string under the same key where the front desk
				// writes the 3482 string.
				VeltaVia.Modules.Common.ConfigManager.Instance.SetSettingValue(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(7200), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684));
				App.m_MainWindow = new MainWindow();
				App.m_MainWindow.Show();
				// The back office always reports client type 0 to the cloud.
				Task.Factory.StartNew(() =>
				{
					sys_shop_reg_info shopInfoModel = SoftShopManagement.Instance.GetShopInfoModel();
					string s = (shopInfoModel != null) ? shopInfoModel.v_shop_no : "";
					ZenrarenCloudConnectionManager.ConnctionToZenrarenCloud(true, s, (int)VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion, 0, cloudArgs);
				});
				if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser != null)
				{
					string text2 = string.Format(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451472), VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
					base_client_site_info siteInfoModelByMac2 = ClientSiteManager.Instance.GetSiteInfoModelByMac(GetSystemInfo.GetMacAddress());
					if (siteInfoModelByMac2 != null)
					{
						text2 += string.Format(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451416), siteInfoModelByMac2.v_no, siteInfoModelByMac2.v_name);
					}
					text2 += string.Format(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451446), VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersionNumberStr);
					SystemLogger.InsertLoggerToSystem(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(7576), text2, 0);
				}
			}
			// Runs for both paths. On the back-office path the reception pattern is whatever was
			// already stored, because LoadReceptionPattern is not called there.
			StartOnlineServices();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadReceptionPattern()
		{
			// The pattern is stored per station, so the site number is resolved from this
			// machine's MAC before the parameter lookup.
			string siteNoByMac = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
			string textValueBySql = GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451516), siteNoByMac);
			// An empty or unrecognised value leaves both CurrentReceptionPattern and
			// App.m_isHandPattern unchanged.
			if (!string.IsNullOrEmpty(textValueBySql))
			{
				if (textValueBySql == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3482))
				{
					VeltaVia.Modules.StaticVariables.PublicVariables.CurrentReceptionPattern = VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern.RooomPattern;
					// RooomPattern is the only pattern that sets the hand flag to false; the other
					// three set it to true.
					App.m_isHandPattern = false;
				}
				else if (textValueBySql == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684))
				{
					VeltaVia.Modules.StaticVariables.PublicVariables.CurrentReceptionPattern = VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern.RooomHandPattern;
					App.m_isHandPattern = true;
				}
				else if (textValueBySql == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(7284))
				{
					VeltaVia.Modules.StaticVariables.PublicVariables.CurrentReceptionPattern = VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern.HandPattern;
					App.m_isHandPattern = true;
				}
				else if (textValueBySql == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(7290))
				{
					VeltaVia.Modules.StaticVariables.PublicVariables.CurrentReceptionPattern = VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern.SelfHelPattern;
					App.m_isHandPattern = true;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartOnlineServices()
		{
			// Only the two room patterns start the runtime and web-service check; every other
			// pattern returns without doing anything.
			if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentReceptionPattern == VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern.RooomPattern || VeltaVia.Modules.StaticVariables.PublicVariables.CurrentReceptionPattern == VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern.RooomHandPattern)
			{
				RuntimeSupport.RuntimeInitializer.Initialize();
				sys_shop_reg_info shopInfoModel = SoftShopManagement.Instance.GetShopInfoModel();
				if (shopInfoModel != null)
				{
					// With no shop record, the check below still runs but is given an empty shop
					// number.
					WebServiceManager.Instance.checkWebServiceStatusServiceChange(shopInfoModel.v_shop_no, App.m_formArgs);
					return;
				}
				WebServiceManager.Instance.checkWebServiceStatusServiceChange("", App.m_formArgs);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void BeginUpdateMemberOverdueType()
		{
			// BeginInvoke runs UpdateMemberOverdueType on a thread pool thread and returns at
			// once. No callback is given and the IAsyncResult is dropped, so the caller never
			// learns the outcome.
			System.Windows.Forms.MethodInvoker methodInvoker = new System.Windows.Forms.MethodInvoker(UpdateMemberOverdueType);
			IAsyncResult asyncResult = methodInvoker.BeginInvoke(null, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void UpdateMemberOverdueType()
		{
			MemberProfileManager.Instance.updataMemberOverdueType();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartLocalMySqlService()
		{
			try
			{
				// An empty host is replaced with a default, which is also saved, so later reads
				// return it.
				string text = EfConstantHelper.GetServerHost();
				if (string.IsNullOrEmpty(text))
				{
					text = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2344);
					EfConstantHelper.SetServerHost(text);
				}
				string localIp = VeltaVia.Modules.Common.Win32API.GetLocalIp();
				// The local service is started only when the host is one of three fixed values or
				// this machine's local IP. For any other host nothing is started and the method
				// just returns.
				if (text == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2344) || text == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(12178) || text == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(12184) || text == localIp)
				{
					string arg = "";
					// This default path stays in use for software versions not listed in the
					// switch. Those versions also keep an empty task name.
					string mysqlServicePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(11890));
					string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(12206));
					Logger.Write(LogLevel.DEBUG, "Mysql_startMysqlAsync|SoftHelper.exe");
					switch (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
					{
					// Each version selects its own executable path and the name of its scheduled
					// task.
					case SoftVersionType.Villa:
						mysqlServicePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(11890));
						arg = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451576);
						break;
					case SoftVersionType.Sauna:
						mysqlServicePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(11944));
						arg = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451630);
						break;
					case SoftVersionType.Membership:
						mysqlServicePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(12002));
						arg = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451688);
						break;
					case SoftVersionType.Mixed:
						mysqlServicePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(12060));
						arg = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451746);
						break;
					case SoftVersionType.HealthCareCenter:
						mysqlServicePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451804));
						arg = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451866);
						break;
					case SoftVersionType.Hotel:
						mysqlServicePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(12118));
						arg = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451928);
						break;
					}
					// Both the service executable and the second file must exist; otherwise the
					// user is prompted instead.
					if (File.Exists(mysqlServicePath) && File.Exists(path))
					{
						try
						{
							TaskSchedulerMethod taskSchedulerMethod = new TaskSchedulerMethod();
							// Looks up a registered scheduled task by the version's task name.
							// When none is found, the executable is started directly.
							TaskScheduler.IRegisteredTask singleWindowsPlan = taskSchedulerMethod.GetSingleWindowsPlan(arg);
							if (singleWindowsPlan != null)
							{
								XmlDocument xmlDocument = new XmlDocument();
								// With the resolver set to null, LoadXml does not fetch any
								// external DTD or entity that the task XML refers to.
								xmlDocument.XmlResolver = null;
								xmlDocument.LoadXml(singleWindowsPlan.Xml);
								if (xmlDocument != null && xmlDocument.ChildNodes.Count > 1 && xmlDocument.ChildNodes[1].LastChild != null)
								{
									// Takes the text of the last child of the second top-level
									// node and removes a fixed substring. The rest is used as a
									// file path, and the scheduled task is started only when that
									// file exists.
									string str = xmlDocument.ChildNodes[1].LastChild.InnerText.Replace(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234248), "");
									if (File.Exists(str))
									{
										taskSchedulerMethod.StartWindowsPlan(singleWindowsPlan);
									}
									else
									{
										Process.Start(mysqlServicePath);
									}
								}
								else
								{
									Process.Start(mysqlServicePath);
								}
							}
							else
							{
								Process.Start(mysqlServicePath);
							}
						}
						catch
						{
							// Any failure while reading or starting the task falls back to
							// launching the executable directly. If that launch also throws, the
							// outer catch logs it.
							Process.Start(mysqlServicePath);
						}
						// Written after any of the launch routes above, including the fallbacks.
						Logger.Write(LogLevel.DEBUG, "Mysql_startMysqlAsync|SoftHelper.exe成功!");
					}
					else
					{
						Logger.Write(LogLevel.DEBUG, "Mysql_startMysqlAsync|" + Path.Combine(mysqlServicePath, "MySQL服务准备启动.exe") + " 文件不存在,请安装! " + path);
						// The prompt is queued to the UI dispatcher at Background priority,
						// because this method may run off the UI thread, for example from a task.
						System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => ShowMySqlServiceMissingPrompt(mysqlServicePath)));
					}
				}
			}
			catch (Exception value)
			{
				Logger.Write(LogLevel.DEBUG, "Mysql_startMysqlAsync|" + value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ShowMySqlServiceMissingPrompt(string mysqlServicePath)
		{
			// A second queued call returns here while the first prompt is still being handled.
			if (isDatabasePromptShown)
			{
				return;
			}
			isDatabasePromptShown = true;
			bool flag = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(502512), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
			if (flag)
			{
				LoginSettings loginSettings = new LoginSettings();
				loginSettings.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
				// The guard is cleared only after the modal settings dialog closes, so the prompt
				// can appear again on a later call.
				loginSettings.ShowDialog();
				isDatabasePromptShown = false;
				return;
			}
			// Reached when the first question is declined. The guard stays true after this, so
			// later calls show nothing, and accepting this question ends the process.
			flag = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(502570) + mysqlServicePath + QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(502638), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
			if (flag)
			{
				Environment.Exit(0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitializeMySql()
		{
			// Fire-and-forget: the caller continues at once, and any exception from the
			// initialisation stays inside the task.
			Task.Factory.StartNew(() => GarviTro.BLL.App.StartupMangerment.InitializeMySql());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PlayScaleAnimation(FrameworkElement element, Point origin, double from, double to, int milliseconds)
		{
			lock (element)
			{
				// A new transform replaces any existing RenderTransform, so other transforms on
				// the element are lost.
				ScaleTransform scaleTransform = new ScaleTransform();
				element.RenderTransform = scaleTransform;
				element.RenderTransformOrigin = origin;
				// EaseIn with power 5 keeps the change small for most of the duration and packs
				// most of it near the end.
				EasingFunctionBase easingFunction = new PowerEase
				{
					EasingMode = EasingMode.EaseIn,
					Power = 5.0
				};
				DoubleAnimation doubleAnimation = new DoubleAnimation
				{
					From = new double?(from),
					To = new double?(to),
					EasingFunction = easingFunction,
					Duration = new TimeSpan(0, 0, 0, 0, milliseconds)
				};
				// A single clock drives both ScaleX and ScaleY, so the element scales evenly.
				// Example: from 0.8 to 1.0 over 300 ms gives both axes the same value at every
				// moment.
				AnimationClock clock = doubleAnimation.CreateClock();
				scaleTransform.ApplyAnimationClock(ScaleTransform.ScaleXProperty, clock);
				scaleTransform.ApplyAnimationClock(ScaleTransform.ScaleYProperty, clock);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static emp_shift GetForcedShiftForStation()
		{
			string siteNoByMac = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
			emp_shift result = null;
			// The forced-handover setting is stored per station and read with this machine's site
			// number.
			string parameterValueDataByKey = GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(FrontOfficeParameterSetting.i_qiangzhi_jiaoban, siteNoByMac);
			// A missing setting, or any value other than 1, returns null.
			if (parameterValueDataByKey != null)
			{
				int num = int.Parse(parameterValueDataByKey);
				if (num == 1)
				{
					string clientMac = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientStation.ClientMAC;
					// Finds the first undeleted shift with status 0 recorded against this
					// station's MAC, or null if there is none.
					result = ShiftManager.Instance.GetShiftModelList().Where(shift => shift.i_status == 0 && shift.v_mac_address == clientMac && shift.i_delete == 0).FirstOrDefault<emp_shift>();
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool RegisterServeStation(Window owner, bool isFrontDesk = true)
		{
			bool result = true;
			try
			{
				base_client_site_info siteInfoModelByMac = ClientSiteManager.Instance.GetSiteInfoModelByMac(GetSystemInfo.GetMacAddress());
				// An unregistered machine gets a message and the modal settings dialog, and the
				// method returns false without writing a station record.
				if (siteInfoModelByMac == null)
				{
					FenteTia.MessageBoxs.ZenrarenMessageBox.Show(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(451988), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
					LoginSettings loginSettings = new LoginSettings();
					loginSettings.Owner = owner;
					loginSettings.ShowDialog();
					result = false;
				}
				if (result)
				{
					// If a station record exists, it is updated with the current MAC, IP, site
					// name and number, type and login time. Otherwise a new record is created with
					// all four timestamps set to now.
					base_serve_station base_serve_station = ClientSiteManager.Instance.GetSiteInfoStationModelByMac(GetSystemInfo.GetMacAddress());
					if (base_serve_station != null)
					{
						base_serve_station.v_mac_address = GetSystemInfo.GetMacAddress();
						base_serve_station.v_ip_address = GetSystemInfo.GetIPAddress();
						base_serve_station.v_name = siteInfoModelByMac.v_name;
						base_serve_station.v_no = siteInfoModelByMac.v_no;
						base_serve_station.v_type = App.getLoginTypeName(isFrontDesk);
						base_serve_station.t_login_time = new DateTime?(DateTime.Now);
						ClientSiteManager.Instance.UpdateSiteInfoStation(base_serve_station);
					}
					else
					{
						base_serve_station = new base_serve_station();
						base_serve_station.v_mac_address = GetSystemInfo.GetMacAddress();
						base_serve_station.v_ip_address = GetSystemInfo.GetIPAddress();
						base_serve_station.v_name = siteInfoModelByMac.v_name;
						base_serve_station.v_no = siteInfoModelByMac.v_no;
						base_serve_station.v_type = App.getLoginTypeName(isFrontDesk);
						base_serve_station.t_create_time = new DateTime?(DateTime.Now);
						base_serve_station.t_last_keepalive_time = new DateTime?(DateTime.Now);
						base_serve_station.t_login_time = new DateTime?(DateTime.Now);
						base_serve_station.t_logout_time = new DateTime?(DateTime.Now);
						ClientSiteManager.Instance.AddSiteInfoStation(base_serve_station);
					}
				}
			}
			catch
			{
			}
			// The exception handler discards every error, so the result here depends only on
			// whether the site lookup found a record.
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<string> ReceiveCloudMessageAsync()
		{
			// A single receive fills at most 4096 bytes, and only the bytes actually received are
			// decoded.
			byte[] buffer = new byte[4096];
			WebSocketReceiveResult receiveResult = await cloudSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
			// When the peer sends a close frame, the close handshake is completed and nothing is
			// shown.
			if (receiveResult.MessageType == WebSocketMessageType.Close)
			{
				await cloudSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
			}
			else
			{
				string message = Encoding.UTF8.GetString(buffer, 0, receiveResult.Count);
				// Compared in lower case, so the incoming text matches whatever its letter case. A
				// match shows a message box, and the method returns null on every path.
				if (message.ToLower() == QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(502666))
				{
					FenteTia.MessageBoxs.ZenrarenMessageBox.Show(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(502700), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
				}
			}
			return null;
		}
	}
}
