/*
 * Holds one summary row of member recharge and consumption data as six bindable properties: a
 * time-detail record, a type name, an item amount, an order number, a remaining amount and a
 * consumption count. Each setter stores its value and then raises a change notification carrying
 * the property's name, so bound grid cells refresh when code assigns a new value.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using System.IO.Compression;
using QuaviNex.Log;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using System.Data.OleDb;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// Inherits WindowBase for its OnPropertyChanged method; the class itself adds only data and no
    /// window logic.
    /// </summary>
    public class DataGridMemberSummary : WindowBase
    {
        mem_recharge_time_detail_record _MemItemTimeModel;
        public mem_recharge_time_detail_record MemItemTimeModel
        {
            get { return _MemItemTimeModel; }
            set
            {
                _MemItemTimeModel = value;
                // The string passed here must match the property name exactly, or bindings will
                // not see the change; the notice is raised even when the same value is assigned
                // again.
                OnPropertyChanged("MemItemTimeModel");
            }
        }

        string _TypeName;
        public string TypeName
        {
            get { return _TypeName; }
            set
            {
                _TypeName = value;
                OnPropertyChanged("TypeName");
            }
        }

        decimal _ItemMoney;
        public decimal ItemMoney
        {
            get { return _ItemMoney; }
            set
            {
                _ItemMoney = value;
                OnPropertyChanged("ItemMoney");
            }
        }

        string _Ddno;
        public string Ddno
        {
            get { return _Ddno; }
            set
            {
                _Ddno = value;
                OnPropertyChanged("Ddno");
            }
        }

        decimal _RemainMoney;
        public decimal RemainMoney
        {
            get { return _RemainMoney; }
            set
            {
                _RemainMoney = value;
                OnPropertyChanged("RemainMoney");
            }
        }

        int _XfTimes;
        public int XfTimes
        {
            get { return _XfTimes; }
            set
            {
                _XfTimes = value;
                OnPropertyChanged("XfTimes");
            }
        }
    }
}
