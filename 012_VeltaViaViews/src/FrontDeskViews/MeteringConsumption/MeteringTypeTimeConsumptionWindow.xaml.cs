/*
 * Lists service items in a grid and lets the user pick one by double-clicking a row. The pick is
 * wrapped in a MeteringTypeTime with isTypeServerTime set to 1 and stored in selectModel, and
 * isClose is set to true before the window closes. A caller can check isClose to tell a real pick
 * from a plain close, then read selectModel. Setting ServerInfoList raises a change notification
 * so bound views refresh.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.MeteringConsumption
{
	/// <summary>
	/// MeteringTypeTimeConsumptionWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MeteringTypeTimeConsumptionWindow : WindowBase
	{
		private List<base_server_item_info> serverInfoList;
		public List<base_server_item_info> ServerInfoList
		{
			get { return serverInfoList; }
			set
			{
				serverInfoList = value;
				OnPropertyChanged("ServerInfoList");
			}
		}

		/// <summary>
		/// Stays false unless a row was double-clicked, so any other way of closing leaves
		/// selectModel unset.
		/// </summary>
		public bool isClose;
		public MeteringTypeTime selectModel { set; get; }
		public MeteringTypeTimeConsumptionWindow()
		{
			InitializeComponent();
			this.isClose = false;
		}
		/// <summary>
		/// 行双击选中并关闭窗口
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TzxDataGridDataLists_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			base_server_item_info serverModel = TzxDataGridDataLists.SelectedItem as base_server_item_info;
			// A double-click with no selected row leaves the window open.
			if (serverModel != null)
			{
				MeteringTypeTime model = new MeteringTypeTime();
				model.serverTimeModel = serverModel;
				model.isTypeServerTime = 1;
				this.selectModel = model;
				this.isClose = true;
				this.Close();
			}
		}	
	}


	public class MeteringTypeTime
	{
		/// <summary>
		/// 服务类型子类型时长
		/// </summary>
		public base_server_item_info serverTimeModel { set; get; }
		/// <summary>
		/// 1:服务类型子类型时长
		/// </summary>
		public int isTypeServerTime { set; get; }
		public MeteringTypeTime()
		{

		}
	}
}
