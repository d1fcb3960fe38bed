/*
 * Shows equipment rental records in a grid and manages adding, editing and deleting them. Each
 * base_equipment_rentout is wrapped in an EquipmentManagerClass row that carries a formatted price
 * text. The Loaded handler serves as the reload routine, and every button and the double-click
 * call it again with null arguments after their work. Add and modify both open AddEquipmentWindow
 * modally; modify also hands it the selected record's entity.
 */
using System.Windows;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using VeltaVia.ViewModel;
using FenteTia.Template;
using System.Collections.ObjectModel;
using FenteTia;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.EquipmentManager
{
    /// <summary>
    /// EquipmentManagerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EquipmentManagerWindow : WindowBase
    {
        private ObservableCollection<EquipmentManagerClass> _EquipmentManagerList;

        public ObservableCollection<EquipmentManagerClass> EquipmentManagerList
        {
            get { return _EquipmentManagerList; }
            set
            { _EquipmentManagerList = value; this.OnPropertyChanged("EquipmentManagerList"); }
        }
        private EquipmentManagerClass _SelectEquipmentModel;

        public EquipmentManagerClass SelectEquipmentModel
        {
            get { return _SelectEquipmentModel; }
            set { _SelectEquipmentModel = value; OnPropertyChanged("SelectEquipmentModel"); }
        }

        public EquipmentManagerWindow()
        {
            InitializeComponent();
            // The collection is created once. Each reload clears and refills this same instance,
            // so the bound grid keeps its source.
            EquipmentManagerList = new ObservableCollection<EquipmentManagerClass>();
        }

        /// <summary>
        /// The handler ignores sender and e, which is why the other handlers can call it with nulls
        /// to refresh the list.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            EquipmentManagerList.Clear();
            var listModel = EquipmentRentoutManager.Instance.GetEquipmentModelList();
            if (listModel != null && listModel.Count > 0)
            {
                foreach (var item in listModel)
                {
                    EquipmentManagerClass Temp = new EquipmentManagerClass();
                    Temp.EquipmentInfoModel = item;
                    // For type 0 the price is per block of minutes; any other type is priced per
                    // use. Example: f_minute_price 2.5 with i_minute_time 30 gives "2.50元/30分钟",
                    // and f_every_price 5 gives "5.00元/次".
                    if (item.i_type == 0)
                    {
                        Temp.EquipmentRentoutPrice = item.f_minute_price.Value.ToString("0.00") + "元/" + item.i_minute_time + "分钟";
                    }
                    else
                    {
                        Temp.EquipmentRentoutPrice = item.f_every_price.Value.ToString("0.00") + "元/次";
                    }
                    EquipmentManagerList.Add(Temp);
                }
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddEquipmentWindow winAddEquipment = new AddEquipmentWindow();
            winAddEquipment.Owner=this;
            // ShowDialog blocks until the dialog closes, so the reload that follows sees any
            // changes it saved.
            winAddEquipment.ShowDialog();
            WindowBase_Loaded(null, null);
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (SelectEquipmentModel == null)
            {
                MessageBoxHelper.ShowMessageBoxInfo("请选择要修改的设备", "提示");
                return;
            }
            AddEquipmentWindow winAddEquipment = new AddEquipmentWindow();
            // The dialog receives the entity from the selected row, not the display wrapper.
            winAddEquipment.selectEquipmentModel = SelectEquipmentModel.EquipmentInfoModel;
            winAddEquipment.Owner = this;
            winAddEquipment.ShowDialog();
            WindowBase_Loaded(null, null);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (SelectEquipmentModel == null)
            {
                MessageBoxHelper.ShowMessageBoxInfo("请选择要删除的设备", "提示");
                return;
            }
            // Deletion uses the record's pk. On failure, a message is shown and the list is not
            // reloaded.
            bool IsDel = EquipmentRentoutManager.Instance.DelEquipment(SelectEquipmentModel.EquipmentInfoModel.pk);
            if (!IsDel)
            {
                MessageBoxHelper.ShowMessageBoxInfo("删除设备失败！", "提示");
                return;
            }
            else
            WindowBase_Loaded(null, null);
        }

        private void btnUpData_Click(object sender, RoutedEventArgs e)
        {
            WindowBase_Loaded(null, null);
        }

        /// <summary>
        /// A double-click behaves the same as the modify button.
        /// </summary>
        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectEquipmentModel == null)
            {
                MessageBoxHelper.ShowMessageBoxInfo("请选择要修改的设备", "提示");
                return;
            }
            AddEquipmentWindow winAddEquipment = new AddEquipmentWindow();
            winAddEquipment.selectEquipmentModel = SelectEquipmentModel.EquipmentInfoModel;
            winAddEquipment.Owner = this;
            winAddEquipment.ShowDialog();
            WindowBase_Loaded(null, null);
        }
    }

    /// <summary>
    /// 设备出租管理，展示用实体类
    /// </summary>
    public class EquipmentManagerClass : ViewModelBase
    {
        private base_equipment_rentout _EquipmentInfoModel;

        public base_equipment_rentout EquipmentInfoModel
        {
            get { return _EquipmentInfoModel; }
            set
            { _EquipmentInfoModel = value; this.OnPropertyChanged("EquipmentInfoModel"); }
        }

        private string _EquipmentRentoutPrice;

        public string EquipmentRentoutPrice
        {
            get { return _EquipmentRentoutPrice; }
            set
            { _EquipmentRentoutPrice = value; this.OnPropertyChanged("EquipmentRentoutPrice"); }
        }
    }
}
