/*
 * Holds one commission record entity together with four display strings (commission type, hand
 * number, room number, operation type) for a data grid row. Every property setter stores the value
 * and then raises a change notification under that property's own name, so bound cells refresh
 * whenever any of them is reassigned.
 */
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms
{
    public class DatagridCommissionRecordModel : ViewModel.ViewModelBase
    {
        #region 变量声明
        GarviTro.emp_commission_record _dataSource;
        /// <summary>
        /// 数据源
        /// </summary>
        public GarviTro.emp_commission_record DataSource
        {
            get { return _dataSource; }
            // Replacing the whole entity raises only "DataSource"; changes made inside the
            // existing entity object raise no notification from here.
            set { _dataSource = value; this.OnPropertyChanged("DataSource"); }
        }

        string _commissionType;
        /// <summary>
        /// 提成类型：套餐提成，延长提成
        /// </summary>
        public string StrCommissionType
        {
            get { return _commissionType; }

            set { _commissionType = value; this.OnPropertyChanged("StrCommissionType"); }
        }

        string _handNo;
        /// <summary>
        /// 钟牌号
        /// </summary>
        public string HandNo
        {
            get { return _handNo; }

            set { _handNo = value; this.OnPropertyChanged("HandNo"); }
        }

        string _roomNo;

        /// <summary>
        /// 房间号
        /// </summary>
        public string RoomNo
        {
            get { return _roomNo; }
            set { _roomNo = value; this.OnPropertyChanged("RoomNo"); }
        }

        string _operationType;

        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperationType
        {
            get { return _operationType; }


            set { _operationType = value; this.OnPropertyChanged("OperationType"); }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// The constructor assigns nothing, so all five values start as null until they are set.
        /// </summary>
        public DatagridCommissionRecordModel()
        {
        }
        #endregion
    }
}
