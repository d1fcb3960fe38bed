/*
 * Shows a member's name and their remaining timed items in a grid. The caller must set
 * m_memberData and memItemTimeDataList before the window loads, because the Loaded handler reads
 * both. If the list is null or empty, the window closes itself at once and nothing is shown.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.MeteringConsumption
{
	/// <summary>
	/// MeteringSurplusWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MeteringSurplusWindow : WindowBase
	{
		/// <summary>
		/// 查找会员的
		/// </summary>
		public mem_data m_memberData;
		/// <summary>
		/// 会员时长
		/// </summary>
		public List<mem_items_time_data> memItemTimeDataList;
		public MeteringSurplusWindow()
		{
			InitializeComponent();
			this.m_memberData = null;
			memItemTimeDataList = null;
		}
		/// <summary>
		/// 窗口加载完成后
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			// Checking the list first means m_memberData is never read when there are no items.
			if (memItemTimeDataList == null || memItemTimeDataList.Count == 0)
			{
				this.Close();
				return;
			}
			// m_memberData must be set whenever the list has items.
			memberName.Text = m_memberData.v_name;
			TzxDataGridDataLists.ItemsSource = memItemTimeDataList;
		}
	}
}
