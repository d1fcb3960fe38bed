/*
 * Checks the database for a window once it has loaded, reporting whether it can be reached and
 * then starting the local MySQL service if needed. A task hands the work back to the UI thread.
 * That work drops and recreates the database when the IS_RESTORED setting is unset and the service
 * is down, then loads the packaged script when the database is reported absent. On success it
 * opens the login window and closes itself; on failure or an exception it shows a red failure
 * message. Writing IS_RESTORED as 1 after the script runs is what keeps later starts from dropping
 * the database.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using QuaviNex.Log;
using FenteTia.Controls.Loadings;
using FenteTia.Template;
using GarviTro.Common;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.BackgroundViews.DataBaseManagement
{
	/// <summary>
	/// DatabaseInitWizard.xaml 的交互逻辑
	/// </summary>
	public partial class DatabaseInitWizard : WindowBase
	{
		
		/// <summary>
		/// 数据库操作组件
		/// </summary>
		private MySqlHelper dbHelper = new MySqlHelper();

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public DatabaseInitWizard()
		{
			InitializeComponent();

		}

		void dataBaseInit()
		{
			try
			{
				// HasVipDataBaseExits serves as the reachability probe here; its result only picks
				// the green or red status, and InitDataBase runs in both cases.
				bool isMySqlServiceRunning = new MySqlHelper().HasVipDataBaseExits();
				if (isMySqlServiceRunning)
				{
					lbState.Content = Application.Current.FindResource("BackConnect_Successfully"); ;
					lbInfo.Foreground = lbState.Foreground = Brushes.Green;
				}
				else
				{
					lbState.Content = Application.Current.FindResource("BackConnect_Fail"); ;
					lbInfo.Foreground =lbState.Foreground = Brushes.Red;
					// One start attempt is made at once on failure, before InitDataBase probes
					// again.
					VeltaVia.Bootstrap.StartupHelper.StartLocalMySqlService();
				}
				InitDataBase();

			}
			catch (Exception e)
			{
			
				// The inner exception's message is preferred when one is wrapped, so the log names
				// the underlying cause.
				string err = e.InnerException == null ? e.Message : e.InnerException.Message;
				LogHelper.WriteErrorLog(GetType(), Application.Current.FindResource("Msg_IkongdceMessage").ToString() + err, e);
			}

		}

		private void InitDataBase(bool isConfigInit=false)
		{
			// ThreadInit starts on a pool thread but immediately posts its work to the dispatcher,
			// so the database calls themselves run on the UI thread.
			Task.Factory.StartNew(ThreadInit);
		}


		/// <summary>
		/// 当UI显示完成后进行初始化操作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DatabaseInitWizard_Loaded(object sender, RoutedEventArgs e)
		{

			// Posting at Background priority lets the window finish rendering before the database
			// checks occupy the UI thread.
			Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
				new Action(() => { dataBaseInit(); }));
		}


		/// <summary>
		/// 检测数据库是否安装并必要做初始化操作
		/// </summary>
		private bool checkDbIsInstallIfNotInitDb()
		{
			bool isMySqlServiceRunning = false;
			//检测MySql服务是否已经安装了
			isMySqlServiceRunning = new MySqlHelper().HasVipDataBaseExits();
			if (!isMySqlServiceRunning)
			{
				VeltaVia.Bootstrap.StartupHelper.StartLocalMySqlService();
				isMySqlServiceRunning = new MySqlHelper().HasVipDataBaseExits();
			}
			string isRestored = ConfigManager.Instance.GetSettingValueByKey("IS_RESTORED");
			int restoredValue = 0;
			int.TryParse(isRestored, out restoredValue);
			// A full reset runs only when IS_RESTORED is missing, unparsable or 0 and the service
			// still won't start after one start attempt; TryParse leaves restoredValue at 0 on bad input.
			if (restoredValue == 0 && !isMySqlServiceRunning)
			{
				//如果是第一次启动设备则进行数据库的第一次初始化
				new MySqlHelper().DeleteDataBase();
				// The order matters: drop, reinitialise, start the service, then probe again; the
				// password reset inside this branch runs only if that new probe succeeds.
				new MySqlHelper().InitMySqlDataBase();
				VeltaVia.Bootstrap.StartupHelper.StartLocalMySqlService();
				isMySqlServiceRunning = new MySqlHelper().HasVipDataBaseExits();
				if (isMySqlServiceRunning)
				{
					//赋予远程权限
					new MySqlHelper().ResetMySqlPassword();
				}
			}

			//每次都要执行赋予远程权限的脚本
			new MySqlHelper().ResetMySqlPassword();
			// The value returned is the latest probe, taken after the start attempt or, when the
			// reset branch ran, after the reset.
			return isMySqlServiceRunning;
		}

		#region 检测数据库是否安装并做必要做初始化操作


		private bool checkVipIfExitsDbOfNameVip()
		{
			bool isExist = false;
			isExist = dbHelper.HasVipDataBaseExits();
			return isExist;
		}

		private bool initTzx_Vip()
		{
			bool isInit = false;
			try
			{

				//删除已有的数据库
				string deleteDBName = "DROP DATABASE IF EXISTS tzx_vipdb";

				// The drop runs first so the script always meets a fresh database; if the drop
				// fails the script is skipped and false is returned.
				bool exeSQl = dbHelper.CreateDBCommand(deleteDBName, false);
				if (exeSQl)
				{
					string sqlScripts = Properties.Resources.MySqlScript;
					exeSQl = dbHelper.ExecMysqlCommand(sqlScripts, false);
					if (exeSQl)
					{
						// Only a successful script run sets IS_RESTORED, which stops
						// checkDbIsInstallIfNotInitDb from dropping the database on later starts.
						ConfigManager.Instance.SetSettingValue("IS_RESTORED", "1");
					}
				}


				isInit = exeSQl;

			}
			catch (Exception e)
			{
				throw e;
			}

			return isInit;
		}


		#endregion



		private void ThreadInit()
		{
			// Both posts share one priority and run in order, so the loading overlay appears
			// before the check begins.
			Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
				new Action(() =>
				{
					loading.Visibility = Visibility.Visible;
					loading.TextBlockShowText.Text = "Database init...";
				}));
			Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
				new Action(() =>
				{
					try
					{
					// False means the service could not be reached even after the start and reset
					// attempts, so the existence check and script load are skipped.
					bool isDbRunning = checkDbIsInstallIfNotInitDb();
					if (!isDbRunning)
					{
						loading.Visibility = Visibility.Hidden;
						lbState.Content = Application.Current.FindResource("Msg_DBInitFailed");
						lbInfo.Foreground = lbState.Foreground = Brushes.Red;
					}
					else
					{
						bool isExist = checkVipIfExitsDbOfNameVip();
						if (!isExist)
							isExist = initTzx_Vip();
						if (isExist)
						{
							// The success text and the window switch are posted as separate items,
							// so the status is set before the login window opens and this window
							// closes.
							Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
								new Action(() =>
								{
									lbState.Content = Application.Current.FindResource("Msg_DBInitSuccessfully");
									lbInfo.Foreground = lbState.Foreground = Brushes.Green;
								}));
							Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
								new Action(() =>
								{
									loading.Visibility = Visibility.Hidden;
									Login.Login login = new Login.Login();
									login.Show();
									Close();
								}));
						}
						else
						{
							// Reached when the script load returns false.
							loading.Visibility = Visibility.Hidden;
							lbState.Content = Application.Current.FindResource("Msg_DBInitFailed");
							lbInfo.Foreground = lbState.Foreground = Brushes.Red;
						}

					}
					}
					catch (Exception ex)
					{
						// Exceptions from the checks or the script, including the one rethrown by
						// initTzx_Vip, are logged here and shown as a failure while the window
						// stays open.
						string err = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
						LogHelper.WriteErrorLog(GetType(), Application.Current.FindResource("Msg_IkongdceMessage").ToString() + err, ex);
						loading.Visibility = Visibility.Hidden;
						lbState.Content = Application.Current.FindResource("Msg_DBInitFailed");
						lbInfo.Foreground = lbState.Foreground = Brushes.Red;
					}
				}));
		}
	}
}
